/*
 * Describes one stored file: its name, public URL, relative save path, size, uploader and the
 * storage settings it was saved with (OSS, BucketName, Endpoint). All members are unchecked
 * get/set pairs, so keeping Url, SavePath and the storage settings consistent with each other is
 * up to the caller.
 */
namespace SydeBex.Entity
{
    public class FileE
    {
        private string _FileName;
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _Url;
        /// <summary>
        /// 外网Url地址
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        private string _SavePath;
        /// <summary>
        /// 保存文件的相对路径
        /// </summary>
        public string SavePath
        {
            get { return _SavePath; }
            set { _SavePath = value; }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        private int _FileSize;

        /// <summary>
        /// Being an int, it cannot hold values above int.MaxValue; a new instance holds 0.
        /// </summary>
        public int FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; }
        }
        /// <summary>
        /// 上传的用户ID
        /// </summary>
        private long _UserID;
        
        public long UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private short _OSS;
        /// <summary>
        /// This class gives no meaning to its values; a new instance holds 0.
        /// </summary>
        public short OSS
        {
            get { return _OSS; }
            set { _OSS = value; }
        }
        private string _BucketName;
        public string BucketName
        {
            get { return _BucketName; }
            set { _BucketName = value; }
        }
        private string _Endpoint;
        public string Endpoint
        {
            get { return _Endpoint; }
            set { _Endpoint = value; }
        }
    }
}
