/*
 * Models one purchase bill line as an entity derived from NSEntityBase. It links to its purchase
 * request and request line by id, and can also hold the related MaterialEntity and
 * ApplyBuyBillEntity objects. Prices, quantities and tax amounts are stored as given. The only
 * derived value is the read-only BuyTotalMoney, which prefers a positive stored TotalBuyMoney and
 * otherwise multiplies BuyPrice by BuyMount. Compared with BuyBillDetailE, the delivery date here
 * is a DateTime rather than a filtered string and the tax rate is a string rather than a long, so
 * moving data between the two needs conversion.
 */
using System;
using COSystemLib.Base;
namespace WyglClass.StoreHouse.Model
{
    public class BuyBillDetailEntity : NSEntityBase
    {
        /// <summary>
        /// 入库单ID
        /// </summary>
        private long _materialBuyBillID;
        public long MaterialBuyBillID { get { return _materialBuyBillID; } set { _materialBuyBillID = value; } }

        /// <summary>
        /// 申购单Id
        /// </summary>
        private long _materialApplyBuyBillID;
        public long MaterialApplyBuyBillID { get { return _materialApplyBuyBillID; } set { _materialApplyBuyBillID = value; } }

        /// <summary>
        /// 申购单明细Id
        /// </summary>
        private long _materialApplyBuyBillDetailID;
        public long MaterialApplyBuyBillDetailID { get { return _materialApplyBuyBillDetailID; } set { _materialApplyBuyBillDetailID = value; } }

        /// <summary>
        /// 物料Id
        /// </summary>
        private long _materialID;
        public long MaterialID { get { return _materialID; } set { _materialID = value; } }

        /// <summary>
        /// 物料实体
        /// </summary>
        private MaterialEntity _material;
        /// <summary>
        /// Setting Material does not update MaterialID, and setting MaterialID does not update
        /// Material, so both must be set to agree.
        /// </summary>
        public MaterialEntity Material { get { return _material; } set { _material = value; } }

        /// <summary>
        /// 采购单价
        /// </summary>
        private decimal _buyPrice;
        public decimal BuyPrice { get { return _buyPrice; } set { _buyPrice = value; } }

        /// <summary>
        /// 采购数量
        /// </summary>
        private decimal _buyMount;
        public decimal BuyMount { get { return _buyMount; } set { _buyMount = value; } }

        /// <summary>
        /// 总价
        /// </summary>
        private decimal _totalBuyMoney;
        /// <summary>
        /// BuyTotalMoney treats a value of zero or below as not set and computes the total instead.
        /// </summary>
        public decimal TotalBuyMoney { get { return _totalBuyMoney; } set { _totalBuyMoney = value; } }

        /// <summary>
        /// 申购单价
        /// </summary>
        private decimal _applyBuyPrice;
        public decimal ApplyBuyPrice { get { return _applyBuyPrice; } set { _applyBuyPrice = value; } }

        /// <summary>
        /// 申购数量
        /// </summary>
        private decimal _applyBuyMount;
        public decimal ApplyBuyMount { get { return _applyBuyMount; } set { _applyBuyMount = value; } }

        /// <summary>
        /// 入库单总价
        /// </summary>
        public decimal BuyTotalMoney
        {
            // There is no setter, so this total changes only through TotalBuyMoney, BuyPrice or
            // BuyMount.
            get
            {
                // A positive stored total wins; zero or a negative value falls back to the rounded
                // product. Example: with TotalBuyMoney 0, BuyPrice 1.23456 and BuyMount 2, the
                // product 2.46912 rounds to 2.4691. With TotalBuyMoney 40 the result is 40
                // whatever the price. Math.Round without a mode rounds exact midpoints to the even
                // digit.
                if (TotalBuyMoney > 0)
                    return TotalBuyMoney;
                else
                    return Math.Round(BuyPrice * BuyMount, 4);
            }
        }

        /// <summary>
        /// 供应商交货日期
        /// </summary>
        private DateTime _materialDeliveryDate;
        /// <summary>
        /// DateTime is a value type, so an unset date reads as 0001-01-01. Unlike BuyBillDetailE,
        /// this class does not hide early dates.
        /// </summary>
        public DateTime MaterialDeliveryDate { get { return _materialDeliveryDate; } set { _materialDeliveryDate = value; } }

