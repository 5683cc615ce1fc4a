/*
 * Enumerations selecting the database kind and the date and graph ranges.
 */
using System.Windows.Forms;

namespace PelneRex.ReefStatus
{
    public enum DatabaseType { Ole, Odbc, Sql }
    public enum DateRangeMode { Days, Weeks, Months, Years }
    public enum GraphRange { All, Year, Month, Day, Week }
}
