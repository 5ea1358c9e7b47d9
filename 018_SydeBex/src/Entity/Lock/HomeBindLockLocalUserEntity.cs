namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Binds or unbinds an access card (LockLocalUserID) to a resident under a main resident and
    /// lock card.
    /// </summary>
    public class HomeBindLockLocalUserEntity : HomeQueryBase
    {
        /// <summary>
        /// 主住户手机号
        /// </summary>
        public string MainMemberMobilePhone { get; set; }

        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID { get; set; }

        /// <summary>
        /// 门禁卡编号
        /// </summary>
        public long LockLocalUserID { get; set; }

        /// <summary>
        /// 操作类型：0：绑定门禁；1：解绑门禁；
        /// </summary>
        public byte OperationType { get; set; }
    }
}