        /// <summary>
        /// 申购单
        /// </summary>
        private ApplyBuyBillEntity _applyBuyBill;
        /// <summary>
        /// Independent of MaterialApplyBuyBillID; assigning one leaves the other unchanged.
        /// </summary>
        public ApplyBuyBillEntity ApplyBuyBill { get { return _applyBuyBill; } set { _applyBuyBill = value; } }

        /// <summary>
        /// 已经被来货通知单记录的数量
        /// </summary>
        private decimal _countInArrivalBill;
        /// <summary>
        /// Stored as given; nothing here compares it with BuyMount.
        /// </summary>
        public decimal CountInArrivalBill { get { return _countInArrivalBill; } set { _countInArrivalBill = value; } }

        private string _taxRate;
        /// <summary>
        /// Unlike BuyBillDetailE, the tax rate here is free text, so it must be parsed before it
        /// can be used in any calculation.
        /// </summary>
        public string TaxRate { get { return _taxRate; } set { _taxRate = value; } }
        private decimal _noTaxPrice;
        public decimal NoTaxPrice { get { return _noTaxPrice; } set { _noTaxPrice = value; } }
        private decimal _noTaxAmount;
        public decimal NoTaxAmount { get { return _noTaxAmount; } set { _noTaxAmount = value; } }
        private string _buyBillNo;
        public string BuyBillNo { get { return _buyBillNo; } set { _buyBillNo = value; } }
        private string _purveyID;
        public string PurveyID { get { return _purveyID; } set { _purveyID = value; } }
        private string _purveyName;
        public string PurveyName { get { return _purveyName; } set { _purveyName = value; } }
        private string _priceChangeExplain;
        public string PriceChangeExplain { get { return _priceChangeExplain; } set { _priceChangeExplain = value; } }
        private string _purveyChangeExplain;
        public string PurveyChangeExplain { get { return _purveyChangeExplain; } set { _purveyChangeExplain = value; } }
        private string _usage;
        public string Usage { get { return _usage; } set { _usage = value; } }
        private string _materialCategory;
        public string MaterialCategory { get { return _materialCategory; } set { _materialCategory = value; } }
        private string _materialCategoryName;
        public string MaterialCategoryName { get { return _materialCategoryName; } set { _materialCategoryName = value; } }
        private string _applyType;
        public string ApplyType { get { return _applyType; } set { _applyType = value; } }
        private string _applyClassify;
        public string ApplyClassify { get { return _applyClassify; } set { _applyClassify = value; } }
        //大单位
        private string _bigUnit; 
        /// <summary>
        /// BigUnit and UnitExchangeRatio are plain strings. Nothing here converts BuyMount or
        /// BuyPrice between small and big units, so callers must parse the ratio and apply it
        /// themselves.
        /// </summary>
        public string BigUnit { get { return _bigUnit; } set { _bigUnit = value; } }
        //小单位换算成大单位的系数
        private string _unitExchangeRatio;
        public string UnitExchangeRatio { get { return _unitExchangeRatio; } set { _unitExchangeRatio = value; } }
        private string _applyStoreHouseName;
        public string ApplyStoreHouseName { get { return _applyStoreHouseName; } set { _applyStoreHouseName = value; } }
        private string _applyCompanyName;
        public string ApplyCompanyName { get { return _applyCompanyName; } set { _applyCompanyName = value; } }
        private string _applyStoreHouseAddress;
        public string ApplyStoreHouseAddress { get { return _applyStoreHouseAddress; } set { _applyStoreHouseAddress = value; } }
        //申购明细备注
        private string _applyBuyDetailRemark;
        /// <summary>
        /// A free-text remark copied alongside the request line, stored as given.
        /// </summary>
        public string ApplyBuyDetailRemark { get { return _applyBuyDetailRemark; } set { _applyBuyDetailRemark = value; } }

        //库存数量
        private decimal _stockAmount;
        /// <summary>
        /// A stored stock figure that this class never recomputes, so it reflects only what was
        /// last assigned.
        /// </summary>
        public decimal StockAmount { get { return _stockAmount; } set { _stockAmount = value; } }

    }
}
