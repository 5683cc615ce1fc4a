/*
 * A modal editor whose caller sets and reads the public controls directly; the form stores nothing
 * itself. OK and Cancel only set the dialog result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Edits a data item's display name, units and graph colour; Default puts back the item's own
    /// name and units.
    /// </summary>
    public class DataSettingsForm : Form
    {
        /// <summary>
        /// These fields are public so the caller can load the current values before showing the
        /// form and read them back after OK.
        /// </summary>
        public Panel color;
        public TextBox displayName;
        public TextBox units;
        private Label nameLabel;
        private Label unitsLabel;
        private Label colorLabel;
        private Button defaults;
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
            this.nameLabel = new System.Windows.Forms.Label();
            this.displayName = new System.Windows.Forms.TextBox();
            this.unitsLabel = new System.Windows.Forms.Label();
            this.units = new System.Windows.Forms.TextBox();
            this.colorLabel = new System.Windows.Forms.Label();
            this.color = new System.Windows.Forms.Panel();
            this.defaults = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Name";
            // 
            // displayName
            // 
            this.displayName.Location = new System.Drawing.Point(70, 12);
            this.displayName.Name = "displayName";
            this.displayName.Size = new System.Drawing.Size(180, 20);
            this.displayName.TabIndex = 1;
            // 
            // unitsLabel
            // 
            this.unitsLabel.AutoSize = true;
            this.unitsLabel.Location = new System.Drawing.Point(12, 41);
            this.unitsLabel.Name = "unitsLabel";
            this.unitsLabel.TabIndex = 2;
            this.unitsLabel.Text = "Units";
            // 
            // units
            // 
            this.units.Location = new System.Drawing.Point(70, 38);
            this.units.Name = "units";
            this.units.Size = new System.Drawing.Size(180, 20);
            this.units.TabIndex = 3;
            // 
            // colorLabel
            // 
            this.colorLabel.AutoSize = true;
            this.colorLabel.Location = new System.Drawing.Point(12, 67);
            this.colorLabel.Name = "colorLabel";
            this.colorLabel.TabIndex = 4;
            this.colorLabel.Text = "Colour";
            // 
            // color
            // 
            this.color.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.color.Cursor = System.Windows.Forms.Cursors.Hand;
            this.color.Location = new System.Drawing.Point(70, 64);
            this.color.Name = "color";
            this.color.Size = new System.Drawing.Size(40, 20);
            this.color.TabIndex = 5;
            this.color.Click += new System.EventHandler(this.Color_Click);
            // 
            // defaults
            // 
            this.defaults.Location = new System.Drawing.Point(12, 100);
            this.defaults.Name = "defaults";
            this.defaults.Size = new System.Drawing.Size(75, 23);
            this.defaults.TabIndex = 6;
            this.defaults.Text = "Default";
            this.defaults.UseVisualStyleBackColor = true;
            this.defaults.Click += new System.EventHandler(this.Defaults_Click);
            // 
            // ok
            // 
            this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(94, 100);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 7;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(175, 100);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 8;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            // 
            // DataSettingsForm
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(262, 135);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.displayName);
            this.Controls.Add(this.unitsLabel);
            this.Controls.Add(this.units);
            this.Controls.Add(this.colorLabel);
            this.Controls.Add(this.color);
            this.Controls.Add(this.defaults);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public DataSettingsForm()
        {
            InitializeComponent();

            Text = Language.GetString("Settings");
            nameLabel.Text = Language.GetString("Name");
            unitsLabel.Text = Language.GetString("Units");
            colorLabel.Text = Language.GetString("Colour");
            defaults.Text = Language.GetString("Default");
            ok.Text = Language.GetString("OK");
            cancel.Text = Language.GetString("Cancel");
        }

        /// <summary>
        /// The caller must set this and DefaultUnits, since Default copies them back unchanged.
        /// </summary>
        public string DefaultName { get; set; }

        public string DefaultUnits { get; set; }

        private void Color_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = color.BackColor;
                // The panel's colour changes only when the user confirms the colour dialog.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    color.BackColor = dialog.Color;
                }
            }
        }

        /// <summary>
        /// This resets the name and units but leaves the colour as it is.
        /// </summary>
        private void Defaults_Click(object sender, EventArgs e)
        {
            displayName.Text = DefaultName;
            units.Text = DefaultUnits;
        }
    }
}
