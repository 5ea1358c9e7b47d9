/*
 * Holds one item's ID, ItemResult, ItemRemark, a FileID, an OpUserID and an OpDate, all as plain
 * settable properties with no checks.
 */
namespace SydeBex.Entity
{
    public class ResponsePublicRoomItemDetail
    {
        private long _id;
        public long ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private int _itemResult;
        public int ItemResult
        {
            get { return this._itemResult; }
            set { this._itemResult = value; }
        }

        private string _itemRemark;
        public string ItemRemark
        {
            get { return this._itemRemark; }
            set { this._itemRemark = value; }
        }

        /// <summary>
        /// FileID is a long that reads 0 when unset, and nothing here ties it to any file.
        /// </summary>
        private long _fileID;
        public long FileID
        {
            get { return this._fileID; }
            set { this._fileID = value; }
        }

        private long _opUserID;
        public long OpUserID
        {
            get { return this._opUserID; }
            set { this._opUserID = value; }
        }

        /// <summary>
        /// OpDate is a string, not a DateTime, so its format is whatever the setter passes, and
        /// nothing parses or checks it.
        /// </summary>
        private string _opDate;
        public string OpDate
        {
            get { return this._opDate; }
            set { this._opDate = value; }
        }


    }
}
