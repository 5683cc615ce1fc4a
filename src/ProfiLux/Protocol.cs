/*
 * Reads and caches controller state through BasicProtocol's GetData, GetDataText,
 * GetDataShortArray and SendData calls, each addressed by a Code value plus an offset. Device
 * info, the probe and level sensor lists, the switch socket lists and their last values are kept
 * in private caches. Each Get method refills its cache only when asked for an update or when the
 * cache is empty, and otherwise answers from it. Value lookups first fetch the matching info list,
 * so the lists are read before any values. The Set methods fill the caches from outside, after
 * which calls without update flags never touch the device.
 */
namespace PelneRex.ReefStatus.ProfiLux
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using PelneRex.ReefStatus.Communication;

    public class Protocol : BasicProtocol
    {
        private const int MaxProbes = 8;
        private const int MaxLevelSenosrs = 2;
        private const int MaxLevelSenosrsEx = 3;
        /// <summary>
        /// Socket types and states come from two separate code ranges: the first 16 ports from the
        /// part-one codes and the next 8 from the part-two codes, 24 in all.
        /// </summary>
        private const int MaxSPortsFirstPart = 16;
        private const int MaxSPortsSecondPart = 8;
        private const int MaxSPortsTotal = 24;
        private const int MaxLPorts = 8;
        /// <summary>
        /// Number of consecutive codes per dosing pump parameter block; the parameters for port n
        /// start 3 * (n - 1) codes past the first parameter code.
        /// </summary>
        private const int DOSINGPUMPPARABLOCKSIZE = 3;

        /// <summary>
        /// Cached device info; null until the first GetInfo or SetInfo call, and reused by
        /// GetLevelSensorInfo to pick the sensor count.
        /// </summary>
        private Info info;
        /// <summary>
        /// Caches of sensor and port descriptions; each collection is also the lock object that
        /// guards it, and the Get...Info methods hand out copies rather than these instances.
        /// </summary>
        private Collection<ProbeSensor> probes = new Collection<ProbeSensor>();
        private Collection<SPort> sPort = new Collection<SPort>();
        private Collection<LPort> lPort = new Collection<LPort>();
        private Collection<LevelSensor> levelSensors = new Collection<LevelSensor>();
        /// <summary>
        /// Last read values keyed by sensor or device name; each dictionary is its own lock, and an
        /// entry is replaced only on an update request or when it is missing.
        /// </summary>
        private Dictionary<string, SensorValue> probeValues = new Dictionary<string, SensorValue>();
        private Dictionary<string, SensorValue> levelValues = new Dictionary<string, SensorValue>();
        private Dictionary<string, DeviceValue> sPortValues = new Dictionary<string, DeviceValue>();
        private Dictionary<string, DeviceValue> lPortValues = new Dictionary<string, DeviceValue>();
        /// <summary>
        /// The four view lines, stored by the line number the controller sends as the first
        /// character of each line; a slot keeps its text between calls until that line number
        /// arrives again.
        /// </summary>
        private string[] viewTextLines = new string[4];
        private object viewTextLock = new object();

        public Protocol()
        {
        }

        public Protocol(IConnection connection, int address, int pin, ILogger logger)
            : base(connection, address, pin, logger)
        {
        }

        /// <summary>
        /// Rebuilds the info from the device when none is cached or fullUpdate is set; otherwise
        /// updateState refreshes only the alarm state and update time, and with neither flag no
        /// request is sent and the cached object is returned.
        /// </summary>
        public Info GetInfo(bool fullUpdate, bool updateState, ILogger logger)
        {
            if (this.info == null || fullUpdate)
            {
                int version = this.GetData(Code.SOFTWAREVERSION, logger);
                ProductId productId = (ProductId)this.GetData(Code.PRODUCTID, logger);
                int serial = this.GetData(Code.SERIALNUMBER, logger);
                CurrentState state = (CurrentState)this.GetData(Code.ISALARM, logger);
                DateTime softwareDate = ConvertToDate(this.GetData(Code.SOFTWAREDATE, logger));
                int address = this.GetData(Code.ADDRESS, logger);
                Collection<ExpansionCard> expansionModules = new Collection<ExpansionCard>();
                // Three expansion card slots, each read as type, version and valve type, one code
                // per slot in each of the three ranges.
                for (int card = 0; card < 3; card++)
                {
                    expansionModules.Add(new ExpansionCard(this.GetData(Code.EXPANSIONCARDTYPE + card, logger), this.GetData(Code.EXPANSIONCARDVERSION + card, logger), this.GetData(Code.EXPANSIONVALVETYPE + card, logger)));
                }

                Collection<Reminder> reminders = new Collection<Reminder>();
                // Four reminders, each using a block of 12 codes: reminder i reads its day count
                // at REMINDERFIRST + 12 * i and its text starting at REMINDERTEXT + 12 * i.
                for (int i = 0; i < 4; i++)
                {
                    // The due date arrives as a count of days after the start of 2000; a count of
                    // 31 lands on the first of February of that year.
                    DateTime date = new DateTime(2000, 1, 1);
                    int daysFrom2000 = this.GetData(Code.REMINDERFIRST + (i * 12), logger);
                    date = date.AddDays(daysFrom2000);
                    // The reminder text arrives in eight consecutive text codes, which are joined
                    // in order.
                    string text = this.GetDataText(Code.REMINDERTEXT + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 1 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 2 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 3 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 4 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 5 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 6 + (i * 12), logger);
                    text += this.GetDataText(Code.REMINDERTEXT + 7 + (i * 12), logger);
                    // The mail-sent flag is kept across a rebuild only when the same reminder slot
                    // still has the same due date; a changed date starts the flag again as false.
                    bool sentMail = false;
                    if (this.info != null && info.Reminders.Count > i && info.Reminders[i].Next == date)
                    {
                        sentMail = this.info.Reminders[i].SentMail;
                    }

                    // A day count of 0xFFFF marks the reminder as not enabled; its date is still
                    // computed from that count.
                    reminders.Add(new Reminder(date, text, daysFrom2000 != 0xFFFF, sentMail));
                }

                this.info = new Info(version, softwareDate, productId, serial, state, address, DateTime.Now, expansionModules, reminders);
            }
            else if (updateState)
            {
                // State-only refresh: one request for the alarm state, then the timestamp and its
                // string form are set together.
                this.info.Alarm = (CurrentState)this.GetData(Code.ISALARM, logger);
                this.info.LastUpdate = DateTime.Now;
                this.info.LastUpdateString = info.LastUpdate.ToString();
            }

            return this.info;
        }

        /// <summary>
        /// Lists the configured probes and skips slots whose type is None or Free. Each probe slot
        /// spans 20 codes, so slot 3's type is read at SENSORTYPE + 60. Probes are numbered per
        /// type in slot order: two probes of the same type in slots 0 and 2 become numbers 1 and 2
        /// of that type.
        /// </summary>
        public Collection<ProbeSensor> GetProbeInfo(bool fullUpdate, ILogger logger)
        {
            lock (this.probes)
            {
                if (fullUpdate || this.probes.Count == 0)
                {
                    this.probes.Clear();
                    // Per-type counters, indexed by the numeric SensorType value, which must be
                    // below 10.
                    int[] counts = new int[10];
                    for (int index = 0; index < MaxProbes; index++)
                    {
                        SensorType type = (SensorType)this.GetData(Code.SENSORTYPE + (index * 20), logger);
                        if (type == SensorType.None || type == SensorType.Free)
                        {
                            continue;
                        }

                        counts[(int)type] += 1;
                        int number = counts[(int)type];
                        int calibrationOffset = this.GetData(Code.SENSORCALIBRATIONOFFSET + (index * 20), logger);
                        int groupType = this.GetData(Code.SENSORGROUPTYPE + (index * 20), logger);
                        int samplerType = this.GetData(Code.SENSORSAMPLERTYPE + (index * 20), logger);
                        int samplerSourceType = this.GetData(Code.SENSORSAMPLERSOURCETYPE + (index * 20), logger);

                        ProbeSensor probe = new ProbeSensor(type, number, index, calibrationOffset, groupType, samplerType, samplerSourceType);
                        probe.AlarmEnable = this.GetData(Code.SENSORALARMENABLE + (index * 20), logger) != 0;
                        probe.NominalValue = (double)probe.ConvertValue(this.GetData(Code.SENSORNOMINALVALUE + (index * 20), logger));
                        probe.AlarmDeviation = (double)probe.ConvertValue(this.GetData(Code.SENSORALARMDEVIATION + (index * 20), logger));
                        this.probes.Add(probe);
                    }
                }

                // A new collection is returned so callers can enumerate it outside the lock while
                // another call clears and refills the cache.
                Collection<ProbeSensor> probesCopy = new Collection<ProbeSensor>();
                foreach (ProbeSensor probe in this.probes)
                {
                    probesCopy.Add(probe);
                }

                return probesCopy;
            }
        }

        /// <summary>
        /// Level sensors are not queried for their configuration. Two are assumed, or three when
        /// the device info reports the extended product id. Sensor k gets number k and 7 + k as its
        /// second argument.
        /// </summary>
        public Collection<LevelSensor> GetLevelSensorInfo(bool fullUpdate, ILogger logger)
        {
            lock (this.levelSensors)
            {
                if (fullUpdate || this.levelSensors.Count == 0)
                {
                    this.levelSensors.Clear();
                    int max = MaxLevelSenosrs;

                    // Uses the cached info when present; with nothing cached this performs a full
                    // info read from the device.
                    Info i = this.GetInfo(false, false, logger);
                    if (i.ProductId == ProductId.ProfiLuxPlusIIEx)
                    {
                        max = MaxLevelSenosrsEx;
                    }

                    for (int index = 0; index < max; index++)
                    {
                        this.levelSensors.Add(new LevelSensor(1 + index, 8 + index));
                    }
                }

                Collection<LevelSensor> sensorsCopy = new Collection<LevelSensor>();
                foreach (LevelSensor sensor in this.levelSensors)
                {
                    sensorsCopy.Add(sensor);
                }

                return sensorsCopy;
            }
        }

        /// <summary>
        /// Refreshes the probe list only when updateInfo is set, then gathers one value per probe.
        /// The device is read only for probes with no cached value, or for all probes when
        /// updateValue is set.
        /// </summary>
        public Collection<SensorValue> GetProbes(bool updateInfo, bool updateValue,  ILogger logger)
        {
            Collection<ProbeSensor> sensors = this.GetProbeInfo(updateInfo, logger);
            Collection<SensorValue> values = new Collection<SensorValue>();
            foreach (ProbeSensor sensor in sensors)
            {
                values.Add(this.GetProbeValue(sensor, updateValue, logger));
            }

            return values;
        }

        /// <summary>
        /// Same pattern as GetProbes, over the level sensor list and level values.
        /// </summary>
        public Collection<SensorValue> GetLevelSensors(bool updateInfo, bool updateValue, ILogger logger)
        {
            Collection<LevelSensor> sensors = this.GetLevelSensorInfo(updateInfo, logger);
            Collection<SensorValue> values = new Collection<SensorValue>();
            foreach (LevelSensor sensor in sensors)
            {
                values.Add(this.GetLevelSensorValue(sensor, updateValue, logger));
            }

            return values;
        }

        /// <summary>
        /// Finds the probe by name in the cached list, which is read from the device only if empty,
        /// and throws ProtocolException when no probe has that name.
        /// </summary>
        public SensorValue GetProbeValue(string sensorId, bool fullUpdate, ILogger logger)
        {
            Collection<ProbeSensor> sensors = this.GetProbeInfo(false, logger);
            foreach (ProbeSensor sensor in sensors)
            {
                if (sensor.Name == sensorId)
                {
                    return this.GetProbeValue(sensor, fullUpdate, logger);
                }
            }

            throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to find Sensor Value {0}"), sensorId));
        }

        /// <summary>
        /// Name lookup over the cached level sensor list; throws ProtocolException when no sensor
        /// matches.
        /// </summary>
        public SensorValue GetLevelSensorValue(string sensorId, bool fullUpdate, ILogger logger)
        {
            Collection<LevelSensor> sensors = this.GetLevelSensorInfo(false, logger);
            foreach (LevelSensor sensor in sensors)
            {
                if (sensor.Name == sensorId)
                {
                    return this.GetLevelSensorValue(sensor, fullUpdate, logger);
                }
            }

            throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to find Sensor Value {0}"), sensorId));
        }

        /// <summary>
        /// Each probe's measurement sits at MEASUREMENT_TOTAL + 4 * index, so slot 2 is read at
        /// offset 8. The new value replaces any cached one under the sensor name.
        /// </summary>
        public SensorValue GetProbeValue(SensorInfo sensor, bool fullUpdate, ILogger logger)
        {
            lock (this.probeValues)
            {
                if (fullUpdate || !this.probeValues.ContainsKey(sensor.Name))
                {
                    SensorValue value = new SensorValue(this.GetData(Code.MEASUREMENT_TOTAL + (sensor.Index * 4), logger), sensor);
                    if (this.probeValues.ContainsKey(sensor.Name))
                    {
                        this.probeValues[sensor.Name] = value;
                    }
                    else
                    {
                        this.probeValues.Add(sensor.Name, value);
                    }
                }

                if (this.probeValues.ContainsKey(sensor.Name))
                {
                    return this.probeValues[sensor.Name];
                }
                else
                {
                    throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to find Sensor Value {0}"), sensor.Name));
                }
            }
        }

        /// <summary>
        /// Sensor number 1 reads LEVEL0STATE, 2 reads LEVEL1STATE, and every other number reads
        /// LEVEL2STATE. The result is then cached by sensor name, as the probe values are.
        /// </summary>
        public SensorValue GetLevelSensorValue(SensorInfo sensor, bool fullUpdate, ILogger logger)
        {
            lock (this.levelValues)
            {
                if (fullUpdate || !this.levelValues.ContainsKey(sensor.Name))
                {
                    SensorValue value;
                    if (sensor.SensorNumber == 1)
                    {
                        value = new SensorValue(this.GetData(Code.LEVEL0STATE, logger), sensor);
                    }
                    else if (sensor.SensorNumber == 2)
                    {
                        value = new SensorValue(this.GetData(Code.LEVEL1STATE, logger), sensor);
                    }
                    else
                    {
                        value = new SensorValue(this.GetData(Code.LEVEL2STATE, logger), sensor);
                    }

                    if (this.levelValues.ContainsKey(sensor.Name))
                    {
                        this.levelValues[sensor.Name] = value;
                    }
                    else
                    {
                        this.levelValues.Add(sensor.Name, value);
                    }
                }

                if (this.levelValues.ContainsKey(sensor.Name))
                {
                    return this.levelValues[sensor.Name];
                }
                else
                {
                    throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to find Sensor Value {0}"), sensor.Name));
                }
            }
        }

        /// <summary>
        /// Downloads the logged measurement records, one value per logged source in each record,
        /// and time-stamps them from the last sample time. It throws when not connected, and
        /// callback must not be null. When the callback reports an abort, it stops and returns the
        /// rows read so far.
        /// </summary>
        public Collection<ItemDataRow> GetDataPoints(ILogger logger, IProgressCallback callback)
        {
            if (!this.IsConnected)
            {
                throw new ProtocolException(Language.GetString("Unable to get data points Not Connected!"));
            }

            Collection<ItemDataRow> rows = new Collection<ItemDataRow>();
            callback.SetText(Language.GetString("Reading confuration from Profilux"));

            int mask = this.GetData(Code.MEASUREMENT_SAMPLESOURCEMASK, logger);
            int numberOfSources = 0;
            int index = 0;
            Collection<ProbeSensor> probes = this.GetProbeInfo(false, logger);
            Collection<ProbeSensor> probesWithData = new Collection<ProbeSensor>();
            // Each set bit in the source mask counts one logged source and takes the next probe of
            // the probe list, in list order, as the owner of that column. A mask of 0 gives no
            // sources, so an empty collection is returned.
            for (; mask != 0; mask >>= 0x1)
            {
                if ((mask & 0x1) == 0x1)
                {
                    numberOfSources += mask & 0x1;
                    probesWithData.Add(probes[index]);
                    index++;
                }
            }

            if (numberOfSources == 0)
            {
                return rows;
            }

            // The last sample time is minutes after midnight, so 605 gives 10:05; the date part is
            // a day count from the start of 2000.
            int lastSampleTime = this.GetData(Code.MEASUREMENT_LASTSAMPLETIME, logger);
            int lastSampleHour = lastSampleTime / 60;
            int lastSampleMinutes = lastSampleTime % 60;

            DateTime reference = new DateTime(2000, 1, 1);
            DateTime lastSampleDate = reference.AddDays(this.GetData(Code.MEASUREMENT_LASTSAMPLEDATE, logger));
            DateTime lastSampleDateTime = new DateTime(lastSampleDate.Year, lastSampleDate.Month, lastSampleDate.Day, lastSampleHour, lastSampleMinutes, 0);
            // Get new data count
            int newDataCount = this.GetData(Code.MEASUREMENT_NEWDATACOUNT, logger);
            // The new-data count counts single values, so dividing by the source count gives whole
            // records: 30 values from 3 sources make 10 records.
            int samples = newDataCount / numberOfSources;

            int samplePeriod = this.GetData(Code.MEASUREMENT_SAMPLEPERIOD, logger);
            // With 10 records and a 15-minute period, the first row is stamped 150 minutes before
            // the last sample time, and each following row 15 minutes after the previous one.
            DateTime startTime = lastSampleDateTime.AddMinutes(-(samples * samplePeriod));
            DateTime next = startTime;
            callback.SetText(Language.GetString("Reading data points from Profilux"));
            callback.SetRange(0, samples);
            for (int i = 0; i < samples; i++)
            {
                if (callback.IsAborting)
                {
                    break;
                }

                callback.StepTo(i);
                Collection<ItemValue> items = new Collection<ItemValue>();
                // The values of each record are paired with probesWithData by position.
                short[] result = this.GetDataShortArray(Code.MEASUREMENT_GETDATARECORD, logger);
                int count = 0;
                foreach (short value in result)
                {
                    items.Add(new SensorValue(value, probesWithData[count]));
                    count++;
                }

                // Sent with the value 0 after every record, so each pass of the loop advances the
                // data pointer exactly once.
                this.SendData(Code.MEASUREMENT_INCREADDATAPOINTER, 0, logger);
                rows.Add(new ItemDataRow(next, items));
                next = next.AddMinutes(samplePeriod);
            }

            return rows;
        }

        /// <summary>
        /// Builds S1 to S24. Ports 0 to 15 read SPORTTYPEPART1 + port, and the next eight read
        /// SPORTTYPEPART2 + port. The running index carries on across both loops, so the second
        /// range becomes S17 to S24. The probe list is fetched first and passed to each port.
        /// </summary>
        public Collection<SPort> GetSPortInfo(bool fullUpdate, ILogger logger)
        {
            lock (this.sPort)
            {
                if (fullUpdate || this.sPort.Count == 0)
                {
                    // Get probe info
                    Collection<ProbeSensor> probes = this.GetProbeInfo(false, logger);

                    this.sPort.Clear();
                    int index = 0;
                    for (int port = 0; port < MaxSPortsFirstPart; port++)
                    {
                        this.sPort.Add(new SPort("S" + (index + 1), this.GetData(Code.SPORTTYPEPART1 + port, logger), probes, index));
                        index++;
                    }

                    for (int port = 0; port < MaxSPortsSecondPart; port++)
                    {
                        this.sPort.Add(new SPort("S" + (index + 1), this.GetData(Code.SPORTTYPEPART2 + port, logger), probes, index));
                        index++;
                    }
                }

                Collection<SPort> copy = new Collection<SPort>();
                foreach (SPort port in this.sPort)
                {
                    copy.Add(port);
                }

                return copy;
            }
        }

        /// <summary>
        /// Builds L1 to L8; the type codes of consecutive L ports are three apart, so L4 reads
        /// LPORTTYPE + 9.
        /// </summary>
        public Collection<LPort> GetLPortInfo(bool fullUpdate, ILogger logger)
        {
            lock (this.lPort)
            {
                if (fullUpdate || this.lPort.Count == 0)
                {
                    // Get probe info
                    Collection<ProbeSensor> probes = this.GetProbeInfo(false, logger);

                    this.lPort.Clear();
                    for (int port = 0; port < MaxLPorts; port++)
                    {
                        this.lPort.Add(new LPort("L" + (port + 1), this.GetData(Code.LPORTTYPE + (port * 3), logger), probes, port));
                    }
                }

                Collection<LPort> copy = new Collection<LPort>();
                foreach (LPort port in this.lPort)
                {
                    copy.Add(port);
                }

                return copy;
            }
        }

        /// <summary>
        /// Refreshes the S port list only when updateInfo is set, then gathers one value per port,
        /// read from the device when missing or when updateValue is set.
        /// </summary>
        public Collection<DeviceValue> GetSPorts(bool updateInfo, bool updateValue, ILogger logger)
        {
            Collection<SPort> ports = this.GetSPortInfo(updateInfo, logger);
            Collection<DeviceValue> values = new Collection<DeviceValue>();
            foreach (SPort port in ports)
            {
                values.Add(this.GetSPortValue(port, updateValue, logger));
            }

            return values;
        }

        public Collection<DeviceValue> GetLPorts(bool updateInfo, bool updateValue, ILogger logger)
        {
            Collection<LPort> ports = this.GetLPortInfo(updateInfo, logger);
            Collection<DeviceValue> values = new Collection<DeviceValue>();
            foreach (LPort port in ports)
            {
                values.Add(this.GetLPortValue(port, updateValue, logger));
            }

            return values;
        }

        /// <summary>
        /// Name lookup over the cached L port list; throws ProtocolException when no port has that
        /// name.
        /// </summary>
        public DeviceValue GetLPortValue(string deviceId, bool updateValue, ILogger logger)
        {
            Collection<LPort> ports = this.GetLPortInfo(false, logger);
            foreach (LPort port in ports)
            {
                if (port.Name == deviceId)
                {
                    return this.GetLPortValue(port, updateValue, logger);
                }
            }

            throw new ProtocolException(Language.GetString("Unable to find device Value ") + deviceId);
        }

        /// <summary>
        /// Name lookup over the cached S port list; throws ProtocolException when no port has that
        /// name.
        /// </summary>
        public DeviceValue GetSPortValue(string deviceId, bool updateValue, ILogger logger)
        {
            Collection<SPort> ports = this.GetSPortInfo(false, logger);
            foreach (SPort port in ports)
            {
                if (port.Name == deviceId)
                {
                    return this.GetSPortValue(port, updateValue, logger);
                }
            }

            throw new ProtocolException(Language.GetString("Unable to find device Value ") + deviceId);
        }

        /// <summary>
        /// An L port's state is read at LPORTBASESTATE + PortNumber and cached by device name.
        /// </summary>
        public DeviceValue GetLPortValue(DeviceInfo device, bool updateValue, ILogger logger)
        {
            lock (this.lPortValues)
            {
                if (updateValue || !this.lPortValues.ContainsKey(device.Name))
                {
                    DeviceValue value = new DeviceValue(this.GetData(Code.LPORTBASESTATE + device.PortNumber, logger), device);
                    if (this.lPortValues.ContainsKey(device.Name))
                    {
                        this.lPortValues[device.Name] = value;
                    }
                    else
                    {
                        this.lPortValues.Add(device.Name, value);
                    }
                }

                if (this.lPortValues.ContainsKey(device.Name))
                {
                    return this.lPortValues[device.Name];
                }
                else
                {
                    throw new ProtocolException(Language.GetString("Unable to find device Value ") + device.Name);
                }
            }
        }

        /// <summary>
        /// Dosing pump ports report the product of their first and third parameters instead of a
        /// state, read from the block for the port's Port value. Port 2, for example, reads
        /// parameters 3 codes past the first block. Other ports read a state from the first range
        /// when PortNumber is below 16 and from the second range otherwise, so PortNumber 18 reads
        /// SPORTBASESTATE2 + 2.
        /// </summary>
        public DeviceValue GetSPortValue(DeviceInfo device, bool updateValue, ILogger logger)
        {
            lock (this.sPortValues)
            {
                if (updateValue || !this.sPortValues.ContainsKey(device.Name))
                {
                    int value;
                    if (device.Mode == DeviceMode.DosingPump)
                    {
                        int parameter1 = this.GetData(Code.SPORTDOSING320PARA1 + (DOSINGPUMPPARABLOCKSIZE * (device.Port - 1)), logger);
                        int parameter3 = this.GetData(Code.SPORTDOSING320PARA3 + (DOSINGPUMPPARABLOCKSIZE * (device.Port - 1)), logger);
                        value = parameter1 * parameter3;
                    }
                    else if (device.PortNumber < MaxSPortsFirstPart)
                    {
                        value = this.GetData(Code.SPORTBASESTATE1 + device.PortNumber, logger);
                    }
                    else
                    {
                        value = this.GetData(Code.SPORTBASESTATE2 + (device.PortNumber - MaxSPortsFirstPart), logger);
                    }

                    DeviceValue port = new DeviceValue(value, device);
                    if (this.sPortValues.ContainsKey(device.Name))
                    {
                        this.sPortValues[device.Name] = port;
                    }
                    else
                    {
                        this.sPortValues.Add(device.Name, port);
                    }
                }

                if (this.sPortValues.ContainsKey(device.Name))
                {
                    return this.sPortValues[device.Name];
                }
                else
                {
                    throw new ProtocolException(Language.GetString("Unable to find device Value ") + device.Name);
                }
            }
        }

        /// <summary>
        /// Reads the two display lines, translates the controller's characters in each, and joins
        /// them with a newline.
        /// </summary>
        public string GetDisplayText(ILogger logger)
        {
            string textLine1 = this.GetDataText(Code.GETDISPLAYLINE1, logger);
            string text = TranslateDispayText(textLine1);

            string textLine2 = this.GetDataText(Code.GETDISPLAYLINE2, logger);
            text += "\n" + TranslateDispayText(textLine2);
            return text;
        }

        /// <summary>
        /// View text arrives one line per request, with its line number as the first character. The
        /// lock keeps concurrent callers from splitting that sequence or the shared line array.
        /// </summary>
        public string GetViewText(ILogger logger)
        {
            lock (this.viewTextLock)
            {
                string text = string.Empty;

                while (true)
                {
                    string viewTextLine = this.GetDataText(Code.PROFILUXVIEW, logger);

                    // Discard lines until the first line of the view arrives.
                    if (viewTextLine[0] == 0)
                    {
                        // The first character is both the test and the slot, so this always stores
                        // into slot 0; the rest of the string is the line text.
                        this.viewTextLines[viewTextLine[0]] = TranslateDispayText(viewTextLine.Substring(1));
                        break;
                    }
                    else
                    {
                        Trace.WriteLine("Discarding View Text " + viewTextLine);
                    }
                }

                // Three more requests fill the slots at whatever line number each reply reports. A
                // reported number above 3, or an empty reply, throws. A slot that is not reported
                // keeps its text from an earlier call.
                for (int index = 0; index < 3; index++)
                {
                    string viewTextLine = this.GetDataText(Code.PROFILUXVIEW, logger);
                    this.viewTextLines[viewTextLine[0]] = TranslateDispayText(viewTextLine.Substring(1));
                }

                // Every line, including the last, is followed by a newline.
                foreach (string line in this.viewTextLines)
                {
                    text = text + line + "\n";
                }

                return text;
            }
        }

        /// <summary>
        /// The key is sent as its numeric enum value.
        /// </summary>
        public void KeyCommand(FaceplateKey faceplateKey, ILogger logger)
        {
            this.SendData(Code.SENDKEY, (int)faceplateKey, logger);
        }

        /// <summary>
        /// The duration is passed to the device as given; no range check is made here.
        /// </summary>
        public void Thunderstorm(int duration, ILogger logger)
        {
            this.SendData(Code.THUNDERSTORM_MANUSTART, duration, logger);
        }

        /// <summary>
        /// Clears both level alarms by writing 0 to each state code, first one and then two.
        /// </summary>
        public void ClearLevelAlarms(ILogger logger)
        {
            this.SendData(Code.LEVEL_ACTSTATE1, 0, logger);
            this.SendData(Code.LEVEL_ACTSTATE2, 0, logger);
        }

        /// <summary>
        /// Replaces both port caches with the given values, so later port calls without update
        /// flags answer from them. Any device that is not an SPort is cast to LPort, and two values
        /// with the same device name make Dictionary.Add throw.
        /// </summary>
        public void SetDeviceValue(Collection<DeviceValue> deviceValues)
        {
            this.sPort.Clear();
            this.sPortValues.Clear();
            this.lPort.Clear();
            this.lPortValues.Clear();
            foreach (DeviceValue deviceValue in deviceValues)
            {
                if (deviceValue.Device is SPort)
                {
                    this.sPort.Add((SPort)deviceValue.Device);
                    this.sPortValues.Add(deviceValue.Device.Name, deviceValue);
                }
                else
                {
                    this.lPort.Add((LPort)deviceValue.Device);
                    this.lPortValues.Add(deviceValue.Device.Name, deviceValue);
                }
            }
        }

        /// <summary>
        /// Replaces both sensor caches with the given values. Any sensor that is not a ProbeSensor
        /// is cast to LevelSensor, and duplicate sensor names make Dictionary.Add throw.
        /// </summary>
        public void SetSensorValues(Collection<SensorValue> sensorValues)
        {
            this.probes.Clear();
            this.probeValues.Clear();
            this.levelSensors.Clear();
            this.levelValues.Clear();
            foreach (SensorValue sensorValue in sensorValues)
            {
                if (sensorValue.Sensor is ProbeSensor)
                {
                    this.probes.Add((ProbeSensor)sensorValue.Sensor);
                    this.probeValues.Add(sensorValue.Sensor.Name, sensorValue);
                }
                else
                {
                    this.levelSensors.Add((LevelSensor)sensorValue.Sensor);
                    this.levelValues.Add(sensorValue.Sensor.Name, sensorValue);
                }
            }
        }

        /// <summary>
        /// GetInfo returns this object unchanged until a full update or a state refresh.
        /// </summary>
        public void SetInfo(Info newInfo)
        {
            this.info = newInfo;
        }

        /// <summary>
        /// Keeps letters, digits, punctuation, symbols and white space as they are, and maps the
        /// other characters. 0 and 128 become 'O', 1 and 129 become 'N', 135 becomes a down arrow
        /// and 130 a box corner. Any other, such as character 7, is written as its code in braces,
        /// "{7}".
        /// </summary>
        private static string TranslateDispayText(string text)
        {
            string translated = string.Empty;
            foreach (char chr in text)
            {
                if (char.IsPunctuation(chr) || char.IsLetterOrDigit(chr) || char.IsWhiteSpace(chr) || char.IsSymbol(chr))
                {
                    translated = translated + chr;
                }
                else
                {
                    if (chr == 128 || chr == 0)
                    {
                        translated = translated + 'O';
                    }
                    else if (chr == 129 || chr == 1)
                    {
                        translated = translated + 'N';
                    }
                    else if (chr == 135)
                    {
                        translated = translated + '↓';
                    }
                    else if (chr == 130)
                    {
                        translated = translated + '┐';
                    }
                    else
                    {
                        translated = translated + @"{" + (int)chr + @"}";
                    }
                }
            }

            return translated;
        }

        /// <summary>
        /// Reads the number's decimal digits as day, month and year, trying a four-digit year first
        /// and then a two-digit one; a day below 10 has lost its leading zero, which is put back.
        /// Digits that fit neither pattern yield the default DateTime instead of an exception.
        /// </summary>
        private static DateTime ConvertToDate(int value)
        {
            string chars = value.ToString(CultureInfo.CurrentCulture);
            if (chars.Length % 2 == 1)
            {
                chars = "0" + chars;
            }

            try
            {
                return DateTime.ParseExact(chars, new string[] { "ddMMyyyy", "ddMMyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
            catch (FormatException)
            {
                return new DateTime();
            }
        }
    }
}
