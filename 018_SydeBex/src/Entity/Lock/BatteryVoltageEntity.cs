namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Battery reading request keyed by card number, with byte query type and status codes.
    /// </summary>
    public class BatteryVoltageEntity
    {
        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID { get; set; }


        /// <summary>
        /// 查询类型
        /// </summary>
        public byte InfoType { get; set; }


        /// <summary>
        /// 异常状态
        /// </summary>
        public byte InfoStatus { get; set; }
    }
}
