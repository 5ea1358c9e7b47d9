/*
 * Data shapes for house inspection: a result holds a list of detail items, each detail holds a
 * list of handling records, and small separate types carry upload, lookup, query and file
 * parameters. checkResultEntity wraps every field in a property. When read, its six DateTime
 * properties replace any stored value earlier than 1900-01-01 with 1900-01-01, and the setters
 * store values unchanged. The detail-record dates are returned as stored, and JsonEntity keeps its
 * dates as strings, so those stay unparsed here.
 */
using System;
using System.Collections.Generic;
namespace SydeBex
{
    /// <summary>
    /// 巡房实体
    /// </summary>
    public class checkResultEntity
    {
        /// <summary>
        /// Backing fields default to 0, null or DateTime.MinValue until set, and the date getters
        /// below hide the MinValue default.
        /// </summary>
        private string _remark;
        private Int64 _doUserID;
        private Int64 _houseID;
        private Int64 _id;
        private int _result;
        private DateTime _beginDate;
        private DateTime _endDate;
        private Int64  _checkPlanDetailID;
        private int _isDelete;
        private DateTime _createDate;
        private DateTime _updateDate;
        private DateTime _checkInTime;
        private Int64 _projectId;
        private int _isRecheck;
        private string _resultContent;
        //暂存详细表数据
        private List<checkResultDetailEntity> _details;
                
