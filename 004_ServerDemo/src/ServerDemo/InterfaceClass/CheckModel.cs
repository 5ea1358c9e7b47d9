/*
 * Data classes for inspection results. checkResult describes one inspection of a house, including
 * ids, result, contacts and dates, and carries a list of checkResultDetail items. Each detail
 * carries a list of checkResultDetailRecode records. Every member is a plain get/set over a
 * private field with no validation, so numeric fields stay 0, DateTime fields stay
 * DateTime.MinValue and strings and lists stay null until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace ServerDemo.InterfaceClass
{
    /// <summary>
    /// 检查结果
    /// </summary>
    public class checkResult
    {
        /// <summary>
        /// Free text with no length or content check; null until set.
        /// </summary>
        private string _Remark;

        public string remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// Stays 0 when not assigned; nothing here ties it to another record.
        /// </summary>
        private Int64 _doUserID;

        public Int64 doUserID
        {
            get { return _doUserID; }
            set { _doUserID = value; }
        }

        /// <summary>
        /// Stays 0 unless set; no lookup or check is made against a house list.
        /// </summary>
        private Int64 _houseID;

        public Int64 houseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }

        private Int64 _ID;

        /// <summary>
        /// ID,检查了后留下检查单ID
        /// </summary>
        public Int64 id
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Held as an int with no allowed range enforced here, so any value a caller sets is kept.
        /// </summary>
        private int _Result;

        /// <summary>
        /// 结果
        /// </summary>
        public int result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// Int64 here, while checkResultDetail.checkPlanID is a string, so any matching between the
        /// two needs a conversion by the caller.
        /// </summary>
        private Int64 _checkPlanDetailID;

        /// <summary>
        /// 检查计划明细Id
        /// </summary>
        public Int64 checkPlanDetailID
        {
            get { return _checkPlanDetailID; }
            set { _checkPlanDetailID = value; }
        }

        /// <summary>
        /// An int flag, unlike checkResultDetailRecode.isDelete, which is a bool.
        /// </summary>
        private int _isDelete;

        /// <summary>
        /// 检查单是否删除
        /// </summary>
        public int isDelete
        {
            get { return _isDelete; }
            set { _isDelete = value; }
        }

        private Int64 _ProjectId;
        /// <summary>
        /// 项目Id
        /// </summary>
        public Int64 projectId
        {
            get { return _ProjectId; }
            set { _ProjectId = value; }
        }

        /// <summary>
        /// An int with no enforced set of values.
        /// </summary>
        private int _isRecheck;
        /// <summary>
        /// 复检与初检
        /// </summary>
        public int isRecheck
        {
            get { return _isRecheck; }
            set { _isRecheck = value; }
        }

        private string _resultContent;
        /// <summary>
        /// 检查记录
        /// </summary>
        public string resultContent
        {
            get { return _resultContent; }
            set { _resultContent = value; }
        }

        /// <summary>
        /// Not created by the class, so callers must assign a list before adding details.
        /// </summary>
        private List<checkResultDetail> _Detailes;
        /// <summary>
        /// 检查记录详细
        /// </summary>
        public List<checkResultDetail> Detailes
        {
            get { return _Detailes; }
            set { _Detailes = value; }
        }
        /// <summary>
        /// The owner, customer and agent strings below are stored as given, with no format check on
        /// the phone fields.
        /// </summary>
        private string _HouseOwner;
        /// <summary>
        /// 业主
        /// </summary>
        public string houseOwner
        {
            get { return _HouseOwner; }
            set { _HouseOwner = value; }
        }
        private string _HouseName;
        /// <summary>
        /// 房源
        /// </summary>
        public string houseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        private string _CustomerName;
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string customerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        private string _CustomerPhone;
        /// <summary>
        /// 客户电话
        /// </summary>
        public string customerPhone
        {
            get { return _CustomerPhone; }
            set { _CustomerPhone = value; }
        }
        private string _Agent;
        /// <summary>
        /// 客户经纪人
        /// </summary>
        public string agent
        {
            get { return _Agent; }
            set { _Agent = value; }
        }
        private string _AgentPhone;
        /// <summary>
        /// 客户经纪人电话
        /// </summary>
        public string agentPhone
        {
            get { return _AgentPhone; }
            set { _AgentPhone = value; }
        }

        /// <summary>
        /// No check keeps endDate on or after beginDate.
        /// </summary>
        private DateTime _beginDate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime beginDate
        {
            get { return _beginDate; }
            set { _beginDate = value; }
        }

        private DateTime _endDate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime endDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }


        /// <summary>
        /// Not filled in automatically; createDate and updateDate keep whatever the caller assigns.
        /// </summary>
        private DateTime _createDate;

        public DateTime createDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        private DateTime _updateDate;

        public DateTime updateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue when the caller never sets it.
        /// </summary>
        private DateTime _CheckInTime;

        public DateTime checkInTime
        {
            get { return _CheckInTime; }
            set { _CheckInTime = value; }
        }
    }
    /// <summary>
    /// 检查记录详细
    /// </summary>
    public class checkResultDetail
    {
        /// <summary>
        /// Stays 0 until assigned, like checkResult.id.
        /// </summary>
        private Int64 _Id;

        public Int64 id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private Int64 _CheckClassId;
        /// <summary>
        /// 检查项Id
        /// </summary>
        public Int64 checkClassId
        {
            get { return _CheckClassId; }
            set { _CheckClassId = value; }
        }

        /// <summary>
        /// An int like checkResult.result, with no range check.
        /// </summary>
        private int _Result;
        /// <summary>
        /// 是否合格
        /// </summary>
        public int result
        {
            get { return _Result; }
            set { _Result = value; }
        }
        /// <summary>
        /// 不合格原因
        /// </summary>
        private string _ResultRemark;

        public string resultRemark
        {
            get { return _ResultRemark; }
            set { _ResultRemark = value; }
        }
        /// <summary>
        /// 计划id实际id
        /// </summary>
        private string _CheckPlanID;

        public string checkPlanID
        {
            get { return _CheckPlanID; }
            set { _CheckPlanID = value; }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        /// <summary>
        /// Null until assigned, like checkResult.Detailes.
        /// </summary>
        private List<checkResultDetailRecode> _Recode;
        /// <summary>
        /// 检查记录详细记录
        /// </summary>
        public List<checkResultDetailRecode> Recodes
        {
            get { return _Recode; }
            set { _Recode = value; }
        }
        /// <summary>
        /// A plain string with no link to assistId or assistName in checkResultDetailRecode.
        /// </summary>
        private string _InputAssistName;
        public string inputAssistName { get { return _InputAssistName; } set { _InputAssistName = value; } }
    }
    /// <summary>
    /// 检查记录详细记录
    /// </summary>
    public class checkResultDetailRecode
    {
        /// <summary>
        /// These fields back the properties further down, which read and write them directly.
        /// </summary>
        private int _Type;
        /// <summary>
        /// The ipad ids are int while id and assistId are Int64, so values beyond the int range
        /// cannot be stored here.
        /// </summary>
        private int _IpadId;
        private int _IpadParentId;
        private int _IpadLinkId;
        private string _Remark;
        private string _Content;
        private int _OrderID;
        private Int64 _Id;
        /// <summary>
        /// A bool, unlike the int isDelete of checkResult.
        /// </summary>
        private bool _IsDelete;

        private Int64 _AssistId;
        /// <summary>
        /// 协助人Id
        /// </summary>
        public Int64 assistId
        {
            get { return _AssistId; }
            set { _AssistId = value; }
        }

        private string _AssistName;
        /// <summary>
        /// 协助人姓名
        /// </summary>
        public string assistName
        {
            get { return _AssistName; }
            set { _AssistName = value; }
        }

        /// <summary>
        /// An int with no enumeration or check on its values.
        /// </summary>
        public int type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public int ipadId
        {
            get { return _IpadId; }
            set { _IpadId = value; }
        }

        public int ipadParentId
        {
            get { return _IpadParentId; }
            set { _IpadParentId = value; }
        }

        public int ipadLinkId
        {
            get { return _IpadLinkId; }
            set { _IpadLinkId = value; }
        }

        public string remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        public string content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        /// <summary>
        /// Nothing here sorts records by this value; any ordering is up to the code that reads the
        /// list.
        /// </summary>
        public int orderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        public Int64 id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public bool isDelete
        {
            get { return _IsDelete; }
            set { _IsDelete = value; }
        }
    }
}
