using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PelneRex.ReefStatus.ProfiLux;
using Xunit;

namespace PelneRex.ReefStatus.Tests
{
    /// <summary>
    /// One test a job, each started the way a user starts it, in the running main window.
    /// </summary>
    [Collection("frame")]
    public class JobTests
    {
        /// <summary>
        /// One fixture serves the whole "frame" collection, so every test here sees the same window
        /// and database.
        /// </summary>
        private readonly FrameFixture app;

        public JobTests(FrameFixture app)
        {
            this.app = app;
            // The start queues a refresh; every job here works on the items it brings.
            FrameFixture.WaitFor(() => Row("Temp1") != null && Row("S1") != null, "the controller's items in the tree");
        }

        /// <summary>
        /// Snapshot of the rows the tree shows now, taken on the UI thread; a group's children
        /// appear only once the group is expanded.
        /// </summary>
        private List<ListViewItem> Rows()
        {
            ListView tree = app.Field<TreeListView>("treeView1");
            return app.Ui(() => tree.Items.Cast<ListViewItem>().ToList());
        }

        /// <summary>
        /// Item rows carry their item name in Tag and group rows carry none; a missing row gives
        /// null, which the WaitFor conditions rely on.
        /// </summary>
        private ListViewItem Row(string name)
        {
            return Rows().FirstOrDefault(row => (row.Tag as string) == name);
        }

        private void Select(string name)
        {
            // Sets the private selectedItem field in place of a right-click, so the item-menu
            // handlers below act on this row.
            app.SetField("selectedItem", Row(name));
        }

        /// <summary>
        /// Opens and disposes a fresh data access on each call, so every count reflects what is
        /// stored at that moment.
        /// </summary>
        private int StoredCount(string name)
        {
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                return data.GetDataPoints(name, false).Count;
            }
        }

