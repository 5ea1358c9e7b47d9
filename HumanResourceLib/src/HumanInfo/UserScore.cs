using System.Data;
using COSystemLib;

namespace HumanResourceLib.HumanInfo
{
    /// <summary>The changes of the employees' scores (体系分, HR_UserScore): the score after, the change, up (ChangeType 1) or down (0), and its reason.</summary>
    public class UserScore
    {
        /// <summary>The years (YearList) of the changes that the condition (" UserID = ...") picks, the latest first.</summary>
        public DataTable QueryGroupByYear(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select Year(CreateDate) YearList from HR_UserScore with(nolock) where " + condition + " group by Year(CreateDate) order by YearList desc", dt);
            return dt;
        }

        /// <summary>The changes (alias A) that the condition (" And ...") picks, the latest first.</summary>
        public DataTable Query(string condition)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select A.* from HR_UserScore A with(nolock) where 1=1 " + condition + " order by A.CreateDate desc, A.ID desc", dt);
            return dt;
        }
    }
}
