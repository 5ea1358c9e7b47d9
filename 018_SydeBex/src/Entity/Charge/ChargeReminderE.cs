using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 催缴列表
    /// 20190325
    /// </summary>
    public class ChargeReminderE
    {
        /// <summary>
        /// Has no members; the constructor does nothing.
        /// </summary>
        public ChargeReminderE()
        { }
    }

    public class ChargeReminderListRequestE
    {

        private long _PrecinctID;

        /// <summary>
        /// 小区ID  (ORG_ID)， 必选
        /// </summary>
        public long PrecinctID
        {
            // A long that defaults to 0 when unset, so a missing precinct reads as 0 rather than
            // null.
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        private long _UserID;
        /// <summary>
        /// 操作人ID    当前登录人ID，不是催缴人ID ，  必选
        /// </summary>
        public long UserID
        {
            // Per the field comment, this is the logged-in operator, not the person doing the
            // reminding; it defaults to 0 if unset.
            get { return _UserID; }
            set { _UserID = value; }
        }


        private int _ReminderStatus;

        /// <summary>
        /// 催缴状态（ 0 - 未催缴 1-已催缴）2.  默认值为 0
        /// </summary>
        public int ReminderStatus
        {
            // An int defaults to 0, which per its comment means not reminded, so leaving it unset
            // selects that status.
            get { return _ReminderStatus; }
            set { _ReminderStatus = value; }
        }


        private string _Keyword;
        /// <summary>
        /// 列表关键字查询（支持多条件 逗号隔开）如客户姓名，房屋名称
        /// </summary>
        public string Keyword
        {
            // Stored unsplit; the comma separation described in its comment is handled by whoever
            // consumes it.
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        private string _ProgressStatus;
        /// <summary>
        /// 催缴事项状态  默认值为空，功能暂时不用
        /// </summary>
        public string ProgressStatus
        {
            get { return _ProgressStatus; }
            set { _ProgressStatus = value; }
        }

        private string _ReminderResult;
        /// <summary>
        /// 催缴结果  多个英文逗号分隔，  传名称
        /// </summary>
        public string ReminderResult
        {
            // Takes names rather than codes, comma separated, held as one string.
            get { return _ReminderResult; }
            set { _ReminderResult = value; }
        }

        private string _LastOperatorDateStart;
        /// <summary>
        /// 最后催缴日期 - 起始 yyyy-MM-dd
        /// </summary>
        public string LastOperatorDateStart
        {
            // A string, so the yyyy-MM-dd format from its comment is not enforced and an invalid
            // date is accepted here.
            get { return _LastOperatorDateStart; }
            set { _LastOperatorDateStart = value; }
        }

        private string _LastOperatorDateEnd;
        /// <summary>
        /// 最后催缴日期 - 结束 yyyy-MM-dd
        /// </summary>
        public string LastOperatorDateEnd
        {
            // A start after the end is not rejected here, since both values are stored
            // independently.
            get { return _LastOperatorDateEnd; }
            set { _LastOperatorDateEnd = value; }
        }

        private int _PageSize;

        /// <summary>
        /// 分页参数： 每页显示数量
        /// </summary>
        public int PageSize
        {
            // Defaults to 0 with no lower bound, so callers must handle zero and negative page
            // sizes.
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        private int _PageIndex;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            // Whether page numbering starts at 0 or 1 is not set here; the default is 0.
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }


    }

    public class ChargeReminderListE
    {
        /// <summary>
        /// 催缴ID
        /// </summary>
        private long _ChargeReminderLetterID;
        /// <summary>
        /// 催缴ID
        /// </summary>
        public long ChargeReminderLetterID
        {
            get { return _ChargeReminderLetterID; }
            set { _ChargeReminderLetterID = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        private long _CustomerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// 手机号
        /// </summary>
        private string _MobilePhone;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        /// <summary>
        /// 房屋ID
        /// </summary>
        private long _HouseID;
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        /// <summary>
        /// 催缴状态（  1 - 催缴中 2 - 催缴完成）
        /// </summary>
        private int _LastProgressStatus;
        /// <summary>
        /// 催缴状态（  1 - 催缴中 2 - 催缴完成）
        /// </summary>
        public int LastProgressStatus
        {
            // An int, so an unset row reads 0, which is neither of the two values listed in its
            // comment.
            get { return _LastProgressStatus; }
            set { _LastProgressStatus = value; }
        }

        /// <summary>
        /// 催缴状态名称
        /// </summary>
        private string _LastProgressStatusName;
        /// <summary>
        /// 催缴状态名称
        /// </summary>
        public string LastProgressStatusName
        {
            get { return _LastProgressStatusName; }
            set { _LastProgressStatusName = value; }
        }

        /// <summary>
        /// 最后催缴时间
        /// </summary>
        private DateTime _LastOperatorDate;
        /// <summary>
        /// 最后催缴时间
        /// </summary>
        public DateTime LastOperatorDate
        {
            // Non-nullable, so a customer never reminded still carries a value, DateTime.MinValue
            // unless set.
            get { return _LastOperatorDate; }
            set { _LastOperatorDate = value; }
        }

        /// <summary>
        /// 欠费金额
        /// </summary>
        private string _LackChargeSum;
        /// <summary>
        /// 欠费金额
        /// </summary>
        public string LackChargeSum
        {
            // A string rather than a decimal, so it cannot be summed or compared numerically
            // without parsing.
            get { return _LackChargeSum; }
            set { _LackChargeSum = value; }
        }

        /// <summary>
        /// 催缴事项
        /// </summary>
        private List<ChargeReminderSaveE> _ReminderRecord;
        /// <summary>
        /// 催缴事项
        /// </summary>
        public List<ChargeReminderSaveE> ReminderRecord
        {
            // Null until assigned, so a row with no reminders may carry null instead of an empty
            // list.
            get { return _ReminderRecord; }
            set { _ReminderRecord = value; }
        }

        /// <summary>
        /// 客户类型
        /// </summary>
        private string _CustomerType;
        /// <summary>
        /// 客户类型
        /// </summary>
        public string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        /// <summary>
        /// 客户类型名称
        /// </summary>
        private string _CustomerTypeName;
        /// <summary>
        /// 客户类型名称
        /// </summary>
        public string CustomerTypeName
        {
            get { return _CustomerTypeName; }
            set { _CustomerTypeName = value; }
        }

    }
}
