/*
 * What both database kinds share, written on top of the few reads and writes each one supplies:
 * logging the current values, adding the records read from the controller, and the text export
 * and import.
 *
 * Text file format (tab separated): a header "Date\tTime" followed by one column per type name,
 * then one row per logged time, in time order: the date as yyyy-MM-dd, the time as HH:mm:ss with
 * any fraction of a second after a '.', then each type's value (invariant culture, round-trip
 * format) or an empty field where that type has no value at that time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    public abstract class DataAccess
    {
        private const string DateFormat = "yyyy-MM-dd";
        private const string TimeFormat = "HH:mm:ss.FFFFFFF";

        public abstract Dictionary<int, string> GetTypes();

        public abstract void InsertItem(double value, DateTime time, string type);

        /// <summary>
        /// Every distinct time that has a logged value, in any order.
        /// </summary>
        protected abstract IEnumerable<DateTime> GetTimes();

        /// <summary>
        /// The values logged at the given time, keyed by type index.
        /// </summary>
        protected abstract Dictionary<int, double> GetDataPoints(DateTime time);

        protected abstract int GetNumberOfDataEntries();

        /// <summary>
        /// The sample standard deviation; 0 when there are fewer than two values.
        /// </summary>
        public static double CalculateStdDev(IEnumerable<double> values)
        {
            List<double> list = values.ToList();
            if (list.Count < 2)
            {
                return 0;
            }

            double average = list.Average();
            double sum = list.Sum(value => (value - average) * (value - average));
            return Math.Sqrt(sum / (list.Count - 1));
        }

        /// <summary>
        /// Stores every sensor and socket value under its item's name at the given time.
        /// </summary>
        public void AddLog(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now)
        {
            foreach (SensorValue value in data)
            {
                InsertItem(value.DoubleValue, now, value.Sensor.Name);
            }

            foreach (DeviceValue value in sockets)
            {
                InsertItem(value.DoubleValue, now, value.Device.Name);
            }
        }

        /// <summary>
        /// Stores the records read from the controller, stopping when the user aborts.
        /// </summary>
        public void AddLog(Collection<ItemDataRow> rows, IProgressCallback callback)
        {
            callback.SetText(Language.GetString("Adding Records to database"));
            callback.SetRange(0, rows.Count);
            for (int i = 0; i < rows.Count && !callback.IsAborting; i++)
            {
                foreach (ItemValue value in rows[i].Values)
                {
                    InsertItem(value.DoubleValue, rows[i].Time, value.Item.Name);
                }

                callback.StepTo(i + 1);
            }
        }

        /// <exception cref="DataAccessException">The file could not be written or the database read.</exception>
        public void Export(string fileName, IProgressCallback callback)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(fileName))
                {
                    callback.Begin(0, GetNumberOfDataEntries());
                    callback.SetText(Language.GetString("Writing Header"));
                    Dictionary<int, string> types = GetTypes();
                    List<int> columns = types.Keys.ToList();
                    writer.Write(Language.GetString("Date\tTime"));
                    foreach (int type in columns)
                    {
                        writer.Write("\t" + types[type]);
                    }

                    writer.WriteLine();

                    foreach (DateTime time in GetTimes().OrderBy(time => time).ToList())
                    {
                        if (callback.IsAborting)
                        {
                            break;
                        }

                        callback.SetText(string.Format(CultureInfo.CurrentCulture, Language.GetString("Processing {0}"), time));
                        Dictionary<int, double> values = GetDataPoints(time);
                        writer.Write(time.ToString(DateFormat, CultureInfo.InvariantCulture) + "\t" + time.ToString(TimeFormat, CultureInfo.InvariantCulture));
                        foreach (int type in columns)
                        {
                            double value;
                            writer.Write("\t" + (values.TryGetValue(type, out value) ? value.ToString("R", CultureInfo.InvariantCulture) : string.Empty));
                        }

                        writer.WriteLine();
                        callback.Increment(values.Count);
                    }
                }
            }
            catch (IOException ex)
            {
                throw new DataAccessException(Language.GetString("Unable to Export Data to file error writing file"), ex);
            }
            catch (DataAccessException ex)
            {
                throw new DataAccessException(Language.GetString("Unable to Export Data to file error in reading database"), ex);
            }
            catch (DbException ex)
            {
                throw new DataAccessException(Language.GetString("Unable to Export Data to file error in reading database"), ex);
            }
        }

        /// <summary>
        /// Reads a file written by Export, inserting each value under its column's type name,
        /// stopping when the user aborts.
        /// </summary>
        /// <exception cref="DataAccessException">The file could not be read, or a row has a bad date or the wrong number of fields.</exception>
        public void Import(string fileName, IProgressCallback callback)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(fileName);
            }
            catch (IOException ex)
            {
                throw new DataAccessException(Language.GetString("Unable to Import Data from file error reading file"), ex);
            }

            if (lines.Length == 0)
            {
                return;
            }

            string[] types = lines[0].Split('\t');
            callback.Begin(0, lines.Length - 1);
            for (int i = 1; i < lines.Length && !callback.IsAborting; i++)
            {
                string[] fields = lines[i].Split('\t');
                if (fields.Length != types.Length)
                {
                    throw new DataAccessException(Language.GetString("Data Point Count Error"));
                }

                DateTime time;
                if (!DateTime.TryParseExact(fields[0] + " " + fields[1], DateFormat + " " + TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                {
                    throw new DataAccessException(Language.GetString("Invaid Date"));
                }

                callback.SetText(string.Format(CultureInfo.CurrentCulture, Language.GetString("Processing {0}"), time));
                for (int column = 2; column < fields.Length; column++)
                {
                    if (fields[column].Length != 0)
                    {
                        try
                        {
                            InsertItem(double.Parse(fields[column], CultureInfo.InvariantCulture), time, types[column]);
                        }
                        catch (FormatException ex)
                        {
                            throw new DataAccessException(Language.GetString("Error Formating the data"), ex);
                        }
                    }
                }

                callback.StepTo(i);
            }
        }
    }
}
