/*
 * Carries only a recheck ID, stored as a long that defaults to 0 when unset.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityReCheckDetailE_GetParentIDs
    {
        private long _ReCheckID;
        public long ReCheckID
        {
            get { return _ReCheckID; }
            set { _ReCheckID = value; }
        }
    }
}
