/*
 * Reads and writes charge standards in Wygl_Charge_ChargeStandard, joined with charge items,
 * houses, parameter values, house tax rates and users. The main list queries first run a role
 * check for the current user that decides whether charge items must also be limited to that user's
 * roles. They then limit the standards to the root houses of the operator's assigned houses. Each
 * query is built as SQL text, run through DataSource.Query into a new DataTable, and returned.
 * add, update and delete fill the inherited Parameters collection and then call submit. delAll and
 * UpdateToCancel run their own statements through DataSource.Execute. FormatIdList turns every ID
 * list into plain integers before it is placed into SQL.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using COSystemLib;
using System.Windows.Forms;
using System.Data;
using COSystemLib.Base;
using System.Data.SqlClient;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    /// <summary>
    /// Data access for charge standards. The table name given to BusinessBase is the only table
    /// that the submit-based writes receive. Caller fragments such as strWhere and condition are
    /// appended verbatim after "Where 1=1", so they must begin with " and".
    /// </summary>
    public class ChargeStandard : BusinessBase
    {
        /// <summary>
        /// add, update and delete pass no table name to submit, so the name given here is the one
        /// they act on.
        /// </summary>
        public ChargeStandard()
            : base("Wygl_Charge_ChargeStandard")
        { }

        /// <summary>
        /// Same as the two-argument overload with type 0, so charge items whose IsWork is neither
        /// '1' nor null are left out.
        /// </summary>
        public DataTable findChargeItem(string strWhere)
        {
            return findChargeItem(strWhere, 0);
        }

        /// <summary>
        /// Returns standards for the current user's root houses, ordered by ChargeID. Three
        /// fragments follow "Where 1=1" in this order: strWhere, the IsWork filter when type is 0,
        /// and the role filter when the role check asks for it. Any type other than 0 keeps items
        /// whose IsWork is set to something else.
        /// </summary>
        public DataTable findChargeItem(string strWhere, int type)
        {
            string Wherestr = "";
            string strSql;
            // Role check: @count starts at 1. It changes only if at least one of the user's roles
            // has rows in System_RoleChargeItem; it then becomes the number of the user's roles
            // with no such rows. Example: roles 5 and 7 both listed gives 0, so filtering applies.
            // If 7 is unlisted the result is 1, and if neither is listed it stays 1; in both cases
            // no filter is added.
            strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList list=new ParameterList();
            list.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable table=new DataTable();
            DataSource.Query(strSql,list,table);
            // The batch ends with a single-row select, so row 0 always exists. A result of 0 means
            // every role of the user is tied to specific charge items.
            if (PublicFuction.CNullToInt(table.Rows[0][0])==0)
            {
                // Keeps only charge items linked to any of the user's roles. It is appended after
                // strWhere and the IsWork filter, so the role limit holds whatever the caller
                // passes.
                Wherestr = " and b.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            // The recursive CTE starts from each house in CRM_OperatorHouse for this operator and
            // climbs ParentID links. Only rows with ParentID 0 go into @TempHouse. Example:
            // assigned house 30 has parent 20, whose parent 10 has ParentID 0, so @TempHouse holds
            // {10}. The inner join then keeps only standards whose HouseID is such a root. TaxRate
            // uses the house-specific rate unless it is null or 0, in which case it falls back to
            // the item's rate. Revisable is '(可修改)' when Expressions contains '指定金额'.
            strSql = @" DECLARE @TempHouse TABLE(NewHouseID BIGINT) 
 ;WITH cte AS ( 
 SELECT a.ID,a.ParentID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) 
 INNER JOIN CRM_OperatorHouse b WITH(NOLOCK) ON a.ID=b.HouseID where b.OperatorCode=" + SystemUsers.UserID + @" 
 UNION ALL 
 SELECT c.ID,c.ParentID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) 
 INNER JOIN cte d ON c.ID=d.ParentID 
 ) 
 INSERT INTO @TempHouse(NewHouseID) 
 SELECT DISTINCT ID FROM cte WHERE ParentID=0 
 Select A.*, sp.ParamValueName as ChargeItemTypeName,sp1.ParamValueName AS ChargeItemInTypeName, 
 Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, 
 Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, 
 Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN,B.ChargeItemName,Y.HouseName, 
 Case When IsNull(th.TaxRate,0)=0 Then b.TaxRate Else th.TaxRate End As TaxRate 
 ,case when Expressions like '%指定金额%' then '(可修改)' else '' end as Revisable From Wygl_Charge_ChargeStandard A  with (nolock) 
 INNER JOIN @TempHouse c ON c.NewHouseID=a.HouseID 
 Left Join Wygl_Charge_ChargeItem B with (nolock)  On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID 
 Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue 
 Left Join System_ParamValue SP1 with (nolock)  On SP1.ParamTypeID=30350020 And B.ChargeItemInTypeID=SP1.ParamValue 
 LEFT JOIN Wygl_ChargeItem_Tax_House th with (nolock) ON th.HouseID=Y.ID AND th.ChargeItemID=B.ID 
";
             // "Where 1=1" gives every later fragment a fixed place to start with " and", whether
             // or not strWhere is empty.
             strSql += " Where 1=1 \r\n";
             if (strWhere != null && !strWhere.Equals(""))
             {
                 strSql += strWhere ;
             }
             // type 0 treats a null IsWork as '1', so items with no IsWork value still appear.
             if(type==0)
             {
                 strSql += " and isnull(b.IsWork,'1')='1'";
             }

            // The role filter goes after the caller's fragment, so an OR inside strWhere without
            // parentheses would bind differently against it.
            strSql += Wherestr;

             strSql += " Order By A.ChargeID ";

            // A new table replaces the one that held the role-check row, so only the standard rows
            // are returned.
            table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// Paged form of the list query with the same house and role limits. Count receives the
        /// total number of matching rows before paging. PageIndex is 1-based, and pages are cut by
        /// ROW_NUMBER over ChargeID.
        /// </summary>
        public DataTable findChargeItem(string strWhere, int type, int PageSize, int PageIndex, out int Count)
        {
            // Inclusive 1-based row window. Example: PageSize 20 and PageIndex 3 give rows 41 to
            // 60. PageIndex 0 or below gives a window that selects nothing unless it is reset
            // below.
            int StartIndex = PageSize * (PageIndex - 1) + 1;
            int EndIndex = PageSize * PageIndex;
            string cntSql = string.Empty;
            string Wherestr = "";
            string strSql = "";
            // Same role check as the non-paged overload. NeedRoleCheck 0 means charge items must
            // be limited to the user's roles.
            strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable table = new DataTable();
            DataSource.Query(strSql, list, table);
            if (PublicFuction.CNullToInt(table.Rows[0][0]) == 0)
            {
                Wherestr = " and b.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            cntSql = @" DECLARE @TempHouse TABLE(NewHouseID BIGINT) 
 ;WITH cte AS ( 
 SELECT a.ID,a.ParentID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) 
 INNER JOIN CRM_OperatorHouse b WITH(NOLOCK) ON a.ID=b.HouseID where b.OperatorCode=" + SystemUsers.UserID + @" 
 UNION ALL 
 SELECT c.ID,c.ParentID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) 
 INNER JOIN cte d ON c.ID=d.ParentID 
 ) 
 INSERT INTO @TempHouse(NewHouseID) 
 SELECT DISTINCT ID FROM cte WHERE ParentID=0 
 select count(0) from ( Select ROW_NUMBER() OVER(ORDER BY a.ChargeID) AS RowID,A.*, sp.ParamValueName as ChargeItemTypeName,sp1.ParamValueName AS ChargeItemInTypeName, 
 Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, 
 Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, 
 Case When IsNull(A.IsExecuting,0)=0 AND (GETDATE() NOT BETWEEN isnull(a.ExecuteDate,CONVERT(date, '1990/1/1')) AND isnull(a.CancelDate,CONVERT(date, '9999/1/1')) ) Then '否' Else '是' End As IsExecutingCHN,B.ChargeItemName,Y.HouseName, 
 Case When IsNull(th.TaxRate,0)=0 Then b.TaxRate Else th.TaxRate End As TaxRate 
 ,case when Expressions like '%指定金额%' then '(可修改)' else '' end as Revisable From Wygl_Charge_ChargeStandard A  with (nolock) 
 INNER JOIN @TempHouse c ON c.NewHouseID=a.HouseID 
 Left Join Wygl_Charge_ChargeItem B with (nolock)  On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID 
 Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue 
 Left Join System_ParamValue SP1 with (nolock)  On SP1.ParamTypeID=30350020 And B.ChargeItemInTypeID=SP1.ParamValue 
 LEFT JOIN Wygl_ChargeItem_Tax_House th with (nolock) ON th.HouseID=Y.ID AND th.ChargeItemID=B.ID 
";
            // The row query adds creator and updater names, which default to '' when no user
            // matches. Dates use style 120 (yyyy-mm-dd hh:mi:ss), and CreateDateTime is '' when
            // CreateDate is null. IsExecutingCHN is '否' only when IsExecuting is 0 or null and the
            // current time lies outside ExecuteDate..CancelDate, with null bounds read as 1990/1/1
            // and 9999/1/1. A standard flagged off but still inside its window therefore shows
            // '是'.
            strSql = @" DECLARE @TempHouse TABLE(NewHouseID BIGINT) 
 ;WITH cte AS ( 
 SELECT a.ID,a.ParentID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) 
 INNER JOIN CRM_OperatorHouse b WITH(NOLOCK) ON a.ID=b.HouseID where b.OperatorCode=" + SystemUsers.UserID + @" 
 UNION ALL 
 SELECT c.ID,c.ParentID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) 
 INNER JOIN cte d ON c.ID=d.ParentID 
 ) 
 INSERT INTO @TempHouse(NewHouseID) 
 SELECT DISTINCT ID FROM cte WHERE ParentID=0 
  select * from (  Select ROW_NUMBER() OVER(ORDER BY a.ChargeID) AS RowID,A.*
 ,isnull(su1.UserName,'') CreateUserName,isnull(su2.UserName,'') UpdateUserName 
 ,case when year(A.createdate) is null then '' else convert(varchar(50),A.CreateDate,120) end CreateDateTime 
 ,convert(varchar(50),A.UpdateDate,120)  UpdateDateTime, 
 sp.ParamValueName as ChargeItemTypeName,sp1.ParamValueName AS ChargeItemInTypeName, 
 Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, 
 Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, 
 Case When IsNull(A.IsExecuting,0)=0 AND (GETDATE() NOT BETWEEN isnull(a.ExecuteDate,CONVERT(date, '1990/1/1')) AND isnull(a.CancelDate,CONVERT(date, '9999/1/1')) ) Then '否' Else '是' End As IsExecutingCHN,B.ChargeItemName,Y.HouseName, 
 Case When IsNull(th.TaxRate,0)=0 Then b.TaxRate Else th.TaxRate End As TaxRate 
 ,case when Expressions like '%指定金额%' then '(可修改)' else '' end as Revisable From Wygl_Charge_ChargeStandard A  with (nolock) 
 INNER JOIN @TempHouse c ON c.NewHouseID=a.HouseID 
 Left Join Wygl_Charge_ChargeItem B with (nolock)  On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID 
 Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue 
 Left Join System_ParamValue SP1 with (nolock)  On SP1.ParamTypeID=30350020 And B.ChargeItemInTypeID=SP1.ParamValue 
 LEFT JOIN Wygl_ChargeItem_Tax_House th with (nolock) ON th.HouseID=Y.ID AND th.ChargeItemID=B.ID 
 LEFT JOIN System_Users su1 with(nolock) ON su1.UserID=A.CreateUserID 
 LEFT JOIN System_Users su2 with(nolock) ON su2.UserID=A.UpdateUserID";
            // Both statements receive identical filters in the same order, so Count and the
            // numbered rows describe one set.
            strSql += " Where 1=1 \r\n";
            cntSql += " Where 1=1 \r\n";
             if (strWhere != null && !strWhere.Equals(""))
             {
                 strSql += strWhere;
                 cntSql += strWhere;
             }
             if (type == 0)
             {
                 strSql += " and isnull(b.IsWork,'1')='1'";
                 cntSql += " and isnull(b.IsWork,'1')='1'";
             }
             cntSql += Wherestr;
             cntSql += ") t  ";
             table = new DataTable();
             DataSource.Query(cntSql, null, table);
             // Count is set from the total before any page adjustment, so it stays the full match
             // count.
             Count = PublicFuction.CNullToInt(table.Rows[0][0]);
             // A page that starts past the last row falls back to page 1. Example: Count 35,
             // PageSize 20, PageIndex 3 gives StartIndex 41, which is more than 35, so rows 1 to
             // 20 are returned. With Count 0 this also resets to page 1. The reset is local, and
             // the caller learns only Count.
             if (Count < StartIndex)
             {
                 PageIndex = 1;
                 StartIndex = PageSize * (PageIndex - 1) + 1;
                 EndIndex = PageSize * PageIndex;

             }
             // Appends the role filter, closes the numbered subquery as t, and keeps RowID within
             // the inclusive window.
             strSql = strSql + Wherestr + ") t where t.RowID BETWEEN " + StartIndex + " AND " + EndIndex + " ";
            table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }
        /// <summary>
        /// 根据传入的项目腿带层级显示收费标准
        /// </summary>
        /// <param name="houseIDs">项目ID逗号分隔</param>
        public DataTable findChargeItem(string strWhere, string houseIDs)
        {
            // Returns standards limited by the session user's houses and, when houseIDs is
            // non-empty, by the houses derived from that list. houseIDs must not be null, since
            // Equals is called on it directly. The prelude built here creates #TempPrecinctID. It
            // goes in front of the main query and is dropped at its end, all in one batch.
            StringBuilder sb = new StringBuilder();
            if (!houseIDs.Equals(""))
            {
                // For each listed house, AncestorID without its first character is joined to the
                // house's own ID. The result is passed with '|' and 2 to
                // dbo.Get_StrArrayStrOfIndex, and the distinct results are stored as PrecinctID.
                sb.AppendLine(" select distinct dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) PrecinctID ");
                sb.AppendLine(" into #TempPrecinctID ");
                // The listed houses are taken from column F1 of dbo.f_splitstr applied to houseIDs
                // with ',' as the separator.
                sb.AppendLine(" from CRM_HouseInfo where ID in(select F1 from dbo.f_splitstr('" + PublicFuction.CStrToSqlStr(houseIDs) + "',',')) ");
                sb.AppendLine("");
            }
            // A narrower select than the other overloads: no tax rate, no income type, no
            // Revisable column, and IsExecutingCHN comes only from the IsExecuting flag.
            string strSql = @" Select A.*,  sp.ParamValueName as ChargeItemTypeName, 
 Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, 
 Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, 
 Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN, 
 B.ChargeItemName,Y.HouseName  From Wygl_Charge_ChargeStandard A  with (nolock) 
 Left Join Wygl_Charge_ChargeItem B  with (nolock) On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y with (nolock)  On A.HouseID=Y.ID 
 Left Join System_ParamValue SP with (nolock)  On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue  
";

            // Needs a current HTTP context whose session holds UserID; otherwise the lookup
            // throws. For any session UserID other than the string "1", standards are limited to
            // houses tied to the operator's assignments. A house qualifies if its ID appears
            // between '|' marks in an assignment's AncestorID, or if the assigned HouseID appears
            // in the house's own AncestorID followed by its ID.
            if (!System.Web.HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strSql += @" Where  
 A.HouseID In ( 
	 Select Y.ID From CRM_HouseInfo Y  with (nolock) 
	 Left join crm_operatorhouse x   with (nolock) 
	 on x.AncestorID like '%|'+convert(varchar(20),Y.id)+'|%'   
	 or Y.AncestorID + convert(varchar(20),Y.id) + '|'  like +'%|'+convert(varchar(20),x.HouseID)+'|%'  
	 where  x.operatorcode = " + System.Web.HttpContext.Current.Session["UserID"].ToString() + @" 
 ) 
";
            }
            else
            {
                // Session UserID "1" gets no house limit here, so only strWhere and the houseIDs
                // filter apply.
                strSql += " Where 1=1 " ;
            }

            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }

            if(!houseIDs.Equals(""))
            {
                // Puts the temp-table prelude in front of the select and appends the PrecinctID
                // filter after strWhere.
                strSql = sb.ToString() + strSql + " \n and a.HouseID in(select PrecinctID from #TempPrecinctID) \n";
            }

            // The ORDER BY must come before the DROP, because the drop is a separate statement
            // that follows the select in the batch.
            strSql += " Order By A.ChargeID \n";

            if(!houseIDs.Equals(""))
            {
                // Removes the session temp table in the same batch, so a later call on the same
                // connection can create it again.
                strSql += " drop table #TempPrecinctID ";
            }

            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// Unrestricted lookup: no role check, no house limit and no IsWork filter. Only strWhere
        /// narrows the rows, ordered by ChargeID.
        /// </summary>
        public DataTable findChargeItem2(string strWhere)
        {
            string strSql = @" Select A.*, sp.ParamValueName as ChargeItemTypeName, 
 Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As IsFixIntervalCHN, 
 Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As IsDelayCHN, 
 Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As IsExecutingCHN, 
 B.ChargeItemName,Y.HouseName  From Wygl_Charge_ChargeStandard A  with (nolock) 
 Left Join Wygl_Charge_ChargeItem B  with (nolock) On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID 
 Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue  
";
            strSql += " Where 1=1 ";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            strSql += " Order By A.ChargeID ";

            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// 返回列名为中文的数据表
        /// </summary>
        public DataTable findChargeItemWithRowName(string strWhere, int type)
        {
            // Same filtering as findChargeItem(strWhere, type), including the role check,
            // root-house join, IsWork filter and role filter. The columns are a fixed set with
            // Chinese captions instead of A.*, and IsExecuting is shown without the date window.
            string Wherestr = "";
            string strSql;
            strSql = @" declare @count int 
set @count=1
if exists(select * from  System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser with (nolock)  where userid = @UserID))
begin
select @count=count(roleid) from system_roleuser  with (nolock) where userid = @UserID and RoleID not in (select RoleID from  System_RoleChargeItem with (nolock) )
end	
select @count as NeedRoleCheck";
            ParameterList list = new ParameterList();
            list.addParameter("@UserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            DataTable table = new DataTable();
            DataSource.Query(strSql, list, table);
            if (PublicFuction.CNullToInt(table.Rows[0][0]) == 0)
            {
                Wherestr = " and b.ID in (select ChargeItemID from System_RoleChargeItem  with (nolock) where roleid in (select roleid from system_roleuser  with (nolock) where userid = " + SystemUsers.UserID + ")) \n";
            }
            // The '生效日期' column: IsNull(ExecuteDate,'') converts an empty string to the datetime
            // base year 1900, so a missing ExecuteDate gives ''. Otherwise it is the ExecuteDate
            // as yyyy-mm-dd followed by '-'. The CancelDate is appended unless it is missing or
            // falls in year 9999, so an open-ended standard ends in a bare '-'.
            strSql = @" DECLARE @TempHouse TABLE(NewHouseID BIGINT) 
 ;WITH cte AS ( 
 SELECT a.ID,a.ParentID FROM dbo.CRM_HouseInfo a WITH(NOLOCK) 
 INNER JOIN CRM_OperatorHouse b WITH(NOLOCK) ON a.ID=b.HouseID where b.OperatorCode=" + SystemUsers.UserID + @" 
 UNION ALL 
 SELECT c.ID,c.ParentID FROM dbo.CRM_HouseInfo c WITH(NOLOCK) 
 INNER JOIN cte d ON c.ID=d.ParentID 
 ) 
 INSERT INTO @TempHouse(NewHouseID) 
 SELECT DISTINCT ID FROM cte WHERE ParentID=0 
 Select  A.ChargeID as 编号 ,A.ChargeName as '名称', B.ChargeItemName as '收费项目' ,Case When IsNull(th.TaxRate,0)=0 Then b.TaxRate Else th.TaxRate End  as '税率' ,a.Price  as '单价' , Case When IsNull(A.IsFixInterval,0)=0 Then '否' Else '是' End As '固定月份',  Case When IsNull(A.IsDelay,0)=0 Then '否' Else '是' End As '滞纳金',  Case When IsNull(A.IsExecuting,0)=0 Then '否' Else '是' End As '是否有效',Y.HouseName as '所属项目'  , sp.ParamValueName as '费用类型' ,  sp1.ParamValueName AS '费用收入类型', Case when year(Convert(datetime,IsNull(A.ExecuteDate,'')))=1900  Then ''  Else  CONVERT(varchar(100), A.ExecuteDate, 23)+'-'  +  Case when year(Convert(datetime,IsNull(A.CancelDate,'')))=1900 or year(Convert(datetime,IsNull(A.CancelDate,'')))=9999  Then ''  Else  CONVERT(varchar(100), isnull(A.CancelDate,''), 23)  End  End as '生效日期'  From Wygl_Charge_ChargeStandard A  with (nolock) 
 INNER JOIN @TempHouse c ON c.NewHouseID=a.HouseID 
 Left Join Wygl_Charge_ChargeItem B with (nolock)  On A.ChargeItemID=B.ID 
 Left Join CRM_HouseInfo Y  with (nolock) On A.HouseID=Y.ID 
 Left Join System_ParamValue SP  with (nolock) On sp.ParamTypeID=30350000 And B.ChargeItemTypeID=sp.ParamValue 
 Left Join System_ParamValue SP1 with (nolock)  On SP1.ParamTypeID=30350020 And B.ChargeItemInTypeID=SP1.ParamValue 
 LEFT JOIN Wygl_ChargeItem_Tax_House th with (nolock) ON th.HouseID=Y.ID AND th.ChargeItemID=B.ID 
";
            // Fragments follow in the same order as the list query: strWhere, then the IsWork
            // filter for type 0, then the role filter.
            strSql += " Where 1=1 \r\n";
            if (strWhere != null && !strWhere.Equals(""))
            {
                strSql += strWhere;
            }
            if (type == 0)
            {
                strSql += " and isnull(b.IsWork,'1')='1'";
            }

            strSql += Wherestr;

            strSql += " Order By A.ChargeID ";

            table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        /// <summary>
        /// 测试 收费项目类型 修改id是否已存在
        /// </summary>
        public bool testChargeItem(string ChargeItem, string OldChargeItem)
        {
            // Counts Wygl_Charge_ChargeItem rows whose ChargeItem equals the new value and differs
            // from the old one. Any count above 0 returns true. With both arguments empty the
            // whole table is counted, so any existing row returns true. Any exception is also
            // reported as true, the same answer as "already exists".
            try
            {
                string strSql = " Select Count(*) From Wygl_Charge_ChargeItem  with (nolock) ";
                if (ChargeItem != null && !ChargeItem.Equals(""))
                {
                    strSql += " Where ChargeItem In ('" + PublicFuction.CStrToSqlStr(ChargeItem) + "') ";
                }
                if (OldChargeItem != null && !OldChargeItem.Equals(""))
                {
                    strSql += " And ChargeItem Not In ('" + PublicFuction.CStrToSqlStr(OldChargeItem) + "') ";
                }
                DataTable table = new DataTable();
                DataSource.Query(strSql, null, table);
                // Rows[0][0] is the single Count(*) value, which the query returns even when it is
                // 0.
                if (PublicFuction.CNullToInt(table.Rows[0][0]) > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        public int add(string ChargeID, string ChargeName, string HouseID, string ChargeItemID, string BillType, string Price, string Expressions, string IsFixInterval, string PeriodCount, string AllMonth, string IsByStart, string MonthOffset, string IsLastDay, string DayOfMonth,
            string IsDelay, string Rate, string IsDelayDays, string DerateMonthDay,
            string IsExecuting, string ExecuteDate, string CancelDate, string CancelReason,
            string Remark, string DisCountPercent1, string DisCountPercent2, string DisCountPercent3, string DisCountPercent4, string DisCountPercent5, string CycBase, int RoundType, string AccountBook, string IsMonthOrPeriod, string IsNaturalMonthCalc, string DisCountPercent6, string SaveForVirtual, string RoomStatusForVirtual, string RoomStatusChangeTypeForVirtual, string PriceUnit, string DisCountPercent7, string DisCountPercent8, string IsSingleMonth, int ChargeRoundType, int Mantissa,
            long OldChargeID,string Proportion,string Fixed,string AreaCalc, int DelayMode, int IsCarInterface, string DelayBeginDate,string GoodsTaxNo,string GoodsTaxName,int ChargeMantissa,string ShowType,int CalcByDay, int RepairType=0,string IsCalcEnd="",string IsCalcStart="",string TDYS="", string buildingAddress = "", string detailedAddress = "", string realPropertyAddress = "", string landVatItemNo = "", string itemName = "", string realPropertyCertificate = "", string crossCityFlag = "0",
            string unit = "0",string ProvinceID = "", string CityID = "", string CountryID = "")
        {
            // Each value is added to the inherited Parameters collection, and submit at the end
            // turns the collected set into an insert with BillOperator logging. Empty input maps
            // to "0" for the flags and day or offset fields, to null for PeriodCount, AllMonth,
            // Rate, CancelDate, CancelReason and DelayBeginDate, and to "" for Expressions and the
            // tax goods fields. IsFixInterval becomes "1" only for exactly "1".
            Parameters.addParameter("@ChargeID", ChargeID);
            Parameters.addParameter("@ChargeName", ChargeName);
            Parameters.addParameter("@HouseID", HouseID);
            Parameters.addParameter("@ChargeItemID", ChargeItemID);
            Parameters.addParameter("@BillType", BillType);
            Parameters.addParameter("@OldChargeID", OldChargeID.ToString());
            Parameters.addParameter("@AreaCalc", AreaCalc);
            Parameters.addParameter("@DelayMode", DelayMode.ToString());
            Parameters.addParameter("@IsCarInterface", IsCarInterface.ToString());
            // UpdateDate and CreateDate are both the local time of this process, formatted as
            // text, and the current user is recorded for both user fields.
            Parameters.addParameter("@UpdateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Parameters.addParameter("@UpdateUserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            Parameters.addParameter("@CreateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Parameters.addParameter("@CreateUserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            Parameters.addParameter("@TDYS", PublicFuction.CNullToStr(TDYS));
            Parameters.addParameter("@buildingAddress", buildingAddress);
            Parameters.addParameter("@detailedAddress", detailedAddress);
            Parameters.addParameter("@realPropertyAddress", realPropertyAddress);
            Parameters.addParameter("@landVatItemNo", landVatItemNo);
            Parameters.addParameter("@itemName", itemName);
            Parameters.addParameter("@realPropertyCertificate", realPropertyCertificate);  
            Parameters.addParameter("@crossCityFlag", crossCityFlag);
            Parameters.addParameter("@unit", unit);
            Parameters.addParameter("@ProvinceID", ProvinceID);
            Parameters.addParameter("@CityID", CityID);
            Parameters.addParameter("@CountryID", CountryID);
            // An empty Price is stored as "0", so a standard never carries a missing price.
            if (Price != null && !Price.Equals(""))
            {
              
                Parameters.addParameter("@Price", Price);
            }
            else
            {
                Parameters.addParameter("@Price", "0");
            }

            if (Expressions != null)
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", "");
            }

            // Any IsFixInterval other than "1", including "true" or "2", is stored as "0".
            if (IsFixInterval != null && IsFixInterval.Equals("1"))
            {
                Parameters.addParameter("@IsFixInterval", "1");
            }
            else
            {
                Parameters.addParameter("@IsFixInterval", "0");
            }

            if (PeriodCount != null && !PeriodCount.Equals(""))
            {
                Parameters.addParameter("@PeriodCount", PeriodCount);
            }
            else
            {
                Parameters.addParameter("@PeriodCount", null);
            }

            if (AllMonth != null && !AllMonth.Equals(""))
            {
                Parameters.addParameter("@AllMonth", AllMonth);
            }
            else
            {
                Parameters.addParameter("@AllMonth", null);
            }
            if (IsByStart != null && !IsByStart.Equals(""))
            {
                Parameters.addParameter("@IsByStart", IsByStart);
            }
            else
            {
                Parameters.addParameter("@IsByStart", "0");
            }
            if (MonthOffset != null && !MonthOffset.Equals(""))
            {
                Parameters.addParameter("@MonthOffset", MonthOffset);
            }
            else
            {
                Parameters.addParameter("@MonthOffset", "0");
            }
            if (IsLastDay != null && !IsLastDay.Equals(""))
            {
                Parameters.addParameter("@IsLastDay", IsLastDay);
            }
            else
            {
                Parameters.addParameter("@IsLastDay", "0");
            }
            if (DayOfMonth != null && !DayOfMonth.Equals(""))
            {
                Parameters.addParameter("@DayOfMonth", DayOfMonth);
            }
            else
            {
                Parameters.addParameter("@DayOfMonth", "0");
            }
            //滞纳金
            if (IsDelay != null && !IsDelay.Equals(""))
            {
                Parameters.addParameter("@IsDelay", IsDelay);
            }
            else
            {
                Parameters.addParameter("@IsDelay", "0");
            }
            if (Rate != null && !Rate.Equals(""))
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                Parameters.addParameter("@Rate", null);
            }
            if (IsDelayDays != null && !IsDelayDays.Equals(""))
            {
                Parameters.addParameter("@IsDelayDays", IsDelayDays);
            }
            else
            {
                Parameters.addParameter("@IsDelayDays", "0");
            }
            if (DerateMonthDay != null && !DerateMonthDay.Equals(""))
            {
                Parameters.addParameter("@DerateMonthDay", DerateMonthDay);
            }
            else
            {
                Parameters.addParameter("@DerateMonthDay", "0");
            }
            if (IsExecuting != null && !IsExecuting.Equals(""))
            {
                Parameters.addParameter("@IsExecuting", IsExecuting);
            }
            else
            {
                Parameters.addParameter("@IsExecuting", "0");
            }
            // With no ExecuteDate, no parameter is added at all, unlike CancelDate, which is added
            // explicitly as null.
            if (ExecuteDate != null && !ExecuteDate.Equals(""))
            {
                Parameters.addParameter("@ExecuteDate", ExecuteDate);
            }
            if (CancelDate != null && !CancelDate.Equals(""))
            {
                Parameters.addParameter("@CancelDate", CancelDate);
            }
            else
            {
                Parameters.addParameter("@CancelDate", null);
            }
            if (CancelReason != null && !CancelReason.Equals(""))
            {
                Parameters.addParameter("@CancelReason", CancelReason);
            }
            else
            {
                Parameters.addParameter("@CancelReason", null);
            }
            if (DelayBeginDate != null && !DelayBeginDate.Equals(""))
            {
                Parameters.addParameter("@DelayBeginDate", DelayBeginDate);
            }
            else
            {
                Parameters.addParameter("@DelayBeginDate", null);
            }

            if (GoodsTaxNo != null && !GoodsTaxNo.Equals(""))
            {
                Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            }
            else
            {
                Parameters.addParameter("@GoodsTaxNo", "");
            }
            if (GoodsTaxName != null && !GoodsTaxName.Equals(""))
            {
                Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            }
            else
            {
                Parameters.addParameter("@GoodsTaxName", "");
            }

            // Remark is added only when not null, so an empty string is kept but a null leaves the
            // parameter out.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);

            Parameters.addParameter("@AccountBook", AccountBook);
            Parameters.addParameter("@DisCountPercentExpression1", DisCountPercent1);
            Parameters.addParameter("@DisCountPercentExpression2", DisCountPercent2);
            Parameters.addParameter("@DisCountPercentExpression3", DisCountPercent3);
            Parameters.addParameter("@DisCountPercentExpression4", DisCountPercent4);
            Parameters.addParameter("@DisCountPercentExpression5", DisCountPercent5);
            Parameters.addParameter("@CycBase", CycBase);
            Parameters.addParameter("@RoundType", RoundType.ToString());
            Parameters.addParameter("@RepairType ", RepairType.ToString());
            Parameters.addParameter("@IsMonthOrPeriod", IsMonthOrPeriod);
            Parameters.addParameter("@IsNaturalMonthCalc", IsNaturalMonthCalc);
            Parameters.addParameter("@ChargeRoundType", System.Data.SqlDbType.Int, 0, ChargeRoundType);
            Parameters.addParameter("@Mantissa", System.Data.SqlDbType.Int, 0, Mantissa);
            Parameters.addParameter("@ChargeMantissa", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ChargeMantissa));

            Parameters.addParameter("@DisCountPercentExpression6", DisCountPercent6);
            Parameters.addParameter("@SaveForVirtual", SaveForVirtual);
            Parameters.addParameter("@RoomStatusForVirtual", RoomStatusForVirtual);
            Parameters.addParameter("@RoomStatusChangeTypeForVirtual", RoomStatusChangeTypeForVirtual);
            Parameters.addParameter("@PriceUnit", PriceUnit);
            Parameters.addParameter("@DisCountPercentExpression7", DisCountPercent7);
            Parameters.addParameter("@DisCountPercentExpression8", DisCountPercent8);
            Parameters.addParameter("@IsSingleMonth", IsSingleMonth);

            // Proportion and Fixed go through CNullToDec, and ShowType, IsCalcEnd and IsCalcStart
            // through CNullToInt, before being turned back into text, so these columns receive
            // numbers.
            Parameters.addParameter("@Proportion", PublicFuction.CNullToDec(Proportion).ToString());
            Parameters.addParameter("@Fixed", PublicFuction.CNullToDec(Fixed).ToString());
            Parameters.addParameter("@ShowType", PublicFuction.CNullToInt(ShowType).ToString());

            Parameters.addParameter("@IsCalcEnd", PublicFuction.CNullToInt(IsCalcEnd).ToString());
            Parameters.addParameter("@IsCalcStart", PublicFuction.CNullToInt(IsCalcStart).ToString());
            Parameters.addParameter("@CalcByDay", CalcByDay.ToString());
            // submit receives every parameter added above. Its return value is passed straight
            // back to the caller.
            return submit(OperatorType.Add, LoggerType.BillOperator);
        }
        /// <summary>
        /// 更新
        /// </summary>
        public int update(string ChargeID, string ChargeName, string HouseID, string ChargeItemID, string BillType, string Price, string Expressions, string IsFixInterval, string PeriodCount, string AllMonth, string IsByStart, string MonthOffset, string IsLastDay, string DayOfMonth,
            string IsDelay, string Rate, string IsDelayDays, string DerateMonthDay,
            string IsExecuting, string ExecuteDate, string CancelDate, string CancelReason,
            string Remark, string ID, string DisCountPercent1, string DisCountPercent2, string DisCountPercent3, string DisCountPercent4, string DisCountPercent5, string CycBase, int RoundType, string AccountBook, string IsMonthOrPeriod, string IsNaturalMonthCalc, string DisCountPercent6, string SaveForVirtual, string RoomStatusForVirtual, string RoomStatusChangeTypeForVirtual, string PriceUnit, string DisCountPercent7, string DisCountPercent8, string IsSingleMonth, int ChargeRoundType, int Mantissa,
            long OldChargeID, string Proportion, string Fixed,string AreaCalc,string IsCompanyCode, int DelayMode, int IsCarInterface, string DelayBeginDate,string GoodsTaxNo,string GoodsTaxName,int ChargeMantissa,string ShowType,int CalcByDay, int RepairType=0, string IsCalcEnd = "", string IsCalcStart = "", string TDYS = "", string buildingAddress = "", string detailedAddress = "", string realPropertyAddress = "", string landVatItemNo = "", string itemName = "", string realPropertyCertificate = "", string crossCityFlag = "0",
            string unit = "0",string ProvinceID = "", string CityID = "", string CountryID = "")
        {
            // Builds the same parameter set as add, with the same empty-input defaults. It adds
            // IsCompanyCode and no CreateDate or CreateUserID parameters, then submits an update
            // limited to the given ID.
            Parameters.addParameter("@ChargeID", ChargeID);
            Parameters.addParameter("@ChargeName", ChargeName);
            Parameters.addParameter("@HouseID", HouseID);
            Parameters.addParameter("@ChargeItemID", ChargeItemID);
            Parameters.addParameter("@BillType", BillType);
            Parameters.addParameter("@OldChargeID", OldChargeID.ToString());
            Parameters.addParameter("@AreaCalc", AreaCalc);
            Parameters.addParameter("@DelayMode", DelayMode.ToString());
            Parameters.addParameter("@IsCarInterface", IsCarInterface.ToString());
            // Only the update stamp and updating user are set. No creation parameters are added.
            Parameters.addParameter("@UpdateDate", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            Parameters.addParameter("@UpdateUserID", System.Data.SqlDbType.Int, 0, SystemUsers.UserID);
            Parameters.addParameter("@TDYS", PublicFuction.CNullToStr(TDYS));
            Parameters.addParameter("@buildingAddress", buildingAddress);
            Parameters.addParameter("@detailedAddress", detailedAddress);
            Parameters.addParameter("@realPropertyAddress", realPropertyAddress);
            Parameters.addParameter("@landVatItemNo", landVatItemNo);
            Parameters.addParameter("@itemName", itemName);
            Parameters.addParameter("@realPropertyCertificate", realPropertyCertificate);  
            Parameters.addParameter("@crossCityFlag", crossCityFlag);
            Parameters.addParameter("@unit", unit);
            Parameters.addParameter("@ProvinceID", ProvinceID);
            Parameters.addParameter("@CityID", CityID);
            Parameters.addParameter("@CountryID", CountryID);
            if (Price != null && !Price.Equals(""))
            {
                Parameters.addParameter("@Price", Price);
            }
            else
            {
                Parameters.addParameter("@Price", "0");
            }

            if (Expressions != null)
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", "");
            }

            if (IsFixInterval != null && IsFixInterval.Equals("1"))
            {
                Parameters.addParameter("@IsFixInterval", "1");
            }
            else
            {
                Parameters.addParameter("@IsFixInterval", "0");
            }

            if (PeriodCount != null && !PeriodCount.Equals(""))
            {
                Parameters.addParameter("@PeriodCount", PeriodCount);
            }
            else
            {
                Parameters.addParameter("@PeriodCount", null);
            }

            if (AllMonth != null && !AllMonth.Equals(""))
            {
                Parameters.addParameter("@AllMonth", AllMonth);
            }
            else
            {
                Parameters.addParameter("@AllMonth", null);
            }
            if (IsByStart != null && !IsByStart.Equals(""))
            {
                Parameters.addParameter("@IsByStart", IsByStart);
            }
            else
            {
                Parameters.addParameter("@IsByStart", "0");
            }
            if (MonthOffset != null && !MonthOffset.Equals(""))
            {
                Parameters.addParameter("@MonthOffset", MonthOffset);
            }
            else
            {
                Parameters.addParameter("@MonthOffset", "0");
            }
            if (IsLastDay != null && !IsLastDay.Equals(""))
            {
                Parameters.addParameter("@IsLastDay", IsLastDay);
            }
            else
            {
                Parameters.addParameter("@IsLastDay", "0");
            }
            if (DayOfMonth != null && !DayOfMonth.Equals(""))
            {
                Parameters.addParameter("@DayOfMonth", DayOfMonth);
            }
            else
            {
                Parameters.addParameter("@DayOfMonth", "0");
            }
            //滞纳金
            if (IsDelay != null && !IsDelay.Equals(""))
            {
                Parameters.addParameter("@IsDelay", IsDelay);
            }
            else
            {
                Parameters.addParameter("@IsDelay", "0");
            }
            // IsCompanyCode is converted through CNullToInt and stored as text. add has no such
            // parameter.
            Parameters.addParameter("@IsCompanyCode", PublicFuction.CNullToInt(IsCompanyCode).ToString());
            if (Rate != null && !Rate.Equals(""))
            {
                Parameters.addParameter("@Rate", Rate);
            }
            else
            {
                Parameters.addParameter("@Rate", null);
            }
            if (IsDelayDays != null && !IsDelayDays.Equals(""))
            {
                Parameters.addParameter("@IsDelayDays", IsDelayDays);
            }
            else
            {
                Parameters.addParameter("@IsDelayDays", "0");
            }
            if (DerateMonthDay != null && !DerateMonthDay.Equals(""))
            {
                Parameters.addParameter("@DerateMonthDay", DerateMonthDay);
            }
            else
            {
                Parameters.addParameter("@DerateMonthDay", "0");
            }
            if (IsExecuting != null && !IsExecuting.Equals(""))
            {
                Parameters.addParameter("@IsExecuting", IsExecuting);
            }
            else
            {
                Parameters.addParameter("@IsExecuting", "0");
            }
            // An empty ExecuteDate adds no parameter, so submit receives no ExecuteDate value to
            // write.
            if (ExecuteDate != null && !ExecuteDate.Equals(""))
            {
                Parameters.addParameter("@ExecuteDate", ExecuteDate);
            }
            if (CancelDate != null && !CancelDate.Equals(""))
            {
                Parameters.addParameter("@CancelDate", CancelDate);
            }
            else
            {
                Parameters.addParameter("@CancelDate", null);
            }
            if (CancelReason != null && !CancelReason.Equals(""))
            {
                Parameters.addParameter("@CancelReason", CancelReason);
            }
            else
            {
                Parameters.addParameter("@CancelReason", null);
            }
            if (DelayBeginDate != null && !DelayBeginDate.Equals(""))
            {
                Parameters.addParameter("@DelayBeginDate", DelayBeginDate);
            }
            else
            {
                Parameters.addParameter("@DelayBeginDate", null);
            }

            if (GoodsTaxNo != null && !GoodsTaxNo.Equals(""))
            {
                Parameters.addParameter("@GoodsTaxNo", GoodsTaxNo);
            }
            else
            {
                Parameters.addParameter("@GoodsTaxNo", "");
            }
            if (GoodsTaxName != null && !GoodsTaxName.Equals(""))
            {
                Parameters.addParameter("@GoodsTaxName", GoodsTaxName);
            }
            else
            {
                Parameters.addParameter("@GoodsTaxName", "");
            }

            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);

            Parameters.addParameter("@AccountBook", AccountBook);
            Parameters.addParameter("@DisCountPercentExpression1", DisCountPercent1);
            Parameters.addParameter("@DisCountPercentExpression2", DisCountPercent2);
            Parameters.addParameter("@DisCountPercentExpression3", DisCountPercent3);
            Parameters.addParameter("@DisCountPercentExpression4", DisCountPercent4);
            Parameters.addParameter("@DisCountPercentExpression5", DisCountPercent5);
            Parameters.addParameter("@CycBase", CycBase);
            Parameters.addParameter("@RoundType", RoundType.ToString());
            Parameters.addParameter("@RepairType ", RepairType.ToString());
            Parameters.addParameter("@IsMonthOrPeriod", IsMonthOrPeriod);
            Parameters.addParameter("@IsNaturalMonthCalc", IsNaturalMonthCalc);
            Parameters.addParameter("@ChargeRoundType", System.Data.SqlDbType.Int, 0, ChargeRoundType);
            Parameters.addParameter("@Mantissa", System.Data.SqlDbType.Int, 0, Mantissa);
            Parameters.addParameter("@ChargeMantissa", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ChargeMantissa));

            Parameters.addParameter("@DisCountPercentExpression6", DisCountPercent6);
            Parameters.addParameter("@SaveForVirtual", SaveForVirtual);
            Parameters.addParameter("@RoomStatusForVirtual", RoomStatusForVirtual);
            Parameters.addParameter("@RoomStatusChangeTypeForVirtual", RoomStatusChangeTypeForVirtual);
            Parameters.addParameter("@PriceUnit", PriceUnit);
            Parameters.addParameter("@DisCountPercentExpression7", DisCountPercent7);
            Parameters.addParameter("@DisCountPercentExpression8", DisCountPercent8);
            Parameters.addParameter("@IsSingleMonth", IsSingleMonth);
            Parameters.addParameter("@Proportion", PublicFuction.CNullToDec(Proportion).ToString());
            Parameters.addParameter("@Fixed", PublicFuction.CNullToDec(Fixed).ToString());
            Parameters.addParameter("@ShowType", PublicFuction.CNullToInt(ShowType).ToString());

            Parameters.addParameter("@IsCalcEnd", PublicFuction.CNullToInt(IsCalcEnd).ToString());
            Parameters.addParameter("@IsCalcStart", PublicFuction.CNullToInt(IsCalcStart).ToString());
            Parameters.addParameter("@CalcByDay", CalcByDay.ToString());

            // FormatIdList turns ID into digits only, and long.Parse throws for any non-numeric
            // entry. The condition is attached after all parameters have been added to the
            // collection.
            Parameters.addConditions("AND", "ID=" + FormatIdList(ID));
            return submit(OperatorType.Update, LoggerType.BillOperator);
        }
        /// <summary>
        /// 删除
        /// </summary>
        public int delete(string ID)
        {
            // The ID is normalized by FormatIdList before the condition is built, and submit
            // carries out the delete.
            Parameters.addConditions("AND", "ID=" + FormatIdList(ID));
            return submit(OperatorType.Delete);
        }

        private static string FormatIdList(string ids)
        {
            // Splits on commas and strips whitespace, then single quotes, then whitespace again.
            // It drops empty pieces and reparses each as a long with invariant culture. Example: "
            // '12', 7 ,," gives "12,7", and "+5" gives "5". Null or empty input gives "". A
            // non-numeric piece throws FormatException, and a value beyond the long range throws
            // OverflowException.
            return string.Join(",", (ids ?? "").Split(',')
                .Select(s => s.Trim().Trim('\'').Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }

        public int delAll(string ID)
        {
            // Deletes only the listed standards that appear in neither
            // Wygl_Charge_HouseChargeStandard nor Wygl_Charge_CustomerChargeDetail. Listed IDs
            // that are still referenced stay in place without any error. The ID list, already
            // reduced to integers, is copied into both NOT IN subqueries and run with Exec.
            string strSql = @" Declare @ID varchar(max)  
 Set @ID='" + FormatIdList(ID) + @"' 
 Declare @ExecStr varchar(max) 
 Set @ExecStr='Delete Wygl_Charge_ChargeStandard Where ID In ('+@ID+') ' 
 Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ChargeID From Wygl_Charge_HouseChargeStandard Where ChargeID IN ('+@ID+') ) ' 
 Set @ExecStr=@ExecStr+ ' And ID NOT IN ( Select ChargeID From Wygl_Charge_CustomerChargeDetail Where ChargeID IN ('+@ID+') ) ' 
 Exec(@ExecStr) 
 ";
            // The Code of the Execute result is returned as given. This method does not read or
            // change it.
            return DataSource.Execute(strSql).Code;
        }
            /// <summary>
            /// 是否被使用
            /// </summary>
            public string IsChargeStandardUsed(string ID)
            {
                // Returns "" when none of the given standards is referenced. Otherwise it returns
                // '收费标准', then each used ChargeName in brackets, then '已被使用，不能被删除！'. It checks the
                // same two tables that delAll skips, so a non-empty result names the rows delAll
                // would leave for the same IDs.
                string str = string.Empty;
                
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("SELECT ChargeName FROM Wygl_Charge_ChargeStandard  with (nolock) \r\n");
                string idList = FormatIdList(ID);
                sbSql.AppendFormat("WHERE ID IN ( Select ChargeID From Wygl_Charge_HouseChargeStandard  with (nolock) Where ChargeID IN ({0}))\r\n", idList);
                sbSql.AppendFormat("OR ID IN(( Select ChargeID From Wygl_Charge_CustomerChargeDetail  with (nolock) Where ChargeID IN ({0})))\r\n", idList);
                DataTable table = new DataTable();
                DataSource.Query(sbSql.ToString(), null, table);
                if (table != null && table.Rows.Count > 0)
                {
                    // The doubled backslashes put the literal characters \r\n into the text rather
                    // than line breaks.
                    str += "收费标准\\r\\n";
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        str += "[" + table.Rows[i][0].ToString() + "]\\r\\n";
                    }

                    str += "已被使用，不能被删除！";
                }

                return str;
            }

        public DataTable GetIDName(string condition)
        {
            // condition goes verbatim after "where 1=1", so it must start with " and" or be empty.
            // The rows come back ordered by ChargeItemID, not by ID.
            string strSql = "select a.ID,a.ChargeName  from Wygl_Charge_ChargeStandard a  with (nolock) where 1=1 " + condition + " order by A.ChargeItemID";

            DataTable table = new DataTable();
            DataSource.Query(strSql, null, table);
            return table;
        }

        public int UpdateToCancel(string IDs)
        {
            // Marks the listed standards as not executing and sets CancelDate to the database
            // server's GETDATE(). It replaces any existing CancelDate and CancelReason with
            // '批量停用'. The IDs pass through FormatIdList first, so non-numeric input throws before
            // the statement runs.
            string strSql = "update Wygl_Charge_ChargeStandard set IsExecuting=0,CancelDate=GETDATE(),CancelReason='批量停用' where ID in (" + FormatIdList(IDs) + ")";
            return DataSource.Execute(strSql).Code;
        }
    }
}
