namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇知识库文章查询返回结果
    /// </summary>
    public class BuildDocumentResponse
    {
        /// <summary>
        /// 文章ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 文章标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 所属知识库ID
        /// </summary>
        public long KnowledgeID { get; set; }
        /// <summary>
        /// 目录ID
        /// </summary>
        public long DirID { get; set; }
        /// <summary>
        /// 目录名称
        /// </summary>
        public string DirName { get; set; }
    }

    /// <summary>
    /// 楼宇知识库文章详情查询返回结果
    /// </summary>
    public class BuildDocumentDetailResponse
    {
        /// <summary>
        /// 文章ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 文章标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 文章关键字
        /// </summary>
        public string Keyword { get; set; }
        /// <summary>
        /// 文章文件ID
        /// </summary>
        public long FileId { get; set; }
        /// <summary>
        /// 文章副标题/摘要
        /// </summary>
        public string Content { get; set; }
    }
}
