namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 仓库（含仓管人姓名及账号）
    /// </summary>
    public class StoreHouseE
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
        /// 归属部门名称
        /// </summary>
        private string _departmentname;
        /// <summary>
        /// 仓管人姓名
        /// </summary>
        private string _managerusername;
        /// <summary>
        /// 仓库管理员ID
        /// </summary>
        private string _SHKeeperID;
        /// <summary>
        /// 仓库管理员账号
        /// </summary>
        private string _SHKeeperAccount;
        /// <summary>
        /// 仓库管理员名称
        /// </summary>
        private string _SHKeeperName;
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
        /// 归属部门名称
        /// </summary>
        public string departmentname
        {
            // This property name is lowercase and so differs from the rest of the class.
            // Serializers or data binders keyed on property names must use it exactly as written.
            set { _departmentname = value; }
            get { return _departmentname; }
        }
        /// <summary>
        /// 仓管人姓名
        /// </summary>
        public string managerusername
        {
            // This property name is lowercase, like departmentname, and must be matched exactly by
            // name-based mapping.
            set { _managerusername = value; }
            get { return _managerusername; }
        }
        /// <summary>
        /// 仓库管理员ID
        /// </summary>
        public string SHKeeperID
        {
            // The keeper ID is a string here, while StoreHouse.ManagerUserID is a long. Matching
            // the two requires a conversion.
            set { _SHKeeperID = value; }
            get { return _SHKeeperID; }
        }
        /// <summary>
        /// 仓库管理员账号
        /// </summary>
        public string SHKeeperAccount
        {
            set { _SHKeeperAccount = value; }
            get { return _SHKeeperAccount; }
        }
        /// <summary>
        /// 仓库管理员名称
        /// </summary>
        public string SHKeeperName
        {
            set { _SHKeeperName = value; }
            get { return _SHKeeperName; }
        }
    }
}
