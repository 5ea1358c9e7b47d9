namespace SydeBex.Entity
{
    /// <summary>
    /// Full content of one knowledge-base document; FileId refers to a row in the file table rather
    /// than holding file data.
    /// </summary>
    public class EquipDocumentDetailResponse
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }
        /// <summary>
        /// 文件表ID
        /// </summary>
        public long FileId { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }
}
