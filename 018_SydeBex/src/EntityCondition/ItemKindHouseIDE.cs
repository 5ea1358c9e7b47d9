/*
 * Pairs an ItemKind with a HouseID as settable properties.
 */
namespace SydeBex.EntityCondition
{
    public class ItemKindHouseIDE
    {
        /// <summary>
        /// ItemKind is a short, so it holds only values from -32768 to 32767.
        /// </summary>
        private short _itemKind;
        public short ItemKind
        {
            get { return this._itemKind; }
            set { this._itemKind = value; }
        }

        private long _houseID;
        public long HouseID
        {
            get { return this._houseID; }
            set { this._houseID = value; }
        }


    }
}
