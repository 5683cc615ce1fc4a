/*
 * The controller's enumerations, numbered as the controller sends them.
 */
namespace PelneRex.ReefStatus.ProfiLux
{
    /// <summary>
    /// Probe types; GetProbeInfo counts per type in an int[10], so every value stays below 10.
    /// </summary>
    public enum SensorType
    {
        None = 0,
        Temperature = 1,
        PH = 2,
        Redox = 3,
        Conductivity = 4,
        ConductivityFresh = 5,
        Oxygen = 6,
        Air = 7,
        Level = 8,
        Free = 9
    }

    public enum CurrentState
    {
        Off = 0,
        On = 1
    }

    public enum ProductId
    {
        Unknown = 0,
        ProfiLuxII = 1,
        ProfiLuxPlusII = 2,
        ProfiLuxPlusIIEx = 3
    }

    public enum FaceplateKey
    {
        Esc = 1,
        Left = 2,
        Up = 3,
        Down = 4,
        Enter = 5,
        Right = 6
    }

    /// <summary>
    /// Socket functions, the low six bits of an S or L port's raw type.
    /// </summary>
    public enum DeviceMode
    {
        AlwaysOff = 0,
        AlwaysOn = 1,
        Light = 2,
        Timer = 3,
        Heater = 4,
        Cooler = 5,
        CO2 = 6,
        Ozone = 7,
        Humidifier = 8,
        Ventilation = 9,
        Water = 10,
        Alarm = 11,
        DosingPump = 12,
        CurrentPump = 13,
        Thunderstorm = 14,
        Filter = 15
    }
}
