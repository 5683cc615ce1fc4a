/*
 * Holds the user settings and saves them to, or loads them from, an XML file, with a registry
 * value remembering where that file is. The constructor fills defaults that a loaded file then
 * replaces. LoadSettings finds the file and deserializes it with the shared serializer, falling
 * back to a .bak copy or to defaults on error. Save writes the registry value, keeps the previous
 * file as .bak and restores it when writing fails. Graph settings are looked up by name, and
 * AddAndGetGraphSettings creates missing ones so callers always get an entry back.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;

using PelneRex.ReefStatus.ProfiLux;


namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Reef Status Settings
    /// </summary>
    public class ReefStatusSettings
    {
        /// <summary>
        /// Log file name, joined to the ReefStatus folder to build ErrorLogLocation.
        /// </summary>
        public const string LogFileName = "error.txt";

        /// <summary>
        /// The Settings File Name
        /// </summary>
        private const string SettingsFile = "settings.dat";

        /// <summary>
        /// One serializer for every load and save; each new XmlSerializer given extra types builds
        /// and loads an assembly of its own that is never unloaded
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ReefStatusSettings), new[] { typeof(LPort), typeof(SPort), typeof(ProbeSensor), typeof(LevelSensor), typeof(UserInfo) });

        /// <summary>
        /// XmlSerializer runs this constructor before setting the properties it reads, so these
        /// defaults stay for any property the file does not contain.
        /// </summary>
        public ReefStatusSettings()
        {
            SensorValues = new Collection<SensorValue>();
            DeviceValues = new Collection<DeviceValue>();
            Info = new ProfiLux.Info();
            UserValues = new Collection<UserValue>();

            Address = "192.168.2.5";
            Port = 10001;
            COMPort = 1;
            ControllerAddress = 1;
            LogInterval = 5;
            NetworkConnection = true;
            Pin = 0;
            BaudRate = 9600;
            Timeout = 5000;

            // Every default path lives in a ReefStatus folder under the user's roaming application
            // data folder.
            string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            SettingsFileLocation = appData + "\\ReefStatus\\" + SettingsFile;
            DatabaseConnection = appData + "\\ReefStatus\\ReefStatus.mdf";
            DatabaseType = DatabaseType.Sql;

            ErrorLogLocation = appData + "\\ReefStatus\\" + LogFileName;
            LanguageFileLocation = appData + "\\ReefStatus\\" + "default.lan";

            Graph = new Collection<GraphSettings>();
            Mail = new MailSettings();
            Window = new WindowSettings();
            Storm = new StormSettings(5, false);

            WebInterfaceEnable = false;
            WebInterfacePort = 8081;

            ArchiveDatabase = false;
            ArchiveDatabaseDuration = 1;
            ArchiveDatabaseMode = DateRangeMode.Days;

            LimitDatabase = false;
            LimitDatabaseDuration = 1;
            LimitDatabaseMode = DateRangeMode.Days;

            LastArchiveTime = DateTime.Now;

            ShowAllSockets = false;
        }

        /// <summary>
        /// Builds a new DatabaseConnection from the current string and type on each call, so
        /// changes to either take effect on the next call.
        /// </summary>
        public DatabaseConnection GetDatabaseSettings()
        {
            return new DatabaseConnection(DatabaseConnection, DatabaseType);
        }

        public bool ShowAllSockets { get; set; }

        public string LanguageFileLocation { get; set; }

        public DateTime LastArchiveTime { get; set; }

        public bool ArchiveDatabase { get; set; }

        public int ArchiveDatabaseDuration { get; set; }

        public DateRangeMode ArchiveDatabaseMode { get; set; }

        public bool LimitDatabase { get; set; }

        public int LimitDatabaseDuration { get; set; }

        public DateRangeMode LimitDatabaseMode { get; set; }

        public int BaudRate { get; set; }

        public int Timeout { get; set; }

        public bool WebInterfaceEnable { get; set; }

        public int WebInterfacePort { get; set; }

        /// <summary>
        /// The file path for the settings file
        /// </summary>
        public string SettingsFileLocation { get; set; }

        /// <summary>
        /// The file path for the error log
        /// </summary>
        public string ErrorLogLocation { get; set; }

        /// <summary>
        /// The Address for Network Connection
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The port for the network connection
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// The Address for the controller within the ProfiLux
        /// </summary>
        public int ControllerAddress { get; set; }

        /// <summary>
        /// The Database Connection
        /// </summary>
        public string DatabaseConnection { get; set; }

        /// <summary>
        /// The Type of Database
        /// </summary>
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// The COM Port for the RS232 connection
        /// </summary>
        public int COMPort { get; set; }

        /// <summary>
        /// The Elwis port number that the ProfiLux is connected to
        /// </summary>
        public int Pin { get; set; }

        /// <summary>
        /// The log data interval (in seconds)
        /// </summary>
        public int LogInterval { get; set; }

        /// <summary>
        /// if it is a network connection
        /// </summary>
        public bool NetworkConnection { get; set; }

        /// <summary>
        /// The settings for the Graph properties
        /// </summary>
        public Collection<GraphSettings> Graph { get; set; }

        /// <summary>
        /// The list of sensors
        /// </summary>
        public Collection<SensorValue> SensorValues { get; set; }

        /// <summary>
        /// The list of devices
        /// </summary>
        public Collection<DeviceValue> DeviceValues { get; set; }

        /// <summary>
        /// The Information about the ProfiLux V
        /// </summary>
        public Info Info { get; set; }

        /// <summary>
        /// User Values
        /// </summary>
        public Collection<UserValue> UserValues { get; set; }

        /// <summary>
        /// Mail Settings
        /// </summary>
        public MailSettings Mail { get; set; }

        /// <summary>
        /// Window Settings
        /// </summary>
        public WindowSettings Window { get; set; }

        /// <summary>
        /// Storm Settings
        /// </summary>
        public StormSettings Storm { get; set; }
        
        /// <summary>
        /// Loads the Settings
        /// </summary>
        /// <returns></returns>
        public static ReefStatusSettings LoadSettings()
        {
            // Stays null when the settings file does not exist, and that null is what the method
            // returns.
            ReefStatusSettings settings = null;

            string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            // Same default path the constructor builds, computed here because no instance exists
            // yet.
            string settingsFileLocation = appData + "\\ReefStatus\\" + SettingsFile;

            string filePath = settingsFileLocation;

            try
            {
                // The registry value written by Save overrides the default path; a missing value
                // name gives back the default, while a missing key gives null, which the check
                // below turns into the default.
                filePath = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\PelneRex\Reef Status", "SettingsFile", settingsFileLocation) as string;

                if (string.IsNullOrEmpty(filePath))
                {
                    filePath = settingsFileLocation;
                }
            }
            catch (IOException)
            {
                filePath = settingsFileLocation;
            }

            try
            {
                if (File.Exists(filePath))
                {
                    using (TextReader reader = new StreamReader(filePath))
                    {
                        // DTDs are rejected and no external resources are resolved while reading
                        // the file.
                        XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader xmlReader = XmlReader.Create(reader, readerSettings))
                        {
                            settings = (ReefStatusSettings)serializer.Deserialize(xmlReader);
                        }
                        // Records the path actually read so a later Save writes back to the same
                        // file.
                        settings.SettingsFileLocation = filePath;
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The .bak left by the last Save replaces the unreadable file and is deleted
                // before loading runs again. If that copy fails too, no .bak remains, so the
                // second attempt shows the message and uses defaults instead of recursing further.
                if (File.Exists((filePath + ".bak")))
                {
                    File.Copy((filePath + ".bak"), filePath, true);
                    File.Delete((filePath + ".bak"));
                    settings = LoadSettings();
                }
                else
                {
                    // Any failure with no backup present ends with a message and a fresh default
                    // object.
                    MessageBox.Show(Language.GetString("Error loading settings file! Using Defaults ") + ex.Message, Language.GetString("Error"));
                    settings = new ReefStatusSettings();
                }
            }

            return settings;
        }

        /// <summary>
        /// Returns the named graph entry, creating it when the lookup throws. An existing entry
        /// takes the given units only if it has none. A new one gets the name as its display name,
        /// a red colour, the given display flag and units, and is added to Graph.
        /// </summary>
        public GraphSettings AddAndGetGraphSettings(string name, string units, bool show)
        {
            try
            {
                GraphSettings settings = GetGraphSettings(name);
                if (string.IsNullOrEmpty(settings.Data.Units))
                {
                    settings.Data.Units = units;
                }
                return settings;
            }
            catch(ReefStatusException)
            {
                GraphSettings settings = new GraphSettings(name);
                settings.Data.DisplayName = name;
                settings.Data.Colour = Color.Red;
                settings.Data.Display = show;
                settings.Data.Units = units;

                Graph.Add(settings);
                return settings;
            }
        }

        /// <summary>
        /// Linear search returning the first entry whose Name matches exactly; no match, including
        /// an empty Graph, throws ReefStatusException, which AddAndGetGraphSettings relies on.
        /// </summary>
        public GraphSettings GetGraphSettings(string name)
        {
            foreach (GraphSettings settings in Graph)
            {
                if (settings.Name == name)
                {
                    return settings;
                }
            }
            throw new ReefStatusException("Unable to find Graph Setting");
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        public void Save()
        {
            // Copies each graph's Data.Colour into its Colour property as an ARGB integer before
            // serializing.
            foreach (GraphSettings setting in Graph)
            {
                setting.Colour = setting.Data.Colour.ToArgb();
            }

            try
            {
                // Stores the path first so LoadSettings looks for this file next time, even if
                // writing it then fails.
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\PelneRex\Reef Status", "SettingsFile", SettingsFileLocation);

                if (File.Exists(SettingsFileLocation))
                {
                    // Keeps the previous file as .bak; the copy stays after a successful save and
                    // is what LoadSettings falls back to.
                    File.Copy(SettingsFileLocation, SettingsFileLocation + ".bak", true);
                }
                // A throw while writing can leave the file partly written; the catch then copies
                // the .bak back over it.
                using (TextWriter w = new StreamWriter(SettingsFileLocation))
                {
                    serializer.Serialize(w, this);
                    w.Close();
                }
            }

            catch (Exception)
            {
                MessageBox.Show(Language.GetString("Error saving settings file!"), "Error");
                // On the very first save there is no .bak, so nothing is restored.
                if (File.Exists(SettingsFileLocation + ".bak"))
                {
                    File.Copy(SettingsFileLocation + ".bak", SettingsFileLocation, true);
                }
            }
        }

        /// <summary>
        /// Stores the caller's collection itself rather than a copy, so later changes to it show in
        /// these settings and in the next Save.
        /// </summary>
        public void SetSensorValues(Collection<SensorValue> sensorValues)
        {
            SensorValues = sensorValues;
        }

        /// <summary>
        /// Same as SetSensorValues, for the device list.
        /// </summary>
        public void SetDeviceValues(Collection<DeviceValue> deviceValues)
        {
            DeviceValues = deviceValues;
        }
    }
}
