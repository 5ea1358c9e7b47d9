/*
 * Describes one construction plan and turns it into the script-literal text a Gantt client loads.
 * Its work items and execution items are read lazily through the ProjectPlanWorkItem data class
 * and cached on first access, so the plan's ID, and for execution items its Query, must be set
 * before those properties are first read. ToString(bool) assembles the header fields, a fixed
 * calendar from GetCalendarInfo and the task array from GetTasksInfo, which picks one of the two
 * lists and asks each item to print itself. String fields are escaped by EscapeScriptString before
 * they are placed inside single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObteLix.Project.Dao;
using COSystemLib.Base;

namespace ObteLix.Project.Model
{
    /// <summary>
    /// 工程的施工计划
    /// </summary>
    public class ProjectPlanEntity : NSEntityBase
    {
        /// <summary>
        /// Backing cache for WorkItems; it stays null until the getter loads it or the setter
        /// assigns it.
        /// </summary>
        private List<ProjectPlanWorkItemEntity> _workItems;

        #region 定义实体属性

        /// <summary>
        /// Project the plan belongs to; ToString emits this value, not the plan's own ID, as the
        /// UID.
        /// </summary>
        public long ProjectID { get; set; }
        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }
        /// <summary>
        /// 计划类型ID,施工计划20,动态计划30
        /// </summary>
        public int PlanType { get; set; }
        /// <summary>
        /// 引用的标准计划工作项ID,用于生成计划时，将标准计划工作项复制到施工计划中
        /// </summary>
        public string StandardWorkItemIDs { get; set; }

        /// <summary>
        /// 预计计划开始日期
        /// </summary>
        public DateTime PreStartDate { get; set; }

        /// <summary>
        /// 计划完工日期
        /// </summary>
        public DateTime PreFinishDate { get; set; }
        /// <summary>
        /// 计划实际开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 计划实际完工日期
        /// </summary>
        public DateTime FinishDate { get; set; }

        /// <summary>
        /// 计划的版本ID,默认为0号版本
        /// </summary>
        public int VersionID { get; set; }

        /// <summary>
        /// 是否当前版本
        /// </summary>
        public int IsFinalVersion { get; set; }

        /// <summary>
        /// 当前版本施工计划ID，与当前ID一样或零
        /// </summary>
        public long FinalPlanID { get; set; }

        /// <summary>
        /// 是否已发布,0否,1是
        /// </summary>
        public int IsPublish { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建人的UserID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 修改人的UserID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 计划引用的日历ID，日历数据存放在T_CalendarInfo和T_CalendarWeekDays及T_CalendarDays三表中
        /// </summary>
        public long CalendarUID { get; set; }

        /// <summary>
        /// 与录入信息关联时填上的任务ID
        /// </summary>
        public int TaskID { get; set; }

        /// <summary>
        /// 版本信息
        /// </summary>
        public string VersionRemark { get; set; }

        /// <summary>
        /// Creator's name for display; it is set separately from CreateUserID and not read by the
        /// methods here.
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 用于对应模板表的模板ID
        /// </summary>
        public long TemplateID { get; set; }
        #endregion

        #region 扩展属性

        /// <summary>
        /// 用于查询
        /// </summary>
        public string Query { get; set; }

        /// <summary>
        /// 该分部分项工程工作项集合，主要提供给客户端加载。
        /// 默认按UniqueID正序返回，GantProject控件加载前应该在本类内自行排序
        /// </summary>
        public List<ProjectPlanWorkItemEntity> WorkItems
        {
            get
            {
                if (null == _workItems)
                {
                    // Builds the condition from this.ID, inherited from NSEntityBase: this plan's
                    // rows whose ParentGuid is '-1' and whose UniqueID is not 0, ordered by
                    // UniqueID. The result is kept, so a plan whose ID changes after the first
                    // read still returns the list loaded for the old ID.
                    _workItems = new ProjectPlanWorkItem().QueryByCondition<ProjectPlanWorkItemEntity>(" and ProjectPlanID=" + this.ID + " and ParentGuid='-1' and UniqueID<>0 order by UniqueID");
                }
                return _workItems;
            }
            set
            {
                // Assigning null here clears the cache, so the next read runs the query again.
                _workItems = value;
            }
        }

        /// <summary>
        /// Cache for ExecItems; with no setter, once filled it is kept for the object's lifetime.
        /// </summary>
        private List<ProjectPlanWorkItemEntity> _execItems;

        /// <summary>
        /// 该分部分项工程执行项集合，主要提供给客户端加载。
        /// </summary>
        public List<ProjectPlanWorkItemEntity> ExecItems
        {
            get
            {
                if (null == _execItems)
                {
                    // Passes the current Query along with the plan ID and the same '-1' parent
                    // value WorkItems filters on; Query is read only on this first load, so
                    // changing it later does not reload the list.
                    _execItems = new ProjectPlanWorkItem().GetExecList(this.ID, "-1", Query);
                }
                return _execItems;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Without an argument the output uses the work-item list.
        /// </summary>
        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>
        /// 输出为gantProject需要的json格式
        /// </summary>
        /// <param name="isWorkItem">是工作项还是录入项</param>
        /// <returns></returns>
        public string ToString(bool isWorkItem)
        {
            StringBuilder builder = new StringBuilder();
            // Keys are unquoted and strings single-quoted, so the result is a script object
            // literal rather than strict JSON.
            builder.Append("{UID:").Append(this.ProjectID).Append(",");
            // PlanName is escaped because it sits between single quotes; a null or empty name
            // yields Name:'' since appending a null string adds nothing.
            builder.Append("Name:'").Append(EscapeScriptString(this.PlanName)).Append("',");
            builder.Append("StartDate:'").Append(this.PreStartDate.ToDateTimeString()).Append("',");
            builder.Append("FinishDate:'").Append(this.PreFinishDate.ToDateTimeString()).Append("',");
            // Always 1, matching the 'UID': '1' of the only calendar GetCalendarInfo returns; the
            // CalendarUID property is not used.
            builder.Append("CalendarUID:").Append(1).Append(",");
            builder.Append("'Calendars': " + GetCalendarInfo()).Append(",");
            builder.Append("Tasks:");
            // Example: a plan with ProjectID 5 and name A'B prints as
            // {UID:5,Name:'A\'B',StartDate:'...',FinishDate:'...',CalendarUID:1,'Calendars':
            // [...],Tasks:[...]}.
            builder.Append(GetTasksInfo(isWorkItem));
            builder.Append("}");
            return builder.ToString();
        }

        private static string EscapeScriptString(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    default:
                        if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 工作任务
        /// </summary>
        /// <returns></returns>
        public StringBuilder GetTasksInfo(bool isWorkItem)
        {
            // Returns a builder holding a bracketed, comma-separated list of task objects; an
            // empty list yields [].
            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            List<ProjectPlanWorkItemEntity> list = null;
            if (isWorkItem)
            {
                list = this.WorkItems;
            }
            else
            {
                list = this.ExecItems;
                if (this.Query == "1")
                {
                    // Query "1" keeps only items whose HasFinished is true and "0" those whose
                    // HasUnFinish is true; any other Query, including null, keeps the whole list.
                    // Every read of ExecItems hits the cache, so only one load happens.
                    list = this.ExecItems.Where(a => a.HasFinished).ToList();
                }
                else if (this.Query == "0")
                {
                    list = this.ExecItems.Where(a => a.HasUnFinish).ToList();
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                // isWorkItem is passed on to the item's own ToString.
                builder.Append(list[i].ToString(isWorkItem));
                //最后一条记录不加,号
                if (i != list.Count - 1)
                    builder.Append(",");
            }
            builder.Append("]");
            return builder;
        }

        /// <summary>
        /// 引入的日历
        /// </summary>
        /// <returns></returns>
        public string GetCalendarInfo()
        {
            // Returns fixed text, not loaded from CalendarUID or any table: one base calendar with
            // UID '1', seven weekday entries (DayType 1 to 7), each working 08:00 to 12:00 and
            // 13:00 to 17:00, and no exceptions. As a verbatim string, its line breaks and
            // indentation are copied into the output.
            string str = @"
                [{
                    'WeekDays': [{
                        'DayWorking': 1,
                        'DayType': 1,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 2,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 3,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 4,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 5,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 6,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    },
                    {
                        'DayWorking': 1,
                        'DayType': 7,
                        'WorkingTimes': [{
                            'FromTime': '08:00:00',
                            'ToTime': '12:00:00'
                        },
                        {
                            'FromTime': '13:00:00',
                            'ToTime': '17:00:00'
                        }]
                    }],
                    'Name': '标准',
                    'UID': '1',
                    'BaseCalendarUID': '-1',
                    'IsBaseCalendar': 1,
                    'Exceptions': []
                }]";
            return str;
        }

        #endregion
    }
}
