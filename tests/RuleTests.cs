/*
 * Xunit tests that run in the shared "frame" collection against one FrameFixture, which holds the
 * running main form, its settings, a stub controller and its log files. They cover protocol link
 * errors, how port and probe values are decoded, import error messages, the database age limit,
 * graph window reuse and the random storm timer. Tests that change shared settings turn them back
 * off in finally blocks so later tests in the collection start from the same state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelneRex.ReefStatus.Communication;
using PelneRex.ReefStatus.ProfiLux;
using Xunit;

namespace PelneRex.ReefStatus.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    [Collection("frame")]
    public class RuleTests
    {
        /// <summary>
        /// The shared fixture handed in by xunit for the "frame" collection; every test here reads
        /// or drives the same application instance through it.
        /// </summary>
        private readonly FrameFixture app;

        public RuleTests(FrameFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Opens a protocol over TCP to the local stub on the given port with a 2000 timeout,
        /// passing the pin through; callers dispose the result or expect it to throw.
        /// </summary>
        private static Protocol Connect(int port, int pin)
        {
            Protocol protocol = new Protocol();
            protocol.Connect(new NetworkConnection("127.0.0.1", port, 2000), 1, pin, null);
            return protocol;
        }

        [Fact]
        public void LinkFailuresGiveTheProgramsOwnMessages()
        {
            // Port 10001 takes pin 1234 (see the using block below), so pin 1 gives the wrong-pin
            // message, while a failed connect to 10009 gives a NetworkException naming the
            // address.
            Assert.Equal("Unable to connect: incorrect pin!", Assert.Throws<ProtocolException>(() => Connect(10001, 1)).Message);
            Assert.StartsWith("Unable to connect to 127.0.0.1:10009", Assert.Throws<NetworkException>(() => Connect(10009, 1234)).Message);
            Assert.Equal("Unable to Get Data Not Connected!", Assert.Throws<ProtocolException>(() => new Protocol().GetData(Code.PRODUCTID, null)).Message);
            using (Protocol protocol = Connect(10001, 1234))
            {
                // A code offset past the dosing parameters is refused, and the message starts with
                // the error code in hex.
                Assert.StartsWith("Error with code 0x", Assert.Throws<ProtocolException>(() => protocol.GetData(Code.SPORTDOSING320PARA1 + 90, null)).Message);
                Assert.Equal(ProductId.ProfiLuxPlusIIEx, protocol.GetInfo(true, false, null).ProductId);
            }
        }

        [Fact]
        public void PortTypesDecodeModeFunctionProbeAndInvert()
        {
            // Probe number 1 is the source of the name Temp1 that the heater's LongMode shows.
            Collection<ProbeSensor> probes = new Collection<ProbeSensor> { new ProbeSensor(SensorType.Temperature, 1, 0, 0, 0, 0, 0) };
            // The low bits hold the device mode and the value shifted left by 6 selects the probe,
            // so this heater reads from probe 1.
            SPort heater = new SPort("S2", (int)DeviceMode.Heater | (1 << 6), probes, 1);
            Assert.Equal(DeviceMode.Heater, heater.Mode);
            Assert.Contains("Temp1", heater.LongMode);
            Assert.False(heater.IsConstant);
            // Adding 0x800 sets the invert flag, which LongMode shows as a trailing " (Invert)".
            SPort pump = new SPort("S3", (int)DeviceMode.DosingPump | (2 << 6) | 0x800, probes, 2);
            Assert.Equal(2, pump.Port);
            Assert.Equal(2, pump.PortNumber);
            Assert.EndsWith(" (Invert)", pump.LongMode);
            Assert.True(new LPort("L1", (int)DeviceMode.AlwaysOn, probes, 0).IsConstant);
            // A raw 1 on a switched port reads as On, while a dosing pump's raw 300 comes through
            // unscaled.
            Assert.Equal(CurrentState.On, new DeviceValue(1, heater).Value);
            Assert.Equal(300, new DeviceValue(300, pump).DoubleValue);
        }

        [Fact]
        public void ProbeValuesAreScaledByType()
        {
            // Temperature is divided by 10 (255 gives 25.5), pH by 100 (812 gives 8.12), and redox
            // is left as is (385).
            Assert.Equal(25.5, new SensorValue(255, new ProbeSensor(SensorType.Temperature, 1, 0, 0, 0, 0, 0)).DoubleValue);
            Assert.Equal(8.12, new SensorValue(812, new ProbeSensor(SensorType.PH, 1, 1, 0, 0, 0, 0)).DoubleValue);
            Assert.Equal(385, new SensorValue(385, new ProbeSensor(SensorType.Redox, 1, 2, 0, 0, 0, 0)).DoubleValue);
            Assert.Equal("PH2", new ProbeSensor(SensorType.PH, 2, 3, 0, 0, 0, 0).Name);
            Assert.Equal(CurrentState.On, new SensorValue(1, new LevelSensor(1, 8)).Value);
        }

        [Fact]
        public void BadImportRowsAreReportedInTheErrorLog()
        {
            string file = Path.GetTempFileName();
            ToolStripStatusLabel errorText = app.Field<ToolStripStatusLabel>("errorText");
            // The header names one data column but the date "yesterday" cannot be parsed, so the
            // import reports a date error.
            File.WriteAllLines(file, new[] { "Date\tTime\tBadA", "yesterday\tnoon\t1" });
            app.ImportFile(file);
            FrameFixture.WaitFor(() => app.Ui(() => errorText.Text) == "Invaid Date", "the bad date error");
            // Two data columns in the header and only one value in the row trigger the point count
            // error.
            File.WriteAllLines(file, new[] { "Date\tTime\tBadA\tBadB", "2020-01-01\t10:00:00\t1" });
            app.ImportFile(file);
            FrameFixture.WaitFor(() => app.Ui(() => errorText.Text) == "Data Point Count Error", "the short row error");
            // Importing a file that has been deleted exercises the read failure path.
            File.Delete(file);
            app.ImportFile(file);
            FrameFixture.WaitFor(() => app.Ui(() => errorText.Text) == "Unable to Import Data from file error reading file", "the unreadable file error");
        }

        [Fact]
        public void LoggingAppliesTheDatabaseLimit()
        {
            using (IDataAccess data = app.Settings.GetDatabaseSettings().Create())
            {
                // A row 30 days old, which the one-week limit set below must remove.
                data.InsertItem(1, DateTime.Now.AddDays(-30), "LimitOld");
            }
            app.Settings.LimitDatabase = true;
            app.Settings.LimitDatabaseMode = DateRangeMode.Weeks;
            app.Settings.LimitDatabaseDuration = 1;
            // With archiving off the last archive time stays where the settings were first made
            app.Settings.LastArchiveTime = DateTime.Now.AddDays(-60);
            try
            {
                app.Click("LogToolStripMenuItem_Click");
                // Each check opens a fresh data access, so it sees rows deleted by the logging
                // pass.
                FrameFixture.WaitFor(() => app.Settings.GetDatabaseSettings().Create().GetDataPoints("LimitOld", false).Count == 0, "the old row to go");
            }
            finally
            {
                app.Settings.LimitDatabase = false;
            }
        }

        [Fact]
        public void ClosedGraphStaysAndComesBackOnDoubleClick()
        {
            Dictionary<string, GraphForm> graphs = app.Field<Dictionary<string, GraphForm>>("graphs");
            ListView tree = app.Field<TreeListView>("treeView1");
            FrameFixture.WaitFor(() => app.Ui(() => tree.Items.Cast<ListViewItem>().Any(row => (row.Tag as string) == "Temp2")), "the Temp2 row");
            app.Ui(() => tree.Items.Cast<ListViewItem>().First(row => (row.Tag as string) == "Temp2").Selected = true);
            // The first double click creates the graph for the selected Temp2 row and stores it
            // under that key.
            app.Click("TreeView1_DoubleClick");
            GraphForm graph = app.Ui(() => graphs["Temp2"]);
            app.Ui(() => graph.Close());
            // Closing only hides the form, so the dictionary keeps a live instance.
            Assert.False(app.Ui(() => graph.IsDisposed || graph.Visible));
            app.Click("TreeView1_DoubleClick");
            // The second double click shows the same stored form again and does not build a new
            // one.
            Assert.Same(graph, app.Ui(() => graphs["Temp2"]));
            Assert.True(app.Ui(() => graph.Visible));
        }

        [Fact]
        public void DueRandomStormIsSent()
        {
            app.Settings.Storm.EnableRandom = true;
            app.Settings.Storm.Duration = 3;
            // The index is today's DayOfWeek, so the storm is allowed to run today.
            app.Settings.Storm.Weekday[(int)DateTime.Now.DayOfWeek] = true;
            // A next storm time one minute in the past, with today's storm marked as already
            // worked out, makes this tick send the storm now.
            app.SetField("nextStorm", DateTime.Now.AddMinutes(-1));
            app.SetField("calculatedTodaysStorm", true);
            try
            {
                app.Call("TimerStorm_Tick", null, EventArgs.Empty);
                FrameFixture.WaitFor(() => FrameFixture.StubLog("controller.log").Contains("set THUNDERSTORM_MANUSTART 3"), "the random storm");
                // After sending, the next storm time is moved into the future.
                Assert.True(app.Field<DateTime>("nextStorm") > DateTime.Now);
            }
            finally
            {
                app.Settings.Storm.EnableRandom = false;
            }
        }
    }
}
