/*
 * Reads and writes the work items of a project plan in the Project_ProjectPlan_WorkItem table,
 * using the DataSource inherited from NSDAOBase. Insert and Update send one item each through
 * parameterized SQL. Insert also writes the new identity back onto the entity. BatchInsert builds
 * a single transaction out of literal SQL text. Update, ExecPlanItem and Delete find a row by the
 * pair ProjectPlanID and Guid, and Delete then removes that pair's links through ProjectPlanLink.
 * The read methods turn DataTables into entity lists, a semicolon-separated text block, a tree
 * that compares two plans, or a count of overdue leaf items.
 */
using System;
using System.Collections.Generic;
using ObteLix.Project.Model;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Text;
using COSystemLib.Tools;

namespace ObteLix.Project.Dao
{

    /// <summary>
    /// Data access object for plan work items; every method runs its SQL through the inherited
    /// DataSource.
    /// </summary>
    public class ProjectPlanWorkItem : NSDAOBase
    {
        public ProjectPlanWorkItem()
        {
            // Insert and Delete build their SQL from TableName, while the other methods here write
            // the table name out directly.
            this.TableName = "Project_ProjectPlan_WorkItem";
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="wi"></param>
        /// <returns></returns>
        public ReturnCode Insert(ProjectPlanWorkItemEntity wi)
        {
            // The trailing select @@IDENTITY runs in the same batch and returns the new row's
            // identity as a one-row column named ID. That is why Insert calls Query rather than
            // Execute.
            string sql = @" insert " + TableName + @" (TaskID,ProjectID,ProjectPlanID,WorkItemID,WorkItemName,WorkItemType,SubProjectID,PreStartDate,PreFinishDate,IsFinishOnTime,TimeOutReasonType,TimeOutReason,DutyUserID,UniqueID,ParentGuid,LayerID,WorkItemCode,Guid,IsLeaf,Duration,PreDuration,PercentageComplete,IsMilestone,IsCritical,TotalFloat,FreeFloat,EarlyStartDate,EarlyFinishDate,LateStartDate,LateFinishDate,CreateUserID,UpdateUserID,WorkHours,ConstraintType,ConstraintDate,IsManualCritical,Priority,IsFixedDate,Remark) values  (@TaskID,@ProjectID,@ProjectPlanID,@WorkItemID,@WorkItemName,@WorkItemType,@SubProjectID,@PreStartDate,@PreFinishDate,@IsFinishOnTime,@TimeOutReasonType,@TimeOutReason,@DutyUserID,@UniqueID,@ParentGuid,@LayerID,@WorkItemCode,@Guid,@IsLeaf,@Duration,@PreDuration,@PercentageComplete,@IsMilestone,@IsCritical,@TotalFloat,@FreeFloat,@EarlyStartDate,@EarlyFinishDate,@LateStartDate,@LateFinishDate,@CreateUserID,@UpdateUserID,@WorkHours,@ConstraintType,@ConstraintDate,@IsManualCritical,@Priority,@IsFixedDate,@Remark) select @@IDENTITY as ID";
            COSystemLib.Base.ParameterList pa = new COSystemLib.Base.ParameterList();

            pa.addParameter("@TaskID", SqlDbType.Int, 0, wi.TaskID);
            pa.addParameter("@ProjectID", SqlDbType.BigInt, 0, wi.ProjectID);
            pa.addParameter("@ProjectPlanID", SqlDbType.BigInt, 0, wi.ProjectPlanID);
            pa.addParameter("@WorkItemID", SqlDbType.BigInt, 0, wi.WorkItemID);
            pa.addParameter("@WorkItemName", SqlDbType.NVarChar, 100, wi.WorkItemName);
            pa.addParameter("@WorkItemType", SqlDbType.Int, 0, wi.WorkItemType);
            pa.addParameter("@SubProjectID", SqlDbType.BigInt, 0, wi.SubProjectID);
            // Date values pass through ToSqlDateTime before binding, as in Update and BatchInsert;
            // ExecPlanItem binds its dates as they are.
            pa.addParameter("@PreStartDate", SqlDbType.DateTime, 0, wi.PreStartDate.ToSqlDateTime());
            pa.addParameter("@PreFinishDate", SqlDbType.DateTime, 0, wi.PreFinishDate.ToSqlDateTime());
            pa.addParameter("@IsFinishOnTime", SqlDbType.Int, 0, wi.IsFinishOnTime);
            pa.addParameter("@TimeOutReasonType", SqlDbType.VarChar, 100, wi.TimeOutReasonType);
            pa.addParameter("@TimeOutReason", SqlDbType.NVarChar, 2000, wi.TimeOutReason);
            pa.addParameter("@DutyUserID", SqlDbType.BigInt, 0, wi.DutyUserID);
            pa.addParameter("@UniqueID", SqlDbType.Int, 0, wi.UniqueID);
            pa.addParameter("@ParentGuid", SqlDbType.VarChar, 56, wi.ParentGuid);
            pa.addParameter("@LayerID", SqlDbType.Int, 0, wi.LayerID);
            pa.addParameter("@WorkItemCode", SqlDbType.VarChar, 20, wi.WorkItemCode);
            pa.addParameter("@Guid", SqlDbType.VarChar, 56, wi.Guid);
            pa.addParameter("@IsLeaf", SqlDbType.Int, 0, wi.IsLeaf);
            pa.addParameter("@PreDuration", SqlDbType.Int, 0, wi.PreDuration);
            pa.addParameter("@Duration", SqlDbType.Int, 0, wi.Duration);
            pa.addParameter("@PercentageComplete", SqlDbType.Int, 0, wi.PercentageComplete);
            pa.addParameter("@IsMilestone", SqlDbType.Int, 0, wi.IsMilestone);
            pa.addParameter("@IsCritical", SqlDbType.Int, 0, wi.IsCritical);
            pa.addParameter("@TotalFloat", SqlDbType.Int, 0, wi.TotalFloat);
            pa.addParameter("@FreeFloat", SqlDbType.Int, 0, wi.FreeFloat);
            pa.addParameter("@EarlyStartDate", SqlDbType.DateTime, 0, wi.EarlyStartDate.ToSqlDateTime());
            pa.addParameter("@EarlyFinishDate", SqlDbType.DateTime, 0, wi.EarlyFinishDate.ToSqlDateTime());
            pa.addParameter("@LateStartDate", SqlDbType.DateTime, 0, wi.LateStartDate.ToSqlDateTime());
            pa.addParameter("@LateFinishDate", SqlDbType.DateTime, 0, wi.LateFinishDate.ToSqlDateTime());
            pa.addParameter("@CreateUserID", SqlDbType.BigInt, 0, wi.CreateUserID);
            pa.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, wi.UpdateUserID);
            pa.addParameter("@WorkHours", SqlDbType.Int, 0, wi.WorkHours);
            pa.addParameter("@ConstraintType", SqlDbType.Int, 0, wi.ConstraintType);
            pa.addParameter("@ConstraintDate", SqlDbType.DateTime, 0, wi.ConstraintDate.ToSqlDateTime());
            pa.addParameter("@IsManualCritical", SqlDbType.Int, 0, wi.IsManualCritical);
            pa.addParameter("@Priority", SqlDbType.Int, 0, wi.Priority);
            pa.addParameter("@IsFixedDate", SqlDbType.Int, 0, wi.IsFixedDate);
            pa.addParameter("@Remark", SqlDbType.NVarChar, 2000, wi.Remark);

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(sql, pa, dt);
            // ID is copied onto the entity only when exactly one row comes back. With zero rows
            // the entity's ID keeps its previous value, and rtn is returned unchanged in either
            // case.
            if (dt != null && dt.Rows.Count == 1)
            {
                wi.ID = dt.Rows[0]["ID"].CNullToInt64();
            }
            return rtn;
        }


