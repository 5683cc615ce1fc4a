/*
 * Builds the options form entirely in code and fills its controls from a ReefStatusSettings. The
 * settings object is only read here; it is never written. The caller reads the public control
 * fields back after the dialog closes with OK. The Test button sends a mail using the values
 * currently typed in, not the saved ones. The file rows pick paths through file dialogs.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// The options dialog; the caller reads the public controls back into the settings when it closes with OK
    /// </summary>
    class OptionsDialog : Form
    {
        /// <summary>
        /// InitializeComponent must run first because it creates every control assigned below.
        /// Setting a NumericUpDown Value outside its Minimum and Maximum throws
        /// ArgumentOutOfRangeException, so a port of 0 in the settings would fail here. The enum
        /// casts to SelectedIndex assume the enum values follow the order of the items added by
        /// Combo.
        /// </summary>
        public OptionsDialog(ReefStatusSettings settings, IProtocolCommands commands)
        {
            InitializeComponent();

            // Index 0 is the first item, Network, and 1 is RS232/USB, matching the order given to
            // Combo.
            connectionType.SelectedIndex = settings.NetworkConnection ? 0 : 1;
            addresss.Text = settings.Address;
            port.Value = settings.Port;
            comPort.Value = settings.COMPort;
            deviceAddress.Value = settings.ControllerAddress;
            // The pin is shown as text, so the caller must parse it back into a number.
            pin.Text = settings.Pin.ToString();

            logtime.Value = settings.LogInterval;
            databaseType.SelectedIndex = (int)settings.DatabaseType;
            databaseConnection.Text = settings.DatabaseConnection;
            enableArchive.Checked = settings.ArchiveDatabase;
            archiveDuration.Value = settings.ArchiveDatabaseDuration;
            archiveMode.SelectedIndex = (int)settings.ArchiveDatabaseMode;
            enableLimit.Checked = settings.LimitDatabase;
            limitDuration.Value = settings.LimitDatabaseDuration;
            limitMode.SelectedIndex = (int)settings.LimitDatabaseMode;

            alarmEnabled.Checked = settings.Mail.SendOnAlarm;
            MailServer.Text = settings.Mail.Server;
            mailPort.Value = settings.Mail.Port;
            mailFrom.Text = settings.Mail.From;
            mailTo.Text = settings.Mail.To;
            mailAutentication.Checked = settings.Mail.UsePassword;
            userName.Text = settings.Mail.UserName;
            password.Text = settings.Mail.Password;

            stormEnable.Checked = settings.Storm.EnableRandom;
            stormDuration.Value = settings.Storm.Duration;
            // Weekday is read from index 0 (Sunday) to 6 (Saturday), so it needs at least seven
            // entries.
            stormSunday.Checked = settings.Storm.Weekday[0];
            stormMonday.Checked = settings.Storm.Weekday[1];
            stormTuesday.Checked = settings.Storm.Weekday[2];
            stormWendesday.Checked = settings.Storm.Weekday[3];
            stormThrusday.Checked = settings.Storm.Weekday[4];
            stormFriday.Checked = settings.Storm.Weekday[5];
            stormSaturday.Checked = settings.Storm.Weekday[6];
            stormStart.Value = settings.Storm.Start;
            stormEnd.Value = settings.Storm.End;

            enableWebInterface.Checked = settings.WebInterfaceEnable;
            webInterfacePort.Value = settings.WebInterfacePort;

            errorLog.Text = settings.ErrorLogLocation;
            settingsFile.Text = settings.SettingsFileLocation;
            langFile.Text = settings.LanguageFileLocation;
        }

        /// <summary>
        /// Any failure is shown in a message box instead of leaving the dialog. This covers a
        /// malformed From address, a server that cannot be reached, or an empty To list, which
        /// makes Send throw.
        /// </summary>
        private void Test_Click(object sender, EventArgs e)
        {
            try
            {
                using (SmtpClient smtpClient = new SmtpClient(MailServer.Text, (int)mailPort.Value))
                using (MailMessage mailMessage = new MailMessage())
                {
                    // When the box is unchecked, no credentials are set.
                    if (mailAutentication.Checked)
                    {
                        smtpClient.Credentials = new NetworkCredential(userName.Text, password.Text);
                    }
                    mailMessage.From = new MailAddress(mailFrom.Text, Language.GetString("Reef Status"));
                    // Both commas and semicolons separate recipients. For example, "one;two;"
                    // splits into "one", "two" and "", and the empty piece is skipped.
                    foreach (string address in mailTo.Text.Split(',', ';'))
                    {
                        if (!string.IsNullOrWhiteSpace(address))
                        {
                            mailMessage.To.Add(address.Trim());
                        }
                    }
                    mailMessage.Subject = Language.GetString("Test Reef Status E-mail");
                    mailMessage.Body = Language.GetString("This is a test of the Reef status e-mail");
                    smtpClient.Send(mailMessage);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Language.GetString("Error Testing E-Mail"));
            }
        }

        /// <summary>
        /// Opens the dialog at the box's current path and changes the box only on OK. The using
        /// block disposes the dialog either way, so each call needs a new dialog.
        /// </summary>
        private static void Browse(TextBox box, FileDialog dialog)
        {
            using (dialog)
            {
                dialog.Filter = Language.GetString("All files (*.*)|*.*");
                dialog.FileName = box.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            }
        }

        #region Layout

        private TabControl tabs;
        private Button ok;
        private Button cancel;

        /// <summary>
        /// These fields are public so the caller can copy their values into the settings after OK.
        /// </summary>
        public ComboBox connectionType;
        public TextBox addresss;
        public NumericUpDown port;
        public NumericUpDown comPort;
        public NumericUpDown deviceAddress;
        public TextBox pin;

        public NumericUpDown logtime;
        public ComboBox databaseType;
        public TextBox databaseConnection;
        public CheckBox enableArchive;
        public NumericUpDown archiveDuration;
        public ComboBox archiveMode;
        public CheckBox enableLimit;
        public NumericUpDown limitDuration;
        public ComboBox limitMode;

        public CheckBox alarmEnabled;
        public TextBox MailServer;
        public NumericUpDown mailPort;
        public TextBox mailFrom;
        public TextBox mailTo;
        private Button test;
        public CheckBox mailAutentication;
        public TextBox userName;
        public TextBox password;

        public CheckBox stormEnable;
        public NumericUpDown stormDuration;
        public CheckBox stormSunday;
        public CheckBox stormMonday;
        public CheckBox stormTuesday;
        public CheckBox stormWendesday;
        public CheckBox stormThrusday;
        public CheckBox stormFriday;
        public CheckBox stormSaturday;
        public DateTimePicker stormStart;
        public DateTimePicker stormEnd;
        public Label stormNext;

        public CheckBox enableWebInterface;
        public NumericUpDown webInterfacePort;

        public TextBox errorLog;
        public TextBox settingsFile;
        public TextBox langFile;

        /// <summary>
        /// The tab control is placed first because Page adds each tab to it. Tabs appear in the
        /// order they are created. All coordinates are relative to the parent tab or group box.
        /// Layout is suspended while the controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            tabs = Place(this, new TabControl { Height = 320 }, 8, 8, 456);

            // Connection
            Control page = Page(Language.GetString("Connection"));
            AddLabel(page, "Connection", 10, 12);
            connectionType = Place(page, Combo("Network", "RS232/USB"), 130, 12, 150);
            Control group = Group(page, "Network", 50, 80);
            AddLabel(group, "Host Address", 10, 20);
            addresss = Place(group, new TextBox(), 124, 20, 200);
            AddLabel(group, "Port", 10, 47);
            port = Place(group, Numeric(1, 65535), 124, 47, 80);
            group = Group(page, "RS232/USB", 140, 55);
            AddLabel(group, "COM", 10, 20);
            comPort = Place(group, Numeric(1, 255), 124, 20, 80);
            AddLabel(page, "Device Address", 10, 210);
            deviceAddress = Place(page, Numeric(0, 255), 130, 210, 80);
            AddLabel(page, "Pin", 10, 237);
            pin = Place(page, new TextBox(), 130, 237, 80);

            // Logging
            page = Page(Language.GetString("Logging"));
            AddLabel(page, "Log Every", 10, 12);
            logtime = Place(page, Numeric(1, 1440), 130, 12, 60);
            AddLabel(page, "Min", 196, 12);
            group = Group(page, "Database", 50, 140);
            AddLabel(group, "Type", 10, 20);
            databaseType = Place(group, Combo("OLE", "ODBC", "SQL Server"), 124, 20, 150);
            AddLabel(group, "Connection", 10, 47);
            databaseConnection = Place(group, new TextBox(), 124, 47, 290);
            enableArchive = Place(group, Check("Arcive Database Every"), 10, 78, 180);
            archiveDuration = Place(group, Numeric(1, 1000), 200, 78, 60);
            archiveMode = Place(group, Combo("Days", "Weeks", "Months", "Years"), 266, 78, 100);
            enableLimit = Place(group, Check("Limit Data Points"), 10, 106, 180);
            limitDuration = Place(group, Numeric(1, 1000), 200, 106, 60);
            limitMode = Place(group, Combo("Days", "Weeks", "Months", "Years"), 266, 106, 100);

            // Alarm
            page = Page(Language.GetString("Alarm"));
            alarmEnabled = Place(page, Check("E-Mail on Alarm"), 10, 8, 300);
            group = Group(page, "E-Mail Settings", 34, 136);
            AddLabel(group, "Mail Server (SNTP)", 10, 20);
            MailServer = Place(group, new TextBox(), 124, 20, 200);
            AddLabel(group, "Port", 10, 47);
            mailPort = Place(group, Numeric(1, 65535), 124, 47, 80);
            test = Place(group, new Button { Text = Language.GetString("Test") }, 339, 45, 75);
            test.Click += Test_Click;
            AddLabel(group, "From", 10, 74);
            mailFrom = Place(group, new TextBox(), 124, 74, 290);
            AddLabel(group, "To", 10, 101);
            mailTo = Place(group, new TextBox(), 124, 101, 290);
            group = Group(page, "Mail Server Authentication", 176, 106);
            mailAutentication = Place(group, Check("Mail Server Requires Authentication"), 10, 18, 300);
            AddLabel(group, "Username", 10, 47);
            userName = Place(group, new TextBox(), 124, 47, 200);
            AddLabel(group, "Password", 10, 74);
            password = Place(group, new TextBox { UseSystemPasswordChar = true }, 124, 74, 200);

            // Storms
            page = Page(Language.GetString("Storms"));
            group = Group(page, "Random", 6, 190);
            stormEnable = Place(group, Check("Random Storm"), 10, 18, 300);
            AddLabel(group, "Duration", 10, 47);
            stormDuration = Place(group, Numeric(1, 999), 124, 47, 60);
            AddLabel(group, "Active", 10, 76);
            stormSunday = Place(group, Check("Sunday"), 124, 76, 76);
            stormMonday = Place(group, Check("Monday"), 200, 76, 76);
            stormTuesday = Place(group, Check("Tuesday"), 276, 76, 76);
            stormWendesday = Place(group, Check("Wednesday"), 352, 76, 76);
            stormThrusday = Place(group, Check("Thursday"), 124, 100, 76);
            stormFriday = Place(group, Check("Friday"), 200, 100, 76);
            stormSaturday = Place(group, Check("Saturday"), 276, 100, 76);
            AddLabel(group, "Between", 10, 130);
            stormStart = Place(group, Time(), 124, 130, 90);
            AddLabel(group, "and", 222, 130);
            stormEnd = Place(group, Time(), 254, 130, 90);
            AddLabel(group, "Next Storm At", 10, 160);
            stormNext = Place(group, new Label { AutoSize = true }, 124, 163, 200);

            // Web Interface
            page = Page(Language.GetString("Web Interface"));
            enableWebInterface = Place(page, Check("Enable"), 10, 8, 300);
            AddLabel(page, "Port", 10, 37);
            webInterfacePort = Place(page, Numeric(1, 65535), 130, 37, 80);

            // Advanced
            page = Page(Language.GetString("Advanced"));
            errorLog = FileRow(page, "Error Log", 12, false);
            settingsFile = FileRow(page, "Settings", 39, false);
            langFile = FileRow(page, "Language File", 66, true);

            ok = Place(this, new Button { Text = Language.GetString("OK"), DialogResult = DialogResult.OK }, 308, 336, 75);
            cancel = Place(this, new Button { Text = Language.GetString("Cancel"), DialogResult = DialogResult.Cancel }, 389, 336, 75);

            AcceptButton = ok;
            CancelButton = cancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(472, 368);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OptionsDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Language.GetString("Options");
            ResumeLayout(false);
        }

        /// <summary>
        /// Depends on tabs already being assigned.
        /// </summary>
        private Control Page(string text)
        {
            TabPage page = new TabPage(text);
            tabs.TabPages.Add(page);
            return page;
        }

        /// <summary>
        /// The generic return type lets callers assign the result straight to a typed field, for
        /// example a NumericUpDown. Only the position, width and parent are set here.
        /// </summary>
        private static T Place<T>(Control parent, T control, int x, int y, int width) where T : Control
        {
            control.Location = new Point(x, y);
            control.Width = width;
            parent.Controls.Add(control);
            return control;
        }

        private static void AddLabel(Control parent, string text, int x, int y)
        {
            // The label is moved down three pixels to line its text up with a box placed at the
            // same y. For example, y 12 puts the label at 15.
            Place(parent, new Label { Text = Language.GetString(text), AutoSize = true }, x, y + 3, 100);
        }

        /// <summary>
        /// Every group sits at x 6 with width 430, inside the 456-wide tab control.
        /// </summary>
        private static Control Group(Control parent, string text, int y, int height)
        {
            return Place(parent, new GroupBox { Text = Language.GetString(text), Height = height }, 6, y, 430);
        }

        private static CheckBox Check(string text)
        {
            return new CheckBox { Text = Language.GetString(text) };
        }

        private static NumericUpDown Numeric(int minimum, int maximum)
        {
            return new NumericUpDown { Minimum = minimum, Maximum = maximum };
        }

        /// <summary>
        /// DropDownList allows only listed items to be chosen. Items are stored translated, so code
        /// should rely on SelectedIndex, not on the text.
        /// </summary>
        private static ComboBox Combo(params string[] items)
        {
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            foreach (string item in items)
            {
                combo.Items.Add(Language.GetString(item));
            }
            return combo;
        }

        private static DateTimePicker Time()
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true };
        }

        /// <summary>
        /// Adds a label, a path box from x 130 and a browse button at x 404 on one row.
        /// </summary>
        private static TextBox FileRow(Control page, string text, int y, bool open)
        {
            AddLabel(page, text, 10, y);
            TextBox box = Place(page, new TextBox(), 130, y, 270);
            Button browse = Place(page, new Button { Text = Language.GetString("...") }, 404, y - 1, 30);
            // A new dialog is made on each click because Browse disposes it. A save dialog without
            // an overwrite prompt lets the user name a file that does not exist yet.
            browse.Click += (sender, e) => Browse(box, open ? (FileDialog)new OpenFileDialog() : new SaveFileDialog { OverwritePrompt = false });
            return box;
        }

        #endregion
    }
}
