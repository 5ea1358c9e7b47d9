/*
 * Reads and writes sales plans in the Sales_Plan table and builds the listing and report queries
 * around them, all through the shared DataSource helper with ParameterList parameters. Single-row
 * methods (Exists, Add, Update, Audit, Delete, GetModel, GetJson) work by plan ID, and GetModel
 * and GetList map rows through DataRowToModel. The audit and report queries decide visibility from
 * the logged-in user in COSystemLib.Ado.SystemUsers.UserID, matched against comma-separated
 * VerifyUserID lists on sales groups and their consultant links. GetPlanReport returns one page
 * and gets its total from GetRepotrCount, which repeats the same joins and filters and must be
 * kept in step with it.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.Sales.SalesProcess.SalesPlan.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Dao
{
    /// <summary>
    /// Holds no fields, so each call builds its own SQL and parameter list and instances carry no
    /// state between calls.
    /// </summary>
    class PlanDao
    {
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Exists(int ID)
        {
            // Counts rows with the given ID and returns true only when the count text is exactly
            // "1"; a missing plan gives "0" and so false.
            StringBuilder sb = new StringBuilder();
            sb.Append("select count(1) from Sales_Plan");
            sb.Append(" where ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.Int, 4, ID);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            return dt.Rows[0][0].ToString() == "1";
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public int Add(Plan model)
        {
            // Inserts the plan and, in the same batch, selects @@IDENTITY so the new row's
            // identity value comes back as the single cell of the result table.
            StringBuilder sb = new StringBuilder();
            sb.Append("insert into Sales_Plan(");
            sb.Append("UserID,PlanType,PrecinctID,PlanDate,ItemJson,");
            sb.Append("AddTime,Sta)");
            sb.Append(" values (");
            sb.Append("@UserID,@PlanType,@PrecinctID,@PlanDate,@ItemJson,");
            sb.Append("@AddTime,@Sta)");
            sb.Append(";select @@IDENTITY");
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, model.UserID);
            param.addParameter("@PlanType", SqlDbType.Int, 4, (int)model.PlanType);
            param.addParameter("@PrecinctID", SqlDbType.BigInt, 8, model.PrecinctID);
            param.addParameter("@PlanDate", SqlDbType.Date, 3, model.PlanDate);
            param.addParameter("@ItemJson", SqlDbType.VarChar, -1, model.ItemJson);
            // AddTime is stamped with the application's current time here, so any AddTime already
            // set on the model is ignored.
            param.addParameter("@AddTime", SqlDbType.DateTime, 0, DateTime.Now);
            param.addParameter("@Sta", SqlDbType.Int, 4, model.Sta);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), param, dt);
            // The identity value comes back from the trailing select as the first cell and is
            // converted to int for the caller.
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public ReturnCode Update(Plan model)
        {
            // Only ItemJson and Sta are written; the owner, type, precinct, date and audit columns
            // keep their stored values.
            StringBuilder sb = new StringBuilder();
            sb.Append("update Sales_Plan set ");
            sb.Append("ItemJson=@ItemJson,");
            sb.Append("Sta=@Sta");
            sb.Append(" where ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ItemJson", SqlDbType.VarChar, -1, model.ItemJson);
            param.addParameter("@Sta", SqlDbType.Int, 4, model.Sta);
            param.addParameter("@ID", SqlDbType.Int, 4, model.ID);
            return DataSource.Execute(sb.ToString(), param);
        }

        /// <summary>
        /// 更新审核结果
        /// </summary>
        /// <param name="leader">审核人</param>
        /// <param name="opinion">意见</param>
        /// <param name="id">计划ID</param>
        /// <returns></returns>
        public ReturnCode Audit(string leader, string opinion, int id, int sta)
        {
            StringBuilder sb = new StringBuilder();
            // The UPDATE ... FROM joins System_Users on the leader's UserID so LeaderName is
            // copied from that user's UserName in the same statement; if no user row has that
            // UserID the join yields nothing and the plan is left unchanged.
            sb.Append("update Sales_Plan set ");
            sb.Append("Sta=@Sta,");
            sb.Append("Leader=@Leader,");
            sb.Append("LeaderName= b.UserName,");
            sb.Append("Opinion=@Opinion,");
            sb.Append("AuditDate=@AuditDate");
            sb.Append(" FROM Sales_Plan a JOIN System_Users b ON b.UserID = @Leader");
            sb.Append(" where a.ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@Leader", SqlDbType.VarChar, 10, leader);
            param.addParameter("@Opinion", SqlDbType.VarChar, 100, opinion);
            // AuditDate is taken from the application clock at the moment of the call, not
            // supplied by the caller.
            param.addParameter("@AuditDate", SqlDbType.DateTime, 0, DateTime.Now);
            param.addParameter("@ID", SqlDbType.Int, 4, id);
            param.addParameter("@Sta", SqlDbType.Int, 4, sta);
            return DataSource.Execute(sb.ToString(), param);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public ReturnCode Delete(int ID)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("delete from Sales_Plan ");
            sb.Append(" where ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.Int, 4, ID);
            return DataSource.Execute(sb.ToString(), param);
        }
       
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Plan GetModel(int ID)
        {
            // Returns null when no plan has this ID; otherwise maps the single row fetched by
            // GetModelTable.
            DataTable dt = GetModelTable(ID);
            if (dt.Rows.Count > 0)
            {
                return DataRowToModel(dt.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public string GetJson(int ID)
        {
            // Unlike GetModel this returns an empty string rather than null when the plan is
            // missing, and otherwise serialises the whole one-row table as JSON.
            DataTable dt = GetModelTable(ID);
            if (dt.Rows.Count > 0)
            {
                return COSystemLib.Tools.Json.JsonHelper.DataTable2Json(dt);
            }
            else
            {
                return "";
            }
        }


        private DataTable GetModelTable(int ID)
        {
            StringBuilder sb = new StringBuilder();
            // TOP 1 keeps at most one row; the column list must include every column
            // DataRowToModel reads, or the mapping fails on the missing column.
            sb.Append("select  top 1 ID,UserID,PlanType,PrecinctID,PlanDate,ItemJson,Leader,LeaderName,Opinion,AuditDate,AddTime,Sta from Sales_Plan ");
            sb.Append(" where ID=@ID");
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.Int, 4, ID);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), param, ds);
            return ds.Tables[0];
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Plan DataRowToModel(DataRow row)
        {
            // A null row yields a new, unfilled Plan rather than null, so callers cannot use the
            // result to tell a missing row apart.
            Plan model = new Plan();
            if (row != null)
            {
                model.ID = Convert.ToInt32(row["ID"]);
                model.UserID = Convert.ToInt32(row["UserID"]);
                model.PlanType =(PlanType) Convert.ToInt32(row["PlanType"]);
                model.PrecinctID = Convert.ToInt32(row["PrecinctID"]);
                model.PlanDate = Convert.ToDateTime(row["PlanDate"]);
                model.ItemJson = Convert.ToString(row["ItemJson"]);
                // Leader, LeaderName, Opinion and AuditDate are NULL until the plan is audited, so
                // each is copied only when present and otherwise keeps the Plan default.
                if (row["Leader"] != DBNull.Value)
                {
                    model.Leader = Convert.ToInt32(row["Leader"]);
                }
                if (row["LeaderName"] != DBNull.Value)
                {
                    model.LeaderName = Convert.ToString(row["LeaderName"]);
                }
                if (row["Opinion"] != DBNull.Value)
                {
                    model.Opinion = Convert.ToString(row["Opinion"]);
                }
                if (row["AuditDate"] != DBNull.Value)
                {
                    model.AuditDate = Convert.ToDateTime(row["AuditDate"]);
                }
                model.AddTime = Convert.ToDateTime(row["AddTime"]);
                model.Sta = Convert.ToInt32(row["Sta"]);
            }
            return model;
        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<Plan> GetList(string strWhere)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select ID,UserID,PlanType,PrecinctID,PlanDate,ItemJson,Leader,LeaderName,Opinion,AuditDate,AddTime,Sta");
            sb.Append(" FROM Sales_Plan ");
            // strWhere is appended as raw SQL after " where "; an empty or blank string lists
            // every plan, and a null string throws on Trim.
            if (strWhere.Trim() != "")
            {
                sb.Append(" where " + strWhere);
            }
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            List<Plan> list = new List<Plan>();
            // Each row goes through DataRowToModel, so list entries are mapped the same way as
            // GetModel.
            foreach (DataRow item in ds.Tables[0].Rows)
            {
                list.Add(DataRowToModel(item));
            }
            return list;
        }


        /// <summary>
        /// 检查目标用户是否属于当前登陆用户的管辖范围
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool ChecUser(string userid)
        {
            // Values are wrapped in commas on both sides so a whole ID matches inside the list:
            // for current user 12, ",12," is found in ",5,12," but not in ",112,". The consultant
            // is in scope if the current user appears in either the link's or the group's
            // VerifyUserID list.
            string sql = @"                
SELECT  1
FROM    Sales_SalesGroup2Consultant a
        JOIN Sales_SalesGroup b ON a.SalesGroupID = b.ID
WHERE   ConsultantID = @UserID
        AND ( CHARINDEX(',' + CAST(@OPUserID AS VARCHAR(10)) + ',', ',' + a.VerifyUserID + ',') > 0
           OR CHARINDEX(',' + CAST(@OPUserID AS VARCHAR(10)) + ',',',' + b.VerifyUserID + ',') > 0)";
            ParameterList param = new ParameterList();
            param.addParameter("@UserID", SqlDbType.BigInt, 8, userid);
            // The operator is always the logged-in user from the static SystemUsers.UserID, not a
            // parameter of this method.
            param.addParameter("@OPUserID", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataSet ds = new DataSet();
            DataSource.Query(sql, param, ds);
            // True as soon as any group link matches; the selected value itself is never read.
            return ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// 当前登陆用户的待审核对象(Plan.Leader 为空的)
        /// </summary>
        /// <returns></returns>
        public DataTable GetAuditList()
        {
            // Merges plans from Sales_Plan and Sales_Plan_day that have Sta = 1, tagging day plans
            // with PlanType 0. UNION ALL takes column names from its first branch, so the alias
            // pid in the second branch does not stop the join on g.PrecinctID. DISTINCT is applied
            // before TOP 7, and the current user's own plans are excluded.
            string sql = @"
SELECT  DISTINCT TOP 7 
		g.id ,
        g.PlanType ,
        g.UserID ,
        g.PlanDate ,
        g.PrecinctID pid ,
        d.UserName ,
        c.ResName pname
FROM    Sales_SalesGroup2Consultant a
        JOIN dbo.Sales_SalesGroup b ON a.SalesGroupID = b.ID
        JOIN CRM_HouseInfo c ON b.PrecinctID = c.ID
        JOIN System_Users d ON a.ConsultantID = d.UserID
        JOIN ( SELECT   id ,
                        PlanType ,
                        UserID ,
                        PlanDate ,
                        PrecinctID
               FROM     dbo.Sales_Plan
               WHERE    Sta = 1
               UNION ALL
               SELECT   id ,
                        0 PlanType ,
                        UserID ,
                        PlanDate ,
                        PrecinctID pid
               FROM     Sales_Plan_day
               WHERE    Sta = 1
             ) g ON g.UserID = a.ConsultantID AND g.PrecinctID = c.ID
WHERE
    ( 
        CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',',',' + a.VerifyUserID + ',') > 0
        OR CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',',',' + b.VerifyUserID + ',') > 0
    )
    AND g.UserID <> @currentUserid
ORDER BY g.PrecinctID ,g.PlanType DESC ,g.PlanDate";//加上当前审核人的过滤条件，以确保审核权限在当前登陆用户可审核权限的范围内
            ParameterList param = new ParameterList();
            // Only the current user ID is bound; every other filter in this query is fixed text.
            param.addParameter("@currentUserid", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        public DataTable GetDefaultValue(string userid, DateTime begin, DateTime end, string precinctID /*项目*/)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@userid", SqlDbType.BigInt, 8, userid);
            // Dates are sent as yyyy-MM-dd text, so any time part of begin and end is dropped
            // before the inclusive BETWEEN comparisons.
            param.addParameter("@begin", SqlDbType.Date, 0, begin.ToString("yyyy-MM-dd"));
            param.addParameter("@end", SqlDbType.Date, 0, end.ToString("yyyy-MM-dd"));
            param.addParameter("@precinctID", SqlDbType.BigInt, 8, precinctID);
            // Returns one column with five rows whose meaning depends on position: contract total,
            // payments total, revisit count, a constant 0, and new clue count. The two money
            // totals are divided by 10000 and rounded to whole numbers, and ISNULL turns an empty
            // sum into 0 so every row always has a value. In the payments branch each LEFT JOIN
            // carries the user condition, and a payment counts when at least one of the three
            // joins found a match.
            string sql = @"
