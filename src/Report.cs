/*
 * Window listing the max, min, average and standard deviation of one named value over five time
 * ranges. The constructor builds the controls, translates the title and column headers, then fills
 * the list. UpdateReport and InitializeLanguageSettings are public so a caller can refresh the
 * data or the texts later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    public class Report : Form
    {
        private ColumnHeader columnHeader1;
        private ListView reportList;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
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
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.reportList = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Range";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Max";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Min";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Average";
            this.columnHeader4.Width = 61;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Standard Deviation";
            this.columnHeader5.Width = 112;
            // 
            // reportList
            // 
            this.reportList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.reportList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportList.FullRowSelect = true;
            this.reportList.GridLines = true;
            this.reportList.Location = new System.Drawing.Point(0, 0);
            this.reportList.Name = "reportList";
            this.reportList.Size = new System.Drawing.Size(588, 229);
            this.reportList.TabIndex = 0;
            this.reportList.UseCompatibleStateImageBehavior = false;
            this.reportList.View = System.Windows.Forms.View.Details;
            // 
            // Report
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(588, 229);
            this.Controls.Add(this.reportList);
            this.Name = "Report";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Report";
            this.ResumeLayout(false);

        }

        public Report(ReefStatusSettings settings, string name)
        {
            // Order matters: the designer sets the default header texts, the language step
            // replaces them, and only then is the report filled.
            InitializeComponent();

            InitializeLanguageSettings();

            UpdateReport(settings, name);
        }

        /// <summary>
        /// Clears the list first so a repeat call replaces the rows instead of adding five more.
        /// One data access object serves all five queries and is disposed at the end.
        /// </summary>
        public void UpdateReport(ReefStatusSettings settings, string name)
        {
            reportList.Items.Clear();
            using (IDataAccess data = settings.GetDatabaseSettings().Create())
            {
                // Each row asks for stats on name from a start time counted back from now. Values
                // are rounded to two places and shown in the current culture, so 8.1234 becomes
                // 8.12, or 8,12 where a comma is the decimal separator.
                Stats stats = data.GetStats(name, DateTime.Now.AddDays(-1));
                ListViewItem item = reportList.Items.Add(Language.GetString("Day"));
                item.SubItems.Add(Math.Round(stats.Max, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Min, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Average, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.StdDeviation, 2).ToString(CultureInfo.CurrentCulture));

                stats = data.GetStats(name, DateTime.Now.AddDays(-7));
                item = reportList.Items.Add(Language.GetString("Week"));
                item.SubItems.Add(Math.Round(stats.Max, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Min, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Average, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.StdDeviation, 2).ToString(CultureInfo.CurrentCulture));

                // Month and year use calendar arithmetic, so their length in days varies, while
                // day and week subtract a fixed number of days.
                stats = data.GetStats(name, DateTime.Now.AddMonths(-1));
                item = reportList.Items.Add(Language.GetString("Month"));
                item.SubItems.Add(Math.Round(stats.Max, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Min, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Average, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.StdDeviation, 2).ToString(CultureInfo.CurrentCulture));

                stats = data.GetStats(name, DateTime.Now.AddYears(-1));
                item = reportList.Items.Add(Language.GetString("Year"));
                item.SubItems.Add(Math.Round(stats.Max, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Min, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Average, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.StdDeviation, 2).ToString(CultureInfo.CurrentCulture));

                // The All row uses a start one hundred years before now.
                stats = data.GetStats(name, DateTime.Now.AddYears(-100));
                item = reportList.Items.Add(Language.GetString("All"));
                item.SubItems.Add(Math.Round(stats.Max, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Min, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.Average, 2).ToString(CultureInfo.CurrentCulture));
                item.SubItems.Add(Math.Round(stats.StdDeviation, 2).ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Translates the form title and each column header through Language.GetString, replacing
        /// the texts set in InitializeComponent.
        /// </summary>
        public void InitializeLanguageSettings()
        {
            Text = Language.GetString("Report");
            columnHeader1.Text = Language.GetString("Range");
            columnHeader2.Text = Language.GetString("Max");
            columnHeader3.Text = Language.GetString("Min");
            columnHeader4.Text = Language.GetString("Average");
            columnHeader5.Text = Language.GetString("Standard Deviation");
        }
    }
}
