/*
 * Requests clock-in data for one user and one month, with the user as a long id and the month as
 * an unchecked string.
 */
using COSystemLib.Base;
using COSystemLib.Base.Attributes;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class ClockInMonthReq : NSEntityBase
    {
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        
        private string _Month;
        public string Month
        {
            get { return _Month; }
            set { _Month = value; }
        }

        public ClockInMonthReq()
        {
		}
    }
}
