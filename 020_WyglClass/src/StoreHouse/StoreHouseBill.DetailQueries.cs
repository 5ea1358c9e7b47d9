/*
 * Runs read-only SQL Server queries over stock bills, their detail lines, stock balances and a few
 * lookup tables. Each query returns a DataTable or a single value read from one. Most methods
 * build their SQL text, fill a fresh DataTable through DataSource.Query, and then either return
 * the table or read its first row. Methods that take strWhere append it verbatim after their own
 * WHERE conditions, so callers must pass fragments that start with AND and use that method's table
 * aliases. The other methods bind their values through ParameterList. QueryMoveBill also reads the
 * current user from the web session and keeps only bills whose storehouses belong to the
 * department list returned for that user.
 */
using System;
using System.Linq;
using COSystemLib;
using COSystemLib.DBUtility;
using System.Data;
using COSystemLib.Exceptions;
using System.Data.SqlClient;
using COSystemLib.Base;
using WyglClass.CostAccounts.BillCheck.Check;
using System.Data.Sql;
using WyglClass.StoreHouse.BillCheckDataMange;
using WyglClass.Account;
using COSystemLib.BPMWorkFlow;
using COSystemLib.CommonEnumValue;
using WyglClass.Property.RepairManage.RepairList;
using WyglClass.BusinessUnit.CollectionPlanManage;
using WyglClass.RoomManage.RoomList;
using WyglClass.HouseManage.HouseHold.HouseList;
using WyglClass.CostAccounts.PrestoreManage;
using COSystemLib.Globalization;


namespace WyglClass.StoreHouse
{
     //入库信息
    public partial class StoreHouseBill : BusinessBase
    {
        //调拨单主表查询
        public DataTable QueryMoveBill(string strWhere1,string strWhere2)
        {
            // Builds the first half of a UNION: bills with BusinessFlag '9008', where the
            // storehouse at StoreHouseID (alias c) is named the move-out house and the one at
            // InStoreHouseID (alias d) the move-in house. The joins to detail lines (l) and
            // materials (m) repeat a bill once per line. No l or m column is selected, so
            // DISTINCT, which applies to the whole selected row and not just a.ID, folds them back
            // to one row per bill, while strWhere1 can still filter on l or m. IsCheck '1', '2'
            // and '3' map to fixed labels; any other value, including NULL, gets the last label.
            string SqlString = " (SELECT DISTINCT(a.ID),a.*,b.BillNo as BuyBillNo,c.StoreHouseName as MoveOutStoreHouseName,d.StoreHouseName as MoveInStoreHouseName,e.SubjectName as BusinessName, f.UserName as InOutUserName,g.UserName as DrawUserName,h.CompanyName,j.UserName as UpdateUserName,  k.UserName CheckUserName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes  FROM SH_StoreHouseBill a   with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b   with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d   with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e   with (nolock) ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f   with (nolock) ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g   with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN CRM_PurveyCompany h   with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i   with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j   with (nolock) ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k   with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l   with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m   with (nolock) ON l.MaterialID=m.ID "
;
            SqlString += " Where 1=1 AND a.BusinessFlag='9008'" ;
           // Reading the session throws NullReferenceException when there is no current HTTP
           // context, no session or no UserID entry, so this method only works inside a web
           // request of a logged-in user.
           string UserID = System.Web.HttpContext.Current.Session["UserID"].ToString();
            string Departmentids = QueryUserManageDepartmentsID(UserID);
            // The department list is pasted unquoted into IN(...), so it must already be valid SQL
            // list text. When it is null or empty, no department filter is added. A bill passes if
            // either its out or its in storehouse has a listed DepartmentID.
            if (Departmentids != null && Departmentids.Length > 0)
            {
                SqlString += " AND ( C.DepartmentID IN(" + Departmentids + ") OR  D.DepartmentID IN(" + Departmentids + "))";
            }
            
            // strWhere1 lands inside the first parenthesised SELECT, after the flag and department
            // filters, so it must start with AND (or be null) and may use aliases a through m. It
            // has no effect on the second half.
            if (strWhere1 != null)
            {
                SqlString += strWhere1;
            }

            SqlString += ") ";
            // UNION, unlike UNION ALL, also drops rows that come out identical in both halves.
            // Both SELECT lists must keep the same columns in the same order.
            SqlString += "UNION \r\n";
            // Repeats the query for '9009' bills but swaps the aliases in the name columns: d
            // (InStoreHouseID) becomes MoveOutStoreHouseName and c (StoreHouseID) becomes
            // MoveInStoreHouseName. For these bills, the house stored in StoreHouseID is therefore
            // reported as the move-in house.
            SqlString += " (SELECT DISTINCT(a.ID),a.*,b.BillNo as BuyBillNo,d.StoreHouseName as MoveOutStoreHouseName,c.StoreHouseName as MoveInStoreHouseName,e.SubjectName as BusinessName, f.UserName as InOutUserName,g.UserName as DrawUserName,h.CompanyName,j.UserName as UpdateUserName,  k.UserName CheckUserName,  CASE WHEN a.IsCheck='1' then '已审核' WHEN a.IsCheck='2' then '审核中' WHEN a.IsCheck='3' then '拒绝' else '未审核' end IsCheckDes  FROM SH_StoreHouseBill a   with (nolock)  LEFT JOIN SH_MaterialApplyBuyBill b   with (nolock) ON a.BuyBillID=b.ID  LEFT JOIN SH_StoreHouse c   with (nolock) ON a.StoreHouseID=c.ID  LEFT JOIN SH_StoreHouse d   with (nolock) ON a.InStoreHouseID=d.ID  LEFT JOIN Wygl_Charge_SysSubject e  with (nolock)  ON a.BusinessFlag=e.SubjectCode  LEFT JOIN System_Users f  with (nolock)  ON a.InOutUserID=f.UserID  LEFT JOIN System_Users g   with (nolock) ON a.DrawUserID=g.UserID  LEFT JOIN CRM_PurveyCompany h   with (nolock) ON a.PurveyID=h.ID  LEFT JOIN System_Users i   with (nolock) ON a.CreateUserID=i.UserID  LEFT JOIN System_Users j  with (nolock)  ON a.UpdateUserID=j.UserID  LEFT JOIN System_Users k   with (nolock) ON a.CheckUserID=k.UserID  LEFT JOIN SH_StoreHouseBillDetail l   with (nolock) ON a.ID=l.StoreHouseBillID  LEFT JOIN SH_Material m   with (nolock) ON l.MaterialID=m.ID ";
            SqlString += " Where 1=1 AND a.BusinessFlag='9009'";

            // The same department list filters this half, and strWhere2 is applied only here.
            if (Departmentids != null && Departmentids.Length > 0)
            {
                SqlString += " AND  (C.DepartmentID IN(" + Departmentids + ") OR  D.DepartmentID IN(" + Departmentids + "))";
            }
            
            if (strWhere2 != null)
            {
                SqlString += strWhere2;
            }

            SqlString += ") ";
 
     
       
            DataTable MoveBillTable = new DataTable();
            // No parameter list is passed, so any values must already be embedded in strWhere1 and
            // strWhere2.
            DataSource.Query(SqlString, null, MoveBillTable);
            return MoveBillTable;
        }

