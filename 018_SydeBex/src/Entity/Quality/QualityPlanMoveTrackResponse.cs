/*
 * Holds one track entry: a content string, an optional time and latitude/longitude strings.
 * WorkTime is nullable, so a missing time reads as null rather than DateTime.MinValue, and the
 * coordinates stay unparsed strings.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualityPlanMoveTrackResponse
    {
        private string _WorkContent;
        public string WorkContent
        {
            get { return _WorkContent; }
            set { _WorkContent = value; }
        }

        private DateTime? _WorkTime;
        public DateTime? WorkTime
        {
            get { return _WorkTime; }
            set { _WorkTime = value; }
        }

        private string _WorkLatitude;
        public string WorkLatitude
        {
            get { return _WorkLatitude; }
            set { _WorkLatitude = value; }
        }

        private string _WorkLongitude;
        public string WorkLongitude
        {
            get { return _WorkLongitude; }
            set { _WorkLongitude = value; }
        }
    }
}
