namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Identifies one smart lock by card number, device number and ZigBee network and address.
    /// </summary>
    public class HomeLock: HomeQueryBase
    {
        /// <summary>
        /// 智能门锁名称
        /// </summary>
        public string LockName { get; set; }

        /// <summary>
        /// 智能门卡编号
        /// </summary>
        public long TFCardID { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string LockNumber { get; set; }

        /// <summary>
        /// ZigBee网络号  设备的ID识别码=2位网络号+1位本机地址+1位端口号 网络号()
        /// </summary>
        public int ZigbeeNetID { get; set; }

        /// <summary>
        /// ZigBee设备地址
        /// </summary>
        public int ZigbeeID { get; set; }
    }
}
