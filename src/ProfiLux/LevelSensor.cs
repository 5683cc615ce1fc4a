/*
 * Represents a level sensor whose raw integer reading is exposed as a CurrentState value and
 * turned back into a number by casting.
 */
namespace PelneRex.ReefStatus.ProfiLux
{
	public class LevelSensor : SensorInfo
	{
		public LevelSensor()
			: base()
		{
		}

		public LevelSensor(int sensorNumber, int index)
			: base(SensorType.Level, sensorNumber, index, 0)
		{
		}

		internal override object ConvertValue(int value)
		{
			return (CurrentState)value;
		}

		internal override double ConvertValue(object value)
		{
			return (int)value;
		}
	}
}
