using System;
using System.IO;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    static class Program
    {
        /// <summary>
        /// Creates the ReefStatus folder that settings.dat, default.lan, error.txt and the archive are
        /// written to, then runs the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ReefStatus"));
            Application.Run(new ReefStatusFrame());
        }
    }
}
