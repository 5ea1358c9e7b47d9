/*
 * Holds one purchase bill line as a flat set of plain properties: bill and request links, material
 * details, reference, requested and purchase prices and quantities, unit names, tax figures,
 * supplier fields and classification strings. Nearly every property simply reads and writes its
 * backing field, so values are kept exactly as assigned, with no validation and no computed
 * totals. The exception is MaterialDeliveryDate, whose getter returns an empty string for text it
 * cannot parse and for dates on or before the end of 1990. Unlike BuyBillDetailEntity, it holds
 * material and supplier data as strings and numbers rather than as related objects.
 */
using System;
namespace WyglClass.StoreHouse.Model
{
    /// <summary>
    /// Nothing here derives one value from another, so totals such as BuyTotalMoney, TotalInAmount
    /// and NoTaxAmount must be computed and assigned by whoever fills the object.
    /// </summary>
    public class BuyBillDetailE
    {
        /// <summary>
        /// Id
        /// </summary>
        private long _id;
        public long ID { get { return _id; } set { _id = value; } }

        /// <summary>
        /// 单号,来货通知单，入库单都可以在页面上给一个单号。
        /// </summary>
        private string _billNo;
        public string BillNo { get { return _billNo; } set { _billNo = value; } }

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
        /// 材料编码
        /// </summary>
        private string _materialCode;
        public string MaterialCode { get { return _materialCode; } set { _materialCode = value; } }

        /// <summary>
        /// 材料名称
        /// </summary>
        private string _materialName;
        public string MaterialName { get { return _materialName; } set { _materialName = value; } }

        /// <summary>
        /// 品牌
        /// </summary>
        private string _brand;
        public string Brand { get { return _brand; } set { _brand = value; } }

        /// <summary>
        /// 规格
        /// </summary>
        private string _spec;
        public string Spec { get { return _spec; } set { _spec = value; } }

        /// <summary>
        /// 参考单价
        /// </summary>
        private decimal _refPrice;
        /// <summary>
        /// RefPrice is kept apart from RefBigPrice below, and nothing converts between the
        /// small-unit and big-unit prices, so the caller must keep the two consistent.
        /// </summary>
        public decimal RefPrice { get { return _refPrice; } set { _refPrice = value; } }
        //参考大单价
        private decimal _refBigPrice;
        public decimal RefBigPrice { get { return _refBigPrice; } set { _refBigPrice = value; } }

        /// <summary>
        /// 采购单价
        /// </summary>
        private decimal _buyPrice;
        public decimal BuyPrice { get { return _buyPrice; } set { _buyPrice = value; } }

        /// <summary>
        /// 采购数量
        /// </summary>
        private decimal _buyMount;
        /// <summary>
        /// Quantities are decimal, so fractional amounts such as 2.5 are accepted as they are.
        /// </summary>
        public decimal BuyMount { get { return _buyMount; } set { _buyMount = value; } }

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
        /// 总价
        /// </summary>
        private decimal _buyTotalMoney;
        /// <summary>
        /// Stored as assigned. BuyTotalMoney in BuyBillDetailEntity falls back to BuyPrice *
        /// BuyMount, but this one does not.
        /// </summary>
        public decimal BuyTotalMoney { get { return _buyTotalMoney; } set { _buyTotalMoney = value; } }

        /// <summary>
        /// 小单位名称
        /// </summary>
        private string _unitName;
        public string UnitName { get { return _unitName; } set { _unitName = value; } }

        /// <summary>
        /// 大单位名称  
        /// </summary>
        private string _bigUnitName;
        public string BigUnitName { get { return _bigUnitName; } set { _bigUnitName = value; } }

