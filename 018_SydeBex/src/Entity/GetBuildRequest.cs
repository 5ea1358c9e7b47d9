namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇查询参数
    /// </summary>
    public class GetBuildRequest
    {
        /// <summary>
        /// 科室级部门ID
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 组团ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 楼宇名称
        /// </summary>
        public string BuildName { get; set; }
    }
}
