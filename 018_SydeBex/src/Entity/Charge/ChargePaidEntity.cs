/*
 * Defines two shapes for paid-charge queries: ChargePaidEntity, one row of an already-paid charge
 * with item, subject, amount, date, bill and customer data, and ChargePaidQueryEntity, the filter
 * that selects such rows by customer, precinct, house, item kind, date ranges and paging. The row
 * type extends NSEntityBase, and the filter type has no base class. Both consist of plain
 * field-backed properties; the one computed member is PaidTypeName, which reads the same field as
 * ParamValueName.
 */
using System;
using SydeBex.Entity.Charge;
using COSystemLib.Base;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 收费管理-已缴费查询
    /// </summary>
    public class ChargePaidEntity : NSEntityBase
    {
        private Int64 _chargeitemid;

        public Int64 ChargeItemID
        {
            get { return _chargeitemid; }
            set { _chargeitemid = value; }
        }

        private string _chargeitemname;

        public string ChargeItemName
        {
            get { return _chargeitemname; }
            set { _chargeitemname = value; }
        }

        private string _subjectname;

        public string SubjectName
        {
            get { return _subjectname; }
            set { _subjectname = value; }
        }
        /// <summary>
        /// Backs ParamValueName and, through it, PaidTypeName; the field is named after the
        /// paid-type name rather than after the property that sets it.
        /// </summary>
        private string _paidtypename;

        public string ParamValueName
        {
            get { return _paidtypename; }
            set { _paidtypename = value; }
        }

        /// <summary>
        /// Read-only alias with no setter that returns ParamValueName, so it can only change
        /// through ParamValueName. A row whose ParamValueName is set to some text reports that same
        /// text here, and null if ParamValueName was never assigned.
        /// </summary>
        public string PaidTypeName
        {
            get { return ParamValueName; }
        }

        /// <summary>
        /// Held as decimal, so amounts keep exact base-10 digits instead of binary rounding.
        /// </summary>
        private decimal _chargepaid;

        public decimal ChargePaid
        {
            get { return _chargepaid; }
            set { _chargepaid = value; }
        }

        /// <summary>
        /// A DateTime value type: when never set it reads DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _realdodate;

        public DateTime RealDoDate
        {
            get { return _realdodate; }
            set { _realdodate = value; }
        }

        private string _billno;

        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
        }

        private string _chargecycle;

        public string ChargeCycle
        {
            get { return _chargecycle; }
            set { _chargecycle = value; }
        }

        private int _chargeItemTypeID;

        public int ChargeItemTypeID
        {
            get { return _chargeItemTypeID; }
            set { _chargeItemTypeID = value; }
        }

        /// <summary>
        /// The field is declared as Int64 and the property as long; both names denote the same
        /// 64-bit type.
        /// </summary>
        private Int64 chargeDetailID;
        /// <summary>
        /// 收费明细ID
        /// </summary>
        public long ChargeDetailID
        {
            get { return chargeDetailID; }
            set { chargeDetailID = value; }
        }




        private string _customerName;
        public string CustomerName
        {
            set { _customerName = value; }
            get { return _customerName; }
        }

        private string _houseName;
        public string HouseName
        {
            set { _houseName = value; }
            get { return _houseName; }
        }

        private string _userName;
        public string UserName
        {
            set { _userName = value; }
            get { return _userName; }
        }

    }

    /// <summary>
    /// 客户和房屋ID 查询
    /// </summary>
    public class ChargePaidQueryEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        private Int64 _customerid;

        /// <summary>
        /// Every ID filter is Int64 and reads 0 when unset; nothing here marks 0 as meaning no
        /// filter, so the code that runs the query decides how 0 is treated.
        /// </summary>
        public Int64 CustomerID
        {
            get { return _customerid; }
            set { _customerid = value; }
        }
        /// <summary>
        /// 小区ID
        /// </summary>
        private Int64 _precinctid;

        public Int64 PrecinctID
        {
            get { return _precinctid; }
            set { _precinctid = value; }
        }
        /// <summary>
        /// 费项类型 E
        /// </summary>
        private EChargeItemKind _chargeItemKind;

        /// <summary>
        /// Typed as the EChargeItemKind enum; an unset value holds the enum's zero value, whether
        /// or not a named member has that value.
        /// </summary>
        public EChargeItemKind ChargeItemKind
        {
            get { return _chargeItemKind; }
            set { _chargeItemKind = value; }
        }
        /// <summary>
        /// 房屋ID
        /// </summary>
        private Int64 _houseid;

        public Int64 HouseID
        {
            get { return _houseid; }
            set { _houseid = value; }
        }

        /// <summary>
        /// 页面大小
        /// </summary>
        private int _pageSize;

        /// <summary>
        /// Paging values are plain ints with no lower bound, so a zero or negative size or index
        /// passes through unchanged.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        /// <summary>
        /// 页码
        /// </summary>
        private int _pageIndex;

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; }
        }

        /// <summary>
        /// 账单开始时间
        /// </summary>
        private string _startDate;

        /// <summary>
        /// The bill and payment date bounds are strings, so nothing here parses them or checks that
        /// a start comes before its end.
        /// </summary>
        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        /// <summary>
        /// 账单结束时间
        /// </summary>
        private string _endDate;

        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        /// <summary>
        /// 开始缴费时间
        /// </summary>
        private string _startPaid;

        /// <summary>
        /// 开始缴费时间
        /// </summary>
        public string StartPaid
        {
            get { return _startPaid; }
            set { _startPaid = value; }
        }

        /// <summary>
        /// 结束缴费时间
        /// </summary>
        private string _endPaid;

        public string EndPaid
        {
            get { return _endPaid; }
            set { _endPaid = value; }
        }

        /// <summary>
        /// 是否使用多数据库
        /// </summary>
        private int _usingDBAccess;

        /// <summary>
        /// Stored as an int rather than a bool, as are IsTemp and IsAll below; any integer is
        /// accepted and an unset flag reads 0.
        /// </summary>
        public int UsingDBAccess
        {
            get { return _usingDBAccess; }
            set { _usingDBAccess = value; }
        }

        /// <summary>
        /// 是否查询临时标识
        /// </summary>
        private int _isTemp;
        /// <summary>
        /// 是否查询临时标识
        /// </summary>
       public int IsTemp
        {
           get { return _isTemp; }
           set { _isTemp = value; }
        }

        /// <summary>
        /// A string here, while QueryChargePrePaymentSave stores SquareTypeID as an int, so a value
        /// moved between the two needs conversion.
        /// </summary>
        private string _squareTypeID;
        /// <summary>
        /// 制票部门
        /// </summary>
        public string SquareTypeID
        {
            get { return _squareTypeID; }
            set { _squareTypeID = value; }
        }

        /// <summary>
        /// 是否根据全部查询
        /// </summary>
        private int isAll;
        /// <summary>
        /// 是否根据全部查询
        /// </summary>
        public int IsAll
        {
            get { return isAll; }
            set { isAll = value; }
        }
    }
}
