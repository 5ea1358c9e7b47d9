/*
 * One line of a stock bill. It points to its header through StoreHouseBillID and to a material and
 * batch. It holds quantity, taxed and untaxed price and amount, and balance. It also holds
 * loss-report dates and result, supplier and drawing-user details, links to a source line and a
 * back-flush line, the red flag, and production and validity dates. StoreHouseBillE_Save collects
 * these lines in its MaterialDetail list. The class has no serialization attributes and computes
 * nothing. Each property reads or writes one field, and six of those fields are public.
 */
using System;

using SydeBex.Entity.StorageEntity;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 单据明细E
    /// </summary>
    public class StoreHouseBillDetailE
    {
        private long _id;
        /// <summary>
        /// Reads 0 until set. Nothing here checks that it matches the ID of the
        /// StoreHouseBillE_Save whose list holds this line.
        /// </summary>
        private long _storehousebillid;
        private long _orderid;
        private long _materialid;
        private string _batchno;
        /// <summary>
        /// Amount, Price and Balance are independent. A line with Amount 4 and Price 1.25 keeps
        /// Balance at 0 until it is set, rather than 5.
        /// </summary>
        private decimal _amount;
        private decimal _price;
        private long _updateuserid;	
        private DateTime _updatedate;
        /// <summary>
        /// The loss dates default to DateTime.MinValue, so a line that was never filled as a loss
        /// report still carries that value in both.
        /// </summary>
        private DateTime _lossmaterialoutdate;
        private string _losscheckresult;
        private string _remark;
        private DateTime _lossmaterialbuydate;
        private decimal _balance;
        private long _costcheckitemid;
        private long _drawuserid;
        private string _purvey;
        private string _purveyphone;
        /// <summary>
        /// FromDetialID and BackflushDetailId are long links that read 0 until set.
        /// </summary>
        private long _fromdetialid;
        private long _backflushdetailid;
        private string _invoiceno;
        /// <summary>
        /// An int flag with no range check.
        /// </summary>
        private int _redbackflag;
        /// <summary>
        /// ProductDate and ValidDate are stored as given. Nothing here checks that ValidDate falls
        /// after ProductDate.
        /// </summary>
        private DateTime _productdate;
        private DateTime _validdate;
        /// <summary>
        /// PurveyID sits beside the free-text Purvey and PurveyPhone, and DrawUserName beside
        /// DrawUserID. None of these is derived from another.
        /// </summary>
        private long _purveyid;
        private string _drawusername;

        /// <summary>
        /// These six fields are public, so code can set them directly or through the matching
        /// properties below. Both routes change the same value.
        /// </summary>
        public long _buyBillDetailID;
        /// <summary>
        /// A long here, while StoreHouseOutBillDetail.ApplyBillDetailID is a string.
        /// </summary>
        public long _applyBillDetailID;
        /// <summary>
        /// The untaxed price and amount are stored independently of Price and Amount. This class
        /// performs no conversion between taxed and untaxed values.
        /// </summary>
        public decimal _noTaxPrice;
        public decimal _noTaxAmount;
        public string _inOutUsage;
        public string _inOutProject;

        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 主表ID
        /// </summary>
        public long StoreHouseBillID
        {
            get { return _storehousebillid; }
            set { _storehousebillid = value; }
        }		
        /// <summary>
        /// 备用
        /// </summary>
        public long OrderID
        {
            get { return _orderid; }
            set { _orderid = value; }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }		
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _batchno; }
            set { _batchno = value; }
        }		
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }		
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }		
        /// <summary>
        ///操作人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }		
        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }		
        /// <summary>
        /// 报损物料出库日期
        /// </summary>
        public DateTime LossMaterialOutDate
        {
            get { return _lossmaterialoutdate; }
            set { _lossmaterialoutdate = value; }
        }		
        /// <summary>
        /// 报损物料质检结果
        /// </summary>
        public string LossCheckResult
        {
            get { return _losscheckresult; }
            set { _losscheckresult = value; }
        }		
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }		
        /// <summary>
        /// 报损物料采购日期
        /// </summary>
        public DateTime LossMaterialBuyDate
        {
            get { return _lossmaterialbuydate; }
            set { _lossmaterialbuydate = value; }
        }		
        /// <summary>
        /// 余额
        /// </summary>
        public decimal Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }		
        /// <summary>
        /// 成本核算项ID
        /// </summary>
        public long CostCheckItemID
        {
            get { return _costcheckitemid; }
            set { _costcheckitemid = value; }
        }		
        /// <summary>
        /// 领用人
        /// </summary>
        public long DrawUserID
        {
            get { return _drawuserid; }
            set { _drawuserid = value; }
        }		
        /// <summary>
        /// 供应商
        /// </summary>
        public string Purvey
        {
            get { return _purvey; }
            set { _purvey = value; }
        }		
        public string PurveyPhone
        {
            get { return _purveyphone; }
            set { _purveyphone = value; }
        }		
        /// <summary>
        /// 录入时该物料的来源
        /// </summary>
        public long FromDetialID
        {
            get { return _fromdetialid; }
            set { _fromdetialid = value; }
        }		
        /// <summary>
        /// 回冲单据明细号
        /// </summary>
        public long BackflushDetailId
        {
            get { return _backflushdetailid; }
            set { _backflushdetailid = value; }
        }		
        /// <summary>
        /// 发票编号
        /// </summary>
        public string InvoiceNo
        {
            get { return _invoiceno; }
            set { _invoiceno = value; }
        }		
        /// <summary>
        ///0：正常1：红冲
        /// </summary>
        public int RedBackFlag
        {
            get { return _redbackflag; }
            set { _redbackflag = value; }
        }		
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime ProductDate
        {
            get { return _productdate; }
            set { _productdate = value; }
        }		
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime ValidDate
        {
            get { return _validdate; }
            set { _validdate = value; }
        }		
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long PurveyID
        {
            get { return _purveyid; }
            set { _purveyid = value; }
        }		
        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string DrawUserName
        {
            get { return _drawusername; }
            set { _drawusername = value; }
        }

        public long BuyBillDetailID
        {
            get { return _buyBillDetailID; }
            set { _buyBillDetailID = value; }
        }
        public long ApplyBillDetailID
        {
            get { return _applyBillDetailID; }
            set { _applyBillDetailID = value; }
        }

        public decimal NoTaxPrice
        {
            get { return _noTaxPrice; }
            set { _noTaxPrice = value; }
        }
        public decimal NoTaxAmount
        {
            get { return _noTaxAmount; }
            set { _noTaxAmount = value; }
        }
        public string InOutUsage
        {
            get { return _inOutUsage; }
            set { _inOutUsage = value; }
        }
        public string InOutProject
        {
            get { return _inOutProject; }
            set { _inOutProject = value; }
        }
    }
}
