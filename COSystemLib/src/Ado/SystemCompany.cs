using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The company of the current session.</summary>
    public class SystemCompany
    {
        public long CompanyID { get; set; }

        public static SystemCompany Company
        {
            get
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                object id = context != null && context.Session != null ? context.Session["CompanyID"] : null;
                return new SystemCompany { CompanyID = PublicFuction.CNullToInt64(id) };
            }
        }
    }
}