        //入库单明细查询
        public DataTable QueryDetail(string strWhere, ParameterList pl = null)
        {
            // For each detail line, adds material fields, the owning bill's BusinessFlag, number
            // and date, and the draw user's name, falling back to the line's own DrawUserName when
            // the user join finds nothing. IsBackflush is 1 when another line points at this one
            // through BackflushDetailId. SLBillNo is the number of a '9015' bill whose BillNo
            // equals this line's BatchNo, otherwise the line's own bill number. ApplyBillDetailIDs
            // is the line's own ID on '9015' bills and its ApplyBillDetailID otherwise.
            string SqlString = "SELECT distinct a.*,s.BusinessFlag,aaa.YAmount,CAST(a.Amount As float) fAmount,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,c.ID as CostCheckItemID,'(' + c.ItemCode +')' + c.ItemName as ItemCodeName,d.UserID, \r\n" +
                        " case when d.UserName is null then a.DrawUserName else  d.UserName end as UserName, b.Brand, s.BillNo AS OutStoreHouseBillNo,s.ID AS OutStoreHouseBillID,e.CompanyName AS PurveyCompanyName,case when  isnull(a2.BackflushDetailId,0) >0 then 1 else 0 end as IsBackflush --是否回冲 \r\n" +
                        ",p.ParamValueName As UnitName,p.ParamValueName As BigUnitName,p2.ParamValueName As ActualUnitName,CASE WHEN bb.ID IS NOT NULL THEN bb.BillNo ELSE s.BillNo END AS SLBillNo, s.InOutOpdate, sd.DepartmentName as UseDepartmentName  " +
                        ",CASE WHEN  s.BusinessFlag='9015' THEN a.ID  ELSE a.ApplyBillDetailID END AS ApplyBillDetailIDs,AppInfo.GetAmount,CASE WHEN  s.BusinessFlag='9015' then a.Amount ELSE applydetail.Amount END AS ApplyAmount, " + 
                        " CASE WHEN  s.BusinessFlag='9015' then a.Amount- ISNULL(AppInfoUncheck1.GetAmount,0) ELSE ISNULL(applydetail.Amount,0)- ISNULL(AppInfoUncheck2.GetAmount,0) END as ApplyCanOutAmount " + 
                        " FROM SH_StoreHouseBillDetail a with (nolock)  \r\n left join SH_StoreHouseBill s with (nolock) on a.storeHouseBillID=s.ID "
                         + " LEFT JOIN SH_Material b  with (nolock)  ON a.MaterialID=b.ID \r\n" +
                           " LEFT JOIN SH_MaterialCostCheckItem c   with (nolock) ON a.CostCheckItemID = c.ID \r\n" +
                           " LEFT JOIN System_Users d   with (nolock) ON a.DrawUserID = d.UserID \r\n" +
                           " left join SH_StoreHouseBillDetail a2   with (nolock) on a.ID=a2.BackflushDetailId \r\n" 
                           + " LEFT JOIN System_ParamValue p  with (nolock)  ON p.ParamTypeID='1060' and CAST(p.ParamValueID AS VARCHAR(20))=b.Unit  \r\n " +
                           " LEFT JOIN System_ParamValue p2  with (nolock)  ON p2.ParamTypeID='1060' and CAST(p2.ParamValueID AS VARCHAR(20))=a.ActualUnit  \r\n " +
                           " LEFT JOIN SH_StoreHouseBill bb WITH(NOLOCK) ON bb.BusinessFlag='9015' AND bb.BillNo=a.BatchNo \r\n " +
                           " LEFT JOIN System_ParamValue para WITH(NOLOCK) ON a2.Application=convert(varchar(20),para.ParamValueID) AND para.ParamTypeID = '30506230' \r\n " +
                           " LEFT JOIN System_ParamValue para2 WITH(NOLOCK) ON a2.TaxRate=convert(varchar(20),para2.ParamValueID) AND para2.ParamTypeID = '30506235' \r\n " +
                           " LEFT JOIN (SELECT StoreHouseID,MaterialID,SUM(Amount)-SUM(FreezeAmount) YAmount  FROM SH_MaterialBalance WITH (NOLOCK) GROUP BY StoreHouseID,MaterialID) AAA ON AAA.StoreHouseID=S.StoreHouseID and AAA.MaterialID= a.MaterialID  "
                           + " LEFT JOIN dbo.CRM_PurveyCompany e  with (nolock)  ON e.ID = a.PurveyID " +
                           " LEFT JOIN System_Department sd on a.UseDepartment = sd.DepartmentID " + 
                          "  LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM dbo.SH_StoreHouseBillDetail a with (nolock) LEFT JOIN dbo.SH_StoreHouseBill b with (nolock) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 AND b.IsCheck=1 GROUP BY ApplyBillDetailID) AppInfo ON a.ID = AppInfo.ApplyBillDetailID " +
                          " LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM dbo.SH_StoreHouseBillDetail a with (nolock) LEFT JOIN dbo.SH_StoreHouseBill b with (nolock) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 GROUP BY ApplyBillDetailID) AppInfoUncheck1 ON a.ID = AppInfoUncheck1.ApplyBillDetailID " +
                          " LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM dbo.SH_StoreHouseBillDetail a with (nolock) LEFT JOIN dbo.SH_StoreHouseBill b with (nolock) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 GROUP BY ApplyBillDetailID) AppInfoUncheck2 ON a.ApplyBillDetailID = AppInfoUncheck2.ApplyBillDetailID " + 
                          " LEFT JOIN SH_StoreHouseBillDetail applydetail WITH(NOLOCK) ON a.ApplyBillDetailID = applydetail.ID ";

            // ApplyCanOutAmount counts drawing lines whether or not their bill is checked. On a
            // '9015' bill it is the line's own Amount minus all lines whose ApplyBillDetailID is
            // this line. Otherwise it is the referenced line's Amount minus every line pointing to
            // that same line. Example: referenced Amount 10 and three lines pointing to it with 3,
            // 2 and 1 gives 10 − 6 = 4, and the current line is one of the three. GetAmount counts
            // only lines on bills with IsCheck=1. YAmount is the storehouse's Amount minus
            // FreezeAmount for the material across all balance rows.
            SqlString += " Where 1=1 " ;
            // strWhere follows "Where 1=1", so it must begin with AND and may use any alias joined
            // above. Any @names it uses must be supplied in pl.
            if (strWhere != null)
            {
                SqlString += strWhere;
            }
            // DISTINCT has already merged rows repeated by the a2 and bb joins when all their
            // selected values agree; the result is then sorted by OrderID and ID.
            SqlString += " Order By A.OrderID,A.ID ";
            DataTable DetailTable = new DataTable();

            DataSource.Query(SqlString, pl, DetailTable);
            return DetailTable;
        }

