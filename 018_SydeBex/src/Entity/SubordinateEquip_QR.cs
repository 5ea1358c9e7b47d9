namespace SydeBex.Entity
{
    /// <summary>
    /// 隶属设备
    /// </summary>
    public class SubordinateEquip_QR
    {
        /// <summary>
        /// 隶属设备关联
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipID { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 祖先
        /// </summary>
        public string AncestorName { get; set; }
    }
}
