/*
 * Serves the weekly work plan screens: it turns a year, a month and a month-relative week number
 * into a concrete date span, reads the plan and conclusion items for that span, and saves or
 * deletes those items. GetDateRange is the shared step, and GetWeekPlanDetail and
 * GetUnderlingUsers both resolve their week through it before querying PerPlanning. Save and
 * DeleteByID work across three stores that are kept in step by ID: a calendar entry, a planning
 * row that points to it through CalenderID, and a conclusion row that points to the planning row.
 * Results go back as ReturnCode values, where 100 means success and a negative code marks the
 * check or step that stopped the call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using COSystemLib.Tools.Date;
using COSystemLib.Base;
using System.Collections;
using ProjectManagerLib;
using SydeBex.Entity.OfficeManagement.ProjectManager;
using System.Data.SqlClient;
using COSystemLib.Tools.Database;
using Newtonsoft.Json;
using COSystemLib;
namespace SydeBex.BLL.OfficeManagement.ProjectManager
{
    /// <summary>
    /// Holds no fields of its own, and each method creates the PerPlanning, PerConclude and
    /// calendar objects it needs, so calls share no state.
    /// </summary>
    public class WeekPlan : NSDAOBase
    {
        #region 按周计划查询
        /// <summary>
        /// 按周计划查询
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="week">周</param>
        /// <param name="calcFlag">用于计算月与周关系标示 0: 月向后顺延 1: 月向前靠拢</param>
        /// <returns></returns>
        public WeekPlanE GetWeekPlanDetail(long userID, int year, int month, int week, int calcFlag, long currUserID)
        {
            // Resolves the requested week and rolls it over or clamps it according to calcFlag.
            // GetDateRange shows how year 0, month 0 with week 0, and week -1 are treated.
            DateRangeE range = this.GetDateRange(year, month, week, calcFlag);
            var today = DateTime.Now;
            DateTime firstMonday = DateTime.MinValue;
            // currWeek and firstMonday describe today's week in the same month-relative terms as
            // the range, so the two can be compared field by field below.
            int currWeek = DateHelper.GetMonthWeekIndex(today, out firstMonday);

            var weekPlan = new WeekPlanE();
            // Year and month are taken from firstMonday rather than from today, so today's week is
            // matched under whichever month firstMonday falls in. Range.Week must also equal
            // currWeek.
            weekPlan.IsCurrWeek =
                    firstMonday.Year == range.Year &&
                    firstMonday.Month == range.Month &&
                    range.Week == currWeek
                    ? 1 : 0;

            // IsFutureWeek is set only for weeks that are not current. Otherwise it keeps whatever
            // value a new WeekPlanE holds.
            if (weekPlan.IsCurrWeek != 1)
            {
                var _FirstDateOfWeek = DateTimeExtend.FirstDateOfWeek(DateTime.Now, false);
                // A week that starts on or after the start of today's week is marked as future.
                if (_FirstDateOfWeek <= range.BeginDate)
                {
                    weekPlan.IsFutureWeek = 1;
                }
            }
            PerPlanning plan = new PerPlanning();
            // The requested week and the previous week are both read with the same userID and
            // currUserID pair.
            DataTable dt = plan.queryWeek(range.BeginDate, range.EndDate, userID, currUserID);

            weekPlan.Month = range.Month;

            // 前一周的周计划，以备复制
            DateTime prevWeekBeginDate = range.BeginDate.AddDays(-7);
            // The previous week is the same span moved back seven days, so it is found even when
            // it sits in the previous month's week list.
            DateTime prevWeekEndDate = range.EndDate.AddDays(-7);
            weekPlan.PrevWeekPlan = new NSList<WeekPlanTopicE>(plan.queryWeek(prevWeekBeginDate, prevWeekEndDate, userID, currUserID));

            weekPlan.Week = range.Week;
            weekPlan.WeekPlan = new NSList<WeekPlanTopicE>(dt);
            weekPlan.Year = range.Year;
            weekPlan.BeginDate = range.BeginDate;
            weekPlan.EndDate = range.EndDate;

            // 当前周
            weekPlan.CurrWeekBeginDate = DateTimeExtend.FirstDateOfWeek(today, false);
            weekPlan.CurrWeekEndDate = DateTimeExtend.LastDateOfWeek(today, false);

            return weekPlan;
        }
        #endregion

        #region 查询计划事项详细
        /// <summary>
        /// 查询计划事项详细
        /// </summary>
        /// <param name="ID">计划事项ID 或 总结事项ID</param>
        /// <param name="PlanningID">ID为总结时忽略PlanningID各字段，PlanningID为0时查询主动事项</param>
        /// <returns></returns>
        public WeekPlanTopicE GetWeekPlanTopicDetail(long ID, long PlanningID)
        {
            // An ID with no matching row gives back a blank WeekPlanTopicE, and the two flags
            // below are then computed from its default BeginDate.
            WeekPlanTopicE detail = this.GetWeekPlanTopicE(ID, PlanningID);
            var firstDate = DateTimeExtend.FirstDateOfWeek(DateTime.Now, false);
            var lastDate = DateTimeExtend.LastDateOfWeek(DateTime.Now, false);
            // 是否当周
            detail.IsInCurrWeek = (detail.BeginDate >= firstDate && detail.BeginDate <= lastDate) ? 1 : 0;
            // 是否当周以后
            detail.IsFutureWeek = detail.BeginDate > lastDate ? 1 : 0;
            return detail;
        }

        /// <summary>
        /// 获取计划事项详细
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private WeekPlanTopicE GetWeekPlanTopicE(long ID, long PlanningID)
        {
            var weekPlan = new WeekPlanTopicE();
            DataTable dt = null;

            // A PlanningID of 0 means ID is a conclusion row, read through PerConclude.Query. Any
            // other value means ID is a planning row, read through findID.
            if (PlanningID == 0)
            {
                // 主动总结项
                PerConclude conclude = new PerConclude();
                dt = conclude.Query(ID);
            }
            else
            {
                // 计划项
                PerPlanning plan = new PerPlanning();
                dt = plan.findID(ID.ToString());
            }

            // Only the first row is used. An empty table leaves every property at its default, and
            // DeleteByID treats a null Topic as a missing item.
            if (dt.Rows.Count > 0)
            {
                weekPlan.FillPropertyValueAuto(dt.Rows[0], weekPlan);
            }

            return weekPlan;
        }
        #endregion

        #region 获取年月周间隔时间段
        /// <summary>
        /// 获取年月周间隔时间段
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="week">周</param>
        /// <param name="calcFlag">用于计算月与周关系标示 0:月向后顺延 - 最大周结束为月结束 1:月向前靠拢 - 最大周结束为月结束</param>
        /// <returns></returns>
        private DateRangeE GetDateRange(int year, int month, int week, int calcFlag)
        {
            DateRangeE range = new DateRangeE();
            // These start at now, but both branches below replace them with an entry from
            // DateHelper's week list.
            DateTime beginDate = DateTime.Now;
            DateTime endDate = DateTime.Now;
            DateTime now = DateTime.Now;
            DateTime firstMonday = DateTime.MinValue;
            int currWeek = DateHelper.GetMonthWeekIndex(now, out firstMonday);
            // Month 0 with week 0 means today's week. Year, month and week are taken from today's
            // position, and the lookup below then reloads the span from the week list.
            if (month == 0 && week == 0)
            {
                beginDate = DateTimeExtend.FirstDateOfWeek(now, false);
                endDate = DateTimeExtend.LastDateOfWeek(now, false);
                year = firstMonday.Year;
                month = firstMonday.Month;
                week = currWeek;
            }

            // Year 0 falls back to this year. Month has no such fallback, so any other month
            // outside 1 to 12 makes the DateTime constructor below throw.
            if (year == 0)
            {
                year = DateTime.Now.Year;
            }

            // Week -1 asks for the last week of the previous month. Any other week is a 1-based
            // index into the month's week list, so a week below 1 would index out of range.
            if (week != -1)
            {
                DateTime firstDate = new DateTime(year, month, 1);
                List<DateRange> wlist = DateHelper.GetMonthWeekRange(firstDate);
                // An index past the end is settled by calcFlag. Example: in a month with 5 weeks,
                // week 6 gives week 1 of the next month when calcFlag is 0, and week 5 of the same
                // month when calcFlag is 1.
                if (week > wlist.Count)
                {
                    if (calcFlag == 0)
                    {
                        month += 1;
                        week = 1;

                        // AddMonths carries the year, so month 12 rolls to month 1 of the next
                        // year. Year and month are then reread from the shifted date, which
                        // replaces the increment above.
                        firstDate = firstDate.AddMonths(1);
                        year = firstDate.Year;
                        month = firstDate.Month;
                        var _range = DateHelper.GetMonthWeekRange(firstDate)[0];
                        beginDate = _range.Begin;
                        endDate = _range.End;
                    }
                    else
                    {
                        week = wlist.Count;
                        var _range = DateHelper.GetMonthWeekRange(firstDate)[wlist.Count - 1];
                        beginDate = _range.Begin;
                        endDate = _range.End;
                    }
                }
                else
                {
                    var _range = DateHelper.GetMonthWeekRange(firstDate)[week - 1];
                    beginDate = _range.Begin;
                    endDate = _range.End;
                }
            }
            else
            {
                // Example: year Y, month 1 and week -1 become month 12 of year Y-1, with week set
                // to that month's week count, so the range is its last week.
                DateTime firstDate = new DateTime(year, month, 1).AddMonths(-1);
                year = firstDate.Year;
                month = firstDate.Month;
                var wlist = DateHelper.GetMonthWeekRange(firstDate);
                week = wlist.Count;
                var _range = DateHelper.GetMonthWeekRange(firstDate)[week - 1];
                beginDate = _range.Begin;
                endDate = _range.End;
            }

            // The returned Year, Month and Week can differ from the arguments after a roll-over or
            // clamp, and callers report them back as the week actually shown.
            range.BeginDate = beginDate;
            range.EndDate = endDate;
            range.Month = month;
            range.Week = week;
            range.Year = year;

            return range;
        }
        #endregion

        #region 计划事项/完成事项保存
        /// <summary>
        /// 计划事项/完成事项保存
        /// </summary>
        /// <param name="o">事项数据，OperationFlag 0:新增计划事项  1:保存计划事项  2:保存完成事项 3:保存计划事项及完成事项</param>
        public ReturnCode Save(WeekPlanTopicE o)
        {
            // All three data objects are created up front. Which of them are touched depends on
            // ID, OperationFlag and PlanningID.
            PerConclude conclude = new PerConclude();
            PerPlanning plan = new PerPlanning();
            CalendarDaily calendar = new CalendarDaily();

            ReturnCode rc = new ReturnCode();
            // 100 is the success code and stays unless a check or step fails. For a new item, its
            // ID is also written back into o.ID.
            rc.Code = 100;

            // Both length limits are checked before anything is read or written. They share code
            // -120 but carry different messages.
            if (o.Remark != null && o.Remark.Length > 250)
            {
                rc.Code = -120;
                rc.Summary = "备注信息不能超过250个字符!";
                return rc;
            }

            if (o.Topic != null && o.Topic.Length > 250)
            {
                rc.Code = -120;
                rc.Summary = "计划/总结内容不能超过250个字符!";
                return rc;
            }

            // An ID above 0 means an existing item, so only the update flags 1 to 3 apply here,
            // and flag 0, which adds, is rejected.
            if (o.ID > 0)
            {
                if (o.OperationFlag == 0)
                {
                    rc.Code = -101;
                    rc.Summary = "错误的请求数据，参数有误!";
                    return rc;
                }

                DataTable dt = null;
                // This uses the same lookup rule as GetWeekPlanTopicE. The planning row it finds
                // supplies CalenderID for the calendar update.
                if (o.PlanningID == 0)
                {
                    // 总结事项ID
                    dt = conclude.Query(o.ID);
                }
                else
                {
                    // 计划事项ID
                    dt = plan.findID(o.ID.ToString());
                }

                if(dt == null || dt.Rows.Count == 0)
                {
                    rc.Code = -123; //计划信息不存在或已删除
                    rc.Summary = "该计划不存在或已删除!";
                    return rc;
                }

                // Null texts become empty strings, so the updates below write blanks instead of
                // null.
                if (o.Topic == null) { o.Topic = ""; }
                if (o.Remark == null) { o.Remark = ""; }

                // Flag 1 updates a planned item in three ordered steps: its calendar entry, its
                // planning row, then the conclusion row keyed by o.PlanningID. A failure stops the
                // chain, so the later rows keep their old values.
                if (o.OperationFlag == 1)
                {
                    if (o.PlanningID > 0)
                    {
                        var dict = new Hashtable { { "Topic", o.Topic }, { "Content", o.Remark } };
                        // The CASE text keeps a stored time of day and moves it to the new date:
                        // DateDiff counts whole days from the old value and DateAdd adds them
                        // back. Example: 14:00 stored two days before the new date becomes 14:00
                        // on the new date. A null column becomes 09:00, or 09:30 for the end.
                        dict.Add("BeginDate", "Exp" + PublicFunction.ars + "(Case When beginDate Is Null Then '" + DateTimeExtend.ToDateString(o.RealBeginDate) + " 09:00' Else DateAdd(Day, DateDiff(Day,beginDate,'" + DateTimeExtend.ToDateString(o.RealBeginDate) + "'),BeginDate) End)");
                        dict.Add("EndDate", "Exp" + PublicFunction.ars + "(Case When EndDate Is Null Then '" + DateTimeExtend.ToDateString(o.RealEndDate) + " 09:30' Else DateAdd(Day, DateDiff(Day,EndDate,'" + DateTimeExtend.ToDateString(o.RealEndDate) + "'),EndDate) End)");
                        dict.Add("IsTo", "1");
                        // CalenderID comes from the planning row found above, not from the
                        // request.
                        rc = calendar.Update(dict, PublicFuction.CNullToInt64(dt.Rows[0]["CalenderID"]));
                        if (rc.Code < 0)
                        {
                            rc.Code = -107; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }

                        // This overload also writes the planned BeginDate and EndDate. Zero
                        // affected rows counts as a failure.
                        int n = plan.update(o.Topic, o.Status.ToString(), o.PercentRate,
                            DateTimeExtend.ToDateString(o.RealBeginDate),
                            DateTimeExtend.ToDateString(o.RealEndDate),
                            DateTimeExtend.ToDateString(o.BeginDate),
                            DateTimeExtend.ToDateString(o.EndDate),
                            o.Remark, o.UserID.ToString(), o.ID.ToString()
                            );

                        if (n <= 0)
                        {
                            //受影响的行数为零，可能数据已被删除或做其它修改
                            rc.Code = -108; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }

                        dict = new Hashtable();
                        dict.Add("Topic", o.Topic);
                        dict.Add("status", o.Status);
                        // percentRate is written only when the request carries one, so a missing
                        // rate keeps the stored value.
                        if (o.PercentRate != null) { dict.Add("percentRate", o.PercentRate); }
                        // The real dates follow the same day-shift rule as the calendar update. A
                        // null column takes the given value as it is.
                        dict.Add("realBeginDate", "Exp" + PublicFunction.ars + "(Case When realBeginDate Is Null Then '" + o.RealBeginDate + "' Else DateAdd(Day, DateDiff(Day,realBeginDate,'" + o.RealBeginDate + "'),realBeginDate) End)");
                        dict.Add("realEndDate", "Exp" + PublicFunction.ars + "(Case When realEndDate Is Null Then '" + o.RealEndDate + "' Else DateAdd(Day, DateDiff(Day,realEndDate,'" + o.RealEndDate + "'),realEndDate) End)");
                        // Planned dates are added only when set, since DateTime.MinValue means the
                        // request left them out.
                        if (o.BeginDate != DateTime.MinValue) { dict.Add("beginDate", "Exp" + PublicFunction.ars + "(Case When realBeginDate Is Null Then '" + o.BeginDate + "' Else DateAdd(Day, DateDiff(Day,realBeginDate,'" + o.BeginDate + "'),realBeginDate) End)"); }
                        if (o.EndDate != DateTime.MinValue) { dict.Add("endDate", "Exp" + PublicFunction.ars + "(Case When realEndDate Is Null Then '" + o.EndDate + "' Else DateAdd(Day, DateDiff(Day,realEndDate,'" + o.EndDate + "'),realEndDate) End)"); }
                        dict.Add("remark", o.Remark);
                        rc = conclude.Update(dict, o.PlanningID);
                        if (rc.Code < 0)
                        {
                            rc.Code = -109; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }
                    }
                    else
                    {
                        // Flag 1 applies only to planned items, so a standalone conclusion with
                        // PlanningID 0 is rejected.
                        rc.Code = -106;
                        rc.Summary = "错误的请求数据，参数有误!";
                        return rc;
                    }
                }
                else if (o.OperationFlag == 2)
                {
                    // Flag 2 adds a standalone conclusion, so it cannot target an existing ID.
                    rc.Code = -110;
                    rc.Summary = "错误的请求数据，参数有误!";
                    return rc;
                }
                else if (o.OperationFlag == 3)
                {
                    // Flag 3 repeats the flag 1 chain with two differences: the planning update
                    // leaves the planned dates alone, and the conclusion update skips beginDate
                    // and endDate.
                    if (o.PlanningID > 0)
                    {
                        var dict = new Hashtable { { "Topic", o.Topic }, { "Content", o.Remark } };
                        dict.Add("BeginDate", "Exp" + PublicFunction.ars + "(Case When beginDate Is Null Then '" + o.RealBeginDate + " 09:00' Else DateAdd(Day, DateDiff(Day,beginDate,'" + o.RealBeginDate + "'),BeginDate) End)");
                        dict.Add("EndDate", "Exp" + PublicFunction.ars + "(Case When EndDate Is Null Then '" + o.RealEndDate + " 09:30' Else DateAdd(Day, DateDiff(Day,EndDate,'" + o.RealEndDate + "'),EndDate) End)");
                        dict.Add("IsTo", "1");
                        rc = calendar.Update(dict, PublicFuction.CNullToInt64(dt.Rows[0]["CalenderID"]));
                        if (rc.Code < 0)
                        {
                            rc.Code = -107; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }

                        int n = plan.update(o.Topic, o.Status.ToString(), o.PercentRate,
                            DateTimeExtend.ToDateString(o.RealBeginDate),
                            DateTimeExtend.ToDateString(o.RealEndDate),
                            o.Remark, o.UserID.ToString(), o.ID.ToString()
                            );

                        if (n <= 0)
                        {
                            //受影响的行数为零，可能数据已被删除或做其它修改
                            rc.Code = -108; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }
                        
                        dict = new Hashtable();
                        dict.Add("Topic", o.Topic);
                        dict.Add("status", o.Status);
                        if (o.PercentRate != null) { dict.Add("percentRate", o.PercentRate); }
                        dict.Add("realBeginDate", "Exp" + PublicFunction.ars + "(Case When realBeginDate Is Null Then '" + o.RealBeginDate + "' Else DateAdd(Day, DateDiff(Day,realBeginDate,'" + o.RealBeginDate + "'),realBeginDate) End)");
                        dict.Add("realEndDate", "Exp" + PublicFunction.ars + "(Case When realEndDate Is Null Then '" + o.RealEndDate + "' Else DateAdd(Day, DateDiff(Day,realEndDate,'" + o.RealEndDate + "'),realEndDate) End)");
                        dict.Add("remark", o.Remark);
                        rc = conclude.Update(dict, o.PlanningID);
                        if (rc.Code < 0)
                        {
                            rc.Code = -109; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }
                    }
                    else
                    {
                        // For a standalone conclusion, DateTime.MinValue or MaxValue counts as no
                        // date and is passed to conclude.update as null.
                        string beginTime = 
                            (o.RealBeginDate == DateTime.MinValue || o.RealBeginDate == DateTime.MaxValue)
                            ? null : DateTimeExtend.ToDateTimeString(o.RealBeginDate);
                        string endTime =
                            (o.RealEndDate == DateTime.MinValue || o.RealEndDate == DateTime.MaxValue)
                            ? null : DateTimeExtend.ToDateTimeString(o.RealEndDate);

                        int n = conclude.update(o.Status.ToString(), o.PercentRate.ToString(), 
                            beginTime, endTime,
                            o.Remark, o.Topic, o.ID.ToString());
                        // Only a negative count fails here, so zero affected rows still returns
                        // success.
                        if (n < 0)
                        {
                            //受影响的行数为零，可能数据已被删除或做其它修改
                            rc.Code = -111; //保存数据时发生错误
                            rc.Summary = "保存数据时发生错误!";
                            return rc;
                        }
                    }
                }
            }
            else
            {
                // Without an ID, only the add flags 0 and 2 are accepted.
                if (o.OperationFlag == 1 || o.OperationFlag == 3)
                {
                    rc.Code = -112;
                    rc.Summary = "错误的请求数据，参数有误!";
                    return rc;
                }

                // Flag 0 creates a planned item as a chain: a calendar entry from 09:00 to 09:30
                // on BeginDate's day, a planning row pointing at it, and a conclusion row pointing
                // at the planning row. Each insert needs the ID returned by the one before, so the
                // order is fixed, and a failure stops at that step with -102, -103 or -104.
                if (o.OperationFlag == 0)
                {
                    //添加计划事项
                    long newCalenderID = calendar.add(
                            o.Topic,
                            null,
                            o.Topic,
                            o.BeginDate.ToString("yyyy-MM-dd 09:00:00"),
                            o.BeginDate.ToString("yyyy-MM-dd 09:30:00"),
                            "0",
                            "0",
                            o.UserID.ToString(),
                            "1",
                            o.CreateUserID);

                    if (newCalenderID <= 0)
                    {
                        rc.Code = -102;
                        rc.Summary = "保存数据时发生错误!";
                        return rc;
                    }

                    long planningID = plan.add(newCalenderID.ToString(), o.Topic, o.Status.ToString(),
                        DateTimeExtend.ToSqlDateTimeString(o.BeginDate), DateTimeExtend.ToSqlDateTimeString(o.EndDate),
                        o.UserID.ToString(), o.CreateUserID);

                    if (planningID <= 0)
                    {
                        rc.Code = -103;
                        rc.Summary = "保存数据时发生错误!";
                        return rc;
                    }

                    int newConcludeID = conclude.add(planningID.ToString(), o.Topic, o.Status.ToString(),
                        DateTimeExtend.ToSqlDateTimeString(o.BeginDate), DateTimeExtend.ToSqlDateTimeString(o.EndDate),
                        o.UserID.ToString(), "1", o.CreateUserID);

                    if (newConcludeID <= 0)
                    {
                        rc.Code = -104;
                        rc.Summary = "保存数据时发生错误!";
                        return rc;
                    }

                    // The new planning row is read again through its calendar ID, so o.ID carries
                    // that row's ID back to the caller.
                    var _dt = plan.findByCalenderID(newCalenderID.ToString());
                    if(_dt.Rows.Count > 0)
                    {
                        o.ID = PublicFuction.CNullToInt64(_dt.Rows[0]["ID"]);
                    }
                }
                else if (o.OperationFlag == 2)
                {
                    // A standalone conclusion needs both real dates, and MinValue or MaxValue
                    // means the field was left empty.
                    if (o.RealBeginDate == DateTime.MinValue || o.RealBeginDate == DateTime.MaxValue)
                    {
                        rc.Code = -120;
                        rc.Summary = "实际开始时间不能为空!";
                        return rc;
                    }
                    if (o.RealEndDate == DateTime.MinValue || o.RealEndDate == DateTime.MaxValue)
                    {
                        rc.Code = -121;
                        rc.Summary = "实际完成时间不能为空!";
                        return rc;
                    }

                    long addID = 0;
                    // The dates pass through ToSqlDateTime before formatting. addID receives the
                    // new row's key and n the affected count.
                    int n = conclude.add(o.Topic, o.Status.ToString(), o.PercentRate,
                        DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(o.RealBeginDate)),
                        DateTimeExtend.ToDateTimeString(DateTimeExtend.ToSqlDateTime(o.RealEndDate)),
                        o.Remark, o.UserID.ToString(), "1",
                        o.CreateUserID,
                        out addID);

                    if (n <= 0)
                    {
                        rc.Code = -104;
                        rc.Summary = "保存数据时发生错误!";
                        return rc;
                    }

                    // o.ID is taken from the row read back through addID.
                    var _dt = conclude.FindByConcludeID(addID);
                    if(_dt.Rows.Count > 0)
                    {
                        o.ID = PublicFuction.CNullToInt64(_dt.Rows[0]["ID"]);
                    }
                }
            }

            return rc;
        }
        #endregion

        #region 删除计划事项
        /// <summary>
        /// 删除计划事项
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="PlanningID"></param>
        public ReturnCode DeleteByID(long ID, long PlanningID, long UserID)
        {
            // The item is loaded with the same rules as GetWeekPlanTopicDetail, and a missing row
            // gives a blank object with a null Topic.
            WeekPlanTopicE detail = this.GetWeekPlanTopicE(ID, PlanningID);


            DateTime firstDate = DateTime.Now;
            DateTime lastDate = DateTime.Now;
            DateTime preFirtDate = DateTime.Now;
            DateTime preLastDate = DateTime.Now;
            DateTime today = DateTime.Now;

            // firstDate is the start of today's week and preFirtDate the start of the week before.
            // Together they set the delete window.
            firstDate = DateTimeExtend.FirstDateOfWeek(today, false);
            lastDate = DateTimeExtend.LastDateOfWeek(today, false);
            preFirtDate = firstDate.AddDays(-7);
            preLastDate = lastDate.AddDays(-7);

            ReturnCode rc = new ReturnCode();
            rc.Code = 100;

            if (detail.Topic == null)
            {
                rc.Code = -101; // 数据不存在或已删除
                rc.Summary = "数据不存在或已删除!";
                return rc;
            }

            // Only the participant (UserID) or the creator may delete. This reuses -101, so
            // callers get the same code as for a missing item.
            if (UserID != detail.UserID && UserID != detail.CreateUserID)
            {
                rc.Code = -101; // 数据不存在或已删除
                rc.Summary = "您不是创建人或参与人，无权删除该事项!";
                return rc;
            }

            // Example: anything that starts two or more weeks back is refused. A planned item from
            // last week is refused by the next check, while a standalone conclusion from last week
            // can still be deleted.
            if (detail.BeginDate < preFirtDate)
            {
                rc.Code = -102; // 历史计划不能删除
                rc.Summary = "历史计划事项不能删除!";
                return rc;
            }
            // detail.PlanningID is the loaded row's value, while the branch below uses the
            // PlanningID argument instead.
            if (detail.BeginDate > preFirtDate && detail.BeginDate < firstDate && detail.PlanningID > 0)
            {
                rc.Code = -102; // 历史计划不能删除
                rc.Summary = "历史计划事项不能删除!";
                return rc;
            }

            // A PlanningID of 0 removes only the conclusion row.
            if (PlanningID == 0)
            {
                // 总结事项
                PerConclude conclude = new PerConclude();
                int n = conclude.delete(ID.ToString());
                if (n < 0)
                {
                    rc.Code = -103; // 删除失败
                    rc.Summary = "删除失败，请联系管理员!";
                    return rc;
                }
            }
            else
            {
                // 计划事项
                Calendar calendar = new Calendar();
                PerPlanning plan = new PerPlanning();
                PerConclude conclude = new PerConclude();

                // A planned item is removed in the same order as it is added: the calendar entry
                // by its stored CalenderID, then the planning row, then every conclusion linked by
                // PlanningID. A failure stops at that step and leaves the later rows in place.
                rc = calendar.Del(detail.CalenderID);
                if (rc.Code < 0)
                {
                    rc.Code = -104; // 删除失败
                    // The calendar's own message is folded into the summary shown to the user.
                    rc.Summary = "删除失败，" + rc.Message + "，请联系管理员!";
                    return rc;
                }

                int n = plan.delete(ID.ToString());
                if (n < 0)
                {
                    rc.Code = -105; // 删除计划事项失败
                    rc.Summary = "删除计划事项失败，请联系管理员!";
                    return rc;
                }

                n = conclude.deleteByplanningId(PlanningID.ToString());
                if (n < 0)
                {
                    rc.Code = -106; // 删除计划事项失败
                    rc.Summary = "删除计划事项关联信息失败，请联系管理员!";
                    return rc;
                }
            }

            return rc;
        }

        #endregion

        #region 获取下属工作计划
        /// <summary>
        /// Resolves the week with calcFlag 0, so a week past the month's end moves to week 1 of the
        /// next month. It then lists the rows that PerPlanning.GetUnderlingUsers returns for UserID
        /// in that span.
        /// </summary>
        public NSList<WeekPlanUnderlingUserE> GetUnderlingUsers(long UserID, int Year, int Month, int Week)
        {
            PerPlanning plan = new PerPlanning();

            DateRangeE range = this.GetDateRange(Year, Month, Week, 0);

            var _dt = plan.GetUnderlingUsers(UserID, range.BeginDate, range.EndDate);

            return new NSList<WeekPlanUnderlingUserE>(_dt);
        }
        #endregion
    }

    /// <summary>
    /// 当前月的日期范围
    /// </summary>
    public class DateRangeE
    {
        /// <summary>
        /// Year and Month name the month whose week list holds the week. After a roll-over, this
        /// can differ from the requested month.
        /// </summary>
        public int Year { get; set; }

        public int Month { get; set; }

        /// <summary>
        /// Week is the 1-based position in that month's list from DateHelper.GetMonthWeekRange.
        /// </summary>
        public int Week { get; set; }

        /// <summary>
        /// BeginDate and EndDate are the Begin and End of that list entry.
        /// </summary>
        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }
    }
}
