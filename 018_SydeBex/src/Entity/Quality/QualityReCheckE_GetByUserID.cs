/*
 * Carries only a recheck user ID as a long, which is 0 when left unset.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityReCheckE_GetByUserID
    {
        private long _ReCheckUserID;
        public long ReCheckUserID
        {
            get { return _ReCheckUserID; }
            set { _ReCheckUserID = value; }
        }
    }
}
