using System.Web;
using COSystemLib.Base;
using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>The user of the current request, as the session holds it.</summary>
    public class SystemUsers : NSDAOBase
    {
        private static object SessionValue(string key)
        {
            HttpContext context = HttpContext.Current;
            return context != null && context.Session != null ? context.Session[key] : null;
        }

        public static long UserID
        {
            get { return PublicFuction.CNullToInt64(SessionValue("UserID")); }
        }

        public static string UserName
        {
            get { return PublicFuction.CNullToStr(SessionValue("UserName")); }
        }

        public static string UserHostAddress
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context != null ? context.Request.UserHostAddress : string.Empty;
            }
        }
    

        /// <summary>
        /// Of a comma-separated list of user IDs, the ones System_Users does not hold, comma-separated
        /// ("" when all are there).
        /// </summary>
        public string CheckUserIDList(string userIDs)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (string id in (userIDs ?? string.Empty).Split(','))
            {
                if (id.Trim().Length > 0)
                {
                    ids.Add(id.Trim());
                }
            }
            if (ids.Count == 0)
            {
                return string.Empty;
            }

            ParameterList pl = new ParameterList();
            string[] names = new string[ids.Count];
            for (int i = 0; i < ids.Count; i++)
            {
                names[i] = "@UserID" + i;
                pl.addParameter(names[i], System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ids[i]));
            }
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query("Select UserID From System_Users WITH(NOLOCK) Where UserID In (" + string.Join(",", names) + ")", pl, dt);

            System.Collections.Generic.HashSet<long> found = new System.Collections.Generic.HashSet<long>();
            foreach (System.Data.DataRow row in dt.Rows)
            {
                found.Add(PublicFuction.CNullToInt64(row[0]));
            }
            System.Collections.Generic.List<string> missing = new System.Collections.Generic.List<string>();
            foreach (string id in ids)
            {
                if (!found.Contains(PublicFuction.CNullToInt64(id)))
                {
                    missing.Add(id);
                }
            }
            return string.Join(",", missing);
        }
    

        public static long DepartmentID
        {
            get { return PublicFuction.CNullToInt64(SessionValue("DepartmentID")); }
        }
    

        public SystemUsers()
            : base("System_Users")
        {
        }

        /// <summary>Reads the user with that ID into Datatable.</summary>
        public ReturnCode findByUser(string userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            return find("select * from " + TableName + " where UserID = @UserID", pl);
        }
    

        /// <summary>The login account of the current user.</summary>
        public static string Account
        {
            get { return PublicFuction.CNullToStr(SessionValue("Account")); }
        }
    

        /// <summary>The mobile phone of the current user.</summary>
        public static string Phone
        {
            get { return PublicFuction.CNullToStr(SessionValue("Phone")); }
        }

        /// <summary>The certificate (ID card) name of the current user.</summary>
        public static string CertificateName
        {
            get { return PublicFuction.CNullToStr(SessionValue("CertificateName")); }
        }
    

        /// <summary>The user rows with the given login account.</summary>
        public DataTable Login(string account)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, account);
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_Users with(nolock) where Account = @Account", pl, dt);
            return dt;
        }

        /// <summary>The user rows with the given login account.</summary>
        public DataTable findUserByAcount(string account)
        {
            return Login(account);
        }

        /// <summary>The users (alias A) that the given condition (" AND ...") picks.</summary>
        public DataTable QuerySmartAdv(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Users A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    

        /// <summary>The department of the user of the current request, as the session holds it.</summary>
        public static string SessionDepartmentID
        {
            get { return PublicFuction.CNullToStr(SessionValue("DepartmentID")); }
        }
    

        /// <summary>Writes the change of a user's login account to the operation log.</summary>
        public ReturnCode UpdateAccountLog(long userId, string oldAccount, string newAccount)
        {
            return new SystemOperationLog().add(userId.ToString(), "Account: " + oldAccount + " -> " + newAccount, UserHostAddress);
        }

        /// <summary>The users (alias A) that the given condition (" AND ...") picks.</summary>
        public DataTable Query(string condition)
        {
            return QuerySmartAdv(condition);
        }

        /// <summary>The ID of the user with the given login account, 0 where there is none.</summary>
        public long GetUserIDByAccount(string Account)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", SqlDbType.VarChar, 50, Account ?? string.Empty);
            DataTable dt = new DataTable();
            DataSource.Query("select UserID from System_Users with(nolock) where Account = @Account", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }
    }
}
