/*
 * The controller's switch sockets (S ports) and 1-10 V outputs (L ports) and their values. A port's
 * raw type packs its function: mode = raw & 0x3F (a DeviceMode), function number
 * Port = (raw >> 6) & 0x1F (1-based: timer 1, light 2, dosing pump 1 ...), inverted when
 * raw & 0x800 is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PelneRex.ReefStatus.ProfiLux
{
    public abstract class DeviceInfo : BaseInfo
    {
        protected DeviceInfo()
        {
        }

        /// <summary>
        /// LongMode names the mode, then for Heater and Cooler the temperature probe, for CO2 the pH
        /// probe, for Ozone the redox probe and for Humidifier and Ventilation the air probe whose
        /// number within its type is the function number (the bare number when there is no such
        /// probe), and for the other modes but AlwaysOff and AlwaysOn the function number, as in
        /// "Heater Temp1" or "Timer 3".
        /// </summary>
        protected DeviceInfo(string name, int type, Collection<ProbeSensor> probes, int index)
        {
            Name = name;
            PortNumber = index;
            Mode = (DeviceMode)(type & 0x3F);
            Port = (type >> 6) & 0x1F;
            Units = Mode == DeviceMode.DosingPump ? string.Empty : Language.GetString("State");
            LongMode = Mode.ToString();

            SensorType follows = SensorType.None;
            switch (Mode)
            {
                case DeviceMode.Heater:
                case DeviceMode.Cooler:
                    follows = SensorType.Temperature;
                    break;
                case DeviceMode.CO2:
                    follows = SensorType.PH;
                    break;
                case DeviceMode.Ozone:
                    follows = SensorType.Redox;
                    break;
                case DeviceMode.Humidifier:
                case DeviceMode.Ventilation:
                    follows = SensorType.Air;
                    break;
            }

            if (!IsConstant)
            {
                string function = Port.ToString(CultureInfo.CurrentCulture);
                foreach (ProbeSensor probe in probes)
                {
                    if (probe.SensorType == follows && probe.SensorNumber == Port)
                    {
                        function = probe.Name;
                    }
                }

                LongMode += " " + function;
            }

            if ((type & 0x800) != 0)
            {
                LongMode += Language.GetString(" (Invert)");
            }
        }

        public DeviceMode Mode { get; set; }

        /// <summary>
        /// The function number; a dosing pump reads its parameter block by it.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// The port's place in its list, from 0.
        /// </summary>
        public int PortNumber { get; set; }

        public string LongMode { get; set; }

        /// <summary>
        /// True for the modes whose state never changes.
        /// </summary>
        public bool IsConstant
        {
            get { return Mode == DeviceMode.AlwaysOff || Mode == DeviceMode.AlwaysOn; }
        }

        /// <summary>
        /// A socket's value is a CurrentState; a dosing pump's stays a number.
        /// </summary>
        internal override object ConvertValue(int value)
        {
            if (Mode == DeviceMode.DosingPump)
            {
                return value;
            }

            return (CurrentState)value;
        }

        internal override double ConvertValue(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }

    public class SPort : DeviceInfo
    {
        public SPort()
        {
        }

        public SPort(string name, int type, Collection<ProbeSensor> probes, int index)
            : base(name, type, probes, index)
        {
        }
    }

    public class LPort : DeviceInfo
    {
        public LPort()
        {
        }

        public LPort(string name, int type, Collection<ProbeSensor> probes, int index)
            : base(name, type, probes, index)
        {
        }
    }

    public class DeviceValue : ItemValue
    {
        public DeviceValue()
        {
        }

        public DeviceValue(int value, DeviceInfo device)
        {
            Device = device;

            UpdateValue(value);
        }

        public DeviceInfo Device { get; set; }

        public override BaseInfo Item
        {
            get { return Device; }
        }
    }
}
