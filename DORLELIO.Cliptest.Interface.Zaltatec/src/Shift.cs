/*
 * Describes a named shift by start and end time of day and the weekday it applies to; the
 * constructor only stores the four values.
 */
using System;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class Shift
    {
        public string Name { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
        public DayOfWeek DayOfWeek;

        public Shift(string name, TimeSpan start, TimeSpan end, DayOfWeek dayOfWeek)
        {
            Name = name;
            Start = start;
            End = end;
            DayOfWeek = dayOfWeek;
        }
    }
}
