using System;

namespace ServiceLib.Entity
{
    /// <summary>
    /// An attachment entry for follow-up photos; not derived from NSEntityBase, unlike the other
    /// entities.
    /// </summary>
    public class FollowPhotoList
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        private string _fileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName
        {
            set { _fileName = value; }
            get { return _fileName; }
        }
    
  
        /// <summary>
        /// 文件URL
        /// </summary>
        private string _URL;
        /// <summary>
        /// 文件URL
        /// </summary>
        public string URL
        {
            set { _URL = value; }
            get { return _URL; }
        }
   
        /// <summary>
        /// 文件ID
        /// </summary>
        private Int64 _ID;
        /// <summary>
        /// 文件ID
        /// </summary>
        public Int64 ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
    }
}
