/*
 * Translates displayed text by looking up the English source string in a table of
 * source-to-display pairs loaded from an XML language file. GetString loads the table on first
 * use, using the file named in the current user's registry settings or falling back to default.lan
 * in the per-user application data folder, and adds any unknown string mapped to itself. Load
 * replaces the table contents, while SaveDefault merges every string registered by MakeFile into
 * default.lan so the file lists every text to translate. All access to the shared static table
 * locks on the table itself, and nested calls on the same thread re-enter that lock instead of
 * blocking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace PelneRex.ReefStatus
{
	public static class Language
	{
		/// <summary>
		/// Maps source text to the text to display; it is also the lock object for every method
		/// here, so Load keeps the same instance (LoadLanguageTable returns the table it is given)
		/// rather than swapping in a new dictionary, which would let threads holding the old and
		/// the new object run at once.
		/// </summary>
		static Dictionary<string, string> languageTable = new Dictionary<string, string>();

        /// <summary>
        /// Registers every text the application displays by passing it through GetString and
        /// discarding the result, so each one not yet in the table is added mapped to itself.
        /// Repeated strings are harmless because GetString adds a key only once, and the first call
        /// also triggers the lazy load of the configured language file.
        /// </summary>
        public static void MakeFile()
        {
			// ReefStatus
			GetString("About {0}");
			// Keys are the exact literals, including placeholders such as {0} and trailing
			// newlines or spaces, so an entry in a language file is used only if it matches
			// character for character.
			GetString("&OK");
			GetString("About");
			GetString("Image Size Error");
			GetString("Invaid Date");
			GetString("Date/Time");
			GetString("Value");
			GetString("Values");
			GetString("Data Point Count Error");
			GetString("Unknown Error in Command Thread");
			GetString("Unable to connect to {0}:{1}");
			GetString("Unable to connect to {0}:{1}\n{2}");
			GetString("Unable to Send Data Packet\n");
			GetString("Unable to Read Data Packet\n");
			GetString("Unable to connect to COM{0}\n");
			GetString("Unable to connect to COM{0}\n");
			GetString("Write Timed out\n");
			GetString("Read Timed out\n");
			GetString("Unable to create new database file ");
			GetString("Unknown Database source");
			GetString("Unable to open Database : ");
			GetString("Adding Records to database");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Unable to Read Data Points");
			GetString("Writing Header");
			GetString("Processing {0}");
			GetString("Unable to Export Data to file error writing file");
			GetString("Unable to Export Data to file error in reading database");
			GetString("Processing {0}");
			GetString("Error Formating the data");
			GetString("Unable to Export Data to file error writing file");
			GetString("Unable to Export Data to file error in reading database");            
			GetString("Unable get the type index");
			GetString("Unable to delete old logs from database");
			GetString("Date\tTime");

			// Database
			GetString("Unknown Database Provider");
			GetString("Unable get the type index");
			GetString("Unable To insert Item into database");
			GetString("Unable To insert type into database");
			GetString("Unable get a data point");
			GetString("get the types from the database");

			// OLE
			GetString("Error Log");

			// ODBC
			GetString("Error Log");

			// SQLServer
			GetString("Date/Time");
			GetString("Type");
			GetString("Duration");

			GetString("Active");
			GetString("Between");
			GetString("and");
			GetString("Sunday");
			GetString("Saturday");
			GetString("Friday");
			GetString("Thursday");
			GetString("Wednesday");
			GetString("Tuesday");
			GetString("Monday");

			// Settings
			GetString("Next Storm At");
			GetString("Connection");
			GetString("Port");
			GetString("COM");
			GetString("Network");
			GetString("Host Address");
			GetString("Port");
			GetString("Device Address");
			GetString("Network");
			GetString("RS232/USB");
			GetString("Pin");

			GetString("Logging");
			GetString("Limit Data Points");
			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("Database");
			GetString("Arcive Database Every");
			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("OLE");
			GetString("ODBC");
			GetString("SQL Server");

			GetString("Type");
			GetString("Connection");

			GetString("Log Every");
			GetString("Min");
			GetString("Graphs");

			GetString("Alarm");
			GetString("E-Mail Settings");
			GetString("Mail Server Authentication");
			GetString("Username");
			GetString("Password");
			GetString("Mail Server Requires Authentication");
			GetString("From");
			GetString("To");
			GetString("Test");
			GetString("Port");
			GetString("Mail Server (SNTP)");
			GetString("E-Mail on Alarm");
			GetString("Storms");
			GetString("Random");
			GetString("Random Storm");
			GetString("Web Interface");

			GetString("Settings");
			GetString("Port");
			GetString("Enable");
			GetString("Advanced");
			GetString("...");
			GetString("Error Log");
			GetString("...");
			GetString("Settings");
			GetString("Cancel");
			GetString("OK");
			GetString("...");
			GetString("Language File");
			GetString("Options");

			GetString("Reef Status");
			GetString("Test Reef Status E-mail");
			GetString("This is a test of the Reef status e-mail");
			GetString("Error Testing E-Mail");

			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("All files (*.*)|*.*");
			GetString("All files (*.*)|*.*");

			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("Days");
			GetString("Weeks");
			GetString("Months");
			GetString("Years");
			GetString("All files (*.*)|*.*");

			// ProfDevice
			GetString("Unable to connect: incorrect pin!");
			GetString("Unable to Send Data Not Connected!");
			GetString("Unable to Send Data Not Connected!");
			GetString("Unable to Get Data Not Connected!");
			GetString("Unable to Get Data Not Connected!");
			GetString("Unable to Get Data Not Connected!");
			GetString("Unable to Get Data Not Connected!");
			GetString("Unable to Get Data Not Connected!");
			GetString("Expecting Packet size of at least 4");
			GetString("Unexpected Message: Empty Reply");
			GetString("Error with code 0x");
			GetString("Unexpected Message: ACK");
			GetString("Unexpected Message: Wrong Code Expecting {0} Got {1}");
			GetString("Unknown message type");
			GetString("Expecting Packet size of at least 4");
			GetString("Unexpected Message: Empty Reply");
			GetString("Error with code 0x");
			GetString("Unexpected Message: Code {0}");
			GetString("Unknown message type");

			// ProfiLux
			GetString("ProfiLux II");
			GetString("ProfiLux Plus II");
			GetString("ProfiLux Plus II Ex");
			GetString("Unknown");
			GetString("%");
			GetString("Unable to find Sensor Value {0}");
			GetString("Unable to find Sensor Value {0}");
			GetString("Unable to find Sensor Value {0}");
			GetString("Unable to find Sensor Value {0}");
			GetString("Unable to get data points Not Connected!");
			GetString("Reading confuration from Profilux");
			GetString("Reading data points from Profilux");
			GetString("Unable to find device Value ");
			GetString("Unable to find device Value ");
			GetString("Unable to find device Value ");
			GetString("Unable to find device Value ");

			// SensorInfo
			GetString("State");
			GetString("PH");
			GetString("°F");
			GetString("°C");
			GetString("mS");
			GetString("mV");
			GetString("%");
			GetString("Air");
			GetString("CondF");
			GetString("Cond");
			GetString("Temp");
			GetString("State");
			GetString(" (Invert)");

			// DataThreadManger
			GetString("Sorry, an error occured in reef status and it has to shut down.\n");

			// DataThreadManger
			GetString("Starting operation...");
			GetString(" - {0}% complete");
			GetString("Starting operation...");

			// ProgressWindow
			GetString("Cancel");

			// ProgressWindow.cs
			GetString("ProgressWindow");

			// TreeListItems.cs
			GetString("Probes");
			GetString("Level Sensors");
			GetString("S Ports");
			GetString("L Ports");

			// Main.cs
			GetString("Reef Status");
			GetString("Alarm!!!");
			GetString("Alarm Detected!\n");
			GetString("Error Sending E-mail");
			GetString("Software Version: ");

			GetString("Model: ");
			GetString("Serial Number: ");
			GetString("Last Update: ");

			GetString("Info");
			GetString("Data Log");

			GetString("&File");
			GetString("Import Data");
			GetString("From File...");
			GetString("From Profilux");
			GetString("Export Data...");
			GetString("Exit");

			GetString("&Commands");
			GetString("Refresh");
			GetString("Log Now");
			GetString("Thunderstorm...");

			GetString("&Tools");
			GetString("Connect");
			GetString("Remote");
			GetString("Error Log");
			GetString("ProfiLuxControl II...");
			GetString("Options...");

			GetString("&Window");
			GetString("Arrange");
			GetString("Cascade");
			GetString("Tile Horizontal");
			GetString("Tile Vertical");
			GetString("Arrange Icons");

			GetString("&Help");
			GetString("About...");

			GetString("Status");
			GetString("Name");
			GetString("Device");
			GetString("Mode");
			GetString("Value");
			GetString("Info");
			GetString("Report");
			GetString("Data Points");
			GetString("Graph");
			GetString("All");
			GetString("Day");
			GetString("Week");
			GetString("Month");
			GetString("Year");
			GetString("None");
			GetString("Reef Status");
			GetString("Probes");
			GetString("Level Sensors");
			GetString("S Ports");
			GetString("L Ports");
			GetString("Not Connected");
			GetString("Connected");
			GetString("Disconnect");
			GetString("Connect");
			GetString("Auto Connect");
			GetString("Not Connected");
			GetString("Updating");
			GetString("Update Graph ");
			GetString("Unknown Error in Update Graphs Thread");
			GetString("Unknown Limit Mode ");
			GetString("Error Ariving Data");
			GetString("Unknown Acrive Mode ");
			GetString("Time");
			GetString("Text files (*.txt)|*.txt|All files (*.*)|*.*");
			GetString("Import Data");
			GetString("Unknown Error in Import Data Thread");
			GetString("Import Data");
			GetString("Unknown Error in Import Profilux Data Thread");
			GetString("Text files (*.txt)|*.txt|All files (*.*)|*.*");
			GetString("Export Data");
			GetString("Unknown Error in Export Data Thread");
			GetString("invalid pin enterd ");
			GetString("Warning");

			GetString("Error Starting ProfiLuxControl II");

			GetString(" Report");
			GetString(" Data Points");
			GetString("Updating");
			GetString("Update Graph ");
			GetString("Unknown Error in Update Graph Thread");

			GetString("Error");
			GetString("Error saving settings file!");
			GetString("Remote");
			GetString("Not Connected");
			GetString("Right");
			GetString("Enter");
			GetString("Down");
			GetString("Up");
			GetString("Left");
			GetString("Esc");
			GetString("Esc");
			GetString("Left");
			GetString("Up");
			GetString("Down");
			GetString("Enter");
			GetString("Right");
			GetString("Not Connected");
			GetString("Remote");

			GetString("Day");
			GetString("Week");
			GetString("Month");
			GetString("Year");
			GetString("All");

			GetString("Report");
			GetString("Range");
			GetString("Max");
			GetString("Min");
			GetString("Average");
			GetString("Standard Deviation");
			GetString("Cancel");
			GetString("OK");
			GetString("Duration");
			GetString("Thunderstorm");

			GetString("Cancel");
			GetString("OK");
			GetString("duration");
			GetString("Duration");
			GetString("Thunderstorm");

			GetString("Show All Sockets");
        }

		/// <summary>
		/// Rewrites default.lan so it holds its existing entries plus every string registered by
		/// MakeFile, keeping any translations already in the file.
		/// </summary>
		public static void SaveDefault()
		{
			lock (languageTable)
			{
				// load the language file
				string fileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ReefStatus\\default.lan";
				// Reads the current default file into a separate table (null asks for a new
				// dictionary), so the shared table is left alone; a missing file yields an empty
				// table.
				Dictionary<string, string> table = LoadLanguageTable(fileName, null);

				// Fills languageTable with every known string; GetString locks the same object
				// this thread already holds, so the nested lock re-enters.
				MakeFile();
				foreach (string key in languageTable.Keys)
				{
					if (!table.ContainsKey(key))
					{
						// New keys are written mapped to themselves, not to the currently loaded
						// translation: if default.lan lacks "Port", it gains Port→Port even while
						// another language file is active.
						table.Add(key, key);
					}
				}

				// XmlSerializer cannot serialize a Dictionary, so the pairs are written as a
				// collection of key/value items.
				Collection<LanguageItem> langugageItems = new Collection<LanguageItem>();
				foreach (string key in table.Keys)
				{
					langugageItems.Add(new LanguageItem(key, table[key]));
				}

				// save the language file
				using (TextWriter writer = new StreamWriter(fileName))
				{
					// Overwrites the whole file in the same format LoadLanguageTable reads back.
					XmlSerializer s = new XmlSerializer(typeof(Collection<LanguageItem>));
					s.Serialize(writer, langugageItems);
					writer.Close();
				}
			}
		}

        /// <summary>
        /// Replaces the table contents with the entries of languageFile, falling back to
        /// default.lan when the name is null, empty or names a missing file. If default.lan is
        /// missing too, the table ends up empty and GetString fills it as texts are requested.
        /// </summary>
        public static void Load(string languageFile)
        {
			lock (languageTable)
			{
				// Every load path falls back to this per-user file, the same one SaveDefault
				// writes.
				string defaultLanguageFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ReefStatus\\default.lan";

				// if no language file is specified then use the default
				if (string.IsNullOrEmpty(languageFile))
				{
					languageFile = defaultLanguageFile;
				}

				// if the specified language file doesn't exist the use the default
				if (!File.Exists(languageFile))
				{
					// A name that exists is used as given; a relative path resolves against the
					// process's current directory.
					languageFile = defaultLanguageFile;
				}

				
				// Clearing first matters because LoadLanguageTable never overwrites a key already
				// present, so old entries would otherwise hide the new file's values.
				languageTable.Clear();
				// Passing the existing table makes LoadLanguageTable fill and return this same
				// instance, so the object other threads lock on does not change.
				languageTable = LoadLanguageTable(languageFile, languageTable);
			}
        }

        /// <summary>
        /// Returns the text to display for a source string, loading the language table on first
        /// use. An unknown text is stored mapped to itself and returned unchanged:
        /// GetString("Port") with no entry stores Port→Port and returns "Port".
        /// </summary>
        public static string GetString(string text)
        {
			lock (languageTable)
			{
				// setup the language table if it is not already setup
				if (languageTable.Count == 0)
				{
					// load the language file if one is specified
					string languageFile = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\PelneRex\\Reef Status", "LanguageSettings", string.Empty) as string;
					// Registry.GetValue gives the empty default when the value is absent or null
					// when the key is missing, and the as cast gives null for a non-string value;
					// Load maps all of these to default.lan. If the load yields nothing, the text
					// added below makes Count non-zero, so the load is not retried on later calls.
					Load(languageFile);
				}

				// get the translated string
				if (languageTable.ContainsKey(text))
				{
					return languageTable[text];
				}
				else
				{
					// if the string is not listed
					// then add it to the default table with the same value
					languageTable.Add(text, text);
					return text;
				}
			}
        }

		/// <summary>
		/// Adds the entries of an XML language file to table, creating a new dictionary when table
		/// is null, and returns that table. Keys already present win over the file, and when the
		/// file repeats a key only its first occurrence is used. A missing file leaves the table
		/// unchanged, while a malformed one makes Deserialize throw to the caller.
		/// </summary>
		private static Dictionary<string, string> LoadLanguageTable(string fileName, Dictionary<string, string> table)
		{
			if (table == null)
			{
				table = new Dictionary<string, string>();
			}
			
			// Starts empty so the copy loop below adds nothing when the file does not exist.
			Collection<LanguageItem> items = new Collection<LanguageItem>();

			// if the file exists the try to parse it
			if (File.Exists(fileName))
			{
				// parse the file
				using (TextReader reader = new StreamReader(fileName))
				{
					XmlSerializer s = new XmlSerializer(typeof(Collection<LanguageItem>));
					// The root element must be the one XmlSerializer produces for
					// Collection<LanguageItem>, as SaveDefault writes it; any other root makes
					// Deserialize throw.
					items = (Collection<LanguageItem>)s.Deserialize(reader);
					reader.Close();
				}
			} // if the file dosen't exist the use an empty table

			// copy the items into the language table
			foreach (LanguageItem item in items)
			{
				if (!table.ContainsKey(item.Key))
				{
					table.Add(item.Key, item.Value);
				}
			}

			return table;
		}
	}
}
