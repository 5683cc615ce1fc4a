/*
 * Holds storm settings: a duration, a random-enable flag, start and end times, the last storm time
 * and a per-weekday on/off list, with helpers that test one weekday or whether any day is on.
 */
using System;
using System.Collections.ObjectModel;

namespace PelneRex.ReefStatus
{
    public class StormSettings
    {
        public StormSettings(int duration, bool enabled)
        {
            // Seven entries indexed by (int)DayOfWeek: Sunday is 0 and Saturday is 6.
            Weekday = new Collection<bool> { false, false, false, false, false, false, false };
            EnableRandom = enabled;
            LastStorm = DateTime.Now.AddDays(-1);
            Duration = duration;
            Start = DateTime.Now;
            End = DateTime.Now;
        }

        public StormSettings()
        {
            // Left empty, so VaidDayOfWeek throws ArgumentOutOfRangeException until seven entries
            // are added.
            Weekday = new Collection<bool>();
            EnableRandom = false;
            LastStorm = DateTime.Now.AddDays(-1);
            Duration = 5;
            Start = DateTime.Now;
            End = DateTime.Now;
        }

        public bool EnableRandom
        { get; set; }

        public int Duration
        { get; set; }

        public Collection<bool> Weekday
        { get; set; }

        public DateTime Start
        { get; set; }

        public DateTime End
        { get; set; }

        public DateTime LastStorm
        { get; set; }

        internal bool VaidDayOfWeek(DayOfWeek dayOfWeek)
        {
            return Weekday[(int)dayOfWeek];
        }

        internal bool DayOfTheWeekCheck()
        {
            // True if any weekday is enabled; an empty list gives false.
            foreach (bool b in Weekday)
            {
                if (b)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
