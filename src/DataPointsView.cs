/*
 * Window showing a grid of logged time and value pairs for one log type, filled when the form
 * loads. The constructor keeps the connection and type, and Load calls UpdateData, which a caller
 * can run again to refresh the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    public class DataPointsView : Form
    {
        private IContainer components;
        private DatabaseConnection connection;
        /// <summary>
        /// Log type number matched against each DataLogs row's Type.
        /// </summary>
        private int type;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private DataGridView dataGridView1;

        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(292, 271);
            this.dataGridView1.TabIndex = 0;
            // 
            // DataPointsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 271);
            this.Controls.Add(this.dataGridView1);
            this.Name = "DataPointsView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.DataPointsView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        public DataPointsView(DatabaseConnection connection, int type)
        {
            InitializeComponent();
            this.connection = connection;
            this.type = type;
        }

        /// <summary>
        /// Binds only when the created access object is a SqlDataAccess; for any other kind the
        /// grid keeps whatever data it had. Rows are filtered by type and cut down to their Time
        /// and Value.
        /// </summary>
        public void UpdateData()
        {
            using (IDataAccess c = connection.Create())
            {
                if (c is SqlDataAccess)
                {
                    dataGridView1.DataSource = new BindingSource { DataSource = from item in ((SqlDataAccess)c).Database.DataLogs
                                                                           where item.Type == type
                                                                           select new {item.Time, item.Value}};
                }
            }
        }

        private void DataPointsView_Load(object sender, EventArgs e)
        {
            UpdateData();
        }
    }
}
