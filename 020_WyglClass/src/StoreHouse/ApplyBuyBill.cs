/*
 * Reads and writes material purchase requisition bills (SH_MaterialApplyBuyBill) and their detail
 * lines. The query methods join a fixed SELECT onto lookup tables. Several of them also add a
 * department filter taken from Session["UserID"], then append the caller's raw WHERE fragment and
 * run the text through DataSource. The add, update and SaveMaterialApplyBill writers check month
 * closing, bill number, storehouse and material class before sending anything. They then send one
 * batch wrapped in BEGIN/COMMIT TRANSACTION, with numbered parameters for each detail line. The
 * state methods move IsCheck between values: SubmitAudit sets 2, check sets 1 and uncheck sets 0.
 * delete refuses bills in states 1 or 2.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Collections;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Text;
using WyglClass.CommonFuction;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 物料采购业务类
    /// </summary> 
     public class ApplyBuyBill:BusinessBase
     {
         /// <summary>
         /// Passes the bill table name to BusinessBase. The queries in this class write their table
         /// names out in full and do not read this value back.
         /// </summary>
         public ApplyBuyBill() : base("SH_MaterialApplyBuyBill") { }

         private static string AddText(ParameterList pl, string name, string value)
         {
             pl.addParameter(name, SqlDbType.NVarChar, -1, value ?? "");
             return name;
         }

         #region StringToHashTable
         /// <summary>
         /// Splits condition_string into segments on p_1, then splits each segment on p_2 into key
         /// and value. With p_1 '§' and p_2 '=', "BillIDs=1,2§X=a" gives {BillIDs:"1,2", X:"a"}.
         /// Every segment, including an empty input string, must contain p_2, because index [1] is
         /// read without checking. Only the text between the first and second p_2 is kept, so
         /// "a=b=c" gives the value "b".
         /// </summary>
         public Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode) //将Sting类型的条件，转换成Hash集合。
         {
             char[] delimiter1 = new char[] { p_1 };
             char[] delimiter2 = new char[] { p_2 };

             string[] ConStringArr = new string[0];

             Hashtable hash = new Hashtable();

             ConStringArr = condition_string.Split(delimiter1);

             for (int i = 0; i < ConStringArr.Length; i++)
             {
                 string str_key = ConStringArr[i].Split(delimiter2)[0];
                 string str_value = ConStringArr[i].Split(delimiter2)[1];

                 // Decoding happens before the empty-key test, and UrlDecode turns '+' into a
                 // space and %XX sequences into characters. For example, "x=a+b" is stored as "a
                 // b".
                 if (need_decode)
                     str_value = HttpUtility.UrlDecode(str_value);

                 // A segment such as "=v" has an empty key and is dropped, but its value has
                 // already been split and decoded.
                 if (str_key.Length == 0)
                     continue;

                 // Hashtable.Add throws ArgumentException on a repeated key, so a condition string
                 // that names the same key twice makes the whole call fail.
                 hash.Add(str_key, str_value);
             }

             return hash;
         }
         #endregion

         #region 操作动态菜单

         #region QueryUserManageDepartmentsID 获取用户拥有的部门数据
         /// <summary>
         /// 获取用户拥有的部门数据
         /// </summary>
         /// <param name="UserID">NVarChar</param>
         /// <returns>string</returns>
         public string QueryUserManageDepartmentsID(string UserID)
         {
             // Looks up the permission row for the user. The ManageDepartmentsID text is returned
             // only when exactly one row exists. With zero rows or several rows, the result is the
             // two-character literal "''". That literal is not empty, so Query and QueryForCheck
             // still add a department filter for it. A DBNull column gives "", which those callers
             // treat like the administrator case: no department filter at all.
             string QueryString = @"SELECT * FROM System_UserPermission WHERE UserID=@UserID";
             ParameterList pl = new ParameterList();
             AddText(pl, "@UserID", UserID);

             DataTable d = new DataTable();
             DataSource.Query(QueryString, pl, d);

             if (d.Rows.Count == 1)
             {
                 return d.Rows[0]["ManageDepartmentsID"].ToString();
             }
             else
             {
                 return "''";
             }
         }
         #endregion

         #region Query 查询
         /// <summary>
         /// 查询
         /// </summary>
         /// <returns>DataTable</returns>
         public DataTable Query( string strWhere)
         {
             // DISTINCT is needed because the joins to SH_MaterialApplyBuyBillDetail and
             // SH_Material give one row per detail line of a bill. Those two joins add no selected
             // columns. They let strWhere filter on md. and m. columns while the result still has
             // one row per bill. In the CASE expressions, ApproveResult '2' shows as rejected and
             // any other unknown value as not approved. Any CanApplyIn other than '0' is shown as
             // agreed.
             string QueryString = @"SELECT DISTINCT a.*,p.ParamValueName as BuyClassDes,pr.ProjectName,cp.CompanyName as LaborCompanyName,dp.DepartmentName ProjectDepartment,sh.StoreHouseName AS StoreHouseName2,
 CASE WHEN a.ApproveResult='0' then '不同意' when a.ApproveResult='1' then '同意'  when a.ApproveResult='2' then '已拒绝' else  '未审批' end ApproveResultDes,
 CASE WHEN a.IsCheck='0' then '未审核' when a.IsCheck='1' then '已审核' when a.IsCheck='2' then '审核中' else '未审核' end IsCheckDes,
 CASE WHEN a.CanApplyIn='0' then '不同意' when a.CanApplyIn='1' then '同意' else '同意' end CanApplyInName, b.DepartmentName,b.AncestorName,c.UserName as OperatorName,d.UserName as ApproverName,e.UserName as CheckerName, 
 p1.ParamValueName BuyTypeDes,cp.LinkMan,p2.ParamValueName as OutSideApproveResultDes
FROM SH_MaterialApplyBuyBill a   with (nolock)
LEFT JOIN System_Department b   with (nolock) ON a.DepartmentID=b.DepartmentID
LEFT JOIN System_Users c   with (nolock) ON a.OperatorID=c.UserID
LEFT JOIN System_Users d   with (nolock) ON a.ApproverID=d.UserID
LEFT JOIN System_Users e   with (nolock) ON a.CheckerID=e.UserID
LEFT JOIN System_ParamValue p   with (nolock) ON a.BuyClass = p.ParamValue AND p.ParamTypeID = '90100655'
LEFT JOIN System_ParamValue p1   with (nolock) ON a.BuyType = p1.ParamValue AND p1.ParamTypeID = '30502001'
LEFT JOIN System_ParamValue p2   with (nolock) ON a.ApproveResult = p2.ParamValue AND p2.ParamTypeID = '3050202001'
LEFT JOIN Project_ProjectInfo pr   with (nolock) ON a.ProjectID=pr.ID
LEFT JOIN System_Department dp   with (nolock) ON pr.OwnerDepartmentID=dp.DepartmentID
LEFT JOIN CRM_PurveyCompany cp   with (nolock) ON a.LaborCompanyID=cp.ID
LEFT JOIN SH_MaterialApplyBuyBillDetail md with (nolock) ON md.MaterialApplyBuyBillID=a.ID
LEFT JOIN SH_StoreHouse sh with (nolock) ON a.StoreHouseID= sh.ID
LEFT JOIN SH_Material m with (nolock) ON md.MaterialID=m.ID ";
// An empty string means "no department restriction". It stays empty for session user "1" and
// whenever the permission lookup returns an empty value.
string userManageDepartmentsID = "";
// Session["UserID"] must be set: a missing value makes ToString throw before any SQL is built.
if (!HttpContext.Current.Session["UserID"].ToString().Equals("1")) //如果当前用户不是系统管理员
{
    //获取当前用户拥有的部门数据
    string iCurUserID = HttpContext.Current.Session["UserID"].ToString();
    userManageDepartmentsID = QueryUserManageDepartmentsID(iCurUserID);
}

if (!string.IsNullOrEmpty(userManageDepartmentsID))
{
    // The department list is pasted into a quoted literal for dbo.f_splitstr. The LEFT JOIN adds,
    // for each bill, the split row that equals its DepartmentID, if there is one.
    QueryString += " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + userManageDepartmentsID + "',',')) split ON split.F1 = A.DepartmentID ";

    // A bill passes when a split row matched its DepartmentID or when it was created by the
    // session user. For a user 7 with list "3,5", bills of departments 3 and 5 pass, and so does
    // any bill with CreaterID 7. The session value is pasted as a number, so it must be numeric
    // text.
    QueryString += " WHERE (LEN(split.F1) > 0  OR a.CreaterID=" + HttpContext.Current.Session["UserID"].ToString() + ")";
}
else
{
    // "Where 1=1" lets strWhere be written as a fragment that starts with AND, whichever branch
    // built the WHERE clause.
    QueryString += " Where 1=1 ";
}
             if (strWhere != null)
             {
                // strWhere is raw SQL that is pasted after the WHERE clause. It may use the
                // aliases a, b, c, d, e, p, p1, p2, pr, dp, cp, md, sh and m.
                QueryString += strWhere;
             }
             QueryString += " Order By A.ID DESC ";
             DataTable data = new DataTable();
             // No parameter list is passed, because every value in this query is already inside
             // the text.
             DataSource.Query(QueryString, null, data);
             return data;
         }
     #endregion

         #region QuerySimple 简易查询，无关联
         /// <summary>
         /// 简易查询
         /// </summary>
         /// <returns>DataTable</returns>
         public DataTable QuerySimple( string strWhere)
         {
             // Returns bare bill columns with no joins and no department filter. strWhere must use
             // the alias a and start with AND.
             string QueryString = @"SELECT * FROM SH_MaterialApplyBuyBill a   with (nolock)  Where 1=1 ";
             if (strWhere != null)
             {
                QueryString += strWhere;
             }

             DataTable data = new DataTable();
             DataSource.Query(QueryString, null, data);
             return data;
         }
         #endregion

         #region 采购员查询申购
         /// <summary>
         /// 复合查询
         /// </summary>
         /// <returns>DataTable</returns>
         public DataTable QueryForCheck( string strWhere)
         {
             // Unlike Query, this selects md.ID as MDID, so DISTINCT leaves one row per detail
             // line rather than per bill. A bill with no detail lines still gives a single row
             // with a null MDID. PurveyCompanyName comes from the supplier matched by PurveyID
             // (h2). Only when h2 is missing does it fall back to the supplier whose CompanyName
             // equals the line's Purvey text (h). Here ApproveResult '2' has no case of its own
             // and shows as not approved.
             string QueryString = @"SELECT DISTINCT a.*,md.ID MDID,p.ParamValueName as BuyClassDes,pr.ProjectName,cp.CompanyName as LaborCompanyName,dp.DepartmentName ProjectDepartment,
CASE WHEN h2.ID IS NULL THEN  h.CompanyName ELSE h2.CompanyName END As PurveyCompanyName, 
CASE WHEN a.ApproveResult='0' then '不同意' when a.ApproveResult='1' then '同意' else  '未审批' end ApproveResultDes,
CASE WHEN a.IsCheck='0' then '未审核' when a.IsCheck='1' then '已审核' when a.IsCheck='2' then '审核中' else '未审核' end IsCheckDes,
CASE WHEN a.CanApplyIn='0' then '不同意' when a.CanApplyIn='1' then '同意' else '同意' end CanApplyInName, b.DepartmentName,b.AncestorName,c.UserName as OperatorName,d.UserName as ApproverName,e.UserName as CheckerName, 
p1.ParamValueName BuyTypeDes,cp.LinkMan,p2.ParamValueName as OutSideApproveResultDes
FROM SH_MaterialApplyBuyBill a   with (nolock)
LEFT JOIN System_Department b   with (nolock) ON a.DepartmentID=b.DepartmentID
LEFT JOIN System_Users c   with (nolock) ON a.OperatorID=c.UserID
LEFT JOIN System_Users d   with (nolock) ON a.ApproverID=d.UserID
LEFT JOIN System_Users e   with (nolock) ON a.CheckerID=e.UserID
LEFT JOIN System_ParamValue p   with (nolock) ON a.BuyClass = p.ParamValue AND p.ParamTypeID = '90100655'
LEFT JOIN System_ParamValue p1   with (nolock) ON a.BuyType = p1.ParamValue AND p1.ParamTypeID = '30502001'
LEFT JOIN System_ParamValue p2   with (nolock) ON a.ApproveResult = p2.ParamValue AND p2.ParamTypeID = '3050202001'
LEFT JOIN Project_ProjectInfo pr   with (nolock) ON a.ProjectID=pr.ID
LEFT JOIN System_Department dp   with (nolock) ON pr.OwnerDepartmentID=dp.DepartmentID
LEFT JOIN CRM_PurveyCompany cp   with (nolock) ON a.LaborCompanyID=cp.ID
LEFT JOIN SH_MaterialApplyBuyBillDetail md with (nolock) ON md.MaterialApplyBuyBillID=a.ID
LEFT JOIN CRM_PurveyCompany h   with (nolock) on h.CompanyName = md.Purvey
LEFT JOIN CRM_PurveyCompany h2 with (nolock) on h2.id = md.PurveyID
LEFT JOIN SH_Material m with (nolock) ON md.MaterialID=m.ID ";
// The same administrator rule as in Query decides whether the department list is looked up.
string userManageDepartmentsID = "";
if (!HttpContext.Current.Session["UserID"].ToString().Equals("1")) //如果当前用户不是系统管理员
{
    //获取当前用户拥有的部门数据
    string iCurUserID = HttpContext.Current.Session["UserID"].ToString();
    userManageDepartmentsID = QueryUserManageDepartmentsID(iCurUserID);
}

if (!string.IsNullOrEmpty(userManageDepartmentsID))
{
    // Here the list goes into an IN clause as bare SQL text, with no exception for bills the user
    // created. A list "3,5" gives "A.DepartmentID IN(3,5)". The fallback "''" gives IN(''), which
    // matches only bills whose DepartmentID is the empty string.
    QueryString += " WHERE A.DepartmentID IN(" + userManageDepartmentsID + ")";
}
else
{
    QueryString += " Where 1=1 ";
}
             if (strWhere != null)
             {
                QueryString += strWhere;
             }
             // Sorting by bill ID descending and then by detail ID keeps each bill's lines
             // together, in the order they were inserted.
             QueryString += " Order By A.ID DESC,md.ID ";

             DataTable data = new DataTable();
             DataSource.Query(QueryString, null, data);
             return data;
         }
     #endregion

         #region 采购员查询申购
         /// <summary>
         /// 复合查询
         /// </summary>
         /// <returns>DataTable</returns>
         public DataTable QueryForInHouse(string strWhere)
         {
             // There is no detail join and no DISTINCT, so the result has one row per bill.
             // BuyTypeDes is worked out inline: '1' becomes the monthly routine label, '2' the
             // urgent label, and anything else ''. StoreHouseName is a constant empty column.
             string QueryString = @"SELECT a.*,p.ParamValueName as BuyClassDes, CASE WHEN a.ApproveResult='0' then '不同意' when a.ApproveResult='1' then '同意' else  '未审批' end ApproveResultDes, 
 CASE WHEN a.IsCheck='0' then '未审核' when a.IsCheck='1' then '已审核' when a.IsCheck='2' then '审核中' else '未审核' end IsCheckDes, 
 b.DepartmentName,c.UserName as OperatorName,d.UserName as ApproverName,e.UserName as CheckerName, 
 CASE WHEN a.BuyType='1' then '月度日常申购' when a.BuyType='2' then '急购' else '' end BuyTypeDes,'' AS StoreHouseName  
FROM SH_MaterialApplyBuyBill a   with (nolock) 
LEFT JOIN System_Department b   with (nolock) ON a.DepartmentID=b.DepartmentID 
LEFT JOIN System_Users c   with (nolock) ON a.OperatorID=c.UserID 
LEFT JOIN System_Users d   with (nolock) ON a.ApproverID=d.UserID 
LEFT JOIN System_Users e   with (nolock) ON a.CheckerID=e.UserID 
LEFT JOIN System_ParamValue p   with (nolock) ON a.BuyClass = p.ParamValue AND p.ParamTypeID = '90100655'";
// The same administrator check and creator exception as in Query decide which bills the user can
// see.
string userManageDepartmentsID = "";
if (!HttpContext.Current.Session["UserID"].ToString().Equals("1")) //如果当前用户不是系统管理员
{
    //获取当前用户拥有的部门数据
    string iCurUserID = HttpContext.Current.Session["UserID"].ToString();
    userManageDepartmentsID = QueryUserManageDepartmentsID(iCurUserID);
}
if (!string.IsNullOrEmpty(userManageDepartmentsID))
{
    QueryString += " LEFT JOIN (SELECT F1 FROM dbo.f_splitstr('" + userManageDepartmentsID + "',',')) split ON split.F1 = A.DepartmentID ";
    QueryString += " WHERE (LEN(split.F1) > 0  OR a.CreaterID=" + HttpContext.Current.Session["UserID"].ToString() + ")";
}
else
{
    QueryString += " Where 1=1 ";
}
// The system parameter read with GetParamValue(30502020L, 39) picks between the two subqueries.
// Both subqueries keep only bills that still have an unfulfilled quantity on at least one line.
if (new SystemParamValue().GetParamValue(30502020L, 39 ) == "1")//未分仓库不能采购
            {

                // Inside the subquery, alias a names the detail table, not the outer bill. The
                // outer a.id is compared with MaterialApplyBuyBillID. A line counts as open when
                // mount minus the summed amount in SH_StoreHouseBill_ApplyBuyDetail is above zero.
                // For example, mount 10 with amounts 4 leaves 6, so the line is open. Amounts
                // totalling 10 leave 0, so it is closed. With no amount rows, ISNULL gives 0 and
                // 10 stays open. This branch also requires CountInBuyBill <= 0.
                QueryString += @"AND a.id IN 
( 
SELECT [MaterialApplyBuyBillID] FROM [SH_MaterialApplyBuyBillDetail] a   with (nolock) 
LEFT JOIN 
( 
 SELECT MaterialApplyBuyDetailID,SUM(amount) AS amount 
FROM SH_StoreHouseBill_ApplyBuyDetail   with (nolock) GROUP BY MaterialApplyBuyDetailID 
) b ON a.id=b.MaterialApplyBuyDetailID 
WHERE mount- ISNULL(amount,0)>0  And a.CountInBuyBill<=0 
) 
";
            }
            else //分仓库类型
            { 
                // This branch has the same open-quantity test without the CountInBuyBill
                // condition, so lines already counted into a buy bill can still keep the bill in
                // the list.
                QueryString += @"AND a.id IN 
( 
SELECT [MaterialApplyBuyBillID] FROM [SH_MaterialApplyBuyBillDetail] a   with (nolock) 
LEFT JOIN 
( 
 SELECT MaterialApplyBuyDetailID,SUM(amount) AS amount 
FROM SH_StoreHouseBill_ApplyBuyDetail   with (nolock) GROUP BY MaterialApplyBuyDetailID 
) b ON a.id=b.MaterialApplyBuyDetailID 
WHERE mount- ISNULL(amount,0)>0 
) 
";
            }
             // strWhere follows the subquery condition, so it should start with AND. An
             // unbracketed OR in it would bind with the conditions before it.
             if (strWhere != null)
             {
                QueryString += strWhere;
             }
             QueryString += " Order By A.ID DESC ";

             DataTable data = new DataTable();
             DataSource.Query(QueryString, null, data);
             return data;
         }
     #endregion

         #region QueryDetail 查询明细

         /// <summary>
         /// 明细查询
         /// </summary>
         /// <param name="strWhere"></param>
         public DataTable QueryDetail(string strWhere)
         {
             // Delegates with no ORDER BY override and StoreHouseID 0. NStockAmount is therefore
             // summed over balance rows whose StoreHouseID is 0.
             return QueryDetailAndOrder(strWhere, "", 0);
         }

         /// <summary>
         /// 明细查询带上order by
         /// </summary>
         /// <param name="strWhere"></param>
         /// <param name="orderby"></param>
         /// <returns></returns>
         public DataTable QueryDetailAndOrder(string strWhere, string orderby)
         {
             // Same as the three-argument overload with StoreHouseID 0.
             return QueryDetailAndOrder(strWhere, orderby, 0);
         }

         /// <summary>
         /// 明细查询带上order by
         /// </summary>
         /// <param name="strWhere"></param>
         /// <param name="orderby"></param>
         /// <param name="StoreHouseID"></param>
         /// <returns></returns>
         public DataTable QueryDetailAndOrder(string strWhere, string orderby, long StoreHouseID)
         {
             // Returns one row per detail line, joined to its bill, material, project, department,
             // unit and supplier. UnitName uses the big-unit name only when the p3 row (parameter
             // type '30502020', ParamValueID 38) has ParamValue 1. That row does not depend on the
             // detail row, so the same choice applies to every line. Supplier columns prefer h2
             // (matched by PurveyID) and fall back to h (matched by a non-empty company name).
             // KCAmount sums Amount-FreezeAmount for the bill's storehouse, so rows of 50/20 and
             // 10/0 give 40. NStockAmount does the same for the StoreHouseID argument, and ISNULL
             // turns no rows into 0.
             string QueryString = @"
                    SELECT DISTINCT a.*,b.MaterialCode,b.AmountLow,b.AmountLow,b.MaterialName,b.Spec,b.RefPrice,b.Unit,b.FileID,CASE p3.ParamValue WHEN 1 THEN cb.ParamValueName  ELSE c.ParamValueName END As UnitName
                    ,d.BillNo,e.ProjectName,b.RefPrice as MaterialPrice,f.DepartmentName ,d.DepartmentID,b.Brand,b.UnitExchangeRatio,b.IsCustomize,
                    /*h.CompanyName As PurveyCompanyName,h.ID As PurveyID,h.LinkMan  --原先用供应商名称匹配，有误，改成ID，为不影响历史数据，顾用case when*/
                    CASE WHEN h2.ID IS NULL THEN  h.CompanyName ELSE h2.CompanyName END As PurveyCompanyName,sh.StoreHouseName,
                    CASE WHEN h2.ID IS NULL THEN  h.ID ELSE h2.ID END As PurveyID,b.IsCustomize,
                    CASE WHEN h2.ID IS NULL THEN  h.LinkMan ELSE h2.LinkMan END As LinkMan,
                    CASE WHEN h2.ID IS NULL THEN  h.Address ELSE h2.Address END SupplierAddress 
                    ,d.MaterialReceiveUserName, d.MaterialReceiveUserPhone,b.MinOrder,cast(b.AmountHigh as float) AmountHighNoDec,i.ParamValueName as MaterialCategoryName
                    ,p1.ParamValueName AS ApplyClassify,p2.ParamValueName AS ApplyType,
                   (select  ISNULL(SUM(Amount-FreezeAmount),0) from  SH_MaterialBalance where MaterialID=b.ID  and StoreHouseID=d.StoreHouseID)  as KCAmount,
                   (select  ISNULL(SUM(Amount-FreezeAmount),0) from  SH_MaterialBalance where MaterialID=b.ID  and StoreHouseID=" + StoreHouseID + @")  as NStockAmount,a.Remark as ApplyBuyDetailRemark
                    FROM SH_MaterialApplyBuyBillDetail a  with (nolock) 
                    JOIN SH_MaterialApplyBuyBill d   with (nolock) ON a.MaterialApplyBuyBillID=d.ID
                    LEFT JOIN Project_ProjectInfo e   with (nolock) ON d.ProjectID=e.ID
                    LEFT JOIN System_Department f   with (nolock) ON d.DepartmentID=f.DepartmentID
                    LEFT JOIN Sh_Material b   with (nolock) ON a.MaterialID=b.ID
                    LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                    LEFT JOIN System_ParamValue cb   with (nolock) ON cb.ParamTypeID='1060' and cb.ParamValueID=a.BigUnit 
                    LEFT JOIN CRM_PurveyCompany h   with (nolock) on h.CompanyName = a.Purvey and ISNULL(h.CompanyName,'') !=''
                    LEFT JOIN CRM_PurveyCompany h2 with (nolock) on h2.id = a.PurveyID
                    LEFT JOIN (SELECT ParamValue,ParamValueName FROM System_ParamValue with (nolock) WHERE ParamTypeID='3050200525') i on a.MaterialCategory=i.ParamValue
                    LEFT JOIN System_ParamValue p1 WITH(NOLOCK) ON d.BuyClass = p1.ParamValue AND p1.ParamTypeID = '90100655'
                    LEFT JOIN System_ParamValue p2 WITH(NOLOCK) ON d.BuyType = p2.ParamValue AND p2.ParamTypeID = '30502001'
                    LEFT JOIN System_ParamValue p3 WITH(NOLOCK) ON p3.ParamTypeID = '30502020' AND p3.ParamValueID=38
                    LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON d.StoreHouseID = sh.ID
                    ";
             // The caller's fragment follows "Where 1=1 ". It can refer to aliases a, d, e, f, b,
             // c, cb, h, h2, i, p1, p2, p3 and sh.
             QueryString += " Where 1=1 ";
             if (strWhere != null)
             {
                QueryString += strWhere;
             }

             //合约规划版筛选掉已经生成采购的物料
             if (new SystemParamValue().GetParamValue(30502020L, 39 ) == "1")
             {
                 QueryString += " And a.CountInBuyBill<=0";
             }


             // Without an explicit order, lines are grouped by material and then by insertion ID.
             // orderby is pasted as raw SQL after "Order By".
             if (string.IsNullOrEmpty(orderby))
             {
                 orderby = "A.MaterialID,A.ID";
             }
             QueryString += " Order By " + orderby;

             DataTable data = new DataTable();
             DataSource.Query(QueryString, null, data);
             return data;
         }

         /// <summary>
         /// 明细查询根据DetailID
         /// </summary>
         /// <param name="strWhere"></param>
         public DataTable QueryDetailByDetailIDs(string strWhere)
         {
             // Adds no ID filter of its own: the lines returned are the ones strWhere selects
             // after "Where 1=1 ". NStockAmount comes from a grouped subquery over balance rows
             // with Amount > 0 only, keyed by material and the bill's storehouse. Rows of 30/5 and
             // 0/0 therefore give 25, because the zero row is excluded. ISNULL gives 0 when
             // nothing matches.
             string QueryString = @"SELECT a.ID,a.MaterialApplyBuyBillID,a.Mount,a.CountInBuyBill,a.BigUnit,a.Remark,b.IsCustomize,d.StoreHouseID,sh.StoreHouseName,a.MaterialID,b.MaterialCode,b.MaterialName,b.Brand,b.Spec,c.ParamValueName AS UnitName,
	                    d.BillNo,a.Price,b.RefPrice as MaterialPrice,b.UnitExchangeRatio,a.DemandInDate,d.DepartmentID,f.DepartmentName,d.MaterialReceiveUserName, d.MaterialReceiveUserPhone,sh.StoreHouseAddress,
	                     ISNULL(kc.KCAmount,0) AS NStockAmount,cpc.CompanyName,a.Remark as ApplyBuyDetailRemark
                       FROM SH_MaterialApplyBuyBillDetail a  WITH(NOLOCK) 
                       JOIN SH_MaterialApplyBuyBill d  WITH(NOLOCK) ON a.MaterialApplyBuyBillID=d.ID
                       LEFT JOIN System_Department f  WITH(NOLOCK) ON d.DepartmentID=f.DepartmentID
                       LEFT JOIN Sh_Material b  WITH(NOLOCK) ON a.MaterialID=b.ID
                       LEFT JOIN System_ParamValue c  WITH(NOLOCK) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                       LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON d.StoreHouseID = sh.ID
                       LEFT JOIN CRM_PurveyCompany cpc WITH(NOLOCK) ON a.PurveyID = cpc.ID
                       LEFT JOIN (SELECT StoreHouseID,MaterialID,SUM(Amount-FreezeAmount) AS KCAmount FROM  SH_MaterialBalance WITH(NOLOCK) WHERE Amount > 0 GROUP BY StoreHouseID,MaterialID) kc ON a.MaterialID=kc.MaterialID AND d.StoreHouseID=kc.StoreHouseID
                    Where 1=1 " + strWhere;

             DataTable data = new DataTable();
             DataSource.Query(QueryString, null, data);
             return data;
         }
         #endregion

         #region 查询预算信息
         /// <summary>
         /// Sends two SELECTs in one batch: first the budget rows for the bill, then the bill's
         /// DepMemberNum. When BillType is "0", DepMemberNum is read from SH_MaterialApplyBuyBill.
         /// For any other value it is read from SH_MaterialBuyBill. Both parameters go over as
         /// text.
         /// </summary>
         public DataSet QueryBudgetInfo(string BillType, string BillID)
         {
             string QueryString = @"SELECT * FROM SH_MaterialApplyBuyBillBudget  A  WHERE BillType=@BillType AND BillID=@BillID 
";
             if (BillType == "0")
             {
                 QueryString += @" SELECT DepMemberNum FROM SH_MaterialApplyBuyBill WHERE ID =@BillID";
             }
             else
             {
                 QueryString += @" SELECT DepMemberNum FROM SH_MaterialBuyBill WHERE ID =@BillID";
             }
             
             ParameterList pl = new ParameterList();
             AddText(pl, "@BillType", BillType);
             AddText(pl, "@BillID", BillID);
             DataSet data = new DataSet();
             DataSource.QueryDataSet(QueryString, pl, data);
             return data;
         }
         #endregion

         #region 申购审批打印查询
         /// <summary>
         /// 申购审批打印查询
         /// </summary>
         /// <param name="condition"></param>
         /// <returns></returns>
         public DataTable MaterialApplyPrintQuery(string condition)
         {
             // The condition is parsed with '§' between pairs and '=' between key and value, with
             // URL decoding. Only the BillIDs entry is read and sent to the stored procedure as a
             // 4000-character NVarChar. The ReturnCode is not checked, and the table the procedure
             // filled is returned as is.
             Hashtable objHash = new Hashtable();
             objHash = StringToHashTable(condition, '§', '=', true);

             ParameterList pl = new ParameterList();
             pl.addParameter("@BillIDs", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(objHash["BillIDs"]));
             DataTable data = new DataTable();
             ReturnCode rs = DataSource.RunProc("SH_MaterialApplyPrintQuery", pl, data);
             return data;
         }
         #endregion
         /// <summary>
         /// This overload builds its own query instead of delegating like the one-argument
         /// QueryDetail. Price, Mount and TotalPrice are cast to decimal(20,2). CONVERT style 121
         /// cut to ten characters keeps only the year-month-day part of each date. The CP join
         /// matches supplier price records by material and by company name equal to the line's
         /// Purvey text. Several matching records repeat the line, because there is no DISTINCT.
         /// </summary>
         public DataTable QueryDetail(string strWhere,string orderBy)
         {
             StringBuilder sbSql = new StringBuilder();
             sbSql.AppendLine("select A .ID, cast(A.[Price] as decimal(20,2))AS Price,cast( A.[Mount] as decimal(20,2)) as Mount,QualityRequire,");
             sbSql.AppendLine("     cast( A.[TotalPrice] as decimal(20,2)) AS TotalPrice,f.UserName as OperatorName,");
             sbSql.AppendLine("     mc.AncestorName,mc.ClassName,");
             sbSql.AppendLine("     A.[Usage],CONVERT(VARCHAR(10),A.[DemandInDate],121)AS DemandInDate,A.[Remark],");
             sbSql.AppendLine("     C.[MaterialCode], C.[MaterialName],C.[Spec],E.[ParamValueName] AS Unit,A.Purvey,");
             sbSql.AppendLine("     CONVERT(VARCHAR(10),B.ApplyBuyDate,121)AS ApplyBuyDate	,A.materialApplyBuyBillID,");
             sbSql.AppendLine("     B.MaterialReceiveUserName,B.MaterialReceiveUserPhone,B.MaterialReceiveAddress,");
             sbSql.AppendLine("     B.ServiceManagerName,B.[BillNo],D.AncestorName as DepartmentName,a.RefPrice,");
             sbSql.AppendLine("     B.ApproveDate,g.UserName as ApproverName,b.CheckDate,h.UserName as CheckerName,b.MaterialReceiveUserName,b.MaterialReceiveUserPhone,b.MaterialReceiveAddress,b.InvoiceName,b.InvoiceType ,");
             // IsCheck and ApproveResult are compared with numbers here, while the other queries
             // compare them with quoted strings.
             sbSql.AppendLine("     CASE b.IsCheck       WHEN 0 then '未审核' when 1 then '已审核' when  2 then '审核中' else '未审核'  end IsCheckName,");
             sbSql.AppendLine("     CASE b.ApproveResult WHEN 0 then '不同意' when 1 then '同意'   else  '未审批' end ApproveResultName ,c.Brand ,");
             sbSql.AppendLine("     CONVERT(VARCHAR(10),CP.ExpiryDate,120) as ExpiryDate ");
             sbSql.AppendLine("FROM [SH_MaterialApplyBuyBillDetail] A   with (nolock) ");
             sbSql.AppendLine("     LEFT JOIN [SH_MaterialApplyBuyBill] B   with (nolock) ON A.[MaterialApplyBuyBillID]=B.[ID]");
             sbSql.AppendLine("     LEFT JOIN [SH_Material] C   with (nolock) ON A.[MaterialID]=C.[ID]");
             sbSql.AppendLine("     LEFT JOIN SH_MaterialClass mc with (nolock) on C.MaterialClassID=mc.ID");
             sbSql.AppendLine("     LEFT JOIN (select  s.ExpiryDate,s.MaterialID,s.Price,c.CompanyName  from SH_MaterialPurveyCompany s   with (nolock) inner join CRM_PurveyCompany c   with (nolock) on c.ID=s.PurveyID) CP ");
             sbSql.AppendLine("     ON CP.[MaterialID]=C.[ID] and CP.CompanyName=A.Purvey  ");
             sbSql.AppendLine("     LEFT JOIN [System_Department] D   with (nolock) ON B.[DepartmentID]=D.[DepartmentID]");
             sbSql.AppendLine("     LEFT JOIN [System_ParamValue] E   with (nolock) ON ( C.Unit=E.ParamValue AND E.ParamTypeID=1060 )");
             sbSql.AppendLine("     LEFT JOIN System_Users f   with (nolock) ON b.OperatorID=f.UserID ");
             sbSql.AppendLine("     LEFT JOIN System_Users g   with (nolock) ON b.ApproverID=g.UserID ");
             sbSql.AppendLine("     LEFT JOIN System_Users h  with (nolock)  ON b.CheckerID =h.UserID ");

             sbSql.AppendLine("where 1=1 ");
             // strWhere follows "where 1=1" on a new line and should start with AND. A null
             // strWhere only adds a line break.
             sbSql.AppendLine(strWhere);
             // Unlike QueryDetailAndOrder, there is no default order, so an empty orderBy leaves
             // the row order to the database.
             if (!string.IsNullOrEmpty(orderBy))
                sbSql.AppendLine("order by "+orderBy);

             DataTable data = new DataTable();
             DataSource.Query(sbSql.ToString(), null, data);
             return data;
         }
         #endregion

         #region 判断单据号是否存在
         /// <summary>
         /// Returns true if any bill, in any state, already uses BillNo. A null BillNo is looked up
         /// as "". add and SaveMaterialApplyBill call this only when creating a bill.
         /// </summary>
         private bool IsExistBillNo(string BillNo)
         {
             string DeleteString = @"SELECT 1 FROM SH_MaterialApplyBuyBill A   with (nolock) WHERE  A.BillNo=@BillNo 
";
             ParameterList pl = new ParameterList();
             pl.addParameter("@BillNo", SqlDbType.VarChar, -1, BillNo ?? "");

             //查询
             DataTable data = new DataTable();
             DataSource.Query(DeleteString, pl, data);
             if (data.Rows.Count > 0)
                 return true;
             else
                 return false;
         }
         #endregion

         #region Add 新增
         /// <summary>
         /// 新增
         /// </summary>
         /// <returns>int</returns>
         public int add(string BillNo, bool IsManuCode, string DepartmentID, string OperatorID, string Remark, string[] BillDetails, string BuyType
                        , string ApplyBuyDate, string BuyClass, string ServiceManagerName, string MaterialReceiveUserID, string MaterialReceiveUserName, string MaterialReceiveUserPhone
                        , string MaterialReceiveAddress, string ProjectID, string LaborCompanyID, string MaterialComeinDate, string BidSection, string OperatorPhone
                        , string StoreHouseID, string StoreHouseName, string InvoiceType, string InvoiceName, string PurchaseWay, string PlanSection
                        , string BudgetPlanID, string BudgetPlanName, string BudgetItemCode, string BudgetItemName, string DepMemberNum
                        , string[] BudgetInfoDetails)
         {
             // Returns -1 (this month closed), -2 (last month not closed), -3 (bill number taken),
             // -4 (storehouse not found) or -7 (mixed material classes), in that order of checks.
             // Otherwise it returns Execute's code. When the number is generated, BillNo must hold
             // three '&'-separated parts, which go to ConfirmRoleCode with "30502005". Its result
             // replaces BillNo before the duplicate check.
             if (!IsManuCode)
             {
                 BillNo = PublicFuction.ConfirmRoleCode("30502005",
                     BillNo.Split('&')[0], BillNo.Split('&')[1], BillNo.Split('&')[2]);
             }

             // Month-closing checks run only when parameter ("30502020", "4") is "1". A closed
             // current month is tested first, so -1 wins over -2.
             if (new SystemParamValue().getParamValue("30502020", "4") == "1")
             {
                 if (MonthClosing.IsThisMonthClosing(ApplyBuyDate.ToString(), StoreHouseID, "0"))
                 {
                     return -1;
                 }
                 else if (!MonthClosing.IsLastMonthClosing(ApplyBuyDate.ToString(), StoreHouseID, "0"))
                 {
                     return -2;
                 }
             }

             //判断单據號在資料庫是否存在吧
             if (IsExistBillNo(BillNo))
             {
                 return -3;
             }

             //判断仓库是否存在
             if (new StoreHouse().IsExistStoreHouse(StoreHouseID, StoreHouseName) == false)
             {
                 return -4;
             }

             // CreaterID is read from the session further down rather than from a method argument.
             string InserSql = @"INSERT INTO SH_MaterialApplyBuyBill(BillNo,DepartmentID,OperatorID,Remark,BuyType,ApplyBuyDate,BuyClass,ServiceManagerName, MaterialReceiveUserID, 
                            MaterialReceiveUserName, MaterialReceiveUserPhone, MaterialReceiveAddress, ProjectID, LaborCompanyID, MaterialComeinDate, BidSection,OperatorPhone,StoreHouseID,
                            StoreHouseName,InvoiceType,InvoiceName,PurchaseWay,PlanSection,BudgetPlanID, BudgetPlanName, BudgetItemCode, BudgetItemName,CreaterID,DepMemberNum) 
                            VALUES(@BillNo,@DepartmentID,@OperatorID,@Remark,@BuyType,@ApplyBuyDate,@BuyClass,@ServiceManagerName,@MaterialReceiveUserID,@MaterialReceiveUserName,@MaterialReceiveUserPhone,@MaterialReceiveAddress,@ProjectID,@LaborCompanyID,@MaterialComeinDate,@BidSection,@OperatorPhone,@StoreHouseID,@StoreHouseName,@InvoiceType,@InvoiceName,@PurchaseWay,@PlanSection,@BudgetPlanID,@BudgetPlanName,@BudgetItemCode,@BudgetItemName,@CreaterID,@DepMemberNum)";
             // These T-SQL variables are shared by every detail statement in the batch. A SELECT
             // assignment that finds no row leaves a variable unchanged. So a material code with
             // no match keeps the previous line's @MaterialID, UnitExchangeRatio, BigUnit and
             // MaterialCategory, or NULL on the first line.
             string sql = @"declare @MaterialID bigint 
