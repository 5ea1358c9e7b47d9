using System;

namespace COSystemLib.Tools.Date
{
    /// <summary>A span of days: the first day and the last day, both at midnight.</summary>
    public class DateRange
    {
        public DateRange(DateTime begin, DateTime end)
        {
            Begin = begin;
            End = end;
        }

        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }
}