        public ReturnCode Delete(long projectPlanID,string guid)
        {
            // The plan ID is a long, so concatenating it only ever adds digits. The guid goes
            // through a parameter instead, and a null guid becomes an empty string, so only rows
            // whose Guid is empty would match.
            string sql = "delete " + TableName + " where ProjectPlanID=" + projectPlanID + " and Guid=@Guid";
            ParameterList pa = new ParameterList();
            pa.addParameter("@Guid", SqlDbType.VarChar, 56, guid ?? "");
            ReturnCode rtn = DataSource.Execute(sql, pa);
            // Links are deleted only when the row delete reports a Code above zero. Otherwise the
            // delete's own result is returned and the links are left alone.
            if (rtn.Code > 0)
            {
                // The link delete gets the original guid, which may be null, not the empty-string
                // substitute. From here on the method returns the link delete's result instead of
                // the row delete's.
                rtn = new ProjectPlanLink().Delete(projectPlanID, guid);
            }
            return rtn;
        }

        /// <summary>
        /// 通过计划ID返回创建表格的数据
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <returns></returns>
        public StringBuilder GetDataByPlanID(long projectPlanID)
        {
            // An empty or null list from the query gives back an empty builder, not null.
            StringBuilder sb = new StringBuilder();
            // This calls the inherited QueryByCondition, not the private QueryByCondtion further
            // down, and asks for no ordering.
            NSList<ProjectPlanWorkItemEntity> wiList = QueryByCondition<ProjectPlanWorkItemEntity>(" and ProjectPlanID=" + projectPlanID);
            if (wiList != null && wiList.Count > 0)
            {
                // Each item becomes one text line of 22 fields in a fixed order, each followed by
                // a semicolon, so whatever reads the text depends on this exact sequence. For
                // example, two items give two lines, each ending in the IsLeaf value, a semicolon
                // and a line break.
                foreach (ProjectPlanWorkItemEntity wi in wiList)
                {
                    sb.Append(wi.ID).Append(";");
                    sb.Append(wi.WorkItemName).Append(";");
                    sb.Append(wi.Duration).Append(";");
                    sb.Append(wi.TotalFloat).Append(";");
                    sb.Append(wi.FreeFloat).Append(";");
                    sb.Append(wi.PercentageComplete).Append(";");
                    sb.Append(wi.PreStartDate.ToDateString()).Append(";");
                    sb.Append(wi.PreFinishDate.ToDateString()).Append(";");
                    sb.Append(wi.SubProjectID).Append(";");
                    sb.Append(wi.IsMilestone).Append(";");
                    sb.Append(wi.IsCritical).Append(";");
                    sb.Append(wi.WorkItemType).Append(";");
                    sb.Append(wi.UniqueID).Append(";");
                    // StartDate and FinishDate are the actual dates that ExecPlanItem records; the
                    // Pre dates sent just before them are the planned ones.
                    sb.Append(wi.StartDate.ToDateString()).Append(";");
                    sb.Append(wi.FinishDate.ToDateString()).Append(";");
                    sb.Append(wi.LayerID).Append(";");
                    sb.Append(wi.EarlyStartDate.ToDateString()).Append(";");
                    sb.Append(wi.EarlyFinishDate.ToDateString()).Append(";");
                    sb.Append(wi.LateStartDate.ToDateString()).Append(";");
                    sb.Append(wi.LateFinishDate.ToDateString()).Append(";");
                    sb.Append(wi.WorkItemCode).Append(";");
                    // AppendLine ends the line with Environment.NewLine, so the last field still
                    // has its semicolon before the break.
                    sb.AppendLine(wi.IsLeaf + ";");
                }
            }
            return sb;
        }


