using System.Web;

namespace ObteLix.Project.Common
{
    /// <summary>
    /// 项目查询参数
    /// </summary>
    public class ProjectQuery
    {
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 项目过程状态
        /// </summary>
        public string ProjectProcessState { get; set; }

        /// <summary>
        /// 合同状态
        /// </summary>
        public string ContractState { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string CreateDateBegin { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public string CreateDateEnd { get; set; }

        /// <summary>
        /// 项目类型
        /// </summary>
        public int ProjectType { get; set; }
             
    }
}
