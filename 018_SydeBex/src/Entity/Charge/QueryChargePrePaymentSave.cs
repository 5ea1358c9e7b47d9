/*
 * Collects the inputs for saving a prepayment: who pays for which house and charge item, the
 * amount, bill number, calculation period, payment type and channel, database selection, bank
 * details, and a block of goods, stock and sale fields. All members are plain field-backed
 * properties with no validation or conversion, so each value reaches the consumer exactly as the
 * caller set it.
 */
using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
   public  class QueryChargePrePaymentSave
    {
        /// <summary>
        /// The IDs are Int64 and read 0 until set; nothing in this class tells 0 apart from an
        /// assigned ID.
        /// </summary>
        private Int64 _houseID;

        public Int64 HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
        private Int64 _realDoUserID;

        public Int64 RealDoUserID
        {
            get { return _realDoUserID; }
            set { _realDoUserID = value; }
        }
        private Int64 _customerID;

        public Int64 CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
        private Int64 _chargeItemID;

        public Int64 ChargeItemID
        {
            get { return _chargeItemID; }
            set { _chargeItemID = value; }
        }
        /// <summary>
        /// Decimal keeps the amount exact in base 10; no sign or range check stops a negative or
        /// zero balance.
        /// </summary>
        private decimal _balance;

        public decimal Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        private string _remark;

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private string _billNo;

        public string BillNo
        {
            get { return _billNo; }
            set { _billNo = value; }
        }
        private Int64 _chargeid;

        public Int64 ChargeID
        {
            get { return _chargeid; }
            set { _chargeid = value; }
        }
        /// <summary>
        /// The calculation period is two strings, not DateTime values, so their format and whether
        /// the start comes before the end are left to the consumer.
        /// </summary>
        private string _calcStartDate;

        public string CalcStartDate
        {
            get { return _calcStartDate; }
            set { _calcStartDate = value; }
        }
        private string _calcEndDate;

        public string CalcEndDate
        {
            get { return _calcEndDate; }
            set { _calcEndDate = value; }
        }
        /// <summary>
        /// PayType, SquareTypeID, IsOrder and IsSplit are plain ints; the class defines no allowed
        /// codes, so any integer is stored.
        /// </summary>
        private int _payType;

        public int PayType
        {
            get { return _payType; }
            set { _payType = value; }
        }
        /// <summary>
        /// The backing field name differs in case from the property; SquareTypeID is an int here,
        /// while ChargePaidQueryEntity keeps a string under the same name.
        /// </summary>
        private int _squaretype;

        public int SquareTypeID
        {
            get { return _squaretype; }
            set { _squaretype = value; }
        }
        private int _isOrder;

        public int IsOrder
        {
            get { return _isOrder; }
            set { _isOrder = value; }
        }
        private int _isSplit;

        public int IsSplit
        {
            get { return _isSplit; }
            set { _isSplit = value; }
        }
        private string _customerName;

        public string CustomerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        private int _usingDBAccess;

        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }
        private string _dbid;

        public string DBID
        {
            get { return _dbid; }
            set { _dbid = value; }
        }
        /// <summary>
        /// ServicesID also appears as Int64 in ResultChargePrePaymentSave and
        /// ChargeDetailFromOrder.
        /// </summary>
        private Int64 _servicesid;

        public Int64 ServicesID
        {
            get { return _servicesid; }
            set { _servicesid = value; }
        }
        private string _houseShortName;

        public string HouseShortName
        {
            get { return _houseShortName; }
            set { _houseShortName = value; }
        }
        private string _payBankName;

        public string PayBankName
        {
            get { return _payBankName; }
            set { _payBankName = value; }
        }
        private string _payBankNo;

        public string PayBankNo
        {
            get { return _payBankNo; }
            set { _payBankNo = value; }
        }
        /// <summary>
        /// From here on each property is declared before its backing field; C# resolves members
        /// regardless of their order, so this has no effect.
        /// </summary>
        public string CarNum 
        {
            get { return _carNum; }
            set { _carNum = value; }
        }
        private string  _carNum;

        public string MeterType
        {
            get { return _meterType; }
            set { _meterType = value; }
        }
        private string _meterType;

        public int PayChannel
        {
            get { return _payChannel; }
            set { _payChannel = value; }
        }
        private int _payChannel;

        public int IsCarInterface
        {
            get { return _isCarInterface; }
            set { _isCarInterface = value; }
        }
        private int _isCarInterface;
        /// <summary>
        /// 报修类型
        /// </summary>
        public int RepairType
        {
            get { return repairType; }
            set { repairType = value; }
        }
        /// <summary>
        /// Unlike the surrounding fields this one has no underscore prefix; it is still private and
        /// reached only through RepairType.
        /// </summary>
        private int repairType;

        public int IsOffline
        {
            get { return _isOffline; }
            set { _isOffline= value; }
        }
        private int _isOffline;

        /// <summary>
        /// AutoID is a string, unlike the numeric IDs at the top of the class.
        /// </summary>
        public string AutoID
        {
            get { return _autoID; }
            set { _autoID = value; }
        }
        private string _autoID;

        /// <summary>
        /// From provideName down, properties use lower camel case, so any name-based mapping, such
        /// as serialization, sees them with that exact casing.
        /// </summary>
        public string provideName
        {
            get { return _provideName; }
            set { _provideName = value; }
        }
        private string _provideName;

        public string stockDate
        {
            get { return _stockDate; }
            set { _stockDate = value; }
        }
        private string _stockDate;

        public string goodsContractNo
        {
            get { return _goodsContractNo; }
            set { _goodsContractNo = value; }
        }
        private string _goodsContractNo;

        public string goodsSn
        {
            get { return _goodsSn; }
            set { _goodsSn = value; }
        }
        private string _goodsSn;

        public string goodsName
        {
            get { return _goodsName; }
            set { _goodsName = value; }
        }
        private string _goodsName;

        public string skuSn
        {
            get { return _skuSn; }
            set { _skuSn = value; }
        }
        private string _skuSn;

        /// <summary>
        /// Quantities, prices, totals and profit are all strings, so no numeric parsing or
        /// arithmetic check happens here; a value like 12.50 stays text until a consumer converts
        /// it.
        /// </summary>
        public string saleNum
        {
            get { return _saleNum; }
            set { _saleNum = value; }
        }
        private string _saleNum;


        public string salePrice
        {
            get { return _salePrice; }
            set { _salePrice = value; }
        }
        private string _salePrice;

        /// <summary>
        /// saleTotalPrice and saleProfit are independent fields; nothing computes them from saleNum
        /// and salePrice, so they can disagree.
        /// </summary>
        public string saleTotalPrice
        {
            get { return _saleTotalPrice; }
            set { _saleTotalPrice = value; }
        }
        private string _saleTotalPrice;

        public string saleProfit
        {
            get { return _saleProfit; }
            set { _saleProfit = value; }
        }
        private string _saleProfit;

        public string stockNum
        {
            get { return _stockNum; }
            set { _stockNum = value; }
        }
        private string _stockNum;


        public string stockPrice
        {
            get { return _stockPrice; }
            set { _stockPrice = value; }
        }
        private string _stockPrice;

        /// <summary>
        /// Likewise, stockTotalPrice is not derived from stockNum and stockPrice.
        /// </summary>
        public string stockTotalPrice
        {
            get { return _stockTotalPrice; }
            set { _stockTotalPrice = value; }
        }
        private string _stockTotalPrice;

        public string orderSn
        {
            get { return _orderSn; }
            set { _orderSn = value; }
        }
        private string _orderSn;

        /// <summary>
        /// saleDate, like stockDate, is free text with no date parsing.
        /// </summary>
        public string saleDate
        {
            get { return _saleDate; }
            set { _saleDate = value; }
        }
        private string _saleDate;

    }
}
