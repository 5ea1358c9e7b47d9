/*
 * Holds one ID with its ItemResult, ItemRemark and OpUserID as settable properties with no
 * validation, so unset numbers read 0 and an unset remark is null.
 */
namespace SydeBex.Entity
{
    public class RequestPublicRoomItemSave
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

        /// <summary>
        /// ItemRemark is passed through as given, and an empty string and null stay distinct
        /// values.
        /// </summary>
        private string _itemRemark;
        public string ItemRemark
        {
            get { return this._itemRemark; }
            set { this._itemRemark = value; }
        }

        private long _opUserID;
        public long OpUserID
        {
            get { return this._opUserID; }
            set { this._opUserID = value; }
        }


    }
}
