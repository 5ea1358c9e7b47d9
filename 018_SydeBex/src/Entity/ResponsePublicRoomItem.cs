/*
 * Holds one item's ID, ItemName, ItemContent and ItemResult as plain mutable properties.
 */
namespace SydeBex.Entity
{
    public class ResponsePublicRoomItem
    {
        private long _id;
        public long ID
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private string _itemName;
        public string ItemName
        {
            get { return this._itemName; }
            set { this._itemName = value; }
        }

        private string _itemContent;
        public string ItemContent
        {
            get { return this._itemContent; }
            set { this._itemContent = value; }
        }

        /// <summary>
        /// ItemResult is an unconstrained int that reads 0 when never set, so a result of 0 cannot
        /// be told apart from an unset one.
        /// </summary>
        private int _itemResult;
        public int ItemResult
        {
            get { return this._itemResult; }
            set { this._itemResult = value; }
        }


    }
}
