using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelneRex.ReefStatus.Tests
{
    /// <summary>
    /// Runs the main window as Program.Main does, on its own UI thread, with stubs/settings.dat as
    /// its settings, against the stand-ins that tests/run.sh starts on 127.0.0.1.
    /// </summary>
    public sealed class FrameFixture : IDisposable
    {
        public static readonly string Top = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(FrameFixture).Assembly.Location), "..", "..", "..", ".."));
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ReefStatus");
        public static readonly string StubLogs = Environment.GetEnvironmentVariable("STUB_LOGS") ?? "/tmp/reefstatus-stubs";

        public FrameFixture()
        {
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(Top, "stubs", "settings.dat"), Path.Combine(Folder, "settings.dat"), true);
            Frame = Start();
        }

        internal ReefStatusFrame Frame { get; private set; }

        internal ReefStatusSettings Settings
        {
            get { return Frame.Settings; }
        }

        /// <summary>
        /// Creates a frame on a new STA thread and runs its message loop there.
        /// </summary>
        internal static ReefStatusFrame Start()
        {
            ReefStatusFrame frame = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                frame = new ReefStatusFrame();
                ready.Set();
                Application.Run(frame);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(ready.WaitOne(120000), "the main window did not open");
            return frame;
        }

        public void Ui(Action action)
        {
            Frame.Invoke(action);
        }

        public T Ui<T>(Func<T> func)
        {
            return (T)Frame.Invoke(func);
        }

        public T Field<T>(string name)
        {
            return (T)typeof(ReefStatusFrame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Frame);
        }

        public void SetField(string name, object value)
        {
            typeof(ReefStatusFrame).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Frame, value);
        }

        /// <summary>
        /// Calls one of the frame's own methods, such as a menu item's Click handler, on the UI thread.
        /// </summary>
        public object Call(string method, params object[] args)
        {
            MethodInfo info = typeof(ReefStatusFrame).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return Ui(() => info.Invoke(Frame, args));
        }

        public void Click(string handler)
        {
            Call(handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Runs File > Import Data's worker on a file on this thread, as the menu does on a pool thread
        /// once its file dialog is closed.
        /// </summary>
        public void ImportFile(string file, ProgressWindow window = null)
        {
            Type data = typeof(ReefStatusFrame).GetNestedType("ImportExportData", BindingFlags.NonPublic);
            MethodInfo import = typeof(ReefStatusFrame).GetMethod("ImportData", BindingFlags.NonPublic | BindingFlags.Instance);
            import.Invoke(Frame, new[] { Activator.CreateInstance(data, file, window ?? Ui(() => new ProgressWindow())) });
        }

        /// <summary>
        /// Clicks a handler that shows a modal dialog of type T, fills the dialog as a user would and
        /// confirms it with OK; returns once the handler has finished.
        /// </summary>
        public void ClickWithDialog<T>(string handler, Action<T> fill) where T : Form
        {
            MethodInfo info = typeof(ReefStatusFrame).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            IAsyncResult done = Frame.BeginInvoke(new Action(() => info.Invoke(Frame, new object[] { null, EventArgs.Empty })));
            T dialog = null;
            WaitFor(() => (dialog = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null, typeof(T).Name + " to open");
            Ui(() =>
            {
                fill(dialog);
                dialog.DialogResult = DialogResult.OK;
            });
            Frame.EndInvoke(done);
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public static string StubLog(string name)
        {
            using (FileStream stream = new FileStream(Path.Combine(StubLogs, name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            Ui(() => Frame.Close());
        }
    }

    [CollectionDefinition("frame")]
    public class FrameCollection : ICollectionFixture<FrameFixture>
    {
    }
}
