/*
 * A fixed modal dialog. OK and Cancel set its DialogResult and also answer the Enter and Esc keys.
 * After OK the caller reads the public duration field, which is limited to 1 to 60 with 5
 * preselected.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Asks how many minutes a thunderstorm started by hand should last.
    /// </summary>
    public class ThunderDialog : Form
    {
        public NumericUpDown duration;
        private Label durationLabel;
        private Label minutesLabel;
        private Button ok;
        private Button cancel;
        private IContainer components;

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
            this.duration = new System.Windows.Forms.NumericUpDown();
            this.durationLabel = new System.Windows.Forms.Label();
            this.minutesLabel = new System.Windows.Forms.Label();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.duration)).BeginInit();
            this.SuspendLayout();
            // 
            // durationLabel
            // 
            this.durationLabel.AutoSize = true;
            this.durationLabel.Location = new System.Drawing.Point(12, 16);
            this.durationLabel.Name = "durationLabel";
            this.durationLabel.TabIndex = 0;
            this.durationLabel.Text = "Duration";
            // 
            // duration
            // 
            this.duration.Location = new System.Drawing.Point(80, 12);
            this.duration.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.duration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.duration.Name = "duration";
            this.duration.Size = new System.Drawing.Size(60, 20);
            this.duration.TabIndex = 1;
            this.duration.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // minutesLabel
            // 
            this.minutesLabel.AutoSize = true;
            this.minutesLabel.Location = new System.Drawing.Point(146, 16);
            this.minutesLabel.Name = "minutesLabel";
            this.minutesLabel.TabIndex = 2;
            this.minutesLabel.Text = "Min";
            // 
            // ok
            // 
            this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(56, 48);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 3;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(137, 48);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 4;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            // 
            // ThunderDialog
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(224, 83);
            this.Controls.Add(this.durationLabel);
            this.Controls.Add(this.duration);
            this.Controls.Add(this.minutesLabel);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ThunderDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Thunderstorm";
            ((System.ComponentModel.ISupportInitialize)(this.duration)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public ThunderDialog()
        {
            InitializeComponent();

            // Replaces the designer's texts with Language ones. The range and default set in
            // InitializeComponent stay as they are.
            Text = Language.GetString("Thunderstorm");
            durationLabel.Text = Language.GetString("Duration");
            minutesLabel.Text = Language.GetString("Min");
            ok.Text = Language.GetString("OK");
            cancel.Text = Language.GetString("Cancel");
        }
    }
}
