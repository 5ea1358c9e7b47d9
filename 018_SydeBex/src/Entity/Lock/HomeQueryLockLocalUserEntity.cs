namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Lists a lock's local users; IsBindMember 1 limits the list to users already bound to a
    /// member.
    /// </summary>
    public class HomeQueryLockLocalUserEntity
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
        /// 是否绑定成员：0：否；1：是；
        /// </summary>
        public byte IsBindMember { get; set; }
    }
}
