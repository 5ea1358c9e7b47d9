using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The rights of the users (System_UserPermission: UserID, ManageDepartmentsID, ...).</summary>
    public class SystemUserPermission
    {
        /// <summary>The permission row of a user; condition is further SQL appended as given (" and ...").</summary>
        public DataTable findByUser(string userID, string condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM System_UserPermission WITH(NOLOCK) WHERE UserID=@UserID" + condition, pl, dt);
            return dt;
        }

        /// <summary>Whether the signed-in user holds the special function (listed in System_Users.SpecialFunction as ",code,").</summary>
        public static bool UserSpecialFunction(int code)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pl.addParameter("@Code", SqlDbType.VarChar, 20, "," + code + ",");
            DataTable dt = new DataTable();
            DataSource.Query("SELECT UserID FROM System_Users WITH(NOLOCK) WHERE UserID=@UserID AND CHARINDEX(@Code, ',' + ISNULL(SpecialFunction,'') + ',') > 0", pl, dt);
            return dt.Rows.Count > 0;
        }
    }
}
