/*
 * Describes one bulk messaging task. It records what is sent (kind, template, content, send kind
 * and time) and the task status. It also holds the filters that pick recipients: customer type,
 * department, charge and billing date ranges, a charge amount range, parking package periods and
 * tags. Every property is a plain get/set over a private field, so nothing validates ranges or
 * links fields. Unset strings are null, numbers are 0 and dates are DateTime.MinValue.
 */
using System;

namespace ServiceLib.MessageGroupSend
{
    public class MessageEntity
    {
        /// <summary>
        /// The property is named ID while its backing field is _Id, so reflection over properties
        /// sees ID.
        /// </summary>
        private long _Id;
        //编号
        public  long ID
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// DBID is a string, separate from the numeric ID above.
        /// </summary>
        private string _DBID;
        ///数据库ID
        public  string DBID
        {
            get { return _DBID; }
            set { _DBID = value; }
        }

        private string _MessageGroupCode;
        //批量任务编码
        public  string MessageGroupCode
        {
            get { return _MessageGroupCode; }
            set { _MessageGroupCode = value; }
        }

        /// <summary>
        /// MessageGroupKind, MessageGroupStatus and MessageGroupSendKind are free strings; any text
        /// is kept, so callers must agree on the values.
        /// </summary>
        private string _MessageGroupKind;
        //群发类型（短信或邮件）
        public  string MessageGroupKind
        {
            get { return _MessageGroupKind; }
            set { _MessageGroupKind = value; }
        }

        private string _MessageGroupStatus;
        //任务状态
        public  string MessageGroupStatus
        {
            get { return _MessageGroupStatus; }
            set { _MessageGroupStatus = value; }
        }

        private string _MessageGroupSendKind;
        //批量任务发送类型
        public  string MessageGroupSendKind
        {
            get { return _MessageGroupSendKind; }
            set { _MessageGroupSendKind = value; }
        }

        /// <summary>
        /// TemplateID is an int that stays 0 until set.
        /// </summary>
        private int _TemplateID;
        //短信或邮件模板编号
        public  int TemplateID
        {
            get { return _TemplateID; }
            set { _TemplateID = value; }
        }

        private string _MessageContent;
        //发送内容
        public  string MessageContent
        {
            get { return _MessageContent; }
            set { _MessageContent = value; }
        }

        private string _CustomerType;
        //客户类型
        public  string CustomerType
        {
            get { return _CustomerType; }
            set { _CustomerType = value; }
        }

        /// <summary>
        /// DepartmentID is a long and defaults to 0.
        /// </summary>
        private long _DepartmentID;
        //所在区域ID
        public  long DepartmentID
        {
            get { return _DepartmentID; }
            set { _DepartmentID = value; }
        }

        private int _WorkFlowType;
        //工作流类型
        public  int WorkFlowType
        {
            get { return _WorkFlowType; }
            set { _WorkFlowType = value; }
        }

        private string _Profession;
        //行业
        public  string Profession
        {
            get { return _Profession; }
            set { _Profession = value; }
        }

        /// <summary>
        /// Each begin/end pair below is stored independently; a begin later than its end is
        /// accepted as given.
        /// </summary>
        private DateTime _ShouldChargeDateBegin;
        //应收费开始时间
        public  DateTime ShouldChargeDateBegin
        {
            get { return _ShouldChargeDateBegin; }
            set { _ShouldChargeDateBegin = value; }
        }

        private DateTime _ShouldChargeDateEnd;
        //应收费结束时间
        public  DateTime ShouldChargeDateEnd
        {
            get { return _ShouldChargeDateEnd; }
            set { _ShouldChargeDateEnd = value; }
        }

        private DateTime _CalcBeginDate;
        //计费开始时间
        public  DateTime CalcBeginDate
        {
            get { return _CalcBeginDate; }
            set { _CalcBeginDate = value; }
        }

        private DateTime _CalcEndDate;
        //计费结束时间
        public  DateTime CalcEndDate
        {
            get { return _CalcEndDate; }
            set { _CalcEndDate = value; }
        }

        private string _ChargeSubject;
        //收费科目
        public  string ChargeSubject
        {
            get { return _ChargeSubject; }
            set { _ChargeSubject = value; }
        }

        /// <summary>
        /// Amounts are doubles, so values such as 0.1 are held approximately; ChargeSumBegin is not
        /// checked against ChargeSumEnd.
        /// </summary>
        private double _ChargeSumBegin;
        //收费开始金额
        public  double ChargeSumBegin
        {
            get { return _ChargeSumBegin; }
            set { _ChargeSumBegin = value; }
        }

        private double _ChargeSumEnd;
        //收费结束金额
        public  double ChargeSumEnd
        {
            get { return _ChargeSumEnd; }
            set { _ChargeSumEnd = value; }
        }

        /// <summary>
        /// IsIncludeDelaySum and IsRepeatControl are int flags rather than bools, so any integer is
        /// stored.
        /// </summary>
        private int _IsIncludeDelaySum;
        //是否包含滞纳金
        public  int IsIncludeDelaySum
        {
            get { return _IsIncludeDelaySum; }
            set { _IsIncludeDelaySum = value; }
        }

        private int _IsRepeatControl;
        //是否需要剔除重复发送
        public  int IsRepeatControl
        {
            get { return _IsRepeatControl; }
            set { _IsRepeatControl = value; }
        }

        /// <summary>
        /// MessageGroupSendTime is DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _MessageGroupSendTime;
        //批量任务发送时间
        public  DateTime MessageGroupSendTime
        {
            get { return _MessageGroupSendTime; }
            set { _MessageGroupSendTime = value; }
        }

        private string _Remark;
        //备注
        public  string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// HouseID is a string here, unlike the long HouseID on ServiceCustomer, so it can hold
        /// non-numeric text.
        /// </summary>
        private string _HouseID;
        //房屋标签
        public  string HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        private string _CustomerTag;
        //客户标签
        public  string CustomerTag
        {
            get { return _CustomerTag; }
            set { _CustomerTag = value; }
        }

        /// <summary>
        /// The parking period pair follows the same rule as the charge dates: there is no ordering
        /// check between begin and end.
        /// </summary>
        private DateTime _ParkChargeDateBegin;
        //停车包期开始时间
        public  DateTime ParkChargeDateBegin
        {
            get { return _ParkChargeDateBegin; }
            set { _ParkChargeDateBegin = value; }
        }
        private DateTime _ParkChargeDateEnd;
        //停车包期结束时间
        public  DateTime ParkChargeDateEnd
        {
            get { return _ParkChargeDateEnd; }
            set { _ParkChargeDateEnd = value; }
        }
        /// <summary>
        /// PackageKind is a free string with no check on its value.
        /// </summary>
        private string _PackageKind;
        //packageKind
        public  string PackageKind
        {
            get { return _PackageKind; }
            set { _PackageKind = value; }
        }
    }
}
