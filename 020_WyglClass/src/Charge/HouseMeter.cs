/*
 * Reads and maintains house meter rows in Wygl_Charge_HouseMeter, along with the charge-standard
 * and customer rows tied to them. The query methods build T-SQL text that declares @HouseID and
 * @UserID and may add a recursive CTE over a house subtree or over the current user's assigned
 * houses. They run that text through the inherited DataSource. Writes are driven by XML lists of
 * "Item" elements: single-meter add and update fill the inherited Parameters collection and call
 * submit, while the bulk add builds one large batch for many houses at once. Most methods catch
 * exceptions and return negative codes, "-12|" strings or empty tables.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Ado.ConstraintClass;
using System.Data;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace WyglClass.Charge
{    
    /// <summary>
    /// Relies on members of BusinessBase (DataSource, Parameters, submit) for all database work.
    /// The string passed to the base constructor names the same table that every query here reads
    /// under alias A.
    /// </summary>
    public class HouseMeter : BusinessBase
    {
        public HouseMeter():base("Wygl_Charge_HouseMeter") {}    
        
        /// <summary>
        /// 分页查询HouseMeter
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere, int HouseID, int PageSize, int PageIndex,out int Count)
        {
            // CNullToInt turns the stored system parameter into an int. Only the value 1 adds the
            // left join to Wygl_Charge_HouseMeterExpand and the isnull(Expand.IsCharge,1)=1
            // filter. Both are added to the count query and the page query together, so the total
            // and the page stay consistent.
            int executeSqlID = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30452206", "1"));

            int StartIndex, EndIndex;
            // Turns a 1-based page number into an inclusive RowID range. With PageSize 20 and
            // PageIndex 3, StartIndex is 41 and EndIndex is 60. PageIndex 0 gives -19..0, and
            // because ROW_NUMBER starts at 1 that page is empty while Count still holds the full
            // total.
            StartIndex = PageSize * (PageIndex - 1) + 1;
            EndIndex = PageSize * PageIndex;

            // Both tables are created before the try so the catch can still return tmpResult,
            // which is empty unless the page query had already filled it.
            DataTable tmpCount = new DataTable();
            DataTable tmpResult = new DataTable();
            try
            {
                StringBuilder SqlCTE = new StringBuilder();
                String tmpStrWhere = String.Empty;
                String TmpStrWhereCount = String.Empty;
                // User ID 1 is the only user who gets no CTE and no house filter when no house is
                // chosen, so that user sees meters in every house.
                long CurrentUserID = SystemUsers.UserID;
                //当前选择组织
                if (HouseID > 0)
                {
                    // The recursive CTE seeds with the chosen house and then repeatedly adds rows
                    // whose ParentID is already in the CTE. It ends up holding that house and all
                    // of its descendants. The leading semicolon ends the preceding Set statement,
                    // which a WITH clause requires.
                    SqlCTE.AppendLine(";with cte as (");
                    SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlCTE.AppendLine("     union all");
                    SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlCTE.AppendLine(")");
                    SqlCTE.AppendLine("");
                }
                else
                {
                    //未选择组织情况
                    HouseID = 0;
                    // Without a chosen house, the seed rows are the houses linked to @UserID in
                    // crm_operatorhouse. The recursion then expands them to their full subtrees.
                    // HouseID was forced to 0 just above, so @HouseID is declared as '0' but not
                    // referenced.
                    if(CurrentUserID != 1)
                    {
                        SqlCTE.AppendLine(";with cte as (");
                        SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlCTE.AppendLine("     union all");
                        SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlCTE.AppendLine(")");
                        SqlCTE.AppendLine("");
                    }
                }
                
                // The count query wraps the same select list and joins as the page query inside a
                // derived table t, so a caller's strWhere that names A, B, D, BB, A1 or Expand
                // works in both. Its ROW_NUMBER ordering by a.ID has no effect on the count.
                // @HouseID is a varchar holding the number as text, and SQL Server converts it
                // when it is compared with ID.
                TmpStrWhereCount = " Declare @HouseID varchar(200) \r\n" +
                    "Set @HouseID='" + HouseID.ToString() + "' \r\n" +
                    "Declare @UserID BigInt \n" +
                    "Set @UserID=" + CurrentUserID + " \r\n" +
                    SqlCTE.ToString() +
                    "select count(0) from ( Select ROW_NUMBER() OVER(ORDER BY a.ID) AS RowID,A.*,Case \r\n" +
                    "When A.IsUsing=1 Then '启用' \r\n " +
                    "When A.IsUsing=0 Then '停用' \r\n " +
                    "Else '停用' End As IsUsingName , \r\n " +
                    "B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus \r\n" +
                    "from Wygl_Charge_HouseMeter A WITH(NOLOCK) \r\n";
                  
                if (executeSqlID==1)
                {
                    TmpStrWhereCount += " left join Wygl_Charge_HouseMeterExpand Expand  WITH(NOLOCK) on a.ID=Expand.MeterID  ";
                }

                // The inner join to CRM_HouseInfo drops meters whose HouseID has no house row. The
                // left joins add the meter type name, the charge name and price, and the primary
                // meter. MeterIDPlus appends the primary meter's number: A.MeterID 'E-12' with
                // primary 'E-1' becomes 'E-12 (主表:E-1)'. "Where 1=1" lets every later condition
                // begin with "and".
                TmpStrWhereCount +=  " inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \r\n" +
                    "Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \r\n" +
                    "Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID \r\n" +
                    "Left Join Wygl_Charge_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  \r\n" +
                    "Where 1=1 \r\n";

                if (executeSqlID == 1)
                {
                    TmpStrWhereCount += " and isnull(Expand.IsCharge,1)=1 ";
                }


                // The page query numbers rows by house OrderStr, then meter type, then OrderID.
                // The outer select keeps only the requested RowID window, so paging follows house
                // order rather than meter ID.
                tmpStrWhere = "Declare @HouseID varchar(200) \r\n" +
                    "Set @HouseID='" + HouseID.ToString() + "' \r\n" +
                    "Declare @UserID BigInt \n" +
                    "Set @UserID=" + CurrentUserID + " \r\n" +
                    SqlCTE.ToString() +
                    "select * from ( Select ROW_NUMBER() OVER(ORDER BY D.OrderStr,A.MeterTypeID,A.OrderID) AS RowID,A.*,Case \r\n" +
                    "When A.IsUsing=1 Then '启用' \r\n " +
                    "When A.IsUsing=0 Then '停用' \r\n " +
                    "Else '停用' End As IsUsingName , \r\n " +
                    "B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus,d.OrderStr  \r\n" +
                    "from Wygl_Charge_HouseMeter A WITH(NOLOCK) \r\n";

                if (executeSqlID == 1)
                {
                    tmpStrWhere += " left join Wygl_Charge_HouseMeterExpand Expand  WITH(NOLOCK) on a.ID=Expand.MeterID  ";
                }


                tmpStrWhere += " inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \r\n" +
                    "Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \r\n" +
                    "Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID \r\n" +
                    "Left Join Wygl_Charge_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  \r\n" +
                    "Where 1=1 \r\n";

                if (executeSqlID == 1)
                {
                    tmpStrWhere += " and isnull(Expand.IsCharge,1)=1 ";
                }

                // This condition must match the branches that wrote SqlCTE. If cte were referenced
                // without having been declared, the batch would fail and the catch would return
                // Count 0 and an empty table.
                if(HouseID > 0 || CurrentUserID != 1)
                {
                    tmpStrWhere += "and d.ID in(select ID from cte) \r\n";
                    TmpStrWhereCount += "and d.ID in(select ID from cte) \r\n";
                }

                //移除子表

                tmpStrWhere += " AND ISNULL(A.RefMeterID,0)=0 \r\n ";
                // Rows with a nonzero RefMeterID are the "_2"/"_3" copies that the bulk add
                // creates, each pointing back to its parent meter's ID. This filter keeps them out
                // of both the total and the page.
                TmpStrWhereCount += " AND ISNULL(A.RefMeterID,0)=0 \r\n ";

                // strWhere is appended verbatim inside the derived table. It must therefore start
                // with its own AND, for example " AND A.ID IN (3,7)" as GetHouseMeterByIdList
                // passes. It is added to both queries so Count matches the filtered rows.
                if (strWhere!=null && !strWhere.Equals(""))
                {
                    tmpStrWhere += strWhere;
                    TmpStrWhereCount += strWhere;
                }
                TmpStrWhereCount += " ) t ";

                // The closing parenthesis ends derived table t. The BETWEEN bounds are inclusive,
                // and the final Order By RowID keeps the page in the ROW_NUMBER order.
                tmpStrWhere += ") t where t.RowID BETWEEN " + StartIndex + " AND " + EndIndex + " Order By RowID";


                // The count runs first, and count(0) without GROUP BY always yields exactly one
                // row, so Rows[0][0] exists whenever the query itself succeeds.
                DataSource.Query(TmpStrWhereCount, null, tmpCount);

                Count = PublicFuction.CNullToInt( tmpCount.Rows[0][0]);

                DataSource.Query(tmpStrWhere, null, tmpResult);

                return tmpResult;
            }
            catch
            {
                // Any failure in building or running either query leaves Count at 0. The caller
                // cannot tell a failure from an empty result.
                Count = 0;
                return tmpResult;
            }
        }

        /// <summary>
        /// 查询HouseMeter
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable queryHouseMeter(string strWhere,int HouseID)

        {
            // Passing MeterID 0 selects the branch that joins the house CTE, so this overload
            // applies the same house/user scoping as the paged query, without paging.
            return queryHouseMeter(strWhere, HouseID, 0);
        }


        /// <summary>
        /// Returns all matching top-level meters in one table, ordered like the paged query.
        /// MeterID does not appear in the SQL text. Its only role is that a nonzero value skips the
        /// join to cte, so rows are then filtered only by strWhere and RefMeterID even though the
        /// CTE is still declared.
        /// </summary>
        public DataTable queryHouseMeter(string strWhere, int HouseID,long MeterID)
        {

            DataTable tmpResult = new DataTable();
            try
            {
                StringBuilder SqlCTE = new StringBuilder();
                String tmpStrWhere = String.Empty;
                long CurrentUserID = SystemUsers.UserID;
                //当前选择组织
                if (HouseID > 0)
                {
                    SqlCTE.AppendLine(";with cte as (");
                    SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlCTE.AppendLine("     union all");
                    SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlCTE.AppendLine(")");
                    SqlCTE.AppendLine("");
                }
                else
                {
                    //未选择组织情况
                    HouseID = 0;
                    if (CurrentUserID != 1)
                    {
                        SqlCTE.AppendLine(";with cte as (");
                        SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlCTE.AppendLine("     union all");
                        SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlCTE.AppendLine(")");
                        SqlCTE.AppendLine("");
                    }
                }
                // Unlike the paged query, scoping here is an inner join on cte placed between the
                // house join and the left joins, instead of an IN subquery in the WHERE clause.
                tmpStrWhere = "Declare @HouseID varchar(200) \r\n" +
                    "Set @HouseID='" + HouseID.ToString() + "' \r\n" +
                    "Declare @UserID BigInt \n" +
                    "Set @UserID=" + CurrentUserID + " \r\n" +
                    SqlCTE.ToString() +
                    "Select A.*,Case \r\n" +
                    "When A.IsUsing=1 Then '启用' \r\n " +
                    "When A.IsUsing=0 Then '停用' \r\n " +
                    "Else '停用' End As IsUsingName , \r\n " +
                    "B.ChargeName,B.Price,D.HouseName,BB.ParamValueName As MeterTypeName,A1.MeterID PrimaryMeterName ,case when len(isnull(A1.MeterID,''))>0 then A.MeterID+' (主表:'+A1.MeterID+')' else A.MeterID   end  MeterIDPlus \r\n" +
                    "from Wygl_Charge_HouseMeter A WITH(NOLOCK) \r\n" +
                    "inner Join CRM_HouseInfo D WITH(NOLOCK) On A.HouseID=D.ID \r\n";
                //MeterID=0时表示查询
                if (MeterID == 0)
                {
                    // A CTE that is declared but not referenced is still valid T-SQL. So with
                    // MeterID nonzero and a non-admin user, the batch still runs, just without the
                    // house restriction.
                    if (HouseID > 0 || CurrentUserID != 1)
                    {
                        tmpStrWhere += "inner join cte cc on cc.ID=a.HouseID \r\n";
                    }
                }
                tmpStrWhere += "Left Join System_ParamValue BB WITH(NOLOCK) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \r\n" +
                    "Left Join Wygl_Charge_ChargeStandard B WITH(NOLOCK) On A.ChargeID=B.ID \r\n" +
                    "Left Join Wygl_Charge_HouseMeter A1 WITH(NOLOCK) On A.PrimaryMeterID=A1.ID  \r\n" +
                    "Where 1=1 \r\n";

                // The sub-meter filter comes before strWhere so that a caller's condition is
                // always ANDed onto it.
                tmpStrWhere += " AND ISNULL(A.RefMeterID,0)=0 \r\n";

                if (strWhere != null && !strWhere.Equals(""))
                {
                    tmpStrWhere += strWhere;
                }

                tmpStrWhere += " Order By D.OrderStr,A.MeterTypeID,A.OrderID";

                // Errors are swallowed and the possibly empty tmpResult is returned, so callers
                // see failure only as zero rows.
                DataSource.Query(tmpStrWhere, null, tmpResult);

                return tmpResult;
            }
            catch
            {
                return tmpResult;
            }
        }


        /// <summary>
        /// 获取房间对象
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable QueryHouseInfo(string strWhere, int HouseID)
        {
            // Lists houses that can receive meters, using the same CTE scoping as the meter
            // queries. IsRoomName is '是' when a Crm_RoomInfo row matches and '否' otherwise. The
            // following filter keeps houses with no room row, or whose roomstatus has 0 as its
            // sixth character, so houses whose room status marks them otherwise are left out.
            DataTable tmpResult = new DataTable();
            try
            {
                StringBuilder SqlCTE = new StringBuilder();
                String tmpStrWhere = String.Empty;
                long CurrentUserID = SystemUsers.UserID;
                //当前选择组织
                if (HouseID > 0)
                {
                    SqlCTE.AppendLine(";with cte as (");
                    SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                    SqlCTE.AppendLine("     union all");
                    SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    SqlCTE.AppendLine(")");
                    SqlCTE.AppendLine("");
                }
                else
                {
                    //未选择组织情况
                    HouseID = 0;
                    if (CurrentUserID != 1)
                    {
                        SqlCTE.AppendLine(";with cte as (");
                        SqlCTE.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                        SqlCTE.AppendLine("     union all");
                        SqlCTE.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                        SqlCTE.AppendLine("     inner join cte b on a.ParentID=b.ID");
                        SqlCTE.AppendLine(")");
                        SqlCTE.AppendLine("");
                    }
                }
                tmpStrWhere = " Declare @HouseID varchar(200) \r\n Set @HouseID='" + HouseID.ToString() + "' \r\n Declare @UserID BigInt \r\n Set @UserID=" + CurrentUserID + " \r\n" +
                SqlCTE.ToString() +
                    " Select A.*,Case When B.ID Is Not Null Then '是' Else '否' End As IsRoomName \r\n" +
                    " From Crm_HouseInfo A with(nolock) \n" +
                    " Left Join Crm_RoomInfo B with(nolock) On A.ID=B.HouseID \n Where 1=1 ";
                //只有是空房的时候，才能被选择。
                tmpStrWhere += " And (substring(B.roomstatus,6,1) = 0 OR B.ID is Null) \n";

                //当前选择组织
                if (HouseID > 0 || CurrentUserID != 1)
                {
                    // The CTE restriction applies to A.ID, the house itself, and is added only
                    // when the CTE was declared above.
                    tmpStrWhere += "and A.ID in(select ID from cte) \r\n";
                }

                if (strWhere != null && !strWhere.Equals(""))
                {
                    tmpStrWhere += strWhere;
                }

                // strWhere is placed before this ORDER BY, so a caller's filter must not contain
                // its own ORDER BY.
                tmpStrWhere += " Order By A.OrderID";

                DataSource.Query(tmpStrWhere, null, tmpResult);

                return tmpResult;
            }
            catch
            {
                return tmpResult;
            }
        }
        /// <summary>
        /// 检查表编号是否存在
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="OldID"></param>
        /// <returns></returns>
        public bool testMeterID(string MeterID,string OldID)
        {
            // Returns true when the meter number is already used by another row. It also returns
            // true when OldID is not a numeric list and when the query throws, so true means "not
            // usable" rather than only "duplicate". Example: MeterID "A-01" and OldID "15" count
            // rows numbered 'A-01' whose ID is not 15.
            try
            {
                string strSql =" Select Count(ID) From Wygl_Charge_HouseMeter WITH(NOLOCK) ";
                if (MeterID != null && !MeterID.Equals(""))
                {
                    // The trimmed number is passed through CStrToSqlStr and quoted. With a single
                    // value, In ('...') acts as an equality test. When MeterID is empty no Where
                    // is written, so the count covers the whole table.
                    strSql += " Where MeterID In ('" + PublicFuction.CStrToSqlStr(MeterID.Trim()) + "') ";
                }
                if (OldID != null && !OldID.Equals(""))
                {
                    // A non-numeric OldID returns before any query runs. update relies on this: a
                    // true result there becomes code -24.
                    if (!IsNumberList(OldID))
                    {
                        return true;
                    }
                    strSql += " And ID Not In (" + PublicFuction.CStrToSqlStr(OldID.Trim()) + ") ";
                }
                DataTable dt = new DataTable();
                DataSource.Query(strSql, null, dt);
                // Count(ID) returns one row. Any positive count means at least one other meter
                // already has this number.
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// 通过ID列表获取HouseMeterInfo
        /// </summary>
        /// <param name="IdList"></param>
        /// <returns></returns>
        public DataTable GetHouseMeterByIdList(string[] IdList, int HouseID)
        {
            // Joins the IDs with commas, for example {"3","7"} becomes "3,7". If any piece is not
            // a whole number, including an empty element, it returns an empty table. Otherwise it
            // reuses the house-scoped two-argument query, so IDs outside the chosen house or user
            // scope, and all sub-meter rows, are not returned.
            DataTable dtHouseMeter = new DataTable();
            if (IdList != null && IdList.Length > 0)
            {
                string idArray = "";
                foreach (string unid in IdList)
                {
                    idArray += unid + ",";
                }
                if (idArray.Length > 0) idArray = idArray.Remove(idArray.Length - 1);
                if (!IsNumberList(idArray))
                {
                    return dtHouseMeter;
                }
                string sqlWhere = " AND A.ID IN (" + idArray + ")";
                dtHouseMeter = queryHouseMeter(sqlWhere, HouseID);
            }
            return dtHouseMeter;
        }


        #region 添加对象
        /// <summary>
        /// 添加房间对象
        /// </summary>
        /// <param name="MeterXmlTable"></param>
        /// <returns></returns>
        public Int32 add(string HouseID, string MeterXmlTable, int MenuType)
        {
            // MenuType is written into the final insert as a number and compared with 1 to decide
            // whether charge-standard rows are created for the new meters.
            MenuType = PublicFuction.CNullToInt(MenuType);
            #region 待添加房间
            //Filter
            string TmpStrWhere =
                " Create Table #HouseInfoTemp( \n" +
                "	HouseID bigint \n" +
                " )\n" +
                " Create Table #HouseMeterTemp( \n" +
                "	CID int,\n" +
                "	MeterID		varchar(100)	,	--表号 \n" +
                "	MeterTypeID	varchar(20)	,	--表类型，数据字典中匹配，水表、电表、气表、油表等 \n" +
                "	ChargeID	bigint		,	--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n" +
                "	ChargeID2	bigint		,	ChargeID3	bigint		,	--第二、第三费用编号，用于生成子表\n" +
                "	InstallDate	datetime	,	--安装日期\n" +
                "	Specification	varchar(100)	,	--规格\n" +
                "	Position	varchar(100)	,	--位置\n" +
                "	Dynameter	decimal(18,2)	,	--倍率 \n" +
                "	BaseDegree	decimal(18,2)	,	--表底数\n" +
                "	MaxDegree	decimal(18,2)	,	--回程，最大读数\n" +
                "	MeterKindID	tinyint default 1,	--表性质，如1-分表、2-总表、3-公摊表,4-电力负荷表\n" +
                "	IsUsing		tinyint		,	--是否在使用 1-使用状态 0-未使用\n" +
                "	Remark		varchar(250)	--备注	\n" +
                ") \n" +
                " Create Table #HouseMeterTemp2( \n" +
                "	MeterID		varchar(100)	,	--表号 \n" +
                "	HouseID		bigint		,	--房间编号\n" +
                "	MeterTypeID	varchar(20)	,	--表类型，数据字典中匹配，水表、电表、气表、油表等 \n" +
                "	ChargeID	bigint		,	--费用编号，对应Wygl_Charge_ChargeStandard表中的ID\n" +
                "	ChargeID2	bigint		,	ChargeID3	bigint		,	--第二、第三费用编号，用于生成子表\n" +
                "	InstallDate	datetime	,	--安装日期\n" +
                "	Specification	varchar(100)	,	--规格\n" +
                "	Position	varchar(100)	,	--位置\n" +
                "	Dynameter	decimal(18,2)	,	--倍率 \n" +
                "	BaseDegree	decimal(18,2)	,	--表底数\n" +
                "	MaxDegree	decimal(18,2)	,	--回程，最大读数\n" +
                "	MeterKindID	tinyint default 1,	--表性质，如1-分表、2-总表、3-公摊表，4-电力负荷表\n" +
                "	IsUsing		tinyint		,	--是否在使用 1-使用状态 0-未使用\n" +
                "	Remark		varchar(250),	--备注	\n" +
                "	OrderID     int identity(1,1) \n" +
                ") \n";

            // HouseID is a comma-separated list. Each valid ID is batched into one "Insert Into
            // #HouseInfoTemp ... Where ID IN (...)" statement per 100 positions, so only IDs that
            // exist in Crm_HouseInfo become targets.
            string[] TmpHouseID = HouseID.Split(',');
            String TmpSqlWhereHouse = "";
            String TmpSqlWhere = "";
            for (int i = 0; i < TmpHouseID.Length; i++)
            {
                // A piece is kept only if it is non-empty, converts to a positive int and parses
                // as a long. Invalid pieces still count toward the 100-position batching.
                if (TmpHouseID[i] != "" && PublicFuction.CStrToInt(TmpHouseID[i]) > 0 && IsNumberList(TmpHouseID[i]))
                {
                    TmpSqlWhereHouse += TmpHouseID[i] + ",";
                }
                try
                {
                    // Batches are flushed at positions 99, 199 and so on, and at the last
                    // position. With 250 IDs the flushes happen at 99, 199 and 249, holding 100,
                    // 100 and 50 IDs. A batch whose positions were all invalid has no trailing
                    // comma to strip, Substring gets -1 and throws, and the method returns -21.
                    if (i % 100 == 99)
                    {
                        TmpSqlWhereHouse = TmpSqlWhereHouse.Substring(0, TmpSqlWhereHouse.Length - 1);

                        TmpSqlWhere += "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + TmpSqlWhereHouse + ") \n";

                        TmpSqlWhereHouse = "";
                    }
                    else if (i == (TmpHouseID.Length - 1))
                    {
                        TmpSqlWhereHouse = TmpSqlWhereHouse.Substring(0, TmpSqlWhereHouse.Length - 1);

                        TmpSqlWhere += "Insert Into #HouseInfoTemp (HouseID) Select ID From Crm_HouseInfo WITH(NOLOCK) Where ID IN (" + TmpSqlWhereHouse + ") \n";
                    }
                }
                catch
                {
                    return -21;
                }
            }
            // The house-loading inserts are appended after the temp-table definitions, so
            // #HouseInfoTemp exists before they run.
            TmpStrWhere += TmpSqlWhere;
            #endregion

            #region 待添加仪表

            // TmpMeterTypeID keeps its value after the loop, so it holds the last item's meter
            // type. TmpChargeID2 and TmpChargeID3 are reassigned for every item before they are
            // used.
            string TmpMeterTypeID = "";
            int TmpChargeID2 = 0;
            int TmpChargeID3 = 0;
            bool HasChargeID2 = false, HasChargeID3 = false;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(MeterXmlTable);
                // Each "Item" element is one meter template applied to every target house. The
                // loop index i becomes CID, which later offsets the auto-numbered part of the
                // meter number.
                XmlNodeList xmlNode = xmlDoc.GetElementsByTagName("Item");
                string TmpSql = "";

                for (int i = 0; i < xmlNode.Count; i++)
                {
                    // An item with an empty meter number, a non-positive meter type, or a ChargeID
                    // that is negative or not numeric is left out silently. A missing required
                    // element throws instead and aborts the whole call with -22.
                    bool IsSave = true;
                    string TmpStr = "Insert Into #HouseMeterTemp(CID,MeterID,MeterTypeID,ChargeID,ChargeID2,ChargeID3,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,Remark)" +
                        "values(" + i.ToString() + ",";

                    string tmpMeterID = xmlNode[i].SelectSingleNode("MeterID").InnerText;
                    if (IsSave && tmpMeterID.Length > 0)
                    {
                        TmpStr = TmpStr + "'" + PublicFuction.CStrToSqlStr(tmpMeterID) + "',";
                    }
                    else
                    {
                        IsSave = false;
                    }

                    // "MeterTypeID//@CID" reads the CID attribute of the MeterTypeID element or of
                    // an element beneath it, not the element's text. ChargeID, MeterKindID and
                    // IsUsing are read the same way.
                    TmpMeterTypeID = xmlNode[i].SelectSingleNode("MeterTypeID//@CID").InnerText;
                    if (IsSave && PublicFuction.CStrToInt(TmpMeterTypeID) > 0)
                    {
                        TmpStr = TmpStr + "'" + PublicFuction.CStrToSqlStr(TmpMeterTypeID) + "',";
                    }
                    else
                    {
                        IsSave = false;
                    }

                    string tmpChargeID = xmlNode[i].SelectSingleNode("ChargeID//@CID").InnerText;
                    
                    try
                    {
                        // ChargeID2 and ChargeID3 are optional. A missing element throws inside
                        // the try and becomes 0, which later turns into NULL through NullIf and
                        // creates no sub meter.
                        TmpChargeID2 = PublicFuction.CNullToInt(xmlNode[i].SelectSingleNode("ChargeID2").InnerText);
                    }
                    catch
                    {
                        TmpChargeID2 = 0;
                    }
                    try
                    {
                        TmpChargeID3 = PublicFuction.CNullToInt(xmlNode[i].SelectSingleNode("ChargeID3").InnerText);
                    }
                    catch
                    {
                        TmpChargeID3 = 0;
                    }
                    
                    
                    // ChargeID 0 is accepted. The three charge IDs are written unquoted as numbers
                    // in the order the column list expects.
                    if (IsSave && PublicFuction.CStrToInt(tmpChargeID) >= 0 && IsNumberList(tmpChargeID))
                    {
                        TmpStr = TmpStr + tmpChargeID + "," + TmpChargeID2 + "," + TmpChargeID3 + ",";
                    }
                    else
                    {
                        IsSave = false;
                    }

                    try
                    {
                        string tmpInstallDate = xmlNode[i].SelectSingleNode("InstallDate").InnerText;
                        if (!tmpInstallDate.Equals(""))
                        {
                            // A non-empty install date is parsed and rewritten with
                            // ToShortDateString, so its text follows the current culture. An empty
                            // value, a missing element or any error writes NULL.
                            TmpStr = TmpStr + "'" + PublicFuction.CStrToDate(tmpInstallDate).ToShortDateString() + "',";
                        }
                        else
                        {
                            TmpStr += "NULL,";
                        }
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }

                    try
                    {

                        // Newlines become "<BR/>" and the text is cut to 100 characters, the width
                        // of the temp column, before it is escaped and quoted.
                        string tmpSpecification = xmlNode[i].SelectSingleNode("Specification").InnerText.Replace("\n", "<BR/>");
                        tmpSpecification = tmpSpecification.Length > 100 ? tmpSpecification.Substring(0, 100) : tmpSpecification;
                        TmpStr = TmpStr + "'" + PublicFuction.CStrToSqlStr(tmpSpecification) + "',";
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }
                    try
                    {
                        string tmpPosition = xmlNode[i].SelectSingleNode("Position").InnerText.Replace("\n", "<BR/>");
                        tmpPosition = tmpPosition.Length > 100 ? tmpPosition.Substring(0, 100) : tmpPosition;
                        TmpStr = TmpStr + "'" + PublicFuction.CStrToSqlStr(tmpPosition) + "',";
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }
                    try
                    {
                        string tmpDynameter = xmlNode[i].SelectSingleNode("Dynameter").InnerText;
                        // Numeric fields pass through CStrToDec and are written unquoted. A
                        // missing element writes NULL.
                        TmpStr = TmpStr + " " + PublicFuction.CStrToDec(tmpDynameter).ToString() + ",";
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }
                    try
                    {
                        string tmpBaseDegree = xmlNode[i].SelectSingleNode("BaseDegree").InnerText;
                        TmpStr = TmpStr + " " + PublicFuction.CStrToDec(tmpBaseDegree).ToString() + ",";
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }
                    try
                    {
                        string tmpMaxDegree = xmlNode[i].SelectSingleNode("MaxDegree").InnerText;
                        TmpStr = TmpStr + " " + PublicFuction.CStrToDec(tmpMaxDegree).ToString() + ",";
                    }
                    catch
                    {
                        TmpStr += "NULL,";
                    }
                    try
                    {
                        string tmpMeterKindID = xmlNode[i].SelectSingleNode("MeterKindID//@CID").InnerText;
                        // Only "1" to "4" are kept. Any other value, or a missing element, becomes
                        // 1, which matches the column default.
                        switch (tmpMeterKindID)
                        {
                            case "1":
                                TmpStr += "1,";
                                break;
                            case "2":
                                TmpStr += "2,";
                                break;
                            case "3":
                                TmpStr += "3,";
                                break;
                            case "4":
                                TmpStr += "4,";
                                break;
                            default:
                                TmpStr += "1,";
                                break;
                        }
                    }
                    catch
                    {
                        TmpStr += "1,";
                    }
                    try
                    {
                        string tmpIsUsing = xmlNode[i].SelectSingleNode("IsUsing//@CID").InnerText;
                        // Only "0" marks the meter as not in use. Every other value, including a
                        // missing element, writes 1.
                        switch (tmpIsUsing)
                        {
                            case "0":
                                TmpStr += "0,";
                                break;
                            default:
                                TmpStr += "1,";
                                break;
                        }
                    }
                    catch
                    {
                        TmpStr += "1,";
                    }
                    try
                    {
                        string tmpRemark = xmlNode[i].SelectSingleNode("Remark").InnerText.Replace("\n", "<BR/>");
                        // Remark closes the VALUES list, so both the success and failure branches
                        // end with ") \n" to keep the statement complete.
                        tmpRemark = tmpRemark.Length > 250 ? tmpRemark.Substring(0, 250) : tmpRemark;
                        TmpStr = TmpStr + "'" + PublicFuction.CStrToSqlStr(tmpRemark) + "') \n";
                    }
                    catch
                    {
                        TmpStr += "NULL) \n";
                    }
                    // Only saved items add their insert. HasChargeID2 and HasChargeID3 become true
                    // if any saved item has a positive value, and that decides whether the
                    // sub-meter SQL blocks are emitted.
                    if (IsSave)
                    {
                        TmpSql += TmpStr;
                        HasChargeID2 |= TmpChargeID2 > 0;
                        HasChargeID3 |= TmpChargeID3 > 0;
                    }
                }
                TmpStrWhere += TmpSql;
            }
            catch
            {
                // Reached on malformed XML or a missing required element. No SQL has run yet, so
                // nothing is written.
                return -22;
            }

            #endregion

            #region 添加子表
            string tmpSubMater = "";
            if (HasChargeID2)//存在子表
            {
                // Walks every ID from @MaxID+1 to the highest new ID. For each meter whose
                // ChargeID2 is positive, it inserts a copy whose number ends in '_2', whose
                // ChargeID is that value and whose RefMeterID is the parent's ID. It then runs
                // Charge_Calc_UpdateHouseChargeStandardDetail for the copy and stores the copy's
                // ID in the parent's SubMeterID1. IDs missing from the range give a NULL
                // @SubChargeID and are skipped. @Count1 is fixed before the loop, so the new
                // copies are not revisited.
                tmpSubMater = @"
        set @Index1=@MaxID
        select @Count1=Max(ID) from Wygl_Charge_HouseMeter where ID>@MaxID
        while(@Index1<@Count1)
        begin
            set @Index1=@Index1+1
            set @SubChargeID=(select ChargeID2 from Wygl_Charge_HouseMeter where ID=@Index1)
            if @SubChargeID>0
            begin
            INSERT INTO dbo.Wygl_Charge_HouseMeter(MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,RefMeterID)
		    SELECT MeterID+'_2',HouseID,MeterTypeID,{0},InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,ID
		    FROM Wygl_Charge_HouseMeter WHERE ID=@Index1
		
		    SELECT @NewMeterID = SCOPE_IDENTITY()
		
		    --更新仪表收费标准房间对象
		    EXEC Charge_Calc_UpdateHouseChargeStandardDetail @MeterID=@NewMeterID,@ChargeID={0}	
		
		    UPDATE Wygl_Charge_HouseMeter SET SubMeterID1=@NewMeterID,ChargeID2={0} WHERE ID=@Index1
            end
        end
        ";
                // string.Format replaces each {0} with the T-SQL variable name @SubChargeID. The
                // block contains no other braces, so nothing else is affected.
                tmpSubMater =string.Format( tmpSubMater, "@SubChargeID");
            }

            string tmpSubMater2 = "";
            if (HasChargeID3)//存在子表
            {
                // Works like the ChargeID2 block but uses ChargeID3, the '_3' suffix and
                // SubMeterID2. It does not recompute @Count1, so it walks only the original new
                // meters and not the '_2' copies created just before it.
                tmpSubMater2 = @"
        set @Index1=@MaxID
        while(@Index1<@Count1)
        begin
            set @Index1=@Index1+1
            set @SubChargeID=(select ChargeID3 from Wygl_Charge_HouseMeter where ID=@Index1)
            if @SubChargeID>0
            begin
            INSERT INTO dbo.Wygl_Charge_HouseMeter(MeterID,HouseID,MeterTypeID,ChargeID,InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,RefMeterID)
		    SELECT MeterID+'_3',HouseID,MeterTypeID,{0},InstallDate,Specification,Position,Dynameter,BaseDegree,MaxDegree,MeterKindID,IsUsing,
		    Remark,OrderID,MeterName,LineName,HouseholdsNumber,LicenseNumber,MenuType,ID
		    FROM Wygl_Charge_HouseMeter WHERE ID=@Index1
		
		    SELECT @NewMeterID = SCOPE_IDENTITY()
		
		    --更新仪表收费标准房间对象
		    EXEC Charge_Calc_UpdateHouseChargeStandardDetail @MeterID=@NewMeterID,@ChargeID={0}	
		
		    UPDATE Wygl_Charge_HouseMeter SET SubMeterID2=@NewMeterID,ChargeID3={0} WHERE ID=@Index1
            end
        end";
                tmpSubMater2 =string.Format( tmpSubMater2, "@SubChargeID");
            }
            #endregion

            #region 自增加量
            string TmpMeterFilter = GetMaxOrderIDByMeterType(TmpMeterTypeID);           
            // @MaxID records the highest ID before any insert, and every later step finds the new
            // rows with ID>@MaxID. #HouseMeter pairs every target house with every saved template
            // through a join on 1=1. The meter number becomes the house ID, a hyphen, and the
            // template with '{房间编号}' replaced by the house ResID and '{仪表类型}' replaced by the
            // meter type. #HouseMeter2 then finds, for each number, the largest numeric suffix
            // already used by meters that start with the text before the '{0}' token. Example:
            // '305-A101-W{0}' with existing W1 and W7 gives 7.
            TmpStrWhere += " Declare @MeterAddCount Int,@MaxID BigInt \n" +
                "Select @MaxID=Isnull(Max(ID),0) From Wygl_Charge_HouseMeter \n" +
                "--生成将要添加的仪表 \n" +
                "Select C.CID, \n" +
                "convert(varchar(20),a.HouseID)+'-'+Replace(Replace(C.MeterID,'{房间编号}',B.ResID),'{仪表类型}',C.MeterTypeID) \n" +
                "As MeterID, \n" +
                "A.HouseID,C.MeterTypeID,C.ChargeID,C.ChargeID2,C.ChargeID3,C.InstallDate, \n" +
                "C.Specification,C.Position,C.Dynameter,C.BaseDegree,C.MaxDegree, \n" +
                "	C.MeterKindID,C.IsUsing,C.Remark ,Convert(varchar(20),'') As MeterCount \n" +
                "Into #HouseMeter \n" +
                "From #HouseInfoTemp A  \n" +
                "Left Join Crm_HouseInfo B WITH(NOLOCK) On A.HouseID=B.ID  \n" +
                "Left Join #HouseMeterTemp C WITH(NOLOCK) On 1=1 \n" +
                "--更新自增量编号 \n" +
                "Select A.MeterID,\n" +
                "	--B.MeterID As B,\n" +
                "	--substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1) As MaxMeterID \n" +
                "	Max(Convert(bigint,Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))) As MaxMeterID  \n" +
                "	Into #HouseMeter2  \n" +
                " 	From #HouseMeter A \n" +
                "Left Join Wygl_Charge_HouseMeter B WITH(NOLOCK) On B.MeterID like Replace(A.MeterID,'{0}','')+'%'\n" +
                "  and ISNUMERIC(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''))=1 \n" +
                "  and Replace(B.MeterID,Replace(A.MeterID,'{0}',''),'')<>B.MeterID \n" +
                "Where substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)>'0' \n" +
                "And substring(Replace(B.MeterID,Replace(A.MeterID,'{0}',''),''),1,1)<='9' \n" +
                "Group By A.MeterID \n";
            // The '{0}' token becomes MaxMeterID + CID + 1. With 7 already used, CID 0 becomes W8
            // and CID 2 becomes W10. With no match the count starts from 0, so CID 0 becomes W1.
            // The identity column of #HouseMeterTemp2 numbers rows 1, 2, 3 in insert order, and
            // the later +5 update makes the new meters' OrderIDs 6, 7, 8.
            TmpStrWhere += "" +
                "Update  #HouseMeter \n" +
                "Set MeterCount=Convert(bigint,IsNull(B.MaxMeterID,1))+A.CID , \n" +
                "MeterID=Replace(A.MeterID,'{0}',Convert(varchar(10),Convert(bigint,IsNull(B.MaxMeterID,0))+A.CID+1)) \n" +
                " \n" +
                "From #HouseMeter A  \n" +
                "Left Join #HouseMeter2 B  \n" +
                " On A.MeterID=B.MeterID \n" +
                "--Where A.MeterID<>'{0}' \n" +
                "Insert Into #HouseMeterTemp2(  \n" +
                "	MeterID,HouseID,MeterTypeID,ChargeID,ChargeID2,ChargeID3,InstallDate, \n" +
                "	Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" +
                "	MeterKindID,IsUsing,Remark )  \n" +
                "Select MeterID,HouseID,MeterTypeID,ChargeID,ChargeID2,ChargeID3,InstallDate, \n" +
                "Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" +
                "MeterKindID,IsUsing,Remark From #HouseMeter \n" +

                "Insert Into Wygl_Charge_HouseMeter(  \n" +
                "	MeterID,HouseID,MeterTypeID,ChargeID,ChargeID2,ChargeID3,InstallDate, \n" +
                "	Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" +
                "	MeterKindID,IsUsing,Remark,OrderID,MenuType )  \n" +
                "Select MeterID,HouseID,MeterTypeID,ChargeID,NullIf(ChargeID2,0),NullIf(ChargeID3,0),InstallDate, \n" +
                "Specification,Position,Dynameter,BaseDegree,MaxDegree, \n" +
                "MeterKindID,IsUsing,Remark ,OrderID,"+MenuType+" From #HouseMeterTemp2 \n" +
                "update Wygl_Charge_HouseMeter set "+
                " OrderID =OrderID+5 "+
                "where  ID>@MaxID \n" +
                "declare @nMeterID int  \n"+
                "select @nMeterID=ID from Wygl_Charge_HouseMeter where ID>@MaxID \n" +
                "Declare @MaxHouseChargeID bigint \n" +
                "Select @MaxHouseChargeID=IsNull(Max(ID),0) From Wygl_Charge_HouseChargeStandard \n";
            // Charge-standard rows are created only when MenuType is not 1. One row is added per
            // new top-level meter, starting at the install date or, when that is NULL, the current
            // date.
            if (MenuType != 1)
            {
                TmpStrWhere += " Insert Into Wygl_Charge_HouseChargeStandard (MeterID,HouseID,ChargeID,BeginDate)  \n" +
                    "	Select ID,HouseID,ChargeID,IsNull(InstallDate,getDate()) From  Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID>@MaxID \n";
            }

            // New charge-standard rows, those above @MaxHouseChargeID, get one customer at rate 1.
            // The rent customer from Wygl_Tenement_RentMaster (type '2') wins over the sales
            // customer from Wygl_Tenement_Sales (type '1'). The Where clause requires a sales
            // customer, so a house with no matching sales row gets no customer row at all. The
            // sub-meter blocks run after this, followed by dropping the temp tables and counting
            // the new meters whose numbers do not end in '_2' or '_3'.
            TmpStrWhere += " Insert Into Wygl_Charge_HouseChargeStandardCustomer (HouseChargeID,CustomerID,Rate,PaidCustomerType) \n" +
                "	 Select A.ID,Case  \n" +
                "	  When C.RentCustomerID Is Not Null Then C.RentCustomerID \n" +
                "	  When B.CustomerID IS NOT NULL Then B.CustomerID \n" +
                "	  End As CustomerID ,1 As Rate, Case  \n" +
                "	  When C.RentCustomerID Is Not Null Then '2' \n" +
                "	  When B.CustomerID IS NOT NULL Then '1' \n" +
                "	  End As PaidCustomerType \n" +
                "	 From Wygl_Charge_HouseChargeStandard A WITH(NOLOCK) \n" +
                "	  Left Join Wygl_Tenement_Sales B WITH(NOLOCK) On A.HouseID=B.HouseID And B.TenementStatus IN ('1') \n" +
                "	  Left Join Wygl_Tenement_RentMaster C WITH(NOLOCK) On A.HouseID=C.HouseID And C.IsCeased IN (1) \n" +
                "	 Where A.ID>@MaxHouseChargeID And B.CustomerID Is Not Null \n" +               
                "DECLARE @NewMeterID BIGINT \n" +
                "declare @Count1 bigint \n" +
                "declare @Index1 bigint \n" +
                "declare @SubChargeID bigint \n" +
                "select @Count1=Max(ID) from Wygl_Charge_HouseMeter where ID>@MaxID \n" +
                tmpSubMater + " \n" +
                tmpSubMater2 + " \n" +
                "Drop Table #HouseMeter \n" +
                "Drop Table #HouseInfoTemp \n" +
                "Drop Table #HouseMeterTemp \n" +
                "Drop Table #HouseMeter2 \n" +
                "Drop Table #HouseMeterTemp2 \n" +
                "Select IsNull(Count(*),0) From Wygl_Charge_HouseMeter WITH(NOLOCK) Where ID>@MaxID and right(MeterID,2)<>'_2' and right(MeterID,2)<>'_3'\n";
            try
            {
                DataTable tmpdt = new DataTable();
                DataSource.Query(TmpStrWhere, null, tmpdt);
                // The batch's last SELECT is the count of new top-level meters, which becomes the
                // return value. Any SQL error returns -23.
                return PublicFuction.CNullToInt(tmpdt.Rows[0][0]);
            }
            catch
            {
                return -23;
            }
            #endregion
        }

        /// <summary>
        /// 添加仪表信息
        /// </summary>
        /// <param name="MeterXmlTable"></param>
        /// <returns></returns>
        public Int32 add(string MeterXmlTable)
        {
            // Inserts one meter per "Item". For each one it collects named parameters, optionally
            // shifts OrderIDs of the same meter type, calls submit, then runs
            // Charge_Calc_UpdateHouseChargeStandard. Validation failures return a distinct
            // negative code, for example -11 for an empty number, -12 for a bad type or house, -13
            // for a negative charge, and -14 to -34 for missing fields. Items before the failing
            // one stay inserted.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(MeterXmlTable);
                XmlNodeList xmlNode = xmlDoc.GetElementsByTagName("Item");
                for (int i = 0; i < xmlNode.Count; i++)
                {
                    string tmpMeterID = xmlNode[i].SelectSingleNode("MeterID").InnerText.Trim();
                    if (tmpMeterID.Length > 0)
                    {
                        Parameters.addParameter("@MeterID", tmpMeterID);
                    }
                    else
                    {
                        return -11;
                    }
                    // Here MeterTypeID, ChargeID, MeterKindID and IsUsing are read from element
                    // text, not from a CID attribute as in the bulk add.
                    string tmpMeterTypeID = xmlNode[i].SelectSingleNode("MeterTypeID").InnerText;
                    if (PublicFuction.CStrToInt(tmpMeterTypeID) > 0)
                    {
                        Parameters.addParameter("@MeterTypeID", tmpMeterTypeID);
                    }
                    else
                    {
                        return -12;
                    }
                    string tmpHouseID = xmlNode[i].SelectSingleNode("HouseID").InnerText;
                    if (PublicFuction.CStrToInt(tmpHouseID) > 0)
                    {
                        Parameters.addParameter("@HouseID", tmpHouseID);
                    }
                    else
                    {
                        return -12;
                    }
                    string tmpChargeID = xmlNode[i].SelectSingleNode("ChargeID").InnerText;
                    if (PublicFuction.CStrToInt(tmpChargeID) >= 0)
                    {
                        Parameters.addParameter("@ChargeID", tmpChargeID);
                    }
                    else { return -13; }

                    // ChargeID2 to ChargeID4 are optional. Only positive values become insert
                    // parameters, but the raw values, 0 when missing, are still passed to the
                    // stored procedure.
                    long tmpChargeID2 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID2") != null)
                    {
                        tmpChargeID2 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID2").InnerText);
                        if(tmpChargeID2>0)
                            Parameters.addParameter("@ChargeID2", tmpChargeID2.ToString());                        
                    }
                    long tmpChargeID3 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID3") != null)
                    {
                        tmpChargeID3 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID3").InnerText);
                        if (tmpChargeID3 > 0)
                            Parameters.addParameter("@ChargeID3", tmpChargeID3.ToString());                        
                    }
                    long tmpChargeID4 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID4") != null)
                    {
                        tmpChargeID4 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID4").InnerText);
                        if (tmpChargeID4 > 0)
                            Parameters.addParameter("@ChargeID4", tmpChargeID4.ToString());
                    }
                    try
                    {
                        string tmpInstallDate = xmlNode[i].SelectSingleNode("InstallDate").InnerText.Trim();
                        if (!tmpInstallDate.Equals(""))
                        {
                            Parameters.addParameter("@InstallDate", tmpInstallDate);
                        }
                        else
                        {
                            // An empty install date is sent as a null parameter value rather than
                            // as an empty string. BaseDate is handled the same way.
                            Parameters.addParameter("@InstallDate", null);
                        }
                    }
                    catch
                    {
                        return -14;
                    }

                    try
                    {
                        string tmpBaseDate = xmlNode[i].SelectSingleNode("BaseDate").InnerText.Trim();
                        if (!tmpBaseDate.Equals(""))
                        {
                            Parameters.addParameter("@BaseDate", tmpBaseDate);
                        }
                        else
                        {
                            Parameters.addParameter("@BaseDate", null);
                        }
                    }
                    catch
                    {
                        return -34;
                    }

                    try
                    {
                        // Specification, Position and the numeric readings are only trimmed and
                        // passed through. Unlike the bulk add, nothing is truncated or converted
                        // here.
                        string tmpSpecification = xmlNode[i].SelectSingleNode("Specification").InnerText.Trim();
                        Parameters.addParameter("@Specification", tmpSpecification);
                    }
                    catch
                    {
                        return -15;
                    }
                    try
                    {
                        string tmpPosition = xmlNode[i].SelectSingleNode("Position").InnerText.Trim();
                        Parameters.addParameter("@Position", tmpPosition);
                    }
                    catch
                    {
                        return -16;
                    }
                    try
                    {
                        string tmpDynameter = xmlNode[i].SelectSingleNode("Dynameter").InnerText.Trim();
                        Parameters.addParameter("@Dynameter", tmpDynameter);
                    }
                    catch
                    {
                        return -17;
                    }
                    try
                    {
                        string tmpBaseDegree = xmlNode[i].SelectSingleNode("BaseDegree").InnerText.Trim();
                        Parameters.addParameter("@BaseDegree", tmpBaseDegree);
                    }
                    catch
                    {
                        return -18;
                    }
                    try
                    {
                        string tmpMaxDegree = xmlNode[i].SelectSingleNode("MaxDegree").InnerText.Trim();
                        Parameters.addParameter("@MaxDegree", tmpMaxDegree);
                    }
                    catch
                    {
                        return -19;
                    }
                    try
                    {
                        string tmpMeterKindID = xmlNode[i].SelectSingleNode("MeterKindID").InnerText;
                        // Numeric conversion means "01" counts as 1. Anything outside 1 to 4 is
                        // stored as 1.
                        switch (PublicFuction.CStrToInt(tmpMeterKindID))
                        {
                            case 1:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -20;
                    }
                    try
                    {
                        string tmpIsUsing = xmlNode[i].SelectSingleNode("IsUsing").InnerText;
                        switch (PublicFuction.CStrToInt(tmpIsUsing))
                        {
                            case 0:
                                Parameters.addParameter("@IsUsing", "0");
                                break;
                            default:
                                Parameters.addParameter("@IsUsing", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -21;
                    }
                    try
                    {
                        string tmpRemark = xmlNode[i].SelectSingleNode("Remark").InnerText.Trim();
                        tmpRemark = tmpRemark.Length > 250 ? tmpRemark.Substring(0, 250) : tmpRemark;
                        Parameters.addParameter("@Remark", tmpRemark);
                    }
                    catch
                    {
                        return -22;
                    }

                    // OrderID is cut to 250 characters. It is used in the ordering SQL below only
                    // if IsNumberList accepts it.
                    string tmpOrderID = String.Empty;
                    try
                    {
                        tmpOrderID = xmlNode[i].SelectSingleNode("OrderID").InnerText.Trim();
                        tmpOrderID = tmpOrderID.Length > 250 ? tmpOrderID.Substring(0, 250) : tmpOrderID;
                        Parameters.addParameter("@OrderID", tmpOrderID);
                    }
                    catch
                    {
                        return -23;
                    }
                    string tmpMeterName = string.Empty;
                    try
                    {
                        tmpMeterName = xmlNode[i].SelectSingleNode("MeterName").InnerText.Trim();
                        tmpMeterName = tmpMeterName.Length > 100 ? tmpMeterName.Substring(0, 100) : tmpMeterName;
                        Parameters.addParameter("@MeterName", tmpMeterName);
                    }
                    catch
                    {
                        return -28;
                    }
                    string tmpLineName = string.Empty;
                    try
                    {
                        // These optional fields default to an empty string when the element is
                        // missing, so they never hit their catch for absence alone.
                        tmpLineName = xmlNode[i].SelectSingleNode("LineName") != null ? xmlNode[i].SelectSingleNode("LineName").InnerText.Trim() : "";
                        tmpLineName = tmpLineName.Length > 100 ? tmpLineName.Substring(0, 100) : tmpLineName;
                        Parameters.addParameter("@LineName", tmpLineName);
                    }
                    catch
                    {
                        return -29;
                    }
                    string tmpHouseholdsNumber = string.Empty;
                    try
                    {
                        tmpHouseholdsNumber = xmlNode[i].SelectSingleNode("HouseholdsNumber") != null ? xmlNode[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim() : "";
                        tmpHouseholdsNumber = tmpHouseholdsNumber.Length > 100 ? tmpHouseholdsNumber.Substring(0, 100) : tmpHouseholdsNumber;
                        Parameters.addParameter("@HouseholdsNumber", tmpHouseholdsNumber);
                    }
                    catch
                    {
                        return -30;
                    }
                    string tmpLicenseNumber = string.Empty;
                    try
                    {
                        tmpLicenseNumber = xmlNode[i].SelectSingleNode("LicenseNumber") != null ? xmlNode[i].SelectSingleNode("LicenseNumber").InnerText.Trim() : "";
                        tmpLicenseNumber = tmpLicenseNumber.Length > 100 ? tmpLicenseNumber.Substring(0, 100) : tmpLicenseNumber;
                        Parameters.addParameter("@LicenseNumber", tmpLicenseNumber);
                    }
                    catch
                    {
                        return -31;
                    }
                    string tmpMenuType = string.Empty;
                    try
                    {
                        tmpMenuType = xmlNode[i].SelectSingleNode("MenuType") != null ? xmlNode[i].SelectSingleNode("MenuType").InnerText.Trim() : "";
                        tmpMenuType = tmpMenuType.Length > 100 ? tmpMenuType.Substring(0, 100) : tmpMenuType;
                        Parameters.addParameter("@MenuType", tmpMenuType);
                    }
                    catch
                    {
                        return -32;
                    }
                    string tmpPrimaryMeterID = string.Empty;
                    try
                    {
                        tmpPrimaryMeterID = xmlNode[i].SelectSingleNode("PrimaryMeterID") != null ? xmlNode[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim() : "";
                        Parameters.addParameter("@PrimaryMeterID", tmpPrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }

                    // The four ChargeRate elements are required. A missing one throws outside the
                    // per-field try blocks and ends the call with the outer -31.
                    string TmpChargeRate = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate", TmpChargeRate);
                    string TmpChargeRate2 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate2").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate2", TmpChargeRate2);
                    string TmpChargeRate3 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate3").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate3", TmpChargeRate3);
                    string TmpChargeRate4 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate4").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate4", TmpChargeRate4);

                    // radioOrderID picks how the requested OrderID is freed. "1" moves the meter
                    // that currently holds it, "0" shifts everything at or after it, and any other
                    // value leaves existing orders untouched.
                    string TmpStrOrderID = xmlNode[i].SelectSingleNode("radioOrderID").InnerText.Trim();

                    string TmpStrWhere = "";
                    string TmpMeterTypeFilter = GetMaxOrderIDByMeterType(tmpMeterTypeID);
                    if (TmpStrOrderID.Equals("1") && IsNumberList(tmpMeterTypeID) && IsNumberList(tmpOrderID))
                    {                        
                        // The other meter of the same type that already holds the requested
                        // OrderID is moved to the type's Max(OrderID)+1. Example: type 3 with
                        // orders 1 to 5 and a request for 2 moves the old 2 to 6, then the new
                        // meter takes 2.
                        TmpStrWhere = " update Wygl_Charge_HouseMeter set OrderID=" + TmpMeterTypeFilter + " where MeterTypeID=" + tmpMeterTypeID + " and OrderID=" + tmpOrderID;
                        DataSource.Execute(TmpStrWhere, null);
                    }
                    else if (TmpStrOrderID.Equals("0") && IsNumberList(tmpMeterTypeID) && IsNumberList(tmpOrderID))
                    {
                        // Every meter of this type at or after the requested position moves up
                        // one. A request for 2 turns 2, 3, 4 into 3, 4, 5, leaving 2 free.
                        TmpStrWhere = " update Wygl_Charge_HouseMeter set OrderID=OrderID+1 where MeterTypeID=" + tmpMeterTypeID + " and OrderID>=" + tmpOrderID;
                        DataSource.Execute(TmpStrWhere, null);
                    }
                    // The ordering changes run before submit, so the new row is inserted after the
                    // requested slot has been freed.
                    submit(OperatorType.Insert, LoggerType.Write);
                    ParameterList tmp = new ParameterList();
                    // The procedure identifies the new meter by its number text, not by ID.
                    // ChargeID2 to ChargeID4 are always sent as bigint, 0 when absent.
                    tmp.addParameter("@MeterID",  SqlDbType.VarChar, 100, PublicFuction.CNullToStr(tmpMeterID));
                    tmp.addParameter("@ChargeID",  SqlDbType.BigInt,0, PublicFuction.CNullToInt64(tmpChargeID));
                    tmp.addParameter("@ChargeID2",  SqlDbType.BigInt,0, tmpChargeID2);
                    tmp.addParameter("@ChargeID3",  SqlDbType.BigInt,0, tmpChargeID3);
                    tmp.addParameter("@ChargeID4",  SqlDbType.BigInt,0, tmpChargeID4);
                    DataSource.RunProc("Charge_Calc_UpdateHouseChargeStandard", tmp);
                }
                return 100;
            }
            catch
            {
                return -31;
            }
        }
        #endregion

        #region 更新对象
        /// <summary>
        /// Updates existing meters from "Item" elements. Each item needs a positive numeric ID
        /// whose meter number is not used by another row. The update is limited with an ID
        /// condition, and afterwards Charge_Calc_UpdateHouseChargeStandard receives the ID and the
        /// four charge IDs. It returns 100 when all items succeed, -24 for a duplicate number, -23
        /// for a bad ID, -26 if the procedure fails, and -31 for other errors.
        /// </summary>
        public Int32 update(string MeterXmlTable)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(MeterXmlTable);
                XmlNodeList xmlNode = xmlDoc.GetElementsByTagName("Item");
                for (int i = 0; i < xmlNode.Count; i++)
                {
                    string tmpMeterID = xmlNode[i].SelectSingleNode("MeterID").InnerText.Trim();
                    if (tmpMeterID.Length > 0)
                    {
                        Parameters.addParameter("@MeterID", tmpMeterID);
                    }
                    else
                    {
                        return -11;
                    }
                    string tmpMeterTypeID = xmlNode[i].SelectSingleNode("MeterTypeID").InnerText;
                    if (PublicFuction.CStrToInt(tmpMeterTypeID) > 0)
                    {
                        Parameters.addParameter("@MeterTypeID", tmpMeterTypeID);
                    }
                    else
                    {
                        return -12;
                    }
                    string tmpChargeID = xmlNode[i].SelectSingleNode("ChargeID").InnerText;
                    if (PublicFuction.CStrToInt(tmpChargeID) >= 0)
                    {
                        Parameters.addParameter("@ChargeID", tmpChargeID);
                    }
                    else { return -13; }

                    // ChargeID2 to ChargeID4 are not added as update parameters. They reach the
                    // database only through the stored procedure at the end of each item.
                    long tmpChargeID2 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID2") != null)
                    {
                        tmpChargeID2 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID2").InnerText);
                    }
                    long tmpChargeID3 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID3") != null)
                    {
                        tmpChargeID3 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID3").InnerText);
                    }
                    long tmpChargeID4 = 0;
                    if (xmlNode[i].SelectSingleNode("ChargeID4") != null)
                    {
                        tmpChargeID4 = PublicFuction.CNullToInt64(xmlNode[i].SelectSingleNode("ChargeID4").InnerText);
                    }

                    try
                    {
                        string tmpInstallDate = xmlNode[i].SelectSingleNode("InstallDate").InnerText.Trim();
                        if (!tmpInstallDate.Equals(""))
                        {
                            Parameters.addParameter("@InstallDate", tmpInstallDate);
                        }
                        else
                        {
                            Parameters.addParameter("@InstallDate", null);
                        }
                    }
                    catch
                    {
                        return -14;
                    }

                    try
                    {
                        string tmpBaseDate = xmlNode[i].SelectSingleNode("BaseDate").InnerText.Trim();
                        if (!tmpBaseDate.Equals(""))
                        {
                            Parameters.addParameter("@BaseDate", tmpBaseDate);
                        }
                        else
                        {
                            Parameters.addParameter("@BaseDate", null);
                        }
                    }
                    catch
                    {
                        return -34;
                    }

                    try
                    {
                        string tmpSpecification = xmlNode[i].SelectSingleNode("Specification").InnerText.Trim();
                        Parameters.addParameter("@Specification", tmpSpecification);
                    }
                    catch
                    {
                        return -15;
                    }
                    try
                    {
                        string tmpPosition = xmlNode[i].SelectSingleNode("Position").InnerText.Trim();
                        Parameters.addParameter("@Position", tmpPosition);
                    }
                    catch
                    {
                        return -16;
                    }
                    try
                    {
                        string tmpDynameter = xmlNode[i].SelectSingleNode("Dynameter").InnerText.Trim();
                        Parameters.addParameter("@Dynameter", tmpDynameter);
                    }
                    catch
                    {
                        return -17;
                    }
                    try
                    {
                        string tmpBaseDegree = xmlNode[i].SelectSingleNode("BaseDegree").InnerText.Trim();
                        Parameters.addParameter("@BaseDegree", tmpBaseDegree);
                    }
                    catch
                    {
                        return -18;
                    }
                    try
                    {
                        string tmpMaxDegree = xmlNode[i].SelectSingleNode("MaxDegree").InnerText.Trim();
                        Parameters.addParameter("@MaxDegree", tmpMaxDegree);
                    }
                    catch
                    {
                        return -19;
                    }
                    try
                    {
                        string tmpMeterKindID = xmlNode[i].SelectSingleNode("MeterKindID").InnerText;
                        switch (PublicFuction.CStrToInt(tmpMeterKindID))
                        {
                            case 1:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                            case 2:
                                Parameters.addParameter("@MeterKindID", "2");
                                break;
                            case 3:
                                Parameters.addParameter("@MeterKindID", "3");
                                break;
                            case 4:
                                Parameters.addParameter("@MeterKindID", "4");
                                break;
                            default:
                                Parameters.addParameter("@MeterKindID", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -20;
                    }
                    try
                    {
                        string tmpIsUsing = xmlNode[i].SelectSingleNode("IsUsing").InnerText;
                        switch (PublicFuction.CStrToInt(tmpIsUsing))
                        {
                            case 0:
                                Parameters.addParameter("@IsUsing", "0");
                                break;
                            default:
                                Parameters.addParameter("@IsUsing", "1");
                                break;
                        }
                    }
                    catch
                    {
                        return -21;
                    }
                    try
                    {
                        string tmpRemark = xmlNode[i].SelectSingleNode("Remark").InnerText.Trim();
                        tmpRemark = tmpRemark.Length > 250 ? tmpRemark.Substring(0, 250) : tmpRemark;
                        Parameters.addParameter("@Remark", tmpRemark);
                    }
                    catch
                    {
                        return -22;
                    }

                    #region 检测MeterID是否存在
                    // The duplicate check excludes the row being edited. Because testMeterID also
                    // answers true on errors, a failed check is reported as -24, the same as a
                    // real duplicate.
                    string tmpID = xmlNode[i].SelectSingleNode("ID").InnerText;
                    if (PublicFuction.CStrToInt(tmpID) > 0 && IsNumberList(tmpID))
                    {
                        if (testMeterID(tmpMeterID, tmpID))
                        {
                            return -24;
                        }
                        else
                        {
                            Parameters.addConditions("AND", "ID=" + tmpID);
                        }
                    }
                    else { return -23; }
                    #endregion

                    string tmpOrderID = string.Empty;
                    try
                    {
                        tmpOrderID = xmlNode[i].SelectSingleNode("OrderID").InnerText.Trim();
                        tmpOrderID = tmpOrderID.Length > 250 ? tmpOrderID.Substring(0, 250) : tmpOrderID;
                        Parameters.addParameter("@OrderID", tmpOrderID);
                    }
                    catch
                    {
                        return -27;
                    }
                    string tmpMeterName = string.Empty;
                    try
                    {
                        tmpMeterName = xmlNode[i].SelectSingleNode("MeterName").InnerText.Trim();
                        tmpMeterName = tmpMeterName.Length > 100 ? tmpMeterName.Substring(0, 100) : tmpMeterName;
                        Parameters.addParameter("@MeterName", tmpMeterName);
                    }
                    catch
                    {
                        return -28;
                    }
                    string tmpLineName = string.Empty;
                    try
                    {
                        tmpLineName = xmlNode[i].SelectSingleNode("LineName") != null ? xmlNode[i].SelectSingleNode("LineName").InnerText.Trim() : "";
                        tmpLineName = tmpLineName.Length > 100 ? tmpLineName.Substring(0, 100) : tmpLineName;
                        Parameters.addParameter("@LineName", tmpLineName);
                    }
                    catch
                    {
                        return -29;
                    }
                    string tmpHouseholdsNumber = string.Empty;
                    try
                    {
                        tmpHouseholdsNumber = xmlNode[i].SelectSingleNode("HouseholdsNumber") != null ? xmlNode[i].SelectSingleNode("HouseholdsNumber").InnerText.Trim() : "";
                        tmpHouseholdsNumber = tmpHouseholdsNumber.Length > 100 ? tmpHouseholdsNumber.Substring(0, 100) : tmpHouseholdsNumber;
                        Parameters.addParameter("@HouseholdsNumber", tmpHouseholdsNumber);
                    }
                    catch
                    {
                        return -30;
                    }
                    string tmpLicenseNumber = string.Empty;
                    try
                    {
                        tmpLicenseNumber = xmlNode[i].SelectSingleNode("LicenseNumber") != null ? xmlNode[i].SelectSingleNode("LicenseNumber").InnerText.Trim() : "";
                        tmpLicenseNumber = tmpLicenseNumber.Length > 100 ? tmpLicenseNumber.Substring(0, 100) : tmpLicenseNumber;
                        Parameters.addParameter("@LicenseNumber", tmpLicenseNumber);
                    }
                    catch
                    {
                        return -31;
                    }

                    string tmpPrimaryMeterID = string.Empty;
                    try
                    {
                        tmpPrimaryMeterID = xmlNode[i].SelectSingleNode("PrimaryMeterID") != null ? xmlNode[i].SelectSingleNode("PrimaryMeterID").InnerText.Trim() : "";
                        Parameters.addParameter("@PrimaryMeterID", tmpPrimaryMeterID);
                    }
                    catch
                    {
                        return -33;
                    }

                    string TmpChargeRate = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate", TmpChargeRate);
                    string TmpChargeRate2 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate2").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate2", TmpChargeRate2);
                    string TmpChargeRate3 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate3").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate3", TmpChargeRate3);
                    string TmpChargeRate4 = PublicFuction.CNullToDec(xmlNode[i].SelectSingleNode("ChargeRate4").InnerText.Trim()).ToString();
                    Parameters.addParameter("@ChargeRate4", TmpChargeRate4);

                    string TmpStrOrderID = xmlNode[i].SelectSingleNode("radioOrderID").InnerText.Trim();
                    string TmpStrWhere = "";
                    if (TmpStrOrderID.Equals("1") && IsNumberList(tmpMeterTypeID) && IsNumberList(tmpOrderID))
                    {
                        // For radioOrderID "1" the orders are swapped. The edited meter's current
                        // OrderID is read and given to the meter of the same type that holds the
                        // requested OrderID, and submit then sets the requested value on the
                        // edited meter. Example: editing a meter at 5 to 2 moves the old 2 to 5.
                        TmpStrWhere = "declare @CurrentOrderID int\r\n"+
 "select @CurrentOrderID=OrderID from Wygl_Charge_HouseMeter WITH(NOLOCK) where ID="+tmpID+"\r\n"+
 "update Wygl_Charge_HouseMeter set OrderID=@CurrentOrderID where 1=1 " +
                            " and MeterTypeID=" + tmpMeterTypeID + " and OrderID=" + tmpOrderID;
                        DataSource.Execute(TmpStrWhere, null);
                    }
                    else if (TmpStrOrderID.Equals("0") && IsNumberList(tmpMeterTypeID) && IsNumberList(tmpOrderID))
                    {
                        TmpStrWhere = " update Wygl_Charge_HouseMeter set OrderID=OrderID+1 where MeterTypeID=" + tmpMeterTypeID + " and OrderID>=" + tmpOrderID;
                        DataSource.Execute(TmpStrWhere, null);
                    }
                    submit(OperatorType.Update, LoggerType.Write);
                    // Only when the current company's CompanyID equals 206 is
                    // MeterSync.SetMeterPrice called with the updated meter's ID, after submit has
                    // run.
                    if (SystemCompany.Company.CompanyID == 206)
                    {
                        MeterSync mete = new MeterSync();
                        mete.SetMeterPrice(PublicFuction.CNullToInt64(tmpID));//修改之后设置价格
                    }

                    //如果编辑的是主表情况下，更改主表收费项目，根据表连带，子表关系，把子表的收费项目也改变
                    try
                    {
                        // Runs for every item, so charge links are refreshed even when the charge
                        // IDs did not change. A failure here stops processing and returns -26,
                        // leaving earlier items and this item's row update in place.
                        ParameterList tmp = new ParameterList();
                        tmp.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(tmpID));
                        tmp.addParameter("@ChargeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(tmpChargeID));
                        tmp.addParameter("@ChargeID2", SqlDbType.BigInt, 0, tmpChargeID2);
                        tmp.addParameter("@ChargeID3", SqlDbType.BigInt, 0, tmpChargeID3);
                        tmp.addParameter("@ChargeID4",SqlDbType.BigInt,0, tmpChargeID4);
                        DataSource.RunProc("Charge_Calc_UpdateHouseChargeStandard", tmp);
                    }
                    catch
                    {
                        return -26;
                    }
                    
                }
                return 100;
            }
            catch (Exception)
            {

                return -31;
            }
        }
        #endregion

        #region 更换仪表
        /// <summary>
        /// 更换仪表，并且换绑客户
        /// </summary>
        /// <returns></returns>
        public Int32 MoveMeter(string MeterXmlTable,string MeterID, string HouseID)
        {
            // The meter's fields are updated first. The house move and customer rebinding run only
            // when update returns exactly 100. Otherwise it returns -99, and -100 if an exception
            // escapes.
            try
            {
                if (update(MeterXmlTable) == 100)
                {
                    return UpdatePaidCustomerAndHouseIDOfMeter(MeterID,HouseID);
                }
                else
                {
                    return -99;
                }
            }
            catch
            {
                return -100;
            }
        }
        /// <summary>
        /// Moves a meter and its sub meters, the rows whose RefMeterID points to it, to another
        /// house. It deletes the customer bindings of their charge-standard rows, moves those rows
        /// to the new house and resets their BeginDate to now. No new customer rows are created
        /// here. It returns -1 for non-numeric input, otherwise the Code from Execute.
        /// </summary>
        public Int32 UpdatePaidCustomerAndHouseIDOfMeter(string MeterID, string HouseID)
        {
            if (!IsNumberList(MeterID) || !IsNumberList(HouseID))
            {
                return -1;
            }
            string TmpStrWhere = " DECLARE @TempID TABLE(MeterID BIGINT) \n";
            TmpStrWhere += " INSERT INTO @TempID(MeterID) \n";

            // The meter ID is combined with its sub-meter IDs through UNION, which removes
            // duplicates, into the table variable that all three statements use.
            TmpStrWhere += " SELECT " + MeterID;

            TmpStrWhere += " UNION SELECT ID FROM Wygl_Charge_HouseMeter WHERE RefMeterID=" + MeterID + " \n";

            // The three statements run in one explicit transaction, so the house change, the
            // customer deletion and the charge-standard move are committed together.
            TmpStrWhere =
                 TmpStrWhere
                + "BEGIN TRANSACTION\r\n"
                + " UPDATE [Wygl_Charge_HouseMeter] SET [HouseID]=" + HouseID + " WHERE [ID] IN(SELECT MeterID FROM @TempID) \r\n"          
                + " DELETE FROM Wygl_Charge_HouseChargeStandardCustomer WHERE HouseChargeID In (select ID from Wygl_Charge_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID)) \r\n"
                + "UPDATE Wygl_Charge_HouseChargeStandard set HouseID=" + HouseID + " ,BeginDate = getDate() WHERE ID In (select ID from Wygl_Charge_HouseChargeStandard WITH(NOLOCK) where MeterID IN(SELECT MeterID FROM @TempID) )\r\n"
                + " COMMIT TRANSACTION";
            return DataSource.Execute(TmpStrWhere, null).Code;
        }

        #endregion


        #region 删除对象
        /// <summary>
        /// Accepts only a numeric list, then adds an ID condition to the inherited Parameters and
        /// submits a delete. Unlike delAll, nothing here removes sub meters or charge links.
        /// </summary>
        public Int32 delete(string ID)
        {
            if (!IsNumberList(ID))
            {
                return -1;
            }
            base.Parameters.addConditions("AND", "ID=" + ID);
            return submit(OperatorType.Delete);
        }
        /// <summary>
        /// 带移除子表的删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public String delAll(string ID)
        {
            // Deletion is delegated to Charge_Calc_DeleteHouseMeter, with the ID text sent as
            // varchar. The first two columns of the procedure's first row are returned as "a|b".
            // An empty result throws on Rows[0], and the catch returns "-12|".
            try
            {
                ParameterList tmpPram = new ParameterList();
                tmpPram.addParameter("@ID",  SqlDbType.VarChar,0, ID);
                DataTable tmpdt = new DataTable();
                DataSource.RunProc("Charge_Calc_DeleteHouseMeter", tmpPram, tmpdt);
                if (tmpdt != null)
                {
                    return tmpdt.Rows[0][0].ToString() + "|" + tmpdt.Rows[0][1].ToString();
                }
                return "0|0";
            }
            catch (Exception)
            {
                return "-12|";
            }
        }
        #endregion
        /// <summary>
        /// 根据MeterType获取最后的OrderID
        /// </summary>
        /// <param name="MeterTypeID"></param>
        /// <returns></returns>
        public string GetMaxOrderIDByMeterType(string MeterTypeID)
        {
            // Returns the next free OrderID for a meter type as text. For orders 1, 4 and 9 it
            // returns "10". The aggregate always yields one row, so a type with no meters produces
            // a NULL whose text is empty. Query errors return "-1".
            string TmpStrWhere = "select Max(OrderID)+1 as OrderID from Wygl_Charge_HouseMeter WITH(NOLOCK) where MeterTypeID='" + PublicFuction.CStrToSqlStr(MeterTypeID) + "'";
            DataTable TmpResult = new DataTable();
            try
            {
                DataSource.Query(TmpStrWhere, null, TmpResult);
                if (TmpResult.Rows.Count > 0)
                {
                    return TmpResult.Rows[0][0].ToString();
                }
                else
                {
                    return "1";
                }
            }
            catch
            {
                return "-1";
            }
        }

        /// <summary>
        /// 批量停用对象
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string StopAll(string ID)
        {
            // Disables every meter in a comma-separated ID list such as "3,8,15". It returns "0|0"
            // once the statement has been sent, whatever the number of rows affected, and "-12|",
            // the same shape as delAll, for a bad list or an exception.
            try
            {
                if (!IsNumberList(ID))
                {
                    return "-12|";
                }
                string TmpStrWhere = " update Wygl_Charge_HouseMeter set isUsing=0 where 1=1 "+
                    " and ID in ("+ID+")";
                DataSource.Execute(TmpStrWhere, null);
                return "0|0";
            }
            catch (Exception)
            {
                return "-12|";
            }
        }

        /// <summary>
        /// 批量启用对象
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string StartAll(string ID)
        {
            // Mirror of StopAll that sets isUsing to 1 for the listed meters, with the same return
            // strings.
            try
            {
                if (!IsNumberList(ID))
                {
                    return "-12|";
                }
                string TmpStrWhere = " update Wygl_Charge_HouseMeter set isUsing=1 where 1=1 " +
                    " and ID in (" + ID + ")";
                DataSource.Execute(TmpStrWhere, null);
                return "0|0";
            }
            catch (Exception)
            {
                return "-12|";
            }
        }


        /// <summary>
        /// Returns "1" when a meter of the given type already has this OrderID, "0" when none does,
        /// and "-1" for a non-numeric OrderID or a query error. The type text is escaped and
        /// quoted, and OrderID goes in unquoted after the numeric check.
        /// </summary>
        public string TestIsExistsOrderID(string MeterTypeID,string OrderID)
        {
            if (!IsNumberList(OrderID))
            {
                return "-1";
            }
            string TmpStrWhere = "select top 1 1 from Wygl_Charge_HouseMeter WITH(NOLOCK) where MeterTypeID='" + PublicFuction.CStrToSqlStr(MeterTypeID) + "' and OrderID=" + OrderID;
            DataTable TmpResult = new DataTable();
            try
            {
                DataSource.Query(TmpStrWhere, null, TmpResult);
                if (TmpResult.Rows.Count > 0)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch
            {
                return "-1";
            }
        }

        /// <summary>
        /// 检查仪表表连带情况
        /// </summary>
        /// <param name="PrimaryMeterID">仪表表连带主表，值为0或者>0</param>
        /// <param name="ID">仪表ID值,大于0</param>
        /// <returns>值为0：仪表关联成功；1：当前为子表，不能设置为主表；2：当前为主表，不能设置为子表；3：sql发生异常</returns>
        public int TestPrimaryMeterID(long PrimaryMeterID, long ID)
        {
            // The first query checks whether the proposed primary meter itself has a primary. The
            // second checks whether any meter already uses ID as its primary, and ID 0 makes it
            // match nothing. Both run before either result is tested, and the first takes
            // precedence. Example: PrimaryMeterID 10, where meter 10 has primary 4, returns 1 even
            // if meter ID also has sub meters.
            string strSql1 =" select top 1 ID from Wygl_Charge_HouseMeter WITH(NOLOCK) where ID= "+PrimaryMeterID+" and isnull(PrimaryMeterID,0)>0 ";
            string strSql2 =" select top 1 ID from Wygl_Charge_HouseMeter WITH(NOLOCK) where PrimaryMeterID= "+ID+" and "+ID+"<>0";

            DataTable dt1 = new DataTable();
            DataTable dt2 = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                DataSource.Query(strSql1, null, dt1);
                DataSource.Query(strSql2, null, dt2);
                if (PublicFuction.CNullToInt(dt1.Rows.Count) > 0)//存在
                {
                    return 1;
                }
                else if (PublicFuction.CNullToInt(dt2.Rows.Count) > 0)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 3;
            }
        }

        /// <summary>
        /// 编辑多个仪表：主要后台编辑方案
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeID"></param>
        /// <returns></returns>
        public int editMeterMore(string strWhere,long HouseID,long ChargeID)
        {
            // Passes the raw filter text, charge ID and house ID to
            // Charge_Calc_UpdateMeterHouseChargeID, which does the bulk change. It returns 100
            // unless the call throws, in which case it returns -100.
            try
            {
                ParameterList tmp = new ParameterList();
                tmp.addParameter("@StrWhere", SqlDbType.VarChar, 0,PublicFuction.CNullToStr(strWhere));
                tmp.addParameter("@ChargeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ChargeID));
                tmp.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HouseID));
                DataSource.RunProc("Charge_Calc_UpdateMeterHouseChargeID", tmp);
                return 100;
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// 检查是否为逗号分隔的数字列表
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private static bool IsNumberList(string Value)
        {
            // Null or blank input is rejected. Otherwise every comma-separated piece, after
            // trimming, must parse as a long. "3, 17" and "-5" pass, while "3,,4" (empty piece)
            // and "3.5" fail. A single number is also a valid list.
            if (Value == null || Value.Trim().Equals(""))
            {
                return false;
            }
            foreach (string tmpItem in Value.Split(','))
            {
                long tmpNumber;
                if (!long.TryParse(tmpItem.Trim(), out tmpNumber))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
