using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The company of the current session.</summary>
    public class SystemCompany : NSDAOBase
    {
        public int CompanyID { get; set; }

        /// <summary>The company of the session where it holds one, else the configured one.</summary>
        public static SystemCompany Company
        {
            get
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                object id = context != null && context.Session != null ? context.Session["CompanyID"] : null;
                return id != null ? new SystemCompany { CompanyID = PublicFuction.CNullToInt(id) } : new SystemCompany();
            }
        }

        /// <summary>The company this installation is registered to (appSettings CompanyID, as Register reads it).</summary>
        public SystemCompany()
        {
            CompanyID = PublicFuction.CNullToInt(new Register().CompanyID);
        }

        /// <summary>A company kept in another table than the session's (Service_Company).</summary>
        public SystemCompany(string tableName)
            : base(tableName)
        {
        }

        /// <summary>Reads the company with that ID from the table into Datatable.</summary>
        public ReturnCode findByCompanyID(long companyID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyID", System.Data.SqlDbType.BigInt, 0, companyID);
            return find("select * from " + TableName + " where CompanyID = @CompanyID", pl);
        }

        /// <summary>Reads all companies (System_Company) into Datatable; gives their number.</summary>
        public int findAll()
        {
            find("select * from System_Company with(nolock)", null);
            return Datatable.Rows.Count;
        }
    }
}
