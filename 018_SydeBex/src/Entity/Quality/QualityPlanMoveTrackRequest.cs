/*
 * Pairs a long user ID with an unparsed WorkTimes string; both are stored exactly as set, with no
 * checks.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityPlanMoveTrackRequest
    {
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private string _WorkTimes;
        public string WorkTimes
        {
            get { return _WorkTimes; }
            set { _WorkTimes = value; }
        }
    }
}