        /// <summary>
        /// 通过List一次性插入多条数据
        /// </summary>
        /// <param name="wiList"></param>
        /// <returns></returns>
        public ReturnCode BatchInsert(List<ProjectPlanWorkItemEntity> wiList)
        {
            StringBuilder sb = new StringBuilder();
            // All inserts are sent as one batch inside a single transaction, so the import is
            // applied as a whole rather than row by row. With XACT_ABORT on, any failing insert
            // rolls the whole transaction back. An empty list sends only the setting, BEGIN and
            // COMMIT.
            sb.AppendLine("SET XACT_ABORT ON");
            sb.AppendLine("BEGIN TRANSACTION");
            // The 19 columns listed here must match, one for one and in order, the values appended
            // in the loop below. Text columns are quoted and escaped, numbers are appended raw,
            // and dates are quoted after ToSqlDateTime.
            string sql = @" insert into Project_ProjectPlan_WorkItem(CreateUserID,
                PreDuration,Guid,IsLeaf,LayerID,ParentGuid,ProjectID,
                ProjectPlanID,PreStartDate,PreFinishDate,WorkItemID,UniqueID,UpdateUserID,
                WorkHours,WorkItemCode,WorkItemName,WorkItemType,SubProjectID,IsMilestone)
                values(";
            foreach (var wiEntity in wiList)
            {
                // Each item adds one complete insert statement ending in ")" and a line break, and
                // the batch runs the statements one after another.
                sb.Append(sql);
                sb.Append(wiEntity.CreateUserID).Append(",");
                sb.Append(wiEntity.PreDuration).Append(",");
                // SqlEscape returns null for a null Guid, and appending a null string adds
                // nothing, so a null Guid is stored as the empty literal ''.
                sb.Append("'").Append(SqlEscape(wiEntity.Guid)).Append("',");
                sb.Append(wiEntity.IsLeaf).Append(",");
                sb.Append(wiEntity.LayerID).Append(",");
                sb.Append("'").Append(SqlEscape(wiEntity.ParentGuid)).Append("',");
                sb.Append(wiEntity.ProjectID).Append(",");
                sb.Append(wiEntity.ProjectPlanID).Append(",");
                // Date text is put between quotes without going through SqlEscape.
                sb.Append("'").Append(wiEntity.PreStartDate.ToSqlDateTime()).Append("',");
                sb.Append("'").Append(wiEntity.PreFinishDate.ToSqlDateTime()).Append("',");
                sb.Append(wiEntity.WorkItemID).Append(",");
                sb.Append(wiEntity.UniqueID).Append(",");
                sb.Append(wiEntity.UpdateUserID).Append(",");
                sb.Append(wiEntity.WorkHours).Append(",");
                sb.Append("'").Append(SqlEscape(wiEntity.WorkItemCode)).Append("',");
                sb.Append("'").Append(SqlEscape(wiEntity.WorkItemName)).Append("',");
                sb.Append(wiEntity.WorkItemType).Append(",");
                sb.Append(wiEntity.SubProjectID).Append(",");
                sb.Append(wiEntity.IsMilestone).AppendLine(")");

            }
            sb.AppendLine("COMMIT TRANSACTION");
            // No parameter list is passed because every value has already been written into the
            // SQL text.
            return DataSource.Execute(sb.ToString(), null);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for
        /// example, O'Neil becomes O''Neil, and null stays null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 更新WBS数据
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <param name="wiEntity"></param>
        /// <returns></returns>
        public ReturnCode Update(long projectPlanID, ProjectPlanWorkItemEntity wiEntity)
        {
            // The where clause reads ProjectPlanID from wiEntity, not from the projectPlanID
            // argument. Columns missing from the set list keep their stored values, such as
            // Duration, PercentageComplete, the early and late dates and the actual dates.
            // UpdateDateTime is set on the server with getdate().
            string sql = @" update Project_ProjectPlan_WorkItem 
                set WorkItemName=@WorkItemName,
                    PreStartDate =@PreStartDate,
                    PreFinishDate =@PreFinishDate,
                    UniqueID =@UniqueID,
                    ParentGuid =@ParentGuid,
                    LayerID =@LayerID,
                    WorkItemCode =@WorkItemCode,
                    IsLeaf =@IsLeaf,
                    PreDuration =@PreDuration,
                    WorkHours =@WorkHours,
                    ConstraintType =@ConstraintType,
                    ConstraintDate =@ConstraintDate,
                    IsMilestone =@IsMilestone,
                    IsCritical =@IsCritical,
                    IsManualCritical =@IsManualCritical,
                    Priority =@Priority,
                    IsFixedDate =@IsFixedDate,
                    Remark =@Remark,
                    UpdateDateTime =getdate(),
                    UpdateUserID =@UpdateUserID
                where ProjectPlanID=@ProjectPlanID and Guid=@Guid
                ";
            COSystemLib.Base.ParameterList pa = new COSystemLib.Base.ParameterList();
            // WorkItemName is bound here with length 200 and WorkItemCode with 50, while Insert
            // uses 100 and 20.
            pa.addParameter("@WorkItemName", SqlDbType.NVarChar, 200, wiEntity.WorkItemName);
            pa.addParameter("@PreStartDate", SqlDbType.DateTime, 0, wiEntity.PreStartDate.ToSqlDateTime());
            pa.addParameter("@PreFinishDate", SqlDbType.DateTime, 0, wiEntity.PreFinishDate.ToSqlDateTime());
            pa.addParameter("@UniqueID", SqlDbType.Int, 0, wiEntity.UniqueID);
            pa.addParameter("@ParentGuid", SqlDbType.VarChar, 56, wiEntity.ParentGuid);
            pa.addParameter("@LayerID", SqlDbType.Int, 0, wiEntity.LayerID);
            pa.addParameter("@WorkItemCode", SqlDbType.VarChar, 50, wiEntity.WorkItemCode);
            pa.addParameter("@IsLeaf", SqlDbType.Int, 0, wiEntity.IsLeaf);
            pa.addParameter("@PreDuration", SqlDbType.Int, 0, wiEntity.PreDuration);
            pa.addParameter("@WorkHours", SqlDbType.Int, 0, wiEntity.WorkHours);
            pa.addParameter("@ConstraintType", SqlDbType.Int, 0, wiEntity.ConstraintType);
            pa.addParameter("@ConstraintDate", SqlDbType.DateTime, 0, wiEntity.ConstraintDate.ToSqlDateTime());
            pa.addParameter("@IsMilestone", SqlDbType.Int, 0, wiEntity.IsMilestone);
            pa.addParameter("@IsCritical", SqlDbType.Int, 0, wiEntity.IsCritical);
            pa.addParameter("@IsManualCritical", SqlDbType.Int, 0, wiEntity.IsManualCritical);
            pa.addParameter("@Priority", SqlDbType.Int, 0, wiEntity.Priority);
            pa.addParameter("@IsFixedDate", SqlDbType.Int, 0, wiEntity.IsFixedDate);
            pa.addParameter("@Remark", SqlDbType.NVarChar, 2000, wiEntity.Remark);
            pa.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, wiEntity.UpdateUserID);
            pa.addParameter("@ProjectPlanID", SqlDbType.BigInt, 0, wiEntity.ProjectPlanID);
            pa.addParameter("@Guid", SqlDbType.VarChar, 56, wiEntity.Guid);

            return DataSource.Execute(sql, pa);

        }

