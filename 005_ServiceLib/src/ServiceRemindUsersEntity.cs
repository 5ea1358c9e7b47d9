using System;
using COSystemLib.Base;

namespace ServiceLib
{
    /// <summary>
    /// One target of a service reminder (SR_Service_RemindUsers): a user, a parameter value or a role.
    /// </summary>
    public class ServiceRemindUsersEntity : NSEntityBase
    {
        public long RemindID { get; set; }

        public int RemindTargetType { get; set; }

        public long RemindTargetID { get; set; }

        public string RemindTargetName { get; set; }

        public DateTime CreateDateTime { get; set; }

        public long CreateUserID { get; set; }
    }
}
