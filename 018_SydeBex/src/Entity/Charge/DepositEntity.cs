/*
 * Data shapes for taking and querying deposits. DepositEntity carries one deposit payment with its
 * list of ChargeDepositDetail lines, QueryChargeDepositResult carries filter and paging values for
 * a deposit lookup, and ResultChargeDepositResult is one returned record. Every property directly
 * reads and writes its field with no validation, so unset strings and the Detail list start as
 * null and numbers start at 0. Several fields that appear in more than one class use a different
 * type in each, which matters when copying values between them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace SydeBex.Entity.Charge
{
    public class DepositEntity
    {
        private string orderNo;
        /// <summary>
        /// Nothing ties PayAmount to the detail lines: it is not computed from their Balance
        /// values, so the two agree only if the caller keeps them consistent.
        /// </summary>
        private decimal payAmount;
        private string contractNo;
        private long houseID;
        private long customerID;
        private string customerName;
        /// <summary>
        /// Starts null, so code that adds to or iterates Detail has to assign a list first.
        /// </summary>
        private List<ChargeDepositDetail> detail;
        private int usingDBAccess;
        private string dBID;
        /// <summary>
        /// 平台唯一订单号
        /// </summary>
        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }
        /// <summary>
        /// 定金收取金额
        /// </summary>
        public decimal PayAmount
        {
            get { return payAmount; }
            set { payAmount = value; }
        }
        /// <summary>
        /// 签约单号
        /// </summary>
        public string ContractNo
        {
            get { return contractNo; }
            set { contractNo = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return customerID; }
            set { customerID = value; }
        }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }
        /// <summary>
        /// 明细记录
        /// </summary>
        public List<ChargeDepositDetail> Detail
        {
            get { return detail; }
            set { detail = value; }
        }
        /// <summary>
        /// 是否使用数据库
        /// </summary>
        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }
        /// <summary>
        /// 数据库ID
        /// </summary>
        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }

        /// <summary>
        /// Held as a string here while ResultChargeDepositResult.SquareTypeID is an int, so moving
        /// the value between them needs a conversion that can fail on non-numeric text.
        /// </summary>
        private string squareTypeID;

        public string SquareTypeID
        {
            get { return squareTypeID; }
            set { squareTypeID = value; }
        }

        /// <summary>
        /// Stored as raw text with no date format check.
        /// </summary>
        private string operationDate;

        public string OperationDate
        {
            get { return operationDate; }
            set { operationDate = value; }
        }
    }
    /// <summary>
    /// 收费明细记录
    /// </summary>
    public class ChargeDepositDetail
    {
        /// <summary>
        /// A long, like ResultChargeDepositResult.ChargeID, so a detail line and a returned record
        /// can be paired by it.
        /// </summary>
        private long chargeID;
        /// <summary>
        /// 费项ID
        /// </summary>
        public long ChargeID
        {
            get { return chargeID; }
            set { chargeID = value; }
        }
        /// <summary>
        /// Decimal here, but the returned record's Balance is a string, so the value has to be
        /// formatted or parsed when it crosses between the two.
        /// </summary>
        private decimal balance;
        /// <summary>
        /// 收费金额
        /// </summary>
        public decimal Balance
        {
            get { return balance; }
            set { balance = value; }
        }
        private string remark;
        /// <summary>
        /// 费项备注
        /// </summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// 支付宝记录号
        /// </summary>
        public string AlipayRelationID { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo { get; set; }
    }


    /// <summary>
    /// 查询客户定金参数类
    /// </summary>
    public class QueryChargeDepositResult
    {
        private long houseid;

        public long HouseID
        {
            get { return houseid; }
            set { houseid = value; }
        }
        private long customerid;

        public long CustomerID
        {
            get { return customerid; }
            set { customerid = value; }
        }
        private string housename;

        public string HouseName
        {
            get { return housename; }
            set { housename = value; }
        }
        private string houseshortname;

        public string HouseShortName
        {
            get { return houseshortname; }
            set { houseshortname = value; }
        }
        private string customername;

        public string CustomerName
        {
            get { return customername; }
            set { customername = value; }
        }
        /// <summary>
        /// PayBeginDate and PayEndDate are separate strings: nothing checks that both are set or
        /// that they are in order.
        /// </summary>
        private string paybegindate;

        public string PayBeginDate
        {
            get { return paybegindate; }
            set { paybegindate = value; }
        }
        private string payenddate;

        public string PayEndDate
        {
            get { return payenddate; }
            set { payenddate = value; }
        }
        /// <summary>
        /// RecordCount and CurIndex are strings, so any numeric use needs parsing, and the caller
        /// has to handle text that is not a number.
        /// </summary>
        private string recordcount;

        public string RecordCount
        {
            get { return recordcount; }
            set { recordcount = value; }
        }
        private string curindex;

        public string CurIndex
        {
            get { return curindex; }
            set { curindex = value; }
        }

        private int usingDBAccess;

        public int UsingDBAccess
        {
            get { return usingDBAccess; }
            set { usingDBAccess = value; }
        }
        /// <summary>
        /// An int, as on ChargeEasyPaidEntity; this class attaches no meaning to its values.
        /// </summary>
        private int isAll;

        public int IsAll
        {
            get { return isAll; }
            set { isAll = value; }
        }
        private string dBID;

        public string DBID
        {
            get { return dBID; }
            set { dBID = value; }
        }

        private long precinctID;

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        private int typeID;

        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }

    /// <summary>
    /// 查询客户定金返回结果
    /// </summary>
    public class ResultChargeDepositResult
    {
        private long houseid;

        public long HouseID
        {
            get { return houseid; }
            set { houseid = value; }
        }
        private long customerid;

        public long CustomerID
        {
            get { return customerid; }
            set { customerid = value; }
        }
        private string housename;

        public string HouseName
        {
            get { return housename; }
            set { housename = value; }
        }
        private string customername;

        public string CustomerName
        {
            get { return customername; }
            set { customername = value; }
        }
        private string billNo;

        public string BillNo
        {
            get { return billNo; }
            set { billNo = value; }
        }
        /// <summary>
        /// The field is operatedate but the public name is OperatorDate, so code and serializers
        /// that go by property name see OperatorDate.
        /// </summary>
        private string operatedate;

        public string OperatorDate
        {
            get { return operatedate; }
            set { operatedate = value; }
        }
        private string bankbillno;

        public string BankBillNo
        {
            get { return bankbillno; }
            set { bankbillno = value; }
        }
        private long chargeid;

        public long ChargeID
        {
            get { return chargeid; }
            set { chargeid = value; }
        }
        private string chargename;

        public string ChargeName
        {
            get { return chargename; }
            set { chargename = value; }
        }
        /// <summary>
        /// Text here, not decimal as in ChargeDepositDetail, so summing balances means parsing each
        /// one first.
        /// </summary>
        private string balance;

        public string Balance
        {
            get { return balance; }
            set { balance = value; }
        }
        /// <summary>
        /// A separate int that the class does not relate to Balance or to any count of records.
        /// </summary>
        private int total;

        public int Total
        {
            get { return total; }
            set { total = value; }
        }
        private string paytypename;

        public string PayTypeName
        {
            get { return paytypename; }
            set { paytypename = value; }
        }
        private int squareTypeID;

        public int SquareTypeID
        {
            get { return squareTypeID; }
            set { squareTypeID = value; }
        }
        private string remark;

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        /// <summary>
        /// ContractNo and OrderNo have the same names and string type as on DepositEntity, so a
        /// returned record can be compared against a DepositEntity by them.
        /// </summary>
        private string contractNo;

        public string ContractNo
        {
            get { return contractNo; }
            set { contractNo = value; }
        }
        private string orderNo;

        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }
    }
}
