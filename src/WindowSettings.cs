/*
 * Stores a window's size, location and state; the constructor sets Size and Location to zero
 * values.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    public class WindowSettings
    {
        public WindowSettings()
        {
            Size = new Size();
            Location = new Point();
        }

        public Size Size { get; set; }

        public Point Location { get; set; }

        public FormWindowState WindowState { get; set; }
    } 
}
