/*
 * Request object holding a single long ID, which its own comment marks as the document ID.
 */
namespace SydeBex.Entity
{
    public class EquipDocumentRequest
    {
        /// <summary>
        /// 文档ID
        /// </summary>
        public long ID { get; set; }
    }
}
