using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>The departments of System_Department.</summary>
    public class SystemDepartment
    {
        /// <summary>The departments (alias A) that the given condition (" And ...") picks.</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Department A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    }
}
