/*
 * Two serializable data holders for batch stock. Both carry DataContract, and every property in
 * them is a DataMember, so DataContractSerializer carries all of their values. MaterialBatch
 * describes one batch: its remaining quantities and amounts, its original quantity, its taxed and
 * untaxed unit prices, and a long link to a detail line. MaterialBatchEntity carries a storehouse,
 * a material given both by code and by ID, a quantity and the current bill ID. Neither type
 * computes anything. Each property only reads or writes its own private field, so nothing here
 * keeps prices, balances or quantities consistent with one another.
 */
using System.Runtime.Serialization;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 库存_批次物料
    /// </summary>
    [DataContract]
    public class MaterialBatch
    {
        /// <summary>
        /// Starts as null. The setter keeps the value exactly as given, with no trimming and no
        /// format check.
        /// </summary>
        private string _batchNo;
        /// <summary>
        /// The decimal fields start at 0, so an instance that was never filled in reports zero
        /// stock and zero money rather than an absent value.
        /// </summary>
        private decimal _availableAmount;
        private decimal _availableBalance;
        private decimal _availableNoTaxAmount;
        private decimal _yamount;
        /// <summary>
        /// The taxed and untaxed prices are stored separately and neither is derived from the
        /// other. A caller that changes one must set the other itself.
        /// </summary>
        private decimal _price;
        private decimal _noTaxPrice;
        /// <summary>
        /// Has the same name and long type as StoreHouseBillDetailE.FromDetialID, so a value moves
        /// between the two without conversion. It reads 0 until set.
        /// </summary>
        private long _fromDetialID;

        /// <summary>
        /// 批次号
        /// </summary>
        [DataMember]
        public string BatchNO
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }

        /// <summary>
        /// 可用数量
        /// </summary>
        [DataMember]
        public decimal AvailableAmount
        {
            get { return _availableAmount; }
            set { _availableAmount = value; }
        }

        /// <summary>
        /// 可用金额
        /// </summary>
        [DataMember]
        public decimal AvailableBalance
        {
            get { return _availableBalance; }
            set { _availableBalance = value; }
        }

        /// <summary>
        /// 可用数量（不含税）
        /// </summary>
        [DataMember]
        public decimal AvailableNoTaxAmount
        {
            get { return _availableNoTaxAmount; }
            set { _availableNoTaxAmount = value; }
        }

        /// <summary>
        /// 原数量
        /// </summary>
        [DataMember]
        public decimal YAmount
        {
            get { return _yamount; }
            set { _yamount = value; }
        }

        /// <summary>
        /// 单价（含税）
        /// </summary>
        [DataMember]
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        /// 单价（不含税）
        /// </summary>
        [DataMember]
        public decimal NoTaxPrice
        {
            get { return _noTaxPrice; }
            set { _noTaxPrice = value; }
        }

        /// <summary>
        /// 批次物料ID
        /// </summary>
        [DataMember]
        public long FromDetialID
        {
            get { return _fromDetialID; }
            set { _fromDetialID = value; }
        }
    }
    /// <summary>
    /// 库存_批次物料（根据批次号和数量获取物料）
    /// </summary>
    [DataContract]
    public class MaterialBatchEntity
    {
        private long _storeHouseID;
        private string _materialCode;
        /// <summary>
        /// The material ID is a string here, while StoreHouseBillDetailE and the bill-line classes
        /// hold MaterialID as long. Moving an ID across needs a parse or a ToString.
        /// </summary>
        private string _materialID;
        /// <summary>
        /// Decimal quantity, so fractional amounts such as 2.5 are held exactly, without binary
        /// rounding.
        /// </summary>
        private decimal _amount;
        /// <summary>
        /// Reads 0 until a current bill is assigned.
        /// </summary>
        private long _storeHouseBillID;

        /// <summary>
        /// 库房ID
        /// </summary>
        [DataMember]
        public long StoreHouseID
        {
            get { return _storeHouseID; }
            set { _storeHouseID = value; }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [DataMember]
        public string MaterialCode
        {
            get { return _materialCode; }
            set { _materialCode = value; }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [DataMember]
        public string MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [DataMember]
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        /// <summary>
        /// 当前单据ID
        /// </summary>
        [DataMember]
        public long StoreHouseBillID
        {
            get { return _storeHouseBillID; }
            set { _storeHouseBillID = value; }
        }

    }
}
