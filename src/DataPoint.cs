/*
 * One logged value at one time, as the data classes return it and the graphs draw it.
 */
using System;

namespace PelneRex.ReefStatus
{
    public class DataPoint
    {
        public DataPoint(DateTime time, double value)
        {
            Time = time;
            Value = value;
        }

        public DateTime Time { get; private set; }

        public double Value { get; private set; }
    }
}
