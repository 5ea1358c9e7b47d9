namespace SydeBex.Entity
{
    /// <summary>
    /// Equipment details returned for a real-code lookup; HouseName carries the installation
    /// location, not a house record.
    /// </summary>
    public  class GetEquipGXResponse
    {
        /// <summary>
        /// 设备编号
        /// </summary>
        public string EquipCode { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipName { get; set; }
        /// <summary>
        /// 设备类型名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 安装位置
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 地区名称
        /// </summary>
        public string IncumbentName { get; set; }
    }
}
