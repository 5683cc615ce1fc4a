/*
 * A faceplate window whose controls are public fields. Its owner attaches handlers to the six
 * buttons and writes the two labels directly. The class itself only builds the layout and sets its
 * texts from Language.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// MDI child mirroring the controller's faceplate: its 2-line display, the 4-line view and the
    /// six keys. The frame handles the keys and fills the texts.
    /// </summary>
    public class Remote : Form
    {
        public Label statusText;
        public Label viewText;
        public TableLayoutPanel buttonLayout;
        public Button escButton;
        public Button upButton;
        public Button enterButton;
        public Button leftButton;
        public Button downButton;
        public Button rightButton;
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
            this.statusText = new System.Windows.Forms.Label();
            this.viewText = new System.Windows.Forms.Label();
            this.buttonLayout = new System.Windows.Forms.TableLayoutPanel();
            this.escButton = new System.Windows.Forms.Button();
            this.upButton = new System.Windows.Forms.Button();
            this.enterButton = new System.Windows.Forms.Button();
            this.leftButton = new System.Windows.Forms.Button();
            this.downButton = new System.Windows.Forms.Button();
            this.rightButton = new System.Windows.Forms.Button();
            this.buttonLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusText
            // 
            this.statusText.BackColor = System.Drawing.Color.White;
            this.statusText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.statusText.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 10F);
            this.statusText.Location = new System.Drawing.Point(12, 12);
            this.statusText.Name = "statusText";
            this.statusText.Size = new System.Drawing.Size(246, 42);
            this.statusText.TabIndex = 0;
            // 
            // viewText
            // 
            this.viewText.BackColor = System.Drawing.Color.White;
            this.viewText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.viewText.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 10F);
            this.viewText.Location = new System.Drawing.Point(12, 60);
            this.viewText.Name = "viewText";
            this.viewText.Size = new System.Drawing.Size(246, 80);
            this.viewText.TabIndex = 1;
            // 
            // buttonLayout
            // 
            this.buttonLayout.ColumnCount = 3;
            this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.buttonLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.buttonLayout.Controls.Add(this.escButton, 0, 0);
            this.buttonLayout.Controls.Add(this.upButton, 1, 0);
            this.buttonLayout.Controls.Add(this.enterButton, 2, 0);
            this.buttonLayout.Controls.Add(this.leftButton, 0, 1);
            this.buttonLayout.Controls.Add(this.downButton, 1, 1);
            this.buttonLayout.Controls.Add(this.rightButton, 2, 1);
            this.buttonLayout.Location = new System.Drawing.Point(12, 146);
            this.buttonLayout.Name = "buttonLayout";
            this.buttonLayout.RowCount = 2;
            this.buttonLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.buttonLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.buttonLayout.Size = new System.Drawing.Size(246, 64);
            this.buttonLayout.TabIndex = 2;
            // 
            // escButton
            // 
            this.escButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.escButton.Name = "escButton";
            this.escButton.TabIndex = 0;
            this.escButton.Text = "Esc";
            // 
            // upButton
            // 
            this.upButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.upButton.Name = "upButton";
            this.upButton.TabIndex = 1;
            this.upButton.Text = "Up";
            // 
            // enterButton
            // 
            this.enterButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enterButton.Name = "enterButton";
            this.enterButton.TabIndex = 2;
            this.enterButton.Text = "Enter";
            // 
            // leftButton
            // 
            this.leftButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftButton.Name = "leftButton";
            this.leftButton.TabIndex = 3;
            this.leftButton.Text = "Left";
            // 
            // downButton
            // 
            this.downButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downButton.Name = "downButton";
            this.downButton.TabIndex = 4;
            this.downButton.Text = "Down";
            // 
            // rightButton
            // 
            this.rightButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightButton.Name = "rightButton";
            this.rightButton.TabIndex = 5;
            this.rightButton.Text = "Right";
            // 
            // Remote
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 222);
            this.Controls.Add(this.statusText);
            this.Controls.Add(this.viewText);
            this.Controls.Add(this.buttonLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Remote";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Remote";
            this.buttonLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public Remote()
        {
            InitializeComponent();

            InitializeLanguageSettings();
        }

        /// <summary>
        /// Can be called again at any time. It rewrites only the caption and the six button texts,
        /// leaving the display labels untouched.
        /// </summary>
        public void InitializeLanguageSettings()
        {
            Text = Language.GetString("Remote");
            escButton.Text = Language.GetString("Esc");
            leftButton.Text = Language.GetString("Left");
            upButton.Text = Language.GetString("Up");
            downButton.Text = Language.GetString("Down");
            enterButton.Text = Language.GetString("Enter");
            rightButton.Text = Language.GetString("Right");
        }
    }
}