        /// <summary>
        /// 获取WBS的数据
        /// </summary>
        /// <param name="projectPlanID"></param>
        /// <param name="parentGuid"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public List<ProjectPlanWorkItemEntity> GetExecList(long projectPlanID, string parentGuid, string query)
        {
            // The caller's query string comes back as a column named Query on every row, so each
            // returned entity carries it. The LEFT JOIN keeps items whose DutyUserID has no
            // matching user, and DutyUserName is null for those.
            string sql = @"
                SELECT  a.ID ,
                        IsMilestone ,
                        ProjectPlanID ,
                        WorkItemName ,        
                        Guid ,
                        ParentGuid ,
                        LayerID,
                        PreDuration ,
                        PercentageComplete,
                        PreStartDate,
                        PreFinishDate,
                        StartDate,
                        FinishDate,
                        DutyUserID ,
                        b.UserName DutyUserName ,
                        IsFinishOnTime ,
                        TimeOutReasonType ,
                        TimeOutReason ,
                        @query AS Query
                FROM    Project_ProjectPlan_WorkItem a
                        LEFT JOIN dbo.System_Users b ON a.DutyUserID = b.UserID
                WHERE   ProjectPlanID = @projectPlanID";
            ParameterList pa = new ParameterList();
            // A null query becomes an empty string, so the Query column is never null because of a
            // missing argument.
            pa.addParameter("@query", SqlDbType.NVarChar, 0, query ?? "");
            // The long plan ID is bound here as SqlDbType.Int.
            pa.addParameter("@projectPlanID", SqlDbType.Int, 0, projectPlanID);
            // A parent filter is added only when parentGuid has text. With null or empty, every
            // item of the plan is returned, not just the top level.
            if (!string.IsNullOrEmpty(parentGuid))
            {
                sql += " AND ParentGuid=@parentGuid";
                pa.addParameter("@parentGuid", SqlDbType.VarChar, 0, parentGuid);
            }
            // The order by has to be appended after the optional filter, because it must close the
            // statement.
            sql += " order by UniqueID";
            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(sql, pa, dt);
            return new NSList<ProjectPlanWorkItemEntity>(dt);
        }

