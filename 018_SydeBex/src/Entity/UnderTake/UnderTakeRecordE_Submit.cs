/*
 * Carries only a record ID; an unset instance reports 0.
 */
namespace SydeBex.Entity.UnderTake
{
    public class UnderTakeRecordE_Submit
    {

        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
    }
}
