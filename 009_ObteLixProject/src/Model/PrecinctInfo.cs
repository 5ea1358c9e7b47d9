namespace ObteLix.Project.Model
{
    using System;

    /// <summary>
    /// 项目信息
    /// </summary>
    public class PrecinctInfo
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 建设单位ID
        /// </summary>
        public long BuildCompanyID { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 项目地址
        /// </summary>
        public string PrecinctAddress { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// 工程总投资
        /// </summary>
        public int InvestTotalMoney { get; set; }

        /// <summary>
        /// 监管单位ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 归属监管单位
        /// </summary>
        public long DepartmentID { get; set; }

        /// <summary>
        /// Gets or sets the create date time.
        /// </summary>
        /// <value>The create date time.</value>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// Gets or sets the update date time.
        /// </summary>
        /// <value>The update date time.</value>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 归属监管单位
        /// </summary>
        public string DepartmentName { get; set; }
    }
}