        /// <summary>
        /// 任务执行
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ReturnCode ExecPlanItem(ProjectPlanWorkItemEntity entity)
        {
            // Records execution progress for one item: actual start and finish dates, percent
            // complete, the timeout reason and the duty user. The planned fields that Update
            // writes are left untouched.
            string strSQL = @"
                UPDATE  Project_ProjectPlan_WorkItem
                SET     StartDate = @StartDate ,
                        FinishDate = @FinishDate ,
                        PercentageComplete = @PercentageComplete ,
                        TimeOutReasonType = @TimeOutReasonType ,
                        TimeOutReason = @TimeOutReason ,
                        DutyUserID = @DutyUserID ,
                        UpdateDateTime = GETDATE() ,
                        UpdateUserID = @UpdateUserID
                WHERE   ProjectPlanID = @ProjectPlanID
                        AND Guid = @Guid;";
            ParameterList pa = new ParameterList();
            // StartDate and FinishDate are bound directly, without the ToSqlDateTime conversion
            // used elsewhere in this class.
            pa.addParameter("@StartDate", SqlDbType.DateTime, 0, entity.StartDate);
            pa.addParameter("@FinishDate", SqlDbType.DateTime, 0, entity.FinishDate);
            pa.addParameter("@PercentageComplete", SqlDbType.Int, 0, entity.PercentageComplete);
            pa.addParameter("@TimeOutReasonType", SqlDbType.VarChar, 0, entity.TimeOutReasonType);
            pa.addParameter("@TimeOutReason", SqlDbType.VarChar, 0, entity.TimeOutReason);
            pa.addParameter("@DutyUserID", SqlDbType.BigInt, 0, entity.DutyUserID);
            // UpdateUserID is taken from the static SystemUsers.UserID, not from the entity.
            pa.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pa.addParameter("@ProjectPlanID", SqlDbType.Int, 0, entity.ProjectPlanID);
            pa.addParameter("@Guid", SqlDbType.VarChar, 0, entity.Guid);
            return DataSource.Execute(strSQL, pa);

        }

