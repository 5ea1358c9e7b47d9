/*
 * Pairs a store house ID with a material code and a material bar code, using four settable
 * properties over private fields. Both IDs default to 0 and both strings to null. Nothing here
 * checks that the code and bar code belong together.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialCao
    {
        private long _id;
        private long _storeHouseID;
        private string _materialCode;
        /// <summary>
        /// Stored as text, so leading zeros and non-digit characters are kept exactly as assigned.
        /// </summary>
        private string _materialBarCode;

        public long ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        public long StoreHouseID
        {
            get
            {
                return this._storeHouseID;
            }
            set
            {
                this._storeHouseID = value;
            }
        }

        public string MaterialCode
        {
            get
            {
                return this._materialCode;
            }
            set
            {
                this._materialCode = value;
            }
        }

        public string MaterialBarCode
        {
            get
            {
                return this._materialBarCode;
            }
            set
            {
                this._materialBarCode = value;
            }
        }
    }
}
