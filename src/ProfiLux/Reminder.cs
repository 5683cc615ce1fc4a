/*
 * Holds one controller reminder: its next due date, its text, whether it is enabled, and whether a
 * mail has been sent for that due date.
 */
using System;

namespace PelneRex.ReefStatus.ProfiLux
{
    public class Reminder
    {
        public Reminder()
        {
        }

        public Reminder(DateTime next, string text, bool enable, bool sentMail)
        {
            this.Next = next;
            this.Text = text;
            this.SentMail = sentMail;
            this.Enable = enable;
        }

        public bool Enable { get; set; }

        public bool SentMail { get; set; }

        public DateTime Next { get; set; }

        public string Text { get; set; }
    }
}
