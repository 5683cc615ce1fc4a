/*
 * A serializable row that pairs one timestamp with a collection of item values; GetDataPoint makes
 * a DataPoint from the row's Time and one column's value cast to double.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using ZedGraph;

namespace PelneRex.ReefStatus.ProfiLux
{
    [Serializable]
    public class ItemDataRow
    {
        public ItemDataRow()
        {
        }

        public ItemDataRow(DateTime time, Collection<ItemValue> values)
        {
            Time = time;
            Values = values;
        }

        public DateTime Time { get; set; }
        /// <summary>
        /// Null after the parameterless constructor.
        /// </summary>
        public Collection<ItemValue> Values
        { get; private set; }

        private DataPoint GetDataPoint(int column)
        {
            return new DataPoint(Time, (double)Values[column].Value);
        }
    }
}