declare @BillID bigint 
 declare @UnitExchangeRatio bigint 
 declare @MaterialCategory varchar(20) 
 declare @BigUnit varchar(20) 
 declare @ApplyPrice money 
";
             ParameterList pl = new ParameterList();
             AddText(pl, "@BillNo", BillNo);
             AddText(pl, "@DepartmentID", DepartmentID);
             AddText(pl, "@OperatorID", OperatorID);
             AddText(pl, "@Remark", Remark);
             AddText(pl, "@BuyType", BuyType);
             AddText(pl, "@ApplyBuyDate", ApplyBuyDate);
             AddText(pl, "@BuyClass", BuyClass);
             AddText(pl, "@ServiceManagerName", ServiceManagerName);
             AddText(pl, "@MaterialReceiveUserID", MaterialReceiveUserID);
             AddText(pl, "@MaterialReceiveUserName", MaterialReceiveUserName);
             AddText(pl, "@MaterialReceiveUserPhone", MaterialReceiveUserPhone);
             AddText(pl, "@MaterialReceiveAddress", MaterialReceiveAddress);
             AddText(pl, "@ProjectID", ProjectID);
             AddText(pl, "@LaborCompanyID", LaborCompanyID);
             AddText(pl, "@MaterialComeinDate", MaterialComeinDate);
             AddText(pl, "@BidSection", BidSection);
             AddText(pl, "@OperatorPhone", OperatorPhone);
             AddText(pl, "@StoreHouseID", StoreHouseID);
             AddText(pl, "@StoreHouseName", StoreHouseName);
             AddText(pl, "@InvoiceType", InvoiceType);
             AddText(pl, "@InvoiceName", InvoiceName);
             AddText(pl, "@PurchaseWay", PurchaseWay);
             AddText(pl, "@PlanSection", PlanSection);
             AddText(pl, "@BudgetPlanID", BudgetPlanID);
             AddText(pl, "@BudgetPlanName", BudgetPlanName);
             AddText(pl, "@BudgetItemCode", BudgetItemCode);
             AddText(pl, "@BudgetItemName", BudgetItemName);
             AddText(pl, "@CreaterID", System.Web.HttpContext.Current.Session["UserID"].ToString());
             AddText(pl, "@DepMemberNum", DepMemberNum);
             // The indexes are appended to parameter names so each line gets its own set, for
             // example @Price0 and @Price1. budgetIndex is separate because budget rows use
             // different name prefixes.
             int detailIndex = 0;
             int budgetIndex = 0;

             string checkMateriCodeSql = string.Empty;

             // Each BillDetails entry is an '&'-separated row with at least 25 fields, indexes 0
             // to 24. This loop never reads fields 0 and 15. A shorter row throws
             // IndexOutOfRangeException before anything is sent to the database.
             if (BillDetails != null)
             {
             foreach (string one in BillDetails)
             {
                            string[] temp = one.Split('&');
                            string MaterialCodes = temp[1];
                            string RefPrice = temp[2];
                            string Price = temp[3];
                            string ApplyAmount = temp[4];
                            string TotalPrice = temp[5];
                            string Usage = temp[6];
                            string QualityRequire = temp[7];
                            string DemandInDate = temp[8];
                            string Remark2 = temp[9];
                            string CheckAmount = temp[10];
                            string StockAmount = temp[11];
                            // An empty stock quantity is stored as "0" instead of the empty string
                            // that AddText would send.
                            if (string.IsNullOrEmpty(StockAmount))
                                StockAmount = "0";
                            string Purvey = temp[12];
                            string PurveyPhone = temp[13];
                            string OverIntroduction = temp[14];
                            string PurveyID = temp[16];
                            string MinTotalPrice = temp[17];
                            string MaxTotalPrice = temp[18];
                            // IsSelfBuy, BudgetPrice and OutBudget are converted to numbers here
                            // and pasted into the SQL as literals rather than parameters.
                            int IsSelfBuy = PublicFuction.CNullToInt(temp[19]);
                            string CustomizeInfo = PublicFuction.CNullToStr(temp[20]);
                            string BudgetCode = temp[21];
                            string BudgetName = temp[22];
                            decimal BudgetPrice = PublicFuction.CNullToDec(temp[23]);
                            int OutBudget = PublicFuction.CNullToInt(temp[24]);

                // For each line, the batch finds the material by code, then re-reads @BillID by
                // BillNo from the header inserted at the start of the batch. It then inserts the
                // detail with the material's UnitExchangeRatio, BigUnit and MaterialCategory.
                // Finding @BillID by number depends on BillNo being unique, which the earlier -3
                // check supports.
                sql = sql +" select @MaterialID=ID,@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit,@MaterialCategory=MaterialCategory from sh_material   with (nolock) where materialcode="
					+AddText(pl, "@MaterialCode" + detailIndex, MaterialCodes)
					+" select @BillID=ID from sh_materialapplybuybill   with (nolock) where BillNo=@BillNo"
					+" insert into sh_materialapplybuybilldetail(materialapplybuybillid,materialid,UnitExchangeRatio,BigUnit,price,mount,TotalPrice,remark,usage,demandindate,CheckAmount,Purvey,PurveyPhone,QualityRequire,RefPrice,StockAmount,OverIntroduction,MaterialCategory,PurveyID,MinTotalPrice,MaxTotalPrice,IsSelfBuy,CustomizeInfo,BudgetCode,BudgetName,BudgetPrice,outBudget)values(@BillID,@MaterialID,@UnitExchangeRatio,@BigUnit,"
					+ AddText(pl, "@Price" + detailIndex, Price)
					+","
					+ AddText(pl, "@Mount" + detailIndex, ApplyAmount)
					+","
					+ AddText(pl, "@TotalPrice" + detailIndex, TotalPrice)
					+","
					+AddText(pl, "@DetailRemark" + detailIndex, Remark2)
					+","
					+AddText(pl, "@Usage" + detailIndex, Usage)
					+","
					+AddText(pl, "@DemandInDate" + detailIndex, DemandInDate)
					+","
					+AddText(pl, "@CheckAmount" + detailIndex, CheckAmount)
					+","
					+AddText(pl, "@Purvey" + detailIndex, Purvey)
					+","
					+AddText(pl, "@PurveyPhone" + detailIndex, PurveyPhone)
					+","
					+AddText(pl, "@QualityRequire" + detailIndex, QualityRequire)
					+","
					+ AddText(pl, "@RefPrice" + detailIndex, RefPrice) //市场参考价
					+","
					+AddText(pl, "@StockAmount" + detailIndex, StockAmount) //库存数量  **此处填写的是申购时的库存数量,此库存数量为申购时该物料总仓库库存数量,不受过滤条件影响
					+","
					+AddText(pl, "@OverIntroduction" + detailIndex, OverIntroduction)
					+",@MaterialCategory,"
					+AddText(pl, "@PurveyID" + detailIndex, PurveyID)
					+","
					+AddText(pl, "@MinTotalPrice" + detailIndex, MinTotalPrice)
					+","
					+AddText(pl, "@MaxTotalPrice" + detailIndex, MaxTotalPrice) //最高价
					+","
					+IsSelfBuy
					+","
                    +AddText(pl, "@CustomizeInfo" + detailIndex, CustomizeInfo)   //定制物料备用
					+","
					+AddText(pl, "@BudgetCode" + detailIndex, BudgetCode)
					+","
					+AddText(pl, "@BudgetName" + detailIndex, BudgetName)
                    + ","
                    + BudgetPrice
                    + ","
                    + OutBudget
					+") ";
                detailIndex++;

                // Builds the quoted, comma-terminated code list that IsSameMaterialClass expects.
                // Codes A1 and B'2 give "'A1','B''2',", with the inner quote doubled.
                checkMateriCodeSql += "'" + MaterialCodes.Replace("'", "''") + "',";
             }
             }

             // The class check runs after the SQL text is built but before Execute. Returning -7
             // here therefore writes nothing.
             if (IsSameMaterialClass(checkMateriCodeSql).Code < 0)
             {
                 return -7;
             }

             // Each budget entry has five '&'-separated fields: ClassType, ItemCode, ItemName,
             // AfterMoney and ThisMoney. BillType 0 in the INSERT is the same value
             // QueryBudgetInfo uses for requisition bills.
             if (BudgetInfoDetails != null)
             {
                        foreach (string one in BudgetInfoDetails)
                        {
                            //任务完成情况
                            string[] temp = one.Split('&');
                            string ClassType = temp[0];
                            string ItemCode = temp[1];
                            string ItemName = temp[2];
                            string AfterMoney = temp[3];
                            string ThisMoney = temp[4];
                // @BillID is the value left by the detail statements earlier in the batch. This
                // INSERT only has a bill ID when at least one detail line was processed.
                sql += @"INSERT INTO SH_MaterialApplyBuyBillBudget(BillType,BillID,ClassType,BudgetItemCode,BudgetItemName,AfterMoney,ThisMoney) VALUES
                        (0,@BillID," + AddText(pl, "@ClassType" + budgetIndex, ClassType) + "," + AddText(pl, "@ItemCode" + budgetIndex, ItemCode) + "," + AddText(pl, "@ItemName" + budgetIndex, ItemName) + "," + AddText(pl, "@AfterMoney" + budgetIndex, AfterMoney) + "," + AddText(pl, "@ThisMoney" + budgetIndex, ThisMoney) + ")";
                budgetIndex++;
             }
             }

             // The batch order is: header INSERT, variable declarations, detail INSERTs, budget
             // INSERTs, then the total update. @ApplyPrice is declared in the sql part, which is
             // why the total statements come after it.
             InserSql += sql ;

             InserSql += @" SELECT @ApplyPrice=SUM(Price * Mount)  from Sh_MaterialApplyBuyBillDetail  WHERE MaterialApplyBuybillID=@BillID  GROUP BY MaterialApplyBuyBillID 
