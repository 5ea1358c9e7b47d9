using System.Data;

namespace COSystemLib.Ado
{
    /// <summary>The departments (System_Department) and their full names (AncestorName, levels joined by "->").</summary>
    public class SystemDepartment
    {
        /// <summary>The name of the unit from a full name "Group->Unit->Department": the levels below the top one,
        /// joined by "->"; a name of one level is given as it is, null as an empty string.</summary>
        public static string GetUnitNameFromAncestorName(string ancestorName)
        {
            if (string.IsNullOrEmpty(ancestorName))
            {
                return string.Empty;
            }
            int index = ancestorName.IndexOf("->");
            return index < 0 ? ancestorName : ancestorName.Substring(index + 2);
        }
        /// <summary>The departments (alias A) that the given condition (" And ...") picks.</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from System_Department A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    }
}
