/*
 * Holds one array of department ID strings; the property returns and stores that same array
 * reference, so edits to the array show through.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 人员分类统计调用参数
    /// </summary>
    public class DepartmentHeadCountR
    {
        /// <summary>
        /// 部门ID集合
        /// </summary>
        private string[] _DepartmentIDList;
        public string[] DepartmentIDList
        {
            get { return _DepartmentIDList; }
            set { _DepartmentIDList = value; }
        }
    }
}