";
             // Turns a NULL total, from a bill with no lines, into 0.00 before it is written to
             // the header.
             InserSql += @" SELECT @ApplyPrice=ISNULL(@ApplyPrice,0.00)";

             InserSql += @" UPDATE SH_MaterialApplyBuyBill SET ApplyPrice=@ApplyPrice WHERE ID=@BillID";

             // Header, details, budget rows and total go to the database as one transaction in a
             // single Execute call.
             InserSql = @"BEGIN TRANSACTION 
" + InserSql + @" 
COMMIT TRANSACTION";

             //插入
             ReturnCode rs = new ReturnCode();
             rs = DataSource.Execute(InserSql, pl);

             return rs.Code;
         }
         #endregion

         #region Save 新增/修改
         /// <summary>
         /// 新增/修改
         /// </summary>
         /// <returns>int</returns>
         public ReturnCode SaveMaterialApplyBill(SH_MaterialApplyBuyBillModel e, List<SH_MaterialApplyBuyBillDetailModel> list, bool IsManuCode)
         {
             // Returns a ReturnCode. Every rejection and every exception uses Code -100 and puts
             // the reason in Summary. Unlike add and update, this path does no storehouse check
             // and no material-class check. It takes ApplyPrice from the model instead of summing
             // the lines, and it does not touch budget rows.
             ReturnCode rs = new ReturnCode();
             try
             {
                 if (new SystemParamValue().getParamValue("30502020", "4") == "1")
                 {
                     if (MonthClosing.IsThisMonthClosing(e.ApplyBuyDate.ToString(), e.StoreHouseID.ToString(), "0"))
                     {
                         rs.Code = -100;
                         rs.Summary = "本月已经结账,不能操作";
                         return rs;
                     }
                     else if (!MonthClosing.IsLastMonthClosing(e.ApplyBuyDate.ToString(), e.StoreHouseID.ToString(), "0"))
                     {
                         rs.Code = -100;
                         rs.Summary = "上月没有结账,不能操作";
                         return rs;
                     }
                 }

                 string strSql = "DECLARE @BillID BIGINT \r\n";
                 // A positive ID means the bill already exists and is updated. Any other ID,
                 // including 0, creates a new bill.
                 if (e.ID > 0) //修改
                 {
                     DataTable d = new DataTable();
                     // e.ID is a number, so it is pasted into the text. The bill is refused only
                     // when IsCheck is exactly "1". Submitted bills (IsCheck "2") can still be
                     // edited here.
                     string QuerySql = @"SELECT IsCheck FROM SH_MaterialApplyBuyBill   with (nolock) WHERE ID=" + e.ID;
                     DataSource.Query(QuerySql, null, d);
                     if (d.Rows.Count == 1 && d.Rows[0]["IsCheck"].ToString() == "1")
                     {
                         rs.Code = -100;
                         rs.Summary = "申购单已审核,不能修改";
                         return rs;
                     }

                     strSql += @"SELECT @BillID=" + e.ID;
                     // The header is updated and then all of the bill's existing lines are
                     // deleted. list must therefore hold the full replacement set of lines, not
                     // just the changed ones.
                     strSql += @"
                        UPDATE SH_MaterialApplyBuyBill SET DepartmentID=@DepartmentID,OperatorID=@OperatorID,Remark=@Remark,BuyType=@BuyType,ApplyBuyDate=@ApplyBuyDate,ApplyPrice=@ApplyPrice,BuyClass=@BuyClass,ServiceManagerName=@ServiceManagerName, MaterialReceiveUserID=@MaterialReceiveUserID, 
                            MaterialReceiveUserName=@MaterialReceiveUserName,MaterialReceiveUserPhone=@MaterialReceiveUserPhone,MaterialReceiveAddress=@MaterialReceiveAddress, ProjectID=@ProjectID, LaborCompanyID=@LaborCompanyID, MaterialComeinDate=@MaterialComeinDate, BidSection=@BidSection,OperatorPhone=@OperatorPhone,StoreHouseID=@StoreHouseID,
                            StoreHouseName=@StoreHouseName,InvoiceType=@InvoiceType,InvoiceName=@InvoiceName,PurchaseWay=@PurchaseWay,PlanSection=@PlanSection,BudgetPlanID=@BudgetPlanID, BudgetPlanName=@BudgetPlanName,BudgetItemCode=@BudgetItemCode,BudgetItemName=@BudgetItemName,DepMemberNum=@DepMemberNum
                        WHERE ID=@BillID

                        DELETE FROM SH_MaterialApplyBuyBillDetail WHERE MaterialApplyBuyBillID=@BillID
                    ";

                 }
                 else //新增
                 {
                     // The same three-part '&' format as in add is needed when the number is
                     // generated.
                     if (!IsManuCode)
                         e.BillNo = PublicFuction.ConfirmRoleCode("30502005", e.BillNo.Split('&')[0], e.BillNo.Split('&')[1], e.BillNo.Split('&')[2]);

                     //判断单據號在資料庫是否存在
                     if (IsExistBillNo(e.BillNo))
                     {
                         rs.Code = -100;
                         rs.Summary = "单据号已存在";
                         return rs;
                     }

                     // After the INSERT, @BillID is found again by BillNo so the detail INSERTs
                     // below can use it.
                     strSql += @"INSERT INTO SH_MaterialApplyBuyBill
                                (
                                    BillNo,DepartmentID,OperatorID,Remark,BuyType,ApplyBuyDate,ApplyPrice,BuyClass,ServiceManagerName, MaterialReceiveUserID, 
                                    MaterialReceiveUserName, MaterialReceiveUserPhone, MaterialReceiveAddress, ProjectID, LaborCompanyID, MaterialComeinDate, BidSection,OperatorPhone,StoreHouseID,
                                    StoreHouseName,InvoiceType,InvoiceName,PurchaseWay,PlanSection,BudgetPlanID, BudgetPlanName, BudgetItemCode, BudgetItemName,CreaterID,DepMemberNum
                                ) 
                               VALUES
                                (     
                                    @BillNo,@DepartmentID,@OperatorID,@Remark,@BuyType,@ApplyBuyDate,@ApplyPrice,@BuyClass,@ServiceManagerName,@MaterialReceiveUserID,
                                    @MaterialReceiveUserName,@MaterialReceiveUserPhone,@MaterialReceiveAddress,@ProjectID,@LaborCompanyID,@MaterialComeinDate,@BidSection,@OperatorPhone,@StoreHouseID,
                                    @StoreHouseName,@InvoiceType,@InvoiceName,@PurchaseWay,@PlanSection,@BudgetPlanID,@BudgetPlanName,@BudgetItemCode,@BudgetItemName,@CreaterID,@DepMemberNum
                                )
                            SELECT @BillID=ID FROM  SH_MaterialApplyBuyBill WHERE BillNo=@BillNo ";
                 }

                 // Unlike AddText, these parameters have explicit types and sizes, such as BigInt
                 // for IDs and VarChar(100) for BillNo. The ID and date values reach the database
                 // typed.
                 ParameterList pl = new ParameterList();
                 pl.addParameter("@BillNo", SqlDbType.VarChar, 100, e.BillNo);
                 pl.addParameter("@DepartmentID", SqlDbType.VarChar, 16, e.DepartmentID);
                 pl.addParameter("@OperatorID", SqlDbType.BigInt, 0, e.OperatorID);
                 pl.addParameter("@BuyClass", SqlDbType.VarChar, 10, e.BuyClass);
                 pl.addParameter("@BuyType", SqlDbType.VarChar, 10, e.BuyType);
                 pl.addParameter("@ApplyBuyDate", SqlDbType.DateTime, 0, e.ApplyBuyDate);
                 pl.addParameter("@ApplyPrice", SqlDbType.Money, 0, e.ApplyPrice);
                 pl.addParameter("@ServiceManagerName", SqlDbType.NVarChar, 50, e.ServiceManagerName);
                 pl.addParameter("@MaterialReceiveUserID", SqlDbType.BigInt, 0, e.MaterialReceiveUserID);
                 pl.addParameter("@MaterialReceiveUserName", SqlDbType.NVarChar, 100, e.MaterialReceiveUserName);
                 pl.addParameter("@MaterialReceiveUserPhone", SqlDbType.NVarChar, 100, e.MaterialReceiveUserPhone);
                 pl.addParameter("@MaterialReceiveAddress", SqlDbType.NVarChar, 512, e.MaterialReceiveAddress);
                 pl.addParameter("@ProjectID", SqlDbType.BigInt, 0, e.ProjectID);
                 pl.addParameter("@LaborCompanyID", SqlDbType.BigInt, 0, e.LaborCompanyID);
                 pl.addParameter("@MaterialComeinDate", SqlDbType.VarChar, 0, e.MaterialComeinDate);
                 pl.addParameter("@BidSection", SqlDbType.VarChar, 100, e.BidSection);
                 pl.addParameter("@OperatorPhone", SqlDbType.VarChar, 20, e.OperatorPhone);
                 pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, e.StoreHouseID);
                 pl.addParameter("@StoreHouseName", SqlDbType.VarChar, 500, e.StoreHouseName);
                 pl.addParameter("@InvoiceType", SqlDbType.VarChar, 500, e.InvoiceType);
                 pl.addParameter("@InvoiceName", SqlDbType.VarChar, 500, e.InvoiceName);
                 pl.addParameter("@PurchaseWay", SqlDbType.VarChar, 20, e.PurchaseWay);
                 pl.addParameter("@PlanSection", SqlDbType.VarChar, 20, e.PlanSection);
                 pl.addParameter("@BudgetPlanID", SqlDbType.VarChar, 50, e.BudgetPlanID);
                 pl.addParameter("@BudgetPlanName", SqlDbType.VarChar, 50, e.BudgetPlanName);
                 pl.addParameter("@BudgetItemCode", SqlDbType.VarChar, 50, e.BudgetItemCode);
                 pl.addParameter("@BudgetItemName", SqlDbType.VarChar, 50, e.BudgetItemName);
                 pl.addParameter("@CreaterID", SqlDbType.BigInt, 0, e.CreaterID);
                 pl.addParameter("@DepMemberNum", SqlDbType.BigInt, 0, e.DepMemberNum);
                 pl.addParameter("@Remark", SqlDbType.NVarChar, 250, e.Remark);

                 int detailIndex = 0;
                 // list must not be null; an empty list saves a bill with no lines. Each line is
                 // an INSERT…SELECT from SH_Material by MaterialID. A MaterialID with no material
                 // row inserts nothing and raises no error. Price, Mount, CheckAmount and
                 // StockAmount are pasted as numbers. TotalPrice is worked out in C#, so Price 2.5
                 // with Mount 4 gives 10. IsSelfBuy and the budget fields are not written on this
                 // path.
                 foreach (SH_MaterialApplyBuyBillDetailModel one in list)
                 {
                     strSql += @"
                    INSERT INTO SH_MaterialApplyBuyBillDetail
                    (MaterialApplyBuyBillID,MaterialID,UnitExchangeRatio,BigUnit,RefPrice,Price,Mount,TotalPrice,Remark,Usage,DemandinDate,CheckAmount,Purvey,PurveyPhone,QualityRequire,StockAmount,OverIntroduction,MaterialCategory,PurveyID,MinTotalPrice,MaxTotalPrice)
                    SELECT 
                    @BillID,sm.ID,sm.UnitExchangeRatio,sm.BigUnit,sm.RefPrice,"
                             + one.Price + "," + one.Mount + "," + PublicFuction.CNullToDec(one.Price * one.Mount) + "," + AddText(pl, "@Remark_" + detailIndex, Convert.ToString(one.Remark)) + "," + AddText(pl, "@Usage_" + detailIndex, Convert.ToString(one.Usage)) + ","
                             + AddText(pl, "@DemandInDate_" + detailIndex, Convert.ToString(one.DemandInDate)) + ", " + one.CheckAmount + ", " + AddText(pl, "@Purvey_" + detailIndex, Convert.ToString(one.Purvey)) + ", " + AddText(pl, "@PurveyPhone_" + detailIndex, Convert.ToString(one.PurveyPhone)) + ", " + AddText(pl, "@QualityRequire_" + detailIndex, Convert.ToString(one.QualityRequire)) + ","
                             + one.StockAmount + ", " + AddText(pl, "@OverIntroduction_" + detailIndex, Convert.ToString(one.OverIntroduction)) + ", " + AddText(pl, "@MaterialCategory_" + detailIndex, Convert.ToString(one.MaterialCategory)) + ", " + AddText(pl, "@PurveyID_" + detailIndex, Convert.ToString(one.PurveyID)) + ", " + AddText(pl, "@MinTotalPrice_" + detailIndex, Convert.ToString(one.MinTotalPrice)) + ", " + AddText(pl, "@MaxTotalPrice_" + detailIndex, Convert.ToString(one.MaxTotalPrice)) + " FROM SH_Material sm WHERE ID="
                             + one.MaterialID;
                     detailIndex++;

                 }

                 // The header change, the removal of old lines and the new lines commit together
                 // in one transaction.
                 strSql = @"BEGIN TRANSACTION 
" + strSql + @" 
COMMIT TRANSACTION";

                 //插入
                 rs = DataSource.Execute(strSql, pl);
             }
             catch (Exception ex)
             {
                 // Exceptions from the checks or from Execute become Code -100 with the exception
                 // message, so callers receive a result object either way.
                 rs.Code = -100;
                 rs.Summary = ex.Message;
             }
             return rs;
         }


         #endregion

         #region 物料申购调试删除
         /// <summary>
         /// 删除
         /// </summary>
         /// <param name="CID"></param>
         /// <returns></returns>
         public int delete(string CID)
         {
             // Takes comma-separated bill IDs. A bill is skipped when IsCheck is "1" or "2" or its
             // TaskID is positive. It is also skipped, and mark is set, when a buy-bill line that
             // is not an original contract buy bill points to it. The return value is the number
             // of IDs queued for deletion, not a row count from the database. With nothing queued
             // it returns -6 if any ID was blocked by a buy bill, otherwise -5. For "4,9", where 4
             // is checked and 9 is free, it returns 1.
             string deleteString = "";
             string QueryString = "";
             DataTable data = new DataTable();

             int ret = 0, mark = 0;
             ParameterList pl = new ParameterList();
             string[] split = CID.Split(',');
             foreach (string one in split)
             {
                 QueryString = "SELECT IsCheck,TaskID FROM SH_MaterialApplyBuyBill   with (nolock) WHERE ID=@ID";
                 ParameterList idParam = new ParameterList();
                 AddText(idParam, "@ID", one);
                 data = new DataTable();
                 DataSource.Query(QueryString, idParam, data);
                 if (data.Rows.Count == 1 && (data.Rows[0]["IsCheck"].ToString() == "1" || data.Rows[0]["IsCheck"].ToString() == "2" || PublicFuction.CNullToInt64(data.Rows[0]["TaskID"]) > 0))
                 {
                     continue;
                 }

                 data = new DataTable();
                 QueryString = @"select 1 from SH_MaterialBuyBillDetail a WITH(NOLOCK)
                        LEFT JOIN SH_MaterialBuyBill b WITH(NOLOCK) ON a.MaterialBuyBillID = b.ID
                        where ISNULL(b.IsOrgBuyBill,0) != 1 AND a.MaterialApplyBuyBillID=@ID";
                 idParam = new ParameterList();
                 AddText(idParam, "@ID", one);
                 DataSource.Query(QueryString, idParam, data);
                 if (data.Rows.Count > 0)
                 {
                     mark = 1;
                     continue;
                 }

                 //1025补充一个，如果根据申购单生成了采购单且是原合约贴上来的，则会导致申购单无法删除，如果根据检验信息中的COUNT判断，又能会打到正常流程中的采购单无法删除的情况
                 deleteString += @"DELETE a FROM SH_MaterialBuyBillDetail a WITH(NOLOCK)
                    LEFT JOIN SH_MaterialApplyBuyBillDetail b WITH(NOLOCK) ON a.MaterialApplyBuyBillDetailID=b.ID
                    LEFT JOIN SH_MaterialBuyBill c WITH(NOLOCK) ON a.MaterialBuyBillID = c.ID
                    WHERE c.IsOrgBuyBill = 1 AND b.MaterialApplyBuyBillID =@ID" + ret + @" 
";

                 // The header DELETE repeats the IsCheck<>1 guard, so a bill checked after the
                 // earlier read is kept even though ret counted it.
                 deleteString += @" Delete SH_MaterialApplyBuyBillDetail WHERE MaterialApplyBuyBillID =@ID" + ret + @" 
 Delete SH_MaterialApplyBuyBill Where  ID=@ID" + ret + @" AND IsCheck<>1
";
                 // The numbered name @ID0, @ID1 and so on matches the text just appended, so each
                 // queued bill binds to its own value in one shared list.
                 AddText(pl, "@ID" + ret, one);
                 ret = ret + 1;
             }

             deleteString = @"BEGIN TRANSACTION 
" + deleteString + @" 
COMMIT TRANSACTION";



             //删除
             data = new DataTable();
             // All queued deletions run in one transaction. When ret is 0, the batch contains only
             // BEGIN and COMMIT.
             DataSource.Query(deleteString, pl, data);
             if (ret == 0)
             {
                 if (mark == 1)
                 {
                     return -6; //已生成采购单不能删除
                 }
                 return -5; //已审批申购单不能删除
             }
             return ret;
         }

         #endregion

         #region 物料申购调试修改
         /// <summary>
         /// 修改
         /// </summary>
         /// <returns>int</returns>
         public int update(string ID, string BillNo, string DepartmentID, string Remark, string[] AddBillDetails, string[] DelBillDetails, string[] UpdateIDs, string BuyType
                            , string OperatorID, string ApplyBuyDate, string BuyClass, string ServiceManagerName, string MaterialReceiveUserID, string MaterialReceiveUserName, string MaterialReceiveUserPhone
                            , string MaterialReceiveAddress, string ProjectID, string LaborCompanyID, string MaterialComeinDate, string BidSection, string OperatorPhone
                            , string StoreHouseID, string StoreHouseName, string InvoiceType, string InvoiceName, string PurchaseWay, string PlanSection
                            , string BudgetPlanID, string BudgetPlanName, string BudgetItemCode, string BudgetItemName, string DepMemberNum
                            , string[] BudgetInfoDetails)
         {
             //判断是否可以修改
             DataTable d = new DataTable();
             // Returns -5 when IsCheck is "1", then -1 or -2 from month closing, -4 when the
             // storehouse is missing and -7 for mixed material classes. Otherwise it returns
             // Execute's code. Submitted bills (IsCheck "2") may still be changed. BillNo is
             // overwritten without a duplicate check, unlike in add.
             ParameterList idParam = new ParameterList();
             AddText(idParam, "@ID", ID);
             string QuerySql = @"SELECT IsCheck FROM SH_MaterialApplyBuyBill   with (nolock) WHERE ID=@ID";
             DataSource.Query(QuerySql, idParam, d);
             if (d.Rows.Count == 1 && d.Rows[0]["IsCheck"].ToString() == "1")
             {
                 return -5; //已审批
             }

             if (new SystemParamValue().getParamValue("30502020", "4") == "1")
             {
                 if (MonthClosing.IsThisMonthClosing(ApplyBuyDate.ToString(), StoreHouseID, "0"))
                 {
                     return -1;
                 }
                 else if (!MonthClosing.IsLastMonthClosing(ApplyBuyDate.ToString(), StoreHouseID, "0"))
                 {
                     return -2;
                 }
             }

             //判断仓库是否存在
             if (new StoreHouse().IsExistStoreHouse(StoreHouseID, StoreHouseName) == false)
             {
                 return -4;
             }

             //修改申购单
             ParameterList pl = new ParameterList();
             // @ID is registered once. The header UPDATE, the new line INSERTs, the budget
             // replacement and the total update all use it.
             AddText(pl, "@ID", ID);
             int detailIndex = 0;
             int budgetIndex = 0;
             // Each AddText call registers a parameter and pastes its name into the SET list. The
             // statement therefore holds only parameter names in place of values.
             string UpdateSql = "UPDATE SH_MaterialApplyBuyBill SET BillNo=" + AddText(pl, "@BillNo", BillNo)
                 + ",DepartmentID=" + AddText(pl, "@DepartmentID", DepartmentID)
                 + ",Remark=" + AddText(pl, "@Remark", Remark)
                 + ",BuyType=" + AddText(pl, "@BuyType", BuyType)
                 + ",OperatorID=" + AddText(pl, "@OperatorID", OperatorID)
                 + ",ApplyBuyDate=" + AddText(pl, "@ApplyBuyDate", ApplyBuyDate)
                 + ",BuyClass=" + AddText(pl, "@BuyClass", BuyClass)
                 + ",ServiceManagerName=" + AddText(pl, "@ServiceManagerName", ServiceManagerName)
                 + " , MaterialReceiveUserID=" + AddText(pl, "@MaterialReceiveUserID", MaterialReceiveUserID)
                 + ", MaterialReceiveUserName=" + AddText(pl, "@MaterialReceiveUserName", MaterialReceiveUserName)
                 + ", MaterialReceiveUserPhone=" + AddText(pl, "@MaterialReceiveUserPhone", MaterialReceiveUserPhone)
                 + ", MaterialReceiveAddress=" + AddText(pl, "@MaterialReceiveAddress", MaterialReceiveAddress)
                 + ", ProjectID=" + AddText(pl, "@ProjectID", ProjectID)
                 + ", LaborCompanyID=" + AddText(pl, "@LaborCompanyID", LaborCompanyID)
                 + ", MaterialComeinDate=" + AddText(pl, "@MaterialComeinDate", MaterialComeinDate)
                 + ", BidSection=" + AddText(pl, "@BidSection", BidSection)
                 + ",OperatorPhone=" + AddText(pl, "@OperatorPhone", OperatorPhone)
                 + ",StoreHouseID=" + AddText(pl, "@StoreHouseID", StoreHouseID)
                 + ",StoreHouseName=" + AddText(pl, "@StoreHouseName", StoreHouseName)
                 + ",InvoiceType=" + AddText(pl, "@InvoiceType", InvoiceType)
                 + ",InvoiceName=" + AddText(pl, "@InvoiceName", InvoiceName)
                 + ",PurchaseWay=" + AddText(pl, "@PurchaseWay", PurchaseWay)
                 + ",PlanSection=" + AddText(pl, "@PlanSection", PlanSection)
                 + ",BudgetPlanID=" + AddText(pl, "@BudgetPlanID", BudgetPlanID)
                 + ",BudgetPlanName=" + AddText(pl, "@BudgetPlanName", BudgetPlanName)
                 + ",BudgetItemCode=" + AddText(pl, "@BudgetItemCode", BudgetItemCode)
                 + ",BudgetItemName=" + AddText(pl, "@BudgetItemName", BudgetItemName)
                 + ", DepMemberNum = " + AddText(pl, "@DepMemberNum", DepMemberNum)
                 + " WHERE ID=@ID";

             // The declarations come after the header UPDATE in the final batch and are shared by
             // every line statement. A code with no matching material keeps the previous
             // @MaterialID.
             QuerySql = " declare @MaterialID bigint \r\n declare @ApplyPrice money \r\n declare @UnitExchangeRatio bigint \r\n declare @MaterialCategory varchar(20) \r\n declare @BigUnit varchar(20) \r\n declare @RefPrice money \r\n";

             string checkMateriCodeSql = string.Empty;

             //申购明细单
             if (AddBillDetails != null)
             {
             // AddBillDetails uses the same 25-field '&' layout as add. Here CheckAmount goes
             // through CNullToDec and is pasted as a number instead of being sent as a parameter.
             foreach (string one in AddBillDetails)
             {
                            string[] temp = one.Split('&');
                            string MaterialCodes = temp[1];
                            string RefPrice = temp[2];
                            string Price = temp[3];
                            string ApplyAmount = temp[4];
                            string TotalPrice = temp[5];
                            string Usage = temp[6];
                            string QualityRequire = temp[7];
                            string DemandInDate = temp[8];
                            string Remark2 = temp[9];
                            string CheckAmount = PublicFuction.CNullToDec(temp[10]).ToString();
                            string StockAmount = temp[11];
                            if (string.IsNullOrEmpty(StockAmount))
                                StockAmount = "0";
                            string Purvey = temp[12];
                            string PurveyPhone = temp[13];
                            string OverIntroduction = temp[14];
                            string PurveyID = temp[16];
                            string MinTotalPrice = temp[17];
                            string MaxTotalPrice = temp[18];
                            int IsSelfBuy = PublicFuction.CNullToInt(temp[19]);
                            string CustomizeInfo = PublicFuction.CNullToStr(temp[20]);
                            string BudgetCode = temp[21];
                            string BudgetName = temp[22];
                            decimal BudgetPrice = PublicFuction.CNullToDec(temp[23]);
                            int OutBudget = PublicFuction.CNullToInt(temp[24]);

                // New lines are tied to the bill directly through @ID, so no @BillID lookup by
                // number is needed.
                QuerySql += @" select @MaterialID=ID,@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit,@MaterialCategory=MaterialCategory from sh_material where materialcode="
                    + AddText(pl, "@MaterialCode" + detailIndex, MaterialCodes)
                    + "  "
                            +"insert into sh_materialapplybuybilldetail(materialapplybuybillid,materialid,UnitExchangeRatio,BigUnit,price,mount,TotalPrice,remark,usage,demandindate,CheckAmount,Purvey,PurveyPhone,QualityRequire,RefPrice,StockAmount,OverIntroduction,MaterialCategory,PurveyID,MinTotalPrice,MaxTotalPrice,IsSelfBuy,CustomizeInfo,BudgetCode,BudgetName,BudgetPrice,outBudget)values("
                            +"@ID"
                            +",@MaterialID,@UnitExchangeRatio,@BigUnit,"
                            + AddText(pl, "@Price" + detailIndex, Price)
                            +","
                            + AddText(pl, "@Mount" + detailIndex, ApplyAmount)
                            +","
                            + AddText(pl, "@TotalPrice" + detailIndex, TotalPrice)
                            +","
                            +AddText(pl, "@DetailRemark" + detailIndex, Remark2)
                            +","
                            +AddText(pl, "@Usage" + detailIndex, Usage)
                            +","
                            +AddText(pl, "@DemandInDate" + detailIndex, DemandInDate)
                            +","
                            +CheckAmount
                            +","
                            +AddText(pl, "@Purvey" + detailIndex, Purvey)
                            +","
                            +AddText(pl, "@PurveyPhone" + detailIndex, PurveyPhone)
                            +","
                            +AddText(pl, "@QualityRequire" + detailIndex, QualityRequire)
                            +","
                            + AddText(pl, "@RefPrice" + detailIndex, RefPrice)  //市场参考价
                            +","
                            +AddText(pl, "@StockAmount" + detailIndex, StockAmount) //库存数量  **此处填写的是申购时的库存数量,此库存数量为申购时该物料总仓库库存数量,不受过滤条件影响
                            +","
                            +AddText(pl, "@OverIntroduction" + detailIndex, OverIntroduction)
                            +",@MaterialCategory,"
                            +AddText(pl, "@PurveyID" + detailIndex, PurveyID)
                            +","
                            +AddText(pl, "@MinTotalPrice" + detailIndex, MinTotalPrice)
                            +","
                            +AddText(pl, "@MaxTotalPrice" + detailIndex, MaxTotalPrice)  //最高价
                            +","
                            +IsSelfBuy
                            +","
                            +AddText(pl, "@CustomizeInfo" + detailIndex, CustomizeInfo) //定制物料备用
                            +","
                            +AddText(pl, "@BudgetCode" + detailIndex, BudgetCode)
                            +","
                            +AddText(pl, "@BudgetName" + detailIndex, BudgetName)
                    + ","
                    + BudgetPrice
                    + ","
                    + OutBudget
                    +") ";
                detailIndex++;

                checkMateriCodeSql += "'" + MaterialCodes.Replace("'", "''") + "',";
             }
             }

             //删除申购明细单
             if (DelBillDetails != null)
             {
                 // DelBillDetails holds detail-line IDs, deleted by ID alone. They share the
                 // detailIndex counter with the adds and updates.
                 foreach (string one in DelBillDetails)
                 {
                     QuerySql += @" DELETE FROM SH_MaterialApplyBuyBillDetail WHERE ID=" + AddText(pl, "@DelID" + detailIndex, one);
                     detailIndex++;

                 }
             }

             //修改申购明细单
             if (UpdateIDs != null)
             {
                 // UpdateIDs rows use the same layout, with field 0 being the detail ID to change.
                 // Because detailIndex keeps counting, names stay unique across all three lists.
                 // With two adds, one delete and one update, the names are @Price0, @Price1,
                 // @DelID2 and @Price3.
                 foreach (string one in UpdateIDs)
                 {
                            string[] temp = one.Split('&');
                            string UpdateID = temp[0];
                            string MaterialCodes = temp[1];
                            string Price = temp[3];
                            string ApplyAmount = temp[4];
                            string TotalPrice = temp[5];
                            string Usage = temp[6];
                            string QualityRequire = temp[7];
                            string DemandInDate = temp[8];
                            string Remark2 = temp[9];
                            string CheckAmount = temp[10];
                            string StockAmount = temp[11];
                            if (string.IsNullOrEmpty(StockAmount))
                                StockAmount = "0";
                            string Purvey = temp[12];
                            string PurveyPhone = temp[13];
                            string OverIntroduction = temp[14];
                            string PurveyID = temp[16];
                            string MinTotalPrice = temp[17];
                            string MaxTotalPrice = temp[18];
                            int IsSelfBuy = PublicFuction.CNullToInt(temp[19]);
                            string CustomizeInfo = PublicFuction.CNullToStr(temp[20]);
                            string BudgetCode = temp[21];
                            string BudgetName = temp[22];
                            decimal BudgetPrice = PublicFuction.CNullToDec(temp[23]);
                            int OutBudget = PublicFuction.CNullToInt(temp[24]);


                            // The material is looked up again by code so an edited line can switch
                            // to a different material. MaterialCategory and RefPrice are not
                            // refreshed by this UPDATE.
                            QuerySql += @" SELECT @MaterialID=ID,@UnitExchangeRatio=UnitExchangeRatio,@BigUnit=BigUnit FROM SH_Material WHERE MaterialCode=" + AddText(pl, "@MaterialCode" + detailIndex, MaterialCodes) + @" ";

                 QuerySql += @" UPDATE  SH_MaterialApplyBuyBillDetail SET MaterialID=@MaterialID,UnitExchangeRatio=@UnitExchangeRatio,BigUnit=@BigUnit,Price="
                 + AddText(pl, "@Price" + detailIndex, Price)
                 + ",Mount="
                 + AddText(pl, "@Mount" + detailIndex, ApplyAmount)
                 + ",TotalPrice="
                 + AddText(pl, "@TotalPrice" + detailIndex, TotalPrice)
                 + ",Remark="
                 + AddText(pl, "@DetailRemark" + detailIndex, Remark2)
                 + ",Usage="
                 + AddText(pl, "@Usage" + detailIndex, Usage)
                 + ",DemandInDate="
                 + AddText(pl, "@DemandInDate" + detailIndex, DemandInDate)
                 + ",CheckAmount="
                 + AddText(pl, "@CheckAmount" + detailIndex, CheckAmount)
                 + ",Purvey="
                 + AddText(pl, "@Purvey" + detailIndex, Purvey)
                 + ",PurveyPhone="
                 + AddText(pl, "@PurveyPhone" + detailIndex, PurveyPhone)
                 + ",QualityRequire="
                 + AddText(pl, "@QualityRequire" + detailIndex, QualityRequire)
                 + ",StockAmount="
                 + AddText(pl, "@StockAmount" + detailIndex, StockAmount) //库存数量  **此处填写的是申购时的库存数量,此库存数量为申购时该物料总仓库库存数量,不受过滤条件影响
                 + ",OverIntroduction="
                 + AddText(pl, "@OverIntroduction" + detailIndex, OverIntroduction)
                 + ",PurveyID="
                 + AddText(pl, "@PurveyID" + detailIndex, PurveyID)
                 + ",MinTotalPrice="
                 + AddText(pl, "@MinTotalPrice" + detailIndex, MinTotalPrice)
                 + ",MaxTotalPrice="
                 + AddText(pl, "@MaxTotalPrice" + detailIndex, MaxTotalPrice) //最高价
                 + ",IsSelfBuy="
                 + IsSelfBuy
                 + ",CustomizeInfo="
                 + AddText(pl, "@CustomizeInfo" + detailIndex, CustomizeInfo) //定制物料备用
                 + ",BudgetCode="
                 + AddText(pl, "@BudgetCode" + detailIndex, BudgetCode)
                 + ",BudgetName="
                 + AddText(pl, "@BudgetName" + detailIndex, BudgetName)
                 + ",BudgetPrice="
                 + BudgetPrice
                 + ",outBudget="
                 + OutBudget
                 + " WHERE ID="
                 + AddText(pl, "@UpdateID" + detailIndex, UpdateID);
                 detailIndex++;

                 checkMateriCodeSql += "'" + MaterialCodes.Replace("'", "''") + "',";
                 }
             }
             // Only the codes of added and edited lines are checked. Untouched lines already on
             // the bill take no part in the class test, which runs before anything is executed.
             if (IsSameMaterialClass(checkMateriCodeSql).Code < 0)
             {
                 return -7;
             }


             //更改预算信息
             QuerySql += @" delete from SH_MaterialApplyBuyBillBudget where BillType=0 and BillID=@ID";
             if (BudgetInfoDetails != null)
             {
                        foreach (string one in BudgetInfoDetails)
                        {
                            //任务完成情况
                            string[] temp = one.Split('&');
                            string ClassType = temp[0];
                            string ItemCode = temp[1];
                            string ItemName = temp[2];
                            string AfterMoney = temp[3];
                            string ThisMoney = temp[4];
                QuerySql += @" INSERT INTO SH_MaterialApplyBuyBillBudget(BillType,BillID,ClassType,BudgetItemCode,BudgetItemName,AfterMoney,ThisMoney) VALUES
                        (0,@ID," + AddText(pl, "@ClassType" + budgetIndex, ClassType) + "," + AddText(pl, "@ItemCode" + budgetIndex, ItemCode) + "," + AddText(pl, "@ItemName" + budgetIndex, ItemName) + "," + AddText(pl, "@AfterMoney" + budgetIndex, AfterMoney) + "," + AddText(pl, "@ThisMoney" + budgetIndex, ThisMoney) + ")";
                budgetIndex++;
             }
             }

             UpdateSql += QuerySql;

             // The total is recomputed after every insert, delete and update in the batch, so it
             // reflects the final set of lines.
             UpdateSql += " SELECT @ApplyPrice=SUM(Price * Mount)  from Sh_MaterialApplyBuyBillDetail  WHERE MaterialApplyBuybillID=@ID GROUP BY MaterialApplyBuyBillID \r\n";
             UpdateSql += @" SELECT @ApplyPrice=ISNULL(@ApplyPrice,0.00)";

             UpdateSql += @" UPDATE SH_MaterialApplyBuyBill SET ApplyPrice=@ApplyPrice WHERE ID=@ID";

             // The header, line, budget and total changes commit or fail as one transaction.
             UpdateSql = "BEGIN TRANSACTION \r\n" + UpdateSql + " \r\nCOMMIT TRANSACTION";


             //更新
             ReturnCode rs = new ReturnCode();

             rs = DataSource.Execute(UpdateSql, pl);

             return rs.Code;
         }

         #endregion

         #region 物料申购调试提交
         /// <summary>
         /// 提交
         /// </summary>
         /// <returns>int</returns>
         public int SubmitAudit(string CID)
         {
             // For each comma-separated ID, bills already in IsCheck "1" or "2" are skipped. Any
             // other ID is queued to move to state 2. The UPDATE itself changes only rows in state
             // 0 or 9. An ID in another state, or one that does not exist, is still counted in the
             // return value without being changed. The method returns the number queued, or -5
             // when none were.
             string QueryString = "";
             string deleteString = "";
             ParameterList pl = new ParameterList();
             DataTable data = new DataTable();

             int ret = 0;
             string[] split = CID.Split(',');
             foreach (string one in split)
             {
                 QueryString = "SELECT IsCheck FROM SH_MaterialApplyBuyBill   with (nolock) WHERE ID=@ID";
                 ParameterList idParam = new ParameterList();
                 AddText(idParam, "@ID", one);
                 data = new DataTable();
                 DataSource.Query(QueryString, idParam, data);
                 if (data.Rows.Count == 1 && (data.Rows[0]["IsCheck"].ToString() == "1" || data.Rows[0]["IsCheck"].ToString() == "2"))
                 {
                     continue;
                 }
                 deleteString += @"UPDATE SH_MaterialApplyBuyBill  SET IsCheck =2  Where  ID=@ID" + ret + @" AND (IsCheck=0 OR IsCheck=9) 
";
                 AddText(pl, "@ID" + ret, one);
                 ret = ret + 1;
             }

             deleteString = @"BEGIN TRANSACTION 
" + deleteString + @" 
COMMIT TRANSACTION";


             //提交
             data = new DataTable();
             DataSource.Query(deleteString, pl, data);
             if (ret == 0)
             {
                 return -5;
             }

             return ret;
         }
         #endregion

         #region 物料申购 审批
         /// <summary>
         /// 审核
         /// </summary>
         /// <returns>int</returns>
         public int check(string ID, string ApproverID, string ApproveDate, string ApproveResult, string ApproveRemark, string CheckerID)
         {
             // CanApplyIn is set to "0" only for a refusal ("0"). Any other ApproveResult,
             // including "2", sets it to "1". The bill becomes IsCheck '1' whatever its current
             // state, because nothing is checked before the UPDATE.
             string approveresult;
             if (ApproveResult == "0")
                 approveresult = "0"; //不同意
             else
                 approveresult = "1"; //同意

             string InserSql = @"UPDATE SH_MaterialApplyBuyBill SET ApproverID=@ApproverID,ApproveDate=@ApproveDate,ApproveResult=@ApproveResult,ApproveRemark=@ApproveRemark,CanApplyIn=@CanApplyIn,CheckerID=@CheckerID,IsCheck='1',CheckDate=@CheckDate WHERE ID=@ID";
             ParameterList pl = new ParameterList();
             pl.addParameter("@ApproverID", SqlDbType.NVarChar, -1, ApproverID ?? "");
             pl.addParameter("@ApproveDate", SqlDbType.NVarChar, -1, ApproveDate ?? "");
             pl.addParameter("@ApproveResult", SqlDbType.NVarChar, -1, ApproveResult ?? "");
             pl.addParameter("@ApproveRemark", SqlDbType.NVarChar, -1, ApproveRemark ?? "");
             pl.addParameter("@CanApplyIn", SqlDbType.NVarChar, -1, approveresult);
             pl.addParameter("@CheckerID", SqlDbType.NVarChar, -1, CheckerID ?? "");
             // CheckDate is the web server's current time, formatted by DateTime.ToString in the
             // current culture and sent as text.
             pl.addParameter("@CheckDate", SqlDbType.NVarChar, -1, DateTime.Now.ToString());
             pl.addParameter("@ID", SqlDbType.NVarChar, -1, ID ?? "");

             //更新
             ReturnCode rs = new ReturnCode();
             rs = DataSource.Execute(InserSql, pl);

             return rs.Code;
         }
         #endregion

         #region 申购消审
         /// <summary>
         /// 申购消审
         /// </summary>
         /// <returns>int</returns>
         public int uncheck(string CID)
         {
             // Takes comma-separated bill IDs. A bill is skipped when any of its lines has a
             // non-zero StoreHouseBillID. Lines where that column is NULL fail the <> test and are
             // not counted. Each remaining bill has its approver, checker and dates cleared, with
             // IsCheck set to 0 and CanApplyIn to 1. The method returns the number queued, or -5.
             ParameterList pl = new ParameterList();
             string deleteString = "";
             string QueryString = "";
             DataTable data = new DataTable();

             int ret = 0;
             string[] split = CID.Split(',');
             foreach (string one in split)
             {

                 QueryString = "DECLARE @InDetailCount INT \n";
                 QueryString += "  SELECT @InDetailCount=COUNT(*) FROM [SH_MaterialApplyBuyBillDetail] WHERE  [StoreHouseBillID]<>0 AND  [MaterialApplyBuyBillID]=@ID";
                 ParameterList idParam = new ParameterList();
                 AddText(idParam, "@ID", one);
                 QueryString += " SELECT @InDetailCount";

                 data = new DataTable();
                 DataSource.Query(QueryString, idParam, data);
                 // The batch returns the single value of @InDetailCount. COUNT(*) is an int, so
                 // the unboxing cast to int matches the column type.
                 if (data.Rows.Count == 1 && (int)data.Rows[0][0] > 0)
                 {
                     // 货物已经进库
                     continue;
                 }
                 // ApproveResult is set to 100, which none of the CASE expressions in this class
                 // lists, so the queries show it as not approved.
                 deleteString += @" UPDATE A SET ApproverID=NULL,ApproveDate=NULL,ApproveResult=100,CheckerID=null,CheckDate=null, IsCheck=0,CanApplyIn=1 
 FROM [SH_MaterialApplyBuyBill] A  WHERE A.ID=@ID" + ret;
                 AddText(pl, "@ID" + ret, one);
                 ret = ret + 1;
             }

             deleteString = @"BEGIN TRANSACTION 
" + deleteString + @" 
COMMIT TRANSACTION";


             data = new DataTable();
             DataSource.Execute(deleteString, pl);
             if (ret == 0)
             {
                 return -5;
             }
             return ret;
         }
         #endregion

         #region 更改是否当次可以进货方法

         /// <summary>
         /// 更改是否当次可以进货方法
         /// </summary>
         public ReturnCode CanApplyIn(string ids, int canApplyInValue)
         {
             // The same CanApplyIn value is written to every bill in the comma-separated ids. The
             // integer is pasted into the text and the ID string goes through dbo.f_splitstr as a
             // parameter.
             System.Text.StringBuilder sb = new StringBuilder();
             sb.AppendLine("Update SH_MaterialApplyBuyBill set CanApplyIn =" + canApplyInValue + " where ID in(SELECT F1 FROM dbo.f_splitstr(@IDs,','))");
             ParameterList pl = new ParameterList();
             AddText(pl, "@IDs", ids);
             return DataSource.Execute(sb.ToString(), pl);
         }
         #endregion

         #region SelectMaterialApplyBuyBillDetail 分页方法
         /// <summary>
         /// 物料申购单 分页方法
         /// </summary>
         /// <returns>DataTable</returns>
         public DataTable SelectMaterialApplyBuyBillDetail(string whereCondition, string orderByExpression, int pageIndex, int pageSize)
         {
             // Paging, filtering and sorting happen in the stored procedure. The where and order
             // strings are passed as parameters, and the user comes from SystemUsers.UserID rather
             // than from the session.
             ParameterList pl = new ParameterList();
             pl.addParameter("@WhereCondition", SqlDbType.NVarChar, -1, whereCondition);
             pl.addParameter("@OrderByExpression", SqlDbType.NVarChar, 250, orderByExpression);
             pl.addParameter("@PageIndex", SqlDbType.Int, 4, pageIndex);
             pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
             pl.addParameter("@UserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(SystemUsers.UserID));

             DataTable data = new DataTable();
             DataSource.RunProc("SH_SelectMaterialApplyBuyBillDetail", pl, data);
             return data;
         }
         #endregion

         #region 物料申购单审批批采购状态
         /// <summary>
         /// 物料申购单是否用作批采
         /// </summary>
         /// <param name="ID">申购单ID</param>
         /// <param name="ids">物料采购单明细ID</param>
         /// <returns></returns>
         public int DoUse(string ID, string ids)
         {
             string DeleteString = @"update SH_MaterialApplyBuyBillDetail set IsUse=1 where id in (SELECT F1 FROM dbo.f_splitstr(@IDs,','))  ";
             DeleteString += @" update SH_MaterialApplyBuyBillDetail set IsUse=0 where id not in (SELECT F1 FROM dbo.f_splitstr(@IDs,',')) and MaterialApplyBuyBillID=@ID";
             ParameterList pl = new ParameterList();
             AddText(pl, "@IDs", ids);
             AddText(pl, "@ID", ID);
             return DataSource.Execute(DeleteString, pl).Code;
         }
         /// <summary>
         /// 物料申购单是否用作批采,用作批采的物料都归到采购组,未用作批采的物料都归到业务组
         /// </summary>
         /// <param name="ID"></param>
         /// <returns></returns>
         public int DoAllUse(string ID)
         {
             // Sets IsUse to 0 on every line of the bill.
             string DeleteString = @" update SH_MaterialApplyBuyBillDetail set IsUse=0 where  MaterialApplyBuyBillID=@ID";
             ParameterList pl = new ParameterList();
             AddText(pl, "@ID", ID);
             return DataSource.Execute(DeleteString, pl).Code;
         }


         #endregion

         #region //判断采购单流程是否可以结束

         /// <summary>
         /// 获取未审批的数量
         /// </summary>
         /// <returns></returns>
         public int GetUnauditedCount(string IDs)
         {
             // Counts the listed bills that lack ApproveResult '1' or IsCheck '1'. A bill approved
             // '1' but with IsCheck '2' is counted. A NULL ApproveResult with IsCheck '1' gives
             // NULL OR FALSE, so that bill is not counted. COUNT returns one row, so the fallback
             // 0 applies only if no table comes back.
             string sql = " select count(1) from SH_MaterialApplyBuyBill a where (a.ApproveResult!='1' or a.IsCheck!='1') and id in(SELECT F1 FROM dbo.f_splitstr(@IDs,','))";
             ParameterList pl = new ParameterList();
             AddText(pl, "@IDs", IDs);
             DataTable dt = new DataTable();
             DataSource.Query(sql, pl, dt);
             if (dt != null && dt.Rows.Count > 0)
             {
                 return PublicFuction.CNullToInt(dt.Rows[0][0]);
             }
             return 0;
         }
         #endregion

         #region 申购单终止
         /// <summary>
         /// 申购单终止
         /// </summary>
         public ReturnCode IsEndBusiness(string id, int IsEndBusiness)
         {
             // The integer flag is pasted into the SQL text, and the bill ID is passed as a
             // parameter.
             System.Text.StringBuilder sb = new StringBuilder();
             sb.AppendLine("Update SH_MaterialApplyBuyBill set IsEndBusiness =" 
                 + IsEndBusiness + " where ID =@ID");
             ParameterList pl = new ParameterList();
             AddText(pl, "@ID", id);
             return DataSource.Execute(sb.ToString(), pl);
         }
         #endregion


         /// <summary>
         /// 检查申购单明细，是否同一物料分类
         /// </summary>
         /// <param name="MaterialCodes"></param>
         /// <returns></returns>
         public ReturnCode IsSameMaterialClass(string MaterialCodes)
         {
             // Code 100 means the check passed. The class check runs only when parameter
             // ("30502020", "64") is 1 and the list is not empty. MaterialCodes must be the
             // quoted, comma-terminated list callers build. The trailing comma is removed and the
             // list is pasted into an IN clause.
             ReturnCode rs = new ReturnCode();
             rs.Code = 100 ;
             if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30502020", "64")) == 1
                 &&MaterialCodes.Length>0)
             {
                 try
                 {
                     MaterialCodes = MaterialCodes.Substring(0, MaterialCodes.Length - 1);
                     // The recursive CTE starts from the class of each listed material and climbs
                     // ParentID to every ancestor. It then keeps the distinct classes with LayerID
                     // 1. Materials whose chains reach the same layer-1 class give one row and
                     // pass. Two different layer-1 classes give two rows and Code -100.
                     string sql= @"
                        ;WITH X AS(
                            SELECT A.ID,A.ParentID,A.LayerID FROM SH_MaterialClass A WHERE A.ID IN (SELECT DISTINCT MaterialClassID FROM SH_Material WHERE MaterialCode IN(" + MaterialCodes+@"))
	                        UNION ALL
                            SELECT B.ID,B.ParentID,B.LayerID FROM X INNER JOIN SH_MaterialClass B ON X.ParentID = B.ID
                        )
                        SELECT DISTINCT ID FROM X WHERE LayerID = 1"
                         ;
                     DataTable dt = new DataTable();
                     DataSource.Query(sql, null, dt);
                     if (dt != null && dt.Rows.Count > 1)
                     {
                         rs.Code = -100;
                         rs.Summary = "不允许不同物料分类同时申购！";
                     }
                 }
                 catch (Exception)
                 { }
             }
             return rs;
         }

         #region 是否流程AssginTaskSys具备某流程的处理权限
         /// <summary>
         /// 是否流程AssginTaskSys具备某流程的处理权限
         /// </summary>
         /// <returns></returns>
         public ReturnCode IsOwnTaskProcess(long TaskID)
         {
             // Code starts at -100 and is replaced only by the StepID of the first open step that
             // the current account owns. The query reads BPMInstProcSteps in the database named by
             // BPMDBSetting.DBName, using the db..table form, and keeps steps with FinishAt NULL
             // for the task. On an exception, the message goes into Summary and Code stays -100.
             ReturnCode rs = new ReturnCode();
             rs.Code = -100;
             try
             {
                 string sql = @"SELECT OwnerAccount,StepID FROM " + COSystemLib.BPMWorkFlow.BPMDBSetting.DBName + @"..BPMInstProcSteps WITH(NOLOCK) WHERE TaskID=" + TaskID + @" AND FinishAt IS NULL";
                 DataTable dt = new DataTable();
                 DataSource.Query(sql, null, dt);
                 if (dt != null && dt.Rows.Count > 0)
                 {
                     foreach (DataRow row in dt.Rows)
                     {
                         // Only the step owner's account is compared with SystemUsers.Account, so
                         // another open step of the same task owned by someone else is ignored.
                         if (PublicFuction.CNullToStr(row["OwnerAccount"]) == SystemUsers.Account)
                         {
                             rs.Code = PublicFuction.CNullToInt(row["StepID"]);
                             break;
                         }
                     }
                 }
             }
             catch (Exception es)
             {
                 rs.Summary = es.Message;
             }
             return rs;
         }
         #endregion


     }
}
