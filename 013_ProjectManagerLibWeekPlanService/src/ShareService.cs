/*
 * Stores and reads who may see whose plans. Personal week and month plans are shared per user,
 * keyed by the current user's ID. Department month and week plans are shared per department, keyed
 * by the current user's department ID. Each Save method replaces a whole share set in one batch:
 * it deletes the old rows, then inserts one row per listed department and user. The Get methods
 * read those rows back, or work out from the other side which plan owners the current user may
 * see.
 */
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using ProjectManagerLib.WeekPlan.Entity;

namespace ProjectManagerLib.WeekPlan.Service
{
    using System.Data.SqlClient;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Web;

    /// <summary>
    /// Holds no state of its own. Every method takes the current user or department from
    /// SystemUsers, so results depend on who is logged in when it is called.
    /// </summary>
    public class ShareService
    {

        /// <summary>
        /// 设置共享部门与人员
        /// </summary>
        /// <param name="departmentids">部门ID集合</param>
        /// <param name="userids">人员ID集合</param>
        public ReturnCode Save(string departmentids, string userids)
        {
            // The share set is rebuilt rather than merged. Both deletes run first in the same
            // batch as the inserts, so any ID left out of the new lists loses access. If both
            // lists are empty, the batch only deletes, which clears all sharing for this user.
            string sql = @"
DELETE FROM Project_WeekPlan_Share_Department WHERE PlanUserID = @CurUserID;
DELETE FROM Project_WeekPlan_Share_User WHERE PlanUserID = @CurUserID;";
            ParameterList param = new ParameterList();
            // One counter runs across both loops so that every parameter name in the batch is
            // distinct. With departmentids "3,5" and userids "9", the department inserts get
            // @ShareID0 and @ShareID1 and the user insert gets @ShareID2.
            int index = 0;

            //部门
            foreach (string id in departmentids.Split(','))
            {
                // Split leaves empty pieces for an empty string, a trailing comma or ",,", and
                // these are skipped. A null argument throws at Split, so callers must pass at
                // least an empty string.
                if (!string.IsNullOrEmpty(id))
                {

                    sql += "INSERT INTO Project_WeekPlan_Share_Department(PlanUserID,DepartmentID) VALUES(@CurUserID,@ShareID" + index + ")";
                    // The parameter size is set to the ID's own length, so each value is sent
                    // whole as text.
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            //人员
            foreach (string id in userids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {
                    sql += "INSERT INTO Project_WeekPlan_Share_User(PlanUserID,UserID) VALUES(@CurUserID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            // Added after the loops because every statement in the batch, both deletes and each
            // insert, refers to the same owner parameter.
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 设置共享部门与人员(月计划)
        /// </summary>
        /// <param name="departmentids">部门ID集合</param>
        /// <param name="userids">人员ID集合</param>
        public ReturnCode SaveMonth(string departmentids, string userids)
        {
            // Same delete-then-insert replacement as Save, but against the month-plan share
            // tables. The week and month share sets are kept separately.
            string sql = @"
DELETE FROM Project_MonthPlan_Share_Department WHERE PlanUserID = @CurUserID;
DELETE FROM Project_MonthPlan_Share_User WHERE PlanUserID = @CurUserID;";
            ParameterList param = new ParameterList();
            int index = 0;

            //部门
            foreach (string id in departmentids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {

                    sql += "INSERT INTO Project_MonthPlan_Share_Department(PlanUserID,DepartmentID) VALUES(@CurUserID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            //人员
            foreach (string id in userids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {
                    sql += "INSERT INTO Project_MonthPlan_Share_User(PlanUserID,UserID) VALUES(@CurUserID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            return DataSource.Execute(sql, param);
        }



        /// <summary>
        /// 获取共享列表
        /// </summary>
        public DataSet GetMyShareUserList()
        {
            // The result always holds two tables in a fixed order: Tables[0] has the shared
            // departments (DepartmentID, DepartmentName) and Tables[1] has the shared users
            // (UserID, UserName). Callers index them by position. Because of the inner joins, a
            // share row whose department or user is missing from the system tables does not
            // appear.
            DataSet ds = new DataSet();
            string sql = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_WeekPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanUserID = @CurUserID";
            
            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable myDepts = new DataTable();
            DataSource.Query(sql, param, myDepts);
            ds.Tables.Add(myDepts);


             sql = "SELECT b.UserID,b.UserName FROM dbo.Project_WeekPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b  WITH(NOLOCK) ON a.UserID = b.UserID WHERE PlanUserID = @CurUserID";

            // Each query gets its own parameter list carrying the same owner ID.
            param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable myUsers = new DataTable();
            DataSource.Query(sql, param, myUsers);
            ds.Tables.Add(myUsers);

            return ds;
        }


        /// <summary>
        /// 获取共享列表(月计划)
        /// </summary>
        public DataSet GetMonthShareUserList()
        {
            // Month-plan version of GetMyShareUserList, with the same two tables in the same
            // order.
            DataSet ds = new DataSet();
            string sql = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_MonthPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanUserID = @CurUserID";

            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable myDepts = new DataTable();
            DataSource.Query(sql, param, myDepts);
            ds.Tables.Add(myDepts);


            sql = "SELECT b.UserID,b.UserName FROM dbo.Project_MonthPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b WITH(NOLOCK)  ON a.UserID = b.UserID WHERE PlanUserID = @CurUserID";

            param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable myUsers = new DataTable();
            DataSource.Query(sql, param, myUsers);
            ds.Tables.Add(myUsers);

            return ds;
        }

        /// <summary>
        /// 获取分享给我的人员集合
        /// </summary>
        public List<ShareUserEntity> GetShareMeUserList(DateTime planMonth, int weekIndex)
        {
            // Lists the active users whose week plans the current user may see. An owner qualifies
            // if they shared with the current user's department, shared with the current user
            // directly, appear in the current user's comma-separated UnderLings list, or are the
            // current user. The LEFT JOIN keeps owners with no plan for that month and week, and
            // ISNULL gives them Status 0. HasView is 1 when the current user has a view-history
            // row for that plan, otherwise NULL.
            string sql = @"
SELECT * FROM
(
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName,ISNULL(w.Status,0) Status,OrderStr,
           (SELECT 1 FROM Project_WeekPlan_ViewHistory v  WITH(NOLOCK) WHERE w.ID = v.PlanID AND v.UserID = @CurUserID) AS HasView
    FROM dbo.System_Users a JOIN dbo.System_Department b  WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID
    LEFT JOIN dbo.Project_WeekPlan w  WITH(NOLOCK) ON a.UserID = w.UserID AND w.PlanMonth = @PlanMonth AND w.WeekIndex = @WeekIndex
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d  WITH(NOLOCK) ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     OR a.UserID = @CurUserID
    )
) t
ORDER BY OrderStr,DepartmentID,Status DESC,UserID";





            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // PlanMonth is compared to the stored value by equality, so the DateTime passed must
            // match it exactly, including any time part.
            param.addParameter("@PlanMonth", SqlDbType.DateTime, 0, planMonth);
            param.addParameter("@WeekIndex", SqlDbType.BigInt, 0, weekIndex);

            //init entity       
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);


            // A NULL HasView turns into an empty string through ToString, so it maps to false.
            // Only the value 1 gives true.
            List<ShareUserEntity> userList = dt.Rows.Cast<DataRow>().Select(row => new ShareUserEntity
            {
                DepartmentID = row["DepartmentID"].ToString(),
                DepartmentName = row["DepartmentName"].ToString(),
                UserID = PublicFuction.CNullToInt64(row["UserID"]),
                UserName = row["UserName"].ToString(),
                PlanStatus = PublicFuction.CNullToInt(row["Status"]),
                HasView = row["HasView"].ToString() == "1"
            }).ToList();

            return userList;
        }
        /// <summary>
        /// Applies the same three week-plan visibility rules as the overload above, but leaves out
        /// the current user. It carries no plan status and returns the raw rows (UserID, UserName,
        /// DepartmentID, DepartmentName), ordered by department and then user.
        /// </summary>
        public DataTable GetShareMeUserList()
        {

          string  sql = @"
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName
           
    FROM dbo.System_Users a  WITH(NOLOCK) JOIN dbo.System_Department b ON a.DepartmentID=b.DepartmentID
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     ) and  a.UserID !=@CurUserID
    ORDER BY DepartmentID,UserID";


            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
          
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);


            return dt;
        }





        /// <summary>
        /// Month-plan counterpart of the parameterless GetShareMeUserList. It checks the month
        /// share tables, treats the UnderLings list the same way, and also leaves out the current
        /// user.
        /// </summary>
        public DataTable GetShareMonthUserList()
        {

            string sql = @"
    SELECT a.UserID,a.UserName,b.DepartmentID,b.DepartmentName
           
    FROM dbo.System_Users a  WITH(NOLOCK) JOIN dbo.System_Department b  WITH(NOLOCK) ON a.DepartmentID=b.DepartmentID
    WHERE a.UserStatus = 1 AND
    (
        EXISTS (SELECT 1 FROM dbo.Project_MonthPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d ON c.DepartmentID = d.DepartmentID AND a.UserID =     c.PlanUserID AND d.UserID = @CurUserID)
     OR EXISTS (SELECT 1 FROM dbo.Project_MonthPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
     OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
     ) and  a.UserID !=@CurUserID
    ORDER BY DepartmentID,UserID";


            ParameterList param = new ParameterList();
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);


            return dt;
        }

        /// <summary>
        /// 是否共享
        /// </summary>
        public bool IsShare(long userid)
        {
            // Checks whether one given owner's week plan is visible to the current user under the
            // department-share, user-share or UnderLings rules. Unlike GetShareMeUserList, being
            // the same person is not a rule here, so asking about oneself gives true only if one
            // of the three rules matches.
            string sql = @"
SELECT 1
FROM dbo.System_Users a
WHERE
(
      EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_Department c  WITH(NOLOCK) JOIN System_Users d  WITH(NOLOCK) ON c.DepartmentID = d.DepartmentID AND a.UserID = c.PlanUserID AND d.UserID = @CurUserID)
   OR EXISTS (SELECT 1 FROM dbo.Project_WeekPlan_Share_User c  WITH(NOLOCK) WHERE a.UserID = c.PlanUserID AND c.UserID = @CurUserID)
   OR a.UserID IN (SELECT F1 FROM f_splitstr((SELECT UnderLings FROM dbo.System_Users  WITH(NOLOCK) WHERE UserID = @CurUserID),','))
) AND a.UserID = @PlanUserID";

            ParameterList param = new ParameterList();
            param.addParameter("@PlanUserID", SqlDbType.BigInt, 0, userid);
            param.addParameter("@CurUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);

            // The answer is true only when exactly one row comes back. No rows means no rule
            // matched.
            return dt.Rows.Count == 1;
        }
        #region "院计划"
        /// <summary>
        /// Returns the departments whose department month plans are shared with the current user. A
        /// department qualifies either through a direct user share or through a share to the
        /// current user's department. UNION ALL can yield the same PlanDeptID twice, and DISTINCT
        /// reduces each department to one row. The LEFT JOIN to System_Department supplies the
        /// name, which comes back NULL if that department row is missing.
        /// </summary>
        public DataTable GetShareDeptMonthUserList()
        {

            string sql = @"select  DISTINCT PlanDeptID,e.DepartmentName  from (
    select a.PlanDeptID,c.DepartmentID,c.DepartmentName from Project_DeptPlan_Share_User  a left join System_Users b on a.UserID=b.UserID left join 
    System_Department c on b.DepartmentID=c.DepartmentID where a.UserID=@UserID
    UNION all
    select a.PlanDeptID,b.DepartmentID,b.DepartmentName  from Project_DeptPlan_Share_Department a  join System_Department b on a.DepartmentID=b.DepartmentID
     where a.DepartmentID=@DepartmentID)T left join System_Department e on t.PlanDeptID=e.DepartmentID  order by PlanDeptID";


            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);


            return dt;
        }
        /// <summary>
        /// 设置共享部门与人员(月计划)
        /// </summary>
        /// <param name="departmentids">部门ID集合</param>
        /// <param name="userids">人员ID集合</param>
        public ReturnCode SaveDeptMonth(string departmentids, string userids)
        {
            // Share rows are keyed by the current user's department, not by the user. Any member
            // of the department who saves replaces the whole department's share set. Apart from
            // that, the steps are the same as Save: delete, then insert with one shared counter.
            string sql = @"
DELETE FROM Project_DeptPlan_Share_Department WHERE PlanDeptID = @DepartmentID;
DELETE FROM Project_DeptPlan_Share_User WHERE PlanDeptID = @DepartmentID;";
            ParameterList param = new ParameterList();
            int index = 0;

            //部门
            foreach (string id in departmentids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {

                    sql += "INSERT INTO Project_DeptPlan_Share_Department(PlanDeptID,DepartmentID) VALUES(@DepartmentID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            //人员
            foreach (string id in userids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {
                    sql += "INSERT INTO Project_DeptPlan_Share_User(PlanDeptID,UserID) VALUES(@DepartmentID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            // The same department ID is both the key used by the deletes and the owner column
            // written by every insert.
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            return DataSource.Execute(sql, param);
        }
       
        /// <summary>
        /// 获取共享列表(月计划)
        /// </summary>
        public DataSet GetDeptMonthShareUserList()
        {
            // Returns the current department's month-plan share set as two tables. Tables[0] holds
            // the departments and Tables[1] the users, read by the department ID rather than a
            // user ID.
            DataSet ds = new DataSet();
            string sql = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_DeptPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanDeptID = @DepartmentID";

            ParameterList param = new ParameterList();
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable myDepts = new DataTable();
            DataSource.Query(sql, param, myDepts);
            ds.Tables.Add(myDepts);


            sql = "SELECT b.UserID,b.UserName FROM dbo.Project_DeptPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b WITH(NOLOCK)  ON a.UserID = b.UserID WHERE PlanDeptID = @DepartmentID";

            param = new ParameterList();
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable myUsers = new DataTable();
            DataSource.Query(sql, param, myUsers);
            ds.Tables.Add(myUsers);

            return ds;
        }


        #region "周计划"
        /// <summary>
        /// Week-plan counterpart of GetShareDeptMonthUserList. It finds departments sharing their
        /// week plans with the current user or the current user's department, with one row per
        /// department after DISTINCT.
        /// </summary>
        public DataTable GetShareDeptWeekUserList()
        {

            string sql = @"select  DISTINCT PlanDeptID,e.DepartmentName  from (
    select a.PlanDeptID,c.DepartmentID,c.DepartmentName from Project_DeptWeekPlan_Share_User  a left join System_Users b on a.UserID=b.UserID left join 
    System_Department c on b.DepartmentID=c.DepartmentID where a.UserID=@UserID
    UNION all
    select a.PlanDeptID,b.DepartmentID,b.DepartmentName  from Project_DeptWeekPlan_Share_Department a  join System_Department b on a.DepartmentID=b.DepartmentID
     where a.DepartmentID=@DepartmentID)T left join System_Department e on t.PlanDeptID=e.DepartmentID  order by PlanDeptID";


            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);


            return dt;
        }
        /// <summary>
        /// 设置共享部门与人员(周计划)
        /// </summary>
        /// <param name="departmentids">部门ID集合</param>
        /// <param name="userids">人员ID集合</param>
        public ReturnCode SaveDeptWeek(string departmentids, string userids)
        {
            // Replaces the current department's week-plan share set. It uses the same
            // delete-then-insert batch and shared parameter counter as SaveDeptMonth, against the
            // department week tables.
            string sql = @"
DELETE FROM Project_DeptWeekPlan_Share_Department WHERE PlanDeptID = @DepartmentID;
DELETE FROM Project_DeptWeekPlan_Share_User WHERE PlanDeptID = @DepartmentID;";
            ParameterList param = new ParameterList();
            int index = 0;

            //部门
            foreach (string id in departmentids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {

                    sql += "INSERT INTO Project_DeptWeekPlan_Share_Department(PlanDeptID,DepartmentID) VALUES(@DepartmentID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            //人员
            foreach (string id in userids.Split(','))
            {
                if (!string.IsNullOrEmpty(id))
                {
                    sql += "INSERT INTO Project_DeptWeekPlan_Share_User(PlanDeptID,UserID) VALUES(@DepartmentID,@ShareID" + index + ")";
                    param.addParameter("@ShareID" + index, SqlDbType.NVarChar, id.Length, id);
                    index++;
                }
            }
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// 获取共享列表(周计划)
        /// </summary>
        public DataSet GetDeptWeekShareUserList()
        {
            // Reads back the current department's week-plan share set as two tables, departments
            // first and then users, for the department week tables.
            DataSet ds = new DataSet();
            string sql = @"
SELECT b.DepartmentID,b.DepartmentName FROM dbo.Project_DeptWeekPlan_Share_Department a  WITH(NOLOCK) JOIN System_Department b  WITH(NOLOCK) ON a.DepartmentID = b.DepartmentID WHERE PlanDeptID = @DepartmentID";

            ParameterList param = new ParameterList();
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable myDepts = new DataTable();
            DataSource.Query(sql, param, myDepts);
            ds.Tables.Add(myDepts);


            sql = "SELECT b.UserID,b.UserName FROM dbo.Project_DeptWeekPlan_Share_User a  WITH(NOLOCK) JOIN System_Users b WITH(NOLOCK)  ON a.UserID = b.UserID WHERE PlanDeptID = @DepartmentID";

            param = new ParameterList();
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, SystemUsers.DepartmentID);

            DataTable myUsers = new DataTable();
            DataSource.Query(sql, param, myUsers);
            ds.Tables.Add(myUsers);

            return ds;
        }
        #endregion
        #endregion
    }
}
