using System.Collections;
using COSystemLib;
using SydeBex.Entity.HR.HumanInfo;

namespace SydeBex.HR.HumanInfo
{
    /// <summary>The employees as the HR system keeps them: the users of the system (System_Users) with the HR interface's work.</summary>
    public partial class SystemUsers : COSystemLib.Ado.SystemUsers
    {
        /// <summary>
        /// Adds the employee the HR system sends as one not yet joined (IsDifficulty -1), then writes the rest of his
        /// information as UpdateUserInfo does. The new UserID; 0 when nothing was added.
        /// </summary>
        public long AddUserInfo(UserInfoE UserInfo)
        {
            Hashtable ht = new Hashtable();
            ht.Add("EHRID", UserInfo.EHRID);
            ht.Add("UserName", UserInfo.UserName);
            ht.Add("IsDifficulty", -1);
            int userID = new BusinessBase("System_Users").submit(BusinessBase.OperatorType.Add, ht, null);
            if (userID <= 0)
            {
                return 0;
            }
            UserInfo.UserID = userID;
            UpdateUserInfo(UserInfo);
            return userID;
        }
    }
}
