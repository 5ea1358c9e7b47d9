/*
 * Pairs a recheck ID with a parent item ID, both long values stored as set and 0 when left
 * unassigned.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityReCheckDetailE_ParentID
    {
        private long _ReCheckID;
        public long ReCheckID
        {
            get { return _ReCheckID; }
            set { _ReCheckID = value; }
        }

        private long _ParentID;
        public long ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }
    }
}
