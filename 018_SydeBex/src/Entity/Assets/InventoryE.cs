/*
 * Represents one inventory task for a department over a date range. It holds the task status, the
 * total asset count, the number of assets counted so far, a remark and a user name. Every member
 * is a plain get/set property over a private field.
 */
using System;

namespace SydeBex.Entity.Assets
{
    public class InventoryE
    {
        private long iD;
        /// <summary>
        /// The department ID is a string, while the task ID is a long.
        /// </summary>
        private String departmentID;
        private String departmentName;
        /// <summary>
        /// The begin and end dates are separate DateTimes, and nothing enforces that BeginDate
        /// comes on or before EndDate.
        /// </summary>
        private DateTime beginDate;
        private DateTime endDate;
        /// <summary>
        /// The status is an int with no set of allowed values defined here.
        /// </summary>
        private int status;
        /// <summary>
        /// Both counts are stored values, not derived ones. Progress such as 40 counted out of 50
        /// must be worked out by the caller, and CompCount is not checked against AssetsCount.
        /// </summary>
        private int assetsCount;
        private int compCount;
        private String remark;
        /// <summary>
        /// 盘点ID
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }
        /// <summary>
        /// 盘点科室ID
        /// </summary>
        public String DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        /// <summary>
        /// 盘点科室名称
        /// </summary>
        public String DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; }
        }
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// 资产总数
        /// </summary>
        public int AssetsCount
        {
            get { return assetsCount; }
            set { assetsCount = value; }
        }
        /// <summary>
        /// 已盘点数量
        /// </summary>
        public int CompCount
        {
            get { return compCount; }
            set { compCount = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// The user name field is declared after the other members, with no doc comment and no
        /// matching ID field.
        /// </summary>
        private String userName;
        public String UserName
        {
            get { return userName; }
            set { userName = value; }
        }
    }
}
