/*
 * Carries one material line as plain get/set properties over private fields. The fields cover
 * naming and classification text, codes, unit, brand, spec and model, a quantity and price, an
 * apply date and two numeric identifiers. Only RKDetailId and FileID are long. Every other value,
 * including Price, Amount and ApplyDate, is a string that starts null and is stored without
 * parsing, formatting or validation.
 */
namespace SydeBex.Entity.StoreHouseE
{
    public class InStockMaterial
    {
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

        /// <summary>
        /// MaterialID is a string here, while MobileSchemeDetailE holds its MaterialID as a long,
        /// so moving a value between the two needs an explicit conversion.
        /// </summary>
        private string _MaterialID;
        public string MaterialID
        {
            get { return _MaterialID; }
            set { _MaterialID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private string _MaterialClassName;
        public string MaterialClassName
        {
            get { return _MaterialClassName; }
            set { _MaterialClassName = value; }
        }

        private string _MaterialType;
        public string MaterialType
        {
            get { return _MaterialType; }
            set { _MaterialType = value; }
        }

        private string _AssetCode;
        public string AssetCode
        {
            get { return _AssetCode; }
            set { _AssetCode = value; }
        }

        private string _NCCode;
        public string NCCode
        {
            get { return _NCCode; }
            set { _NCCode = value; }
        }

        private string _MinUnitName;
        public string MinUnitName
        {
            get { return _MinUnitName; }
            set { _MinUnitName = value; }
        }

        /// <summary>
        /// Price and Amount are text, not numbers, and the setters accept any text. A caller that
        /// computes with them must parse them and handle null or non-numeric values itself.
        /// </summary>
        private string _Price;
        public string Price
        {
            get { return _Price; }
            set { _Price = value; }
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

        private string _Amount;
        public string Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }

        /// <summary>
        /// An unset RKDetailId or FileID reads as 0, which cannot be told apart from an explicit 0.
        /// </summary>
        private long _RKDetailId;
        public long RKDetailId
        {
            get { return _RKDetailId; }
            set { _RKDetailId = value; }
        }

        private long _FileID;
        public long FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        /// <summary>
        /// ApplyDate is raw text with no date type or format check, so its format is whatever the
        /// writer supplied.
        /// </summary>
        private string _ApplyDate;
        public string ApplyDate
        {
            get { return _ApplyDate; }
            set { _ApplyDate = value; }
        }
    }
}
