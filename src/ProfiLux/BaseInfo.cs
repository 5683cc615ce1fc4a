/*
 * The descriptions of the values the program shows, graphs and logs: the controller's probes and
 * level sensors (SensorInfo), and the values the user enters by hand (UserInfo). Each names its
 * value (the key of the caches, graphs and database), gives its units and converts the value.
 */
using System;
using System.Xml.Serialization;

namespace PelneRex.ReefStatus.ProfiLux
{
    /// <summary>
    /// Level sensor and socket values are CurrentStates held in ItemValue.Value, an object, so the
    /// settings serializer is told of that type here.
    /// </summary>
    [XmlInclude(typeof(CurrentState))]
    public abstract class BaseInfo
    {
        public string Name { get; set; }

        public string Units { get; set; }

        /// <summary>
        /// Turns the controller's raw number into the value kept in ItemValue.Value.
        /// </summary>
        internal abstract object ConvertValue(int value);

        /// <summary>
        /// Turns a kept value into the number graphed and logged.
        /// </summary>
        internal abstract double ConvertValue(object value);
    }

    public abstract class SensorInfo : BaseInfo
    {
        protected SensorInfo()
        {
        }

        /// <summary>
        /// The name is a short word for the type followed by the sensor's number within its type,
        /// such as "Temp1", "PH2" or "Level1".
        /// </summary>
        protected SensorInfo(SensorType type, int sensorNumber, int index, int calibrationOffset)
        {
            SensorType = type;
            SensorNumber = sensorNumber;
            Index = index;
            switch (type)
            {
                case SensorType.Temperature:
                    Name = "Temp";
                    Units = Language.GetString("°C");
                    break;
                case SensorType.PH:
                    Name = "PH";
                    Units = Language.GetString("PH");
                    break;
                case SensorType.Redox:
                    Name = "Redox";
                    Units = Language.GetString("mV");
                    break;
                case SensorType.Conductivity:
                    Name = "Cond";
                    Units = Language.GetString("mS");
                    break;
                case SensorType.ConductivityFresh:
                    Name = "CondF";
                    Units = Language.GetString("mS");
                    break;
                case SensorType.Oxygen:
                    Name = "Oxygen";
                    Units = Language.GetString("%");
                    break;
                case SensorType.Air:
                    Name = "Air";
                    Units = Language.GetString("%");
                    break;
                default:
                    Name = type.ToString();
                    Units = Language.GetString("State");
                    break;
            }

            Name += sensorNumber;
        }

        public SensorType SensorType { get; set; }

        public int SensorNumber { get; set; }

        /// <summary>
        /// The controller's probe slot (0 to 7) of a probe; 8 and up for the level sensors.
        /// </summary>
        public int Index { get; set; }
    }

    public class ProbeSensor : SensorInfo
    {
        public ProbeSensor()
        {
        }

        public ProbeSensor(SensorType type, int sensorNumber, int index, int calibrationOffset, int groupType, int samplerType, int samplerSourceType)
            : base(type, sensorNumber, index, calibrationOffset)
        {
        }

        public bool AlarmEnable { get; set; }

        public double NominalValue { get; set; }

        public double AlarmDeviation { get; set; }

        /// <summary>
        /// The controller sends a probe value as a whole number: temperature in tenths of a °C,
        /// pH in hundredths, redox in mV, sea water conductivity in tenths of a mS, fresh water
        /// conductivity in µS (shown in mS), oxygen and air humidity in tenths of a percent.
        /// </summary>
        internal override object ConvertValue(int value)
        {
            switch (SensorType)
            {
                case SensorType.PH:
                    return value / 100.0;
                case SensorType.Redox:
                    return (double)value;
                case SensorType.ConductivityFresh:
                    return value / 1000.0;
                default:
                    return value / 10.0;
            }
        }

        internal override double ConvertValue(object value)
        {
            return (double)value;
        }
    }

    /// <summary>
    /// A value the user enters by hand; it holds a double.
    /// </summary>
    public class UserInfo : BaseInfo
    {
        internal override object ConvertValue(int value)
        {
            return (double)value;
        }

        internal override double ConvertValue(object value)
        {
            return (double)value;
        }
    }

    public class UserValue : ItemValue
    {
        public UserValue()
        {
        }

        public UserValue(int value, UserInfo info)
        {
            Info = info;

            UpdateValue(value);
        }

        public UserInfo Info { get; set; }

        /// <summary>
        /// When the value was measured; an update with an older time leaves Value as it is.
        /// </summary>
        public DateTime Time { get; set; }

        public override BaseInfo Item
        {
            get { return Info; }
        }
    }
}
