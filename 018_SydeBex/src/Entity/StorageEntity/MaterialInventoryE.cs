/*
 * Holds an inventory ID and class ID, a result text and three int codes, together with plan dates,
 * name and code text, a keyword, and a page index and size. Each member is an expression-bodied
 * property that reads and writes its own field. PlanBeginDate and PlanEndDate are strings rather
 * than DateTime, so no parsing or ordering check happens here; an end before a begin is kept as
 * given.
 */
namespace SydeBex.Entity.StorageEntity
{
    public class MaterialInventoryE
    {
        private long _id;
        private long _materialClassID;
        /// <summary>
        /// Free text with no allowed set of values enforced.
        /// </summary>
        private string _inventoryResult;
        /// <summary>
        /// InventoryType, InventoryGrade and SchemeStatus are unchecked ints, so which numbers are
        /// valid is decided outside this class.
        /// </summary>
        private int _inventoryType;
        private int _inventoryGrade;
        private int _schemeStatus;
        private string _planBeginDate;
        private string _planEndDate;
        private string _materialName;
        private string _materialCode;
        /// <summary>
        /// A string that is not combined here with MaterialName or MaterialCode.
        /// </summary>
        private string _keyWord;
        /// <summary>
        /// PageIndex and PageSize default to 0 and accept any int, including negatives.
        /// </summary>
        private int _pageIndex;
        private int _pageSize;

        public long ID
        {
            get => this._id;
            set => this._id = value;
        }

        public long MaterialClassID
        {
            get => this._materialClassID;
            set => this._materialClassID = value;
        }

        public string InventoryResult
        {
            get => this._inventoryResult;
            set => this._inventoryResult = value;
        }

        public int InventoryType
        {
            get => this._inventoryType;
            set => this._inventoryType = value;
        }

        public int InventoryGrade
        {
            get => this._inventoryGrade;
            set => this._inventoryGrade = value;
        }

        public int SchemeStatus
        {
            get => this._schemeStatus;
            set => this._schemeStatus = value;
        }

        public string PlanBeginDate
        {
            get => this._planBeginDate;
            set => this._planBeginDate = value;
        }

        public string PlanEndDate
        {
            get => this._planEndDate;
            set => this._planEndDate = value;
        }

        public string MaterialName
        {
            get => this._materialName;
            set => this._materialName = value;
        }

        public string MaterialCode
        {
            get => this._materialCode;
            set => this._materialCode = value;
        }

        public string KeyWord
        {
            get => this._keyWord;
            set => this._keyWord = value;
        }

        public int PageIndex
        {
            get => this._pageIndex;
            set => this._pageIndex = value;
        }

        public int PageSize
        {
            get => this._pageSize;
            set => this._pageSize = value;
        }
    }
}