        //查询入库单明细总条数，用于非正式领用写锁时进行判断当前领用单据中是否还有入库单据明细未删除
        public int QueryDetailCount(long StoreHouseBillID)
        {
            // COUNT(1) returns exactly one row even when the bill has no lines, so the 0 branch
            // only covers an empty or missing table.
            string SqlString = "SELECT COUNT(1) FROM dbo.SH_StoreHouseBillDetail WITH(NOLOCK) WHERE StoreHouseBillID=@StoreHouseBillID";
            DataTable DetailTable = new DataTable();

            ParameterList HouseParam = new ParameterList();
            HouseParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.BigInt, 0, StoreHouseBillID);
            DataSource.Query(SqlString, HouseParam, DetailTable);          
            if (DetailTable != null && DetailTable.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(DetailTable.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 根据入库单子表Id查询明细信息
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <returns></returns>
        public DataTable QueryInBillDetail(long StoreHouseBillID)
        {
            // Unlike QueryDetail, ActualUnitName here comes from the material's BigUnit rather
            // than the line's ActualUnit, and no stock or requisition columns are computed. Lines
            // are matched only on the bound bill ID.
            string SqlText = @"SELECT a.*,sm.MaterialCode,sm.MaterialName,sm.Spec,sm.Unit,sm.Brand,p.ParamValueName As UnitName,p2.ParamValueName As ActualUnitName,
                                cpc.CompanyName AS PurveyCompanyName,sd.DepartmentName as UseDepartmentName,
                                case when  isnull(a2.BackflushDetailId,0) >0 then 1 else 0 end as IsBackflush
                            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID
                            LEFT JOIN SH_StoreHouseBillDetail a2 WITH(NOLOCK) ON a.ID=a2.BackflushDetailId 
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON a.MaterialID = sm.ID
                            LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON cpc.ID = a.PurveyID
                            LEFT JOIN System_Department sd WITH(NOLOCK) ON a.UseDepartment = sd.DepartmentID
                            LEFT JOIN System_ParamValue p WITH(NOLOCK) ON p.ParamTypeID = '1060' AND CAST(p.ParamValueID AS VARCHAR(100)) = sm.Unit  
                            LEFT JOIN System_ParamValue p2 WITH(NOLOCK) ON p2.ParamTypeID = '1060' AND CAST(p2.ParamValueID AS VARCHAR(100)) = sm.BigUnit   
                            WHERE a.StoreHouseBillID=@StoreHouseBillID
                            Order By A.OrderID,A.ID ";
     
            DataTable DetailTable = new DataTable();
            ParameterList HouseParam = new ParameterList();
            HouseParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.BigInt, 0, StoreHouseBillID);
            DataSource.Query(SqlText, HouseParam, DetailTable);

            return DetailTable;
        }

        /// <summary>
        /// 根据出库库单子表Id查询明细信息
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <returns></returns>
        public DataTable QueryOutBillDetail( long StoreHouseBillID)
        {
            // Returns the same requisition columns as QueryDetail (ApplyBillDetailIDs,
            // ApplyCanOutAmount, YAmount, SLBillNo, IsBackflush) for one bill, plus that bill's
            // StoreHouseID and BusinessFlag. UserName comes only from the joined user, with no
            // fallback to DrawUserName. YAmount is matched on the bill's storehouse and the line's
            // material.
            string SqlText = @"SELECT a.*,sm.MaterialCode,sm.MaterialName,sm.Spec,sm.Brand,p1.ParamValueName AS UnitName,
                            '(' + smcc.ItemCode + ')' + smcc.ItemName as ItemCodeName,b.StoreHouseID,b.BusinessFlag,su1.UserID,su1.UserName,
                            CASE WHEN b.BusinessFlag = '9015' THEN a.ID ELSE a.ApplyBillDetailID END AS ApplyBillDetailIDs,aaa.YAmount,
                            CASE WHEN b.BusinessFlag='9015' THEN a.Amount- ISNULL(AppInfoUncheck1.GetAmount,0) ELSE ISNULL(applydetail.Amount,0)- ISNULL(AppInfoUncheck2.GetAmount,0) END AS ApplyCanOutAmount,
                            case when  isnull(a2.BackflushDetailId,0) >0 then 1 else 0 end as IsBackflush,CASE WHEN bb.ID IS NOT NULL THEN bb.BillNo ELSE b.BillNo END AS SLBillNo
                            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID
                            LEFT JOIN SH_StoreHouseBill bb WITH(NOLOCK) ON bb.BusinessFlag='9015' AND bb.BillNo=a.BatchNo
                            LEFT JOIN SH_StoreHouseBillDetail a2 WITH(NOLOCK) ON a.ID=a2.BackflushDetailId 
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON a.MaterialID = sm.ID
                            LEFT JOIN SH_MaterialCostCheckItem smcc WITH(NOLOCK) ON a.CostCheckItemID = smcc.ID
                            LEFT JOIN System_Users su1 WITH(NOLOCK) ON a.DrawUserID = su1.UserID
                            LEFT JOIN System_ParamValue p1  with(nolock)  ON p1.ParamTypeID = '1060' and CAST(p1.ParamValueID AS VARCHAR(100)) = sm.Unit 
                            LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM SH_StoreHouseBillDetail a WITH(NOLOCK) LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 AND b.IsCheck=1 GROUP BY ApplyBillDetailID) AppInfo ON a.ID = AppInfo.ApplyBillDetailID 
							LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM SH_StoreHouseBillDetail a WITH(NOLOCK) LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 GROUP BY ApplyBillDetailID) AppInfoUncheck1 ON a.ID = AppInfoUncheck1.ApplyBillDetailID 
							LEFT JOIN (SELECT a.ApplyBillDetailID,SUM(a.Amount) AS GetAmount FROM SH_StoreHouseBillDetail a WITH(NOLOCK) LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID=b.ID WHERE ISNULL(a.ApplyBillDetailID,0) <> 0 GROUP BY ApplyBillDetailID) AppInfoUncheck2 ON a.ApplyBillDetailID = AppInfoUncheck2.ApplyBillDetailID  
							LEFT JOIN SH_StoreHouseBillDetail applydetail WITH(NOLOCK) ON a.ApplyBillDetailID = applydetail.ID
                             LEFT JOIN (SELECT StoreHouseID,MaterialID,SUM(Amount)-SUM(FreezeAmount) YAmount  FROM SH_MaterialBalance WITH (NOLOCK) GROUP BY StoreHouseID,MaterialID) AAA ON AAA.StoreHouseID=b.StoreHouseID and AAA.MaterialID= a.MaterialID 
                        WHERE a.StoreHouseBillID=@StoreHouseBillID
                        Order By A.OrderID,A.ID";

