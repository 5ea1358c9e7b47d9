namespace SydeBex.Entity
{
    /// <summary>
    /// Equipment list filter by class and house; EquipName is matched fuzzily, not exactly.
    /// </summary>
    public class GetEquipRequest
    {
        /// <summary>
        /// 设备类型ID
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 模糊查询设备名称
        /// </summary>
        public string EquipName { get; set; }
    }
}
