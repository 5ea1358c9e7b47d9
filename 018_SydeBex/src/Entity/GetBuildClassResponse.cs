namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇知识库文章目录查询返回结果
    /// </summary>
    public class GetBuildClassResponse
    {
        /// <summary>
        /// 文章目录ID
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 文章目录名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 下级目录的数量
        /// </summary>
        public int LowerLevelCount { get; set; }
    }
}