            DataTable DetailTable = new DataTable();

            ParameterList HouseParam = new ParameterList();
            HouseParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.BigInt, 0, StoreHouseBillID);

            DataSource.Query(SqlText, HouseParam, DetailTable);

            return DetailTable;
        }

        //调拨单明细查询
        public DataTable QueryMoveBillDetail(string strWhere)
        {
            // Lists lines of '9008' bills only. RKBillNo is the number of the bill owning the line
            // that FromDetialID points to, and it is NULL when FromDetialID matches nothing.
            // Because the WHERE tests b.BusinessFlag, lines with no matching bill are dropped even
            // though b is a LEFT JOIN.
            string SqlString = @"SELECT a.ID,sm.MaterialCode,sm.MaterialName,sm.Brand,sm.Spec,sp1.ParamValueName AS UnitName,
                            a.OutHouseStockLeft,a.InHouseStockLeft,a.BatchNo,a.Amount,a.Price,a.Balance,a.NoTaxPrice,a.NoTaxAmount,a.FromDetialID,a.Remark,
                            fb.BillNo AS RKBillNo,b.IsCheck
                            FROM SH_StoreHouseBillDetail a WITH(NOLOCK)
                            LEFT JOIN SH_StoreHouseBill b WITH(NOLOCK) ON a.StoreHouseBillID = b.ID
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON a.MaterialID = sm.ID
                            LEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON sm.Unit = CAST(sp1.ParamValueID AS VARCHAR(20)) AND sp1.ParamTypeID='1060'
                            LEFT JOIN SH_StoreHouseBillDetail fa WITH(NOLOCK) ON a.FromDetialID = fa.ID
                            LEFT JOIN SH_StoreHouseBill fb WITH(NOLOCK) ON fa.StoreHouseBillID = fb.ID
                        WHERE b.BusinessFlag = '9008' ";

            // strWhere follows the flag test directly, so it must start with AND, and no
            // parameters are passed with it.
            if (strWhere != null)
            {
                SqlString += strWhere;
            }
            SqlString += " Order By A.OrderID,A.ID ";
            DataTable DetailTable = new DataTable();

            DataSource.Query(SqlString, null, DetailTable);
            return DetailTable;
        }

        //入库单明细查询为服务业务需求
        public DataTable QueryDetailByService(string strWhere, ParameterList pl = null)
        {
            // Returns distinct material and draw-user pairs from lines of bills linked to service
            // records. Aliases c, a2 and e are not selected but remain available to strWhere.
            string SqlString = @"SELECT distinct a.MaterialID,b.MaterialCode,b.MaterialName,b.Spec,b.Unit,d.UserID,d.UserName 
FROM SH_StoreHouseBillDetail a    with (nolock) 
LEFT JOIN SH_Material b   with (nolock) ON a.MaterialID=b.ID 
LEFT JOIN SH_MaterialCostCheckItem c   with (nolock) ON a.CostCheckItemID = c.ID 
LEFT JOIN System_Users d   with (nolock) ON a.DrawUserID = d.UserID 
left join SH_StoreHouseBillDetail a2   with (nolock) on a.ID=a2.BackflushDetailId 
LEFT JOIN dbo.CRM_PurveyCompany e   with (nolock) ON e.ID = a.PurveyID 
LEFT JOIN dbo.SH_StoreHouseBill f   with (nolock)  ON f.ID = a.StoreHouseBillID 
LEFT JOIN Wygl_Charge_Business_RefDetail cb   with (nolock) ON cb.ReferID = A.StoreHouseBillID 
";

            // Testing cb columns in WHERE discards rows where the cb join found nothing. Only
            // lines whose bill ID appears as ReferID with these table names are kept, and only for
            // the listed flags. A bill referenced by several cb rows would repeat its lines, and
            // DISTINCT removes those repeats.
            SqlString += @" Where 1=1 AND cb.ReferTableName='SH_StoreHouseBill' AND cb.BusinessTableName='SR_Services' 
                    AND f.BusinessFlag IN ('9005','9006','9007','9016','9017')" ;
            if (strWhere != null)
            {
                SqlString += strWhere;
            }
            // Both ORDER BY columns are in the select list, which SQL Server requires when
            // DISTINCT is used.
            SqlString += " Order By a.MaterialID,b.MaterialCode ";
            DataTable DetailTable = new DataTable();

            DataSource.Query(SqlString, pl, DetailTable);
            return DetailTable;
        }

        //物料申请采购入库明细查询
        public DataTable QueryApplyBuyInBillDetail(string strWhere)
        {

            // Starts from purchase-request lines and joins every in-stock link in
            // SH_StoreHouseBill_ApplyBuyDetail. One request line therefore yields one row per
            // linked in-bill, or a single row with Amount, Price and Balance 0 when there is none.
            // KCAmount sums Amount − FreezeAmount over all batches of the material in the
            // request's storehouse. Rows with a NULL FreezeAmount give NULL and are skipped by
            // SUM, and ISNULL turns an empty sum into 0. Year and BudgetItem come from the
            // workflow task table in the database named by {0}.
            string SqlString = @"SELECT b.BillNo AS ApplyBuyBillNo,sshb.BillNo AS StoreHouseInBillNo,sd.DepartmentID,sd.DepartmentName,su.UserName,
                            sm.MaterialCode,sm.MaterialName,sshb.BillNo AS BatchNo,sm.Spec,p.ParamValueName AS UnitName,tk.预算项目 as BudgetItem,DATENAME(YEAR,tk.CreateDate) AS Year,
                            a.Mount AS ApplyBuyAmount,a.Price AS ApplyBuyPrice,a.TotalPrice AS ApplyBuyMoney,a.RefPrice AS RefPrice,a.TotalPrice AS TotalPrice,a.IsSelfBuy as IsSelfBuy,
                             (select  ISNULL(SUM(Amount-FreezeAmount),0) from  SH_MaterialBalance where MaterialID=sm.ID  and StoreHouseID=b.StoreHouseID)  as KCAmount,a.Remark AS Remark,
                            ISNULL(sshbabd.Amount,0) AS Amount,ISNULL(sshbabd.Price,0) AS Price,ISNULL(sshbabd.Balance,0) AS Balance,b.ApplyPrice
                            FROM SH_MaterialApplyBuyBillDetail a WITH(NOLOCK)
                            LEFT JOIN SH_MaterialApplyBuyBill b WITH(NOLOCK) ON a.MaterialApplyBuyBillID=b.ID
                            LEFT JOIN SH_Material sm WITH(NOLOCK) ON a.MaterialID = sm.ID
                            LEFT JOIN System_ParamValue p  WITH(NOLOCK) ON p.ParamTypeID='1060' and CAST(p.ParamValueID AS VARCHAR(20))=sm.Unit
                            LEFT JOIN SH_StoreHouseBill_ApplyBuyDetail sshbabd WITH(NOLOCK) ON a.ID = sshbabd.MaterialApplyBuyDetailID
                            LEFT JOIN SH_StoreHouseBill sshb WITH(NOLOCK) ON sshbabd.StoreHouseBillID = sshb.ID
                            LEFT JOIN System_Department sd WITH(NOLOCK) ON sd.DepartmentID = b.DepartmentID
                            LEFT JOIN System_Users su WITH(NOLOCK) ON su.UserID = b.OperatorID
                            LEFT JOIN [{0}].dbo.BPM_标准_物料申购审核 tk WITH(NOLOCK) ON tk.TaskID=b.TaskID
                            WHERE 1=1 "
            ;

            if (strWhere != null)
            {
                SqlString += strWhere;
            }
            // {0} is filled only after strWhere has been appended, so string.Format also parses
            // strWhere. Any literal brace in it must be doubled, or the call throws
            // FormatException or treats the brace as a placeholder.
            SqlString = string.Format(SqlString, BPMDBSetting.DBName);
            DataTable DetailTable = new DataTable();

            DataSource.Query(SqlString, null, DetailTable);
            return DetailTable;
        }


        //物料仓库信息表
        public DataTable QueryStoreHouseName()
        {
            // Delegates to the storehouse query with an empty filter string.
            StoreHouse loStoreHouse = new StoreHouse();
            return loStoreHouse.QueryStoreHouse("");
        }

        //供应商
        public DataTable QueryPurveyName()
        {
            // Lists every supplier's ID and name, ordered by ID, with no filter.
            string SqlString = "SELECT ID,CompanyName FROM CRM_PurveyCompany a  with (nolock) ";
            SqlString += " Order By A.ID ";
            DataTable PurveyNameTable = new DataTable();
            DataSource.Query(SqlString, null, PurveyNameTable);
            return PurveyNameTable;
        }

        //业务类型
        public DataTable QueryBusnissFlag()
        {
            // Business types are the subjects whose ParentID is 90, ordered by SubjectCode. The
            // overload below adds an IsDebit filter.
            string SqlString = "SELECT * FROM Wygl_Charge_SysSubject A  with (nolock)  WHERE  A.ParentID=90";
            SqlString += " Order By A.SubjectCode ";
            DataTable BusnissFlagTable = new DataTable();
            DataSource.Query(SqlString, null, BusnissFlagTable);
            return BusnissFlagTable;
        }

        //业务类型
        public DataTable QueryBusnissFlag(string IsDebit)
        {
            // IsDebit goes straight into IN (...), so it must be text that is valid inside an SQL
            // IN list. An empty string produces IN (), which is not valid SQL.
            string SqlString = string.Format("SELECT * FROM Wygl_Charge_SysSubject A  with (nolock)  WHERE  A.ParentID=90 AND A.IsDebit IN ({0})", IsDebit);
            SqlString += " Order By A.SubjectCode ";
            DataTable BusnissFlagTable = new DataTable();
            DataSource.Query(SqlString, null, BusnissFlagTable);
            return BusnissFlagTable;
        }
 
        //查询物料单据可用数量
        /// <param name="MaterialCode">物料单据的物料编码</param>
        public decimal QueryMaterialAmount(string StoreHouseID, string MaterialCode, string Batch)
        {
            // Available quantity is Amount minus FreezeAmount, with a NULL FreezeAmount counted as
            // 0. For example, Amount 50 with FreezeAmount 12 gives 38, and Amount 50 with NULL
            // gives 50. The material is matched by its code, not its ID.
            string SqlString = "SELECT CASE WHEN FreezeAmount IS NULL THEN Amount ELSE Amount-FreezeAmount END as Amount  " +
                                " FROM SH_MaterialBalance A   with (nolock) LEFT JOIN SH_Material B  with (nolock)  ON A.MaterialID=B.ID " +
                                     "WHERE A.StoreHouseID=@StoreHouseID AND B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";

            ParameterList MaterialParam = new ParameterList();
            // Null arguments are bound as empty strings rather than DBNull.
            MaterialParam.addParameter("@StoreHouseID", System.Data.SqlDbType.NVarChar, 0, StoreHouseID ?? "");
            MaterialParam.addParameter("@MaterialCode", System.Data.SqlDbType.NVarChar, 0, MaterialCode ?? "");
            MaterialParam.addParameter("@BatchNo", System.Data.SqlDbType.NVarChar, 0, Batch ?? "");

            DataTable DT = new DataTable();
            DataSource.Query(SqlString, MaterialParam, DT);
            // Only the first row is read and there is no ORDER BY, so if several balance rows
            // match, the value comes from any one of them. A NULL Amount would make the decimal
            // cast throw InvalidCastException.
            if (DT.Rows.Count > 0)
            {
                return (decimal)DT.Rows[0]["Amount"];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取材料累计办理数据
        /// </summary>
        /// <param name="StoreHouseBillID">当前出库单据ID，为了计算合并办理时材料总和的情况</param>
        /// <param name="MaterialCode"></param>
        public string GetMaterialAmount(string StoreHouseBillID, string MaterialCode)
        {
            // Adds up Amount over all lines of one bill that carry the given material code, so a
            // material split across several lines is totalled. The bill ID is bound as NVarChar,
            // and SQL Server converts it when comparing.
            string SqlString = "select sum(A.amount)  from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode";
            ParameterList MaterialParam = new ParameterList();
            MaterialParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.NVarChar, 0, StoreHouseBillID ?? "");
            MaterialParam.addParameter("@MaterialCode", System.Data.SqlDbType.NVarChar, 0, MaterialCode ?? "");
            DataTable DT = new DataTable();
            DataSource.Query(SqlString, MaterialParam, DT);
            // SUM without GROUP BY returns exactly one row. Its value is NULL when no line
            // matches, and that case is reported as "0".
            if (DT.Rows[0][0] == null || DT.Rows[0][0] == DBNull.Value)
            {
                return "0";
            }
            return DT.Rows[0][0].ToString();
        }
        /// <summary>
        /// 根据物料材料编码和批次获取数据
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="MaterialCode"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public string GetMaterialAmountByBatch(string StoreHouseBillID, string MaterialCode, string Batch)
        {
            // Reads the first column, the Amount sum, of GetMaterialByBatch. It returns "0" when
            // the table is empty or the sum is NULL, which happens when no line matches.
            DataTable DT = GetMaterialByBatch(StoreHouseBillID, MaterialCode, Batch);
            if (DT.Rows.Count == 0 || DT.Rows[0][0] == DBNull.Value)
            {
                return "0";
            }
            return DT.Rows[0][0].ToString();
        }

        /// <summary>
        /// 获取办理数量和Balance的合计
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="MaterialCode"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public DataTable GetMaterialByBatch(string StoreHouseBillID, string MaterialCode, string Batch)
        {
            // The same total as GetMaterialAmount narrowed to one batch, which also returns
            // Balance and NoTaxAmount sums. When nothing matches, all three are NULL in a single
            // row; unlike GetMaterialByDetialID, NoTaxAmount is not defaulted to 0.
            string SqlString = "select sum(A.amount) as Amount,sum(Balance) as Balance,SUM(A.NoTaxAmount) AS NoTaxAmount from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList MaterialParam = new ParameterList();
            MaterialParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.NVarChar, 0, StoreHouseBillID ?? "");
            MaterialParam.addParameter("@MaterialCode", System.Data.SqlDbType.NVarChar, 0, MaterialCode ?? "");
            MaterialParam.addParameter("@BatchNo", System.Data.SqlDbType.NVarChar, 0, Batch ?? "");
            DataTable DT = new DataTable();
            DataSource.Query(SqlString, MaterialParam, DT);
            return DT;
        }
        /// <summary>
        /// 获取办理数量和Balance和指定入明细Id的总账面价值
        /// </summary>
        /// <param name="StoreHouseBillID"></param>
        /// <param name="MaterialCode"></param>
        /// <param name="Batch"></param>
        /// <param name="DetialID"></param>
        /// <returns></returns>
        public DataTable GetMaterialByDetialID(string StoreHouseBillID, string MaterialCode, string Batch, string DetialID)
        {
            // A null, empty or non-numeric DetialID leaves Id at 0, and any value of 0 or less
            // skips the source-line filter. For example, "123" restricts the sums to lines with
            // FromDetialID 123, while "abc", "0" or "-5" return the totals for the whole batch.
            long Id = 0;
            long.TryParse(DetialID, out Id);

            // ISNULL makes NoTaxAmount 0 when nothing matches, while Amount and Balance can still
            // come back NULL.
            string SqlString = "select sum(A.amount) as Amount,sum(Balance) as Balance,isnull(sum(NoTaxAmount),0) as NoTaxAmount from   SH_StoreHouseBillDetail A  with (nolock)  LEFT JOIN SH_Material B    with (nolock) ON A.MaterialID=B.ID where storeHOuseBillID=@StoreHouseBillID and B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";
            ParameterList MaterialParam = new ParameterList();
            MaterialParam.addParameter("@StoreHouseBillID", System.Data.SqlDbType.NVarChar, 0, StoreHouseBillID ?? "");
            MaterialParam.addParameter("@MaterialCode", System.Data.SqlDbType.NVarChar, 0, MaterialCode ?? "");
            MaterialParam.addParameter("@BatchNo", System.Data.SqlDbType.NVarChar, 0, Batch ?? "");
            // The extra condition is appended after the batch test and narrows the sums to lines
            // copied from the given source line.
            if (Id > 0)
            {
                SqlString += " and a.FromDetialID=@FromDetialID";
                MaterialParam.addParameter("@FromDetialID", System.Data.SqlDbType.BigInt, 0, Id);
            }

            DataTable DT = new DataTable();
            DataSource.Query(SqlString, MaterialParam, DT);
            return DT;
        }

        /// <summary>
        /// 获取物料单据可用数量
        /// </summary>
        /// <param name="StoreHouseID"></param>
        /// <param name="MaterialCode"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public decimal QueryMaterialBalance(string StoreHouseID, string MaterialCode, string Batch)
        {
            // Returns the stored Balance column of the balance row for this storehouse, material
            // code and batch, not the Amount − FreezeAmount figure that QueryMaterialAmount
            // computes. When no row matches, it returns 0.
            string SqlString = "SELECT Balance FROM SH_MaterialBalance A  with (nolock)  LEFT JOIN SH_Material B  with (nolock)  ON A.MaterialID=B.ID " +
                                " WHERE A.StoreHouseID=@StoreHouseID AND B.MaterialCode=@MaterialCode AND BatchNo=@BatchNo \n";

            ParameterList MaterialParam = new ParameterList();
            MaterialParam.addParameter("@StoreHouseID", System.Data.SqlDbType.NVarChar, 0, StoreHouseID ?? "");
            MaterialParam.addParameter("@MaterialCode", System.Data.SqlDbType.NVarChar, 0, MaterialCode ?? "");
            MaterialParam.addParameter("@BatchNo", System.Data.SqlDbType.NVarChar, 0, Batch ?? "");

            DataTable DT = new DataTable();
            DataSource.Query(SqlString, MaterialParam, DT);
            // As in QueryMaterialAmount, only the first row is used, and a NULL Balance would make
            // the decimal cast throw.
            if (DT.Rows.Count > 0)
            {
                return (decimal)DT.Rows[0]["Balance"];
            }
            else
            {
                return 0;
            }
        }

        //判断单据是否重复
        private bool IsExistBillNo(string BillNo)
        {
            // Any existing bill with this number counts, whatever its business type. A null BillNo
            // is bound as an empty string.
            string SqlString = "SELECT 1 FROM SH_StoreHouseBill A   with (nolock) WHERE  A.BillNo=@BillNo \n";
            ParameterList BillParam = new ParameterList();
            BillParam.addParameter("@BillNo", System.Data.SqlDbType.NVarChar, 0, BillNo ?? "");
          
            DataTable RoomDT = new DataTable();

            DataSource.Query(SqlString, BillParam, RoomDT);
            if (RoomDT.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //判断系统设置的出入库单据编号是否能编辑
        public static bool IsStoreHouseBillNoEditable()
        {
            // Bill numbers count as editable only when the first returned row of ParamTypeID
            // 90100525 has ParamValue exactly "1". No row, or any other value, gives false. With
            // several rows there is no ORDER BY, so which row comes first is not defined. Being
            // static, the method needs no instance.
            string SqlString = " SELECT * FROM [System_ParamValue]   with (nolock) WHERE [ParamTypeID]=90100525";

            DataTable RoomDT = new DataTable();
            DataSource.Query(SqlString, null, RoomDT);
            if (RoomDT.Rows.Count > 0 && RoomDT.Rows[0]["ParamValue"].ToString() == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }


    }
}
