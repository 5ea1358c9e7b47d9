/*
 * Reads and writes project schedule plan rows in Project_ProjectPlan through the DataSource
 * inherited from NSDAOBase, with TableName set once in the constructor and used by most of the SQL
 * text. Insert, Update and CreateNewVersion manage plan versions, and Insert and CreateNewVersion
 * hand the new row ID back to the caller. Publish then marks one plan as the published final
 * version of its project. Queries go through QueryByCondition, which callers extend with SQL
 * fragments that begin with " and ". The two summary methods return raw DataTables of
 * per-department progress, one from a stored procedure and one from a state-filtered join over
 * projects, plans, work items and weekly reports.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Project.Model;
using System.Data;
using COSystemLib.BPMWorkFlow;

namespace ObteLix.Project.Dao
{
    /// <summary>
    /// 项目进度计划 数据访问类
    /// </summary>
    public class ProjectPlan:NSDAOBase
    {
        //Project_ProjectPlan
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectPlan()
        {
            // Methods that build SQL from TableName depend on this value, while Publish and
            // QueryByCondition name the table directly.
            TableName = "Project_ProjectPlan";
        }


        #region 更新方法
        /// <summary>
        /// 修改实体对象
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public ReturnCode  Update(ProjectPlanEntity  en)
        {
            // Dates and IDs are written into the SQL text, while PlanName and StandardWorkItemIDs
            // are sent as parameters. A null name or ID list is stored as an empty string rather
            // than NULL, and ProjectID, VersionID and PlanType are not touched.
            string sql = "update " + TableName + " set PreStartDate='" + en.PreStartDate.ToDateString() + "',PreFinishDate='" + en.PreFinishDate.ToDateString()
                + "', PlanName=@PlanName, StandardWorkItemIDs=@StandardWorkItemIDs, " +
                " UpdateDateTime=getdate(), UpdateUserID=" + en.UpdateUserID + ", TemplateID=" + en.TemplateID + " where ID=" + en.ID;
            ParameterList ps = new ParameterList();
            ps.addParameter("@PlanName", SqlDbType.NVarChar, 200, en.PlanName ?? "");
            ps.addParameter("@StandardWorkItemIDs", SqlDbType.VarChar, 2000, en.StandardWorkItemIDs ?? "");
            return DataSource.Execute(sql, ps);
        }
        #endregion

        #region 插入方法
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public ReturnCode Insert(ProjectPlanEntity  en)
        {            
             // The trailing select @@IDENTITY makes the batch return the identity value generated
             // by the insert as a one-row result named ID, which is why Query is used here instead
             // of Execute.
             string sql = " insert "+TableName  +
                 " (ProjectID,PlanName,PreStartDate,PreFinishDate,VersionID,CreateUserID,UpdateUserID,StandardWorkItemIDs,PlanType,TemplateID) values "+
                 " (@ProjectID,@PlanName,@StartDate,@FinishDate,@VersionID,@CreateUserID,@UpdateUserID,@StandardWorkItemIDs,@PlanType,@TemplateID) select @@IDENTITY as ID";
                 ParameterList ps=new ParameterList();
             ps.addParameter("@ProjectID",SqlDbType.BigInt,0,en.ProjectID);
             ps.addParameter("@PlanName", SqlDbType.NVarChar, 200, en.PlanName);
             // Unlike Update, the dates are bound as DateTime parameters after conversion by
             // ToSqlDateTime.
             ps.addParameter("@StartDate", SqlDbType.DateTime,0,en.PreStartDate.ToSqlDateTime());
             ps.addParameter("@FinishDate", SqlDbType.DateTime,0,en.PreFinishDate.ToSqlDateTime());
             ps.addParameter("@VersionID", SqlDbType.Int,0,en.VersionID);
             ps.addParameter("@CreateUserID", SqlDbType.BigInt,0,en.CreateUserID);
             ps.addParameter("@UpdateUserID", SqlDbType.BigInt,0,en.UpdateUserID);
             ps.addParameter("@StandardWorkItemIDs", SqlDbType.VarChar, 2000, en.StandardWorkItemIDs);
             ps.addParameter("@PlanType", SqlDbType.Int, 0, en.PlanType);
             ps.addParameter("@TemplateID", SqlDbType.BigInt, 0, en.TemplateID);
             DataTable dt = new DataTable();
             ReturnCode ret= DataSource.Query (sql, ps, dt);
             // The entity gets its new ID only when exactly one row comes back; otherwise en.ID
             // keeps its previous value and only ret tells what happened.
             if (dt != null && dt.Rows.Count == 1)
             {
                 en.ID = dt.Rows[0]["ID"].CNullToInt64();
             }
             return ret;
        }
        #endregion

        #region 执行发布动作
        /// <summary>
        /// 发布计划
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public ReturnCode  Publish(long planID,long opUserID)
        {
            //1.首先重置所有 计划为非最终版
            //2.发布此计划 ，同时设置最终版为此计划
            const string sql = @"
                declare @ProjectID bigint
                select @ProjectID = ProjectID from Project_ProjectPlan where id=@PlanID
                BEGIN TRANSACTION
                    update Project_ProjectPlan set IsFinalVersion=0,FinalPlanID=@PlanID where ProjectID=@ProjectID  
                    if(@@error>0)
                    rollback TRANSACTION                   
                    update Project_ProjectPlan set IsPublish=1, IsFinalVersion=1,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID where ID=@PlanID
                    if(@@error>0)
                    rollback TRANSACTION      
                COMMIT TRANSACTION
                ";
             // The script reads the plan's ProjectID, then clears IsFinalVersion and points
             // FinalPlanID at this plan on every plan of that project, and only after that flags
             // this plan as published and final. The order matters: the first update also resets
             // the plan being published, so running it second would leave the project with no
             // final version. Example: publishing plan 7 of a project with plans 5, 6 and 7 leaves
             // all three with FinalPlanID 7 and only plan 7 with IsFinalVersion 1.
             ParameterList ps=new ParameterList ();
             ps.addParameter ("@PlanID",SqlDbType.BigInt,0,planID);  
             ps.addParameter ("@UpdateUserID",SqlDbType.BigInt,0,opUserID);  
            return DataSource .Execute (sql,ps);
        }
        #endregion

        #region 获取最大版本
        /// <summary>
        /// 获取最大版本
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public int QueryMaxVersionID(long projectID)
        {
            // MAX yields one row even when the project has no plans, holding NULL in that case;
            // converting that NULL to a number is left to CNullToInt.
            string sql = "select max(versionID) as MaxVersionID from " + TableName + " where ProjectID=" + projectID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null,dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["MaxVersionID"].CNullToInt();
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 全面复制 创建新的一个版本出来
        /// <summary>
        /// 根据计划复制出一个新的WBS计划版本
        /// </summary>
        /// <param name="plan"></param>
        /// <param name="newPlanID"></param>
        /// <returns></returns>
        public ReturnCode CreateNewVersion(ProjectPlanEntity plan,out long newPlanID)
        {
            // newPlanID stays 0 when the stored procedure returns no rows, so a 0 means no new ID
            // was reported.
            newPlanID = 0;

            ParameterList ps = new ParameterList();
            ps.addParameter("@ProjectID", SqlDbType.BigInt, 0, plan.ProjectID);
            ps.addParameter("@PlanID", SqlDbType.BigInt, 0, plan.ID);
            ps.addParameter("@TaskID", SqlDbType.Int, 0, plan.TaskID);
            ps.addParameter("@PlanName", SqlDbType.NVarChar,200,plan.PlanName);
            ps.addParameter("@IsPublish", SqlDbType.Int,0,plan.IsPublish);
            ps.addParameter("@VersionRemark", SqlDbType.NVarChar, 2000,plan.VersionRemark);
            ps.addParameter("@CreateUserID", SqlDbType.BigInt,0,plan.CreateUserID);
            ps.addParameter("@UpdateUserID", SqlDbType.BigInt,0,plan.UpdateUserID);
            
            DataTable dt = new DataTable();

            // The copy is done by the stored procedure Project_WorkPlan_CreateNewVersion, which
            // receives the source plan's ID together with its ProjectID, TaskID, name, publish
            // flag, remark and user IDs. The new ID is read from the NewPlanID column of the first
            // returned row.
            ReturnCode ret = DataSource.RunProc("Project_WorkPlan_CreateNewVersion", ps, dt);
            if (dt.Rows.Count > 0)
            {
                newPlanID = dt.Rows[0]["NewPlanID"].CNullToInt64();
            }
            return ret;
        }
        #endregion

        #region 更新06-13
        /// <summary>
        /// 更新计划的修改时间和修改人
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdateUpdateDateTime(long updateUserID, long planID)
        {
            
            // Only the audit columns change: the database server's current time from getdate() and
            // the given user.
            string sql = " update " + TableName +
                " set UpdateDateTime=getdate(),UpdateUserID= " + updateUserID + " where ID=" + planID ;
            return DataSource.Execute(sql);
        }
        #endregion

        #region 查询 公共查询方法
        /// <summary>
        /// 公共查询方法
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public NSList<ProjectPlanEntity> QueryByCondition(string condition, string orderBy)
        {

            // The condition is appended after "where 1=1", so every fragment must start with " and
            // " and may refer to the plan as a and the user as b. The left join keeps plans whose
            // creator is missing from System_Users; for those, CreateUserName is null.
            string sql = @"select a.*,b.UserName as CreateUserName from Project_ProjectPlan a 
                        left join System_Users b on a.CreateUserID=b.UserID 
                        where 1=1 " + condition;
            // A null or empty orderBy falls back to newest version first. A supplied value
            // replaces that default entirely and must not include the order by keyword.
            string orderBys = " order by "+ ((String.IsNullOrEmpty(orderBy) ? " a.versionID desc" : orderBy));
            
            sql += orderBys;
            DataTable dt = new DataTable();
            DataSource.Query(sql,null, dt);
            return new NSList<ProjectPlanEntity>(dt);
 
        }
        #endregion

        #region 根据projectID 获取计划
        /// <summary>
        /// 返回所有计划版本
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public NSList<ProjectPlanEntity> QueryByProjectID(long projectID)
        {
            // Rows with a positive TaskID are excluded, so only plans whose TaskID is zero or
            // negative are listed, newest version first.
            return QueryByCondition(" and a.ProjectID=" + projectID+" and a.TaskID<=0 ", " a.VersionID desc");
        }
        /// <summary>
        /// 获取已经发布的计划
        /// 发布的计划没有版本作为主实例也被当做计划
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public NSList<ProjectPlanEntity> QueryPublishedByProjectID(long projectID)
        {
            // This uses the same filter as QueryByProjectID plus IsPublish=1, so unpublished
            // versions are left out.
            return QueryByCondition(" and a.IsPublish=1 and a.ProjectID=" + projectID+" and a.TaskID<=0 ", " a.VersionID desc" ); 
        }
        #endregion

        #region 进度情况统计
        /// <summary>
        /// 获取部门按状态统计的计划进度情况
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public DataTable GetStateSummaryData(string departmentID, string year)
        {
            // The year string is sent as @BeginDate to the stored procedure
            // Project_ProjectPlanStateSummary, and the filled table is returned whatever RunProc
            // reports.
            ParameterList ps = new ParameterList();

            ps.addParameter("@DepartmentID", SqlDbType.VarChar, 16, departmentID);
            ps.addParameter("@BeginDate", SqlDbType.VarChar, 20, year);
            DataTable dt = new DataTable();
            DataSource.RunProc("Project_ProjectPlanStateSummary", ps, dt);
            return dt;
        }

        /// <summary>
        /// 部门下项目情况统计的详情查询
        /// </summary>
        /// <param name="departmentID"></param>
        /// <param name="year"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public DataTable GetProjectPlanSummaryDetailList(string departmentID, string year, int state)
        {
            // Each project is matched to its owning department and to the highest-ID published
            // plan with TaskID=0 for that project. It is then matched to that plan's work item of
            // type 4 and to a per-project weekly report aggregate holding the largest TaskID and
            // largest Title. An empty @BeginDate disables the creation date filter, and
            // @DepartmentID '0' disables the department filter. Otherwise the department's
            // AncestorID must contain the ID between pipes; for example, '12' matches an
            // AncestorID containing '|12|'. State 2 needs no StartDate, state 3 a StartDate and
            // under 100 percent complete, and state 4 a StartDate and exactly 100.
            string sql = @"select p.ID as ProjectID,p.ProjectName, d.DepartmentName,@State as PlanState,
                        wi.PreFinishDate,wi.PreStartDate,wi.StartDate,wi.PercentageComplete,
                        f.ReportTitle,f.ReportID
	                        from System_department d, Project_ProjectInfo p 
	                        left join Project_ProjectPlan pp 
		                        on p.ID= pp.ProjectID and pp.ID in(
			                        select Max(id) from Project_ProjectPlan pp where pp.IsPublish=1 and pp.TaskID=0
			                        group by ProjectID
		                        )
	                        left join Project_ProjectPlan_WorkItem wi 
		                        on wi.ProjectPlanID=pp.ID and wi.WorkItemType=4
	                        left join (
		                        select max(TaskID) as ReportID,ProjectID,max(Title) as ReportTitle from Project_ProjectPlan_WeeklyReport_Flow f group by ProjectID
	                        ) f on  f.ProjectID=p.ID
	                        where 
	                        d.DepartmentID= p.OwnerDepartmentID
	                        and (p.CreateDatetime>=@BeginDate or @BeginDate='')
	                        and (d.AncestorID like '%|'+@DepartmentID+'|%' or @DepartmentID='0')
	                        and 
	                        (
		                        (@State=2 and wi.StartDate is null and wi.PreStartDate is not null)
		                        or
		                        (@State=3 and wi.StartDate is not null and wi.PercentageComplete<100 and wi.PreStartDate is not null)
		                        or
		                        (@State=4 and wi.StartDate is not null and wi.PercentageComplete=100 and wi.PreStartDate is not null)
	                        )";

            ParameterList ps = new ParameterList();

            ps.addParameter("@DepartmentID", SqlDbType.VarChar, 16, departmentID);
            ps.addParameter("@BeginDate", SqlDbType.VarChar, 20, year);
            // @State is compared with 2, 3 and 4 inside the SQL, so only those values can return
            // rows.
            ps.addParameter("@State", SqlDbType.VarChar, 20, state);

            DataTable dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt;
        }
        #endregion

    }
}
