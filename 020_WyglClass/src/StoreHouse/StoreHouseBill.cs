/*
 * Builds and runs read-only SQL list queries over stock in/out bills in SH_StoreHouseBill, joined
 * to warehouses, users, departments, business subjects and, when enabled, BPM workflow tasks. Each
 * list method assembles a base SELECT and limits rows to the departments in the session's
 * ManageDepartmentsID, or to bills the session user created. It then appends the caller's strWhere
 * fragment verbatim and wraps the result either as a ROW_NUMBER page or as a full list ordered by
 * InOutOpdate. A COUNT query follows in the same batch, so the returned DataSet holds rows in
 * table 0 and the total count in table 1.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using WyglClass;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 出入库单据
    /// </summary>
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public StoreHouseBill() :
            base("SH_StoreHouseBill")
        {
        }
        /// <summary>
        /// Reads the user's permission row and returns its ManageDepartmentsID only when exactly
        /// one row matches. With zero or several rows it returns the text of an empty SQL string
        /// literal (two single quotes). UserID is placed in the SQL unquoted, so it must be numeric
        /// text.
        /// </summary>
        private string QueryUserManageDepartmentsID(string UserID)
        {
            string strSql = "SELECT * FROM System_UserPermission   with (nolock) WHERE UserID=" + UserID;
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);


            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0]["ManageDepartmentsID"].ToString();
            }
            else return "''";
        }
        /// <summary>
        /// Full unpaged list with Type 0, so the session department filter applies.
        /// </summary>
        public DataTable Query(string strWhere)
        {
            return Query(strWhere, 0);
        }
        /// <summary>
        /// Passes 0 and 0 as indexes, which selects the unpaged branch, and returns only the rows
        /// table; the COUNT table in ds.Tables[1] is dropped.
        /// </summary>
        public DataTable Query(string strWhere, int Type)
        {
            DataSet ds = Query(strWhere, Type, 0, 0);
            return ds.Tables[0];
        }
        /// <summary>
        /// Main bill list. Type 0 applies the session department filter; any other Type skips it.
        /// Paging is used only when both indexes are above zero, and RowIndex is 1-based and
        /// inclusive: startIndex 21 and endIndex 40 return the second page of 20.
        /// </summary>
        public DataSet Query(string strWhere, int Type, int startIndex, int endIndex)
        {
            // Reads system parameter 100801/1 with default "1"; the value "1" adds the workflow
            // state columns below.
            string CheckMode = new COSystemLib.Ado.SystemParamValue().getParamValue("100801", "1");
            // DISTINCT is needed because the later joins to SH_StoreHouseBillDetail (l) and
            // SH_Material (m) repeat a bill once per detail line, yet no l or m column is
            // selected; those aliases are there so strWhere can filter on them. SHManageUserName
            // and SHManageAccount are always empty placeholders. ReviewerName splits ReviewerIDs
            // on commas, looks up each user's name, joins the names with FOR XML PATH, and STUFF
            // removes the leading comma: IDs "5,9" give "name5,name9".
            string strSql1 = @" SELECT DISTINCT a.*,c.SHManageUserID,'' SHManageUserName,'' as SHManageAccount,para.[ParamValueName] AS BillTypeName,b.BillNo as ApplyBuyBillNo,mbb.BillNo as MaterialBuyBillNo,c.StoreHouseName, d.StoreHouseCode as InStoreHouseCode,d.StoreHouseName as InStoreHouseName,e.SubjectName as BusinessName,sd.AncestorName as DrawDepartmentName,share.AncestorName AS ShareDeptName,  f.UserName as InOutUserName,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,a.PurveyCompanyName CompanyName,g.Account as DrawUserAccount, j.UserName as UpdateUserName,k.UserName as CheckUserName,n.UserName as LossCheckUserName,sd2.DepartmentName RelateDepartmentName,  Q.ServicesID,P.BusinessID, Qwb.PlanID WbPlanID,Insd.DepartmentName as PutInHouseDepartmentName, cos.AncestorName as CostDeparmetName,sd3.DepartmentName as SimpDeparmetName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes,  CASE WHEN a.IsConfirm='1' then '已确认' else '未确认' end ConfirmStatus,  case when (LEN(RTRIM(ltrim(a.ReviewerIDs)))>0) then  STUFF((SELECT ','+ CAST(UserName AS VARCHAR(50)) FROM (select UserName from System_Users with (nolock) where UserID in(SELECT * FROM dbo.f_splitstr(a.ReviewerIDs,',')) ) a FOR XML PATH('')),1,1,'')   else '' end  as ReviewerName,shb.Balance, ";
            if (CheckMode == "1")
            {
                // For bills with TaskID > 0, reads the first step's State and SelAction from the
                // BPM database named by BPMDBSetting.DBName, taking the lowest StepID. The SQL
                // also rechecks the same parameter row inside the query, so a bill gets '' when
                // that row is not '1' at run time.
                strSql1 += " CASE WHEN ISNULL(a.TaskID,0)>0 and (select ParamValue from System_ParamValue where ParamTypeID=100801 and ParamValueID=1)='1' then (select top(1) t.State from  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks t left join  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstProcSteps s  on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskState ,  CASE WHEN ISNULL(a.TaskID,0)>0 and (select ParamValue from System_ParamValue where ParamTypeID=100801 and ParamValueID=1)='1' then (select top(1) s.SelAction from  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks t left join  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstProcSteps s  on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskSelAction , ";
            }
            else
            {
                // Empty columns keep the result shape the same in both modes, so callers can
                // always read TaskState and TaskSelAction.
                strSql1 += " '' as TaskState,'' as TaskSelAction,";
            }
            // Besides the lookups, cf takes the largest non-null ConfirmUserName per bill and shb
            // sums detail Balance per bill. para maps BillType under parameter type 30350005.
            // para2 treats a null MaterialApplyClassify as 1. The trailing newline lets the WHERE
            // clause start on its own line.
            strSql1 += @" cf.ConfirmUserName, para2.ParamValueName as  MaterialApplyClassifyName  FROM SH_StoreHouseBill a with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b  with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID  LEFT JOIN System_Department share with (nolock) ON a.ShareDeptID=share.DepartmentID  LEFT JOIN System_Department sd2 with (nolock) ON a.RelateDepartmentID=sd2.DepartmentID  LEFT JOIN System_Department Insd with (nolock) ON a.PutInHouseDepartmentID=Insd.DepartmentID  LEFT JOIN CRM_PurveyCompany h with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID  LEFT JOIN System_Users n with (nolock) ON a.LossCheckUserID=n.UserID  LEFT JOIN [Wygl_Charge_Business_RefDetail] P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill'  LEFT JOIN [SR_Services] Q with (nolock) ON P.BusinessID=Q.ID  LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID   LEFT JOIN [System_ParamValue] para ON (a.BillType=para.ParamValue AND para.ParamTypeID=30350005) LEFT JOIN SH_MaterialBuyBill mbb with (nolock) ON a.MaterialBuyBillID=mbb.ID  LEFT JOIN System_Department sd3 with (nolock) ON c.DepartmentID=sd3.DepartmentID  LEFT JOIN System_ParamValue para2 ON ISNULL(a.MaterialApplyClassify,1)=para2.ParamValue AND para2.ParamTypeID=30502023001 LEFT JOIN [Wygl_Charge_Business_RefDetail] Pwb  with (nolock) ON A.ID=Pwb.ReferID AND Pwb.BusinessTableName='Wygl_Equip_Maintenance' AND Pwb.ReferTableName='SH_StoreHouseBill'  LEFT JOIN (SELECT StoreHouseBillID,MAX(ConfirmUserName) AS ConfirmUserName FROM SH_StoreHouseBillDetail WITH(NOLOCK) WHERE ConfirmUserName IS NOT null GROUP BY StoreHouseBillID)  cf ON a.ID=cf.StoreHouseBillID  LEFT JOIN (SELECT StoreHouseBillID,SUM(Balance) Balance FROM SH_StoreHouseBillDetail GROUP BY StoreHouseBillID) shb ON shb.StoreHouseBillID=a.ID  LEFT JOIN [Wygl_Equip_Maintenance] Qwb with (nolock) ON Pwb.BusinessID=Qwb.PlanID \n";
            if (Type == 0)
            {
                // The department list comes from session state, not from
                // QueryUserManageDepartmentsID, so it must be stored in the session before this
                // runs.
                string ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
                if (!string.IsNullOrEmpty(ManageDepartmentsID))
                {
                    // f_splitstr turns the comma list into rows of F1. Single quotes are doubled
                    // so the list stays inside its SQL literal. The join is LEFT so bills outside
                    // the list keep a row with F1 null, and the WHERE below can still admit them
                    // through the creator test.
                    strSql1 = strSql1 + " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')) split ON split.F1 = c.DepartmentID ";
                    // A bill is kept when its warehouse's department is in the list or the session
                    // user created it. Session["UserID"] must be set, because ToString on a
                    // missing value throws NullReferenceException.
                    strSql1 = strSql1 + " WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ")";
                }
                else { strSql1 = strSql1 + " Where 1=1 \n"; }
            }
            else { strSql1 = strSql1 + " Where 1=1 \n"; }

            // strWhere goes after a WHERE that already has a condition, so it must start with AND
            // or OR; null adds nothing.
            if (strWhere != null) strSql1 = strSql1 + strWhere;

            // Numbering is applied to the whole filtered, de-duplicated query, newest InOutOpdate
            // first, before the page range is cut.
            string strSql2 = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
", strSql1, startIndex, endIndex);
            // Counts every row the filter matches, ignoring the page range, so callers can work
            // out the page count.
            string strSql3 = string.Format("SELECT COUNT(1) FROM ({0}) t ", strSql1);
            string strSqlAll;
            // Both bounds must be positive to page; for example, 1 and 0 fall through to the full
            // list.
            if (startIndex > 0 && endIndex > 0)
            {
                strSqlAll = strSql2 + strSql3;
            }
            else
            {
                // The unpaged form returns every matching row in date order, followed by the same
                // COUNT statement in one batch.
                strSqlAll = strSql1 + @" Order By A.InOutOpdate DESC 
 " + strSql3;
            }
            DataSet ds2 = new DataSet();
            // Each statement's result becomes its own table: rows first, count second.
            DataSource.QueryDataSet(strSqlAll, null, ds2);
            return ds2;
        }



        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryApplyBillList(string strWhere, int startIndex, int endIndex, ParameterList pl = null)
        {
            // A narrower column set for draw/apply bills, using the same DISTINCT, reviewer-name
            // and classification lookups as Query. The department filter here always applies;
            // there is no Type switch.
            string strSql1 = @" SELECT DISTINCT a.ID,a.BillNo,a.InOutOpdate,a.DrawDepartmentID,a.CostDeparmetID,a.TaskCheckStatus,a.IsCheck,a.CheckDate,a.UpdateDate,a.TaskID,a.FromBillId,a.ManuBillNo,a.MaterialApplyClassify,
                c.StoreHouseName,sd.AncestorName as DrawDepartmentName,cos.AncestorName as CostDeparmetName,
                g.Account as DrawUserAccount,case when g.UserName is null then a.DrawUName else g.UserName end as DrawUserName,k.UserName as CheckUserName,
                Q.ServicesID,P.BusinessID,Qwb.PlanID AS WbPlanID,
                case when (LEN(RTRIM(ltrim(a.ReviewerIDs)))>0) then  STUFF((SELECT ','+ CAST(UserName AS VARCHAR(50)) FROM (select UserName from System_Users with (nolock) where UserID in(SELECT * FROM dbo.f_splitstr(a.ReviewerIDs,',')) ) a FOR XML PATH('')),1,1,'')   else '' end  as ReviewerName,
                pa.ParamValueName as  MaterialApplyClassifyName 
                FROM SH_StoreHouseBill a with (nolock) 
                LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID 
                LEFT JOIN System_Users g with (nolock) ON a.DrawUserID=g.UserID 
                LEFT JOIN System_Department sd with (nolock) ON a.DrawDepartmentID=sd.DepartmentID 
                LEFT JOIN System_Department sd2 with (nolock) ON a.RelateDepartmentID=sd2.DepartmentID 
                LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID 
                LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID 
                LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID 
                LEFT JOIN Wygl_Charge_Business_RefDetail P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill' 
                LEFT JOIN SR_Services Q with (nolock) ON P.BusinessID=Q.ID 
                LEFT JOIN System_Department cos with (nolock) ON a.CostDeparmetID=cos.DepartmentID
                LEFT JOIN System_ParamValue pa ON ISNULL(a.MaterialApplyClassify,1)=pa.ParamValue AND pa.ParamTypeID=30502023001
                LEFT JOIN Wygl_Charge_Business_RefDetail Pwb  with (nolock) ON A.ID=Pwb.ReferID AND Pwb.BusinessTableName='Wygl_Equip_Maintenance' AND Pwb.ReferTableName='SH_StoreHouseBill'
                LEFT JOIN Wygl_Equip_Maintenance Qwb with (nolock) ON Pwb.BusinessID=Qwb.PlanID ";

            // Same session-based department restriction as in Query, with the same need for
            // Session["UserID"] when the list is non-empty.
            string ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                strSql1 = strSql1 + " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')) split ON split.F1 = c.DepartmentID ";
                strSql1 = strSql1 + " WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ")";
            }
            else { strSql1 = strSql1 + " Where 1=1 \n"; }

            // Like Query, strWhere must begin with AND or OR; it may refer to the named parameters
            // passed in pl.
            if (strWhere != null) strSql1 = strSql1 + strWhere;
            // 1-based inclusive page by InOutOpdate descending, numbered after the filter.
            string strSql2 = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
", strSql1, startIndex, endIndex);
            string strSql3 = string.Format("SELECT COUNT(1) FROM ({0}) t ", strSql1);
            string strSqlAll;
            // Paging only when both bounds are above zero; otherwise the whole ordered list is
            // returned.
            if (startIndex > 0 && endIndex > 0)
            {
                strSqlAll = strSql2 + strSql3;
            }
            else
            {
                strSqlAll = strSql1 + @" Order By A.InOutOpdate DESC 
 " + strSql3;
            }
            DataSet ds = new DataSet();
            // Unlike the other list methods, forwards pl so strWhere can use parameters instead of
            // literal values.
            DataSource.QueryDataSet(strSqlAll, pl, ds);
            return ds;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryBuyInBillList(string strWhere, int startIndex, int endIndex)
        {
            // Columns for purchase-in bills, including the supplier name, invoice number, examiner
            // and linked purchase bill number. SimpDeparmetName is the department that owns the
            // warehouse (c.DepartmentID), not the drawing department.
            string strSql1 = @" SELECT DISTINCT a.ID,a.BillNo,a.ManuBillNo,a.InOutOpdate,a.InvoiceNo,a.UpdateDate,a.IsCheck,a.SettlementTaskID,a.PurveyCompanyName AS CompanyName,
                c.StoreHouseName,mbb.BillNo as MaterialBuyBillNo,e.SubjectName as BusinessName,sd.DepartmentName as SimpDeparmetName,a.ExamineUserID,a.ExamineUserName,
                j.UserName as UpdateUserName,f.UserName as InOutUserName
                FROM SH_StoreHouseBill a with (nolock) 
                LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID 
                LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode 
                LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID 
                LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID 
                LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID 
                LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID 
                LEFT JOIN SH_MaterialBuyBill mbb with (nolock) ON a.MaterialBuyBillID=mbb.ID
                LEFT JOIN System_Department sd with (nolock) ON c.DepartmentID=sd.DepartmentID
                ";

            // Same department restriction as the other lists; the warehouse's DepartmentID is
            // matched against the session list.
            string ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                strSql1 = strSql1 + " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')) split ON split.F1 = c.DepartmentID ";
                strSql1 = strSql1 + " WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ")";
            }
            else { strSql1 = strSql1 + " Where 1=1 \n"; }

            // Appended after the WHERE, so the fragment must start with a connector.
            if (strWhere != null) strSql1 = strSql1 + strWhere;

            // Same paging wrapper: rows are numbered newest first, then cut to the inclusive
            // range.
            string strSql2 = string.Format(@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt WHERE tt.RowIndex BETWEEN {1} and {2} 
", strSql1, startIndex, endIndex);
            string strSql3 = string.Format("SELECT COUNT(1) FROM ({0}) t ", strSql1);
            string strSqlAll;
            // A page needs both bounds positive; otherwise the full list is returned with the
            // count.
            if (startIndex > 0 && endIndex > 0)
            {
                strSqlAll = strSql2 + strSql3;
            }
            else
            {
                strSqlAll = strSql1 + @" Order By A.InOutOpdate DESC 
 " + strSql3;
            }
            DataSet ds = new DataSet();
            // Returns two tables: rows, then the total count.
            DataSource.QueryDataSet(strSqlAll, null, ds);
            return ds;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataSet QueryInBillList(string strWhere, int startIndex, int endIndex)
        {
            // Same workflow switch as Query, read from parameter 100801/1.
            string CheckMode = new COSystemLib.Ado.SystemParamValue().getParamValue("100801", "1");

            // IsSettlement is turned into a text label: 1 and 2 get their own labels, and any
            // other value, including null, gets the third. A null IsPay is reported as '0'.
            string strSql1 = @" SELECT DISTINCT a.ID,a.BillNo,a.ManuBillNo,a.InOutOpdate,case when a.IsSettlement=1 then '部分决算' when a.IsSettlement=2 then '全部决算' else '未决算' end IsSettlement,a.PurveyCompanyName CompanyName,a.InvoiceNo,a.UpdateDate,a.IsCheck,a.CheckDate,a.BusinessFlag,a.TaskID,a.ExamineUserID,a.ExamineUserName,ISNULL(a.IsPay,'0') as IsPay,
                 c.StoreHouseName,e.SubjectName as BusinessName,Q.ServicesID,P.BusinessID,
                 j.UserName as UpdateUserName,f.UserName as InOutUserName,k.UserName as CheckUserName, ";
            if (CheckMode == "1")
            {
                // Unlike Query, the SQL does not recheck the parameter; every bill with TaskID > 0
                // gets its first BPM step's State and SelAction, read with nolock.
                strSql1 += " CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) t.State from  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks t with (nolock) left join  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskState ,  CASE WHEN ISNULL(a.TaskID,0)>0 then (select top(1) s.SelAction from  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstTasks t with (nolock) left join  " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + "..BPMInstProcSteps s  with (nolock) on s.TaskID=t.TaskID where t.TaskID=a.TaskID order by StepID)   else ''  end as TaskSelAction  ";
            }
            else
            {
                // No trailing comma here, because the FROM clause comes next.
                strSql1 += " '' as TaskState,'' as TaskSelAction";
            }
            strSql1 += @" FROM SH_StoreHouseBill a with (nolock) 
                 LEFT JOIN SH_StoreHouse c with (nolock) ON a.StoreHouseID=c.ID 
                 LEFT JOIN Wygl_Charge_SysSubject e with (nolock) ON a.BusinessFlag=e.SubjectCode 
                 LEFT JOIN System_Users f with (nolock) ON a.InOutUserID=f.UserID 
                 LEFT JOIN System_Users j with (nolock) ON a.UpdateUserID=j.UserID 
                 LEFT JOIN System_Users k with (nolock) ON a.CheckUserID=k.UserID 
                 LEFT JOIN SH_StoreHouseBillDetail l with (nolock) ON a.ID=l.StoreHouseBillID 
                 LEFT JOIN SH_Material m with (nolock) ON l.MaterialID=m.ID 
                 LEFT JOIN Wygl_Charge_Business_RefDetail P  with (nolock) ON A.ID=P.ReferID AND P.BusinessTableName='SR_Services' AND P.ReferTableName='SH_StoreHouseBill' 
                 LEFT JOIN SR_Services Q with (nolock) ON P.BusinessID=Q.ID ";

            string ManageDepartmentsID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["ManageDepartmentsID"]);
            if (!string.IsNullOrEmpty(ManageDepartmentsID))
            {
                strSql1 = strSql1 + " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + ManageDepartmentsID.Replace("'", "''") + "',',')) split ON split.F1 = c.DepartmentID ";
                strSql1 = strSql1 + " WHERE (LEN(split.F1) > 0  OR a.CreateUserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + ")";
            }
            else { strSql1 = strSql1 + " Where 1=1 \n"; }
            string strIndentityContent;
            // strWhere carries an out-status filter between two '@' marks, in the form
            // "...@label∝codes@". WhereArray[1] is the text between the first two '@'. A non-null
            // strWhere must contain '@', or WhereArray[1] throws IndexOutOfRangeException.
            if (strWhere != null)
            {
                //获取是否出库的标记值
                string[] WhereArray = strWhere.Split('@');
                // Removes the whole @...@ segment so only plain SQL is appended. For example, "
                // AND a.IsCheck='1'@x∝0,1@" leaves " AND a.IsCheck='1'" and the codes "0,1".
                strWhere = strWhere.Replace("@" + WhereArray[1] + "@", "");
                strSql1 = strSql1 + strWhere;

                // A non-empty segment must contain '∝'; the text after it becomes the IN list of
                // status codes.
                if (!string.IsNullOrEmpty(WhereArray[1]))
                {
                    string[] strsArray = WhereArray[1].Split('∝');
                    strIndentityContent = strsArray[1];
                }
                else { strIndentityContent = ""; }
            }
            else
            {
                strIndentityContent = "";
            }
            string strSql2 = "";string strSql3 = "";
            // With status codes, each bill's detail Amount total (sh) is compared with
            // SH_MaterialBalance amounts grouped by BatchNo equal to the BillNo (smb). The codes
            // are: 0 when the two totals are equal, 1 when the balance is above zero but below the
            // total, and 2 otherwise, which includes a missing or zero balance. For example, with
            // SumAmount 10, a balance of 10 gives 0, a balance of 4 gives 1, and no balance rows
            // give 2.
            if (!string.IsNullOrEmpty(strIndentityContent))
            {
                // The status filter sits in the same SELECT as ROW_NUMBER, so only rows that pass
                // it are numbered and the page range matches the filtered count. {3} is inserted
                // unquoted, so the codes must be comma-separated numbers.
                strSql2 = string.Format(@"SELECT *   FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.*,sh.SumBalance,case when smb.SumBalanceAmount=sh.SumAmount then '未出库' when smb.SumBalanceAmount<sh.SumAmount and smb.SumBalanceAmount>0 then '部分出库' else '全部出库' end as OutStatus FROM ({0})t  LEFT JOIN (SELECT StoreHouseBillID,SUM(Balance) AS SumBalance,SUM(Amount) as SumAmount FROM  SH_StoreHouseBillDetail GROUP BY StoreHouseBillID) sh ON sh.StoreHouseBillID=t.ID  left join (select BatchNo,sum(Amount) as SumBalanceAmount from SH_MaterialBalance group by BatchNo) smb on smb.BatchNo=t.BillNo  where 1=1 AND (CASE WHEN smb.SumBalanceAmount = sh.SumAmount THEN 0 WHEN smb.SumBalanceAmount < sh.SumAmount AND smb.SumBalanceAmount > 0 THEN 1  ELSE 2 END ) in ({3}) )tt   WHERE tt.RowIndex BETWEEN {1} and {2} 
", strSql1, startIndex, endIndex, strIndentityContent);

                // The count repeats the same joins and status test so the total agrees with the
                // filtered pages.
                strSql3 = string.Format(@"SELECT COUNT(1) FROM ({0}) t   LEFT JOIN (SELECT StoreHouseBillID,SUM(Balance) AS SumBalance,SUM(Amount) as SumAmount FROM  SH_StoreHouseBillDetail GROUP BY StoreHouseBillID) sh ON sh.StoreHouseBillID=t.ID   left join (select BatchNo,sum(Amount) as SumBalanceAmount from SH_MaterialBalance group by BatchNo) smb on smb.BatchNo=t.BillNo   where 1=1 AND (CASE WHEN smb.SumBalanceAmount = sh.SumAmount THEN 0 WHEN smb.SumBalanceAmount < sh.SumAmount AND smb.SumBalanceAmount > 0 THEN 1  ELSE 2 END ) in ({1}) ", strSql1, strIndentityContent);

            }
            else
            {
                // Without status codes, the whole base query is numbered first. The detail sums
                // and the balance table are joined afterward, only to add SumBalance, SumAmount
                // and OutStatus to the rows on the page.
                strSql2 = string.Format(@"SELECT *,case when smb.SumBalanceAmount=sh.SumAmount then '未出库' when smb.SumBalanceAmount<sh.SumAmount and smb.SumBalanceAmount>0 then '部分出库' else '全部出库' end as OutStatus   FROM (SELECT ROW_NUMBER() OVER (ORDER BY t.InOutOpdate DESC) AS RowIndex, t.* FROM ({0})t)tt LEFT JOIN (SELECT StoreHouseBillID,SUM(Balance) AS SumBalance,SUM(Amount) as SumAmount FROM  SH_StoreHouseBillDetail GROUP BY StoreHouseBillID) sh ON sh.StoreHouseBillID=tt.ID left join (select BatchNo,sum(Amount) as SumBalanceAmount from SH_MaterialBalance group by BatchNo) smb on smb.BatchNo=tt.BillNo WHERE tt.RowIndex BETWEEN {1} and {2} 
", strSql1, startIndex, endIndex);
                // Plain total of the base query, with no status joins.
                strSql3 = string.Format("SELECT COUNT(1) FROM ({0}) t ", strSql1);
            }
            string strSqlAll;
            // Both bounds must be positive to use the status-aware page built above.
            if (startIndex > 0 && endIndex > 0)
            {
                strSqlAll = strSql2 + strSql3;
            }
            else
            {
                // The unpaged branch returns only the base columns; OutStatus and SumBalance
                // appear only in paged results.
                strSqlAll = strSql1 + @" Order By A.InOutOpdate DESC 
 " + strSql3;
            }
            DataSet ds = new DataSet();
            // Table 0 holds the bill rows and table 1 holds the count.
            DataSource.QueryDataSet(strSqlAll, null, ds);
            return ds;
        }


    }
}
