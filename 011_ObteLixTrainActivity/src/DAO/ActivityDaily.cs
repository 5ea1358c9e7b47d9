/*
 * Reads and writes daily class reports for training activities, together with the per-student
 * attendance rows tied to each report. Save sends a report to Insert or Update. Both build one SQL
 * batch whose tail comes from SetAttendance, so the report row and its attendance rows are written
 * by a single Execute call. Reads go through a paging stored procedure (GetList, which Query
 * reuses) or through aggregate queries grouped by report day. Delete and DeleteAttendance change
 * the report and attendance tables together, and ToSafeIdList reduces comma-separated class ID
 * strings to numbers before they go into IN lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;
using System.Data;
using ObteLix.TrainActivity.Entity;

namespace ObteLix.TrainActivity.DAO
{
    public class ActivityDaily : NSDAOBase
    {
        public ActivityDaily()
        {
            this.TableName = "TR_Activity_Daily";
        }
        public NSList<ActivityDailyEntity> GetList(string condition, int currentPage, int pageSize)
        {
            // Fixed sort: newest report day first, then activity and site, then newest ID within
            // the same group.
            string orderby = "ReportDay desc,ActivityID,SiteID,ID desc";
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // The procedure is read as returning two result sets: the rows for the requested page
            // in table 0, and the total matching count in the first cell of table 1.
            DataSource.RunProc("TR_Activity_Daily_GetByQuery", list, ds);
            NSList<ActivityDailyEntity> result = new NSList<ActivityDailyEntity>(ds.Tables[0]);
            // RecodeCount carries the unpaged total so callers can work out page counts; for
            // example, 45 matches with pageSize 20 gives three pages.
            int totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            result.RecodeCount = totalCount;
            return result;
        }
        /// <summary>
        /// 获取今日上课情况
        /// </summary>
        /// <returns></returns>
        public DataTable GetTodayTotal()
        {
            // Returns one row of three counts over today's reports for activities with
            // ActivityState 1 or 2: all reports, those with ClassState 1, and those with
            // ClassState 0. For example, 10 reports with 7 held gives total 10, inTotal 7 and
            // nonTotal 3.
            string sql = @"select count(*) total,count(case ClassState WHEN 1 then 1 end) inTotal,count(case ClassState WHEN 0 then 1 end) nonTotal from TR_Activity_Daily
JOIN dbo.TR_ActivityInfo ON ActivityID=	 TR_ActivityInfo.ID AND ActivityState IN(1,2) where ReportDay='" + DateTime.Now.ToSqlDateString() + "'";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Shortcut that loads attendance as well.
        /// </summary>
        public ActivityDailyEntity Query(int id)
        {
            return Query(id, true);
        }
        /// <summary>
        /// 根据ID查询详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="attendance"></param>
        /// <returns></returns>
        public ActivityDailyEntity Query(int id, bool attendance) {
            // Reuses the paging procedure with an ID filter on page 0, so a single report comes
            // back with the same columns and joins as the list views.
            var list = GetList(" AND a.ID=" + id, 0, 20);
            ActivityDailyEntity model = list.FirstOrDefault();
            // This reads as attendance && model != null. Attendance is loaded only when asked for
            // and only when the report exists; an unknown ID returns null.
            if (!(!attendance || model == null))
            {
                model.Attendance = new StudentAttendance().GetListByDailyID(id, 1);
            }
            return model;
        }

        /// <summary>
        /// 保存实体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Save(ActivityDailyEntity entity)
        {
            // A positive ID means the row already exists; zero or negative IDs are inserted as new
            // rows.
            if (entity.ID > 0)
            {
                entity.UpdateDateTime = DateTime.Now;
                entity.UpdateUserID = SystemUsers.UserID;
                return Update(entity);
            }
            else
            {
                // A new row starts with identical create and update stamps, so the update columns
                // are filled from the first save.
                entity.CreateDateTime = entity.UpdateDateTime = DateTime.Now;
                entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
                return Insert(entity);
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Insert(ActivityDailyEntity entity)
        {
            // After the insert, @id takes the new identity value so the attendance statements
            // appended below can refer to the new report row.
            string sql = @"
insert into TR_Activity_Daily(ActivityID,SiteID,ReportDay,Manager,ClassState,ReasonType,Reason,ShouldBeNumber,RealNumber,AbsenteesNumber,FileID,CoachNumber,LifeguardNumber,WorkerNumber,IsLeadTour,CreateUserID,CreateDateTime,UpdateUserID,UpdateDateTime,Leader,ClassIDs,ClosedClassIDs)
values(@ActivityID,@SiteID,@ReportDay,@Manager,@ClassState,@ReasonType,@Reason,@ShouldBeNumber,@RealNumber,@AbsenteesNumber,@FileID,@CoachNumber,@LifeguardNumber,@WorkerNumber,@IsLeadTour,@CreateUserID,@CreateDateTime,@UpdateUserID,@UpdateDateTime,@Leader,@ClassIDs,@ClosedClassIDs);
declare @id int
select @id=@@IDENTITY;";
            // Appended after the identity is captured, so the attendance inserts run once the
            // report row exists. If ClassState is false, nothing is appended.
            sql += SetAttendance(entity);
            ParameterList list = new ParameterList();
            list.addParameter("@ActivityID", SqlDbType.BigInt, 0, entity.ActivityID);
            list.addParameter("@SiteID", SqlDbType.BigInt, 0, entity.SiteID);
            list.addParameter("@ReportDay", SqlDbType.Date, 0, entity.ReportDay);
            list.addParameter("@Manager", SqlDbType.BigInt, 0, entity.Manager);
            list.addParameter("@ClassState", SqlDbType.Bit, 0, entity.ClassState);
            list.addParameter("@ReasonType", SqlDbType.Int, 0, entity.ReasonType);
            list.addParameter("@Reason", SqlDbType.VarChar, 500, entity.Reason);
            list.addParameter("@ShouldBeNumber", SqlDbType.Int, 0, entity.ShouldBeNumber);
            list.addParameter("@RealNumber", SqlDbType.Int, 0, entity.RealNumber);
            list.addParameter("@AbsenteesNumber", SqlDbType.Int, 0, entity.AbsenteesNumber);
            list.addParameter("@CoachNumber", SqlDbType.Int, 0, entity.CoachNumber);
            list.addParameter("@LifeguardNumber", SqlDbType.Int, 0, entity.LifeguardNumber);
            list.addParameter("@WorkerNumber", SqlDbType.Int, 0, entity.WorkerNumber);
            list.addParameter("@IsLeadTour", SqlDbType.Bit, 0, entity.IsLeadTour);
            list.addParameter("@FileID", SqlDbType.BigInt, 0, entity.FileID);
            list.addParameter("@CreateUserID", SqlDbType.BigInt, 0, entity.CreateUserID);
            list.addParameter("@CreateDateTime", SqlDbType.DateTime, 0, entity.CreateDateTime);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, entity.UpdateUserID);
            list.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, entity.UpdateDateTime);
            list.addParameter("@Leader", SqlDbType.VarChar, 20, entity.Leader);
            list.addParameter("@ClassIDs", SqlDbType.VarChar, 100, entity.ClassIDs);
            list.addParameter("@ClosedClassIDs", SqlDbType.VarChar, 100, entity.ClosedClassIDs);
            // The report and attendance statements travel in one batch, so the returned ReturnCode
            // covers the whole batch.
            var result = DataSource.Execute(sql, list);
            return result;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Update(ActivityDailyEntity entity)
        {
            // ActivityID, SiteID and ReportDay of the row are not changed here. The trailing
            // delete clears every attendance row of this report so that SetAttendance can rebuild
            // them from the entity.
            string sql = @"
Update TR_Activity_Daily Set		
 Manager		  =@Manager			
,ClassState		      =@ClassState		
,ReasonType		      =@ReasonType		
,Reason			      =@Reason			
,ShouldBeNumber       =@ShouldBeNumber
,RealNumber		      =@RealNumber		
,AbsenteesNumber      =@AbsenteesNumber			
,CoachNumber          =@CoachNumber   
,LifeguardNumber      =@LifeguardNumber
,WorkerNumber         =@WorkerNumber  
,IsLeadTour           =@IsLeadTour    
,UpdateUserID	      =@UpdateUserID	
,UpdateDateTime       =@UpdateDateTime
,Leader               =@Leader
,ClassIDs             =@ClassIDs       
,ClosedClassIDs       =@ClosedClassIDs
where id=@ID
--初始化所有状态
delete from TR_Activity_Student_Attendance where DailyID=@ID";
            // With ClassState false nothing is rebuilt, so saving a report as not held leaves it
            // with no attendance rows.
            sql += SetAttendance(entity);
            ParameterList list = new ParameterList();
            // ActivityID, SiteID and ReportDay are not in the SET list, but they are still passed
            // because the attendance inserts from SetAttendance copy them into each row.
            list.addParameter("@ActivityID", SqlDbType.BigInt, 0, entity.ActivityID);
            list.addParameter("@SiteID", SqlDbType.BigInt, 0, entity.SiteID);
            list.addParameter("@ReportDay", SqlDbType.Date, 0, entity.ReportDay);
            list.addParameter("@Manager", SqlDbType.BigInt, 0, entity.Manager);
            list.addParameter("@ClassState", SqlDbType.Bit, 0, entity.ClassState);
            list.addParameter("@ReasonType", SqlDbType.Int, 0, entity.ReasonType);
            list.addParameter("@Reason", SqlDbType.VarChar, 500, entity.Reason);
            list.addParameter("@ShouldBeNumber", SqlDbType.Int, 0, entity.ShouldBeNumber);
            list.addParameter("@RealNumber", SqlDbType.Int, 0, entity.RealNumber);
            list.addParameter("@AbsenteesNumber", SqlDbType.Int, 0, entity.AbsenteesNumber);
            list.addParameter("@CoachNumber", SqlDbType.Int, 0, entity.CoachNumber);
            list.addParameter("@LifeguardNumber", SqlDbType.Int, 0, entity.LifeguardNumber);
            list.addParameter("@WorkerNumber", SqlDbType.Int, 0, entity.WorkerNumber);
            list.addParameter("@IsLeadTour", SqlDbType.Bit, 0, entity.IsLeadTour);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, entity.UpdateUserID);
            list.addParameter("@UpdateDateTime", SqlDbType.DateTime, 0, entity.UpdateDateTime);
            list.addParameter("@ID", SqlDbType.Int, 0, entity.ID);
            list.addParameter("@Leader", SqlDbType.VarChar, 20, entity.Leader);
            list.addParameter("@ClassIDs", SqlDbType.VarChar, 100, entity.ClassIDs);
            list.addParameter("@ClosedClassIDs", SqlDbType.VarChar, 100, entity.ClosedClassIDs);
            var result = DataSource.Execute(sql, list);
            return result;
        }

        private string SetAttendance(ActivityDailyEntity entity)
        {
            var sql = "";
            // Only held classes get attendance rows.
            if (entity.ClassState)
            {
                // Every student of the listed classes gets a row with Status 0. ClassIDs is first
                // reduced to numeric IDs, so "3, 7,x" becomes "3,7".
                if (!string.IsNullOrEmpty(entity.ClassIDs))
                {
                    sql += @"
insert into TR_Activity_Student_Attendance(DailyID,StudentID,Reason,CreateUserID,CreateDateTime,ActivityID,SiteID,Status,ClassID,ReportDay) 
select @ID,ID,0,@UpdateUserID,@UpdateDateTime,@ActivityID,@SiteID,0,ClassID,@ReportDay from TR_Activity_Student where ClassID in(" + ToSafeIdList(entity.ClassIDs) + ")";
                }
                // Students of the classes in ClosedClassIDs get rows with Status 3 instead.
                if (!string.IsNullOrEmpty(entity.ClosedClassIDs))
                {
                    sql += @"
insert into TR_Activity_Student_Attendance(DailyID,StudentID,Reason,CreateUserID,CreateDateTime,ActivityID,SiteID,Status,ClassID,ReportDay) 
select @ID,ID,0,@UpdateUserID,@UpdateDateTime,@ActivityID,@SiteID,3,ClassID,@ReportDay from TR_Activity_Student where ClassID in(" + ToSafeIdList(entity.ClosedClassIDs) + ")";
                }
                // Runs after both inserts, so each listed student's row already exists and can be
                // set to Status 1 with its Reason. Attendance must not be null here, because
                // foreach over null throws. Reason and StudentID pass through CNullToInt64 before
                // they are written into the SQL text.
                foreach (var item in entity.Attendance)
                {
                    sql += @"
update TR_Activity_Student_Attendance set Status=1,Reason=" + PublicFuction.CNullToInt64(item.Reason) + ",CreateUserID=@UpdateUserID,CreateDateTime=@UpdateDateTime where DailyID=@ID and StudentID=" + PublicFuction.CNullToInt64(item.StudentID);
                }
            }
            return sql;
        }

        /// <summary>
        /// 考勤变更
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode DeleteAttendance(int id, int dailyid)
        {
            // Sets one attendance row back to Status 0 and moves one student from absent to
            // present on its report; for example, RealNumber 18 and AbsenteesNumber 2 become 19
            // and 1. Each further call moves one more.
            string sql = "update TR_Activity_Student_Attendance set Status=0 where id=" + id;
            sql += ";update TR_Activity_Daily set RealNumber=RealNumber+1,AbsenteesNumber=AbsenteesNumber-1 where id=" + dailyid;
            var result = DataSource.Execute(sql);
            return result;
        }
        public int GetShoudBeNumber(int siteid, int activityid, DateTime date, string classIDs)
        {
            // Counts students whose class belongs to the given site and activity, whose class date
            // range contains the date (both ends inclusive), and whose class ID is in classIDs.
            // Empty or non-numeric classIDs reduce to an empty list.
            string sql = @"
SELECT COUNT(*) FROM dbo.TR_Activity_Student s
join TR_Activity_Class C on s.ClassID=C.ID
AND c.SiteID=@SiteID AND c.ActivityID=@ActivityID
AND @Date>=c.BeginDate AND @Date<=c.EndDate AND C.ID in(" + ToSafeIdList(classIDs) + ")";
            DataTable dt = new DataTable();
            ParameterList list = new ParameterList();
            list.addParameter("@ActivityID", SqlDbType.BigInt, 0, activityid);
            list.addParameter("@SiteID", SqlDbType.BigInt, 0, siteid);
            list.addParameter("@Date", SqlDbType.Date, 0, date);
            DataSource.Query(sql, list, dt);
            // COUNT(*) gives one row. Any other shape, such as an empty table after a failed
            // query, returns 0.
            if (dt.Rows.Count == 1)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
                return 0;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode Delete(int id)
        {
            // Removes the report and its attendance rows in one batch.
            string sql = "delete from TR_Activity_Daily where ID=" + id;
            sql += ";delete from TR_Activity_Student_Attendance where DailyID=" + id;
            return DataSource.Execute(sql);
        }
        public DataTable GetReport(int activityid, DateTime begin, DateTime end)
        {
            // Same counts as GetTodayTotal, but one row per report day within the inclusive
            // begin-to-end range.
            string sql = @"
select
ReportDay,  
count(*) total,
count(case ClassState WHEN 1 then 1 end) inTotal,
count(case ClassState WHEN 0 then 1 end) nonTotal 
from TR_Activity_Daily JOIN dbo.TR_ActivityInfo ON ActivityID=TR_ActivityInfo.ID AND ActivityState IN(1,2) 
where ReportDay>='{0}' and ReportDay<='{1}'";
            // The {2} placeholder exists only when an activity is chosen. With activityid 0 all
            // activities are counted, and string.Format ignores the unused third argument.
            if (activityid != 0)
                sql += " and ActivityID={2}";
            sql += @"
GROUP BY ReportDay
ORDER BY ReportDay";
            // The dates go into the SQL as text from ToDateString and are compared with ReportDay.
            sql = string.Format(sql, begin.ToDateString(), end.ToDateString(), activityid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// Keeps each comma-separated part that parses as a long and joins them again, so " 12,abc,
        /// 5" gives "12,5". Null input, or input where every part fails to parse, gives an empty
        /// string.
        /// </summary>
        private static string ToSafeIdList(string ids)
        {
            List<string> parts = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    parts.Add(value.ToString());
                }
            }
            return string.Join(",", parts);
        }
    }
}
