/*
 * Fixed-size modal dialog for entering one dated value: separate date and time pickers, a numeric
 * field with three decimals from -100000 to 100000, and a units label. Those four controls are
 * public so callers can preset and read them, and OK or Cancel (also Enter or Esc) close it with
 * the matching DialogResult.
 */
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
	class UpdateDataForm : Form
	{
		public UpdateDataForm()
		{
			InitializeComponent();
		}

		#region Auto Created
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cancel = new System.Windows.Forms.Button();
			this.ok = new System.Windows.Forms.Button();
			this.dateLabel = new System.Windows.Forms.Label();
			this.valueLabel = new System.Windows.Forms.Label();
			this.date = new System.Windows.Forms.DateTimePicker();
			this.time = new System.Windows.Forms.DateTimePicker();
			this.units = new System.Windows.Forms.Label();
			this.value = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.value)).BeginInit();
			this.SuspendLayout();
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(183, 66);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(75, 23);
			this.cancel.TabIndex = 0;
			this.cancel.Text = "Cancel";
			this.cancel.UseVisualStyleBackColor = true;
			// 
			// ok
			// 
			this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ok.Location = new System.Drawing.Point(102, 66);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size(75, 23);
			this.ok.TabIndex = 1;
			this.ok.Text = "OK";
			this.ok.UseVisualStyleBackColor = true;
			// 
			// dateLabel
			// 
			this.dateLabel.AutoSize = true;
			this.dateLabel.Location = new System.Drawing.Point(16, 15);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(30, 13);
			this.dateLabel.TabIndex = 4;
			this.dateLabel.Text = "Date";
			// 
			// valueLabel
			// 
			this.valueLabel.AutoSize = true;
			this.valueLabel.Location = new System.Drawing.Point(12, 37);
			this.valueLabel.Name = "valueLabel";
			this.valueLabel.Size = new System.Drawing.Size(34, 13);
			this.valueLabel.TabIndex = 5;
			this.valueLabel.Text = "Value";
			// 
			// date
			// 
			this.date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.date.Location = new System.Drawing.Point(52, 11);
			this.date.Name = "date";
			this.date.Size = new System.Drawing.Size(100, 20);
			this.date.TabIndex = 6;
			// 
			// time
			// 
			this.time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.time.Location = new System.Drawing.Point(158, 11);
			this.time.Name = "time";
			this.time.ShowUpDown = true;
			this.time.Size = new System.Drawing.Size(100, 20);
			this.time.TabIndex = 2;
			// 
			// units
			// 
			this.units.AutoSize = true;
			this.units.Location = new System.Drawing.Point(178, 39);
			this.units.Name = "units";
			this.units.Size = new System.Drawing.Size(31, 13);
			this.units.TabIndex = 7;
			this.units.Text = "Units";
			// 
			// value
			// 
			this.value.DecimalPlaces = 3;
			this.value.Location = new System.Drawing.Point(52, 37);
			this.value.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.value.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
			this.value.Name = "value";
			this.value.Size = new System.Drawing.Size(120, 20);
			this.value.TabIndex = 8;
			// 
			// UpdateDataForm
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(267, 98);
			this.Controls.Add(this.value);
			this.Controls.Add(this.units);
			this.Controls.Add(this.date);
			this.Controls.Add(this.valueLabel);
			this.Controls.Add(this.dateLabel);
			this.Controls.Add(this.time);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateDataForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Update User Value";
			((System.ComponentModel.ISupportInitialize)(this.value)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Button cancel;
		private Button ok;
		public DateTimePicker date;
		public DateTimePicker time;
		private Label dateLabel;
		private Label valueLabel;
		public Label units;
		public NumericUpDown value;
		#endregion
	};
}
