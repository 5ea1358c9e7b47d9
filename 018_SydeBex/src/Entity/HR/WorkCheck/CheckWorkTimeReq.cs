/*
 * Requests checked work time for one user, given as a long user id, an integer check type and a
 * time window bounded by BeginTime and EndTime.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Base.Attributes;

namespace SydeBex.Entity.HR.WorkCheck
{
    public class CheckWorkTimeReq : NSEntityBase
    {
        private long _UserID;
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }
        
        private int _CheckType;
        public int CheckType
        {
            get { return _CheckType; }
            set { _CheckType = value; }
        }
        
        /// <summary>
        /// No order between BeginTime and EndTime is enforced, and an unset bound is
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _BeginTime;
        public DateTime BeginTime
        {
            get { return _BeginTime; }
            set { _BeginTime = value; }
        }
        
        private DateTime _EndTime;
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; }
        }

        public CheckWorkTimeReq()
        {
		}
    }
}
