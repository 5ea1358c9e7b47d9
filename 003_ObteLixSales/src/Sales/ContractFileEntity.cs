namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Attached file record. It holds a reference by Url, not the file contents.
    /// </summary>
    public class ContractFileEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// URL
        /// </summary>
        public string Url { get; set; }
    }
}
