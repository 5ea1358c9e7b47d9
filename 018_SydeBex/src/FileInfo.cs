/*
 * Wraps one attachment ID, a long defaulting to 0, behind a plain read/write property.
 */
using System.Web;

namespace SydeBex
{
    /// <summary>
    /// 附件信息
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// 附件编码
        /// </summary>
        private long fileID;
        public long FileID
        {
            get { return fileID; }
            set { fileID = value; }
        }
    }
}
