/*
 * Builds and runs read-only SQL queries over store-house bills (SH_StoreHouseBill): paged bill
 * lists with totals, single-bill headers, an overdue purchase check and a lookup of manager names.
 * The list queries share one shape. A SELECT DISTINCT joins each bill to its warehouse, users,
 * departments, subject and linked service. An optional department filter is built from the web
 * session's ManageDepartmentsID and UserID. The caller's strWhere text is appended as-is, and the
 * result can be wrapped in ROW_NUMBER ordered by InOutOpdate descending. Each method builds its
 * own SQL text and sends it to COSystemLib.DataSource, so calls share no state except the session
 * and the system parameters read on each call.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.BPMWorkFlow;
using System.Security.Cryptography;
using System.Web;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        #region 出库单查询
        /// <summary>
        /// 出库单查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryOutBillListPage(string strWhere,int startIndex,int endIndex)
        {
           // The parameter is read on every call with default "1", and only the exact string "1"
           // adds the two BPM subqueries; any other value gives constant empty columns.
           string IsOpenBPM = new COSystemLib.Ado.SystemParamValue().getParamValue("100801", "1");//是否开启BPM
           var sql = @"SELECT DISTINCT a.ID,a.BillNo,a.ApplyBillID,a.ManuBillNo,a.RepairOrderNo,a.InOutOpdate,a.UpdateDate,a.CheckDate,a.IsCheck,a.BusinessFlag,a.TaskID,
            c.StoreHouseName,sshb.BillNo AS ApplyBillNo,e.SubjectName as BusinessName,Q.ServicesID,P.BusinessID,a.TaskCheckStatus,
            case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,sd.AncestorName as DrawDepartmentName,
            f.UserName as InOutUserName,j.UserName as UpdateUserName,k.UserName as CheckUserName, ";
            if (IsOpenBPM == "1")
            {
                // Each subquery looks up the bill's TaskID in tables of the database named by
                // BPMDBSetting.DBName, using three-part names. It takes the first row by StepID:
                // State comes from the task and SelAction from its step. Because the step join is
                // a LEFT JOIN, a task with no steps yields a NULL SelAction. Bills whose TaskID is
                // NULL or 0 get ''.
                sql += @" CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) t.State from  " + BPMDBSetting.DBName + @"..BPMInstTasks t with (nolock) left join  " + BPMDBSetting.DBName + @"..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskState , " +
              @" CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) s.SelAction from  " + BPMDBSetting.DBName + @"..BPMInstTasks t with (nolock) left join  " + BPMDBSetting.DBName + @"..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskSelAction ";
            }
            else
            {
                // Keeps the same two column names so the result shape does not depend on the
                // setting; there is no trailing comma because FROM follows directly.
                sql += @" '' as TaskState,'' as TaskSelAction";
            }
           
            // No columns of l and m are selected, so their one-row-per-detail join serves
            // conditions in strWhere, and DISTINCT folds the repeated bill rows back together. A
            // bill linked to several services through P still yields one row per distinct
            // ServicesID/BusinessID.
            sql += @" FROM SH_StoreHouseBill a with (nolock) 
             LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID 
             LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode 
             LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID 
             LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID 
             LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID 
             LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID 
             LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID 
             LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID 
             LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID 
             LEFT JOIN Wygl_Charge_Business_RefDetail P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill' 
             LEFT JOIN SR_Services Q with (nolock) ON P.BusinessID=Q.ID 
             LEFT JOIN SH_StoreHouseBill sshb with (nolock) ON a.ApplyBillID=sshb.ID ";
            // The session value is expected to be a comma-separated list of department IDs; when
            // it is empty, no department restriction is applied at all.
            string depts = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
            if (!string.IsNullOrEmpty(depts))
            {
                // dbo.f_splitstr turns the list into rows of F1, and the LEFT JOIN matches them
                // against the warehouse's department. The WHERE below then keeps a bill when a
                // match was found (LEN(split.F1) > 0) or when the current user created it.
                // Example: depts "3,7" keeps bills of warehouses in departments 3 or 7, plus the
                // user's own bills.
                sql += @" LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('"+depts+@"',',')) split ON split.F1 = c.DepartmentID ";
                // Session["UserID"].ToString() throws a NullReferenceException if the session
                // holds no UserID.
                sql += @" WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ")"; 
            }
            else
            {
                // 1=1 gives both branches a WHERE clause, so strWhere can always be appended the
                // same way.
                sql += " Where 1=1 ";
            }

            // strWhere is appended as raw SQL, so it must start with a connector such as " AND ".
            // It must not contain ORDER BY, because this text later becomes a derived table, where
            // SQL Server rejects ORDER BY without TOP.
            if (strWhere != null) //查询条件
            {
                sql += strWhere;
            }
            // RowIndex starts at 1 and BETWEEN is inclusive at both ends. Example: startIndex 11
            // and endIndex 20 return the eleventh to twentieth newest bills, ten rows.
            var querySql = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
",
                 sql, //主查询
                 startIndex, //起始条数
                 endIndex //结束条数
                 );
            // Counts the rows of the same unpaged query, so the total matches the rows that paging
            // walks through.
            var queryCountSql = string.Format("SELECT COUNT(1) FROM ({0}) t ", sql);
            string str;
            // Paging applies only when both bounds are positive; if either is 0 or negative, the
            // whole list is returned in date order.
            if (startIndex > 0 && endIndex > 0)//需要进行分页的情况
            {
                str = querySql + queryCountSql;
            }
            else
            {
                // The row query and the count query are sent as one batch, giving two result sets:
                // the bill rows first, then a single count.
                str = sql + " Order By A.InOutOpdate DESC \r\n " + queryCountSql;
            }

            var ds = new DataSet();
            // No parameters are passed; every value is already inside the SQL text.
            COSystemLib.DataSource.QueryDataSet(str, null, ds);
            return ds;
        }
        #endregion

        #region 未入库提醒
        /// <summary>
        /// 采购单未入库提醒
        /// </summary>
        /// <param name="DepartmentID"></param>
        /// <returns></returns>
        public DataTable GetPurchaseNotReceived(string DepartmentID)
        {
            // An empty table is returned when the check is switched off, so callers always get a
            // non-null table.
            DataTable dt = new DataTable();
            // Threshold in days, read from parameter "30502020" with default "97"; a value of zero
            // or less disables the check.
            int day = COSystemLib.Base.PublicFuction.CStrToInt(new COSystemLib.Ado.SystemParamValue().getParamValue("30502020", "97"));
            if (day <= 0)
            {
                return dt;
            }
            // Returns a row containing 1 for each matching joined row rather than a count, so a
            // non-empty table means at least one hit. A hit is an approved purchase bill for the
            // department, not marked IsOrgBuyBill, with IsEndBusiness = 0 on its apply bill. Its
            // dispatcher record must be at least `day` days old, and it must have no checked stock
            // bill (ISNULL also passes bills with no stock bill). Example: day 3 matches
            // dispatcher rows created at least three days before now. The INNER JOIN drops
            // purchase bills with no dispatcher row.
            string str = @"SELECT 1 FROM 
                            SH_MaterialBuyBill a WITH(NOLOCK)
                            LEFT JOIN SH_MaterialBuyBillDetail b WITH(NOLOCK) ON a.ID = b.MaterialBuyBillID
                            LEFT JOIN SH_StoreHouseBill_BuyDetail c WITH(NOLOCK) ON c.MaterialBuyDetailID = b.ID
                            LEFT JOIN SH_StoreHouseBill d WITH(NOLOCK) ON d.ID = c.StoreHouseBillID
                            LEFT JOIN SH_MaterialApplyBuyBill e WITH(NOLOCK) ON e.ID = b.MaterialApplyBuyBillID
                            INNER JOIN SH_MaterialDispatcher md ON a.ID=md.MaterialBuyBillId 
                            WHERE a.ApproveResult = 1 AND e.DepartmentID = @DepartmentID 
                            AND ISNULL(a.IsOrgBuyBill,0) = 0 AND md.CreateDate<=DATEADD(DAY,-" + day + @",GETDATE()) AND ISNULL(d.IsCheck,0) !=1  AND e.IsEndBusiness = 0";
            ParameterList parameters = new ParameterList();
            // A null DepartmentID becomes an empty string, so it matches only rows whose
            // DepartmentID is ''.
            parameters.addParameter("@DepartmentID", SqlDbType.NVarChar, 0, DepartmentID ?? string.Empty);
            COSystemLib.DataSource.Query(str, parameters, dt);
            return dt;
        }

        #endregion
        #region 出入库单查询

        /// <summary>
        /// 出入库单查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryBillByPage(string strWhere, int Type, int startIndex, int endIndex)
        {
            // This is the same switch as in QueryOutBillListPage; here both branches end with a
            // comma because more columns follow.
            string IsOpenBPM = new COSystemLib.Ado.SystemParamValue().getParamValue("100801", "1");//是否开启BPM
            // SHManageUserName and SHManageAccount are constant empty columns.
            // GetSHManagerAccountName resolves a comma-separated manager ID list such as
            // SHManageUserID into names and accounts.
            var sql = @" SELECT DISTINCT a.*,c.SHManageUserID,'' SHManageUserName,'' as SHManageAccount,para.[ParamValueName] AS BillTypeName,mbb.BillNo as MaterialBuyBillNo,c.StoreHouseName, d.StoreHouseCode as InStoreHouseCode,d.StoreHouseName as InStoreHouseName,e.SubjectName as BusinessName,sd.AncestorName as DrawDepartmentName,share.AncestorName AS ShareDeptName,  f.UserName as InOutUserName,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,a.PurveyCompanyName CompanyName,g.Account as DrawUserAccount, j.UserName as UpdateUserName,k.UserName as CheckUserName,n.UserName as LossCheckUserName,sd2.DepartmentName RelateDepartmentName,  Q.ServicesID,P.BusinessID,  cos.AncestorName as CostDeparmetName, ";
            if (IsOpenBPM == "1")
            {
                sql += @" CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) t.State from  " + BPMDBSetting.DBName + @"..BPMInstTasks t with (nolock) left join  " + BPMDBSetting.DBName + @"..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskState , " +
             @" CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) s.SelAction from  " + BPMDBSetting.DBName + @"..BPMInstTasks t with (nolock) left join  " + BPMDBSetting.DBName + @"..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskSelAction , ";
            }
            else
            {
                sql += @" '' as TaskState,'' as TaskSelAction,";
            }
            
            // IsCheckDes maps IsCheck '1', '2' and '3' to three labels, and any other value,
            // including NULL, to a fourth label; ConfirmStatus has one label for '1' and another
            // for everything else. ConfirmUserName takes TOP 1 from the detail rows without ORDER
            // BY, so which detail row supplies it is not fixed. BillTypeName comes from
            // System_ParamValue rows with ParamTypeID 30350005.
            sql += @" CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes,  CASE WHEN a.IsConfirm='1' then '已确认' else '未确认' end ConfirmStatus,  (select top 1 ConfirmUserName from SH_StoreHouseBillDetail shbd with (nolock) where shbd.StoreHouseBillID=a.ID) as ConfirmUserName,sshb.BillNo AS ApplyBillNo  FROM SH_StoreHouseBill a with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b  with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID  LEFT JOIN System_Department share with (nolock) ON a.ShareDeptID=share.DepartmentID  LEFT JOIN System_Department sd2 with (nolock) ON a.RelateDepartmentID=sd2.DepartmentID  LEFT JOIN CRM_PurveyCompany h with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID  LEFT JOIN System_Users n with (nolock) ON a.LossCheckUserID=n.UserID  LEFT JOIN [Wygl_Charge_Business_RefDetail] P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill'  LEFT JOIN [SR_Services] Q with (nolock) ON P.BusinessID=Q.ID  LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID   LEFT JOIN [System_ParamValue] para with (nolock) ON a.BillType=para.ParamValue AND para.ParamTypeID=30350005  LEFT JOIN SH_MaterialBuyBill mbb with (nolock) ON a.MaterialBuyBillID=mbb.ID  LEFT JOIN System_Department sd3 with (nolock) ON c.DepartmentID=sd3.DepartmentID  LEFT JOIN SH_StoreHouseBill sshb with (nolock) ON a.ApplyBillID=sshb.ID ";

          // Only Type 0 applies the session department filter; any other Type lists bills of all
          // departments.
          if (Type == 0) //当前账号为专兼职物管
          {
              var depts = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
              if (!string.IsNullOrEmpty(depts))
              {
                  sql += @" LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + depts + @"',',')) split ON split.F1 = c.DepartmentID ";
                  sql += @" WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ")";
              }
              else
              {
                  sql += " Where 1=1 \n";
              }
          }
          else
          {
              sql += " Where 1=1 \n";
          }
            // Appended as raw SQL; the same rules apply as for strWhere in QueryOutBillListPage.
            if (strWhere != null) //查询条件
            {
                sql += strWhere;
            }
           
            // Unlike QueryOutBillListPage, this method always pages. Bounds of 0 and 0 therefore
            // return no bill rows, while the count still returns the full total.
            var querySql = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
",
                 sql, //主查询
                 startIndex, //起始条数
                 endIndex //结束条数
                 );
            var queryCountSql = string.Format("SELECT COUNT(1) FROM ({0}) t ", sql);
            // The page query is followed by the count query, so the DataSet receives page rows
            // first and the total second.
            var str = querySql + queryCountSql;
            var ds = new DataSet();
            COSystemLib.DataSource.QueryDataSet(str, null, ds);
            return ds;
        }

        #endregion

        #region 入库单详细查询

        /// <summary>
        /// 查询出入库单主表
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public DataTable QueryInBillMain(long BillID)
        {
            // Returns the bill row with its warehouse name, taxpayer type, in/out user, subject
            // and related and put-in departments. All joins are LEFT, so a missing reference
            // leaves a NULL name instead of dropping the bill, and an unknown BillID gives an
            // empty table.
            string sql = @"SELECT a.*,e.SubjectName as BusinessName,
                             sh.TaxpayerType,sh.StoreHouseName,su1.UserName AS InOutUserName,a.PurveyCompanyName AS CompanyName,
                             sd2.DepartmentName RelateDepartmentName,insd.DepartmentName as PutInHouseDepartmentName
                             FROM SH_StoreHouseBill a WITH(NOLOCK)
                             LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON a.StoreHouseID = sh.ID
                             LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.InOutUserID = su1.UserID
 						     LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode
                             LEFT JOIN System_Department sd2 with (nolock) ON a.RelateDepartmentID=sd2.DepartmentID
                             LEFT JOIN System_Department insd with (nolock) ON a.PutInHouseDepartmentID=insd.DepartmentID
                            WHERE A.ID=@BillID
                        ";
            ParameterList parameters = new ParameterList();
            // BillID is bound as a BigInt parameter, not concatenated into the text.
            parameters.addParameter("@BillID", SqlDbType.BigInt, 0, BillID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 查询出入库单主表
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public DataTable QueryOutBillMain(long BillID)
        {
            // DrawUserName here is only the joined user's name, without the DrawUName fallback the
            // list queries use. DrawDepartmentName uses DepartmentName, while ShareDeptName uses
            // AncestorName.
            string sql = @"SELECT a.*,sh.StoreHouseName,su1.UserName AS InOutUserName,su2.UserName AS DrawUserName,
                             sd1.DepartmentName AS DrawDepartmentName,sd2.DepartmentName AS CostDeparmetName,sd3.AncestorName AS ShareDeptName
                             FROM SH_StoreHouseBill a WITH(NOLOCK)
                             LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON a.StoreHouseID = sh.ID
                             LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.InOutUserID = su1.UserID
                             LEFT JOIN System_Users su2 WITH(NOLOCK) ON a.DrawUserID = su2.UserID
                             LEFT JOIN System_Department sd1 WITH(NOLOCK) ON a.DrawDepartmentID=sd1.DepartmentID
                             LEFT JOIN System_Department sd2 WITH(NOLOCK) ON a.CostDeparmetID=sd2.DepartmentID
                             LEFT JOIN System_Department sd3 WITH(NOLOCK) ON a.ShareDeptID=sd3.DepartmentID
                            WHERE A.ID=@BillID
                        ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillID", SqlDbType.BigInt, 0, BillID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, dt);
            return dt;
        }

        /// <summary>
        /// 查询出入库单主表
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public DataTable QueryMoveBillMain(long BillID)
        {
            // Resolves both the source warehouse (StoreHouseID) and the target warehouse
            // (InStoreHouseID) of a move bill, plus the in/out user's name.
            string sql = @"SELECT a.*,sh.StoreHouseName,insh.StoreHouseName AS InStoreHouseName,su1.UserName AS InOutUserName
                             FROM SH_StoreHouseBill a WITH(NOLOCK)
                             LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON a.StoreHouseID = sh.ID
                             LEFT JOIN SH_StoreHouse insh WITH(NOLOCK) ON a.InStoreHouseID = insh.ID
                             LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.InOutUserID = su1.UserID
                            WHERE A.ID=@BillID
                        ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BillID", SqlDbType.BigInt, 0, BillID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, dt);
            return dt;
        }

        #endregion

        #region 物资管理查询本人入出库登记单
        /// <summary>
        /// 物资管理查询本人入出库登记单
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable QueryByPage(string strWhere, int Type, int start, int end, ParameterList pl = null)
        {
            // Builds the same joined list as QueryBillByPage with an explicit column list and
            // without the BPM columns. The optional pl is passed to the query, so strWhere may
            // refer to parameters held in pl.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (Order By T.InOutOpdate DESC) AS RowIndex, T.* ");
            strSql.Append(" FROM ( ");
            strSql.Append(" SELECT DISTINCT a.ID,a.BillNo,a.BuyBillID,a.StoreHouseID,a.InStoreHouseID,a.InOutOpdate,a.BusinessFlag,a.InOutUserID,a.DrawUserID,a.PurveyID, ");
            strSql.Append(" a.IsRed,a.RefID,a.CreateUserID,a.CreateDate,a.UpdateUserID,a.UpdateDate,a.IsCheck,a.CheckUserID,a.CheckDate,a.Remark,a.InvoiceNo,a.LossCheckUserID,a.IsEstimated, ");
            strSql.Append(" a.MaterialUsage,a.ManuBillNo,a.DrawDepartmentID,a.FromBillId,a.PurveyCompanyName,a.ArrivalBillID,a.FileID,a.DrawUName,a.TaskID,a.ShareDeptID,a.CostDeparmetID,a.TaskCheckStatus, ");
            strSql.Append(" a.BillSource,a.BalanceDate,a.InvoiceDate,a.RepairOrderNo,a.MaterialBuyBillID,a.ApplyBillID,a.ProcInstUrl,a.ProcInstID ");
            // The BillType column in this result holds the joined ParamValueName text, not the
            // bill's own BillType code, which is not in the column list.
            strSql.Append(" ,c.SHManageUserID,'' SHManageUserName,'' as SHManageAccount,para.[ParamValueName] AS BillType,b.BillNo as BuyBillNo,mbb.BillNo as MaterialBuyBillNo,c.StoreHouseName, ");
            strSql.Append(" d.StoreHouseCode as InStoreHouseCode,d.StoreHouseName as InStoreHouseName,e.SubjectName as BusinessName,sd.AncestorName as DrawDepartmentName,share.AncestorName AS ShareDeptName, ");
            strSql.Append(" f.UserName as InOutUserName,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,a.PurveyCompanyName CompanyName,g.Account as DrawUserAccount, ");
            strSql.Append(" j.UserName as UpdateUserName,k.UserName as CheckUserName,n.UserName as LossCheckUserName,  Q.ServicesID,P.BusinessID,  cos.AncestorName as CostDeparmetName, ");
            strSql.Append(" CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes,sshb.BillNo AS ApplyBillNo ");
            strSql.Append(" FROM SH_StoreHouseBill a with (nolock) ");
            strSql.Append(" LEFT JOIN SH_MaterialApplyBuyBill b  with (nolock) ON a.BuyBillID=b.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouse d with (nolock) ON a.InStoreHouseID=d.ID ");
            strSql.Append(" LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode ");
            strSql.Append(" LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID ");
            strSql.Append(" LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID ");
            strSql.Append(" LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID ");
            strSql.Append(" LEFT JOIN System_Department share with (nolock) ON a.ShareDeptID=share.DepartmentID ");
            strSql.Append(" LEFT JOIN CRM_PurveyCompany h with (nolock) ON a.PurveyID=h.ID ");
            strSql.Append(" LEFT JOIN System_Users i with (nolock) ON a.CreateUserID=i.UserID ");
            strSql.Append(" LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID ");
            strSql.Append(" LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID ");
            strSql.Append(" LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID ");
            strSql.Append(" LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID ");
            strSql.Append(" LEFT JOIN System_Users n with (nolock) ON a.LossCheckUserID=n.UserID ");
            strSql.Append(" LEFT JOIN [Wygl_Charge_Business_RefDetail] P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill' ");
            strSql.Append(" LEFT JOIN [SR_Services] Q with (nolock) ON P.BusinessID=Q.ID ");
            strSql.Append(" LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID  ");
            strSql.Append(" LEFT JOIN [System_ParamValue] para ON (a.BillType=para.ParamValue AND para.ParamTypeID=30350005)");
            strSql.Append(" LEFT JOIN SH_MaterialBuyBill mbb with (nolock) ON a.MaterialBuyBillID=mbb.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouseBill sshb with (nolock) ON a.ApplyBillID=sshb.ID ");

            // Only Type 0 applies the session department filter; any other Type lists bills of all
            // departments.
            if (Type == 0) //当前账号为专兼职物管
            {
                var depts = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
                if (!string.IsNullOrEmpty(depts))
                {
                    strSql.Append(@" LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + depts + @"',',')) split ON split.F1 = c.DepartmentID ");
                    strSql.Append(@" WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ")");
                }
                else
                {
                    strSql.Append(" Where 1=1 ");
                }
            }
            else
            {
                strSql.Append(" Where 1=1 ");
            }
            // strWhere is raw SQL that continues the WHERE clause and may use parameter names
            // supplied in pl.
            if (strWhere != null)
            {
                strSql.Append(strWhere);
            }
            // This closes the inner and row-numbered derived tables. The outer SELECT has no ORDER
            // BY; RowIndex carries the InOutOpdate DESC order.
            strSql.Append(" )T)TT ");
            // The row range is added only when both bounds are positive. Example: start 1 and end
            // 15 give the first fifteen rows; if either bound is 0, all rows are returned.
            if (start > 0 && end > 0)
            {
                strSql.Append(" WHERE RowIndex BETWEEN " + start + " AND " + end + " ");
            }

            DataTable dt = new DataTable();
            // pl is null when the caller gives no parameters, and the SQL then must not reference
            // any.
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }
        #endregion

        #region 物资管理查询本人入出库登记单的条数
        /// <summary>
        /// 物资管理查询本人入出库登记单的条数
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public int QueryCount(string strWhere, int Type, ParameterList pl = null)
        {
            // Counts the rows of a DISTINCT query built with the same joins, department filter and
            // strWhere handling as QueryByPage. Pass the same strWhere, Type and pl as to
            // QueryByPage.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT count(1) FROM ( ");
            strSql.Append(" SELECT DISTINCT a.ID,a.BillNo,a.BuyBillID,a.StoreHouseID,a.InStoreHouseID,a.InOutOpdate,a.BusinessFlag,a.InOutUserID,a.DrawUserID,a.PurveyID, ");
            strSql.Append(" a.IsRed,a.RefID,a.CreateUserID,a.CreateDate,a.UpdateUserID,a.UpdateDate,a.IsCheck,a.CheckUserID,a.CheckDate,a.Remark,a.InvoiceNo,a.LossCheckUserID,a.IsEstimated, ");
            strSql.Append(" a.MaterialUsage,a.ManuBillNo,a.DrawDepartmentID,a.FromBillId,a.PurveyCompanyName,a.ArrivalBillID,a.FileID,a.DrawUName,a.TaskID,a.ShareDeptID,a.CostDeparmetID,a.TaskCheckStatus, ");
            strSql.Append(" a.BillSource,a.BalanceDate,a.InvoiceDate,a.RepairOrderNo,a.MaterialBuyBillID ");
            strSql.Append(" ,c.SHManageUserID,'' SHManageUserName,'' as SHManageAccount,para.[ParamValueName] AS BillType,b.BillNo as BuyBillNo,mbb.BillNo as MaterialBuyBillNo,c.StoreHouseName, ");
            strSql.Append(" d.StoreHouseCode as InStoreHouseCode,d.StoreHouseName as InStoreHouseName,e.SubjectName as BusinessName,sd.AncestorName as DrawDepartmentName,share.AncestorName AS ShareDeptName, ");
            strSql.Append(" f.UserName as InOutUserName,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,a.PurveyCompanyName CompanyName,g.Account as DrawUserAccount, ");
            strSql.Append(" j.UserName as UpdateUserName,k.UserName as CheckUserName,n.UserName as LossCheckUserName,  Q.ServicesID,P.BusinessID,  cos.AncestorName as CostDeparmetName, ");
            strSql.Append(" CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes ");
            strSql.Append(" FROM SH_StoreHouseBill a with (nolock) ");
            strSql.Append(" LEFT JOIN SH_MaterialApplyBuyBill b  with (nolock) ON a.BuyBillID=b.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouse d with (nolock) ON a.InStoreHouseID=d.ID ");
            strSql.Append(" LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode ");
            strSql.Append(" LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID ");
            strSql.Append(" LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID ");
            strSql.Append(" LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID ");
            strSql.Append(" LEFT JOIN System_Department share with (nolock) ON a.ShareDeptID=share.DepartmentID ");
            strSql.Append(" LEFT JOIN CRM_PurveyCompany h with (nolock) ON a.PurveyID=h.ID ");
            strSql.Append(" LEFT JOIN System_Users i with (nolock) ON a.CreateUserID=i.UserID ");
            strSql.Append(" LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID ");
            strSql.Append(" LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID ");
            strSql.Append(" LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID ");
            strSql.Append(" LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID ");
            strSql.Append(" LEFT JOIN System_Users n with (nolock) ON a.LossCheckUserID=n.UserID ");
            strSql.Append(" LEFT JOIN [Wygl_Charge_Business_RefDetail] P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill' ");
            strSql.Append(" LEFT JOIN [SR_Services] Q with (nolock) ON P.BusinessID=Q.ID ");
            strSql.Append(" LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID  ");
            strSql.Append(" LEFT JOIN [System_ParamValue] para ON (a.BillType=para.ParamValue AND para.ParamTypeID=30350005)");
            strSql.Append(" LEFT JOIN SH_MaterialBuyBill mbb with (nolock) ON a.MaterialBuyBillID=mbb.ID ");
            strSql.Append(" LEFT JOIN SH_StoreHouseBill sshb with (nolock) ON a.ApplyBillID=sshb.ID ");
            if (Type == 0) //当前账号为专兼职物管
            {
                var depts = PublicFuction.CNullToStr(HttpContext.Current.Session["ManageDepartmentsID"]);
                if (!string.IsNullOrEmpty(depts))
                {
                    strSql.Append(@" LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + depts + @"',',')) split ON split.F1 = c.DepartmentID ");
                    strSql.Append(@" WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + HttpContext.Current.Session["UserID"].ToString() + ")");
                }
                else
                {
                    strSql.Append(" Where 1=1 ");
                }
            }
            else
            {
                strSql.Append(" Where 1=1 ");
            }
            if (strWhere != null)
            {
                strSql.Append(strWhere);
            }
            // The derived table needs the alias T, which SQL Server requires for a subquery in
            // FROM.
            strSql.Append(" )T  ");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            
            // Returns the parsed count, or -1 when no row came back; an empty match still gives a
            // row with 0.
            if (dt != null && dt.Rows.Count > 0)
                return int.Parse(dt.Rows[0][0].ToString());
            else
                return -1;
        }

        #endregion

        /// <summary>
        /// 给出仓库管理员ID根据仓库Load管理员信息
        /// </summary>
        /// <param name="shmanagerid"></param>
        /// <returns></returns>
        public DataTable GetSHManagerAccountName(string shmanagerid)
        {
            // f_splitstr splits the ID list, and FOR XML PATH('') concatenates ',' + name for each
            // matching user; STUFF then removes the leading comma. Example: "5,9" gives
            // "NameA,NameB" in UserName and the accounts in Account. Each value is converted to
            // varchar(20), so longer names or accounts are truncated to 20 characters. No ORDER BY
            // is used, so the order of names is not fixed, and the two lists are built by separate
            // subqueries. The query always returns one row; when no user matches, both columns are
            // NULL.
            string sql = "select STUFF((select ',' + CONVERT(varchar(20),UserName) from System_Users where UserID in (SELECT F1 FROM dbo.f_splitstr(@ManagerIDs,',')) for xml path('')),1,1,'') as Username  ,STUFF((select ',' + CONVERT(varchar(20),Account) from System_Users where UserID in (SELECT F1 FROM dbo.f_splitstr(@ManagerIDs,',')) for xml path('')),1,1,'') as Account ";
            ParameterList parameters = new ParameterList();
            // A null ID list is bound as an empty string, which gives the NULL result described
            // above.
            parameters.addParameter("@ManagerIDs", SqlDbType.NVarChar, 0, shmanagerid ?? string.Empty);
            var dt = new DataTable();
            COSystemLib.DataSource.Query(sql, parameters, dt);
            return dt;
        }

    }
}
