namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇知识库文章目录查询参数
    /// </summary>
    public class GetBuildClassRequest
    {
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
    }
}
