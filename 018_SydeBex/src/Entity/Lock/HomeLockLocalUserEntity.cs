namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// One local user of a lock; status and right are int flags, and ValidityDate is kept as a
    /// string.
    /// </summary>
    public class HomeLockLocalUserEntity
    {
        /// <summary>
        /// 门卡用户编号
        /// </summary>
        public long LockLocalUserID;

        /// <summary>
        /// 开门方式名称
        /// </summary>
        public string LockOpenTypeName;

        /// <summary>
        /// 门卡用户状态：0：禁用；1：启用；
        /// </summary>
        public int LocalUserStatus;

        /// <summary>
        /// 管理员权限：0：操作员；1：管理员；
        /// </summary>
        public int LocalUserRight;

        /// <summary>
        /// 有效期
        /// </summary>
        public string ValidityDate;

        /// <summary>
        /// 门禁卡编号
        /// </summary>
        public string CardNo;

        /// <summary>
        /// 住户编号
        /// </summary>
        public long MemberID;

        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone;

        /// <summary>
        /// 住户姓名
        /// </summary>
        public string MemberName;
    }
}
