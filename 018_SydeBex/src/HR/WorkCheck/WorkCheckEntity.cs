/*
 * Holds one work-check record's data: user code and ID, check time, AppID, IP and creating user
 * ID, with no behavior.
 */
using System;

namespace SydeBex.HR.WorkCheck
{
    public class WorkCheckEntity
    {
        public string UserCode;
        public long UserID;
        public DateTime CheckTime;
        public long AppID { get; set; }
        public string IP;
        public long CreateUserID;
    }
}
