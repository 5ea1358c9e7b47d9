using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The roles (System_RoleUser) and their special values (System_RoleSpecialValue).</summary>
    public class SystemRoles
    {
        /// <summary>The special value (TypeID, TypeValue) of a type that the user's roles give, the highest where several do.</summary>
        public DataTable GetSpecialRoleTypeValue(string typeId, string userId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@TypeID", SqlDbType.VarChar, 50, typeId);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(userId));
            DataTable dt = new DataTable();
            DataSource.Query(@"SELECT a.TypeID, MAX(ISNULL(a.TypeValue,'0')) AS TypeValue
FROM dbo.System_RoleSpecialValue a WITH(NOLOCK)
    INNER JOIN System_RoleUser b WITH(NOLOCK) ON a.RoleID = b.RoleID
WHERE b.UserID = @UserID AND a.TypeID = @TypeID
GROUP BY a.TypeID", pl, dt);
            return dt;
        }

        /// <summary>The roles (System_Roles, alias A) that the given condition (" AND ...") picks.</summary>
        public DataTable query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Roles A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    }
}