        /// <summary>
        /// 供应商交货日期
        /// </summary>
        private string _materialDeliveryDate;
        /// <summary>
        /// Only the getter filters the value, so what is read back can differ from what was set.
        /// </summary>
        public string MaterialDeliveryDate
        {
            get
            {
                // Convert.ToDateTime parses with the current culture. A null string gives
                // DateTime.MinValue and so takes the empty branch, while text that cannot be
                // parsed throws and is caught below.
                try
                {
                    // The cutoff is exclusive. For example, "2015-06-01" is later and is returned
                    // in its original text form, not reformatted, while "1990-12-31" itself is not
                    // later and yields "", as does "0001-01-01".
                    if (Convert.ToDateTime(_materialDeliveryDate) > Convert.ToDateTime("1990-12-31"))
                    {
                        return _materialDeliveryDate;
                    }
                    else
                    {
                        return "";
                    }
                }
                catch (Exception)
                {
                    // Unparseable text such as "abc" or an empty string also reads back as "", so
                    // a bad date and a missing date look the same to callers.
                    return "";
                }
            }
            set
            {
                // The setter stores the value verbatim with no check; the filtering happens only
                // on read.
                _materialDeliveryDate = value;
            }
        }

        /// <summary>
        /// 已经被来货通知单记录的数量
        /// </summary>
        private decimal _countInArrivalBill;
        /// <summary>
        /// Stored as given; nothing here keeps it at or below BuyMount.
        /// </summary>
        public decimal CountInArrivalBill { get { return _countInArrivalBill; } set { _countInArrivalBill = value; } }

        /// <summary>
        /// 总价
        /// </summary>
        private decimal _totalInAmount;
        /// <summary>
        /// Set independently of BuyTotalMoney; the two fields are not linked.
        /// </summary>
        public decimal TotalInAmount { get { return _totalInAmount; } set { _totalInAmount = value; } }

        private long _fileID;
        public long FileID { get { return _fileID; } set { _fileID = value; } }

        private long _taxRate;
        /// <summary>
        /// The tax rate is held twice, as a long here and as text in TaxRateP. They are not
        /// synchronised, so whoever sets one must also set the other.
        /// </summary>
        public long TaxRate { get { return _taxRate; } set { _taxRate = value; } }

        private string _taxRateP;
        public string TaxRateP { get { return _taxRateP; } set { _taxRateP = value; } }
        private decimal _noTaxPrice;
        /// <summary>
        /// NoTaxPrice and NoTaxAmount are stored values and are not derived from BuyPrice, BuyMount
        /// or TaxRate.
        /// </summary>
        public decimal NoTaxPrice { get { return _noTaxPrice; } set { _noTaxPrice = value; } }
        private decimal _noTaxAmount;
        public decimal NoTaxAmount { get { return _noTaxAmount; } set { _noTaxAmount = value; } }
        private string _buyBillNo;
        public string BuyBillNo { get { return _buyBillNo; } set { _buyBillNo = value; } }

        private string _purveyID;
        /// <summary>
        /// PurveyID is a string, while PurveyIDFromBuyBillDetail below is a long. They are separate
        /// fields, and writing one leaves the other unchanged.
        /// </summary>
        public string PurveyID { get { return _purveyID; } set { _purveyID = value; } }

        private string _purveyName;
        public string PurveyName { get { return _purveyName; } set { _purveyName = value; } }

        //供应商ID供来货表使用
        private long _purveyIDFromBuyBillDetail;
        public long PurveyIDFromBuyBillDetail { get { return _purveyIDFromBuyBillDetail; } set { _purveyIDFromBuyBillDetail = value; } }
        private string _purveyCompanyNameFromBuyBillDetail;
        /// <summary>
        /// The supplier name and phone here are separate from PurveyName and are filled
        /// independently.
        /// </summary>
        public string PurveyCompanyNameFromBuyBillDetail { get { return _purveyCompanyNameFromBuyBillDetail; } set { _purveyCompanyNameFromBuyBillDetail = value; } }
        private string _purveyPhoneFromBuyBillDetail;
        public string PurveyPhoneFromBuyBillDetail { get { return _purveyPhoneFromBuyBillDetail; } set { _purveyPhoneFromBuyBillDetail = value; } }
        private string _priceChangeExplain;
        /// <summary>
        /// Free-text explanations are stored as given, including null.
        /// </summary>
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
        /// <summary>
        /// ApplyType and ApplyClassify are plain strings, and no set of allowed values is enforced
        /// here.
        /// </summary>
        public string ApplyType { get { return _applyType; } set { _applyType = value; } }
        private string _applyClassify;
        public string ApplyClassify { get { return _applyClassify; } set { _applyClassify = value; } }
    }
}
