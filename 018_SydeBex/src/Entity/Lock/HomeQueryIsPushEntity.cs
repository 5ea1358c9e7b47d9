namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Looks up the alarm push setting for one phone and lock card, by push type.
    /// </summary>
    public class HomeQueryIsPushEntity
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }


        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID { get; set; }


        /// <summary>
        /// 报警推送类型
        /// </summary>
        public byte PushType { get; set; }
    }
}
