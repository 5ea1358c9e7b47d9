using System.Data;
using COSystemLib;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The people not to be employed (HR_BlackList): their name and paper number (PostTitle, as System_Users keeps it).</summary>
    public class BlackList
    {
        /// <summary>The entries (alias A) that the condition (" and ...") picks.</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from HR_BlackList A with(nolock) where 1=1 " + condition, dt);
            return dt;
        }
    }
}
