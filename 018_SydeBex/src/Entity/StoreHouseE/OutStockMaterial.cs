/*
 * Holds one material line as plain get/set properties over private fields. The fields are a long
 * ID, material name, code and ID, asset code and class, brand, spec, model, unit name, use place,
 * several reference values, and decimal quantities and a price. Nothing here computes or validates
 * anything. Decimals and longs start at 0, and strings start null.
 */
namespace SydeBex.Entity.StoreHouseE
{
    public class OutStockMaterial
    {
        /// <summary>
        /// ID, FromDetailID and FileID are longs, but MaterialID is a string, so it cannot be
        /// compared directly with the long MaterialID of MobileSchemeDetailE.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _MaterialName;
        public string MaterialName
        {
            get { return _MaterialName; }
            set { _MaterialName = value; }
        }

        private string _MaterialCode;
        public string MaterialCode
        {
            get { return _MaterialCode; }
            set { _MaterialCode = value; }
        }

        private string _MaterialID;
        public string MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        private string _AssetCode;
        public string AssetCode
        {
            get { return _AssetCode; }
            set { _AssetCode = value; }
        }

        /// <summary>
        /// BuyUnInStockAmount, MinUnitAmount and BackAmount are separate decimals with no rule
        /// linking them. Nothing here caps one by another, so a BackAmount of 12 beside a
        /// MinUnitAmount of 10 is stored as is.
        /// </summary>
        private decimal _BuyUnInStockAmount;
        public decimal BuyUnInStockAmount
        {
            get { return _BuyUnInStockAmount; }
            set { _BuyUnInStockAmount = value; }
        }

        private decimal _MinUnitAmount;
        public decimal MinUnitAmount
        {
            get { return _MinUnitAmount; }
            set { _MinUnitAmount = value; }
        }

        /// <summary>
        /// StockPrice is a decimal, unlike InStockMaterial.Price, which is text, and no total is
        /// derived from it here.
        /// </summary>
        private decimal _StockPrice;
        public decimal StockPrice
        {
            get { return _StockPrice; }
            set { _StockPrice = value; }
        }

        private decimal _BackAmount;
        public decimal BackAmount
        {
            get { return _BackAmount; }
            set { _BackAmount = value; }
        }

        private string _Brand;
        public string Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }

        private string _Spec;
        public string Spec
        {
            get { return _Spec; }
            set { _Spec = value; }
        }

        private string _Model;
        public string Model
        {
            get { return _Model; }
            set { _Model = value; }
        }
        /// <summary>
        /// RepairNo and BillNo are opaque strings that nothing here reads.
        /// </summary>
        private string _RepairNo;
        public string RepairNo
        {
            get { return _RepairNo; }
            set { _RepairNo = value; }
        }
        private string _BillNo;
        public string BillNo
        {
            get { return _BillNo; }
            set { _BillNo = value; }
        }
        /// <summary>
        /// An unset FromDetailID or FileID reads as 0, which cannot be told apart from an explicit
        /// 0.
        /// </summary>
        private long _FromDetailID;
        public long FromDetailID
        {
            get { return _FromDetailID; }
            set { _FromDetailID = value; }
        }
        private string _StoreHouseTypeName;
        public string StoreHouseTypeName
        {
            get { return _StoreHouseTypeName; }
            set { _StoreHouseTypeName = value; }
        }
        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        private string _MinUnitName;
        public string MinUnitName
        {
            get { return _MinUnitName; }
            set { _MinUnitName = value; }
        }
        private string _UsePlace;
        public string UsePlace
        {
            get { return _UsePlace; }
            set { _UsePlace = value; }
        }
        private string _AssetClassName;
        public string AssetClassName
        {
            get { return _AssetClassName; }
            set { _AssetClassName = value; }
        }
    }

}
