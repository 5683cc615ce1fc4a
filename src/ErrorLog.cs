/*
 * Each error is added as a row, and the list scrolls to show it. The same line is then appended to
 * the file named in the parent's settings.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// MDI child listing the errors of this run; each is also appended to the error log file as one
    /// line: time, message and inner message separated by tabs.
    /// </summary>
    class ErrorLog : Form
    {
        private ListView errorList;
        private ColumnHeader timeColumn;
        private ColumnHeader errorColumn;
        private ColumnHeader detailsColumn;
        private IContainer components;
        /// <summary>
        /// The parent is used only to read the log file path at each write. A changed path
        /// therefore applies from the next error on.
        /// </summary>
        private ReefStatusFrame parent;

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
            this.errorList = new System.Windows.Forms.ListView();
            this.timeColumn = new System.Windows.Forms.ColumnHeader();
            this.errorColumn = new System.Windows.Forms.ColumnHeader();
            this.detailsColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // timeColumn
            // 
            this.timeColumn.Text = "Time";
            this.timeColumn.Width = 130;
            // 
            // errorColumn
            // 
            this.errorColumn.Text = "Error";
            this.errorColumn.Width = 220;
            // 
            // detailsColumn
            // 
            this.detailsColumn.Text = "Details";
            this.detailsColumn.Width = 300;
            // 
            // errorList
            // 
            this.errorList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.timeColumn,
            this.errorColumn,
            this.detailsColumn});
            this.errorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorList.FullRowSelect = true;
            this.errorList.Location = new System.Drawing.Point(0, 0);
            this.errorList.Name = "errorList";
            this.errorList.Size = new System.Drawing.Size(660, 200);
            this.errorList.TabIndex = 0;
            this.errorList.UseCompatibleStateImageBehavior = false;
            this.errorList.View = System.Windows.Forms.View.Details;
            // 
            // ErrorLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 200);
            this.Controls.Add(this.errorList);
            this.Name = "ErrorLog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Error Log";
            this.ResumeLayout(false);
        }

        public ErrorLog(ReefStatusFrame parent)
        {
            InitializeComponent();

            this.parent = parent;
            Text = Language.GetString("Error Log");
            timeColumn.Text = Language.GetString("Time");
            errorColumn.Text = Language.GetString("Error");
            detailsColumn.Text = Language.GetString("Details");
        }

        public void LogError(ReefStatusException ex)
        {
            // The current culture is used, so the file's time format follows the user's locale.
            string time = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            string message = OneLine(ex.Message);
            string inner = ex.InnerException != null ? OneLine(ex.InnerException.Message) : string.Empty;

            ListViewItem item = errorList.Items.Add(time);
            item.SubItems.Add(message);
            item.SubItems.Add(inner);
            item.EnsureVisible();

            // Failures to write the file are swallowed, so logging an error never raises another
            // one. The row in the list stays.
            try
            {
                File.AppendAllText(parent.Settings.ErrorLogLocation, time + "\t" + message + "\t" + inner + Environment.NewLine);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Several messages end in or hold a line break; the list and the file keep one line each.
        /// </summary>
        private static string OneLine(string text)
        {
            // For example, "Unable to connect to COM3\nAccess denied" becomes "Unable to connect
            // to COM3 Access denied". A line break at the end is trimmed away.
            return text.Replace('\r', ' ').Replace('\n', ' ').Trim();
        }
    }
}
