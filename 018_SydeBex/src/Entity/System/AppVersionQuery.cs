namespace SydeBex.Entity.System
{
    /// <summary>
    /// 查询版本信息
    /// </summary>
    public class AppVersionQuery
    {
        private string _VersionNumber;
        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionNumber
        {
            get { return _VersionNumber; }
            set { _VersionNumber = value; }
        }

        /// <summary>
        /// OSType must hold one of the codes listed below. An unset field holds 0, which the list
        /// gives to none of them.
        /// </summary>
        private OSTypeEnum _OSType;
        /// <summary>
        /// 操作系统类型 1：Android 2：iOS 3：WP7
        /// </summary>
        public OSTypeEnum OSType
        {
            get { return _OSType; }
            set { _OSType = value; }
        }

        /// <summary>
        /// The same applies to AppType: left unset it is 0, which is outside the listed 1 to 3.
        /// </summary>
        private AppTypeEnum _AppType;
        /// <summary>
        /// 1：员工版 2：物业公司版 3：业主版
        /// </summary>
        public AppTypeEnum AppType
        {
            get { return _AppType; }
            set { _AppType = value; }
        }

        /// <summary>
        /// 物业公司ID
        /// </summary>
        private long _CompanyID;

        /// <summary>
        /// 物业公司ID
        /// </summary>
        public long CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }

    }
}
