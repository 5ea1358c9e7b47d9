using System.Data;
using COSystemLib;

namespace ServiceLib
{
    /// <summary>
    /// The levels of the service requests (SR_ServiceLevel, by style) with the service types of
    /// the same style (SR_ServiceType) and their agreed days (ConsentDay).
    /// </summary>
    public class ServiceLevel
    {
        /// <summary>The levels and service types (a, st) that the condition ("and ...") keeps.</summary>
        public DataTable query(string Condition)
        {
            string sql = "Select a.*, st.ServiceTypeID, st.ServiceTypeName, st.ConsentDay From SR_ServiceLevel a WITH(NOLOCK) "
                + "Inner Join SR_ServiceType st WITH(NOLOCK) On st.StyleID = a.StyleID Where 1=1 " + Condition;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
