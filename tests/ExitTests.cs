/*
 * Holds two end-to-end checks of the main window. ControlProgramTests shares the "frame"
 * collection's running window: it writes an executable shell script into a temporary folder,
 * stores that folder as BinDir in the registry, clicks the menu handler and waits for the script's
 * marker file. ExitTests starts windows of its own on the shared settings folder. It runs the exit
 * handler, reloads the saved settings and compares them with the live ones. Then it starts a
 * second window from those saved settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PelneRex.ReefStatus.ProfiLux;
using Xunit;

namespace PelneRex.ReefStatus.Tests
{
    [Collection("frame")]
    public class ControlProgramTests
    {
        private readonly FrameFixture app;

        public ControlProgramTests(FrameFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void ControlProgramStartsFromTheRegistryPath()
        {
            string binDir = Path.Combine(Path.GetTempPath(), "control-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(binDir);
            string marker = Path.Combine(binDir, "started");
            // The script only creates the marker file, and the quotes keep a temp path with spaces
            // intact; chmod is needed so the file can be started as a program on a Unix host.
            File.WriteAllText(Path.Combine(binDir, "ProfiLuxControl II.exe"), "#!/bin/sh\ntouch '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + Path.Combine(binDir, "ProfiLuxControl II.exe") + "'").WaitForExit();
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\GHL\\ProfiLuxControl II\\1.0").SetValue("BinDir", binDir);
            app.Click("ProfiLuxControlIIToolStripMenuItem_Click");
            FrameFixture.WaitFor(() => File.Exists(marker), "the control program to start");
        }
    }

    public class ExitTests
    {
        [Fact]
        public void ExitSavesSettingsThatLoadBackAndTheProgramStartsAgainFromThem()
        {
            Directory.CreateDirectory(FrameFixture.Folder);
            File.Copy(Path.Combine(FrameFixture.Top, "stubs", "settings.dat"), Path.Combine(FrameFixture.Folder, "settings.dat"), true);
            string language = Path.Combine(FrameFixture.Folder, "default.lan");
            // Deleting the language file first means the check below can only pass if exit writes
            // the file again.
            File.Delete(language);
            ReefStatusFrame frame = FrameFixture.Start();
            // The frame runs its own message loop on another thread, so its settings are read
            // through Invoke.
            FrameFixture.WaitFor(() => (bool)frame.Invoke(new Func<bool>(() => frame.Settings.DeviceValues.Count > 0 && frame.Settings.SensorValues.Count > 0)), "the controller's items");
            // The handler is non-public, so it is found by reflection and run on the UI thread
            // with a null sender.
            frame.Invoke(new Action(() => typeof(ReefStatusFrame).GetMethod("ExitToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frame, new object[] { null, EventArgs.Empty })));
            Assert.Contains("<Key>Probes</Key>", File.ReadAllText(language));
            ReefStatusSettings loaded = ReefStatusSettings.LoadSettings();
            Assert.Equal(frame.Settings.SensorValues.Select(value => value.Sensor.Name + value.Value), loaded.SensorValues.Select(value => value.Sensor.Name + value.Value));
            // Beyond equal sequences, this pins one concrete state, so a save that dropped every
            // value to a default would still fail.
            Assert.Equal(CurrentState.On, loaded.SensorValues.Single(value => value.Sensor.Name == "Level1").Value);
            Assert.Equal(frame.Settings.DeviceValues.Select(value => value.Device.LongMode), loaded.DeviceValues.Select(value => value.Device.LongMode));
            Assert.Equal("127.0.0.1", loaded.Address);

            // The second start on the same folder: its first refresh adds Level3, which the saved graphs lack
            Assert.DoesNotContain(loaded.Graph, graph => graph.Name == "Level3");
            frame = FrameFixture.Start();
            // Like Level3's row, item rows carry their item name in Tag.
            ListView tree = (ListView)typeof(ReefStatusFrame).GetField("treeView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame);
            FrameFixture.WaitFor(() => (bool)frame.Invoke(new Func<bool>(() => tree.Items.Cast<ListViewItem>().Any(row => (row.Tag as string) == "Level3"))), "Level3 in the tree");
            // Closing ends this window's message loop.
            frame.Invoke(new Action(() => frame.Close()));
        }
    }
}
