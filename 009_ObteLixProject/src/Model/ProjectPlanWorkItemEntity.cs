/*
 * Models one work item of a project plan as a node in a tree, where each child points to its
 * parent through ParentGuid, and renders that tree as script-object text. Child items and
 * predecessor links are loaded lazily through the ProjectPlanWorkItem and ProjectPlanLink data
 * classes and then cached per instance. WorkItemState compares percent complete and the planned
 * finish with the actual finish or with today. TimeOutDays, HasUnFinish and HasFinished build on
 * WorkItemState, and the last two recurse through the execution children. ToString walks the tree
 * depth first, using either the plan children or the execution children, the latter filtered by
 * Query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using System.Data;
using ObteLix.Project.Dao;
using static ObteLix.Project.Common.Enums;
using ObteLix.Project.Common.Helper;
namespace ObteLix.Project.Model
{
    /// <summary>
    /// 项目工作计划明细
    /// </summary>
    public class ProjectPlanWorkItemEntity : NSEntityBase
    {
        private int _taskid;
        /// <summary>
        /// 项目计划TaskId
        /// </summary>
        public int TaskID
        {
            get { return _taskid; }
            set { _taskid = value; }
        }
        private long _projectid;
        /// <summary>
        /// 项目编号
        /// </summary>
        public long ProjectID
        {
            get { return _projectid; }
            set { _projectid = value; }
        }
        private long _projectplanid;
        /// <summary>
        /// 项目计划编号
        /// </summary>
        public long ProjectPlanID
        {
            get { return _projectplanid; }
            set { _projectplanid = value; }
        }
        private long _workitemid;
        /// <summary>
        /// 工作项计划编号
        /// </summary>
        public long WorkItemID
        {
            get { return _workitemid; }
            set { _workitemid = value; }
        }
        private string _workitemname;
        /// <summary>
        /// 工作项名称
        /// </summary>
        public string WorkItemName
        {
            get { return _workitemname; }
            set { _workitemname = value; }
        }
        private int _workitemtype;
        /// <summary>
        /// 工作项类型
        /// </summary>
        public int WorkItemType
        {
            get { return _workitemtype; }
            set { _workitemtype = value; }
        }
        private long _subprojectid;
        /// <summary>
        /// 子项目编号
        /// </summary>
        public long SubProjectID
        {
            get { return _subprojectid; }
            set { _subprojectid = value; }
        }
        private DateTime _prestartdate;
        /// <summary>
        /// 原计划开始时间
        /// </summary>
        public DateTime PreStartDate
        {
            get { return _prestartdate; }
            set { _prestartdate = value; }
        }
        private DateTime _startdate;
        /// <summary>
        /// 实际开始日期
        /// </summary>
        public DateTime StartDate
        {
            get { return _startdate; }
            set { _startdate = value; }
        }
        private DateTime _prefinishdate;
        /// <summary>
        /// 原计划完成时间
        /// </summary>
        public DateTime PreFinishDate
        {
            get { return _prefinishdate; }
            set { _prefinishdate = value; }
        }
        private DateTime _finishdate;
        /// <summary>
        /// 实际完成时间
        /// </summary>
        public DateTime FinishDate
        {
            get { return _finishdate; }
            set { _finishdate = value; }
        }
        private int _isfinishontime;
        /// <summary>
        /// 是否按时完成
        /// </summary>
        public int IsFinishOnTime
        {
            get { return _isfinishontime; }
            set { _isfinishontime = value; }
        }
        private string _timeoutreasontype;
        /// <summary>
        /// 超时原因类型
        /// </summary>
        public string TimeOutReasonType
        {
            get { return _timeoutreasontype; }
            set { _timeoutreasontype = value; }
        }
        private string _timeoutreason;
        /// <summary>
        /// 未按时完成原因
        /// </summary>
        public string TimeOutReason
        {
            get { return _timeoutreason; }
            set { _timeoutreason = value; }
        }
        private long _dutyuserid;
        /// <summary>
        /// 负责人编号
        /// </summary>
        public long DutyUserID
        {
            get { return _dutyuserid; }
            set { _dutyuserid = value; }
        }
        private string _dutyusername;
        /// <summary>
        /// 负责人姓名
        /// </summary>
        public string DutyUserName
        {
            get { return _dutyusername; }
            set { _dutyusername = value; }
        }
        /// <summary>
        /// Sort key for the ChildWorkItems query.
        /// </summary>
        private int _uniqueid;
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int UniqueID
        {
            get { return _uniqueid; }
            set { _uniqueid = value; }
        }
        /// <summary>
        /// Node key of the tree: children refer to it through ParentGuid, and incoming links refer
        /// to it through ToGuid.
        /// </summary>
        private string _guid;
        /// <summary>
        /// UID标识
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        private string _parentguid;
        /// <summary>
        /// 父级UID表示
        /// </summary>
        public string ParentGuid
        {
            get { return _parentguid; }
            set { _parentguid = value; }
        }
        private int _layerid;
        /// <summary>
        /// 层号
        /// </summary>
        public int LayerID
        {
            get { return _layerid; }
            set { _layerid = value; }
        }
        private string _workitemcode;
        /// <summary>
        /// 工作项编号
        /// </summary>
        public string WorkItemCode
        {
            get { return _workitemcode; }
            set { _workitemcode = value; }
        }
        private int _isleaf;
        /// <summary>
        /// 是否叶节点
        /// </summary>
        public int IsLeaf
        {
            get { return _isleaf; }
            set { _isleaf = value; }
        }
        /// <summary>
        /// Backs PreDuration, which ToString writes under the key Duration, while Duration itself
        /// is written as ActualDuration.
        /// </summary>
        private int _predeuration;
        /// <summary>
        /// 计划工期
        /// </summary>
        public int PreDuration
        {
            get { return _predeuration; }
            set { _predeuration = value; }
        }
        private int _duration;
        /// <summary>
        /// 实际工期
        /// </summary>
        public int Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }
        private int _workhours;
        /// <summary>
        /// 工时
        /// </summary>
        public int WorkHours
        {
            get { return _workhours; }
            set { _workhours = value; }
        }
        private int _constrainttype;
        /// <summary>
        /// 约束类型
        /// </summary>
        public int ConstraintType
        {
            get { return _constrainttype; }
            set { _constrainttype = value; }
        }
        private DateTime _constraintdate;
        /// <summary>
        /// 约束日期
        /// </summary>
        public DateTime ConstraintDate
        {
            get { return _constraintdate; }
            set { _constraintdate = value; }
        }
        private int _percentagecomplete;
        /// <summary>
        /// 完成百分比
        /// </summary>
        public int PercentageComplete
        {
            get { return _percentagecomplete; }
            set { _percentagecomplete = value; }
        }
        private int _ismilestone;
        /// <summary>
        /// 是否里程碑
        /// </summary>
        public int IsMilestone
        {
            get { return _ismilestone; }
            set { _ismilestone = value; }
        }
        private int _iscritical;
        /// <summary>
        /// 是否关键路径
        /// </summary>
        public int IsCritical
        {
            get { return _iscritical; }
            set { _iscritical = value; }
        }
        private int _ismanualcritical;
        /// <summary>
        /// 是否临界路径
        /// </summary>
        public int IsManualCritical
        {
            get { return _ismanualcritical; }
            set { _ismanualcritical = value; }
        }
        private int _totalfloat;
        /// <summary>
        /// 总时差
        /// </summary>
        public int TotalFloat
        {
            get { return _totalfloat; }
            set { _totalfloat = value; }
        }
        private int _freefloat;
        /// <summary>
        /// 自由时差
        /// </summary>
        public int FreeFloat
        {
            get { return _freefloat; }
            set { _freefloat = value; }
        }
        private int _priority;
        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
        private int _isfixeddate;
        /// <summary>
        /// 是否固定工期
        /// </summary>
        public int IsFixedDate
        {
            get { return _isfixeddate; }
            set { _isfixeddate = value; }
        }
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private DateTime _earlystartdate;
        /// <summary>
        /// 最早开始时间
        /// </summary>
        public DateTime EarlyStartDate
        {
            get { return _earlystartdate; }
            set { _earlystartdate = value; }
        }
        private DateTime _earlyfinishdate;
        /// <summary>
        /// 最早完成时间
        /// </summary>
        public DateTime EarlyFinishDate
        {
            get { return _earlyfinishdate; }
            set { _earlyfinishdate = value; }
        }
        private DateTime _latestartdate;
        /// <summary>
        /// 最晚开始时间
        /// </summary>
        public DateTime LateStartDate
        {
            get { return _latestartdate; }
            set { _latestartdate = value; }
        }
        private DateTime _latefinishdate;
        /// <summary>
        /// 最晚完成时间
        /// </summary>
        public DateTime LateFinishDate
        {
            get { return _latefinishdate; }
            set { _latefinishdate = value; }
        }
        private DateTime _createdatetime;
        /// <summary>
        /// 新增时间
        /// </summary>
        public DateTime CreateDateTime
        {
            get { return _createdatetime; }
            set { _createdatetime = value; }
        }
        private long _createuserid;
        /// <summary>
        /// 新增人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        private DateTime _updatedatetime;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }
        private long _updateuserid;
        /// <summary>
        /// 修改人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        private string _query;
        /// <summary>
        /// 查询条件
        /// </summary>
        public string Query
        {
            // Read by ChildExecItems and passed to GetExecList. ToString(false) also treats the
            // values "1" and "0" as child filters.
            get { return _query; }
            set { _query = value; }
        }
        /// <summary>
        /// 工作项状态
        /// </summary>
        public WorkItemState WorkItemState
        {
            get
            {
                // Only exactly 100 counts as complete; every lower value, partial progress
                // included, falls to the second branch. For example, an item at 50 percent whose
                // planned finish is today or later is reported as NotStarted.
                if (PercentageComplete == 100)
                {
                    // Only calendar days are compared, so finishing later on the planned day is
                    // still on time. For example, a planned finish on day 10 and an actual finish
                    // on day 11 gives TimeoutFinish.
                    if (FinishDate.Date > PreFinishDate.Date)

                        return WorkItemState.TimeoutFinish;//超时完成
                    else
                        return WorkItemState.FinishOnTime;//已按时完成

                }
                else
                {
                    // An incomplete item becomes overdue from the day after its planned finish.
                    // The result depends on the server clock at the time of reading.
                    if (DateTime.Now.Date > PreFinishDate.Date)
                        return WorkItemState.TimeoutUnfinish;//超时未完成
                    else
                        return WorkItemState.NotStarted;
                }
            }
        }

        /// <summary>
        /// 超额天数
        /// </summary>
        public int TimeOutDays
        {
            get
            {
                // Only the two overdue states, finished or not, give a day count; every other
                // state gives 0.
                if (WorkItemState == WorkItemState.TimeoutFinish || WorkItemState == WorkItemState.TimeoutUnfinish)
                {
                    // A FinishDate equal to DateTime.MaxValue marks that no finish was recorded,
                    // the same marker ToString prints as an empty string. In that case the count
                    // runs to today instead. Example: a planned finish on day 10 and an actual
                    // finish on day 13 gives 3; if the item is unfinished and today is day 12, it
                    // gives 2.
                    if (FinishDate.Date != DateTime.MaxValue.Date)
                        return (int)(FinishDate.Date - PreFinishDate.Date).TotalDays;
                    else
                        return (int)(DateTime.Now.Date - PreFinishDate.Date).TotalDays;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// 是否含超时工作项
        /// </summary>
        public bool HasUnFinish
        {
            get
            {
                // True when this item itself is overdue. Otherwise the search goes on through the
                // execution children, so a node counts if any descendant is overdue.
                if (WorkItemState == WorkItemState.TimeoutUnfinish || WorkItemState == WorkItemState.TimeoutFinish)
                {
                    return true;
                }
                // Reading ChildExecItems runs GetExecList for each node not yet loaded, so this
                // recursion can issue one query per visited descendant. An empty child list ends
                // the search with false.
                return ChildExecItems.Any(a => a.HasUnFinish);
            }
        }


        /// <summary>
        /// 是否含按时完成工作项
        /// </summary>
        public bool HasFinished
        {
            get
            {
                // Same pattern as HasUnFinish, but for items finished on time. It is true if this
                // node or any execution descendant qualifies.
                if (WorkItemState == WorkItemState.FinishOnTime)
                {
                    return true;
                }
                return ChildExecItems.Any(a => a.HasFinished);
            }
        }


        /// <summary>
        /// Cache for ChildWorkItems. Null means not yet loaded; once loaded, the list is not
        /// refreshed for this instance.
        /// </summary>
        private List<ProjectPlanWorkItemEntity> _childWorkItems;
        /// <summary>
        /// 子工作项
        /// </summary>
        public List<ProjectPlanWorkItemEntity> ChildWorkItems
        {
            get
            {
                if (_childWorkItems == null)
                {
                    ProjectPlanWorkItem projectPlanWorkItem = new ProjectPlanWorkItem();
                    // Children are rows of the same plan whose ParentGuid equals this item's Guid,
                    // ordered by UniqueID. EscapeSql doubles single quotes so the Guid stays
                    // inside its quoted literal. A null Guid concatenates as nothing, so the
                    // condition becomes ParentGuid=''.
                    _childWorkItems = new ProjectPlanWorkItem().QueryByCondition<ProjectPlanWorkItemEntity>(" and ProjectPlanID=" + ProjectPlanID + " and ParentGuid='" + EscapeSql(Guid) + "' order by UniqueID");
                }
                return _childWorkItems;
            }
        }

        private List<ProjectPlanLinkEntity> _predecessorLinks;
        /// <summary>
        /// 关系
        /// </summary>
        public List<ProjectPlanLinkEntity> PredecessorLinks
        {
            get
            {
                if (_predecessorLinks == null)
                {
                    // Loads the links of the same plan whose ToGuid is this item's Guid, that is,
                    // the links that point into this item. The setter lets a caller supply the
                    // list and skip this query.
                    _predecessorLinks = new ProjectPlanLink().QueryByCondition(" and a.ProjectPlanID=" + ProjectPlanID + " and a.ToGuid='" + EscapeSql(Guid) + "'");
                }
                return _predecessorLinks;
            }
            set
            {
                _predecessorLinks = value;
            }
        }

        /// <summary>
        /// Cache for ChildExecItems, filled by GetExecList on first read. ToString(false) reads
        /// this field directly after the getter has run.
        /// </summary>
        private List<ProjectPlanWorkItemEntity> _childExecItems;
        /// <summary>
        /// 子工作项
        /// </summary>
        public List<ProjectPlanWorkItemEntity> ChildExecItems
        {
            get
            {
                if (_childExecItems == null)
                {
                    // Query is passed along with the plan ID and Guid, so the loaded list depends
                    // on the Query value at first read. Changing Query later does not reload it.
                    _childExecItems = new ProjectPlanWorkItem().GetExecList(ProjectPlanID, Guid, Query);
                }
                return _childExecItems;
            }
        }

        /// <summary>
        /// Doubles each single quote; for example, a'b becomes a''b. Null is passed through
        /// unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EncodeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c < 0x20 || c == '\'' || c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }


        /// <summary>
        /// The default text form renders the plan tree, using ChildWorkItems for the children.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(true);
        }

        /// <summary>
        /// Builds one node as script-object text with unquoted keys and single-quoted strings, then
        /// each child through a recursive call, then the incoming links. isWorkItem is passed down
        /// unchanged, so a whole subtree uses either plan children or execution children. Each node
        /// visited may run its own child query and link query.
        /// </summary>
        public string ToString(bool isWorkItem)
        {
            StringBuilder strTree = new StringBuilder();
            strTree.Append("{UID:'" + EncodeScriptString(Guid) + "',");
            strTree.Append("ActualDuration:'" + Duration + "',");
            strTree.Append("Duration:'" + PreDuration + "',");
            strTree.Append("PercentComplete:'" + PercentageComplete + "',");
            strTree.Append("Department:" + "null" + ",");
            strTree.Append("ProjectUID:" + ProjectPlanID + ",");
            strTree.Append("Milestone:" + IsMilestone + ",");
            strTree.Append("ConstraintType:" + ConstraintType + ",");
            strTree.Append("Principal:" + "null" + ",");
            strTree.Append("ParentTaskUID:'" + EncodeScriptString(ParentGuid) + "',");
            strTree.Append("WBS:'" + EncodeScriptString(WorkItemCode) + "',");
            strTree.Append("OutlineLevel:" + LayerID + ",");
            strTree.Append("OutlineNumber:'" + EncodeScriptString(WorkItemCode) + "',");
            strTree.Append("Critical:" + IsCritical + ",");
            strTree.Append("Notes:'" + EncodeScriptString(Remark) + "',");
            // Summary is the inverse of IsLeaf: an item with IsLeaf 0 is written as Summary 1, and
            // any other value as 0.
            strTree.Append("Summary:" + (IsLeaf == 0 ? 1 : 0) + ",");

            // Dates equal to DateTime.MaxValue are written as empty strings. Any other date,
            // including an unset DateTime.MinValue, is formatted.
            strTree.Append("Start:'" + (PreStartDate.Date == DateTime.MaxValue.Date ? "" : PreStartDate.ToDateTimeString()) + "',");
            strTree.Append("Finish:'" + (PreFinishDate.Date == DateTime.MaxValue.Date ? "" : PreFinishDate.ToDateTimeString()) + "',");
            strTree.Append("ActualStart:'" + (StartDate.Date == DateTime.MaxValue.Date ? "" : StartDate.ToSqlDateTimeString()) + "',");
            strTree.Append("ActualFinish:'" + (FinishDate.Date == DateTime.MaxValue.Date ? "" : FinishDate.ToDateTimeString()) + "',");
            strTree.Append("Name:'" + EncodeScriptString(WorkItemName) + "',");
            strTree.Append("ID:" + ID + ",");
            strTree.Append("WorkItemID:" + WorkItemID + ",");
            strTree.Append("SubProjectID:" + SubProjectID + ",");
            strTree.Append("WorkItemType:" + WorkItemType + ",");

            strTree.Append("Name:'" + EncodeScriptString(WorkItemName) + "',");
            strTree.Append("Principal:'" + DutyUserID + "',");
            strTree.Append("IsFinishOnTime:'" + IsFinishOnTime + "',");
            strTree.Append("TimeOutReasonType:'" + EncodeScriptString(TimeOutReasonType) + "',");
            strTree.Append("TimeOutReason:'" + EncodeScriptString(TimeOutReason) + "',");
            strTree.Append("DutyUserName:'" + EncodeScriptString(DutyUserName) + "',");
            strTree.Append("DutyUserID:'" + DutyUserID + "',");
            // The state is written as its integer value, and TimeOutDays is derived from that same
            // state.
            strTree.Append("WorkItemState:'" + (int)WorkItemState + "',");
            strTree.Append("TimeOutDays:'" + TimeOutDays + "',");
            strTree.Append("children:[");
            List<ProjectPlanWorkItemEntity> childs;
            if (isWorkItem)
            {
                childs = ChildWorkItems;
            }
            else
            {
                // This getter call must come first because it loads _childExecItems, which the
                // filters below read directly. Without it the field could still be null and the
                // Where calls would throw.
                childs = ChildExecItems;

                // Query "1" keeps only the children whose subtree holds an item finished on time,
                // and "0" only those whose subtree holds an overdue item. Any other value keeps
                // all execution children. Each child then filters its own children by its own
                // Query value.
                if (Query == "1")
                {
                    childs = _childExecItems.Where(a => a.HasFinished).ToList();
                }
                else if (Query == "0")
                {
                    childs = _childExecItems.Where(a => a.HasUnFinish).ToList();
                }
            }


            // Children are joined with commas, with none after the last; an empty list gives
            // children:[].
            for (int i = 0; i < childs.Count; i++)
            {
                strTree.Append(childs[i].ToString(isWorkItem));
                if (i != childs.Count - 1)
                    strTree.Append(",");
            }

            strTree.Append("]");
            strTree.Append(",PredecessorLink:");
            // The incoming links come after the children as the node's last member.
            strTree.Append(GetPredecessorLinkInfo());

            strTree.Append("}");
            return strTree.ToString();
        }

        /// <summary>
        /// Wraps the ToString text of each incoming link in square brackets, comma separated,
        /// giving [] when there are none. The first read of PredecessorLinks runs the query; later
        /// reads in the loop use the cached list.
        /// </summary>
        public StringBuilder GetPredecessorLinkInfo()
        {
            StringBuilder str = new StringBuilder();
            str.Append("[");

            for (int i = 0; i < PredecessorLinks.Count; i++)
            {
                str.Append(PredecessorLinks[i].ToString());
                if (i != PredecessorLinks.Count - 1)
                    str.Append(",");
            }
            str.Append("]");

            return str;
        }
    }
}
