namespace SydeBex.Entity
{
    /// <summary>
    /// One equipment class; LowerLevelCount lets the client tell whether the class has children
    /// below it.
    /// </summary>
    public class GetEquipClassResponse
    {
        /// <summary>
        /// 设备类型ID
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 设备类型名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 下级个数
        /// </summary>
        public int LowerLevelCount { get; set; }
    }
}
