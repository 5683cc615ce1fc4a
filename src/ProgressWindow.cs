/*
 * The progress state sits in fields under one lock. Begin, SetRange, SetText, StepTo, Increment
 * and End change those fields through Record, and once the handle exists Record queues Apply on
 * the UI thread. Apply copies the fields into the label, the bar and the caption, and closes the
 * window after End. Cancel only raises a flag that the worker has to poll through IsAborting.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Modal progress dialog driven by a worker thread. The worker's calls only record the state;
    /// it is shown on the UI thread, through BeginInvoke once the window exists, or on Load for the
    /// calls made before that. End closes the window. Tag is the one every Control has.
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private Label text;
        private ProgressBar progress;
        private Button cancel;
        private IContainer components;

        /// <summary>
        /// Guards minimum, maximum, value, message and ended, which the worker thread writes and
        /// Apply reads on the UI thread.
        /// </summary>
        private readonly object sync = new object();
        private int minimum;
        private int maximum = 100;
        private int value;
        private string message;
        private bool ended;
        /// <summary>
        /// Written by Cancel_Click on the UI thread and read by the worker without the lock, so it
        /// is volatile.
        /// </summary>
        private volatile bool aborting;
        /// <summary>
        /// The caption from before any percentage. Each update appends the percentage to it again,
        /// so suffixes do not pile up.
        /// </summary>
        private string title;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.text = new System.Windows.Forms.Label();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // text
            // 
            this.text.AutoEllipsis = true;
            this.text.Location = new System.Drawing.Point(12, 9);
            this.text.Name = "text";
            this.text.Size = new System.Drawing.Size(336, 18);
            this.text.TabIndex = 0;
            this.text.Text = "Starting operation...";
            // 
            // progress
            // 
            this.progress.Location = new System.Drawing.Point(12, 32);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(336, 23);
            this.progress.TabIndex = 1;
            // 
            // cancel
            // 
            this.cancel.Location = new System.Drawing.Point(273, 64);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 2;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // ProgressWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 96);
            this.Controls.Add(this.text);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ProgressWindow";
            this.ResumeLayout(false);
        }

        public ProgressWindow()
        {
            InitializeComponent();

            Text = Language.GetString("ProgressWindow");
            cancel.Text = Language.GetString("Cancel");
            message = Language.GetString("Starting operation...");
            text.Text = message;
        }

        public bool IsAborting
        {
            get { return aborting; }
        }

        public void ShowCancelButton(bool show)
        {
            // Unlike the recording methods, this sets the button directly, so it belongs on the UI
            // thread.
            cancel.Visible = show;
        }

        public void Begin(int minimum, int maximum)
        {
            Begin();
            SetRange(minimum, maximum);
        }

        public void Begin()
        {
            // Keeps the current range and moves value back to its minimum.
            Record(delegate { message = Language.GetString("Starting operation..."); value = minimum; });
        }

        public void SetRange(int minimum, int maximum)
        {
            Record(delegate { this.minimum = minimum; this.maximum = maximum; value = minimum; });
        }

        public void SetText(string text)
        {
            Record(delegate { message = text; });
        }

        public void StepTo(int value)
        {
            Record(delegate { this.value = value; });
        }

        public void Increment(int value)
        {
            // Not bounded here. Apply clamps the shown value into the range.
            Record(delegate { this.value += value; });
        }

        public void End()
        {
            Record(delegate { ended = true; });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Taken before the first Apply so that Apply appends the percentage to the plain
            // caption.
            title = Text;
            // Shows whatever was recorded before the handle existed, since Record could not post
            // it then.
            BeginInvoke(new MethodInvoker(Apply));
        }

        /// <summary>
        /// Only End closes the window, so a worker never posts to a window that is gone.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            lock (sync)
            {
                // Blocks the close box and any other close until End has been recorded. After
                // that, the Close in Apply goes through.
                e.Cancel = !ended;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Records a change; shows it at once if the window exists, otherwise Load will.
        /// </summary>
        private void Record(MethodInvoker change)
        {
            lock (sync)
            {
                change();
                // BeginInvoke throws before a handle exists, so earlier changes are only stored.
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(Apply));
                }
            }
        }

        private void Apply()
        {
            lock (sync)
            {
                if (ended)
                {
                    Close();
                    return;
                }
                text.Text = message;
                progress.Minimum = minimum;
                // ProgressBar.Value throws outside Minimum..Maximum. For example, with range 0..50
                // and value 70, the bar shows 50.
                progress.Maximum = Math.Max(minimum, maximum);
                progress.Value = Math.Min(Math.Max(value, progress.Minimum), progress.Maximum);
                if (title != null && progress.Maximum > progress.Minimum)
                {
                    // Integer percentage, truncated. For range 10..60 and value 35: (35-10)*100/50
                    // = 50. The Maximum > Minimum test avoids dividing by zero.
                    int percent = (progress.Value - progress.Minimum) * 100 / (progress.Maximum - progress.Minimum);
                    Text = title + string.Format(CultureInfo.CurrentCulture, Language.GetString(" - {0}% complete"), percent);
                }
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Stops nothing by itself; the worker must check IsAborting. Disabling the button
            // keeps the request to a single click.
            aborting = true;
            cancel.Enabled = false;
        }
    }
}