SELECT  CAST(ROUND(ISNULL(SUM(ActualChargeSum), 0)/10000, 0) AS INT) --销售指标—实际达成：指的是合同金额
FROM    dbo.Sales_Contract
WHERE   IsSubmitCheck = 2
        AND IsCanceled = 0
        AND BStatus = 0
        AND ContractUserID = @userid
        AND PrecinctID = @precinctID
        AND ContractDate BETWEEN @begin AND @end
UNION ALL
SELECT  CAST(ROUND(ISNULL(SUM(ChargePaid), 0)/10000, 0) AS INT)      --资金回笼-实际达成：所有实付款金额的总和
FROM    dbo.Sales_Charge_ChargePayment a
        LEFT JOIN Sales_SmallReserve b ON SmallReserveID = b.ID
                                          AND SmallReserveUserID = @userid
        LEFT JOIN Sales_Reserve c ON ReserveID = c.ID
                                     AND ReserveUserID = @userid
        LEFT JOIN Sales_Contract d ON ContractID = d.ID
                                      AND ContractUserID = @userid
WHERE   a.IsCanceled = 0
        AND a.PrecinctID = @precinctID
        AND RealDoDate BETWEEN @begin AND @end
        AND ( b.ID IS NOT NULL OR c.ID IS NOT NULL OR d.ID IS NOT NULL )
