/*
 * Returns work-time figures for one user and one date as decimal totals. The class only holds
 * these numbers and does not compute them.
 */
using COSystemLib.Base;
using COSystemLib.Base.Attributes;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class CheckWorkTimeRes : NSEntityBase
    {
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        
        /// <summary>
        /// CheckDate is a string, so its date format depends entirely on whoever fills it.
        /// </summary>
        private string _CheckDate;
        public string CheckDate
        {
            get { return _CheckDate; }
            set { _CheckDate = value; }
        }
        
        /// <summary>
        /// Decimal lets fractional amounts such as 7.5 be stored exactly. Every total starts at 0,
        /// so a value that was never set reads as zero.
        /// </summary>
        private decimal _QHours;
        public decimal QHours
        {
            get { return _QHours; }
            set { _QHours = value; }
        }
        
        private decimal _QRestHours;
        public decimal QRestHours
        {
            get { return _QRestHours; }
            set { _QRestHours = value; }
        }
        
        private decimal _Days;
        public decimal Days
        {
            get { return _Days; }
            set { _Days = value; }
        }
        
        private decimal _LengthTime;
        public decimal LengthTime
        {
            get { return _LengthTime; }
            set { _LengthTime = value; }
        }
        
        private decimal _LengthRestTime;
        public decimal LengthRestTime
        {
            get { return _LengthRestTime; }
            set { _LengthRestTime = value; }
        }

        public CheckWorkTimeRes()
        {
		}
    }
}
