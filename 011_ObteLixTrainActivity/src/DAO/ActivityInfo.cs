/*
 * Manages training activity records in TR_ActivityInfo: insert, update and delete, single and list
 * reads, and a per-site class summary. Writes take the acting user from SystemUsers.UserID and let
 * the database stamp times with getdate(). Paged reads call stored procedures that return rows in
 * the first result set and the total count in the second. BeforeDeleteVerify checks for
 * enrollments through EnrollMember, and Delete(string) reduces its ID list with ToSafeIdList
 * before building the IN clause.
 */
using System;
using COSystemLib;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using ObteLix.TrainActivity.Entity;

namespace ObteLix.TrainActivity.DAO
{
    /// <summary>
    /// 活动基础数据管理
    /// </summary>
    public class ActivityInfo : NSDAOBase
    {
        public ActivityInfo()
        {
            TableName = "TR_ActivityInfo";
        }

        /// <summary>
        /// 插入活动基础信息
        /// </summary>
        /// <param name="activityInfo">活动基础</param>
        /// <param name="id">生成的对象ID</param>
        /// <returns></returns>
        public ReturnCode Insert(ActivityInfoEntity activityInfo, out long id)
        {
            // Create and update user are both the current user, and both timestamps come from the
            // same getdate() call pattern.
            ParameterList list = new ParameterList();
            list.addParameter("@ActivityName", SqlDbType.NVarChar, 200, activityInfo.ActivityName);
            list.addParameter("@InYear", SqlDbType.Int, 4, activityInfo.InYear);
            list.addParameter("@ActivityState", SqlDbType.Int, 4, activityInfo.ActivityState);
            list.addParameter("@ActivityType", SqlDbType.Int, 4, activityInfo.ActivityType);
            list.addParameter("@BeginDate", SqlDbType.DateTime, 8, activityInfo.BeginDate);
            list.addParameter("@EndDate", SqlDbType.DateTime, 8, activityInfo.EndDate);
            list.addParameter("@Remark", SqlDbType.NVarChar, 2000, activityInfo.Remark);
            list.addParameter("@CreateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            // The insert and SCOPE_IDENTITY run in one batch, so the value read back is the
            // identity produced by this insert's scope.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Insert into  TR_ActivityInfo(ActivityName,InYear,ActivityState,ActivityType,BeginDate,EndDate,Remark,CreateDateTime,CreateUserID,UpdateDateTime,UpdateUserID)");
            sb.AppendLine("     values(@ActivityName,@InYear,@ActivityState,@ActivityType,@BeginDate,@EndDate,@Remark,getdate(),@CreateUserID,getdate(),@UpdateUserID)");
            sb.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sb.ToString(), list, dt);
            // When no row comes back, id is set to 0, so 0 signals that no new ID was obtained.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return result;
        }

        /// <summary>
        /// 更新活动基础信息
        /// </summary>
        /// <param name="activityInfo">活动基础</param>
        /// <returns></returns>
        public ReturnCode Update(ActivityInfoEntity activityInfo)
        {
            // Only the editable fields and the update stamps change; CreateDateTime and
            // CreateUserID stay as they were, and the update time is set by the database.
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, activityInfo.ID);
            list.addParameter("@ActivityName", SqlDbType.NVarChar, 200, activityInfo.ActivityName);
            list.addParameter("@InYear", SqlDbType.Int, 4, activityInfo.InYear);
            list.addParameter("@ActivityState", SqlDbType.Int, 4, activityInfo.ActivityState);
            list.addParameter("@ActivityType", SqlDbType.Int, 4, activityInfo.ActivityType);
            list.addParameter("@BeginDate", SqlDbType.DateTime, 8, activityInfo.BeginDate);
            list.addParameter("@EndDate", SqlDbType.DateTime, 8, activityInfo.EndDate);
            list.addParameter("@Remark", SqlDbType.NVarChar, 2000, activityInfo.Remark);
            list.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Update TR_ActivityInfo set ActivityName=@ActivityName,InYear=@InYear,ActivityState=@ActivityState,ActivityType=@ActivityType,BeginDate=@BeginDate,EndDate=@EndDate,Remark=@Remark,UpdateDateTime=getdate(),UpdateUserID=@UpdateUserID");
            sb.AppendLine("where ID=@ID");
            ReturnCode result = DataSource.Execute(sb.ToString(), list);
            return result;
        }