UNION ALL
SELECT  COUNT(1)                                                     --老客户回访-回访客户数：非新增客户跟进的数量
FROM    dbo.Sales_CustomerTrack
WHERE   ReceptionUserID = @userid
        AND TackState = 1
        AND CreateBy <> 3--过滤由新增客户时产生的跟进
        AND VisiteDate BETWEEN @begin AND @end
        AND PrecinctID = @precinctID        
UNION ALL
SELECT 0
--SELECT  COUNT(1)                                                   --老客户回访-新增意向数：新增客户时，获知途径为外部推荐-老客户推荐。
--FROM    dbo.Sales_CustomerClue
--WHERE   ConsultantID = @userid
--        AND CHARINDEX(',3,', InformedWay) > 0
--        AND CreateDate BETWEEN @begin AND @end
--        AND PrecinctID = @precinctID
UNION ALL
SELECT  COUNT(1)                                                     --新客户拓展—新增意向数：新增客户
FROM    dbo.Sales_CustomerClue
WHERE   ConsultantID = @userid
        AND CreateDate BETWEEN @begin AND @end
        AND PrecinctID = @precinctID
";
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// Returns one page of plan rows for consultants the current user verifies or the user's
        /// own, with totalCount set from GetRepotrCount under the same filters. begin and end are
        /// inclusive bounds on the DENSE_RANK row index; for example begin 11 and end 20 return
        /// ranks 11 to 20.
        /// </summary>
        public List<PlanReport> GetPlanReport(PlanListQuery query, int begin, int end, out int totalCount)
        {
            // Day plans are read from Sales_Plan_Day, while every other plan type shares
            // Sales_Plan.
            string planTableNm = query.type == PlanType.Day ? "Sales_Plan_Day" : "Sales_Plan";
            // With unDo the plan table is LEFT JOINed, so consultants with no matching plan still
            // give a row whose plan columns are NULL.
            string joinType = query.unDo ? " LEFT JOIN " : " JOIN ";//未做
            ParameterList param = new ParameterList();
            param.addParameter("@currentUserid", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            param.addParameter("@planType", SqlDbType.Int, 1, (int)query.type);
            string sql = @"
SELECT *,@planType PlanType FROM (
SELECT e.id,e.PlanDate,a.ConsultantID UserID,ISNULL(e.PrecinctID,a.PrecinctID) PrecinctID,d.UserName,c.HouseName,e.LeaderName,e.Sta,b.GroupName,e.AddTime,
DENSE_RANK() OVER (ORDER BY e.ID,a.ConsultantID) _rowindex
FROM 
Sales_SalesGroup2Consultant a 
JOIN dbo.Sales_SalesGroup b ON a.SalesGroupID=b.ID
JOIN CRM_HouseInfo c  ON  b.PrecinctID=c.ID
JOIN System_Users d ON a.ConsultantID=d.UserID
";
            // The date and type conditions that follow are appended to this ON clause, before
            // WHERE, so under a LEFT JOIN they narrow which plans attach instead of removing
            // consultants without a plan.
            sql += string.Format("{0} {1} e ON e.UserID=a.ConsultantID AND e.PrecinctID=c.ID", joinType, planTableNm);//这里使用外连接来获取未做的计划列表
            if (!string.IsNullOrEmpty(query.beginDate))
            {
                sql += " AND PlanDate >= @beginDate";
                param.addParameter("@beginDate", SqlDbType.Date, 0, query.beginDate);
            }
            if (!string.IsNullOrEmpty(query.endDate))
            {
                sql += " AND PlanDate <= @endDate";
                param.addParameter("@endDate", SqlDbType.Date, 0, query.endDate);
            }

            // For day plans the PlanType condition is left out; @planType is still bound because
            // it is returned as the PlanType column of every row.
            if (query.type != PlanType.Day)//日更换的时候是必须的
            {
                sql += @" AND  PlanType = @planType";
            }
            // Visible rows are those where the current user is in the link's or the group's
            // VerifyUserID list, or is the consultant.
            sql += @"
WHERE
(
CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',', ',' + a.VerifyUserID + ',') > 0
OR 
CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',', ',' + b.VerifyUserID + ',') > 0
OR a.ConsultantID=@currentUserid
)
";
            if (query.isAudit)
            {
                sql += " AND a.ConsultantID <> @currentUserid";//审核中心要排除自己本身
            }
            if (query.precinctID != 0)
            {
                sql += " AND a.PrecinctID= @precinctID";//按楼盘过滤
                param.addParameter("@precinctID", SqlDbType.BigInt, 0, query.precinctID);//按楼盘过滤
            }
            if (query.userid != 0)
            {
                sql += " AND a.ConsultantID = @userid";//按人员过滤
                param.addParameter("@userid", SqlDbType.BigInt, 0, query.userid);//按人员过滤
            }
            if (!string.IsNullOrEmpty(query.groupid))
            {
                sql += " AND a.SalesGroupID = @groupid";//按小组过滤
                param.addParameter("@groupid", SqlDbType.BigInt, 0, query.groupid);//按小组过滤
            }
            // With SafeStaList returning "NULL" for an unusable filter, this becomes "Sta IS NULL
            // OR Sta IN(NULL)", which matches only rows with no plan.
            if (query.unDo)//有已做过滤
            {
                sql += " AND (Sta IS NULL ";
                if (!string.IsNullOrEmpty(query.sta))
                {
                    sql += " OR Sta IN(" + SafeStaList(query.sta) + ")";//如果Sta参数不为空，说明做查询的是除了未做的其他条件
                }
                sql += ")";
            }
            else
            {
                if (!string.IsNullOrEmpty(query.sta))
                {
                    sql += " AND Sta IN(" + SafeStaList(query.sta) + ")";//按流程状态过滤
                }
            }

            // The outer query pages on the rank computed in the derived table and only then sorts
            // the page by group, status, user and date.
            sql += @"
) t 
WHERE _rowindex BETWEEN @begin AND @end ORDER BY GroupName DESC,Sta,UserName,PlanDate";
            param.addParameter("@begin", SqlDbType.Int, 0, begin);
            param.addParameter("@end", SqlDbType.Int, 0, end);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            // The join can repeat the same plan and consultant, so rows are kept once per key; the
            // first row seen for a key wins.
            List<string> keyList = new List<string>();
            List<PlanReport> reportList = new List<PlanReport>();
            foreach (DataRow row in dt.Rows)
            {
                string id = row["id"].ToString();
                string type = row["PlanType"].ToString();
                string userid = row["UserID"].ToString();
                // For example, an unfinished monthly plan for user 35 has an empty id and gives
                // the key "-2-35" if the month type value is 2, distinct from any other
                // consultant's.
                string key = id + "-" + type + "-" + userid;//id可能为空（未做）所以key里面也要加上userid
                if (!keyList.Contains(key))
                {
                    keyList.Add(key);
                    PlanReport model = new PlanReport()
                    {
                        ID = id,
                        PlanType = (PlanType)Convert.ToInt32(row["PlanType"]),
                        UserName = row["UserName"].ToString(),
                        SalesGroup = row["GroupName"].ToString(),
                        AudtiName = row["LeaderName"].ToString(),
                        PlanDate = PublicFuction.CNullToDate(row["PlanDate"], "yyyy-MM-dd"),
                        PrecinctName= row["HouseName"].ToString(),
                        UserID = row["UserID"].ToString(),
                        PrecinctID = row["PrecinctID"].ToString(),
                        Sta = row["Sta"] == DBNull.Value ? -1 : PublicFuction.CNullToInt(row["Sta"]),//这里需用-1表示未做，因为数据库未做对应的0
                        AddDate = PublicFuction.CNullToDate(row["AddTime"], "yyyy-MM-dd")
                    };
                    reportList.Add(model);
                }
            }
            // The total runs as a separate query, so a change to the filters above must be
            // repeated in GetRepotrCount or paging totals will disagree with the rows.
            totalCount = GetRepotrCount(query);
            return reportList;
        }
        /// <summary>
        /// Rebuilds GetPlanReport's joins and filters and counts the distinct groups they form, so
        /// the total matches the number of DENSE_RANK values that paging can reach.
        /// </summary>
        private int GetRepotrCount(PlanListQuery query)
        {
            string planTableNm = query.type == PlanType.Day ? "Sales_Plan_Day" : "Sales_Plan";
            string joinType = query.unDo ? " LEFT JOIN " : " JOIN ";//未做
            ParameterList param = new ParameterList();
            param.addParameter("@currentUserid", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            param.addParameter("@planType", SqlDbType.Int, 1, (int)query.type);
            string sql = @"
SELECT COUNT(*) FROM (
SELECT a.ConsultantID,e.id
FROM 
Sales_SalesGroup2Consultant a 
JOIN dbo.Sales_SalesGroup b ON a.SalesGroupID=b.ID
JOIN CRM_HouseInfo c  ON  b.PrecinctID=c.ID
JOIN System_Users d ON a.ConsultantID=d.UserID
";
            // As in GetPlanReport, the optional date and type conditions are appended to this
            // join's ON clause.
            sql += string.Format("{0} {1} e ON e.UserID=a.ConsultantID AND e.PrecinctID=c.ID",joinType,planTableNm );//这里使用外连接来获取未做的计划列表
            if (!string.IsNullOrEmpty(query.beginDate))
            {
                sql += " AND PlanDate >= @beginDate";
                param.addParameter("@beginDate", SqlDbType.Date, 0, query.beginDate);
            }
            if (!string.IsNullOrEmpty(query.endDate))
            {
                sql += " AND PlanDate <= @endDate";
                param.addParameter("@endDate", SqlDbType.Date, 0, query.endDate);
            }

            if (query.type != PlanType.Day)//日更换的时候是必须的
            {
                sql += @" AND  PlanType = @planType";
            }
            sql += @"
WHERE
(
CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',', ',' + a.VerifyUserID + ',') > 0
OR 
CHARINDEX(',' + CAST(@currentUserid AS VARCHAR(10)) + ',', ',' + b.VerifyUserID + ',') > 0
OR a.ConsultantID=@currentUserid
)
";
            if (query.isAudit )
            {
                sql += " AND a.ConsultantID <> @currentUserid";//审核中心要排除自己本身
            }
            if (query.precinctID != 0)
            {
                sql += " AND a.PrecinctID= @precinctID";//按楼盘过滤
                param.addParameter("@precinctID", SqlDbType.BigInt, 0, query.precinctID);//按楼盘过滤
            }
            if (query.userid != 0)
            {
                sql += " AND a.ConsultantID = @userid";//按人员过滤
                param.addParameter("@userid", SqlDbType.BigInt, 0, query.userid);//按人员过滤
            }
            if (!string.IsNullOrEmpty(query.groupid))
            {
                sql += " AND a.SalesGroupID = @groupid";//按小组过滤
                param.addParameter("@groupid", SqlDbType.BigInt, 0, query.groupid);//按小组过滤
            }
            if (query.unDo)//有已做过滤
            {
                sql += " AND (Sta IS NULL ";
                if (!string.IsNullOrEmpty(query.sta))
                {
                    sql += " OR Sta IN(" + SafeStaList(query.sta) + ")";//如果Sta参数不为空，说明做查询的是除了未做的其他条件
                }
                sql += ")";
            }
            else
            {
                if (!string.IsNullOrEmpty(query.sta))
                {
                    sql += " AND Sta IN(" + SafeStaList(query.sta) + ")";//按流程状态过滤
                }
            }
            // Grouping by consultant and plan ID, plus PlanType for non-day plans, collapses rows
            // that the report would merge into a single entry.
            sql += " GROUP BY a.ConsultantID,e.id";
            if (!(query.type == PlanType.Day))
            {
                sql += " ,e.PlanType";
            }
            sql+=" )t";
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            // The outer COUNT(*) always returns one row, so reading the first cell is valid even
            // when nothing matches.
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// 只保留数字形式的流程状态
        /// </summary>
        private static string SafeStaList(string sta)
        {
            // Keeps only the entries that parse as integers and writes them back in canonical
            // form, so " 1, x,3" becomes "1,3" and only digits and commas reach the SQL text.
            List<string> list = new List<string>();
            foreach (string s in sta.Split(','))
            {
                int value;
                if (int.TryParse(s.Trim(), out value))
                {
                    list.Add(value.ToString());
                }
            }
            // When no entry parses, "NULL" is returned so the IN list stays valid SQL and matches
            // no row.
            return list.Count > 0 ? string.Join(",", list) : "NULL";
        }

        public DataTable GetPlanUsedReport()
        {
            // Lists each house the current user operates, with ResKind 1 and a product row whose
            // SalesStatus is 1, alongside the latest plan date from Sales_Plan_Day and from
            // Sales_Plan with PlanType 1 and 2. Each label column shows one of two fixed strings
            // depending on whether that date is NULL, and style 23 formats the date as yyyy-mm-dd.
            string sql = @"
SELECT	t.ResName,
		CASE WHEN dayLastDay is not NULL THEN '是' ELSE '否' END day,
		CONVERT(varchar(10), dayLastDay, 23) dayLastDay,
		CASE WHEN weekLastDay is not NULL THEN '是' ELSE '否' END week,
		CONVERT(varchar(10), weekLastDay, 23) weekLastDay,
		CASE WHEN monthLastDay is not NULL THEN '是' ELSE '否' END month,
		CONVERT(varchar(10), monthLastDay, 23) monthLastDay
FROM
	(
		SELECT a.ID,ResName,CityID,a.OrderStr, 
			   (SELECT MAX(PlanDate) FROM dbo.Sales_Plan_Day WHERE PrecinctID=a.ID) dayLastDay,
			   (SELECT MAX(PlanDate) FROM dbo.Sales_Plan WHERE PrecinctID=a.ID AND PlanType=1) weekLastDay,
			   (SELECT MAX(PlanDate) FROM dbo.Sales_Plan WHERE PrecinctID=a.ID AND PlanType=2) monthLastDay
		FROM dbo.CRM_HouseInfo a 
			LEFT JOIN Knowledge_ProjectProduct b on a.ID = b.ProjectHouseId
		WHERE
		ResKind=1 
		AND b.SalesStatus = 1 
		AND a.ID in (select HouseID from CRM_OperatorHouse where OperatorCode = @currentUserid)
) t
ORDER BY OrderStr";
            ParameterList param = new ParameterList();
            // The user filter goes through CRM_OperatorHouse.OperatorCode, not through sales group
            // verifier lists as in the other reports.
            param.addParameter("@currentUserid", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }
    }
}
