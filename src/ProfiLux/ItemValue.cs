/*
 * Pairs a stored value with the item info that converts it; SensorValue supplies that info from
 * its Sensor.
 */
namespace PelneRex.ReefStatus.ProfiLux
{
    public abstract class ItemValue
    {
        public object Value { get; set; }

        public double DoubleValue
        {
            get { return Item.ConvertValue(Value); }
        }

        public abstract BaseInfo Item { get; }

        protected void UpdateValue(int value)
        {
            Value = Item.ConvertValue(value);
        }
    }

    public class SensorValue : ItemValue
    {
        /// <summary>
        /// Leaves Sensor null, so Item and DoubleValue cannot be used until Sensor is set.
        /// </summary>
        public SensorValue()
        {
        }

        public SensorValue(int value, SensorInfo sensor)
        {
            Sensor = sensor;

            // Sensor must be set first, because UpdateValue reads Item to convert the raw value.
            UpdateValue(value);
        }

        public SensorInfo Sensor { get; set; }

        public override BaseInfo Item
        {
            get { return Sensor; }
        }
    }
}
