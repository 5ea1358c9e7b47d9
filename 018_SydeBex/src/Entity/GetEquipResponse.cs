namespace SydeBex.Entity
{
    /// <summary>
    /// One equipment entry. EquipID is a numeric key here, while SubordinateEquip_QR uses EquipID
    /// for the equipment code string.
    /// </summary>
    public class GetEquipResponse
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public long EquipID { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipCode { get; set; }
        /// <summary>
        /// 设备位置
        /// </summary>
        public string Location { get; set; }
    }
}