        /// <summary>
        /// 删除活动基础信息
        /// </summary>
        /// <param name="ids">活动基础ID组合,以“,”相隔</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();
            // Only the numeric parts of ids reach the statement, so "4,a,9" deletes IDs 4 and 9.
            // The ReturnCode created above is replaced by Execute's result.
            returnCode = DataSource.Execute("Delete from TR_ActivityInfo where id in(" + ToSafeIdList(ids) + ")");
            return returnCode;
        }

        public ReturnCode Delete(long id)
        {
            // The single-ID form goes through the list form, so it passes through the same ID
            // filtering.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActivityInfoEntity GetEntity(long id)
        {
            // Returns null unless exactly one row matches. Otherwise the row's columns, including
            // the joined user names, are copied onto a new entity by FillPropertyValueAuto.
            DataTable dt = Get(id);
            ActivityInfoEntity result = null;
            if (dt.Rows.Count == 1)
            {
                result = new ActivityInfoEntity();
                result.FillPropertyValueAuto<ActivityInfoEntity>(dt.Rows[0], result);
            }
            return result;
        }

        /// <summary>
        ///  根据查询条件获的列表数据
        /// </summary>
        /// <param name="pageSize">每页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public List<ActivityInfoEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The rows and the total come from GetByQuery, and the rows are wrapped as entities.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            NSList<ActivityInfoEntity> entitys = new NSList<ActivityInfoEntity>(dt);
            return entitys;
        }

        /// <summary>
        /// 删除前验证
        /// </summary>
        /// <param name="id"></param>
        /// <param name="opUserID"></param>
        /// <returns></returns>
        public override ReturnCode BeforeDeleteVerify(long id, long opUserID)
        {
            // Looks up enrollments whose b.ActivityID equals this activity. Code 100 lets the
            // delete go on; -1 with the message "enrolled members already exist under this
            // activity" blocks it.
            EnrollMember _enroll = new EnrollMember();
            var list = _enroll.QueryByCondition(" and b.ActivityID=" + id, "");
            ReturnCode returnCode = new ReturnCode();
            returnCode.Code = 100;
            if (list != null && list.Count > 0)
            {
                returnCode.Code = -1;
                returnCode.Summary = "该活动下已有报名人员。";
            }
            return returnCode;
        }


        /// <summary>
        /// Paged per-site class summary for one activity. Page rows are read from table 0 and the
        /// total from the first cell of table 1.
        /// </summary>
        public NSList<SiteClassSetSummaryEntity> SiteClassSetSummary(long activityID, int currentPage, int pageSize, string condition, string orderby)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@ActivityID", SqlDbType.BigInt, 0, activityID);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("TR_Activity_SiteClassSet_Summary", list, ds);
            NSList<SiteClassSetSummaryEntity> result = new NSList<SiteClassSetSummaryEntity>(ds.Tables[0]);
            result.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return result;

        }






        #region 【私有方法】
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder sb = new StringBuilder();
            // The left joins keep the activity row even when the creating or updating user has no
            // System_Users match; those names then come back as DBNull.
            sb.AppendLine("select a.*,a9.UserName as CreateUserName,a11.UserName as UpdateUserName from TR_ActivityInfo a ");
            sb.AppendLine("          left join System_Users a9 on a.CreateUserID=a9.UserID ");
            sb.AppendLine("          left join System_Users a11 on a.UpdateUserID=a11.UserID ");
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public DataTable QueryAll()
        {
            // A blank condition leaves only "where 1=1", so every activity is returned.
            return QueryByCondition(" ");
        }

        /// <summary>
        /// 获取未闭班的活动
        /// </summary>
        /// <returns></returns>
        public DataTable QueryUnOpen()
        {
            // Filters to ActivityState 1 or 2, the same states the daily report counts join on.
            return QueryByCondition(" and a.ActivityState in(1,2)");
        }
        /// <summary>
        /// The condition is appended after "where 1=1", so it must be blank or start with " and".
        /// Results come back newest-updated first.
        /// </summary>
        private DataTable QueryByCondition(string condition)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.*,a9.UserName as CreateUserName,a11.UserName as UpdateUserName from TR_ActivityInfo a ");
            sb.AppendLine("          left join System_Users a9 on a.CreateUserID=a9.UserID ");
            sb.AppendLine("          left join System_Users a11 on a.UpdateUserID=a11.UserID ");
            sb.AppendLine("where 1=1 " + condition);
            sb.AppendLine(" order by a.UpdateDateTime desc");
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode code= DataSource.RunProc("TR_ActivityInfo_GetByQuery", list, ds);
            // The total count is read from the second result set, and the page rows are returned
            // from the first.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Drops the total when only the page rows are needed.
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }
        private int GetByQueryCount(string condition)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            ReturnCode code = DataSource.RunProc("TR_ActivityInfo_GetByQueryCount", list, ds);
            // The count procedure is read as a single value in the first cell of table 0.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// Same filtering as in ActivityDaily: "4, x ,7" becomes "4,7", and null becomes an empty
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
        #endregion
    }
}