        /// <summary>
        /// 获取监理审批进度版本对比
        /// </summary>
        /// <param name="oldid"></param>
        /// <param name="newid"></param>
        /// <returns></returns>
        public List<TreeNode> GetWorkItemVersionCompare(int oldid, int newid)
        {
            // FULL JOIN pairs the items of the two plans on Guid and ParentGuid. Suffix 1 columns
            // come from oldid and suffix 2 columns from newid. An item found only in the old plan
            // gets null suffix-2 columns, and the reverse holds for items only in the new plan. An
            // item whose ParentGuid changed comes out as two unmatched rows.
            string strsql = @"
                SELECT
                t1.ProjectPlanID ProjectPlanID1,
                t1.Guid as Guid1,
                t1.ParentGuid ParentGuid1,
                t1.WorkItemName Name1,
                t1.PreStartDate PreStartDate1,
                t1.PreFinishDate PreFinishDate1,
                t1.PreDuration PreDuration1,
                t1.LayerID LayerID1,

                t2.ProjectPlanID ProjectPlanID2,
                t2.Guid as Guid2,
                t2.ParentGuid ParentGuid2,
                t2.WorkItemName Name2,
                t2.PreStartDate PreStartDate2,
                t2.PreFinishDate PreFinishDate2,
                t2.PreDuration PreDuration2,
                t2.LayerID LayerID2
                FROM
                (SELECT ProjectPlanID,WorkItemName,Guid,ParentGuid,PreStartDate,PreFinishDate,PreDuration,LayerID
                FROM dbo.Project_ProjectPlan_WorkItem 
                WHERE ProjectPlanID=@oldplan) t1
                FULL JOIN
                (SELECT ProjectPlanID,WorkItemName,Guid,ParentGuid,PreStartDate,PreFinishDate,PreDuration,LayerID
                FROM dbo.Project_ProjectPlan_WorkItem 
                WHERE ProjectPlanID=@newplan) t2
                ON t1.Guid=t2.Guid	AND t1.ParentGuid=t2.ParentGuid
                ";
            DataTable dt = new DataTable();
            ParameterList pList = new ParameterList();
            pList.addParameter("@oldplan", SqlDbType.Int, 0, oldid);
            pList.addParameter("@newplan", SqlDbType.Int, 0, newid);
            DataSource.Query(strsql, pList, dt);

            List<TreeNode> lst = WorkItemVersionEntity.Parse(dt);
            // The tree is rooted at the nodes whose PID equals "-1".
            return TreeNode.GetTree(lst, a => a.PID == "-1");
        }

