/*
 * Holds the SMTP settings for alarm and reminder mails as plain settable properties. The
 * constructor gives every string an empty value and the port 25, so a new object has no null
 * fields and mails nothing on alarm.
 */
namespace PelneRex.ReefStatus
{
    /// <summary>
    /// The e-mail settings used to send alarm and reminder mails
    /// </summary>
    public class MailSettings
    {
        public MailSettings()
        {
            SendOnAlarm = false;
            Server = string.Empty;
            Port = 25;
            UsePassword = false;
            UserName = string.Empty;
            Password = string.Empty;
            From = string.Empty;
            To = string.Empty;
        }

        public bool SendOnAlarm { get; set; }

        public string Server { get; set; }

        public int Port { get; set; }

        public bool UsePassword { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string From { get; set; }

        public string To { get; set; }
    }
}
