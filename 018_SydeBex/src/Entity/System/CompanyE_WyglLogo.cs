/*
 * Holds a company logo record: its ID, the uploaded file's ID, upload time, logo URL and a flag
 * for showing the registration icon. Each property reads and writes its field directly.
 */
using System;

namespace SydeBex.Entity.System
{
    public class CompanyE_WyglLogo
    {
        private long _iD;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _iD; }
            set { _iD = value; }
        }

        private long _fileID;

        /// <summary>
        /// 上传文件
        /// </summary>
        public long FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }

        /// <summary>
        /// Stays DateTime.MinValue until an upload time is assigned.
        /// </summary>
        private DateTime _dateTime;

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        private string _logoUrl;

        /// <summary>
        /// LogoURL
        /// </summary>
        public string LogoUrl
        {
            get { return _logoUrl; }
            set { _logoUrl = value; }
        }

        /// <summary>
        /// An int flag with no limit on its values in this class.
        /// </summary>
        private int _isShowRegister;

        /// <summary>
        /// 是否显示注册用户图标
        /// </summary>
        public int IsShowRegister
        {
            get { return _isShowRegister; }
            set { _isShowRegister = value; }
        }

    }
}
