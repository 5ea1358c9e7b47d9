using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 仓库表模型
    /// </summary>
    public class StoreHouse
    {
        /// <summary>
        /// ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 仓库编码
        /// </summary>
        private string _storehousecode;
        /// <summary>
        /// 仓库名称
        /// </summary>
        private string _storehousename;
        /// <summary>
        /// 归属部门ID
        /// </summary>
        private string _departmentid;
        /// <summary>
        /// 仓管人ID
        /// </summary>
        private long _manageruserid;
        /// <summary>
        /// 创建人ID
        /// </summary>
        private long _createuserid;
        /// <summary>
        /// 创建日期
        /// </summary>
        private DateTime _createdate;
        /// <summary>
        /// 最后更新人ID
        /// </summary>
        private long _updateuserid;
        /// <summary>
        /// 最后更新日期
        /// </summary>
        private DateTime _updatedate;
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 项目ID
        /// </summary>
        private long _projectid;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            set { _id = value; }
            get { return _id; }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string StoreHouseCode
        {
            // This is a free-text code. Uniqueness is not enforced by this class.
            set { _storehousecode = value; }
            get { return _storehousecode; }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        public string StoreHouseName
        {
            set { _storehousename = value; }
            get { return _storehousename; }
        }
        /// <summary>
        /// 归属部门ID
        /// </summary>
        public string DepartmentID
        {
            // This is a string, while the other IDs in this class are long.
            set { _departmentid = value; }
            get { return _departmentid; }
        }
        /// <summary>
        /// 仓管人ID
        /// </summary>
        public long ManagerUserID
        {
            // A long default of 0 means no keeper has been set.
            set { _manageruserid = value; }
            get { return _manageruserid; }
        }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID
        {
            set { _createuserid = value; }
            get { return _createuserid; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate
        {
            set { _createdate = value; }
            get { return _createdate; }
        }
        /// <summary>
        /// 最后更新人ID
        /// </summary>
        public long UpdateUserID
        {
            set { _updateuserid = value; }
            get { return _updateuserid; }
        }
        /// <summary>
        /// 最后更新日期
        /// </summary>
        public DateTime UpdateDate
        {
            set { _updatedate = value; }
            get { return _updatedate; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID
        {
            // A long default of 0 means no project has been set.
            set { _projectid = value; }
            get { return _projectid; }
        }
    }
}
