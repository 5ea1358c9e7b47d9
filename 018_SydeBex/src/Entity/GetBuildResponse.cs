namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇查询返回结果
    /// </summary>
    public class GetBuildResponse
    {
        /// <summary>
        /// 楼宇ID
        /// </summary>
        public long BuildID { get; set; }
        /// <summary>
        /// 楼宇名称
        /// </summary>
        public string BuildName { get; set; }
        /// <summary>
        /// 楼宇编码
        /// </summary>
        public string BuildCode { get; set; }
    }
}
