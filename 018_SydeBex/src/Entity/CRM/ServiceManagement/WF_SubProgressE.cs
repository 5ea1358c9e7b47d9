/*
 * Describes one step of a workflow instance: ids for flow, instance, step and handler, plus
 * status, start and finish dates, advice and display fields. Two members compute values. PhotoUrl
 * builds a relative image-page address from PhotoID. Users loads the step's user list through
 * ServiceRepair.BindUsers(ProgressID, StepID) on first read and caches it, so ProgressID and
 * StepID must be set before Users is first read; later changes do not refresh the cached list.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using SydeBex.Entity.System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 实例：WF_SubProgressE
    /// </summary>
    public class WF_SubProgressE
        : NSEntityBase
    {
        /// <summary>
        /// Cache behind Users; it stays null until the first read, and if BindUsers returns null
        /// the next read queries again.
        /// </summary>
        private List<UserE> _users;
        
        /// <summary>
        /// 子流程ID
        /// </summary>
        private int _subProgressId;
        /// <summary>
        /// 子流程ID
        /// </summary>
        public int SubProgressID
        {
            get { return _subProgressId; }
            set { _subProgressId = value; }
        }

        /// <summary>
        /// 流程ID
        /// </summary>
        private int _flowId;
        /// <summary>
        /// 流程ID
        /// </summary>
        public int FlowID
        {
            get { return _flowId; }
            set { _flowId = value; }
        }

        /// <summary>
        /// 实例ID;指的是工单ID
        /// </summary>
        private int _progressId;
        /// <summary>
        /// 实例ID
        /// </summary>
        public int ProgressID
        {
            // ProgressID is the first argument that Users passes to BindUsers.
            get { return _progressId; }
            set { _progressId = value; }
        }

        /// <summary>
        /// 步骤ID
        /// </summary>
        private int _stepId;
        /// <summary>
        /// 步骤ID
        /// </summary>
        public int StepID
        {
            // StepID is the second argument to BindUsers; changing it after Users has loaded
            // leaves the old list in place.
            get { return _stepId; }
            set { _stepId = value; }
        }

        /// <summary>
        /// UserID is a single int and is not tied to any entry in the Users list.
        /// </summary>
        private int userID;
        /// <summary>
        /// 被处理人ID
        /// </summary>
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }
        /// <summary>
        /// 当前状态
        /// </summary>
        private int _operatorStatus;
        /// <summary>
        /// 当前状态
        /// </summary>
        public int OperatorStatus
        {
            get { return _operatorStatus; }
            set { _operatorStatus = value; }
        }

        /// <summary>
        /// 步骤开始日期
        /// </summary>
        private DateTime _startDate;
        /// <summary>
        /// 步骤开始日期
        /// </summary>
        public DateTime StartDate
        {
            // DateTime is a value type, so an unset StartDate or DealDate reads DateTime.MinValue;
            // nothing checks that DealDate follows StartDate.
            get { return _startDate; }
            set { _startDate = value; }
        }
        /// <summary>
        /// 完成日期
        /// </summary>
        private DateTime _dealDate;
        /// <summary>
        /// 完成日期
        /// </summary>
        public DateTime DealDate
        {
            get { return _dealDate; }
            set { _dealDate = value; }
        }

        /// <summary>
        /// 处理建议
        /// </summary>
        private string _advice;
        /// <summary>
        /// 处理建议
        /// </summary>
        public string Advice
        {
            get { return _advice; }
            set { _advice = value; }
        }

        /// <summary>
        /// 标志
        /// </summary>
        private int _flag;
        /// <summary>
        /// 标志
        /// </summary>
        public int Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        /// <summary>
        /// owner
        /// </summary>
        private int _agentId;
        /// <summary>
        /// owner
        /// </summary>
        public int AgentID
        {
            get { return _agentId; }
            set { _agentId = value; }
        }

        /// <summary>
        /// 状态名称
        /// </summary>
        private string _statusName;
        /// <summary>
        /// 状态名称
        /// </summary>
        public string StatusName
        {
            // StatusName is stored apart from OperatorStatus; neither is derived from the other.
            get { return _statusName; }
            set { _statusName = value; }
        }

        private string _stepName;

        public string StepName
        {
            get { return _stepName; }
            set { _stepName = value; }
        }

        private string userName;

        /// <summary>
        /// 处理人名称
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// photoID defaults to 0, which PhotoUrl treats as no photo.
        /// </summary>
        private long photoID;

        public long PhotoID
        {
            get { return photoID; }
            set { photoID = value; }
        }

        /// <summary>
        /// Read-only and recomputed on each read: PhotoID 42 gives
        /// "OfficeManagement/SystemManager/system/imgShow.aspx?fileID=42". The path has no leading
        /// slash, so it resolves relative to the page using it. Any non-zero value, including a
        /// negative one, produces a URL.
        /// </summary>
        public string PhotoUrl
        {
            get
            {
                if (PhotoID != 0)
                {
                    return "OfficeManagement/SystemManager/system/imgShow.aspx?fileID=" + PhotoID;
                }
                // Returns an empty string rather than null, so callers can concatenate or bind it
                // without a null check.
                return "";
            }
        }

        /// <summary>
        /// HeadPicUrl is a stored string, not built from PhotoID as PhotoUrl is.
        /// </summary>
        private string headPicUrl;

        /// <summary>
        /// 处理人头像
        /// </summary>
        public string HeadPicUrl
        {
            get { return headPicUrl; }
            set { headPicUrl = value; }
        }

        private string description;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 步骤处理组
        /// </summary>
        public List<UserE> Users
        {
            get
            {
                if (_users == null)
                {
                    // A new ServiceRepair is created just for this load. Users has no setter, so
                    // this call is the only place the list gets filled.
                    _users = new BLL.CRM.ServiceManagement.ServiceRepair().BindUsers(this.ProgressID, this.StepID);
                }
                return _users;
            }
        }
    }
}
