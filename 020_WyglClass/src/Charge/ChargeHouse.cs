/*
 * Reads and maintains room charge-standard rows in Wygl_Charge_HouseChargeStandard, along with the
 * payer rows linked to them in Wygl_Charge_HouseChargeStandardCustomer. The three query methods
 * build the same joins of standard, charge item, meter, auxiliary standards, house and room. Each
 * can limit rows to a house subtree, add a caller's WHERE fragment, and then either restrict to
 * permitted charge items or apply the active-only filter. The string-based add() and edit()
 * methods parse delimited records into generated T-SQL batches and write operation logs. The
 * single-row methods stage values in base.Parameters before calling base.submit. Every method that
 * reads Session["UserID"] needs it set.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Web;

namespace WyglClass.Charge
{
	/// <summary>
	/// 收费对象房间收费标准设置
	/// </summary>
	public class ChargeHouse : BusinessBase
	{
		/// <summary>
		/// Name of the house whose row edit() last updated. It lives on the instance, so it carries
		/// over between edit() calls made on the same object.
		/// </summary>
		private string housename = "";
        public ChargeHouse()
            : base("Wygl_Charge_HouseChargeStandard")
        { }

        /// <summary>
        /// 查询房间费用标准关系
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="CurrentPage">当前页</param>
        /// <param name="Count">返回总记录数</param>
        /// <returns>满足条件的的记录集</returns>
        public DataTable findChargeHouse(string strWhere, Int32 HouseID, Int32 PageSize, Int32 CurrentPage, out Int32 Count)
        {
            // Converts the 1-based page into an inclusive ROW_NUMBER range. For example, PageSize
            // 20 and CurrentPage 3 give rows 41 to 60. A CurrentPage of 0 or less gives a range at
            // or below zero, which returns no rows.
            int startR = PageSize * (CurrentPage - 1) + 1;
            int endR = PageSize * CurrentPage;
            string searchString = "";

            //修改为只显示有效的
            SystemParamValue sParamValue = new SystemParamValue();
            // The active-only filter is built here but only appended later, in the branch where no
            // charge-item role restriction applies.
            string needonlyWork = sParamValue.GetParamValue(3035402080, 1);
            if (needonlyWork.Equals("1"))
            {
                searchString += @" and isnull(c.IsWork,'1')='1' ";
            }

            string strSql = string.Empty;
            string strSqlCount = string.Empty;
            // A negative HouseID becomes 0, and 0 means no subtree restriction, so the CTE and its
            // join are both left out.
            if (HouseID < 0)
            {
                HouseID = 0;
            }

            // Declares batch variables that are in scope for all later text, including strWhere.
            // Session["UserID"] must be present, because calling ToString on a missing session
            // value throws before any SQL runs.
            strSql += @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
            if (HouseID > 0)
            {

                // Recursive CTE that collects the chosen house and every descendant by following
                // ParentID. It has to come directly before the SELECT that uses it, which is why
                // it sits in this shared prefix. The leading semicolon ends the preceding SET
                // statement.
                strSql += @";WITH cte AS(
 SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID = " + HouseID + @" 
 UNION ALL 
 SELECT a.ID FROM CRM_HouseInfo a WITH(NOLOCK) 
INNER JOIN cte b ON a.ParentID = b.ID) 
";
            }
            // The count batch copies the prefix, including the CTE, before the page SELECT is
            // appended, so both batches share the same variables and subtree. Its joins match the
            // page query except for the third auxiliary standard (cbb3). The INNER join to
            // CRM_RoomInfo produces one row per matching room row.
            strSqlCount += strSql + " Select count(0) " + @"
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_ChargeStandard cbb WITH(NOLOCK) On cbb.ID=M.ChargeID2 
 left join Wygl_Charge_ChargeStandard cbb2 with(nolock) on cbb2.ID=M.ChargeID3 
 Left Join System_ParamValue BB with(nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 INNER Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID and ISNULL(D.IsDelete,0)=0 
 INNER Join CRM_RoomInfo DD WITH(NOLOCK) On DD.HouseID=D.ID 
";

            // Numbers rows inside a derived table so the page range can be filtered outside it;
            // the derived table is closed when the page filter is appended. Price uses the row's
            // own Price when it is above 0 and the standard's price otherwise. ChargeName joins
            // the base standard name with up to three auxiliary names. For example, base "Water"
            // with one auxiliary "Sewage" becomes "Water|Sewage(辅助)".
            strSql += @"select * from (

 Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,D.ID) AS RowID, A.ID AS CID,D.HouseName,IsNull(A.MeterID,0) AS MeterID,a.BeginDate,a.EndDate,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName,M.MeterID As MeterCode,case when isnull(A.Price,0)>0 then A.Price else B.Price end as Price, 
 B.ChargeName+(case when isnull(cbb.ChargeName,'')<>'' then '|'+cbb.ChargeName+'(辅助)' else '' end)+(case when isnull(cbb2.ChargeName,'')<>'' then '|'+cbb2.ChargeName+'(辅助)' else '' end) +(case when isnull(cbb3.ChargeName,'')<>'' then '|'+cbb3.ChargeName+'(辅助)' else '' end) as ChargeName,D.OrderStr,D.ID HouseID  
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_ChargeStandard cbb WITH(NOLOCK) On cbb.ID=M.ChargeID2 
 left join Wygl_Charge_ChargeStandard cbb2 with(nolock) on cbb2.ID=M.ChargeID3 
 left join Wygl_Charge_ChargeStandard cbb3 with(nolock) on cbb3.ID=M.ChargeID4 
 Left Join System_ParamValue BB with(nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 INNER Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID and ISNULL(D.IsDelete,0)=0 
 INNER Join CRM_RoomInfo DD WITH(NOLOCK) On DD.HouseID=D.ID 
";

            // The CTE only filters rows when it is joined, so the same join is added to both the
            // page batch and the count batch.
            if (HouseID > 0)
            {
                strSql += "INNER JOIN cte r ON r.ID = a.HouseID \n";
                strSqlCount += "INNER JOIN cte r ON r.ID = a.HouseID \n";
            }

            // Drops rows whose meter points to another meter through RefMeterID. Rows with no
            // matching meter have a null RefMeterID and so still pass.
            strSql += @" Where 1=1  AND ISNULL(m.RefMeterID,0)=0 
";
            strSqlCount += @" Where 1=1  AND ISNULL(m.RefMeterID,0)=0 
";

            // strWhere is appended exactly as given after "Where 1=1", so it has to start with a
            // connector such as " and ". It is added before the permission filter.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
                strSqlCount += strWhere;
            }

            //如果有设置权限，再判断
            string strSql1 = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            // NeedRoleCheck is 1 when none of the user's roles appear in System_RoleChargeItem;
            // otherwise it is the number of the user's roles that are absent from that table. For
            // example, roles R1 and R2 both listed give 0, and only R1 listed gives 1. A result of
            // 0 means every role of the user is limited to specific charge items.
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtDis = new DataTable();
            DataSource.Query(strSql1, paramList, dtDis);

            // The check batch always ends with a single-row SELECT, so reading Rows[0] is valid.
            // In the restricted branch the active-only searchString is not appended.
            if (PublicFuction.CNullToInt(dtDis.Rows[0][0]) == 0)
            {
                strSql += @" and C.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
                strSqlCount += @" and C.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            else
            {
                strSql += searchString;
                strSqlCount += searchString;
            }

            // Closes the derived table and keeps only the requested page. The outer ORDER BY
            // re-sorts the page, because rows taken from a derived table have no guaranteed order.
            strSql += @") t where  t.RowID BETWEEN " + startR + " AND " + endR + @" Order By OrderStr,HouseID ";

            Count = 0;
            DataTable dtCount = new DataTable();
            // The count runs before the page query. Count therefore holds the total number of
            // joined rows, which can exceed the number of distinct CIDs when a house has several
            // room rows.
            DataSource.Query(strSqlCount, null, dtCount);
            Count = PublicFuction.CNullToInt(dtCount.Rows[0][0]);

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 查询房间费用标准关系
        /// 导出需要全部数据
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns>满足条件的的记录集</returns>
        public DataTable findChargeHouseAll(string strWhere, Int32 HouseID)
        {
            // Unlike the paged version, this one has no paging, and its main SELECT is only ever
            // put into strSql1, so the declared variables and the CTE act as its prefix.
            string searchString = "";

            //修改为只显示有效的
            SystemParamValue sParamValue = new SystemParamValue();
            string needonlyWork = sParamValue.GetParamValue(3035402080, 1);
            if (needonlyWork.Equals("1"))
            {
                searchString += @" and isnull(c.IsWork,'1')='1' ";
            }

            string strSql = string.Empty;
            string strSql1 = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }

            strSql += @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
            if (HouseID > 0)
            {

                strSql += @";WITH cte AS(
 SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID = " + HouseID + @" 
 UNION ALL 
 SELECT a.ID FROM CRM_HouseInfo a WITH(NOLOCK) 
INNER JOIN cte b ON a.ParentID = b.ID) 
";
            }
            // Returns only the standard row IDs as CID. Because of the INNER join to CRM_RoomInfo
            // on A.HouseID, an ID repeats once for each matching room row.
            strSql1 += strSql + @" Select A.ID AS CID 
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_ChargeStandard cbb WITH(NOLOCK) On cbb.ID=M.ChargeID2 
 left join Wygl_Charge_ChargeStandard cbb2 with(nolock) on cbb2.ID=M.ChargeID3 
 Left Join System_ParamValue BB with(nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 INNER Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID AND ISNULL(D.IsDelete,0)=0 
 INNER Join CRM_RoomInfo DD WITH(NOLOCK) On A.HouseID=DD.HouseID 
";

            if (HouseID > 0)
            {
                strSql1 += "INNER JOIN cte r ON r.ID = a.HouseID \n";
            }

            strSql1 += @" Where 1=1  AND ISNULL(m.RefMeterID,0)=0 
";

            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql1 += strWhere;
            }

            //如果有设置权限，再判断
            string strSql11 = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtDis = new DataTable();
            DataSource.Query(strSql11, paramList, dtDis);

            // Uses the same NeedRoleCheck rule as the paged query: 0 limits rows to the user's
            // charge items, and any other value applies the active-only filter.
            if (PublicFuction.CNullToInt(dtDis.Rows[0][0]) == 0)
            {
                strSql1 += @" and C.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            else
            {
                strSql1 += searchString;
            }

            DataTable dt = new DataTable();
            DataSource.Query(strSql1, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询房间费用标准关系
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns>满足条件的的记录集</returns>
        public DataTable findChargeHouse(string strWhere, Int32 HouseID)
        {
            string searchString = "";

            //修改为只显示有效的
            SystemParamValue sParamValue = new SystemParamValue();
            string needonlyWork = sParamValue.GetParamValue(3035402080, 1);
            if (needonlyWork.Equals("1"))
            {
                searchString += @" and isnull(c.IsWork,'1')='1' ";
            }

            string strSql = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }

            strSql += @" Declare @HouseID varchar(200) 
 Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
";
            if (HouseID > 0)
            {

                strSql += @";WITH cte AS(
 SELECT ID FROM dbo.CRM_HouseInfo WITH(NOLOCK) WHERE ID = " + HouseID + @" 
 UNION ALL 
 SELECT a.ID FROM CRM_HouseInfo a WITH(NOLOCK) 
INNER JOIN cte b ON a.ParentID = b.ID) 
";
            }
            // Builds the full unpaged row set. CRM_RoomInfo is LEFT joined here, so houses with no
            // room rows still appear. Only two auxiliary standard names are joined into
            // ChargeName, and the result is ordered by D.OrderID.
            strSql += @" Select A.ID AS CID,D.HouseName,IsNull(A.MeterID,0) AS MeterID,a.BeginDate,a.EndDate,C.ChargeItemName,BB.ParamValueName As ChargeItemTypeName,M.MeterID As MeterCode,case when isnull(A.Price,0)>0 then A.Price else B.Price end as Price, 
 B.ChargeName+(case when isnull(cbb.ChargeName,'')<>'' then '|'+cbb.ChargeName+'(辅助)' else '' end)+(case when isnull(cbb2.ChargeName,'')<>'' then '|'+cbb2.ChargeName+'(辅助)' else '' end) as ChargeName 
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join Wygl_Charge_ChargeStandard cbb WITH(NOLOCK) On cbb.ID=M.ChargeID2 
 left join Wygl_Charge_ChargeStandard cbb2 with(nolock) on cbb2.ID=M.ChargeID3 
 Left Join System_ParamValue BB with(nolock) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue 
 INNER Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID AND ISNULL(D.IsDelete,0)=0 
 Left Join CRM_RoomInfo DD WITH(NOLOCK) On DD.HouseID=D.ID 
";

            // The subtree join comes after all the fixed joins and before the WHERE clause that
            // follows it.
            if (HouseID > 0)
            {
                strSql += "INNER JOIN cte r ON r.ID = a.HouseID \n";
            }

            strSql += @" Where 1=1  AND ISNULL(m.RefMeterID,0)=0 
";

            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }

            //如果有设置权限，再判断
            string strSql1 = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable dtDis = new DataTable();
            DataSource.Query(strSql1, paramList, dtDis);

            // A result of 0 limits the rows to charge items granted to the user's roles; otherwise
            // the active-only filter, if one was built, is added.
            if (PublicFuction.CNullToInt(dtDis.Rows[0][0]) == 0)
            {
                strSql += @" and C.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            else
            {
                strSql += searchString;
            }

            strSql += @" Order By D.OrderID ";

            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            return dt;
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="IntoHouseChargeStandardString">收费标准设置字符串</param>
        /// <param name="HouseID">楼盘ID</param>
        /// <returns>操作情况返回码</returns>
        public string @add(string IntoHouseChargeStandardString, int HouseID)
        {
            string ReturnCode=string.Empty;
            // The temp table holds the parsed records. Every room in scope is later cross-joined
            // with all of them, so each record applies to each house found.
            string sqlStr = @" 
 Create Table #ChargeHouseTemp( 
  ChargeID BigInt, 
  BeginDate DateTime, 
  EndDate DateTime, 
  IsCustomer int, 
  Remark varchar(200), 
  Price decimal(18,6), 
  MeterID bigint, 
  PaidCustomerID varchar(200) 
 ) 
  
";
            sqlStr += @" --IsCustomer： 1 租户承担， 0 业主承担  
";
            string[] IntoHouseChargeStandardArray;
            // Records are separated by '—' and fields by '︱'. Both are non-ASCII characters, so
            // ASCII dashes or bars do not split the string.
            string[] sqlArrHouseChargeStandard = IntoHouseChargeStandardString.Split('—');
            foreach (string strHouseChargeStandard in sqlArrHouseChargeStandard)
            {
                IntoHouseChargeStandardArray = strHouseChargeStandard.Split('︱');
                // Each record must have exactly seven fields. Any other count returns "-2" before
                // any SQL runs, even if earlier records were valid.
                if (IntoHouseChargeStandardArray.Length != 7)
                {
                    return "-2";
                }
                string ChargeID = string.Empty;
                string MeterID = string.Empty;
                string BeginDate = string.Empty;
                string IsCustomer = string.Empty;
                string EndDate = string.Empty;
                string paidCustomerID = string.Empty;

                try
                {
                    // Numeric and date fields go through PublicFuction converters. An exception
                    // raised while parsing a field returns "-3". ToShortDateString follows the
                    // current culture's date format.
                    ChargeID = PublicFuction.CStrToInt(IntoHouseChargeStandardArray[0]).ToString();
                    MeterID = PublicFuction.CStrToInt(IntoHouseChargeStandardArray[1]).ToString();
                    BeginDate = PublicFuction.CStrToDate(IntoHouseChargeStandardArray[2]).ToShortDateString();
                    IsCustomer = "0";
                    // Only "0", "1" and "2" are kept as given; any other value is treated as 0.
                    // Later, 2 means an explicit payer and 1 means the renter is preferred.
                    switch (IntoHouseChargeStandardArray[3])
                    {
                        case ("2"):
                            IsCustomer = "2";
                            break;
                        case ("1"):
                            IsCustomer = "1";
                            break;
                        case ("0"):
                            IsCustomer = "0";
                            break;
                        default:
                            IsCustomer = "0";
                            break;
                    }
                    // An empty end date becomes the marker "NULL", which selects the INSERT form
                    // that writes SQL null. Fields 5 and 6 become quoted literals with single
                    // quotes doubled, or the bare word NULL when empty.
                    EndDate = IntoHouseChargeStandardArray[4].ToString().Equals("") ? "NULL" : PublicFuction.CNullToDate(IntoHouseChargeStandardArray[4]).ToShortDateString();
                    ReturnCode = IntoHouseChargeStandardArray[5].ToString().Equals("") ? "NULL" : "'" + PublicFuction.CNullToStr(IntoHouseChargeStandardArray[5]).Replace("'", "''") + "'";
                    paidCustomerID = IntoHouseChargeStandardArray[6].ToString().Equals("") ? "NULL" : "'" + PublicFuction.CNullToStr(IntoHouseChargeStandardArray[6]).Replace("'", "''") + "'";
                }
                catch
                {
                    return "-3";
                }
                // In the column list, MeterID fills ChargeID, ReturnCode (field 5) fills
                // PaidCustomerID, and paidCustomerID (field 6) fills Price. Remark is always null.
                if (EndDate == "NULL")
                {
                    sqlStr += @" Insert Into #ChargeHouseTemp(ChargeID,BeginDate,IsCustomer,Remark,PaidCustomerID,EndDate,Price)values(" + MeterID + ",'" + BeginDate + "'," + IsCustomer + ",null," + ReturnCode + ", null," + paidCustomerID + " ) " + " \n";
                }
                else
                {
                    sqlStr += @" Insert Into #ChargeHouseTemp(ChargeID,BeginDate,IsCustomer,Remark,PaidCustomerID,EndDate,Price)values(" + MeterID + ",'" + BeginDate + "'," + IsCustomer + ",null," + ReturnCode + ",'" + EndDate + "'," + paidCustomerID + ") " + " \n";
                }
            }

            // This check runs only after every record has been parsed, so format errors "-2" and
            // "-3" are reported ahead of "-4".
            if (HouseID < 0)
            {
                return "-4";
            }
            // @HouseID is normalised through an int conversion, so for example '007' becomes '7'
            // and matches the pipe-delimited ancestor paths. #SetHouseRoomID collects the distinct
            // house IDs that own rooms in scope.
            sqlStr += @" Declare @UserID bigint 
 set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
 Declare @HouseID varchar(200) 
 set @HouseID=convert(varchar(200),convert(int,'" + HouseID.ToString() + @"')) 
  
 select DISTINCT a.HouseID Into #SetHouseRoomID 
from Crm_roominfo a WITH(NOLOCK) 
left join CRM_HouseInfo y WITH(NOLOCK) on a.HouseID = y.ID  
";
            // Users other than UserID "1" only reach houses linked to their crm_operatorhouse
            // entries, through either ancestor path, and only rooms whose sixth roomstatus
            // character is 0. User "1" gets every room not marked deleted.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                sqlStr += @" left join crm_operatorhouse x WITH(NOLOCK) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  
 or y.AncestorID + convert(varchar(20),y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%' or @UserID=1 
 where 1 = 1 and substring(a.roomstatus,6,1) = 0  
 and x.operatorcode = @UserID 
";
            }
            else
            {
                sqlStr += @" Where 1=1 AND ISNULL(a.IsDelete,0)=0 ";
            }
            if (HouseID > 0)
            {
                // Restricts the scope to the chosen house's subtree. For example, house 12 with
                // AncestorID '|1|5|' gives the path '|1|5|12|', and HouseID 5 matches the pattern
                // '%|5|%'.
                sqlStr += @"  and (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) 
";
            }
            // Cross-joins every house with every parsed record (ON 1=1) and attaches each record's
            // charge item. For example, 3 houses and 2 records make 6 rows. The update set
            // contains the rows where the house already has a standard for the same charge item.
            sqlStr += @"order by A.HouseID  
  
 Select A.*,B.*,C.ChargeItemID Into #AddSetChargeRoom From #SetHouseRoomID A Left Join #ChargeHouseTemp B On 1=1 
 Left Join Wygl_Charge_ChargeStandard C  with (nolock) on B.ChargeID=C.ID 
  
 Drop Table #SetHouseRoomID 
  
  
  
 Declare @UpdateRowsCount int,@InertRowsCount int 
 Select @UpdateRowsCount=0, @InertRowsCount=0 
  
 Select A.*,B.ID Into #UpdateHouseChargeStandard  From #AddSetChargeRoom A  
 Left Join (Select A.*,B.ChargeItemID From  Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID  
 Where B.ID Is Not Null --And( A.ChargeID<>B.ChargeID OR A.BeginDate<>B.BeginDate ) 
";
            // When the user has the menu right checked here, only rows whose new Price is at least
            // the existing Price are updated. The payer-rebuild set built below does not apply
            // this filter.
            int valueG = PublicFuction.CNullToInt(new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035051501"));
            if (valueG == 1)
            {
                sqlStr += @" and A.Price >= B.Price 
";
            }
            // The first SELECT that returns rows in this batch, which is why it becomes Tables[0]
            // for the log. Joining #ChargeHouseTemp ON 1=1 pairs each updated row with every
            // parsed record.
            sqlStr += @"select B.HouseID,C.HouseName,e.ID ChargeID,e.ChargeName,b.ChargeID BeforeChargeID,d.ChargeName BeforeChargeName
from #UpdateHouseChargeStandard a
left join Wygl_Charge_HouseChargeStandard b with(nolock) on b.ID=a.ID
left join CRM_HouseInfo c with(nolock) on C.ID=B.HouseID
left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=b.ChargeID
left join (select b.ID,b.ChargeName from #ChargeHouseTemp a 
			left join  Wygl_Charge_ChargeStandard  b with(nolock) on b.ID=a.ChargeID) e on 1=1 ";
            // #ChargeHouseTemp can be dropped here because the log SELECT above is its last
            // reader.
            sqlStr += " Drop Table #ChargeHouseTemp  --费用标准发生和开始时间变化时进行调整 \n";
            // Payer rows are rebuilt for every existing match, without the price filter. Rows with
            // no existing standard for the house and charge item go to the insert set. Payer
            // choice: type 2 uses PaidCustomerID (type 3); type 1 with an active rent uses the
            // renter (2); otherwise a sold owner is used (1); failing that, PaidCustomerID or 0
            // (3). Rate is always 1.
            sqlStr += @" --以下用于收费对象设置,只修改费用标准发生变化时的房间,不删除费用标准没有变化的收费对象承担比率
 Select A.*,B.ID Into #UpdateHouseChargeCustomerStandard  From #AddSetChargeRoom A  
 Left Join (Select A.*,B.ChargeItemID From  Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID  
 Where B.ID Is Not Null -- And A.ChargeID<>B.ChargeID  
  
 Select A.*,B.ID Into #InsertHouseChargeStandard From #AddSetChargeRoom A  
 Left Join (Select A.*,B.ChargeItemID From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B  with (nolock) on A.ChargeID=B.ID ) B ON A.HouseID=B.HouseID And A.ChargeItemID=B.ChargeItemID 
 Where B.ID Is Null 
  
 Drop Table #AddSetChargeRoom 
  
 Update Wygl_Charge_HouseChargeStandard  
 Set ChargeID=B.ChargeID, BeginDate=B.BeginDate,EndDate=B.EndDate,Price=B.Price 
 From Wygl_Charge_HouseChargeStandard A, #UpdateHouseChargeStandard B 
 Where A.ID=B.ID 
 Update Wygl_Charge_HouseMeter set ChargeID=B.ChargeID from Wygl_Charge_HouseMeter a inner join  Wygl_Charge_HouseChargeStandard b on a.ID=b.MeterID inner join Wygl_Charge_HouseChargeStandard c on c.ID=b.ID 
  
 Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN(Select ID From #UpdateHouseChargeCustomerStandard) 
  
 Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType) 
 Select A.ID,Case  
  When A.IsCustomer=2 Then A.PaidCustomerID 
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then C.RentCustomerID 
  When B.CustomerID IS NOT NULL Then B.CustomerID 
  Else isnull(A.PaidCustomerID,0) 
  End As CustomerID ,
  1 As Rate ,
	 Case  
  When A.IsCustomer=2 Then '3' 
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null Then '2' 
  When B.CustomerID IS NOT NULL Then '1' 
  Else '3' end As PaidCustomerType 
 From #UpdateHouseChargeCustomerStandard A 
  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1') 
  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1) 
 --Where B.CustomerID Is Not Null  
";
            // @MaxID is taken before inserting, so payer rows are linked only to newly inserted
            // standards. This works by joining on HouseID and ChargeID and keeping IDs above the
            // old maximum. New standards get MeterID 0.
            sqlStr += @" Declare @MaxID BigInt 
 Select @MaxID=IsNull(Max(ID),0) From Wygl_Charge_HouseChargeStandard 
 Insert Into Wygl_Charge_HouseChargeStandard (HouseID,ChargeID,BeginDate,EndDate,Price,MeterID) 
 Select a.HouseID,a.ChargeID,a.BeginDate,a.EndDate,a.Price,0 From #InsertHouseChargeStandard  a WITH(NOLOCK)   
  
 Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType) 
 Select A1.ID,Case  
  When A.IsCustomer=2 Then A.PaidCustomerID 
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then C.RentCustomerID 
  When B.CustomerID IS NOT NULL Then B.CustomerID 
  Else isnull(A.PaidCustomerID,0) 
  End As CustomerID ,
  1 As Rate ,
	 Case  
  When A.IsCustomer=2 Then '3' 
  When A.IsCustomer=1 And C.RentCustomerID Is Not Null  Then '2' 
  When B.CustomerID IS NOT NULL Then '1' 
  Else '3' end As PaidCustomerType 
  From #InsertHouseChargeStandard A 
  Left Join Wygl_Charge_HouseChargeStandard A1 WITH(NOLOCK) ON A.HouseID=A1.HouseID And A.ChargeID=A1.ChargeID 
  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1') 
  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1) 
 Where A1.ID>@MaxID 
 --And B.CustomerID Is Not Null 
";
            // The final SELECT of the batch, read as Tables[1]. It reports how many house and
            // record pairs were updated and how many were inserted.
            sqlStr += @"  
 Select @UpdateRowsCount=Count(*) From #UpdateHouseChargeStandard 
 Select @InertRowsCount=Count(*) From #InsertHouseChargeStandard 
 Drop Table #UpdateHouseChargeStandard 
 Drop Table #UpdateHouseChargeCustomerStandard 
 Drop Table #InsertHouseChargeStandard 
  
  
 Select @UpdateRowsCount As UpdateRowsCount,@InertRowsCount As InertRowsCount 
 ";
            DataSet dsHouseStandard = new DataSet();
            DataSource.Query(sqlStr, dsHouseStandard);
            DataTable dtLog = dsHouseStandard.Tables[0];
            DataTable dt = dsHouseStandard.Tables[1];
            // An empty count table returns "-5". Otherwise one operation log entry is written per
            // log row, and the result is "updated|inserted", for example "3|2".
            if (dt.Rows.Count < 1)
            {
                return "-5";
            }
            else
            {
                foreach (DataRow dr in dtLog.Rows)
                {
                    // Placeholders {4} and {5} hold the previous standard, and {2} and {3} hold
                    // the new one.
                    string log = string.Format("修改房间收费设置:  [HouseID]:[{0}]   [HouseName]:[{1}]   收费设置由[ChargeID]:[{4}]   [ChargeName]:[{5}]修改为[ChargeID]:[{2}]   [ChargeName]:[{3}]", dr["HouseID"], dr["HouseName"], dr["ChargeID"], dr["ChargeName"], dr["BeforeChargeID"], dr["BeforeChargeName"]);
                    new SystemOperationLog().add(SystemUsers.UserID.ToString(), log, "", "", 0);

                }
                return dt.Rows[0][0].ToString() + "|" + dt.Rows[0][1].ToString();
            }
        }
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="IntoHouseChargeStandardString">收费标准设置字符串</param>
        /// <param name="CIDS">收费标准ID,多个中间用逗号隔开</param>
        /// <returns>操作情况返回码</returns>
        public string edit(string IntoHouseChargeStandardString, string CIDS)
        {
            string TrueOrFalse = "";
            string updateCount = "";
            string error = "";
            string myerror = "";
            int count = 0;
            int errorcount = 0;
            int errormycount = 0;
            string hoseID = string.Empty;
            string chargeID = string.Empty;
            string beginDate = string.Empty;
            string isCustomer = string.Empty;
            string endDate = string.Empty;
            string paidCustomer = string.Empty;
            string isChange = "0";
            string rowstr = "";

            #region 判断修改规则+截取字段
            // Expects one record of at least seven '︱'-separated fields; fewer throws
            // IndexOutOfRangeException when a missing index is read. isChange below carries the
            // PaidCustomerType to store: input 0 gives 1, 1 gives 2, 2 gives 3, and anything else
            // gives 1.
            string[] valueAgr = IntoHouseChargeStandardString.Split('︱');
            string price = "";

            hoseID = PublicFuction.CStrToInt(valueAgr[0]).ToString(); //收费标准ID(必填字段)
            chargeID = PublicFuction.CStrToInt(valueAgr[1]).ToString();//收费标准ID1(必填字段)
            beginDate = valueAgr[2].ToString();//开始日期

            isCustomer = "0";  //费用标准对象标识
            switch (valueAgr[3])
            {
                case ("2"):
                    isCustomer = "2";
                    isChange = "3";
                    break;
                case ("1"):
                    isCustomer = "1";
                    isChange = "2";
                    break;
                case ("0"):
                    isCustomer = "0";
                    isChange = "1";
                    break;
                default:
                    isCustomer = "0";
                    isChange = "1";
                    break;
            }

            endDate = valueAgr[4].ToString(); //结束日期
            paidCustomer = valueAgr[5].ToString().Equals("") ? "" : PublicFuction.CNullToStr(valueAgr[5]).ToString();//缴费方ID
            price = valueAgr[6].ToString().Equals("") ? "" : PublicFuction.CNullToStr(valueAgr[6]).ToString();//单价

            // Each comma-separated ID is parsed to long, and text that cannot be parsed becomes 0.
            string[] idArray = CIDS.Split(',');
            string strID = "";
            for (int j = 0; j < idArray.Length; j++)
            {
                TrueOrFalse = "0";
                long parsedID;
                long.TryParse(idArray[j], out parsedID);
                strID = parsedID.ToString();

                // paidCustomer is not reset between IDs, so once it has been filled it carries
                // over to later IDs. Type 0 takes the current owner and type 1 the active renter.
                // Rows[0] throws if the ID matches no standard row.
                if (string.IsNullOrEmpty(paidCustomer))
                {
                    DataTable dtCustomer = new DataTable();
                    string strSql = @"SELECT ISNULL(s.CustomerID,'') AS CustomerID,ISNULL(rm.RentCustomerID,'') AS RentCustomerID  FROM Wygl_Charge_HouseChargeStandard a with(nolock)
                                                            left join CRM_HouseInfo c with(nolock) on a.HouseID=c.ID
                                                            LEFT JOIN dbo.Wygl_Tenement_Sales s ON c.ID =  s.HouseID AND s.TenementStatus = 1
                				            LEFT JOIN dbo.Wygl_Tenement_RentMaster rm with(nolock) ON c.ID = rm.HouseID AND rm.IsCeased = 1
                                                            where a.ID=	" + strID + " ";
                    DataSource.Query(strSql, null, dtCustomer);

                    switch (valueAgr[3])
                    {
                        case ("0"):
                            paidCustomer = PublicFuction.CNullToStr(dtCustomer.Rows[0][0]);
                            break;
                        case ("1"):
                            paidCustomer = PublicFuction.CNullToStr(dtCustomer.Rows[0][1]);
                            break;
                        case ("2"):
                            paidCustomer = PublicFuction.CNullToStr(valueAgr[5]).ToString();
                            break;
                        default:
                            break;
                    }
                }

                #region 费用标准检查
                DataTable dtoldChargeData1 = new DataTable();
                string strSqlcha = @"select c.HouseName,d.ChargeName, a.*,b.*,b.CustomerID as LastCustomerID from Wygl_Charge_HouseChargeStandard a with(nolock)
                                left join Wygl_Charge_HouseChargeStandardCustomer b with(nolock) on a.ID=b.HouseChargeID 
                                left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=a.ChargeID
                                left join CRM_HouseInfo c with(nolock) on a.HouseID=c.ID
                                where a.ID=" + strID + " ";
                DataSource.Query(strSqlcha, null, dtoldChargeData1);
                string houseName = dtoldChargeData1.Rows[0][0].ToString();
                // With the menu right checked here, a new price lower than the stored one rejects
                // this ID and raises the running price-rejection count.
                int valueG1 = PublicFuction.CNullToInt(new SystemMenu().IsMenuRightByUserID(SystemUsers.UserID, "3035051501"));
                if (valueG1 == 1)
                {
                    decimal oldprice = PublicFuction.CNullToDec(dtoldChargeData1.Rows[0]["Price"]);
                    if (oldprice > PublicFuction.CNullToDec(price))
                    {
                        errormycount = errormycount + 1;
                        myerror = errormycount.ToString();
                        TrueOrFalse = "-1";
                    }
                }

                // An empty or "0" payer falls back to the customer already linked to the row.
                if (string.IsNullOrEmpty(paidCustomer)||paidCustomer=="0")
                {
                    paidCustomer = dtoldChargeData1.Rows[0]["LastCustomerID"].ToString();
                }

                // Rejects the ID when any standard row for a house with the same name already uses
                // the target ChargeID. This includes the row being edited if it already has that
                // ChargeID.
                DataTable dtoldChargeData = new DataTable();
                string strSqlcha1 = @"select c.HouseName,d.ChargeName, a.*,b.* from Wygl_Charge_HouseChargeStandard a with(nolock)
                                left join Wygl_Charge_HouseChargeStandardCustomer b with(nolock) on a.ID=b.HouseChargeID 
                                left join Wygl_Charge_ChargeStandard d with(nolock) on d.ID=a.ChargeID
                                left join CRM_HouseInfo c with(nolock) on a.HouseID=c.ID
                                where c.HouseName='" + houseName.Replace("'", "''") + "' and a.ChargeID='" + chargeID + "'";
                DataSource.Query(strSqlcha1, null, dtoldChargeData);
                if (dtoldChargeData.Rows.Count > 0)
                {
                    errorcount = errorcount + 1;
                    error = errorcount.ToString();
                    TrueOrFalse = "-1";
                }
                #endregion
                if (TrueOrFalse == "0")
                {
                    // After the first update, an ID is skipped when its house name matches the
                    // last house updated. For example, two IDs on the same house: the first is
                    // updated and the second is skipped.
                    if (count == 0 || (count >= 1 && housename != houseName))
                    {
                        // rowstr is never cleared, so each Execute re-sends every UPDATE built so
                        // far together with the new one.
                        rowstr += @" Update Wygl_Charge_HouseChargeStandard  
 Set ChargeID='" + chargeID + "'," + "\n";

                        if (!string.IsNullOrEmpty(beginDate))
                        {
                            rowstr += @" BeginDate='" + beginDate.Replace("'", "''") + "'," + "\n";
                        }
                        else
                        {
                            rowstr += @" BeginDate=null," + "\n";
                        }

                        // An empty price leaves Price unchanged. EndDate is always written last
                        // because it is the only clause without a trailing comma.
                        if (!string.IsNullOrEmpty(price))
                        {

                            rowstr += @" Price='" + price.Replace("'", "''") + "'," + "\n";
                        }
                        if (!string.IsNullOrEmpty(endDate))
                        {
                            rowstr += @" EndDate='" + endDate.Replace("'", "''") + "'\n" + "";
                        }
                        else
                        {
                            rowstr += @" EndDate=null \n" + "";
                        }
                        rowstr += @" Where ID=" + strID + " \n";

                        // The payer row is only overwritten for an explicit payer (type 3), and
                        // only when the row had at most one linked payer row.
                        if (dtoldChargeData1.Rows.Count <= 1 && paidCustomer != "" && isChange == "3")
                        {
                            rowstr = rowstr + @" update Wygl_Charge_HouseChargeStandardCustomer 
  set CustomerID='" + paidCustomer.Replace("'", "''") + "',PaidCustomerType='" + isChange + "',remark=''\nwhere HouseChargeID=" + strID + @" 
";
                        }

                        ReturnCode rc1 = DataSource.Execute(rowstr, null);

                        // A negative return code throws, which stops processing of the remaining
                        // IDs in the list.
                        if (rc1.Code < 0)
                        {
                            throw new Exception(rc1.Summary);
                        }
                        count++;
                        //费用标准变更操作日志
                        updateCount = count.ToString();

                        // Records the updated house for the same-house check. The log then lists
                        // each field whose stored text differs from the new input text.
                        housename = dtoldChargeData1.Rows[0]["HouseName"].ToString();
                        string log1 = "修改[HouseID]:[" + dtoldChargeData1.Rows[0]["HouseID"]
                                  + "][HouseName]:[" + dtoldChargeData1.Rows[0]["HouseName"] + "]的收费设置:";
                        if (dtoldChargeData1.Rows[0]["ChargeID"].ToString() != chargeID)
                        {
                            log1 = log1 + "收费对象[ChargeID]由:[" + dtoldChargeData1.Rows[0]["ChargeID"] + "]修改为[" + chargeID + "]；";
                        }
                        if (dtoldChargeData1.Rows[0]["BeginDate"].ToString() != beginDate)
                        {
                            log1 = log1 + "开始时间[BeginDate]由:[" + dtoldChargeData1.Rows[0]["BeginDate"] + "]修改为[" + beginDate + "]；";
                        }
                        if (dtoldChargeData1.Rows[0]["EndDate"].ToString() != endDate)
                        {
                            log1 = log1 + "结束时间[EndDate]由:[" + dtoldChargeData1.Rows[0]["EndDate"] + "]修改为[" + endDate + "]；";
                        }
                        if (dtoldChargeData1.Rows[0]["CustomerID"].ToString() != paidCustomer)
                        {
                            log1 = log1 + "客户ID[CustomerID]由:[" + dtoldChargeData1.Rows[0]["CustomerID"] + "]修改为[" + paidCustomer + "]；";
                        }
                        if (dtoldChargeData1.Rows[0]["PaidCustomerType"].ToString() != isChange)
                        {
                            log1 = log1 + "缴费对象类型[PaidCustomerType]由:[" + dtoldChargeData1.Rows[0]["PaidCustomerType"] + "]修改为[" + isChange + "]；";
                        }

                        new SystemOperationLog().add(SystemUsers.UserID.ToString(), log1, "", "", 0);
                    }
                }
            }
            #endregion
            string errorString="";
            // Result format is updated_duplicates_priceRejects, where each part is a running count
            // or empty when zero. For example, three IDs with two updated and one duplicate give
            // "2_1_".
            errorString = updateCount + "_" + error + "_" + myerror;
            return errorString.ToString();
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        /// <param name="HouseID">楼盘ID</param>
        /// <param name="ChargeID">费用ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="Remark">备注</param>
        /// <returns>操作情况返回码</returns>
        public int add(string HouseID, string ChargeID, string BeginDate, string Remark)
        {
            // Only non-null arguments are staged, so the base insert includes only the columns
            // that were supplied.
            if (HouseID != null)
                base.Parameters.addParameter("@HouseID", HouseID);
            if (ChargeID != null)
                base.Parameters.addParameter("@ChargeID", ChargeID);
            if (BeginDate != null)
                base.Parameters.addParameter("@BeginDate", BeginDate);
            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);
            return base.submit(BusinessBase.OperatorType.ADD, BusinessBase.LoggerType.LOG);
        }

        /// <summary>
        /// 修改一条数据
        /// </summary>
        /// <param name="HouseID">楼盘ID</param>
        /// <param name="ChargeID">费用ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="Remark">备注</param>
        /// <param name="ID">收费标准ID</param>
        /// <returns>操作情况返回码</returns>
        public int update(string HouseID, string ChargeID, string BeginDate, string Remark, string ID)
        {
            // Stages Remark and BeginDate when they are not null. An ID that cannot be parsed
            // becomes 0 in the ID condition.
            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);
            if (BeginDate != null)
                base.Parameters.addParameter("@BeginDate", BeginDate);
            long parsedID;
            long.TryParse(ID, out parsedID);
            base.Parameters.addConditions("AND", "ID=" + parsedID.ToString());
            return base.submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.LOG);
        }

        public int update2(string HouseID, string ChargeID, string EndDate, string Remark, string ID)
        {
            if (Remark != null)
                base.Parameters.addParameter("@Remark", Remark);
            // An end date that is null or empty is not staged, so the existing EndDate stays
            // unchanged.
            if (PublicFuction.CNullToStr(EndDate) != "")
                base.Parameters.addParameter("@EndDate", EndDate);
            long parsedID;
            long.TryParse(ID, out parsedID);
            base.Parameters.addConditions("AND", "ID=" + parsedID.ToString());
            return base.submit(BusinessBase.OperatorType.UPDATE, BusinessBase.LoggerType.LOG);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="ID">收费标准ID</param>
        /// <returns>操作情况返回码</returns>
        public int delete(string ID)
        {
            // An ID that cannot be parsed becomes 0, so the condition becomes ID=0.
            long parsedID;
            long.TryParse(ID, out parsedID);
            base.Parameters.addConditions("AND", "ID=" + parsedID.ToString());
            return base.submit(BusinessBase.OperatorType.DELETE);
        }
        /// <summary>
        /// 删除多条数据
        /// </summary>
        /// <param name="ID">收费标准ID,可以为ID字符串集合也可以为查询条件</param>
        /// <returns>成功删除的记录数</returns>
        public int delAll(string ID)
        {
            // The ID text is placed inside IN (...) through dynamic SQL. The first Exec returns
            // the count before anything is deleted. The second deletes payer rows first and then
            // the standard rows that own them.
            string execStr = " Declare @ID varchar(max)  \n Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' \n Declare @ExecStr varchar(max) \n Declare @MeterID bigint \n Set @ExecStr='Select Count(*) As Count From Wygl_Charge_HouseChargeStandard WITH(NOLOCK) Where ID In ('+@ID+') ' \n Exec(@ExecStr) \n Set @ExecStr=' Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN ('+@ID+') ' \n Set @ExecStr=@ExecStr+' Delete Wygl_Charge_HouseChargeStandard Where ID In ('+@ID+') ' \n Exec(@ExecStr) \n";

            DataTable dt = new DataTable();
            DataSource.Query(execStr, null, dt);
            if (dt.Rows.Count < 1)
            {
                return -2;
            }
            else
            {
                new SystemOperationLog().add(SystemUsers.UserID.ToString(), "删除房间收费设置:" + execStr, "", "30350515", "删除房间收费设置", 0);
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
        }
        public int delAll(string strWhere, Int32 HouseID)
        {
            string src = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            // This subquery selects the IDs to delete and is repeated three times below. It LEFT
            // joins the house with no IsDelete or RefMeterID filter, and its subtree test relies
            // on @HouseID, which is declared in the outer batch.
            src += @" Select distinct isnull(A.ID,0) 
 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) 
 Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID  
 Left Join Wygl_Charge_ChargeItem C WITH(NOLOCK) On B.ChargeItemID=C.ID 
 Left Join Wygl_Charge_HouseMeter M WITH(NOLOCK) On IsNull(A.MeterID,0)=M.ID 
 Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350000 And C.ChargeItemTypeID=BB.ParamValue  Left Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID 
 Left Join CRM_RoomInfo DD WITH(NOLOCK) On DD.HouseID=D.ID 
 Where 1=1 
";
            if (HouseID > 0)
            {
                src += " And (D.ancestorid + convert(varchar(20),D.id ) + '|'  like  '%|'+@HouseID+'|%' ) \n";
            }
            if (strWhere != null && !strWhere.Equals(""))
            {
                src += strWhere;
            }
            // The count runs before both deletes, so the value returned is the number of rows that
            // matched before deletion. Payer rows are deleted before their standard rows.
            string str = " Declare @HouseID varchar(200) \n Set @HouseID='" + HouseID + @"' 
 Declare @UserID BigInt 
 Set @UserID=" + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
 Select Count(*) As Count From Wygl_Charge_HouseChargeStandard WITH(NOLOCK) Where ID In (" + src + @") 
 Delete Wygl_Charge_HouseChargeStandardCustomer Where HouseChargeID IN (" + src + @")
 Delete Wygl_Charge_HouseChargeStandard Where ID In (" + src + @") 
 ";
            DataTable dt = new DataTable();

            DataSource.Query(str, null, dt);
            if (dt.Rows.Count < 1)
            {
                return -2;
            }
            else
            {
                new SystemOperationLog().add(SystemUsers.UserID.ToString(), "全部删除房间收费设置:" + str, "", "30350515", "全部删除房间收费设置", 0);
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
        }

        /// <summary>
        /// 根据电表ID获取楼幢费用相关信息
        /// </summary>
        /// <param name="MeterID">电表ID</param>
        /// <param name="HouseID"></param>
        /// <returns>楼幢费用信息</returns>
        public DataTable GetHouseChargeIDByMeterID(string MeterID, Int32 HouseID)
        {
            // A meter ID that cannot be parsed becomes 0. The unpaged findChargeHouse then returns
            // rows for that meter under the given house.
            long parsedMeterID;
            long.TryParse(MeterID, out parsedMeterID);
            return findChargeHouse(" and M.ID=" + parsedMeterID.ToString(), HouseID);
        }
	}
}