        //巡检房间所有人信息        
        private string _houseOwner;
        private string _houseName;
        private string _customerName;
        private string _customerPhone;
        private string _agent;
        private string _agentPhone;
        /// <summary>
        /// Read back through ReCheckCheckInTime, which applies the same floor as the other dates.
        /// </summary>
        private DateTime _reCheckCheckInTime;
        public string remark { get { return _remark; } set { _remark = value; } }
        public Int64 doUserID { get { return _doUserID; } set { _doUserID = value; } }
        public Int64 houseID { get { return _houseID; } set { _houseID = value; } }
        public Int64 id { get { return _id; } set { _id = value; } }
        public int result { get { return _result; } set { _result = value; } }
        /// <summary>
        /// Example: an unset _beginDate is DateTime.MinValue, which is earlier than 1900-01-01, so
        /// the getter returns 1900-01-01, and any later value comes back unchanged. The cut-off
        /// string is parsed on every read, and a caller cannot tell a stored 1900-01-01 from a date
        /// that was never set.
        /// </summary>
        public DateTime beginDate { get { if (this._beginDate < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._beginDate; } set { _beginDate = value; } }
        public DateTime endDate { get { if (this._endDate < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._endDate; } set { _endDate = value; } }
        public Int64  checkPlanDetailID { get { return _checkPlanDetailID; } set { _checkPlanDetailID = value; } }
        public int isDelete { get { return _isDelete; } set { _isDelete = value; } }
        /// <summary>
        /// createDate and updateDate use the same floor, so a fresh object reports 1900-01-01 for
        /// both instead of DateTime.MinValue.
        /// </summary>
        public DateTime createDate { get { if (this._createDate < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._createDate; } set { _createDate = value; } }
        public DateTime updateDate { get { if (this._updateDate < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._updateDate; } set { _updateDate = value; } }
        public DateTime checkInTime { get { if (this._checkInTime < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._checkInTime; } set { _checkInTime = value; } }
        public Int64 projectId { get { return _projectId; } set { _projectId = value; } }
        public int isRecheck { get { return _isRecheck; } set { _isRecheck = value; } }
        public string resultContent { get { return _resultContent; } set { _resultContent = value; } }
        //暂存详细表数据
        public List<checkResultDetailEntity> Detailes { get { return _details; } set { _details = value; } }
        //巡检房间所有人信息        
        public string houseOwner { get { return _houseOwner; } set { _houseOwner = value; } }
        public string houseName { get { return _houseName; } set { _houseName = value; } }
        public string customerName { get { return _customerName; } set { _customerName = value; } }
        public string customerPhone { get { return _customerPhone; } set { _customerPhone = value; } }
        public string agent { get { return _agent; } set { _agent = value; } }
        public string agentPhone { get { return _agentPhone; } set { _agentPhone = value; } }

        /// <summary>
        /// Same 1900-01-01 floor as beginDate, applied to the re-check time.
        /// </summary>
        public DateTime ReCheckCheckInTime { get { if (this._reCheckCheckInTime < Convert.ToDateTime("1900-01-01")) { return Convert.ToDateTime("1900-01-01"); } return this._reCheckCheckInTime; } set { _reCheckCheckInTime = value; } }



    }

    /// <summary>
    /// 巡检项分类实体
    /// </summary>
    public class CheckClassEntity
    {
        /// <summary>
        /// TemplateIDs is a single string, and this type does no splitting or checking of its
        /// content.
        /// </summary>
        private string _templateIDs;
        public string TemplateIDs { get { return _templateIDs; } set { _templateIDs = value; } }
    }

    /// <summary>
    /// 巡房结果详细实体
    /// </summary>
    public class checkResultDetailEntity
    {
        private Int64 _id;
        private Int64 _checkClassId;
        private int _result;
        private string _remark;
        /// <summary>
        /// checkPlanID is a string here, while JsonEntity carries checkPlanID as Int64, so values
        /// must be converted when passed between them.
        /// </summary>
        private string _checkPlanID;
        private string _resultRemark;
        //巡检项对应的处理记录
        private List<checkResultDetailRecodeEntity> _recodes;

        //得房助手
        private string _inputAssistName;
        //IPAD使用
        private string _position;
        /// <summary>
        /// Backs DoResult, a string, while the result field beside it is an int.
        /// </summary>
        private string _DoResult;

        public Int64 id { get { return _id; } set { _id = value; } }
        public Int64 checkClassId { get { return _checkClassId; } set { _checkClassId = value; } }
        public int result { get { return _result; } set { _result = value; } }
        public string resultRemark { get { return _resultRemark; } set { _resultRemark = value; } }
        public string checkPlanID { get { return _checkPlanID; } set { _checkPlanID = value; } }
        public string remark { get { return _remark; } set { _remark = value; } }
        //巡检项对应的处理记录
        public List<checkResultDetailRecodeEntity> Recodes { get { return _recodes; } set { _recodes = value; } }

        //得房助手
        public string inputAssistName { get { return _inputAssistName; } set { _inputAssistName = value; } }


        /// <summary>
        /// IPAD端使用
        /// </summary>
        public string Position { get { return _position; } set { _position = value; } }

        /// <summary>
        /// IPAD端使用
        /// </summary>
        public string DoResult { get { return _DoResult; } set { _DoResult = value; } }
    }

    /// <summary>
    /// 巡房结果详细记录实体
    /// </summary>
    public class checkResultDetailRecodeEntity
    {
        //IPAD端使用
        private int _type;
        //IPAD端使用
        private int _ipadId;
        //IPAD端使用
        private int _ipadParentId;
        //IPAD端使用 
        private int _ipadLinkId;

        private string _remark;
        private string _content;
        private int _orderID;
        private Int64 _id;
        /// <summary>
        /// isDelete is a bool here but an int in checkResultEntity, so the two deletion flags
        /// cannot be assigned to each other directly.
        /// </summary>
        private bool _isDelete;
        //得房助手
        private Int64 _assistId;  //技术支持人        
        private string _assistName; //技术支持人
        /// <summary>
        /// Stored as an int, not a bool, and this type puts no range on it.
        /// </summary>
        private int _IsSolved; //是否已解决
        private Int64 _CreateUserID;
        /// <summary>
        /// Unlike checkResultEntity, CreateDate and UpdateDate here return the stored value with no
        /// floor, so an unset date reads as DateTime.MinValue.
        /// </summary>
        private DateTime _CreateDate;
        private Int64 _UpdateUserID;
        private DateTime _UpdateDate;

        /// <summary>
        /// The four iPad int fields default to 0, and nothing here ties ipadParentId or ipadLinkId
        /// to another record's ipadId.
        /// </summary>
        public int type { get { return _type; } set { _type = value; } }
        public int ipadId { get { return _ipadId; } set { _ipadId = value; } }
        public int ipadParentId { get { return _ipadParentId; } set { _ipadParentId = value; } }
        public int ipadLinkId { get { return _ipadLinkId; } set { _ipadLinkId = value; } }
        public string remark { get { return _remark; } set { _remark = value; } }
        public string content { get { return _content; } set { _content = value; } }
        public int orderID { get { return _orderID; } set { _orderID = value; } }
        public Int64 id { get { return _id; } set { _id = value; } }
        public bool isDelete { get { return _isDelete; } set { _isDelete = value; } }
        //得房助手
        public Int64 assistId { get { return _assistId; } set { _assistId = value; } }
        public string assistName { get { return _assistName; } set { _assistName = value; } }
        public int IsSolved { get { return _IsSolved; } set { _IsSolved = value; } }
        public Int64 CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }
        public Int64 UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }


    }

    /// <summary>
    /// 提交巡房结果实体
    /// </summary>
    public class checkUploadResultEntity
    {
        //巡房结果ID
        public Int64 checkresultid;
        //详细ID
        public List<Int64> detailsid;
        //开始巡检时间
        public DateTime checkintime;
    }

    /// <summary>
    /// 获得巡检项得房助手分支列表入参实体
    /// </summary>
    public class CheckHouseCheckClassInputAssistEntity
    {
        //巡检项ID
        public Int64 checkclassid;
    }

    public class JsonEntity
    {
        /// <summary>
        /// planId, checkPlanID and CheckPlanDetailID are separate Int64 fields, and this type does
        /// not keep them consistent with each other.
        /// </summary>
        public Int64 planId;
        public Int64 houseId;
        public Int64 projectId;
        public Int64 doUserId;
        public Int64 checkPlanID;
        public Int64 CheckPlanDetailID;
        /// <summary>
        /// beginDate and endDate are kept as text, so their format is whatever the sender supplied.
        /// </summary>
        public string beginDate;
        public string endDate;
        public string problemType;
        /// <summary>
        /// summaryType defaults to 0 and problemType to null, and neither has a range or list of
        /// allowed values here.
        /// </summary>
        public int summaryType;
    }

    public class JsonLogEntity
    {
        /// <summary>
        /// Three Int64 keys for a house, a plan and a result, all 0 when not set.
        /// </summary>
        public Int64 HouseID;
        public Int64 CheckPlanID;
        public Int64 CheckResultID;
    }

    public class FileEntity
    {
        /// <summary>
        /// Holds a reference to an HttpFileCollection, so the files themselves are not copied into
        /// this object.
        /// </summary>
        public System.Web.HttpFileCollection files;
        /// <summary>
        /// houseId is an Int64, matching the house IDs in checkResultEntity and JsonEntity.
        /// </summary>
        public Int64 houseId;
        /// <summary>
        /// 巡检ID
        /// </summary>
        public Int64 contentId;
    }
}
