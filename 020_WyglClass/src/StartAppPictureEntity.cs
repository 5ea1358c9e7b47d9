/*
 * Plain data holder for a start-up picture record. Each property reads and writes its backing
 * field directly, with no validation and no derived values.
 */
using System;

namespace WyglClass 
{
    /// <summary>
    /// 实体类StartAppPictureEntity 的摘要说明
    /// </summary>
    public class StartAppPictureEntity
    {
        #region Model
        private long _ID;
        private long _CreateUserID;
        private string _CreateUserName;
        /// <summary>
        /// StartDate and EndDate are stored independently, and nothing here requires StartDate to
        /// come before EndDate.
        /// </summary>
        private DateTime _StartDate;
        private DateTime _EndDate;
        private string _Title;
        private long _FileID;
        /// <summary>
        /// IsStop is stored as an int, and the class places no limit on its value.
        /// </summary>
        private int _IsStop;
        /// <summary>
        /// Category and URL have no constructor parameter, so they can only be set through their
        /// properties.
        /// </summary>
        private int _Category;
        private string _URL;
        /// <summary>
        /// Leaves every field at its default: zero for the numbers, null for the strings and
        /// DateTime.MinValue for both dates.
        /// </summary>
        public StartAppPictureEntity()
        { }
        /// <summary>
        /// Fills eight of the ten fields. Category stays zero and URL stays null until they are set
        /// through their properties.
        /// </summary>
        public StartAppPictureEntity(
            long ID,
            long CreateUserID,
            string CreateUserName,
            DateTime StartDate,
            DateTime EndDate,
            string Title,
            long FileID,
            int IsStop
            )
        {
            this._ID = ID;
            this._CreateUserID = CreateUserID;
            this._CreateUserName = CreateUserName;
            this._StartDate = StartDate;
            this._EndDate = EndDate;
            this._Title = Title;
            this._FileID = FileID;
            this._IsStop = IsStop;
        }
        public long ID
        {
            set { _ID = value; }
            get { return _ID; }
        }
        public long CreateUserID
        {
            set { _CreateUserID = value; }
            get { return _CreateUserID; }
        }
        public string CreateUserName
        {
            set { _CreateUserName = value; }
            get { return _CreateUserName; }
        }
        public DateTime StartDate
        {
            set { _StartDate = value; }
            get { return _StartDate; }
        }
        public DateTime EndDate
        {
            set { _EndDate = value; }
            get { return _EndDate; }
        }
        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }
        public long FileID
        {
            set { _FileID = value; }
            get { return _FileID; }
        }
        public int IsStop
        {
            set { _IsStop = value; }
            get { return _IsStop; }
        }

        public int Category
        {
            set { _Category = value; }
            get { return _Category; }
        }

        public string URL
        {
            set { _URL = value; }
            get { return _URL; }
        }
        #endregion Model
    }
}