        /// <summary>
        /// 获取超时信息
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        public int QueryTimeoutCount(long planID, int isFinish)
        {
            // Counts leaf items of the plan that have a FinishDate and IsFinishOnTime equal to 0.
            string strsql = @"select count(*) as TimeoutCount from Project_projectPlan_WorkItem where ProjectPlanID=" + planID + "and IsFinishOnTime=0 and FinishDate is not null and IsLeaf=1";
            // isFinish narrows the count: 1 keeps items below 100 percent, 2 keeps items at
            // exactly 100, and any other value adds no filter. For example, with three overdue
            // leaves at 40, 100 and 100 percent, isFinish 1 gives 1, 2 gives 2 and 0 gives 3.
            if (isFinish == 1)
            {
                strsql += " and PercentageComplete <>100";
            }
            else if (isFinish == 2)
            {
                strsql += " and PercentageComplete=100";
            }
            int cnt = 0;
            DataTable dt = new DataTable();
            DataSource.Query(strsql, null, dt);
            // count(*) gives back one row; the guard leaves cnt at zero if the table comes back
            // empty.
            if (dt.Rows.Count > 0)
            {
                cnt = dt.Rows[0]["TimeoutCount"].CNullToInt();
            }
            return cnt;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="planID"></param>
        /// <returns></returns>
        public NSList<ProjectPlanWorkItemEntity> QueryByPlanID(long planID)
        {
            // Returns all items of the plan sorted by UniqueID. The condition starts with " and "
            // because QueryByCondtion appends it after "where 1=1".
            return QueryByCondtion(" and a.ProjectPlanID=" + planID, " a.UniqueID ");
        }

        /// <summary>
        /// 按条件查询
        /// </summary>
        /// <param name="condtion"></param>
        /// <returns></returns>
        private NSList<ProjectPlanWorkItemEntity> QueryByCondtion(string condtion, string orderBy)
        {
            DataTable dataTable = new DataTable();
            // The fixed "where 1=1" lets every caller's condition begin with "and"; an empty
            // condition selects the whole table.
            string strSQL = @"select a.* from Project_ProjectPlan_WorkItem a where 1=1 " + condtion;
            // When orderBy is null or empty, no order by is added.
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL = strSQL + " order by " + orderBy;
            }
            DataSource.Query(strSQL, null, dataTable);
            return new NSList<ProjectPlanWorkItemEntity>(dataTable);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="planID">计划ID</param>
        /// <param name="layer">级数</param>
        public NSList<ProjectPlanWorkItemEntity> Query(long planID, int layer)
        {
            // Narrows the plan's items to the one LayerID given, sorted by UniqueID like
            // QueryByPlanID.
            return QueryByCondtion(" and a.ProjectPlanID=" + planID + " and a.LayerID=" + layer, " a.UniqueID ");
        }
    }
}