        /// <summary>
        /// SubItems starts with the row's own text, so the first cell is the name shown in the
        /// tree.
        /// </summary>
        private static string[] Cells(ListViewItem row)
        {
            return row.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text).ToArray();
        }

        [Fact]
        public void StartShowsGroupsAndCreatesDatabase()
        {
            // Group rows have a null Tag, and their order here is the order the tree shows.
            string[] groups = Rows().Where(row => row.Tag == null).Select(row => row.Text).ToArray();
            Assert.Equal(new[] { "Probes", "Level Sensors", "S Ports", "L Ports", "User Parameters" }, groups);
            using (ReefStatusDatabaseDataContext context = new ReefStatusDatabaseDataContext(app.Settings.DatabaseConnection))
            {
                Assert.True(context.DatabaseExists());
            }
            Assert.True(File.Exists(Path.Combine(FrameFixture.Folder, "settings.dat")));
        }

        [Fact]
        public void ConnectTogglesTheLinkAndStatusBar()
        {
            ToolStripStatusLabel state = app.Field<ToolStripStatusLabel>("connectionState");
            app.Click("SettingsToolStripMenuItem_Click");
            // The first click connects and the second one disconnects, leaving the link as the
            // test found it.
            Assert.Equal("Connected", app.Ui(() => state.Text));
            Assert.Equal("127.0.0.1:10001", app.Ui(() => app.Field<ToolStripStatusLabel>("connectionText").Text));
            app.Click("SettingsToolStripMenuItem_Click");
            Assert.Equal("Auto Connect", app.Ui(() => state.Text));
        }

        [Fact]
        public void RefreshShowsTheControllersItemsAndInfo()
        {
            // Clearing the text first means the wait below sees the Info text from this refresh,
            // not an earlier one.
            app.Ui(() => app.Field<Label>("statusText").Text = string.Empty);
            app.Click("RefreshToolStripMenuItem_Click");
            FrameFixture.WaitFor(() => app.Ui(() => app.Field<Label>("statusText").Text).Contains("Serial Number: 20417") && Row("Level3") != null, "the Info tab and the third level sensor");
            Assert.Equal(new[] { "Temp1", "°C", "25.5" }, Cells(Row("Temp1")));
            Assert.Equal(new[] { "PH1", "PH", "8.21" }, Cells(Row("PH1")));
            Assert.Contains("Model: ProfiLux Plus II Ex", app.Ui(() => app.Field<Label>("statusText").Text));
            // The expected date uses the current culture's short date, as the window does.
            Assert.Contains("Software Date: " + new DateTime(2009, 9, 5).ToShortDateString(), app.Ui(() => app.Field<Label>("statusText").Text));
        }

        [Fact]
        public void LogNowStoresEveryValue()
        {
            // The database is shared, so the check is an increase over the count before the click,
            // not a fixed number.
            int before = StoredCount("Temp1");
            app.Click("LogToolStripMenuItem_Click");
            FrameFixture.WaitFor(() => StoredCount("Temp1") > before, "the logged value in the database");
            Assert.Equal(25.5, app.Settings.GetDatabaseSettings().Create().GetDataPoints("Temp1", true)[0].Value);
            Assert.True(app.Ui(() => app.Field<ListView>("dataLog").Items.Count) > 0);
        }

        [Fact]
        public void AlarmAndDueReminderAreMailed()
        {
            // The smtp log collects every mail sent since the stubs started, so these two can come
            // from the first refresh.
            FrameFixture.WaitFor(() => FrameFixture.StubLog("smtp.log").Contains("Subject: Alarm!!!"), "the alarm mail");
            FrameFixture.WaitFor(() => FrameFixture.StubLog("smtp.log").Contains("Subject: Reminder:"), "the reminder mail");
            // Of the probes with their alarm enabled only Temp1 is out of range; Temp2 is too low but disabled
            Assert.Contains("Reason: \nTemp1 too high\n\nTemp1\t", FrameFixture.StubLog("smtp.log").Replace("\r", string.Empty));
            // A recipient list that ends with a separator still reaches every address
            string to = app.Settings.Mail.To;
            // The list has an empty entry and a trailing separator; clearing inAlarm before the
            // refresh lets the wait below see a fresh alarm mail.
            app.Settings.Mail.To = "aquarist@localhost;; reefkeeper@localhost; ";
            app.SetField("inAlarm", false);
            try
            {
                app.Click("RefreshToolStripMenuItem_Click");
                FrameFixture.WaitFor(() => FrameFixture.StubLog("smtp.log").Contains("recip: reefkeeper@localhost"), "the alarm mail to both recipients");
            }
            finally
            {
                // Restored in finally, so later tests mail the usual address even if the wait
                // times out.
                app.Settings.Mail.To = to;
            }
        }

        [Fact]
        public void ThunderstormDurationReachesTheController()
        {
            // The dialog is filled on the UI thread and confirmed with OK, and the duration 7 must
            // appear in the controller stub's log.
            app.ClickWithDialog<ThunderDialog>("ThunderstormToolStripMenuItem_Click", dialog => dialog.duration.Value = 7);
            FrameFixture.WaitFor(() => FrameFixture.StubLog("controller.log").Contains("set THUNDERSTORM_MANUSTART 7"), "the storm command");
        }

        [Fact]
        public void RemoteKeysReachTheController()
        {
            Remote remote = app.Field<Remote>("remote");
            app.Click("RemoteToolStripMenuItem_Click");
            app.Ui(() => remote.upButton.PerformClick());
            FrameFixture.WaitFor(() => app.Ui(() => remote.statusText.Text).Contains("Key Up"), "the display after the key");
            Assert.Contains("Key Up", app.Ui(() => remote.viewText.Text));
            // The second click closes the remote again, and Disconnect then drops its link.
            app.Click("RemoteToolStripMenuItem_Click");
            app.Call("Disconnect");
        }

        [Fact]
        public void ShowAllSocketsShowsConstantSockets()
        {
            // Toggling twice returns the tree to the starting row count, which the second assert
            // proves.
            int shown = Rows().Count;
            app.Click("ShowAllSocketsToolStripMenuItem_Click");
            Assert.True(Rows().Count > shown);
            app.Click("ShowAllSocketsToolStripMenuItem_Click");
            Assert.Equal(shown, Rows().Count);
        }

        [Fact]
        public void ErrorsAreListedAndWrittenToTheErrorLog()
        {
            // The slash replacement lets a backslash-separated log path open on a Unix host.
            app.Ui(() => app.Frame.LogError(new ReefStatusException("test failure", new IOException("inner cause"))));
            Assert.Contains("inner cause", File.ReadAllText(app.Settings.ErrorLogLocation.Replace('\\', '/')));
            ListView list = app.Field<ErrorLog>("errorLog").Controls.OfType<ListView>().Single();
            Assert.Contains("test failure", app.Ui(() => string.Join(" ", list.Items.Cast<ListViewItem>().SelectMany(Cells))));
            Panel layout = app.Field<TableLayoutPanel>("dataTableLayout");
            bool visible = app.Ui(() => layout.Visible);
            app.Click("dataLogToolStripMenuItem_Click");
            // Toggling twice restores the layout's visibility for later tests.
            Assert.NotEqual(visible, app.Ui(() => layout.Visible));
            app.Click("dataLogToolStripMenuItem_Click");
        }

        [Fact]
        public void OptionsAreSavedAndTestMailIsSent()
        {
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog =>
            {
                dialog.logtime.Value = 9;
                dialog.limitMode.SelectedIndex = 2;
                dialog.mailTo.Text = "keeper@localhost";
                dialog.stormThrusday.Checked = true;
                Button test = (Button)typeof(OptionsDialog).GetField("test", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                // OnClick raises the test button's Click while the dialog is still open, so the
                // test mail is sent before OK confirms it.
                typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(test, new object[] { EventArgs.Empty });
            });
            string saved = File.ReadAllText(Path.Combine(FrameFixture.Folder, "settings.dat"));
            Assert.Contains("<LogInterval>9</LogInterval>", saved);
            // Index 2 of the limit list is saved as Months.
            Assert.Contains("<LimitDatabaseMode>Months</LimitDatabaseMode>", saved);
            Assert.Contains("<To>keeper@localhost</To>", saved);
            // Ticking the storm box for this weekday sets index 4 of Weekday.
            Assert.True(app.Settings.Storm.Weekday[4]);
            Assert.Equal(DatabaseType.Sql, app.Settings.DatabaseType);
            FrameFixture.WaitFor(() => FrameFixture.StubLog("smtp.log").Contains("Subject: Test Reef Status E-mail"), "the test mail");
        }

        [Fact]
        public void WebInterfaceServesCurrentValues()
        {
            // Port 0 lets the OS choose a free port, and holding it open makes the web interface's
            // own start on it fail.
            TcpListener taken = new TcpListener(IPAddress.Any, 0);
            taken.Start();
            int port = ((IPEndPoint)taken.LocalEndpoint).Port;
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog =>
            {
                dialog.enableWebInterface.Checked = true;
                dialog.webInterfacePort.Value = port;
            });
            // The listener is released only after the handler returned, so the failure was already
            // logged.
            taken.Stop();
            ListView errors = app.Field<ErrorLog>("errorLog").Controls.OfType<ListView>().Single();
            Assert.Contains("Unable to start the web interface on port " + port, app.Ui(() => string.Join(" ", errors.Items.Cast<ListViewItem>().SelectMany(Cells))));
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog =>
            {
                dialog.enableWebInterface.Checked = true;
                dialog.webInterfacePort.Value = 18093;
            });
            // HtmlDecode turns encoded characters such as the degree sign back into text.
            string page = WebUtility.HtmlDecode(new WebClient().DownloadString("http://127.0.0.1:18093/"));
            Assert.Contains("Temp1 (°C)", page);
            Assert.Contains("25.5", page);
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog => dialog.enableWebInterface.Checked = false);
            // Once disabled, nothing listens on the port, and the request fails with WebException.
            Assert.Throws<WebException>(() => new WebClient().DownloadString("http://127.0.0.1:18093/"));
        }

        [Fact]
        public void GraphFollowsTheItemMenu()
        {
            // Open graph windows are keyed by item name.
            Dictionary<string, GraphForm> graphs = app.Field<Dictionary<string, GraphForm>>("graphs");
            Select("Redox1");
            app.Click("DayToolStripMenuItem_Click");
            Assert.True(app.Ui(() => graphs.ContainsKey("Redox1")));
            Assert.Equal(GraphRange.Day, app.Settings.GetGraphSettings("Redox1").Data.Range);
            app.Click("NoneToolStripMenuItem_Click");
            // The graph can close after the handler returns, hence the wait.
            FrameFixture.WaitFor(() => !app.Ui(() => graphs.ContainsKey("Redox1")), "the graph to close");
        }

        [Fact]
        public void ReportShowsStatisticsOfStoredValues()
        {
            double[] values;
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                // Cond1 may already hold values, so the expected figures are computed from
                // everything stored in the last day, not fixed.
                data.InsertItem(2, DateTime.Now.AddHours(-2), "Cond1");
                data.InsertItem(4, DateTime.Now.AddHours(-1), "Cond1");
                values = data.GetDataPoints("Cond1", DateTime.Now.AddDays(-1), false).Select(point => point.Value).ToArray();
            }
            double average = values.Average();
            // Sample standard deviation (divided by n−1): with only 2 and 4, the mean is 3 and
            // √((1+1)/1) ≈ 1.41.
            double deviation = Math.Sqrt(values.Sum(value => (value - average) * (value - average)) / (values.Length - 1));
            Select("Cond1");
            app.Click("StatsToolStripMenuItem_Click");
            Report report = app.Field<Dictionary<string, Report>>("reportViews")["Cond1"];
            ListView list = report.Controls.OfType<ListView>().Single();
            string[] day = app.Ui(() => Cells(list.Items[0]));
            // The third cell is fixed at 2, the smallest value inserted here.
            Assert.Equal(new[] { "Day", Math.Round(values.Max(), 2).ToString(), "2", Math.Round(average, 2).ToString(), Math.Round(deviation, 2).ToString() }, day);
            // The report has five rows, the first covering the last day.
            Assert.Equal(5, app.Ui(() => list.Items.Count));
            // A range with no values, like the Ole types' reports, shows zeros
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                // PH1 is emptied, then given one value three days old: outside the Day range but
                // inside the Week range.
                data.RemoveDataSet("PH1");
                data.InsertItem(8.5, DateTime.Now.AddDays(-3), "PH1");
            }
            Select("PH1");
            app.Click("StatsToolStripMenuItem_Click");
            list = app.Field<Dictionary<string, Report>>("reportViews")["PH1"].Controls.OfType<ListView>().Single();
            Assert.Equal(new[] { "Day", "0", "0", "0", "0" }, app.Ui(() => Cells(list.Items[0])));
            // With a single value, the Week row's figures are all 8.5 and its deviation is 0.
            Assert.Equal(new[] { "Week", "8.5", "8.5", "8.5", "0" }, app.Ui(() => Cells(list.Items[1])));
        }

        [Fact]
        public void DataPointsListTheItemsValues()
        {
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                data.InsertItem(1.25, DateTime.Now.AddMinutes(-5), "Temp2");
            }
            Select("Temp2");
            app.Click("DataPointsToolStripMenuItem_Click");
            // The field name is spelled as the frame declares it.
            DataPointsView view = app.Field<Dictionary<string, DataPointsView>>("dataPiontViews")["Temp2"];
            DataGridView grid = view.Controls.OfType<DataGridView>().Single();
            Assert.Equal(StoredCount("Temp2"), app.Ui(() => grid.Rows.Count));
        }

        [Fact]
        public void ItemSettingsRenameTheItem()
        {
            Select("Redox1");
            // This handler opens the item's settings form; SettingsToolStripMenuItem_Click is the
            // connect toggle.
            app.ClickWithDialog<DataSettingsForm>("SettingsToolStripMenuItem1_Click", form =>
            {
                form.displayName.Text = "ORP";
                form.units.Text = "millivolt";
            });
            Assert.Equal(new[] { "ORP", "millivolt" }, Cells(Row("Redox1")).Take(2).ToArray());
            Assert.Equal("ORP", app.Settings.GetGraphSettings("Redox1").Data.DisplayName);
        }

        [Fact]
        public void UserParameterIsAddedUpdatedAndDeleted()
        {
            app.ClickWithDialog<DataSettingsForm>("AddDataItemToolStripMenuItem_Click", form => form.displayName.Text = "Salinity");
            // The new parameter's name is generated, so it is read back as the last user value.
            string name = app.Settings.UserValues.Last().Info.Name;
            Assert.Equal("Salinity", Row(name).Text);
            Select(name);
            app.ClickWithDialog<UpdateDataForm>("UpdateValueToolStripMenuItem_Click", form => form.value.Value = 35);
            // Units were left empty in the form, so the middle cell is empty.
            Assert.Equal(new[] { "Salinity", string.Empty, "35" }, Cells(Row(name)));
            Assert.Equal(1, StoredCount(name));
            Select(name);
            app.Click("DeleteToolStripMenuItem_Click");
            Assert.Null(Row(name));
            // Deleting removes both the row and every stored point.
            Assert.Equal(0, StoredCount(name));
        }

        [Fact]
        public void ExportedFileImportsBack()
        {
            string file = Path.GetTempFileName();
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                // Fixed timestamps let the import be checked exactly; ExportB gets a second value
                // at midnight the next day.
                data.InsertItem(7.5, new DateTime(2020, 3, 4, 5, 6, 7), "ExportA");
                data.InsertItem(-1.25, new DateTime(2020, 3, 4, 5, 6, 7), "ExportB");
                data.InsertItem(3, new DateTime(2020, 3, 5, 0, 0, 0), "ExportB");
                data.Export(file, app.Ui(() => new ProgressWindow()));
                // The export's header starts with Date and Time columns, followed by one column
                // per item.
                Assert.StartsWith("Date\tTime\t", File.ReadAllLines(file)[0]);
                data.RemoveDataSet("ExportA");
                data.RemoveDataSet("ExportB");
            }
            Assert.Equal(0, StoredCount("ExportB"));
            // The worker runs on the test thread, so the import has finished when this returns.
            app.ImportFile(file);
            Assert.Equal(7.5, app.Settings.GetDatabaseSettings().Create().GetDataPoints("ExportA", false).Single().Value);
            Collection<DataPoint> points = app.Settings.GetDatabaseSettings().Create().GetDataPoints("ExportB", false);
            Assert.Equal(new[] { new DateTime(2020, 3, 4, 5, 6, 7), new DateTime(2020, 3, 5) }, points.Select(point => point.Time));
            Assert.Equal(new[] { -1.25, 3 }, points.Select(point => point.Value));
        }

        [Fact]
        public void CancelledImportStopsPartWay()
        {
            string file = Path.GetTempFileName();
            // 3000 rows one minute apart under one column named Cancelled, each line date, time
            // and value separated by tabs.
            File.WriteAllLines(file, new[] { "Date\tTime\tCancelled" }.Concat(Enumerable.Range(0, 3000).Select(i => new DateTime(2021, 1, 1).AddMinutes(i).ToString("yyyy-MM-dd\tHH:mm:ss") + "\t" + i)));
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                // One earlier point means a count above 1 proves the import has written at least
                // one row.
                data.InsertItem(-1, new DateTime(2020, 1, 1), "Cancelled");
            }
            ProgressWindow window = app.Ui(() => new ProgressWindow());
            // Run on its own thread so the test can cancel while the import is still going.
            Thread import = new Thread(() => app.ImportFile(file, window)) { IsBackground = true };
            import.Start();
            FrameFixture.WaitFor(() => StoredCount("Cancelled") > 1, "the first imported rows");
            // The window belongs to the UI thread, so its Cancel handler runs there.
            app.Ui(() => typeof(ProgressWindow).GetMethod("Cancel_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty }));
            Assert.True(import.Join(30000), "the import did not stop");
            // A full import would give 1 + 3000 = 3001 points, so the upper bound of 3000 shows at
            // least one row was skipped.
            Assert.InRange(StoredCount("Cancelled"), 2, 3000);
        }

        [Fact]
        public void ImportFromControllerStoresItsRecords()
        {
            // Call runs the controller import on the UI thread with its own progress window.
            app.Call("ImportProfiluxData", app.Ui(() => new ProgressWindow()));
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                Collection<DataPoint> points = data.GetDataPoints("Temp1", new DateTime(2024, 6, 1), false);
                // Twelve records 30 minutes apart, the first stamped twelve periods before the last sample time
                Assert.Equal(new DateTime(2024, 6, 1, 4, 0, 0), points.Min(point => point.Time));
                Assert.Equal(new DateTime(2024, 6, 1, 9, 30, 0), points.Where(point => point.Time.Year == 2024).Max(point => point.Time));
            }
        }

        [Fact]
        public void AboutOpensAndWindowsArrange()
        {
            // The empty fill just confirms the About box with OK.
            app.ClickWithDialog<AboutBox>("AboutToolStripMenuItem_Click", about => { });
            app.Click("CascadeToolStripMenuItem1_Click");
            app.Click("TileVerticalToolStripMenuItem1_Click");
        }

        [Fact]
        public void LanguageFileTranslatesTheWindow()
        {
            string file = Path.Combine(FrameFixture.Folder, "test.lan");
            // A minimal language file mapping only "Probes"; the tree's first row is the Probes
            // group.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><ArrayOfLanguageItem><LanguageItem><Key>Probes</Key><Value>Sonden</Value></LanguageItem></ArrayOfLanguageItem>");
            string original = app.Settings.LanguageFileLocation;
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog => dialog.langFile.Text = file);
            Assert.Equal("Sonden", Rows()[0].Text);
            // Switching back to the saved location restores the English group name.
            app.ClickWithDialog<OptionsDialog>("OptionsToolStripMenuItem_Click", dialog => dialog.langFile.Text = original);
            Assert.Equal("Probes", Rows()[0].Text);
        }
    }
}
