/*
 * Stores the week-plan items of Project_PerPlanning and answers the week views built on them.
 * queryWeek merges a user's plan items with that user's ad-hoc items from Project_PerConclude.
 * When someone else looks, queryWeek records the look in Project_PerPlanning_ViewHistory, keyed by
 * the week's BeginDate. QueryUnRead compares those records with the plan items' CreateDateTime, so
 * both calls must get the same beginDate for a week to count as read. The Visible filter decides
 * whose plans QueryUnRead reports, and GetUnderlingUsers reads the same underling list.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ProjectManagerLib
{
    /// <summary>
    /// 周计划的计划事项(Project_PerPlanning，各有一条日程 CalenderID)；看过谁哪一周的计划记在
    /// Project_PerPlanning_ViewHistory。能看谁的计划同周计划共享(Project_WeekPlan_Share_*)与下属(System_Users.UnderLings)。
    /// </summary>
    public class PerPlanning
    {
        /// <summary>计划事项(PlanningID 为其本身)</summary>
        private const string Select = "Select ID,ID As PlanningID,CalenderID,Topic,Status,PercentRate,BeginDate,EndDate,RealBeginDate,RealEndDate,"
            + "CreateDateTime As PlanningDate,Remark,UserID,CreateUserID,CreateDateTime From Project_PerPlanning P With(NoLock)";

        /// <summary>@UserID 能看 P.UserID 的计划</summary>
        private const string Visible = "(Exists(Select 1 From Project_WeekPlan_Share_Department c With(NoLock) Join System_Users d With(NoLock) On c.DepartmentID=d.DepartmentID And c.PlanUserID=P.UserID And d.UserID=@UserID)"
            + " Or Exists(Select 1 From Project_WeekPlan_Share_User c With(NoLock) Where c.PlanUserID=P.UserID And c.UserID=@UserID)"
            + " Or P.UserID In (Select F1 From f_splitstr((Select UnderLings From System_Users With(NoLock) Where UserID=@UserID),',')))";

        private static ParameterList Week(DateTime beginDate, DateTime endDate, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, beginDate.Date);
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, endDate.Date);
            // @UserID is the plan owner in queryWeek, but the viewer or manager in QueryUnRead and
            // GetUnderlingUsers.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, userID);
            return pl;
        }

        /// <summary>
        /// userID 一周(beginDate 至 endDate)的计划事项与主动完成事项；currUserID 看别人的计划时记下看过
        /// </summary>
        public DataTable queryWeek(DateTime beginDate, DateTime endDate, long userID, long currUserID)
        {
            ParameterList pl = Week(beginDate, endDate, userID);
            // The history row is written in the same batch before the select, only when the viewer
            // is not the owner. It stores the day-aligned @BeginDate that QueryUnRead later
            // matches exactly.
            pl.addParameter("@CurrUserID", SqlDbType.BigInt, 0, currUserID);
            DataTable dt = new DataTable();
            // The Union All is matched by position, so its columns must keep the order and number
            // of Select. Ad-hoc rows get PlanningID 0, CalenderID 0, dates falling back to the
            // real ones, and PlanningDate from CreateDateTime. Rows with a NULL or 0 PlanningID
            // count as ad-hoc. The week filter applies to the merged BeginDate, so an ad-hoc item
            // with neither a planned nor a real begin date never appears. Ties within a BeginDate
            // are ordered by ID, which comes from two tables.
            DataSource.Query("If @CurrUserID<>@UserID Insert Into Project_PerPlanning_ViewHistory(UserID,PlanUserID,BeginDate,ViewDate) Values(@CurrUserID,@UserID,@BeginDate,GetDate());"
                + "Select * From (" + Select + " Where P.UserID=@UserID"
                + " Union All Select ID,0,0,Topic,Status,PercentRate,IsNull(BeginDate,RealBeginDate),IsNull(EndDate,RealEndDate),RealBeginDate,RealEndDate,"
                + "CreateDateTime,Remark,UserID,CreateUserID,CreateDateTime From Project_PerConclude With(NoLock) Where IsNull(PlanningID,0)=0 And UserID=@UserID) W"
                + " Where W.BeginDate>=@BeginDate And W.BeginDate<DateAdd(day,1,@EndDate) Order By W.BeginDate,W.ID", pl, dt);
            return dt;
        }

        /// <summary>一条计划事项</summary>
        public DataTable findID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // The row carries its own ID as PlanningID, unlike PerConclude's reads, which give 0.
            DataSource.Query(Select + " Where P.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>日程 calenderID 的计划事项</summary>
        public DataTable findByCalenderID(string calenderID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CalenderID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(calenderID));
            DataTable dt = new DataTable();
            DataSource.Query(Select + " Where P.CalenderID=@CalenderID", pl, dt);
            return dt;
        }

        /// <summary>新计划事项的 ID，失败为 0</summary>
        public long add(string calenderID, string topic, string status, string beginDate, string endDate, string userID, long createUserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CalenderID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(calenderID));
            pl.addParameter("@Topic", SqlDbType.NVarChar, 250, topic);
            pl.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(status));
            pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(beginDate));
            pl.addParameter("@EndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(endDate));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            pl.addParameter("@CreateUserID", SqlDbType.BigInt, 0, createUserID);
            DataTable dt = new DataTable();
            // PercentRate, the real dates and Remark are left out of the insert and take the
            // column defaults.
            DataSource.Query("Insert Into Project_PerPlanning(CalenderID,Topic,Status,BeginDate,EndDate,UserID,CreateUserID,CreateDateTime)"
                + " Values(@CalenderID,@Topic,@Status,@BeginDate,@EndDate,@UserID,@CreateUserID,GetDate());Select Scope_Identity()", pl, dt);
            // With no row read back, the result is 0; the query's ReturnCode is not consulted.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
        }

        /// <summary>改一条计划事项连同计划日期；受影响的行数，失败为负</summary>
        public int update(string topic, string status, string percentRate, string realBeginDate, string realEndDate,
            string beginDate, string endDate, string remark, string userID, string id)
        {
            // The planned dates are written only when beginDate is non-null, and endDate is then
            // written whatever its value.
            return Update(topic, status, percentRate, realBeginDate, realEndDate, beginDate, endDate, remark, userID, id);
        }

        /// <summary>改一条计划事项；受影响的行数，失败为负</summary>
        public int update(string topic, string status, string percentRate, string realBeginDate, string realEndDate,
            string remark, string userID, string id)
        {
            // Null planned dates tell Update to leave BeginDate and EndDate untouched.
            return Update(topic, status, percentRate, realBeginDate, realEndDate, null, null, remark, userID, id);
        }

        private static int Update(string topic, string status, string percentRate, string realBeginDate, string realEndDate,
            string beginDate, string endDate, string remark, string userID, string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Topic", SqlDbType.NVarChar, 250, topic);
            pl.addParameter("@Status", SqlDbType.Int, 0, PublicFuction.CNullToInt(status));
            pl.addParameter("@PercentRate", SqlDbType.NVarChar, 50, (object)percentRate ?? DBNull.Value);
            pl.addParameter("@RealBeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realBeginDate));
            pl.addParameter("@RealEndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(realEndDate));
            pl.addParameter("@Remark", SqlDbType.NVarChar, 250, remark);
            // UserID is rewritten too, so an update can move the item to another user's week.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(userID));
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            string dates = "";
            // Only beginDate decides whether the planned dates are set; @BeginDate and @EndDate
            // are added only then, because only then does the SQL name them.
            if (beginDate != null)
            {
                dates = ",BeginDate=@BeginDate,EndDate=@EndDate";
                pl.addParameter("@BeginDate", SqlDbType.DateTime, 0, Calendar.SqlDate(beginDate));
                pl.addParameter("@EndDate", SqlDbType.DateTime, 0, Calendar.SqlDate(endDate));
            }
            return DataSource.Execute("Update Project_PerPlanning Set Topic=@Topic,Status=@Status,PercentRate=@PercentRate,RealBeginDate=@RealBeginDate,"
                + "RealEndDate=@RealEndDate,Remark=@Remark,UserID=@UserID" + dates + " Where ID=@ID", pl).Code;
        }

        /// <summary>删一条计划事项；受影响的行数，失败为负</summary>
        public int delete(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            // Only the plan row is removed; its completion rows in Project_PerConclude go through
            // PerConclude.deleteByplanningId.
            return DataSource.Execute("Delete From Project_PerPlanning Where ID=@ID", pl).Code;
        }

        /// <summary>userID 的下属(UserID、UserName、DepartmentID)及其一周的计划事项数 WeekPlanCount</summary>
        public DataTable GetUnderlingUsers(long userID, DateTime beginDate, DateTime endDate)
        {
            DataTable dt = new DataTable();
            // Counts each active underling's plan items whose BeginDate falls in the week, giving
            // 0 for those with none. The underlings come from the manager's comma-separated
            // UnderLings, split by f_splitstr. Ad-hoc items are not counted.
            DataSource.Query("Select a.UserID,a.UserName,a.DepartmentID,(Select Count(1) From Project_PerPlanning P With(NoLock) Where P.UserID=a.UserID"
                + " And P.BeginDate>=@BeginDate And P.BeginDate<DateAdd(day,1,@EndDate)) As WeekPlanCount From System_Users a With(NoLock)"
                + " Where a.UserStatus=1 And a.UserID In (Select F1 From f_splitstr((Select UnderLings From System_Users With(NoLock) Where UserID=@UserID),','))"
                + " Order By a.DepartmentID,a.UserID", Week(beginDate, endDate, userID), dt);
            return dt;
        }

        /// <summary>
        /// 一周内 userID 能看的别人的计划中，在其上次看过之后又有新计划事项的人：UserID、UserName、
        /// BeginDate(最早的计划日期)、LastCreateDateTime(最后添加的时间)，最近添加的在前
        /// </summary>
        public DataTable QueryUnRead(long userID, DateTime beginDate, DateTime endDate)
        {
            DataTable dt = new DataTable();
            // Groups others' visible plan items in the week by owner. An owner is kept only when
            // the newest CreateDateTime is later than the viewer's latest ViewDate for that owner
            // and the same week start. A viewer who never looked falls back to 1900-01-01, so any
            // item counts. For example, an item added at 10:00 after a view at 09:00 lists the
            // owner, and a queryWeek by the viewer at 11:00 with the same beginDate drops it.
            DataSource.Query("Select P.UserID,U.UserName,Min(P.BeginDate) As BeginDate,Max(P.CreateDateTime) As LastCreateDateTime"
                + " From Project_PerPlanning P With(NoLock) Join System_Users U With(NoLock) On U.UserID=P.UserID"
                + " Where P.BeginDate>=@BeginDate And P.BeginDate<DateAdd(day,1,@EndDate) And P.UserID<>@UserID And " + Visible
                + " Group By P.UserID,U.UserName Having Max(P.CreateDateTime)>IsNull((Select Max(V.ViewDate) From Project_PerPlanning_ViewHistory V With(NoLock)"
                + " Where V.UserID=@UserID And V.PlanUserID=P.UserID And V.BeginDate=@BeginDate),'1900-01-01') Order By LastCreateDateTime Desc",
                Week(beginDate, endDate, userID), dt);
            return dt;
        }
    }
}
