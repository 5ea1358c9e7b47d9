namespace SydeBex.Entity
{
    /// <summary>
    /// One knowledge-base document entry listed for a piece of equipment, with the ID and name of
    /// the directory it belongs to.
    /// </summary>
    public class EquipDocumentResponse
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
        /// 知识ID
        /// </summary>
        public long KnowledgeID { get; set; }
        /// <summary>
        /// 归属目录ID
        /// </summary>
        public long DirID { get; set; }
        /// <summary>
        /// 归属目录名称
        /// </summary>
        public string DirName { get; set; }
    }
}
