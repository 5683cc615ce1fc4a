/*
 * Main MDI window for a controller monitor: it keeps a tree of probes, level sensors, S and L
 * ports and user values, a rolling on-screen data log, per-item graph windows, reports and
 * data-point views, and writes each log cycle to a database with optional pruning and file
 * archiving. Device traffic goes through a CommandThread created with this form as both settings
 * source and reply target; results come back through public methods such as UpdateSensors,
 * UpdateDevices, UpdateInfo, LogData and CheckAlarm, which store values in Settings and redraw.
 * Slow database work runs on thread-pool workers behind a modal ProgressWindow, and the workers
 * hand results back to the UI thread with BeginInvoke. Timers drive display-text polling, periodic
 * logging and random thunderstorms, and alarm or reminder e-mails are sent over SMTP.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using PelneRex.ReefStatus.ProfiLux;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;

namespace PelneRex.ReefStatus {
	partial class ReefStatusFrame : Form, ISettings, ICommandReply {
		/// <summary>
		/// Setup order matters: commands must exist before LoadSettings, which seeds it with the
		/// last stored values, and Settings must be loaded before the displays, timers, window
		/// geometry, web interface and Disconnect read it.
		/// </summary>
		public ReefStatusFrame() {
			InitializeComponent();

			// Clears the designer placeholder text until real info arrives.
			statusText.Text = String.Empty;
			lastUpdate.Text = String.Empty;

			// The five root rows are category headers with no Tag; the right-click and
			// double-click handlers use a null Tag to tell them apart from data rows.
			this.treeView1.Items.Clear();
			this.probeItem = this.treeView1.Items.Add(Language.GetString("Probes"));
			this.levelSensorItem = this.treeView1.Items.Add(Language.GetString("Level Sensors"));
			this.sportItem = this.treeView1.Items.Add(Language.GetString("S Ports"));
			this.lportItem = this.treeView1.Items.Add(Language.GetString("L Ports"));
			this.userItem = this.treeView1.Items.Add(Language.GetString("User Parameters"));

			this.InitializeLanguageSettings();

			this.probeItem.Expand();
			this.levelSensorItem.Expand();
			this.sportItem.Expand();
			this.lportItem.Expand();
			this.userItem.Expand();

			// Draws and discards one value from the tick-seeded generator before the storm timer
			// first uses it.
			generator.Next();

			commands = new CommandThread(this, this);
			// The remote window is created once with this form and reused; its faceplate buttons
			// forward key presses through the handlers below.
			remote.escButton.Click += new EventHandler(EscButton_Click);
			remote.leftButton.Click += new EventHandler(LeftButton_Click);
			remote.upButton.Click += new EventHandler(UpButton_Click);
			remote.downButton.Click += new EventHandler(DownButton_Click);
			remote.enterButton.Click += new EventHandler(EnterButton_Click);
			remote.rightButton.Click += new EventHandler(RightButton_Click);
			remote.FormClosing += new FormClosingEventHandler(Remote_FormClosing);
			remote.MdiParent = this;
			// The error log window is likewise reused; its closing handler hides it instead of
			// disposing it.
			errorLog = new ErrorLog(this);
			errorLog.FormClosing += new FormClosingEventHandler(ErrorLog_FormClosing);
			errorLog.MdiParent = this;

			LoadSettings();

			UpdateSensorsDispaly();
			UpdateDevicesDisplay();
			UpdateInfoDisplay();
			UpdateUserDataDisplay();

			showAllSocketsToolStripMenuItem.Checked = Settings.ShowAllSockets;

			// Display text is polled once a second, but only after ConnectNetwork starts this
			// timer.
			this.timerDisplayText.Interval = 1000;
			this.timerDisplayText.Tick += new System.EventHandler(this.TimeDrisplayText_Tick);

			// Periodic logging reuses the Log Now handler; the interval is stored in minutes, so 5
			// becomes 5 * 60000 = 300000 ms.
			this.timerLog.Tick += new EventHandler(LogToolStripMenuItem_Click);
			this.timerLog.Interval = Settings.LogInterval * 60000;

			// The storm check runs every second whether or not a connection is open.
			timerStorm.Tick += new EventHandler(TimerStorm_Tick);
			timerStorm.Interval = 1000;
			timerStorm.Start();

			Size = Settings.Window.Size;
			Location = Settings.Window.Location;
			WindowState = Settings.Window.WindowState;

			UpdateWebInterface();

			errorText.Text = String.Empty;
			// Disconnect is used here only to put the status strip, menu text and remote window
			// into their not-connected state before the first refresh request.
			Disconnect();
			commands.UpdateAll();

			dataTableLayout.Visible = false;
			dataLogToolStripMenuItem.Checked = false;

			// The frame is shown before UpdateGraphs opens its modal progress window.
			this.Show();

			// SetupDatabase ensures the configured database exists before UpdateGraphs reads
			// history from it.
			SetupDatabase();
			UpdateGraphs();

			timerLog.Start();
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		/// <summary>
		/// Holds every persisted option and the last known sensor, device, user and info values; it
		/// is replaced wholesale by LoadSettings.
		/// </summary>
		public ReefStatusSettings Settings { get; set; }

		/// <summary>
		/// Alarm mail is edge-triggered: an e-mail goes out only when the alarm state changes from
		/// off to on, and inAlarm is cleared once it turns off so the next alarm mails again.
		/// Reminders are checked only when alarm mail is enabled.
		/// </summary>
		public void CheckAlarm(Collection<SensorValue> sensors, Collection<DeviceValue> devices, Info info) {
			if (Settings.Mail.SendOnAlarm) {

				CheckReminders(info);

				if (info.Alarm == CurrentState.On) {
					if (!inAlarm) {
						SendAlarmEmail(sensors, devices);
					}
					inAlarm = true;
				}
				else {
					inAlarm = false;
				}
			}
		}

		/// <summary>
		/// Appends one live value to the item's graph window, creating the window on first use;
		/// passing true to CreateGraph also loads the stored history for the range. Items whose
		/// graph is hidden are ignored.
		/// </summary>
		public void AddItemToGraph(string name, double value, DateTime now) {
			GraphForm form = null;
			GraphSettings settings = Settings.GetGraphSettings(name);

			if (settings.Data.Display) {
				if (graphs.ContainsKey(name)) {
					form = graphs[name];
				}
				else {
					form = CreateGraph(settings, true);
				}

				form.AddPoint(now, value);
			}
		}

		/// <summary>
		/// Stores the new values in Settings first because UpdateDevicesDisplay rebuilds the tree
		/// from Settings rather than from the argument.
		/// </summary>
		public void UpdateDevices(Collection<DeviceValue> sockets) {
			Settings.SetDeviceValues(sockets);
			UpdateDevicesDisplay();
		}

		public void UpdateSensors(Collection<SensorValue> data) {
			Settings.SetSensorValues(data);
			UpdateSensorsDispaly();
		}

		/// <summary>
		/// Shows the message in the status strip and keeps the full exception in the error log
		/// window; it touches controls, so worker threads go through commands.LogError instead.
		/// </summary>
		public void LogError(ReefStatusException ex) {
			errorLog.LogError(ex);
			errorText.Text = ex.Message;
		}

		public void UpdateDisplayText(String status, String viewText) {
			remote.statusText.Text = status;
			remote.viewText.Text = viewText;
		}

		public void UpdateInfo(Info info) {
			Settings.Info = info;
			UpdateInfoDisplay();
		}

		/// <summary>
		/// Each log cycle feeds three sinks in turn: the on-screen table, the open graphs and the
		/// database.
		/// </summary>
		public void LogData(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now) {
			AddToLogDisplay(data, sockets, now);
			AddToGraphDisplay(data, sockets, now);
			LogToFile(data, sockets, now);
		}

		/// <summary>
		/// Builds a reason list from enabled probe alarms: a value above NominalValue +
		/// AlarmDeviation is too high and one below NominalValue - AlarmDeviation is too low. With
		/// nominal 25 and deviation 1, a reading of 26.5 is too high while 24.0 is in range, since
		/// the test is strict.
		/// </summary>
		private void SendAlarmEmail(Collection<SensorValue> sensors, Collection<DeviceValue> devices) {
			String reason = string.Empty;
			foreach (SensorValue value in sensors) {
				ProbeSensor sensor = value.Sensor as ProbeSensor;
				if (sensor != null && sensor.AlarmEnable) {
					GraphSettings settings = Settings.GetGraphSettings(value.Sensor.Name);
					if ((value.DoubleValue > (sensor.NominalValue + sensor.AlarmDeviation))) {
						reason += String.Format(CultureInfo.CurrentCulture, Language.GetString("{0} too high\n"), settings.Data.DisplayName);
					}
					else if ((value.DoubleValue < (sensor.NominalValue - sensor.AlarmDeviation))) {

						reason += String.Format(CultureInfo.CurrentCulture, Language.GetString("{0} too low\n"), settings.Data.DisplayName);
					}
				}
			}
			// When no probe is outside its band the alarm is reported as a level sensor timeout.
			if (string.IsNullOrEmpty(reason)) {
				reason = "Level Sensor Timeout";
			}
			// The same data is built twice, as plain text with tabs and as an HTML table; the
			// sensor and user rows put units in the Mode column, while device rows show the long
			// mode with units in brackets.
			string allData = Language.GetString("Alarm!!!");
			string allDataHTML = "<h1>" + Language.GetString("Alarm Detected! ") + DateTime.Now + "</h1>";
			string allDataPlain = Language.GetString("Alarm Detected! ") + DateTime.Now + "\n";
			allDataHTML += "<br/>" + Language.GetString("Reason: ") + "<br/>" + reason.Replace("\n", "<br/>") + "<br/>";
			allDataPlain += "\n" + Language.GetString("Reason: ") + "\n" + reason + "\n";

			allDataHTML += "<table>";
			allDataHTML += String.Format(CultureInfo.CurrentCulture, "<tr><td>Name</td><td>Mode</td><td>Value</td></tr>");
			foreach (SensorValue value in sensors) {
				GraphSettings settings = Settings.GetGraphSettings(value.Sensor.Name);
				allDataPlain += String.Format(CultureInfo.CurrentCulture, "{0}\t{1}\t{2}\n", settings.Data.DisplayName, settings.Data.Units, value.Value);
				allDataHTML += String.Format(CultureInfo.CurrentCulture, "<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>",
					settings.Data.DisplayName, settings.Data.Units, value.Value);
			}
			// Constant devices are left out of the e-mail, matching the tree where they are hidden
			// unless Show All Sockets is on.
			foreach (DeviceValue value in devices) {
				if (!value.Device.IsConstant) {
					GraphSettings settings = Settings.GetGraphSettings(value.Device.Name);
					allDataPlain += String.Format(CultureInfo.CurrentCulture, "{0}\t{1}\t{2}\n", settings.Data.DisplayName, settings.Data.Units, value.Value);
					allDataHTML += String.Format(CultureInfo.CurrentCulture, "<tr><td>{0}</td><td>{1} ({2})</td><td>{3}</td></tr>",
						settings.Data.DisplayName, value.Device.LongMode, settings.Data.Units, value.Value);
				}
			}

			foreach (UserValue value in Settings.UserValues) {
				GraphSettings settings = Settings.GetGraphSettings(value.Info.Name);
				allDataPlain += String.Format(CultureInfo.CurrentCulture, "{0}\t{1}\t{2}\n", settings.Data.DisplayName, settings.Data.Units, value.Value);
				allDataHTML += String.Format(CultureInfo.CurrentCulture, "<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>",
					settings.Data.DisplayName, settings.Data.Units, value.Value);
			}

			allDataHTML += "</table>";
			SendMailMessage(allData, allDataHTML, allDataPlain);
		}

		/// <summary>
		/// Sends one message with a plain-text and an HTML alternate view. The listed exception
		/// types are logged as an e-mail error instead of escaping; any other exception type
		/// propagates to the caller.
		/// </summary>
		private void SendMailMessage(String subject, String htmlBody, String textBody) {
			try {
				using SmtpClient smtpClient = new SmtpClient();
				// Server, port and optional credentials come straight from the mail settings each
				// time, so changes in the options dialog take effect on the next message.
				smtpClient.Host = Settings.Mail.Server;
				smtpClient.Port = Settings.Mail.Port;
				if (Settings.Mail.UsePassword) {
					smtpClient.Credentials = new NetworkCredential(Settings.Mail.UserName, Settings.Mail.Password);
				}

				using MailMessage mailMessage = new MailMessage();
				mailMessage.From = new MailAddress(Settings.Mail.From, Language.GetString("Reef Status"));
				foreach (String address in Settings.Mail.To.Split(',',';')) {
					if (!String.IsNullOrWhiteSpace(address)) {
						mailMessage.To.Add(address.Trim());
					}
				}
				mailMessage.Subject = subject;
				AlternateView plainView = AlternateView.CreateAlternateViewFromString(textBody, null, "text/plain");
				AlternateView htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, "text/html");
				mailMessage.AlternateViews.Add(plainView);
				mailMessage.AlternateViews.Add(htmlView);

				smtpClient.Send(mailMessage);
			}
			catch (ArgumentException eArg) {
				LogError(new ReefStatusException(Language.GetString("Error Sending E-mail"), eArg));
			}
			catch (FormatException eArg) {
				LogError(new ReefStatusException(Language.GetString("Error Sending E-mail"), eArg));
			}
			catch (InvalidOperationException eArg) {
				LogError(new ReefStatusException(Language.GetString("Error Sending E-mail"), eArg));
			}
			catch (SmtpException eArg) {
				LogError(new ReefStatusException(Language.GetString("Error Sending E-mail"), eArg));
			}
		}

		/// <summary>
		/// Each enabled reminder whose Next time has passed is mailed once; SentMail is set
		/// afterwards so later calls skip it, and this method never clears it.
		/// </summary>
		private void CheckReminders(Info info) {
			foreach (Reminder reminder in info.Reminders) {
				if (reminder.Enable && !reminder.SentMail) {
					if (DateTime.Now > reminder.Next) {
						String subject = string.Format(CultureInfo.CurrentCulture, Language.GetString("Reminder: {0}"), reminder.Text);
						String message = string.Format(CultureInfo.CurrentCulture, Language.GetString("This is just a reminder from Reef Status that the \"{0}\" is now due."), reminder.Text);
						SendMailMessage(subject, message, message);
						reminder.SentMail = true;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the user branch from Settings.UserValues, registering graph settings for any
		/// new name; rows show display name, units and value.
		/// </summary>
		private void UpdateUserDataDisplay() {
			userItem.Items.Clear();
			foreach (UserValue value in Settings.UserValues) {
				GraphSettings settings = Settings.AddAndGetGraphSettings(value.Info.Name, value.Info.Units, true);
				ReefStatusItem sensor = new ReefStatusItem(settings, value, true);
				sensor.SubItems.Add(value.Value.ToString());
				userItem.Items.Add(sensor);
			}
		}

		/// <summary>
		/// Rebuilds both port branches; constant devices still get graph settings but only get a
		/// row when ShowAllSockets is on. SPort devices go under S Ports and every other device
		/// under L Ports.
		/// </summary>
		private void UpdateDevicesDisplay() {
			sportItem.Items.Clear();
			lportItem.Items.Clear();
			foreach (DeviceValue value in Settings.DeviceValues) {
				GraphSettings settings = Settings.AddAndGetGraphSettings(value.Device.Name, value.Device.Units, !value.Device.IsConstant);
				if (!value.Device.IsConstant || Settings.ShowAllSockets) {
					ReefStatusItem socket = new ReefStatusItem(settings, value, false);
					// Device rows are built without units, so the second column holds the long
					// mode and the third the value.
					socket.SubItems.Add(value.Device.LongMode);
					socket.SubItems.Add(value.Value.ToString());
					if (value.Device is SPort) {
						sportItem.Items.Add(socket);
					}
					else {
						lportItem.Items.Add(socket);
					}
				}
			}
		}

		/// <summary>
		/// Probe sensors go under Probes and every other sensor type under Level Sensors; each row
		/// shows name, units and value.
		/// </summary>
		private void UpdateSensorsDispaly() {
			probeItem.Items.Clear();
			levelSensorItem.Items.Clear();
			foreach (SensorValue value in Settings.SensorValues) {
				GraphSettings settings = Settings.AddAndGetGraphSettings(value.Sensor.Name, value.Sensor.Units, true);
				ReefStatusItem sensor = new ReefStatusItem(settings, value,true);
				sensor.SubItems.Add(value.Value.ToString());
				if (value.Sensor is ProbeSensor) {
					probeItem.Items.Add(sensor);
				}
				else {
					levelSensorItem.Items.Add(sensor);
				}
			}
		}

		/// <summary>
		/// Info is null until the first reply or a loaded settings file provides it, in which case
		/// the Info tab and last-update label keep their current text.
		/// </summary>
		private void UpdateInfoDisplay() {
			if (Settings.Info != null) {
				String text = Language.GetString("Software Version: ") + Settings.Info.SoftwareVersion + "\n";
				text += Language.GetString("Software Date: ") + Settings.Info.SoftwareDate.ToShortDateString() + "\n";
				text += Language.GetString("Model: ") + Settings.Info.Model + "\n";
				text += Language.GetString("Serial Number: ") + Settings.Info.SerialNumber + "\n";
				text += Language.GetString("Device Address: ") + Settings.Info.DeviceAddress + "\n";
				text += Language.GetString("Alarm: ") + Settings.Info.Alarm.ToString() + "\n";

				statusText.Text = text;
				lastUpdate.Text = Language.GetString("Last Update: ") + Settings.Info.LastUpdateString;
			}
		}

		/// <summary>
		/// The form is registered in graphs before any history load, so AddItemsToGraph, queued
		/// later with BeginInvoke, finds it instead of creating a second one. Dictionary.Add throws
		/// on a duplicate name, which is why every caller checks ContainsKey first.
		/// </summary>
		private GraphForm CreateGraph(GraphSettings settings, bool update) {
			GraphForm form = new GraphForm(settings, this);
			graphs.Add(settings.Name, form);
			form.Visible = true;
			if (update) {
				UpdateGraph(settings.Name);
			}
			return form;
		}

		/// <summary>
		/// Re-applies translated text to menus, columns, tabs, tree roots and child windows; called
		/// once at start-up and again when the language file changes in the options dialog.
		/// </summary>
		private void InitializeLanguageSettings() {
			groupBox2.Text = Language.GetString("Info");
			graphsToolStripMenuItem.Text = Language.GetString("&File");
			loadDataToolStripMenuItem.Text = Language.GetString("Import Data");
			fileToolStripMenuItem.Text = Language.GetString("From File...");
			profiluxToolStripMenuItem.Text = Language.GetString("From Profilux");
			exportDataToolStripMenuItem.Text = Language.GetString("Export Data...");
			exitToolStripMenuItem.Text = Language.GetString("Exit");
			comToolStripMenuItem.Text = Language.GetString("&Commands");
			refreshToolStripMenuItem.Text = Language.GetString("Refresh");
			logToolStripMenuItem.Text = Language.GetString("Log Now");
			thunderstormToolStripMenuItem.Text = Language.GetString("Thunderstorm...");
			connectionToolStripMenuItem.Text = Language.GetString("&Tools");
			settingsToolStripMenuItem.Text = Language.GetString("Connect");
			remoteToolStripMenuItem.Text = Language.GetString("Remote");
			errorLogToolStripMenuItem.Text = Language.GetString("Error Log");
			profiLuxControlIIToolStripMenuItem.Text = Language.GetString("ProfiLuxControl II...");
			logSettingsToolStripMenuItem.Text = Language.GetString("Options...");
			windowToolStripMenuItem.Text = Language.GetString("&Window");
			arrangeToolStripMenuItem.Text = Language.GetString("Arrange");
			cascadeToolStripMenuItem1.Text = Language.GetString("Cascade");
			tileHorizontalToolStripMenuItem1.Text = Language.GetString("Tile Horizontal");
			tileVerticalToolStripMenuItem1.Text = Language.GetString("Tile Vertical");
			arrangeIconsToolStripMenuItem1.Text = Language.GetString("Arrange Icons");
			helpToolStripMenuItem.Text = Language.GetString("&Help");
			aboutToolStripMenuItem.Text = Language.GetString("About...");
			tabPage1.Text = Language.GetString("Status");
			columnHeader6.Text = Language.GetString("Name");
			columnHeader7.Text = Language.GetString("Mode");
			columnHeader8.Text = Language.GetString("Value");
			tabPage3.Text = Language.GetString("Info");
			statsToolStripMenuItem.Text = Language.GetString("Report");
			dataPointsToolStripMenuItem.Text = Language.GetString("Data Points");
			graphToolStripMenuItem.Text = Language.GetString("Graph");
			allToolStripMenuItem.Text = Language.GetString("All");
			dayToolStripMenuItem.Text = Language.GetString("Day");
			weekToolStripMenuItem.Text = Language.GetString("Week");
			monthToolStripMenuItem.Text = Language.GetString("Month");
			yearToolStripMenuItem.Text = Language.GetString("Year");
			noneToolStripMenuItem.Text = Language.GetString("None");
			Text = Language.GetString("Reef Status");
			addDataItemToolStripMenuItem.Text = Language.GetString("Add Data Item...");
			fromAccessDatabaseToolStripMenuItem.Text = Language.GetString("From Access Database...");
			showAllSocketsToolStripMenuItem.Text = Language.GetString("Show All Sockets");
			probeItem.Text = Language.GetString("Probes");
			levelSensorItem.Text = Language.GetString("Level Sensors");
			sportItem.Text = Language.GetString("S Ports");
			lportItem.Text = Language.GetString("L Ports");
			remote.statusText.Text = Language.GetString("Not Connected");
			remote.InitializeLanguageSettings();
			foreach(Report report in reportViews.Values) {
				report.InitializeLanguageSettings();
			}
			foreach (GraphForm form in graphs.Values) {
				form.InitializeLanguageSettings();
			}
		}

		/// <summary>
		/// Saving right after creation writes the settings file with whatever the database setup
		/// produced.
		/// </summary>
		private void SetupDatabase() {
			CreateNewDatabase();
			Settings.Save();
		}

		/// <summary>
		/// For SQL the database is created only when it does not exist, and a creation failure is
		/// logged rather than thrown. For OLE a missing data file is created by copying the
		/// ReefStatus.mdb template from the working directory; a copy failure is rethrown as
		/// DataAccessException. Other database types are left alone.
		/// </summary>
		private void CreateNewDatabase() {
			if (Settings.DatabaseType == DatabaseType.Sql) {
				using (ReefStatusDatabaseDataContext dataContext = new ReefStatusDatabaseDataContext(Settings.DatabaseConnection)) {
					if (!dataContext.DatabaseExists()) {
						try {
							dataContext.CreateDatabase();
						}
						catch (SqlException eSql) {
							LogError(new ReefStatusException(Language.GetString("Error in creating database"), eSql));
						}
					}
				}
			}
			else if (Settings.DatabaseType == DatabaseType.Ole) {
				OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(Settings.DatabaseConnection);
				if (!File.Exists(builder.DataSource)) {
					try {
						File.Copy("ReefStatus.mdb", builder.DataSource);
					}
					catch (IOException eIo) {
						throw new DataAccessException(Language.GetString("Unable to create new database file ") + builder.DataSource, eIo);
					}
				}
			}
		}

		/// <summary>
		/// Runs the conversion on a pool thread while ShowDialog blocks the UI thread; the old
		/// connection travels to the worker through the window's Tag, and the cancel button lets
		/// the user stop between tables.
		/// </summary>
		private void ConvertDatabase(DatabaseConnection oldDatabaseLocation) {
			ProgressWindow callback = new ProgressWindow();
			callback.Text = Language.GetString("Converting Database");
			callback.ShowCancelButton(true);
			callback.Tag = oldDatabaseLocation;
			ThreadPool.QueueUserWorkItem(ConvertDatabaseThread, callback);
			callback.ShowDialog();
		}

		/// <summary>
		/// Copies every data type from the old database into the current one: each old type name is
		/// mapped to its index in the new database, its points fetched with that mapping, then
		/// inserted. Cancellation is checked before and after each fetch, and errors go through
		/// commands because this runs off the UI thread.
		/// </summary>
		private void ConvertDatabaseThread(Object status) {
			IProgressCallback callback = status as IProgressCallback;
			try {
				// The initial range is replaced by the table count once the types are known.
				callback.Begin(0, 2);
				using (IDataAccess oldDataAccess = ((DatabaseConnection)callback.Tag).Create()) {
					using (IDataAccess newDataAccess = Settings.GetDatabaseSettings().Create()) {
						Dictionary<int, String> types = oldDataAccess.GetTypes();
						callback.SetRange(0, types.Count);
						int step = 0;
						foreach (int oldIndex in types.Keys) {
							if (callback.IsAborting) break;
							callback.SetText(Language.GetString("Converting Table ") + types[oldIndex]);

							int newIndex = newDataAccess.GetTypeIndex(types[oldIndex]);
							Collection<DataLog> items = oldDataAccess.GetDataPoints(oldIndex, newIndex, callback);
							if (callback.IsAborting) break;
							newDataAccess.InsertItems(items);
							callback.StepTo(step++);
						}
					}
				}
			}
			catch (ReefStatusException eStatus) {
				commands.LogError(eStatus);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				// End is always called, even after an error or abort, since it is what ends the
				// modal progress window's wait.
				if (callback != null) {
					callback.End();
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread via BeginInvoke with points already read from the database; the
		/// graph is created without its own update because that would read the same history a
		/// second time.
		/// </summary>
		private void AddItemsToGraph(String name, Collection<DataPoint> points) {
			GraphForm form = null;
			GraphSettings settings = Settings.GetGraphSettings(name);

			if (settings.Data.Display) {
				if (graphs.ContainsKey(name)) {
					form = graphs[name];
				}
				else {
					form = CreateGraph(settings, false);
				}

				form.AddPoints(points);
			}
		}

		/// <summary>
		/// A missing settings file yields defaults that adopt the form's current geometry, so the
		/// following window restore is a no-op. Graph colours are stored as ARGB integers and
		/// turned back into Color values here.
		/// </summary>
		private void LoadSettings() {
			Settings = ReefStatusSettings.LoadSettings();
			if (Settings == null) {
				Settings = new ReefStatusSettings();
				Settings.Window.Location = Location;
				Settings.Window.Size = Size;
				Settings.Window.WindowState = WindowState;
			}
			foreach (GraphSettings graphSettings in Settings.Graph) {
				graphSettings.Data.Colour = Color.FromArgb(graphSettings.Colour);
			}
			// Seeds the command thread with the last stored values so replies can be compared
			// against them before the first fresh read.
			commands.UpdateLastSettings(Settings.DeviceValues, Settings.SensorValues, Settings.Info);
		}

		/// <summary>
		/// On a failed connect the error is logged and the labels, timers and remote buttons keep
		/// their disconnected state.
		/// </summary>
		private void ConnectNetwork() {
			try {
				commands.Connect();
				connectionState.Text = Language.GetString("Connected");
				settingsToolStripMenuItem.Text = Language.GetString("Disconnect");
				timerDisplayText.Start();
				timerLog.Start();
				remote.buttonLayout.Enabled = true;
			}
			catch (ReefStatusException ex) {
				LogError(ex);
			}
		}

		private void UpdateWebInterface() {
			if (Settings.WebInterfaceEnable) {
				StartWebServer();
			}
			else {
				StopWebServer();
			}
		}

		/// <summary>
		/// Any running server is stopped first so at most one instance holds the port.
		/// </summary>
		private void StartWebServer() {
			StopWebServer();
			webServer = new WebInterface(Settings.WebInterfacePort, commands, this);
		}

		private void StopWebServer() {
			if (webServer != null) {
				webServer.Stop();
				webServer = null;
			}
		}

		/// <summary>
		/// Log columns are keyed by item name and added the first time a name appears; the row's
		/// sub-items are padded with empty strings up to the column index. With columns Time and
		/// pH, a new row has one sub-item; adding Temp creates column 2, pads the row to three
		/// entries and fills the last.
		/// </summary>
		private void AddLogSubItem(String name, String value, ListViewItem item) {
			int index = 0;
			if (!dataLog.Columns.ContainsKey(name)) {
				index = dataLog.Columns.Count;
				dataLog.Columns.Add(name, name, 60);
			}
			else {
				index = dataLog.Columns.IndexOfKey(name);
			}
			while (item.SubItems.Count <= index) {
				item.SubItems.Add(String.Empty);
			}
			item.SubItems[index].Text = value;
		}

		private void Disconnect() {
			errorText.Text = String.Empty;
			commands.Disconnect();
			settingsToolStripMenuItem.Text = Language.GetString("Connect");
			timerDisplayText.Stop();
			connectionState.Text = Language.GetString("Auto Connect");
			remote.statusText.Text = Language.GetString("Not Connected");
			remote.buttonLayout.Enabled = false;
			
			if (Settings.NetworkConnection) {
				connectionText.Text = string.Format(CultureInfo.CurrentCulture, "{0}:{1}", Settings.Address, Settings.Port);
			}
			else {
				connectionText.Text = string.Format(CultureInfo.CurrentCulture, "COM{0}", Settings.COMPort);
			}
		}

		/// <summary>
		/// The graph list is copied before queueing so the worker reads a snapshot while the UI
		/// thread may add or remove settings.
		/// </summary>
		private void UpdateGraphs() {
			ProgressWindow callback = new ProgressWindow();
			callback.Text = Language.GetString("Updating");
			callback.ShowCancelButton(false);
			List<GraphSettings> graphList = new List<GraphSettings>(Settings.Graph);
			ThreadPool.QueueUserWorkItem(delegate { UpdateGraphsThread(callback, graphList); });
			callback.ShowDialog();
		}

		/// <summary>
		/// For each graph in the snapshot, loads points for its chosen range and queues
		/// AddItemsToGraph on the UI thread, or queues CloseGraph when the graph is hidden. A range
		/// outside the listed cases leaves an empty collection.
		/// </summary>
		private void UpdateGraphsThread(Object status, List<GraphSettings> graphList) {
			IProgressCallback callback = status as IProgressCallback;
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					callback.Begin(0, graphList.Count);
					int step = 0;
					foreach (GraphSettings settings in graphList) {
						if (settings.Data.Display) {
							callback.SetText(Language.GetString("Update Graph ") + settings.Data.DisplayName);
							Collection<DataPoint> points = new Collection<DataPoint>();
							switch (settings.Data.Range) {
								case GraphRange.All:
									points = dataAccess.GetDataPoints(settings.Name, false);
									break;
								case GraphRange.Year:
									points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddYears(-1), false);
									break;
								case GraphRange.Month:
									points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddMonths(-1), false);
									break;
								case GraphRange.Week:
									points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddDays(-7), false);
									break;
								case GraphRange.Day:
									points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddDays(-1), false);
									break;
							}
							// BeginInvoke is needed because GraphForm windows belong to the UI
							// thread, and it does not wait, so the worker continues to the next
							// graph.
							BeginInvoke(new AddItemsToGraphDelegate(AddItemsToGraph), new object[] { settings.Name, points });
						}
						else {
							BeginInvoke(new CloseGraphDelegate(CloseGraph), new object[] { settings.Name });
						}
						callback.StepTo(step++);
					}
				}
			}
			catch (ReefStatusException eStatus) {
				commands.LogError(eStatus);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				if (callback != null) {
					callback.End();
				}
			}
		}

		/// <summary>
		/// The entry is removed before ForceClose so nothing looks up a window that is closing.
		/// </summary>
		private void CloseGraph(String name) {
			if (graphs.ContainsKey(name)) {
				GraphForm form = graphs[name];
				graphs.Remove(name);
				form.ForceClose();
			}
		}

		private void StartTunderStorm(int duration) {
			errorText.Text = String.Empty;

			commands.ThunderStorm(duration);
		}

		private void SendKeyCommand(FaceplateKey key) {
			errorText.Text = String.Empty;

			commands.SendKeyCommand(key);
		}

		/// <summary>
		/// Writes one log entry, then, when limiting is on, deletes entries older than a cutoff
		/// counted back from the last archive time if archiving is on, otherwise from now. For
		/// Weeks with duration 2 and no archiving, entries older than now minus 14 days are
		/// removed. An unknown mode throws after the entry is already written, and is logged below.
		/// </summary>
		private void LogToFile(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now) {
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					dataAccess.AddLog(data, sockets, now);
					if (Settings.LimitDatabase) {
						DateTime removeBefore = DateTime.Now;
						DateTime limitFrom = Settings.ArchiveDatabase ? Settings.LastArchiveTime : DateTime.Now;
						if (Settings.LimitDatabaseMode == DateRangeMode.Days) {
							removeBefore = limitFrom.AddDays(-Settings.LimitDatabaseDuration);
						}
						else if (Settings.LimitDatabaseMode == DateRangeMode.Weeks) {
							removeBefore = limitFrom.AddDays(-Settings.LimitDatabaseDuration * 7);
						}
						else if (Settings.LimitDatabaseMode == DateRangeMode.Months) {
							removeBefore = limitFrom.AddMonths(-Settings.LimitDatabaseDuration);
						}
						else if (Settings.LimitDatabaseMode == DateRangeMode.Years) {
							removeBefore = limitFrom.AddYears(-Settings.LimitDatabaseDuration);
						}
						else {
							throw new ReefStatusException(Language.GetString("Unknown Limit Mode ") + Settings.LimitDatabaseMode);
						}
						dataAccess.RemoveLogs(removeBefore);
					}
				}
				// Archiving starts once the next archive time has passed; only OLE databases are
				// copied, but the archive time advances for any type.
				if (Settings.ArchiveDatabase && GetNextAcrhiveTime() < DateTime.Now) {
					string appDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\ReefStatus\\Archive";
					if(!Directory.Exists(appDir)) {
						Directory.CreateDirectory(appDir);
					}

					if (Settings.DatabaseType == DatabaseType.Ole) {
						OleDbConnectionStringBuilder oleBuilder =  new OleDbConnectionStringBuilder(Settings.DatabaseConnection);
						string databaseLocation = oleBuilder.DataSource;
						if (!string.IsNullOrEmpty(databaseLocation)) {
							// The copy is named year_month_day without zero padding, so month 3
							// day 7 ends in _3_7.mdb. File.Copy does not overwrite, so a second
							// archive on the same day raises IOException, which is logged, and
							// LastArchiveTime then stays unchanged.
							File.Copy(databaseLocation, appDir+string.Format(CultureInfo.CurrentCulture, "\\{0}_{1}_{2}.mdb", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
						}
					}
					Settings.LastArchiveTime = DateTime.Now;
				}
			}
			catch (IOException eIo) {
				LogError(new ReefStatusException(Language.GetString("Error Archiving Data"), eIo));
			}
			catch (ReefStatusException eLog) {
				LogError(eLog);
			}
		}

		/// <summary>
		/// Adds the archive interval to the last archive time in the chosen unit; weeks become 7 *
		/// duration days, and AddMonths or AddYears clamp to the last valid day of the target
		/// month.
		/// </summary>
		private DateTime GetNextAcrhiveTime() {
			if (Settings.ArchiveDatabaseMode == DateRangeMode.Days) {
				return Settings.LastArchiveTime.AddDays(Settings.ArchiveDatabaseDuration);
			}
			else if (Settings.ArchiveDatabaseMode == DateRangeMode.Weeks) {
				return Settings.LastArchiveTime.AddDays(Settings.ArchiveDatabaseDuration * 7);
			}
			else if (Settings.ArchiveDatabaseMode == DateRangeMode.Months) {
				return Settings.LastArchiveTime.AddMonths(Settings.ArchiveDatabaseDuration);
			}
			else if (Settings.ArchiveDatabaseMode == DateRangeMode.Years) {
				return Settings.LastArchiveTime.AddYears(Settings.ArchiveDatabaseDuration);
			}
			else {
				throw new ReefStatusException(Language.GetString("Unknown Acrive Mode ") + Settings.ArchiveDatabaseMode);
			}
		}

		/// <summary>
		/// The Time column is added before the first row so every item column starts at index 1.
		/// Only the newest 100 rows are kept: when the count reaches 101 the oldest row is removed.
		/// </summary>
		private void AddToLogDisplay(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now) {
			if (dataLog.Columns.Count == 0) {
				dataLog.Columns.Add("Time", Language.GetString("Time"), 60);
			}
			ListViewItem item = dataLog.Items.Add(now.ToString());
			foreach (SensorValue value in data) {
				AddLogSubItem(value.Sensor.Name, value.Value.ToString(), item);
			}
			foreach (DeviceValue value in sockets) {
				AddLogSubItem(value.Device.Name, value.Value.ToString(), item);
			}
			if (dataLog.Items.Count > 100) {
				dataLog.Items.RemoveAt(0);
			}
		}

		/// <summary>
		/// Graphs use the numeric DoubleValue, while the log table shows the formatted Value.
		/// </summary>
		private void AddToGraphDisplay(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now) {
			foreach (SensorValue value in data) {
				AddItemToGraph(value.Sensor.Name, value.DoubleValue, now);
			}
			foreach (DeviceValue value in sockets) {
				AddItemToGraph(value.Device.Name, value.DoubleValue, now);
			}
		}

		/// <summary>
		/// Imports a text file on a pool thread behind a modal progress window, then reloads every
		/// graph so the imported points appear.
		/// </summary>
		private void LoadDataToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;

			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = Language.GetString("Text files (*.txt)|*.txt|All files (*.*)|*.*");
			if (dialog.ShowDialog() == DialogResult.OK) {
				ProgressWindow callback = new ProgressWindow();
				callback.Text = Language.GetString("Import Data");
				ThreadPool.QueueUserWorkItem(ImportData, new ImportExportData(dialog.FileName, callback));
				callback.ShowDialog();
				UpdateGraphs();
			}
		}

		/// <summary>
		/// The file name and progress window arrive packed in one ImportExportData because a pool
		/// work item takes a single state object.
		/// </summary>
		private void ImportData(Object status) {
			ImportExportData data = status as ImportExportData;
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					dataAccess.Import(data.FileName, data.Callback);
				}
			}
			catch (ReefStatusException eExport) {
				commands.LogError(eExport);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				if (data != null) {
					data.Callback.End();
				}
			}
		}

		/// <summary>
		/// Reads the controller's stored data points through the command thread, saves them to the
		/// database, then reloads all graphs.
		/// </summary>
		private void ProfiluxToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				ProgressWindow callback = new ProgressWindow();
				callback.Text = Language.GetString("Import Data");
				ThreadPool.QueueUserWorkItem(ImportProfiluxData, callback);
				callback.ShowDialog();
				UpdateGraphs();
			}
			catch (ReefStatusException eExport) {
				LogError(eExport);
			}
		}

		/// <summary>
		/// When the user cancels during the download, nothing is written to the database.
		/// </summary>
		private void ImportProfiluxData(Object status) {
			IProgressCallback callback = status as IProgressCallback;
			try {
				callback.Begin();
				Collection<ItemDataRow> values = commands.GetDataPoints(callback);
				if (callback.IsAborting) return;
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					dataAccess.AddLog(values, callback);
				}
			}
			catch (ReefStatusException eExport) {
				commands.LogError(eExport);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				if (callback != null) {
					callback.End();
				}
			}
		}

		/// <summary>
		/// Exports the database to the chosen text file on a pool thread; the graphs are not
		/// reloaded since no data changes.
		/// </summary>
		private void ExportDataToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = Language.GetString("Text files (*.txt)|*.txt|All files (*.*)|*.*");
			if (dialog.ShowDialog() == DialogResult.OK) {
				ProgressWindow callback = new ProgressWindow();
				callback.Text = Language.GetString("Export Data");
				ThreadPool.QueueUserWorkItem(ExportData, new ImportExportData(dialog.FileName, callback));
				callback.ShowDialog();
			}
		}

		private void ExportData(Object status) {
			ImportExportData data = status as ImportExportData;
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					dataAccess.Export(data.FileName, data.Callback);
				}
			}
			catch (ReefStatusException eExport) {
				commands.LogError(eExport);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				if (data != null) {
					data.Callback.End();
				}
			}
		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e) {
			Close();
		}

		private void RefreshToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;

			commands.UpdateAll();
		}

		private void LogToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;

			commands.LogParameters();
		}

		/// <summary>
		/// The storm dialog defaults to a duration of 5 before it is shown.
		/// </summary>
		private void ThunderstormToolStripMenuItem_Click(object sender, EventArgs e) {
			ThunderDialog dialog = new ThunderDialog();
			dialog.duration.Value = 5;
			if (dialog.ShowDialog() == DialogResult.OK) {
				StartTunderStorm((int)dialog.duration.Value);
			}
		}

		/// <summary>
		/// The same menu item connects or disconnects depending on the current state; a fresh
		/// connection is followed by a full refresh request.
		/// </summary>
		private void SettingsToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;

			if (!commands.IsConnected) {
				ConnectNetwork();
				commands.UpdateAll();
			}
			else {
				Disconnect();
			}
		}

		/// <summary>
		/// Clearing nextStormCalculated makes the next storm-timer tick recompute the storm time,
		/// in case the storm settings change below.
		/// </summary>
		private void OptionsToolStripMenuItem_Click(object sender, EventArgs e) {
			OptionsDialog dialog = new OptionsDialog(Settings, commands);
			nextStormCalculated = false;
			dialog.stormNext.Text = nextStorm.ToString();
			if (dialog.ShowDialog(this) == DialogResult.OK) {
				errorText.Text = String.Empty;
				// All option changes are applied while holding the Settings monitor, and the log
				// timer interval is reset from minutes to milliseconds immediately.
				lock (Settings) {
					Settings.LogInterval = (int)dialog.logtime.Value;
					timerLog.Interval = Settings.LogInterval * 60000;
					Settings.DatabaseConnection = dialog.databaseConnection.Text;
					// The casts from SelectedIndex rely on the combo boxes listing their entries
					// in the same order as the enum values.
					Settings.DatabaseType = (DatabaseType)dialog.databaseType.SelectedIndex;

					Settings.ArchiveDatabaseDuration = (int)dialog.archiveDuration.Value;
					Settings.ArchiveDatabase = dialog.enableArchive.Checked;
					Settings.ArchiveDatabaseMode = (DateRangeMode)dialog.archiveMode.SelectedIndex;

					Settings.LimitDatabaseDuration = (int)dialog.limitDuration.Value;
					Settings.LimitDatabase = dialog.enableLimit.Checked;
					Settings.LimitDatabaseMode = (DateRangeMode)dialog.limitMode.SelectedIndex;

					Settings.Mail.SendOnAlarm = dialog.alarmEnabled.Checked;
					Settings.Mail.Server = dialog.MailServer.Text;
					Settings.Mail.Port = (int)dialog.mailPort.Value;
					Settings.Mail.To = dialog.mailTo.Text;
					Settings.Mail.From = dialog.mailFrom.Text;
					Settings.Mail.UsePassword = dialog.mailAutentication.Checked;
					Settings.Mail.UserName = dialog.userName.Text;
					Settings.Mail.Password = dialog.password.Text;

					Settings.Storm.EnableRandom = dialog.stormEnable.Checked;
					Settings.Storm.Duration = (int)dialog.stormDuration.Value;
					// Weekday index 0 is Sunday through 6 for Saturday, the same numbering
					// DayOfWeek uses.
					Settings.Storm.Weekday[0] = dialog.stormSunday.Checked;
					Settings.Storm.Weekday[1] = dialog.stormMonday.Checked;
					Settings.Storm.Weekday[2] = dialog.stormTuesday.Checked;
					Settings.Storm.Weekday[3] = dialog.stormWendesday.Checked;
					Settings.Storm.Weekday[4] = dialog.stormThrusday.Checked;
					Settings.Storm.Weekday[5] = dialog.stormFriday.Checked;
					Settings.Storm.Weekday[6] = dialog.stormSaturday.Checked;
					Settings.Storm.Start = dialog.stormStart.Value;
					Settings.Storm.End = dialog.stormEnd.Value;

					Settings.Address = dialog.addresss.Text;
					Settings.Port = (int)dialog.port.Value;
					Settings.ControllerAddress = (int)dialog.deviceAddress.Value;

					Settings.ErrorLogLocation = dialog.errorLog.Text;
					Settings.SettingsFileLocation = dialog.settingsFile.Text;

					// A changed language file is stored in the per-user registry, loaded and
					// applied at once; the same path unchanged skips all of this.
					if (dialog.langFile.Text != Settings.LanguageFileLocation) {
						Settings.LanguageFileLocation = dialog.langFile.Text;

						Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\PelneRex\\Reef Status", "LanguageSettings", Settings.LanguageFileLocation);
						Language.Load(Settings.LanguageFileLocation);

						InitializeLanguageSettings();
					}
					Settings.COMPort = (int)dialog.comPort.Value;
					// Connection type index 0 means a network link; any other choice means a
					// serial port.
					Settings.NetworkConnection = (dialog.connectionType.SelectedIndex == 0);
					if (Settings.NetworkConnection) {
						connectionText.Text = string.Format(CultureInfo.CurrentCulture, "{0}:{1}", Settings.Address, Settings.Port);
					}
					else {
						connectionText.Text = string.Format(CultureInfo.CurrentCulture, "COM{0}", Settings.COMPort);
					}
					// The web server is restarted only when its port or enabled state changes;
					// otherwise the values are just copied.
					if (Settings.WebInterfacePort != dialog.webInterfacePort.Value || Settings.WebInterfaceEnable != dialog.enableWebInterface.Checked) {
						Settings.WebInterfacePort = (int)dialog.webInterfacePort.Value;
						Settings.WebInterfaceEnable = dialog.enableWebInterface.Checked;
						UpdateWebInterface();
					}
					else {
						Settings.WebInterfacePort = (int)dialog.webInterfacePort.Value;
						Settings.WebInterfaceEnable = dialog.enableWebInterface.Checked;
					}
					try {
						// A PIN that does not parse as an integer is replaced by 0 and reported.
						Settings.Pin = int.Parse(dialog.pin.Text, CultureInfo.CurrentCulture);
					}
					catch (FormatException eFormat) {
						Settings.Pin = 0;
						LogError(new ReefStatusException(Language.GetString("invalid pin enterd ") + dialog.pin.Text, eFormat));
					}

					// While disconnected, Disconnect refreshes the status strip with the new
					// target; an open connection is left untouched.
					if (!commands.IsConnected) {
						Disconnect();
					}
					Settings.Save();
				}
			}
		}

		/// <summary>
		/// Showing the remote also opens the connection; hiding it leaves the connection as it is.
		/// </summary>
		private void RemoteToolStripMenuItem_Click(object sender, EventArgs e) {
			remote.Visible = !remote.Visible;
			remoteToolStripMenuItem.Checked = remote.Visible;
			if (remote.Visible) {
				ConnectNetwork();
			}
		}

		private void ErrorLogToolStripMenuItem_Click(object sender, EventArgs e) {
			errorLog.Visible = !errorLog.Visible;
			errorLogToolStripMenuItem.Checked = errorLog.Visible;
		}

		/// <summary>
		/// Looks up the external controller program under the local-machine registry and starts the
		/// first version whose BinDir holds the executable. A missing key is logged; an error for
		/// one version is logged and the next version tried.
		/// </summary>
		private void ProfiLuxControlIIToolStripMenuItem_Click(object sender, EventArgs e) {
			using RegistryKey key = Registry.LocalMachine.OpenSubKey( "SOFTWARE\\GHL\\ProfiLuxControl II");
			if (key == null) {
				LogError(new ReefStatusException(Language.GetString("Error Starting ProfiLuxControl II")));
				return;
			}
			String[] subkeys = key.GetSubKeyNames();
			String binaryName = "ProfiLuxControl II.exe";

			foreach (String version in subkeys) {
				errorText.Text = String.Empty;
				try {
					using RegistryKey versionKey = key.OpenSubKey(version);
					String binDir = (String)versionKey.GetValue("BinDir");
					if (!String.IsNullOrEmpty(binDir)) {
						var binLocation = binDir + "\\" + binaryName;
						if (File.Exists(binLocation)) {
							// The user is warned first while connected, then the program is
							// started anyway.
							if (commands.IsConnected) {
								MessageBox.Show(Language.GetString("ProfiLuxControl II will be unable to connect unless you disconnect Reef Status"), Language.GetString("Warning"));
							}
							Process process = new Process{StartInfo={WorkingDirectory=binDir, FileName=binLocation}};
							process.Start();
							break;
						}
					}
				}
				catch (Exception eExport) {
					LogError(new ReefStatusException(Language.GetString("Error Starting ProfiLuxControl II"), eExport));
				}
			}
		}

		private void CascadeToolStripMenuItem1_Click(object sender, EventArgs e) {
			LayoutMdi(MdiLayout.Cascade);
		}

		private void TileHorizontalToolStripMenuItem1_Click(object sender, EventArgs e) {
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void TileVerticalToolStripMenuItem1_Click(object sender, EventArgs e) {
			LayoutMdi(MdiLayout.TileVertical);
		}

		private void ArrangeIconsToolStripMenuItem1_Click(object sender, EventArgs e) {
			LayoutMdi(MdiLayout.ArrangeIcons);
		}

		/// <summary>
		/// Window geometry and settings are saved before the command thread and web server stop,
		/// and the language defaults are saved last.
		/// </summary>
		private void ReefStatusControl_FormClosing(object sender, FormClosingEventArgs e) {
			Settings.Window.Size = Size;
			Settings.Window.Location = Location;
			Settings.Window.WindowState = WindowState;
			Settings.Save();
			commands.Stop();
			StopWebServer();
			Language.SaveDefault();
		}

		private void AboutToolStripMenuItem_Click(object sender, EventArgs e) {
			AboutBox dialog = new AboutBox();
			dialog.ShowDialog();
		}

		private void TimeDrisplayText_Tick(object sender, EventArgs e) {
			commands.GetDisplayText();
		}


		/// <summary>
		/// When random storms are on and today passes the weekday check, a due storm is started and
		/// a new time is picked. The pick is Start's hour and minute on the candidate day plus a
		/// random offset below the Start-End span in minutes; with Start 14:00 and End 16:00 the
		/// offset is 0 to 119 minutes. The loop moves the candidate one day ahead until the time is
		/// in the future and falls on an enabled weekday.
		/// </summary>
		private void TimerStorm_Tick(object sender, EventArgs e) {
			if (Settings.Storm.EnableRandom && Settings.Storm.DayOfTheWeekCheck()) {
				// calculatedTodaysStorm stops a fire before any time has been computed, while
				// nextStorm still holds its default value.
				if (nextStorm < DateTime.Now && calculatedTodaysStorm) {
					StartTunderStorm(Settings.Storm.Duration);
					Settings.Storm.LastStorm = DateTime.Now;
					nextStormCalculated = false;
				}
				if (!nextStormCalculated) {
					int day = 0;
					// After a storm today the search starts tomorrow, so each day gets at most one
					// random storm.
					if (calculatedTodaysStorm && Settings.Storm.LastStorm.Day == DateTime.Now.Day && Settings.Storm.LastStorm.Month == DateTime.Now.Month) {
						day = 1;
					}
					while (nextStorm < DateTime.Now) {
						DateTime upComing = DateTime.Now.AddDays(day);
						TimeSpan range;
						// The span is taken as a positive difference whichever of Start and End is
						// later.
						if (Settings.Storm.End > Settings.Storm.Start) {
							range = Settings.Storm.End - Settings.Storm.Start;
						}
						else {
							range = Settings.Storm.Start - Settings.Storm.End;
						}
						int random = generator.Next((int)range.TotalMinutes);
						upComing = new DateTime(upComing.Year, upComing.Month, upComing.Day, Settings.Storm.Start.Hour, Settings.Storm.Start.Minute, 0);
						upComing = upComing.AddMinutes(random);
						if (Settings.Storm.VaidDayOfWeek(upComing.DayOfWeek)) {
							nextStorm = upComing;
						}
						nextStormCalculated = true;
						calculatedTodaysStorm = true;
						day++;
					}
				}
			}
		}

		/// <summary>
		/// Each faceplate key is sent and the display text requested at once so the remote shows
		/// the result without waiting for the next one-second poll.
		/// </summary>
		private void UpButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Up);
			commands.GetDisplayText();
		}

		private void LeftButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Left);
			commands.GetDisplayText();
		}

		private void EnterButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Enter);
			commands.GetDisplayText();
		}

		private void RightButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Right);
			commands.GetDisplayText();
		}

		private void EscButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Esc);
			commands.GetDisplayText();
		}

		private void DownButton_Click(object sender, EventArgs e) {
			SendKeyCommand(FaceplateKey.Down);
			commands.GetDisplayText();
		}

		/// <summary>
		/// A user close only hides the single error log window and unchecks its menu item; closes
		/// caused by the owner or the MDI parent go through so the application can exit.
		/// </summary>
		private void ErrorLog_FormClosing(object sender, FormClosingEventArgs e) {
			if (e.CloseReason != CloseReason.FormOwnerClosing && e.CloseReason != CloseReason.MdiFormClosing) {
				errorLog.Visible = false;
				errorLogToolStripMenuItem.Checked = errorLog.Visible;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same hide-instead-of-close rule as the error log, for the remote window.
		/// </summary>
		private void Remote_FormClosing(object sender, FormClosingEventArgs e) {
			if (e.CloseReason != CloseReason.FormOwnerClosing && e.CloseReason != CloseReason.MdiFormClosing) {
				remote.Visible = false;
				remoteToolStripMenuItem.Checked = remote.Visible;
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Sets the check marks to match the item's graph range, with None checked when the graph
		/// is hidden, and marks whether a data-point view or report is open. Update and Delete are
		/// removed and re-added only for user values, so they appear once and at the end of the
		/// menu.
		/// </summary>
		private void UpdateAndShowMenu(Point location) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			if (settings.Data.Display) {
				allToolStripMenuItem.Checked = settings.Data.Range == GraphRange.All;
				dayToolStripMenuItem.Checked = settings.Data.Range == GraphRange.Day;
				weekToolStripMenuItem.Checked = settings.Data.Range == GraphRange.Week;
				monthToolStripMenuItem.Checked = settings.Data.Range == GraphRange.Month;
				yearToolStripMenuItem.Checked = settings.Data.Range == GraphRange.Year;
				noneToolStripMenuItem.Checked = false;
			}
			else {
				allToolStripMenuItem.Checked = false;
				dayToolStripMenuItem.Checked = false;
				weekToolStripMenuItem.Checked = false;
				monthToolStripMenuItem.Checked = false;
				yearToolStripMenuItem.Checked = false;
				noneToolStripMenuItem.Checked = true;
			}

			dataPointsToolStripMenuItem.Checked = dataPiontViews.ContainsKey(settings.Name);
			statsToolStripMenuItem.Checked = reportViews.ContainsKey(settings.Name);


			dataMenu.Items.Remove(deleteToolStripMenuItem);
			dataMenu.Items.Remove(updateValueToolStripMenuItem);
			if (selectedItem.Parent == userItem) {
				dataMenu.Items.Add(updateValueToolStripMenuItem);
				dataMenu.Items.Add(deleteToolStripMenuItem);
			}
			dataMenu.Show(location);
		}

		/// <summary>
		/// Reports are kept one per item name: an open one is refreshed and shown, otherwise a new
		/// maximized MDI child is created and registered, and its closing handler removes it again.
		/// </summary>
		private void StatsToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			if (reportViews.ContainsKey(settings.Name)) {
				Report v = reportViews[settings.Name];
				v.UpdateReport(Settings, settings.Name);
				v.Visible = true;
				v.WindowState = FormWindowState.Maximized;
			}
			else {
				Report v = new Report(Settings, settings.Name);
				v.FormClosing +=new FormClosingEventHandler(Report_FormClosing);
				v.MdiParent = this;
				v.Text = settings.Data.DisplayName + Language.GetString(" Report");
				v.Visible = true;
				v.Tag = settings.Name;
				v.WindowState = FormWindowState.Maximized;
				reportViews.Add(settings.Name, v);				
			}
		}

		/// <summary>
		/// Data-point views follow the same one-per-name rule; a new view needs the item's type
		/// index from the database, and a database error is logged instead of opening the view.
		/// </summary>
		private void DataPointsToolStripMenuItem_Click(object sender, EventArgs e) {
			try {
				GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
				if (dataPiontViews.ContainsKey(settings.Name)) {
					DataPointsView v = dataPiontViews[settings.Name];
					v.UpdateData();
					v.Visible = true;
					v.WindowState = FormWindowState.Maximized;
				}
				else {
					int index = 0;
					using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
						index = dataAccess.GetTypeIndex(settings.Name);
					}
					DataPointsView v = new DataPointsView(Settings.GetDatabaseSettings(), index);
					v.FormClosing += new FormClosingEventHandler(DataPoint_FormClosing);
					v.MdiParent = this;
					v.Text = settings.Data.DisplayName + Language.GetString(" Data Points");
					v.Visible = true;
					v.Tag = settings.Name;
					v.WindowState = FormWindowState.Maximized;
					dataPiontViews.Add(settings.Name, v);
				}
			}
			catch (ReefStatusException ex) {
				LogError(ex);
			}
		}

		/// <summary>
		/// Removing the entry on close lets the next request build a fresh view.
		/// </summary>
		private void DataPoint_FormClosing(object sender, FormClosingEventArgs e) {
			DataPointsView v = sender as DataPointsView;
			string tag = v.Tag as string;
			if (dataPiontViews.ContainsKey(tag)) {
				dataPiontViews.Remove(tag);
			}
		}

		private void Report_FormClosing(object sender, FormClosingEventArgs e) {
			Report v = sender as Report;
			string tag = v.Tag as string;
			if (reportViews.ContainsKey(tag)) {
				reportViews.Remove(tag);
			}
		}

		/// <summary>
		/// Each range choice turns the graph on, stores the range and reloads it, which adds points
		/// to the open window or creates it.
		/// </summary>
		private void AllToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = true;
			settings.Data.Range = GraphRange.All;
			UpdateGraph((String)selectedItem.Tag);
		}

		private void DayToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = true;
			settings.Data.Range = GraphRange.Day;
			UpdateGraph((String)selectedItem.Tag);
		}

		private void WeekToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = true;
			settings.Data.Range = GraphRange.Week;
			UpdateGraph((String)selectedItem.Tag);
		}

		private void MonthToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = true;
			settings.Data.Range = GraphRange.Month;
			UpdateGraph((String)selectedItem.Tag);
		}

		private void YearToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = true;
			settings.Data.Range = GraphRange.Year;
			UpdateGraph((String)selectedItem.Tag);
		}

		/// <summary>
		/// Turning the graph off makes the reload close its window instead of loading points.
		/// </summary>
		private void NoneToolStripMenuItem_Click(object sender, EventArgs e) {
			GraphSettings settings = Settings.GetGraphSettings((String)selectedItem.Tag);
			settings.Data.Display = false;
			UpdateGraph((String)selectedItem.Tag);
		}

		/// <summary>
		/// Reloads a single graph on a pool thread behind a modal progress window with no cancel
		/// button; the callback and name are packed into an object array as the single state
		/// object.
		/// </summary>
		private void UpdateGraph(String graph) {
			ProgressWindow callback = new ProgressWindow();
			callback.Text = Language.GetString("Updating");
			callback.ShowCancelButton(false);
			ThreadPool.QueueUserWorkItem(UpdateGraphThread, new Object[] { callback, graph });
			callback.ShowDialog();
		}

		/// <summary>
		/// Same per-range load as UpdateGraphsThread but for one named graph, reporting progress on
		/// a fixed 0 to 100 scale.
		/// </summary>
		private void UpdateGraphThread(Object status) {
			Object[] values = status as Object[];
			IProgressCallback callback = values[0] as IProgressCallback;
			String graphName = values[1] as String;
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					callback.Begin(0, 100);
					GraphSettings settings = Settings.GetGraphSettings(graphName);
					if (settings.Data.Display) {
						callback.SetText(Language.GetString("Update Graph ") + settings.Data.DisplayName);
						Collection<DataPoint> points = new Collection<DataPoint>();
						switch (settings.Data.Range) {
							case GraphRange.All:
								points = dataAccess.GetDataPoints(settings.Name, false);
								break;
							case GraphRange.Year:
								points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddYears(-1), false);
								break;
							case GraphRange.Month:
								points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddMonths(-1), false);
								break;
							case GraphRange.Week:
								points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddDays(-7), false);
								break;
							case GraphRange.Day:
								points = dataAccess.GetDataPoints(settings.Name, DateTime.Now.AddDays(-1), false);
								break;
						}
						BeginInvoke(new AddItemsToGraphDelegate(AddItemsToGraph), new object[] { settings.Name, points });
					}
					else {
						BeginInvoke(new CloseGraphDelegate(CloseGraph), new object[] { settings.Name });
					}
					callback.StepTo(100);
				}
			}
			catch (ReefStatusException eStatus) {
				commands.LogError(eStatus);
			}
			catch (ThreadAbortException) {
			}
			catch (ThreadInterruptedException) {
			}
			finally {
				if (callback != null) {
					callback.End();
				}
			}
		}

		/// <summary>
		/// Double-clicking a data row opens its graph if it is set to display and maximizes it;
		/// hidden graphs and header rows do nothing.
		/// </summary>
		private void TreeView1_DoubleClick(object sender, EventArgs e) {
			if (treeView1.SelectedItems[0].Tag != null) {
				String name = (String)treeView1.SelectedItems[0].Tag;
				GraphSettings settings = Settings.GetGraphSettings(name);
				if (settings != null) {
					if (settings.Data.Display) {
						if (!graphs.ContainsKey(name)) {
							CreateGraph(settings, true);
						}
						graphs[name].WindowState = FormWindowState.Maximized;
					}
				}
			}
		}

		/// <summary>
		/// Right-clicking a data row, found by a non-null Tag, remembers it as selectedItem and
		/// shows the data menu; right-clicking the User Parameters header shows the add menu
		/// instead.
		/// </summary>
		private void TreeView1_MouseDown(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				var item = treeView1.GetItemAt(e.Location.X, e.Location.Y);
				if (item != null) {
					if (item.Tag != null) {
						selectedItem = (ReefStatusItem)item;
						UpdateAndShowMenu(treeView1.PointToScreen(e.Location));
					}
				}
				if (item == userItem) {
					userDataMenu.Show(treeView1.PointToScreen(e.Location));
				}
			}
		}

		/// <summary>
		/// Flips the setting, then re-reads both port lists from the command thread and merges them
		/// so the device branch is rebuilt under the new filter.
		/// </summary>
		private void ShowAllSocketsToolStripMenuItem_Click(object sender, EventArgs e) {
			Settings.ShowAllSockets = !Settings.ShowAllSockets;
			showAllSocketsToolStripMenuItem.Checked = Settings.ShowAllSockets;

			Collection<DeviceValue> sports = commands.GetSPorts(false, false);
			Collection<DeviceValue> lports = commands.GetLPorts(false, false);

			UpdateDevices(CommandThread.AddDevices(sports, lports));			
		}

		/// <summary>
		/// Edits colour, display name and units, offering the item's own name and units as
		/// defaults. When the row shows units they are in SubItems[1], since SubItems[0] is the row
		/// text. The graph is reloaded afterwards to pick up the new look.
		/// </summary>
		private void SettingsToolStripMenuItem1_Click(object sender, EventArgs e) {
			GraphSettings settings = selectedItem.Settings;
			DataSettingsForm form = new DataSettingsForm();
			form.color.BackColor = settings.Data.Colour;
			form.displayName.Text = settings.Data.DisplayName;
			form.units.Text = settings.Data.Units;
			form.DefaultName = selectedItem.Value.Item.Name;
			form.DefaultUnits = selectedItem.Value.Item.Units;
			form.Text = Language.GetString("Settings for ") + selectedItem.Value.Item.Name;
			if (form.ShowDialog() == DialogResult.OK) {
				settings.Data.Colour = form.color.BackColor;
				settings.Data.DisplayName = form.displayName.Text;
				settings.Data.Units = form.units.Text;
				selectedItem.Text = settings.Data.DisplayName;
				if (selectedItem.DisplayUnits) {
					selectedItem.SubItems[1].Text = settings.Data.Units;
				}
				UpdateGraph((String)selectedItem.Tag);
			}
		}

		/// <summary>
		/// The new name comes from the last user value: the digits after its first three characters
		/// plus one, so "USR4" gives "USR5". With no user values the seed "USR1" gives "USR2".
		/// </summary>
		private void AddDataItemToolStripMenuItem_Click(object sender, EventArgs e) {
			string nameWanted = "USR1";
			if (Settings.UserValues.Count != 0) {
				nameWanted = Settings.UserValues[Settings.UserValues.Count - 1].Info.Name;
			}
			int value = int.Parse(nameWanted.Substring(3), CultureInfo.InvariantCulture) + 1;
			DataSettingsForm form = new DataSettingsForm();
			form.color.BackColor = Color.Red;
			form.displayName.Text = "USR" + value;
			form.units.Text = string.Empty;
			form.DefaultName = "USR" + value;
			form.DefaultUnits = string.Empty;
			form.Text = Language.GetString("Add User Setting");
			if (form.ShowDialog() == DialogResult.OK) {
				UserValue userValue = new UserValue(0, new UserInfo());
				userValue.Info.Name = "USR" + value;
				GraphSettings settings = Settings.AddAndGetGraphSettings(userValue.Info.Name, string.Empty, false);
				settings.Data.Colour = form.color.BackColor;
				settings.Data.DisplayName = form.displayName.Text;
				settings.Data.Units = form.units.Text;
				Settings.UserValues.Add(userValue);
				UpdateUserDataDisplay();
			}
		}

		/// <summary>
		/// Builds the timestamp from the date picker's date and the time picker's time. The row's
		/// shown value changes only when the new time is later than the stored one, but the point
		/// is always written to the database and the graph reloaded.
		/// </summary>
		private void UpdateValueToolStripMenuItem_Click(object sender, EventArgs e) {
			UpdateDataForm form = new UpdateDataForm();
			form.Text = Language.GetString("Update Value of ") + selectedItem.Settings.Data.DisplayName;
			form.value.Value = (decimal)selectedItem.Value.DoubleValue;
			form.time.Value = DateTime.Now;
			form.date.Value = DateTime.Now;
			form.units.Text = selectedItem.Settings.Data.Units;
			if (form.ShowDialog() == DialogResult.OK) {
				double value = (double)form.value.Value;
				DateTime time;
				time = new DateTime(form.date.Value.Year, form.date.Value.Month, form.date.Value.Day, form.time.Value.Hour, form.time.Value.Minute, form.time.Value.Second);
				if (((UserValue)selectedItem.Value).Time < time) {
					selectedItem.Value.Value = value;
					((UserValue)selectedItem.Value).Time = time;
					UpdateUserDataDisplay();
				}
				try {
					using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
						dataAccess.InsertItem(value, time, selectedItem.Value.Item.Name);
					}
				}
				catch (ReefStatusException eData) {
					LogError(eData);
				}
				UpdateGraph((String)selectedItem.Tag);
			}
		}

		/// <summary>
		/// Hides and closes the graph first, then drops the item's settings and value and rebuilds
		/// the branch; selectedItem still holds the removed row, whose name is used to delete its
		/// stored data.
		/// </summary>
		private void DeleteToolStripMenuItem_Click(object sender, EventArgs e) {
			selectedItem.Settings.Data.Display = false;
			UpdateGraph((String)selectedItem.Tag);
			Settings.Graph.Remove(selectedItem.Settings);
			Settings.UserValues.Remove((UserValue)selectedItem.Value);
			UpdateUserDataDisplay();
			try {
				using (IDataAccess dataAccess = Settings.GetDatabaseSettings().Create()) {
					dataAccess.RemoveDataSet(selectedItem.Value.Item.Name);
				}
			}
			catch (ReefStatusException eData) {
				LogError(eData);
			}
		}

		/// <summary>
		/// Builds a Jet OLE DB connection string for the chosen file and copies its data into the
		/// current database, then reloads all graphs.
		/// </summary>
		private void FromAccessDatabaseToolStripMenuItem_Click(object sender, EventArgs e) {
			errorText.Text = String.Empty;

			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = Language.GetString("Database Files (*.mdb)|*.mdb|All files (*.*)|*.*");
			if (dialog.ShowDialog() == DialogResult.OK) {
				OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
				builder.Provider = "Microsoft.Jet.OLEDB.4.0";
				builder.DataSource = dialog.FileName;
				ConvertDatabase(new DatabaseConnection(builder.ConnectionString, DatabaseType.Ole));
				UpdateGraphs();
			}
		}

		private void dataLogToolStripMenuItem_Click(object sender, EventArgs e) {
			dataTableLayout.Visible = !dataTableLayout.Visible;
			dataLogToolStripMenuItem.Checked = dataTableLayout.Visible;
		}

		/// <summary>
		/// Carries the file name and progress window to an import or export worker as one state
		/// object.
		/// </summary>
		private class ImportExportData {
			public ImportExportData(String filename, IProgressCallback callback) {
				FileName = filename;
				Callback = callback;
			}

			public String FileName { get; private set; }
			public IProgressCallback Callback { get; private set; }
		}

		/// <summary>
		/// A tree row tied to one data item: Tag holds the item name used as the key for graph
		/// settings, views and reports. Units are added as the first sub-item only when
		/// displayUnits is true; callers add the remaining columns.
		/// </summary>
		class ReefStatusItem : TreeListViewItem {
			public ReefStatusItem(GraphSettings settings, ItemValue value, bool displayUnits) {
				Settings = settings;
				Value = value;
				Text = settings.Data.DisplayName;
				Tag = Value.Item.Name;
				DisplayUnits = displayUnits;
				if (displayUnits) {
					SubItems.Add(settings.Data.Units);
				}
			}

			public bool DisplayUnits { get; private set; }
			public GraphSettings Settings { get; private set; }
			public ItemValue Value { get; private set; }
		};

		/// <summary>
		/// Delegates used with BeginInvoke so pool workers can hand graph updates to the UI thread.
		/// </summary>
		private delegate void AddItemsToGraphDelegate(string name, Collection<DataPoint> points);
		private delegate void CloseGraphDelegate(string name);
	}
}
