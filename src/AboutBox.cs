/*
 * A fixed-size dialog that shows the localized product name and the assembly version. Its one OK
 * button is both the accept and the cancel button, so Enter and Escape both close it.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutBox : Form
    {
        private Label productName;
        private Label version;
        private Button ok;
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
            this.productName = new System.Windows.Forms.Label();
            this.version = new System.Windows.Forms.Label();
            this.ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // productName
            // 
            this.productName.AutoSize = true;
            this.productName.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 12F, System.Drawing.FontStyle.Bold);
            this.productName.Location = new System.Drawing.Point(12, 12);
            this.productName.Name = "productName";
            this.productName.TabIndex = 0;
            this.productName.Text = "Reef Status";
            // 
            // version
            // 
            this.version.AutoSize = true;
            this.version.Location = new System.Drawing.Point(12, 40);
            this.version.Name = "version";
            this.version.TabIndex = 1;
            // 
            // ok
            // 
            this.ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ok.Location = new System.Drawing.Point(157, 68);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 2;
            this.ok.Text = "&OK";
            this.ok.UseVisualStyleBackColor = true;
            // 
            // AboutBox
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ok;
            this.ClientSize = new System.Drawing.Size(244, 103);
            this.Controls.Add(this.productName);
            this.Controls.Add(this.version);
            this.Controls.Add(this.ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public AboutBox()
        {
            // This runs first so the controls exist. The English texts it sets are then replaced
            // with localized ones.
            InitializeComponent();

            string name = Language.GetString("Reef Status");
            Text = string.Format(CultureInfo.CurrentCulture, Language.GetString("About {0}"), name);
            productName.Text = name;
            // The version is read from the assembly's own metadata on each showing.
            version.Text = typeof(AboutBox).Assembly.GetName().Version.ToString();
            ok.Text = Language.GetString("&OK");
        }
    }
}
