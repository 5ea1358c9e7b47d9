/*
 * Describes one stored file as plain properties for its id, name, address, time and size, plus a
 * read-only encrypted id computed on demand. It inherits from NSEntityBase, whose ID member feeds
 * EntID.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 文件
    /// </summary>
    public class SystemFileE : NSEntityBase
    {
        #region Model
        private long _fileID;
        private string _fileName;
        private string _url;
        /// <summary>
        /// This is a value type, so an unset time reads DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _dateTime;
        private int _fileSize;
        /// <summary>
        /// 文件ID
        /// </summary>
        public long FileID
        {
            set { _fileID = value; }
            get { return _fileID; }
        }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            set { _fileName = value; }
            get { return _fileName; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        public string URL
        {
            set { _url = value; }
            get { return _url; }
        }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime DateTime
        {
            set { _dateTime = value; }
            get { return _dateTime; }
        }
        /// <summary>
        /// 加密ID
        /// </summary>
        public string EntID
        {
            get
            {
                // EntID is recomputed on every read from the inherited ID, not from FileID, by
                // passing ID.ToString() to PublicFuction.Encrypt; it has no setter, so it can only
                // be read.
                return PublicFuction.Encrypt(ID.ToString());
            }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        public int FileSize
        {
            set { _fileSize = value; }
            get { return _fileSize; }
        }
        #endregion
    }
}
