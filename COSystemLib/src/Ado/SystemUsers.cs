using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The user of the current request, as the session holds it.</summary>
    public class SystemUsers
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
    

        /// <summary>The department of the user of the current request, as the session holds it.</summary>
        public static string SessionDepartmentID
        {
            get { return PublicFuction.CNullToStr(SessionValue("DepartmentID")); }
        }
    }
}
