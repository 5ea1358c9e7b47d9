/*
 * Builds T-SQL text for dummy meters, their meter types and their customer and house assignments,
 * runs it through the inherited DataSource, and returns DataTables, strings or integer codes. Most
 * queries follow one pattern: declare T-SQL variables, optionally prepend a recursive CTE named
 * cte that collects a house and every descendant, join house, rent, sales and room tables, append
 * the caller's raw condition text, then close the statement. Add and update fill the inherited
 * Parameters list and call submit. After a successful submit they call AddReportType to sync
 * report-type rows, and Add also depends on testMeterID and getMaxID. The customer-assignment
 * methods put their delete, insert and update statements into one command that ends with a count
 * query, and that count is their return value.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Security;

using System.Text;
using System.Xml;


using System.Linq;

namespace WyglClass.Charge
{
    /// <summary>
    /// Inherits BusinessBase, whose Parameters, submit and DataSource members carry all database
    /// work. The class has no fields of its own, so each call builds its SQL from its arguments,
    /// the session user and system parameter rows.
    /// </summary>
    public class DummyMeter : BusinessBase
    {
        /// <summary>
        /// Hands the dummy-meter table name to BusinessBase. Add and update write through the base
        /// class's Parameters and submit rather than through SQL text built here.
        /// </summary>
        public DummyMeter()
            : base("Wygl_Charge_DummyMeter")
        {
        }

        #region 收费查询假表以及客户

        /// <summary>
        /// 获取房屋档案下所有表以及对应客户
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="DummyMeterID">假表ID</param>
        /// <param name="Condition">条件</param>
        /// <param name="ChoiceType">选择类型(2：仅选择假表的表信息)</param>
        /// <param name="DefaultCustomerType">默认客户类型(0：租客 1：业主)</param>
        /// <returns></returns>
        public DataTable queryHouseCusterMeter(long HouseID, long DummyMeterID, string Condition, string ChoiceType,string DefaultCustomerType)
        {
            // @MeterTypeID is read from the dummy meter whose ID is DummyMeterID; if no such row
            // exists the variable stays NULL and the meter join in the ChoiceType "2" branch
            // matches nothing. DefaultCustomerType is converted with CStrToInt: 0 takes the active
            // rent customer and any other value takes the sale customer. The GetHouseInfo text
            // must come immediately before the Select so that its WITH clause belongs to that
            // statement.
            string strCmd = "Declare @HouseID bigint" +
                "\t,@MeterTypeID varchar(20) \n" +
                "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
                "Set @HouseID=" + HouseID + " \n" +
                "Declare @DefaultCustomerType tinyint \r\n" +
                "Set @DefaultCustomerType = " + PublicFuction.CStrToInt(DefaultCustomerType) + " \r\n" +
                "" + GetHouseInfo(HouseID) +
                "Select C.CustomerName,A.* From ( \n" +
                "Select IsNull(M.ID,0) As MeterID,IsNull(M.MeterID,'') As MeterName, \n" +
                " Case \n" +
                "When @DefaultCustomerType = 0 Then R.RentCustomerID \n" +
                "Else S.CustomerID \n" +
                "End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
                "I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                "From CRM_HouseInfo a  with (nolock)  \n" +
                "Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
                "Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
                "inner Join CRM_RoomInfo I with (nolock)  On A.ID=I.HouseID " + "\n";
            // The cte join is added under the same HouseID > 0 test that makes GetHouseInfo emit
            // the CTE. The two conditions must stay identical, or the query refers to a cte that
            // was never defined.
            if (HouseID > 0)
            {
                strCmd += "inner join cte tt on a.ID=tt.ID " + "\n";
            }
            // With ChoiceType "2", only houses that have an in-use meter of the dummy meter's type
            // are kept. A house with two such meters appears twice, once for each meter.
            if (ChoiceType != null && ChoiceType.Equals("2"))
            {
                strCmd += "inner Join Wygl_Charge_HouseMeter M   with (nolock) \n" +
                    "  On A.ID=M.HouseID And M.IsUsing=1 And MeterTypeID=@MeterTypeID " + "\n";
            }
            else
            {
                // The join condition 1<>1 never matches, so every M column is NULL and the IsNull
                // wrappers above give MeterID 0 and MeterName ''. This keeps the same column set
                // in both branches.
                strCmd += " Left Join Wygl_Charge_HouseMeter M  \n" +
                    "  On 1<>1 ";
            }
            // The ResKind list is applied only when a house subtree is chosen. With HouseID 0 or
            // less, every house that has a room-info row is returned, subject to Condition.
            if (HouseID > 0)
            {
                strCmd += "Where A.ResKind In (5,6,7,8,9) " + "\n";
            }
            else
            {
                strCmd += "Where 1=1 ";
            }
            if (Condition != null && !Condition.Equals(""))
            {
                strCmd += Condition;
            }
            // Closes the derived table A and attaches customer names by CustomerID. CustomerName
            // is placed ahead of every column of A in the result.
            strCmd += ") A \n" +
                "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n" +
                " ";
            // The ReturnCode from Query is not inspected, so the table is returned in whatever
            // state Query leaves it.
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }

        /// <summary>
        /// Unlike the overload that takes DefaultCustomerType, this one picks the customer by
        /// presence: the active rent record's customer comes first, then the active sale's
        /// customer, and NULL when neither exists. The meter join is always inner and filters on
        /// the dummy meter's type, so houses without a matching in-use meter are left out. The
        /// ResKind filter applies whether or not HouseID is positive.
        /// </summary>
        public DataTable queryHouseCusterMeter(long HouseID, long DummyMeterID, string Condition)
        {
            string strCmd = "Declare @HouseID bigint" +
                "\t,@MeterTypeID varchar(20) \n" +
                "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
                "Set @HouseID=" + HouseID + " \n" +
                "" + GetHouseInfo(HouseID) +
                "Select C.CustomerName,A.* From ( \n" +
            "Select M.ID As MeterID,M.MeterID As MeterName, \n" +
            " Case \n" +
            "When R.ID Is Not Null Then R.RentCustomerID \n" +
            "When S.ID Is Not Null Then S.CustomerID \n" +
            "End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
            "I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
            "From CRM_HouseInfo a   with (nolock) \n" +
            (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
            "Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
            "Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
            "Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
            "Join Wygl_Charge_HouseMeter M   with (nolock) \n" +
            "  On A.ID=M.HouseID And M.IsUsing=1 And MeterTypeID=@MeterTypeID \n" +
            "Where A.ResKind In (5,6,7,8,9) " + "\n" + " \n";
            if (Condition != null && !Condition.Equals(""))
            {
                strCmd += Condition;
            }
            // The outer Select adds the customer name, and rows without a matching customer keep a
            // NULL name.
            strCmd += ") A \n" +
                "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n" +
                " ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
 
        /// <summary>
        /// 获取房屋下所有客户仅客户以及客户类型段
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="Condition">条件</param>
        /// <returns></returns>
        public DataTable queryHouseCustomer(long HouseID, string Condition,string DefaultCustomerType)
        {
            // Returns houses with their chosen customer and area fields, but no meter columns.
            // DefaultCustomerType 0 selects the rent customer and any other value selects the sale
            // customer. A house with more than one matching active rent or sale row appears once
            // for each match.
            string strCmd = "Declare @HouseID bigint \n" +
            "Set @HouseID=" + HouseID + " \n" +
            "Declare @DefaultCustomerType tinyint \r\n" +
            "Set @DefaultCustomerType = "+PublicFuction.CStrToInt(DefaultCustomerType)+" \r\n" +
            "" + GetHouseInfo(HouseID) +
            "Select C.CustomerName,A.* From ( \n" +
            "Select  \n" +
            " Case \n" +
            "When @DefaultCustomerType = 0 Then R.RentCustomerID \n" +
            "Else S.CustomerID \n" +
            "End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
            "I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
            "From CRM_HouseInfo a   with (nolock) \n" +
            (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
            "Left JOin Wygl_Tenement_RentMaster r with (nolock)  On a.ID=r.HouseID And r.IsCeased='1' \n" +
            "Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
            "Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
            "Where A.ResKind In (5,6,7,8,9) " + "\n" + " \n";
            // Condition is appended as raw SQL inside the derived table. Callers must prefix it
            // with " And ".
            if (Condition != null && !Condition.Equals(""))
            {
                strCmd += Condition;
            }
            // Customer names are attached outside the derived table, so Condition cannot refer to
            // alias c.
            strCmd += ") A \n" +
                "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n" +
                " ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// 获取房屋下所有客户仅客户以及客户类型段
        /// </summary>
        /// <param name="HouseID">房屋ID</param>
        /// <param name="Condition">条件</param>
        /// <returns>返回房屋建筑面积</returns>
        public DataTable queryHouseCustomer(long HouseID, long DummyMeterID, string Condition, string DefaultCustomerType)
        {
            // Same shape as the three-argument queryHouseCustomer, with ApportionArea from room
            // info added to the columns. DummyMeterID is used only to set @MeterTypeID from the
            // dummy meter row.
            string strCmd = "Declare @HouseID bigint" +
                "\t,@MeterTypeID varchar(20) \n" +
                "Select @MeterTypeID=Convert(varchar(20),MeterTypeID) From Wygl_Charge_DummyMeter Where ID=" + DummyMeterID.ToString() + " \n" +
                "Set @HouseID=" + HouseID + " \n" +
                "Declare @DefaultCustomerType tinyint \r\n" +
                "Set @DefaultCustomerType = " + PublicFuction.CStrToInt(DefaultCustomerType) + " \r\n" +
                "" + GetHouseInfo(HouseID) +
                "Select C.CustomerName,A.* From ( \n" +
            "Select \n" +
            " Case \n" +
            "When @DefaultCustomerType = 0 Then R.RentCustomerID \n" +
            "Else S.CustomerID \n" +
            "End As CustomerID,A.HouseName,A.ID As HouseID ,\n" +
            "I.BelongFloor ,I.ChargeArea,I.FloorSpace,I.ApportionArea \n" +
            "From CRM_HouseInfo a   with (nolock) \n" +
            (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
            "Left JOin Wygl_Tenement_RentMaster r  with (nolock) On a.ID=r.HouseID And r.IsCeased='1' \n" +
            "Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
            "Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
            "Where A.ResKind In (5,6,7,8,9) " + "\n" + " \n";
            // Appended as raw text inside the derived table, after the ResKind filter.
            if (Condition != null && !Condition.Equals(""))
            {
                strCmd += Condition;
            }
            // Customer names come from a left join, so a NULL CustomerID gives a NULL
            // CustomerName.
            strCmd += ") A \n" +
                "Left Join Wygl_Tenement_CustomerInfo c  with (nolock) on A.CustomerID=c.ID \n" +
                " ";
            // The query result is returned without checking the ReturnCode.
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
        #endregion
        
        /// <summary>
        /// 获取所有房屋下的假表
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable queryHouseCusterMeter(long HouseID, string Condition, string DefaultCustomerType)
        {

            // Lists every in-use meter of any type for houses in the chosen subtree, or for all
            // houses when HouseID is 0 or less. Each meter's type name comes from
            // System_ParamValue rows of a fixed parameter type, matched on ParamValue. Because the
            // second argument is a string, a call that passes a string there resolves to this
            // overload rather than to the (long, long, string) one.
            string strCmd
                = "Declare @HouseID bigint\t " + "\n" +
                "Set @HouseID=" + HouseID + " " + "\n" +
                "Declare @DefaultCustomerType tinyint \r\n" +
                "Set @DefaultCustomerType = " + PublicFuction.CStrToInt(DefaultCustomerType) + " \r\n" +
                "" + GetHouseInfo(HouseID) +
                "Select C.CustomerName,A.* From ( " + "\n" +

                "Select M.ID As MeterID,M.MeterID As MeterName, \n" +
                " Case \n" +
                "When @DefaultCustomerType = 0 Then R.RentCustomerID \n" +
                "Else S.CustomerID \n" +
                "End As CustomerID,A.HouseName,BB.ParamValueName As MeterTypeName ,A.ID As HouseID ,\n" +
                "I.BelongFloor ,I.ChargeArea,I.FloorSpace \n" +
                "From CRM_HouseInfo a   with (nolock) \n" +
                (HouseID > 0 ? "inner join cte tt on a.ID=tt.ID \n" : "") +
                "Left JOin Wygl_Tenement_RentMaster r  with (nolock) On a.ID=r.HouseID And r.IsCeased='1' \n" +
                "Left join Wygl_Tenement_Sales S  with (nolock) on a.ID=S.HouseID and S.TenementStatus = '1' \n" +
                "Join CRM_RoomInfo I  with (nolock) On A.ID=I.HouseID \n" +
                "Join Wygl_Charge_HouseMeter M  with (nolock)  \n" +
                "  On A.ID=M.HouseID And M.IsUsing=1 \n" +
                 " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And M.MeterTypeID=BB.ParamValue \n" +
                "Where A.ResKind In (5,6,7,8,9) " + "\n" + " \n";
            // Condition follows the ResKind filter and must begin with a connector. It may use
            // alias M or BB to filter by meter.
            if (Condition != null && !Condition.Equals(""))
            {
                strCmd += Condition;
            }
            // Wraps up derived table A and joins customer names, as in the other house queries.
            strCmd += ") A \n" +
                "Left Join Wygl_Tenement_CustomerInfo c on A.CustomerID=c.ID \n" +
                " ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// 获取当前是否允许查询记录
        /// </summary>
        /// <returns></returns>
        private Boolean IsCalcStop()
        {
            // Returns true only when the query succeeds (Code > 0), returns at least one row, and
            // the first value's text is exactly "1". A missing row or a failed query gives false.
            // Callers read false as "add the room-status filter".
            Boolean b1 = false;
            DataTable dt = new DataTable();
            ReturnCode rcd = DataSource.Query("SELECT ParamValue FROM System_ParamValue  with (nolock)  WHERE ParamTypeID='10000000' AND ParamValueID=80 ", null, dt);
            if (rcd.Code > 0 && dt != null && dt.Rows.Count > 0)
            {
                b1 = dt.Rows[0][0].ToString().Equals("1") == true ? true : false;
            }
            return b1;
        }
        /// <summary>
        /// 假表查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="UnitID"></param>
        /// <returns></returns>
        public DataTable DummyMeterQuery(string strWhere, int HouseID)
        {
            // Builds the optional CTE text separately so that it can be placed after the variable
            // declarations but before the Select that uses it.
            StringBuilder sbr = new StringBuilder();

            string strCmd = string.Empty;
            // Read once per call, this decides whether rooms with '1' at position 6 of RoomStatus
            // are excluded.
            Boolean b1 = IsCalcStop();

            // The current user's ID both scopes the houses and is written into @UserID.
            long uid = SystemUsers.UserID;

            // With a positive HouseID, the CTE starts at @HouseID and walks ParentID links to
            // every descendant house.
            if (HouseID > 0)
            {
                sbr.AppendLine(";with cte as (");
                sbr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID=@HouseID");
                sbr.AppendLine("     union all");
                sbr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                sbr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                sbr.AppendLine(")");
                sbr.AppendLine("");
            }
            else
            {
                // Zero and negative values are both normalised to 0, so @HouseID is set to '0'
                // below.
                HouseID = 0;
                // Users other than user 1 are limited to houses listed for them in
                // crm_operatorhouse, plus each of those houses' descendants. User 1 with no
                // HouseID gets no CTE and sees all meters.
                if (uid != 1)
                {
                    sbr.AppendLine(";with cte as (");
                    sbr.AppendLine("     select ID from CRM_HouseInfo with(nolock) where ID in(select houseID from crm_operatorhouse WITH(NOLOCK) where OperatorCode=@UserID)");
                    sbr.AppendLine("     union all");
                    sbr.AppendLine("     select a.ID from CRM_HouseInfo a with(nolock)");
                    sbr.AppendLine("     inner join cte b on a.ParentID=b.ID");
                    sbr.AppendLine(")");
                    sbr.AppendLine("");
                }
            }

            // The declarations must come before the CTE text because the CTE body reads @HouseID
            // and @UserID. @HouseID is varchar, so with HouseID 57 the command sets @HouseID='57'
            // and the CTE compares it to the numeric ID. MeterKind 1 is labelled as an apportioned
            // meter and any other value as a metering meter. IsSetName reports whether any
            // customer-assignment row exists. IsUsing 1 maps to enabled, and any other value,
            // including NULL, maps to disabled.
            strCmd += " Declare @HouseID varchar(200) " + "\n" +
                " Set @HouseID='" + HouseID + "' " + "\n" +
                " Declare @UserID BigInt " + "\n" +
                " Set @UserID=" + uid + " " + "\n" +
                "" + sbr.ToString() +
                " select A.*,Y.*,A.ID As AID,Case \n" +
                " When A.MeterKind IN (1) Then '分摊计费表' \n" +
                " Else '计量表' End As MeterKindName, Case \n" +
                " When IsNull(C.Count,0)>0 Then '已设置' \n" +
                " Else '未设置' End As IsSetName, \n" +
                " Case When A.IsUsing=1 Then '启用' \n" +
                " When A.IsUsing=0 Then '停用' \n" +
                " Else '停用' End As IsUsingName , B.ChargeName,B.Price,BB.ParamValueName As MeterTypeName  from Wygl_Charge_DummyMeter a  with (nolock) \r\n" +
                       " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                " Left Join Wygl_Charge_ChargeStandard B with (nolock)  On A.ChargeID=B.ID \n" +
                " Left Join ( \n " +
                "\t\tSelect DummyMeterID,IsNull(Count(*),0) As Count From Wygl_Charge_DummyMeterCustomer with (nolock)  Group By DummyMeterID \n" +
                "\t) C On A.ID=C.DummyMeterID " + "\n" +
                " Left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID \n";

            // The room join supplies RoomStatus for the optional status filter. A meter whose
            // house has several room rows appears once for each room row.
            strCmd += " left join CRM_RoomInfo r with(nolock) on r.HouseID=a.HouseID \n";
            // Mirrors the two branches that emit the CTE: it exists when HouseID > 0 or when the
            // user is not 1, and only then may cte be joined.
            if (HouseID > 0 || uid != 1)
            {
                strCmd += "inner join cte cc on cc.ID=a.HouseID \r\n";
            }
            
            strCmd += " Where 1=1 ";
            // When the system flag is not "1", rows whose house room has '1' as the sixth
            // RoomStatus character are dropped. A missing room row or a NULL status is treated as
            // '0000000000', so the row is kept.
            if (!b1)
            {
                strCmd += " and substring(isnull(r.RoomStatus,'0000000000'),6,1) != '1'  ";
            }

            // strWhere is appended after the fixed filters and must start with " And ". It may use
            // the aliases a, y, B, BB, C and r.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strCmd += strWhere;
            }
            // Results are ordered by the meter's orderid column.
            strCmd += " Order By a.orderid  ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// Builds two commands that share the same FROM, joins and filters: strCmd2 counts the
        /// matching meters and strCmd returns one page. This overload reads the user from
        /// Session["UserID"] rather than SystemUsers, and it scopes houses through pipe-separated
        /// AncestorID paths instead of a CTE.
        /// </summary>
        public DataTable DummyMeterQuery(string strWhere, int HouseID, int PageIndex, int PageSize, ref int TotalCount)
        {
            string strCmd = string.Empty;
            string strCmd2 = string.Empty;
            Boolean b1 = IsCalcStop();
            // Negative HouseID becomes 0, which leaves out the subtree filter below.
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            TotalCount = 0;
            // ROW_NUMBER over orderid numbers the rows from 1, and the outer select named gb then
            // cuts one page from them.
            strCmd += " Declare @HouseID varchar(200) " + "\n" +
                " Set @HouseID='" + HouseID + "' " + "\n" +
                " Declare @UserID BigInt " + "\n" +
                " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n" +
                " select * from" +
                "(select A.DummyMeterID,A.HouseNumber,A.DummyMeterName,ROW_NUMBER() over(order by a.orderid) as RowID,Y.HouseName,A.ID As AID,Case \n"+
                " When A.MeterKind IN (1) Then '分摊计费表' \n" +
                " Else '计量表' End As MeterKindName, Case \n" +
                " When IsNull(C.Count,0)>0 Then '已设置' \n" +
                " Else '未设置' End As IsSetName, \n" +
                " Case When A.IsUsing=1 Then '启用' \n" +
                " When A.IsUsing=0 Then '停用' \n" +
                " Else '停用' End As IsUsingName , B.ChargeName,B.Price,BB.ParamValueName As MeterTypeName  from Wygl_Charge_DummyMeter a  with (nolock) \r\n" +
                           " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                " Left Join Wygl_Charge_ChargeStandard B with (nolock)  On A.ChargeID=B.ID \n" +
                " Left Join ( \n " +
                "\t\tSelect DummyMeterID,IsNull(Count(*),0) As Count From Wygl_Charge_DummyMeterCustomer with (nolock)  Group By DummyMeterID \n" +
                "\t) C On A.ID=C.DummyMeterID " + "\n" +
                " Left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID \r\n";
            strCmd2 += " Declare @HouseID varchar(200) " + "\n" +
                " Set @HouseID='" + HouseID + "' " + "\n" +
                " Declare @UserID BigInt " + "\n" +
                " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n" +
                " select Count(a.ID) \n" +
                " from Wygl_Charge_DummyMeter a  with (nolock) \r\n" +
                        " Left Join System_ParamValue BB  with (nolock) On BB.ParamTypeID=30350001 And A.MeterTypeID=BB.ParamValue \n" +
                " Left Join Wygl_Charge_ChargeStandard B with (nolock)  On A.ChargeID=B.ID \n" +
                " Left Join ( \n " +
                "\t\tSelect DummyMeterID,IsNull(Count(*),0) As Count From Wygl_Charge_DummyMeterCustomer with (nolock)  Group By DummyMeterID \n" +
                "\t) C On A.ID=C.DummyMeterID " + "\n" +
                " Left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID \r\n";
            // For users other than 1, a house is kept when an operator row for @UserID relates to
            // it through the path text. With y.AncestorID '|1|5|' and y.id 9, the path becomes
            // '|1|5|9|', which matches '%|5|%' when x.HouseID is 5. The WHERE on x.operatorcode
            // discards rows where the left join found nothing.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strCmd += " Left join crm_operatorhouse x with (nolock)  on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  " + "\n" +
                "  or y.AncestorID + convert(varchar(20),y.id) + '|' " +
                " like +'%|'+convert(varchar(20),x.HouseID)+'|%' " + "\n" +
                " where  x.operatorcode = @UserID " + "\n";
                strCmd2 += " Left join crm_operatorhouse x with (nolock)  on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  " + "\n" +
                "  or y.AncestorID + convert(varchar(20),y.id) + '|' " +
                " like +'%|'+convert(varchar(20),x.HouseID)+'|%' " + "\n" +
                " where  x.operatorcode = @UserID " + "\n";
            }
            else
            {
                // User 1 gets the neutral " Where 1=1 " so that the And clauses appended later
                // still form valid SQL.
                strCmd += " Where 1=1 ";
                strCmd2 += " Where 1=1 ";
            }
            if (HouseID > 0)
            {
                // Keeps houses whose own path contains '|HouseID|'; for example, @HouseID '5'
                // keeps the house with ID 5 and every house below it.
                strCmd += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) " + "\n";
                strCmd2 += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) " + "\n";
                // When the system flag is not "1", this checks only the room of @HouseID itself.
                // If that room has '1' at position 6, both the count and the page come back empty;
                // rooms of other houses in the subtree are not checked here.
                if (!b1)
                {
                    strCmd += " and not exists (select 1 from CRM_RoomInfo  with (nolock)  where HouseID=@HouseID and substring(RoomStatus,6,1) = '1')";
                    strCmd2 += " and not exists (select 1 from CRM_RoomInfo  with (nolock)  where HouseID=@HouseID and substring(RoomStatus,6,1) = '1')";
                }
            }
            // strWhere goes into both commands so that TotalCount and the page use the same
            // filter.
            if (strWhere != null && !strWhere.Equals(""))
            {
                strCmd += strWhere;
                strCmd2 += strWhere;
            }
            // PageIndex is zero-based. With PageIndex 2 and PageSize 20, the page holds RowID 41
            // through 60. The paren closes the derived table gb that the Select opened.
            strCmd += " )gb where gb.RowID>" + (PageIndex * PageSize) + " and gb.RowID<=" + ((PageIndex + 1) * PageSize);
            DataTable dtTemp = new DataTable();
            // The count runs first. TotalCount keeps the 0 set above when the query returns no
            // row.
            DataSource.Query(strCmd2, null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                TotalCount = PublicFuction.CNullToInt(dtTemp.Rows[0][0]);
            }
            // A fresh table is used so the page columns do not merge with the count column.
            dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }
        /// <summary>
        /// 假表查询计费用
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="UnitID"></param>
        /// <returns></returns>
        public DataTable DummyMeterQueryForCalc(string strWhere, int HouseID)
        {
            // Returns whole dummy-meter rows for in-use meters only, scoped by user and optional
            // house subtree like the paged query. DISTINCT removes the repeats that several
            // matching operator rows would cause.
            string strCmd = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            strCmd += " Declare @HouseID varchar(200) " + "\n" +
                " Set @HouseID='" + HouseID + "' " + "\n" +
                " Declare @UserID BigInt " + "\n" +
                " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n" +
                " select DISTINCT B.* \n" +
                " from Wygl_Charge_DummyMeter B  with (nolock) \r\n" +
                " Left join CRM_HouseInfo y  with (nolock) on B.HouseID = y.ID \r\n";
            // The WHERE opens a paren that is closed after strWhere, so caller text is placed
            // inside that group.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strCmd += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  " + "\n" +
                "  or y.AncestorID + convert(varchar(20),y.id) + '|' " +
                " like +'%|'+convert(varchar(20),x.HouseID)+'|%' " + "\n" +
                " where ( x.operatorcode = @UserID AND B.IsUsing=1 " + "\n";
            }
            else
            {
                strCmd += " Where ( 1=1 AND B.IsUsing=1 ";
            }
            // Path match on '|HouseID|', as in the paged query. It is added only for a positive
            // HouseID.
            if (HouseID > 0)
            {
                strCmd += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) " + "\n";
            }

            if (strWhere != null && !strWhere.Equals(""))
            {
                strCmd += strWhere;
            }
            // Closes the paren opened in the WHERE. Ordering by B.ID gives a stable order for the
            // calculation run.
            strCmd += " ) " + "\n";
            strCmd += " Order By B.ID ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }

        #region 查询假表的最大计费结束日期
        /// <summary>
        /// 查询假表的最大计费结束日期
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="UnitID"></param>
        /// <returns></returns>
        public string DummyMeterMaxEndDate(string strWhere, int HouseID)
        {
            // Finds the latest CalcEndDate among closed degree records (IsClosing=1) for the same
            // in-use, user-scoped meter set that DummyMeterQueryForCalc selects, and returns the
            // following day as yyyy-MM-dd. If no such date exists, today's date is returned.
            string strCmd = string.Empty;
            if (HouseID < 0)
            {
                HouseID = 0;
            }
            strCmd += " Declare @HouseID varchar(200) " + "\n" +
                " Set @HouseID='" + HouseID + "' " + "\n" +
                " Declare @UserID BigInt " + "\n" +
                " Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n" +
                " SELECT MAX([CalcEndDate]) FROM Wygl_Charge_DummyMeterDegrees WHERE IsClosing=1 AND [DummyMeterID] IN \r\n" +
                " (select DISTINCT B.ID \n" +
                " from Wygl_Charge_DummyMeter B  with (nolock) \r\n" +
                " Left join CRM_HouseInfo y  with (nolock) on B.HouseID = y.ID \r\n";
            // Same operator-path scoping as the calculation query. The WHERE opens a paren that is
            // closed after strWhere.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strCmd += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  " + "\n" +
                "  or y.AncestorID + convert(varchar(20),y.id) + '|' " +
                " like +'%|'+convert(varchar(20),x.HouseID)+'|%' " + "\n" +
                " where ( x.operatorcode = @UserID AND B.IsUsing=1 " + "\n";
            }
            else
            {
                strCmd += " Where ( 1=1 AND B.IsUsing=1 ";
            }
            if (HouseID > 0)
            {
                strCmd += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) " + "\n";
            }

            if (strWhere != null && !strWhere.Equals(""))
            {
                strCmd += strWhere;
            }
            // The first paren closes the WHERE group and the second closes the IN subquery.
            strCmd += " )) " + "\n";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            string MaxEndDate = "";
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                // MAX returns one row even when no record matches, and its NULL turns into an
                // empty string here, which leads to the today fallback below.
                MaxEndDate = dtTemp.Rows[0][0].ToString();
                if (!string.IsNullOrEmpty(MaxEndDate))
                {
                    // DateTime.Parse reads the text that ToString produced under the current
                    // culture. One day is added, so the next period starts the day after the last
                    // closed end date.
                    DateTime dt = DateTime.Parse(MaxEndDate);
                    dt = dt.AddDays(1);
                    MaxEndDate = dt.ToString("yyyy-MM-dd");
                }
            }
            if (string.IsNullOrEmpty(MaxEndDate))
            {
                // This fallback is used when there is no closed record at all.
                DateTime dt = DateTime.Now;
                MaxEndDate = dt.ToString("yyyy-MM-dd");
            }

            return MaxEndDate;
        }
        #endregion

        /// <summary>
        /// 报表类型
        /// </summary>
        /// <param name=""></param>
        /// <returns></returns>
        public DataTable GetReportType()
        {
            // Returns every System_ParamValue row of one fixed parameter type. These rows are the
            // report types that AddReportType later stores as ReportTypeID values.
            DataTable dt = new DataTable();
            string strCmd = " Select * From System_ParamValue  with (nolock) Where ParamTypeID=30351005 " + "\n ";
            DataSource.Query(strCmd, null, dt);
            return dt;
        }

        //收费记录查询
        public DataTable GetMeterHouseCustomer(long MeterID,long TypeID)
        {
            // Returns the customer assignments of one dummy meter, filtered by a single apportion
            // type. The query does not run at all when MeterID < 1 or TypeID <= 0, and an empty
            // table is returned.
            DataTable dtTemp = new DataTable();
            if (MeterID < 1)
            {
                return dtTemp;
            }
            try
            {
                // Meter type names are matched here on ParamValueID, while the other queries match
                // on ParamValue. Room, meter and customer details are left-joined, so an
                // assignment row is kept even when those rows are missing.
                string strCmd = "Declare @MeterID bigint " + "\n" +
                " set @MeterID=" + MeterID + " " + "\n" +
                " Select A.*,R.ChargeArea,R.BelongFloor,B.HouseName,C.CustomerName,M.MeterID As MeterName,BB.ParamValueName As MeterTypeName " + "\n" +
                " From Wygl_Charge_DummyMeterCustomer A with (nolock)  " + "\n" +
                " Left Join Crm_HouseInfo B  with (nolock) On A.HouseID=B.ID " + "\n" +
                " Left Join Crm_RoomInfo R  with (nolock) On A.HouseID=R.HouseID " + "\n" +
                " Left Join Wygl_Charge_HouseMeter M with (nolock)  On A.MeterID=M.ID " + "\n" +
                " Left Join System_ParamValue BB with (nolock)  On BB.ParamTypeID=30350001 And M.MeterTypeID=BB.ParamValueID " + " \n" +
                " Left Join Wygl_Tenement_CustomerInfo C with (nolock)  On A.CustomerID=C.ID" + " \n" +
                " Where A.DummyMeterID=@MeterID ";
                // TypeID goes into the IN list as one number; for example, TypeID 2 gives "In
                // (2)".
                if (TypeID > 0)
                {
                    strCmd += " And A.ApportionType In (" + TypeID + ") " + "\r\n";
                }
                else
                {
                    return dtTemp;
                }
                // Rows follow the houses' OrderStr. Any exception is swallowed, and the table is
                // returned in whatever state it has.
                strCmd += " ORDER BY b.[OrderStr]";
                DataSource.Query(strCmd, null, dtTemp);
                return dtTemp;
            }
            catch
            {
                return dtTemp;
            }
        }

        /// <summary>
        /// 获取分摊临时表
        /// </summary>
        /// <param name="TypeID"></param>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable GetTemp(int ChargeID, int HouseID)
        {
            // Collects, for one charge standard, each house that carries it together with that
            // house's current customer. The active rent customer is preferred; otherwise the
            // active sale customer is used. The rows are written into #Temp1, and any row without
            // a customer is then deleted. The remaining rows are returned with customer and house
            // names, ordered by house OrderID, and #Temp1 is dropped at the end of the same batch.
            string strCmd ="" +
                " \n Declare @ChargeID bigint" +
                " \n Set @ChargeID=" + ChargeID.ToString() + "" +
                " \n Declare @HouseID varchar(50)" +
                " \n Set @HouseID='" + HouseID.ToString() + "'" +
                " \n Declare @UserID BigInt" +
                " \n Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " " + "\n" +
                " Select A.ChargeID,A.HouseID,Case " + "\n" +
                " When rm.RentCustomerID Is Not Null Then rm.RentCustomerID " + "\n" +
                " When s.CustomerID Is Not Null Then s.CustomerID " + "\n" +
                " Else Null End As CustomerID  " + "\n" +
                " Into #Temp1 " + "\n" +
                " From Wygl_Charge_HouseChargeStandard A  with (nolock) " + "\n" +
                " Left Join Crm_HouseInfo y  with (nolock) On A.HouseID=y.ID " + "\n" +
                " Left Join Crm_RoomInfo r  with (nolock) On y.ID=r.HouseID And substring(r.roomstatus,6,1) = 0 " + "\n" +
                " Left Join Wygl_Tenement_Sales s  with (nolock) On y.ID=s.HouseID And s.TenementStatus='1' " + "\n" +
                " Left Join Wygl_Tenement_RentMaster rm with (nolock)  On y.ID=rm.HouseID And rm.IsCeased='1' " + "\n";
            // User scoping uses the same operator-path match as the meter queries, and user 1 sees
            // every house.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                strCmd += " Left join crm_operatorhouse x  with (nolock) on x.AncestorID like '%|'+convert(varchar(20),y.id)+'|%'  " + "\n" +
                "  or y.AncestorID + convert(varchar(20),y.id) + '|' " +
                " like +'%|'+convert(varchar(20),x.HouseID)+'|%' " + "\n" +
                " where  x.operatorcode = @UserID " + "\n";
            }
            else
            {
                strCmd += " Where 1=1 " + "\n";
            }
            // When HouseID is positive, only that house and its descendants are kept, matched on
            // '|HouseID|' in the path.
            if (HouseID > 0)
            {
                strCmd += " And (y.ancestorid + convert(varchar(20),y.id ) + '|'  like  '%|'+@HouseID+'|%' ) " + "\n";
            }
            // These filters complete the SELECT INTO before the delete. #Temp1 therefore holds
            // only houses with the qualifying room for @ChargeID.
            strCmd +=  " And r.ID Is Not Null And a.ChargeID=@ChargeID " + "\n" +
                " Delete #Temp1 Where CustomerID is Null " + "\n" +
                " Select A.*,C.CustomerName,y.HouseName From #Temp1 A " + "\n" +
                " Left Join Wygl_Tenement_CustomerInfo C  with (nolock) On A.CustomerID=C.ID " + "\n" +
                " Left Join Crm_HouseInfo y  with (nolock) On A.HouseID=y.ID " + "\n" +
                " Order By y.OrderID " + "\n" +
                " Drop Table #Temp1 " + "\n" + " ";

            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            return dtTemp;
        }

        #region 事务处理
        /// <summary>
        /// bool假表ID查重
        /// </summary>
        /// <param name="MeterID"></param>
        /// <param name="OldID"></param>
        /// <returns></returns>
        public bool testMeterID(string MeterID, string OldID)
        {
            // Returns true when another dummy meter already uses the code MeterID, leaving out the
            // rows whose IDs appear in OldID. The method also returns true when anything fails, so
            // false means only that no matching row was counted. The code is trimmed and escaped
            // with CStrToSqlStr, and OldID is reduced to digits and commas by SafeIdList.
            try
            {
                string strCmd = " Select Count(*) From Wygl_Charge_DummyMeter  with (nolock) ";

                if (MeterID != null && !MeterID.Equals(""))
                {
                    strCmd += " Where DummyMeterID In ('" + PublicFuction.CStrToSqlStr(MeterID.Trim()) + "') ";
                }
                if (OldID != null && !OldID.Equals(""))
                {
                    strCmd += " And ID Not In (" + SafeIdList(OldID.Trim()) + ") ";
                }
                DataTable dtTemp = new DataTable();
                DataSource.Query(strCmd, null, dtTemp);
                // A failed query leaves the table without rows, so this indexing throws and the
                // catch returns true.
                if (PublicFuction.CNullToInt(dtTemp.Rows[0][0]) > 0)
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
        /// Getmax取假表ID
        /// </summary>
        /// <param name=""></param>
        /// <returs></returs>
        public string getMaxID()
        {
            // Returns the highest dummy-meter ID as text, or "0" when the table is empty. Add
            // takes this value as the ID of the row it has just inserted.
            string strCmd = " SELECT IsNull(Max(ID),0) FROM Wygl_Charge_DummyMeter  with (nolock) ";
            DataTable dtTemp = new DataTable();
            DataSource.Query(strCmd, null, dtTemp);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                return dtTemp.Rows[0][0].ToString();
            }
            else
                return "0";
        }
        #endregion

        #region 假表计费  WYGL_CHARGE_CALC_DUMMYMETER
        /// <summary>
        /// Runs the Charge_Calc_DummyMeter stored procedure for one dummy meter. The three dates
        /// are sent as varchar(10), which fits yyyy-MM-dd text. ChargeSource and IsCalc are fixed
        /// at 1, and the user comes from the session. An exception turns into Code -999, with the
        /// message passed through GetReplacedMessage.
        /// </summary>
        public ReturnCode Charge_Calc_DummyMeter(string DummyMeterID, string ShouldChargeDate, string CalcStartDate, string CalcEndDate)
        {
            ReturnCode retval = new ReturnCode();
            try
            {
                ParameterList plist = new ParameterList();
                plist.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, DummyMeterID);
                plist.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                plist.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                plist.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                plist.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
                plist.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 1);
                plist.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                retval = DataSource.RunProc("Charge_Calc_DummyMeter", plist);
                // The parameter list is cleared after the call; an exception thrown by RunProc
                // skips this step.
                plist.clareParameters();

            }
            catch (Exception e)
            {
                retval.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                retval.Code = -999;
            }

            return retval;
        }
        #endregion

        #region 插入和更新
        /// <summary>
        /// 插入
        /// </summary>
        public int Add(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType)
        {
            // Fills HouseNumber with "" and Dynameter with "1", then defers to the longer
            // overload.
            return Add(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions, Remark, ReportType, "", "1");
        }

        /// <summary>
        /// 插入
        /// </summary>
        public int Add(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID, string Expressions, string SumExpressions, string Remark, string ReportType, string HouseNumber, string Dynameter)
        {
            // Fills DegreesExpressions and ChargeSum with "", IsUsing with "1" and FileID with
            // "0". A FileID of "0" means no @FileID parameter is added.
            return Add(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions, "", Remark, ReportType, HouseNumber, Dynameter,"","1","0");
        }

        /// <summary>
        /// 插入
        /// </summary>
        public int Add(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID
            , string Expressions, string SumExpressions, string DegreesExpressions, string Remark, string ReportType, string HouseNumber, string Dynameter, string ChargeSum, string IsUsing,string FileID)
        {
            // Inserts one dummy meter through submit and returns its new ID. It returns -21 when
            // the code is empty or already used, or when anything in the try block throws;
            // otherwise it returns the submit result when that result is not positive.
            if (PublicFuction.CNullToInt64(FileID) > 0)
            {
                Parameters.addParameter("@FileID", FileID);
            }
            // An empty or null HouseID is stored as "0".
            if (HouseID != null && !HouseID.Equals(""))
            {
                Parameters.addParameter("@HouseID", HouseID);
            }
            else
            {
                Parameters.addParameter("@HouseID", "0");
            }
            // testMeterID runs with no OldID, so a code already used by any other row rejects the
            // insert with -21 before submit is called.
            if (DummyMeterID != null && !DummyMeterID.Equals("") && !testMeterID(DummyMeterID, null))
            {
                Parameters.addParameter("@DummyMeterID", DummyMeterID);
            }
            else
            {
                return -21;
            }
            Parameters.addParameter("@DummyMeterName", DummyMeterName);
            Parameters.addParameter("@MeterTypeID", MeterTypeID); ;
            Parameters.addParameter("@MeterKind", MeterKind);
            // MeterKind must not be null, because this call sits outside the try block. ChargeID
            // is stored only for MeterKind "1" with a positive charge ID, and is NULL in every
            // other case.
            if (MeterKind.Equals("1") && ChargeID != null && PublicFuction.CStrToInt(ChargeID) > 0)
            {
                Parameters.addParameter("@ChargeID", ChargeID);
            }
            else
            {
                Parameters.addParameter("@ChargeID", (string)null);
            }

            // OrderID is stored only when CStrToInt gives a value of 0 or more; otherwise it is
            // stored as NULL.
            if (PublicFuction.CStrToInt(OrderID) >= 0)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            else
            {
                Parameters.addParameter("@OrderID", (string)null);
            }

            // Dynameter is passed on here without the range check that update applies.
            Parameters.addParameter("@Dynameter", Dynameter);

            // Empty expression strings are stored as NULL rather than as empty text.
            if (Expressions != null && !Expressions.Equals(""))
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", (string)null);
            }
            if (SumExpressions != null && !SumExpressions.Equals(""))
            {
                Parameters.addParameter("@SumExpressions", SumExpressions);
            }
            else
            {
                Parameters.addParameter("@SumExpressions", (string)null);
            }
            if (DegreesExpressions != null && !DegreesExpressions.Equals(""))
            {
                Parameters.addParameter("@DegreesExpressions", DegreesExpressions);
            }
            else
            {
                Parameters.addParameter("@DegreesExpressions", (string)null);
            }

            // Remark is added only when it is not null, so a null Remark leaves the column out of
            // the insert.
            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@HouseNumber", HouseNumber);

            // ChargeSum must not be null. An empty value leaves the column out, whereas update
            // stores "0" in that case.
            if (ChargeSum.Length > 0)
            {
                Parameters.addParameter("@ChargeSum", ChargeSum);
            }
            Parameters.addParameter("@IsUsing", IsUsing);
            try
            {
                // The parameters gathered above become the insert; a positive mark means the
                // insert succeeded.
                int mark = submit(OperatorType.Add, LoggerType.None);

                if (mark > 0)
                {
                    // The new ID is taken as the current maximum ID, read after the insert.
                    int iid = PublicFuction.CStrToInt(getMaxID());
                    //假表计费类型
                    if (ReportType.Length > 0)
                    {
                        // Report types are synced only when ReportType is non-empty, and
                        // ReportType must not be null. An exception thrown here returns -21 even
                        // though the meter row has already been inserted.
                        AddReportType(iid.ToString(), ReportType);
                    }
                    return iid;
                }
                return mark;
            }
            catch
            {
                return -21;
            }
        }
        /// <summary>
        /// 添加假表报表类型
        /// </summary>
        /// <param name=""></param>
        /// <returns></returns>
        public void AddReportType(string DummyMeterID, string ReportType)
        {
            // Makes the stored report types of one meter match a comma-separated list of integers.
            // If the meter has {1,3} and ReportType is "1,2", then 3 is deleted, 2 is inserted and
            // 1 is left alone. long.Parse and int.Parse throw on non-numeric parts, including the
            // empty part in "1,,2", and nothing is executed in that case.
            string[] strType = ReportType.Split(',');
            DummyMeterID = long.Parse(DummyMeterID).ToString();
            // The temp table holds the wanted pairs so that the delete and insert below can each
            // compare against them with a left join.
            string strCmd = " Create Table #Wygl_Charge_DummyMeterReportType( DummyMeterID bigint,ReportTypeID int ) " + "\n";
            for (int j = 0; j < strType.Length; j++)
            {
                strCmd += " Insert Into #Wygl_Charge_DummyMeterReportType (DummyMeterID,ReportTypeID)Values( " + "\n" +
                DummyMeterID + "," + int.Parse(strType[j]).ToString() + ") " + "\n";
            }

            // The delete removes this meter's rows that have no wanted pair; the insert then adds
            // the wanted pairs that are not yet stored. Running them in this order leaves the
            // stored set equal to the list.
            strCmd += " Delete From Wygl_Charge_DummyMeterReportType Where ID In ( " + "\n" +
                " Select A.ID From Wygl_Charge_DummyMeterReportType A " + "\n" +
                " Left Join #Wygl_Charge_DummyMeterReportType B On A.DummyMeterID=B.DummyMeterID And A.ReportTypeID=B.ReportTypeID " + "\n" +
                " Where A.DummyMeterID=" + DummyMeterID + " And B.DummyMeterID Is Null " + "\n" +
                " ) " + "\n" +
                " Insert Into  Wygl_Charge_DummyMeterReportType Select A.DummyMeterID,A.ReportTypeID From #Wygl_Charge_DummyMeterReportType A " + "\n" +
                " Left Join Wygl_Charge_DummyMeterReportType B On A.DummyMeterID=B.DummyMeterID And A.ReportTypeID=B.ReportTypeID " + "\n" +
                " Where B.ID Is Null " + "\n" +
                " Drop Table #Wygl_Charge_DummyMeterReportType " + "\n";
            DataSource.Execute(strCmd, null);
        }
        /// <summary>
        /// 取假表报表类型
        /// </summary>
        /// <param name=""></param>
        /// <returns></returns>
        public DataTable GetReportType(string DummyMeterID)
        {
            // The ID list is reduced to digits and commas, so "12, 15" becomes "12,15" before it
            // goes into the IN list.
            string strCmd = " Select * From Wygl_Charge_DummyMeterReportType Where DummyMeterID In(" + SafeIdList(DummyMeterID) + ") " + "\n";
            DataTable dt = new DataTable();
            DataSource.Query(strCmd, null, dt);
            return dt;
        }

        /// <summary>
        /// 更新假表信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="DummyMeterID"></param>
        /// <param name="DummyMeterName"></param>
        /// <param name="MeterKind"></param>
        /// <param name="ChargeID"></param>
        /// <param name="OrderID"></param>
        /// <param name="Expressions"></param>
        /// <param name="SumExpressions"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public  int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID
            , string Expressions, string SumExpressions, string Remark, string ReportType, int ID)
        {
            // Fills HouseNumber with "" and Dynameter with "1", then defers to the next overload.
            return update(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions, Remark, ReportType,ID,"","1");
        }

        /// <summary>
        /// 更新假表信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="DummyMeterID"></param>
        /// <param name="DummyMeterName"></param>
        /// <param name="MeterKind"></param>
        /// <param name="ChargeID"></param>
        /// <param name="OrderID"></param>
        /// <param name="Expressions"></param>
        /// <param name="SumExpressions"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID
            , string Expressions, string SumExpressions, string Remark, string ReportType, int ID, string HouseNumber, string Dynameter)
        {
            // Fills DegreesExpressions with "", ChargeSum with empty (later stored as "0"),
            // IsUsing with "1" and FileID with "0".
            return update(HouseID, DummyMeterID, DummyMeterName, MeterKind, MeterTypeID, ChargeID, OrderID, Expressions, SumExpressions,"", Remark, ReportType, ID,HouseNumber,Dynameter,string.Empty,"1","0");
        }

         /// <summary>
        /// 更新假表信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="DummyMeterID"></param>
        /// <param name="DummyMeterName"></param>
        /// <param name="MeterKind"></param>
        /// <param name="ChargeID"></param>
        /// <param name="OrderID"></param>
        /// <param name="Expressions"></param>
        /// <param name="SumExpressions"></param>
        /// <param name="Remark"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int update(string HouseID, string DummyMeterID, string DummyMeterName, string MeterKind, string MeterTypeID, string ChargeID, string OrderID
            , string Expressions, string SumExpressions, string DegreesExpressions, string Remark, string ReportType, int ID, string HouseNumber, string Dynameter, string ChargeSum, string IsUsing,string FileID)
        {
            // Updates the dummy meter whose ID is ID and returns ID on success. It returns -23
            // when ID is not positive, -21 when the try block throws, and otherwise the submit
            // result when that result is not positive. ChargeSum must not be null.
            if (PublicFuction.CNullToInt64(FileID) > 0)
            {
                Parameters.addParameter("@FileID", FileID);
            }
            // An empty ChargeSum is saved as "0", so an update always writes this column.
            if (ChargeSum.Length == 0)
            {
                ChargeSum = "0";
            }
            Parameters.addParameter("@ChargeSum", ChargeSum);
            if (HouseID != null && !HouseID.Equals(""))
            {
                Parameters.addParameter("@HouseID", HouseID);
            }
            else
            {
                Parameters.addParameter("@HouseID", "0");
            }

            Parameters.addParameter("@DummyMeterName", DummyMeterName);
            Parameters.addParameter("@MeterTypeID", MeterTypeID); ;
            Parameters.addParameter("@MeterKind", MeterKind);
            // MeterKind must not be null, because this call is outside the try block. A charge ID
            // is kept only for MeterKind "1" with a positive value.
            if (MeterKind.Equals("1") && ChargeID != null && PublicFuction.CStrToInt(ChargeID) > 0)
            {
                Parameters.addParameter("@ChargeID", ChargeID);
            }
            else
            {
                Parameters.addParameter("@ChargeID", (string)null);
            }

            if (PublicFuction.CStrToInt(OrderID) >= 0)
            {
                Parameters.addParameter("@OrderID", OrderID);
            }
            else
            {
                Parameters.addParameter("@OrderID", (string)null);
            }
            // A Dynameter that CNullToDec reads as negative is replaced with "1".
            if (PublicFuction.CNullToDec(Dynameter) >= 0)
            {
                Parameters.addParameter("@Dynameter", Dynameter);
            }
            else
            {
                Parameters.addParameter("@Dynameter", "1");
            }
            if (Expressions != null && !Expressions.Equals(""))
            {
                Parameters.addParameter("@Expressions", Expressions);
            }
            else
            {
                Parameters.addParameter("@Expressions", (string)null);
            }
            if (SumExpressions != null && !SumExpressions.Equals(""))
            {
                Parameters.addParameter("@SumExpressions", SumExpressions);
            }
            else
            {
                Parameters.addParameter("@SumExpressions", (string)null);
            }
            if (DegreesExpressions != null && !DegreesExpressions.Equals(""))
            {
                Parameters.addParameter("@DegreesExpressions", DegreesExpressions);
            }
            else
            {
                Parameters.addParameter("@DegreesExpressions", (string)null);
            }

            if (Remark != null)
                Parameters.addParameter("@Remark", Remark);
            Parameters.addParameter("@IsUsing", IsUsing);
            Parameters.addParameter("@HouseNumber", HouseNumber);

            try
            {
                // The positive-ID check comes after all parameters are added. A non-positive ID
                // returns -23 without calling submit.
                if (ID > 0)
                {
                    Parameters.addConditions("AND", "ID=" + ID);
                }
                else
                {
                    return -23;
                }
                int mark = submit(OperatorType.Update, LoggerType.None);

                // Report types are synced only after a successful update, and only for a non-empty
                // ReportType.
                if (mark > 0)
                {
                    //假表计费类型
                    if (ReportType.Length > 0)
                    {
                        AddReportType(ID.ToString(), ReportType);
                    }
                    return ID;
                }
                return mark;
            }
            catch
            {
                return -21;
            }
        }
        #endregion 插入和更新

        #region 添加表对应的客户
        /// <summary>
        /// 添加用表客户
        /// </summary>
        /// <param name="MeterXmlTable"></param>
        /// <returns></returns>
        public int AddDummyMeterCustomer(string MeterXmlTable)
        {
            // Reads Item elements from an XML string. For each valid item it deletes any row with
            // the same meter, customer, house and apportion type, then inserts the item again. All
            // of these statements run as one command. The return value is the number of rows whose
            // ID is greater than the maximum ID taken at the start, or -11 when the XML cannot be
            // loaded or the command fails.
            try
            {
                string strCmd = " Declare @MaxID bigint " + "\n" +
                    " Select @MaxID=IsNull(Max(ID),0) From Wygl_Charge_DummyMeterCustomer " + "\n";

                XmlDocument document = new XmlDocument();
                document.LoadXml(MeterXmlTable);
                XmlNodeList node = document.GetElementsByTagName("Item");
                for (int j = 0; j < node.Count; j++)
                {
                    // Despite its name, bInsert set to true means the item is skipped: a
                    // non-positive MeterID, CustomerID or HouseID, or any exception, marks the
                    // item as invalid.
                    Boolean bInsert = false;
                    string strSql = " Insert Into Wygl_Charge_DummyMeterCustomer (DummyMeterID,CustomerID,HouseID,ApportionType,Rate,Remark)Values(\n ";
                    string strDel = "";
                    try
                    {
                        // A missing child element makes SelectSingleNode return null, so InnerText
                        // throws and the catch below skips that item.
                        int DummyMeterID = PublicFuction.CStrToInt(node[j].SelectSingleNode("MeterID").InnerText.Trim());
                        if (DummyMeterID > 0)
                        {
                            strSql += DummyMeterID.ToString() + ",";
                        }
                        else
                        {
                            bInsert = true;
                        }
                        int CustomerID = PublicFuction.CStrToInt(node[j].SelectSingleNode("CustomerID").InnerText.Trim());
                        if (CustomerID > 0)
                        {
                            strSql += CustomerID.ToString() + ",";
                        }
                        else
                        {
                            bInsert = true;
                        }
                        int HouseID = PublicFuction.CStrToInt(node[j].SelectSingleNode("HouseID").InnerText.Trim());
                        if (HouseID > 0)
                        {
                            strSql += HouseID.ToString() + ",";
                        }
                        else
                        {
                            bInsert = true;
                        }
                        int ApportionType = PublicFuction.CStrToInt(node[j].SelectSingleNode("ApportionType").InnerText.Trim());
                        // Any apportion type above 1 is stored as 2 with Rate fixed at 1, and the
                        // Rate element is not read. Other values become type 1 with the item's
                        // positive Rate, or 0 otherwise. For example, type 3 is stored as (2, 1),
                        // and type 0 with Rate "0.5" is stored as (1, 0.5).
                        if (ApportionType > 1)
                        {
                            ApportionType = 2;

                            strSql += "2,1,";
                        }
                        else
                        {
                            ApportionType = 1;
                            strSql += "1,";
                            string Rate = node[j].SelectSingleNode("Rate").InnerText.Trim();
                            if (!Rate.Equals("") && PublicFuction.CStrToDec(Rate) > 0)
                            {

                                strSql += PublicFuction.CStrToDec(Rate).ToString() + ",";
                            }
                            else
                            {
                                strSql += "0,";
                            }
                        }

                        string Remark = node[j].SelectSingleNode("Remark").InnerText.Trim();
                        // A non-empty Remark is escaped with CStrToSqlStr and quoted; an empty
                        // Remark is stored as NULL.
                        if (Remark.Length > 0)
                        {
                            strSql += "'" + PublicFuction.CStrToSqlStr(Remark) + "')";
                        }
                        else
                        {
                            strSql += "NULL)";
                        }
                        // The delete key uses the normalised apportion type, so re-sending an item
                        // replaces its earlier row instead of adding a duplicate.
                        strDel = " Delete From Wygl_Charge_DummyMeterCustomer Where \n" +
                        "DummyMeterID=" + DummyMeterID.ToString() + " And CustomerID=" + CustomerID.ToString() + " \n" +
                        " And HouseID=" + HouseID.ToString() + " And ApportionType='" + ApportionType.ToString() + "' ";
                    }
                    catch
                    {
                        bInsert = true;
                    }
                    // The delete and insert for an item are added together and only when the whole
                    // item was valid, so a bad item changes nothing.
                    if (!bInsert)
                    {
                        strCmd += strDel + " \n" + strSql + " \n";
                    }
                }
                // Counting rows above the starting maximum ID gives the number of rows this call
                // inserted, provided new rows receive higher IDs.
                strCmd += " Select Count(*) As Count From Wygl_Charge_DummyMeterCustomer Where ID>@MaxID \n";
                DataTable dtTemp = new DataTable();
                DataSource.Query(strCmd, null, dtTemp);
                return PublicFuction.CNullToInt(dtTemp.Rows[0][0]);
            }
            catch
            {
                return -11;
            }
        }

        /// <summary>
        /// 更新用表的客户信息表
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="DummyMeterID"></param>
        /// <returns></returns>
        public int UpdateDummyMeterCustomer(DataTable dt, int DummyMeterID)
        {
            // Makes the assignment rows of one dummy meter match a DataTable. Rows with a positive
            // ID become UPDATEs, and all other rows become INSERTs. Stored rows of this meter
            // whose IDs are absent from the table are deleted first. The method returns the row
            // count left for DummyMeterID, or -11 on failure.
            try
            {
                string strID = string.Empty;
                string strCmd = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Boolean bError = false;
                    Boolean bIsUpdate = false;
                    string strSql = "";
                    int intID = 0;
                    // The row's ID is recorded in strID before the try block. A row that later
                    // fails is therefore protected from deletion, but it is not updated.
                    if (PublicFuction.CNullToInt(dt.Rows[i]["ID"]) > 0)
                    {
                        strSql += " Update Wygl_Charge_DummyMeterCustomer Set ";
                        bIsUpdate = true;
                        intID = PublicFuction.CNullToInt(dt.Rows[i]["ID"]);
                        strID += intID + ",";
                    }
                    else
                    {
                        strSql += " Insert Into Wygl_Charge_DummyMeterCustomer " + "\n" +
                            "(DummyMeterID,CustomerID,HouseID,ApportionType,Rate,MeterID,AreaType,FixBalance,Numerator,Denominator,Remark)" + "\n" +
                            "Values(\n ";
                    }
                    try
                    {
                        // Cell values are joined into the SQL through ToString, so numeric columns
                        // must hold values that read as SQL literals. Only Remark is escaped and
                        // quoted.
                        if (bIsUpdate)
                        {
                            strSql += "DummyMeterID=" + dt.Rows[i]["DummyMeterID"] + ",";
                            strSql += "CustomerID=" + dt.Rows[i]["CustomerID"] + ",";
                            strSql += "HouseID=" + dt.Rows[i]["HouseID"] + ",";
                            strSql += "ApportionType=" + dt.Rows[i]["ApportionType"] + ",";
                            strSql += "Rate=" + dt.Rows[i]["Rate"] + ",";
                            strSql += "MeterID=" + dt.Rows[i]["MeterID"] + ",";
                            strSql += "AreaType=" + dt.Rows[i]["AreaType"] + ",";
                            strSql += "FixBalance=" + dt.Rows[i]["FixBalance"] + ",";
                            strSql += "Numerator=" + dt.Rows[i]["Numerator"] + ",";
                            strSql += "Denominator=" + dt.Rows[i]["Denominator"] + ",";
                            strSql += "Remark='" + PublicFuction.CStrToSqlStr(dt.Rows[i]["Remark"].ToString()) + "' \n";
                        }
                        else
                        {
                            strSql += dt.Rows[i]["DummyMeterID"].ToString() + ",";
                            strSql += dt.Rows[i]["CustomerID"].ToString() + ",";
                            strSql += dt.Rows[i]["HouseID"].ToString() + ",";
                            strSql += dt.Rows[i]["ApportionType"].ToString() + ",";
                            strSql += dt.Rows[i]["Rate"].ToString() + ",";
                            strSql += dt.Rows[i]["MeterID"].ToString() + ",";
                            strSql += dt.Rows[i]["AreaType"].ToString() + ",";
                            strSql += dt.Rows[i]["FixBalance"].ToString() + ",";
                            strSql += dt.Rows[i]["Numerator"].ToString() + ",";
                            strSql += dt.Rows[i]["Denominator"].ToString() + ",";
                            strSql += "'" + PublicFuction.CStrToSqlStr(dt.Rows[i]["Remark"].ToString()) + "') \n";
                        }
                        if (bIsUpdate)
                        {
                            strSql += " Where ID=" + intID.ToString() + " \n";
                        }
                    }
                    catch
                    {
                        bError = true;
                    }
                    // A row whose columns could not be read, for example because a column is
                    // missing, is left out, and the other rows still run.
                    if (!bError)
                    {
                        strCmd += strSql;
                    }
                }
                // The delete is placed before the updates and inserts so that it cannot remove
                // newly inserted rows. For example, with stored IDs 4, 5 and 6 and table rows for
                // ID 4, ID 6 and one new row, ID 5 is deleted, 4 and 6 are updated, and the new
                // row is inserted. With no positive ID in the table, every row of the meter is
                // deleted first.
                if (strID.Length > 0)
                {
                    strID = strID.Substring(0, strID.Length - 1);
                    strCmd = " Delete From Wygl_Charge_DummyMeterCustomer Where  DummyMeterID=" + DummyMeterID.ToString() + " And ID NOT IN(" + strID + ") \n" + strCmd;
                }
                else
                {
                    strCmd = " Delete From Wygl_Charge_DummyMeterCustomer Where  DummyMeterID=" + DummyMeterID.ToString() + " \n" + strCmd;
                }
                // The final count comes back as the first cell of the only result table.
                strCmd += "\n Select Count(*) As Count " +
                    " From Wygl_Charge_DummyMeterCustomer " +
                    " Where  DummyMeterID=" + DummyMeterID.ToString() + " \n";
                DataTable dtTemp = new DataTable();
                DataSource.Query(strCmd, null, dtTemp);
                return PublicFuction.CNullToInt(dtTemp.Rows[0][0]);
            }
            catch
            {
                return -11;
            }

        }

        #endregion

        #region 条件删除

        /// <summary>
        /// 根据假表ID条件删除设置的用表客户信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string delSetAll(string ID)
        {
            // Deletes the customer-assignment rows of the listed dummy meters, but not the meters
            // themselves. It returns "assignmentCount|meterCount", where both counts are taken
            // before the delete, or "-12" on any failure. An ID string with no digits leaves an
            // empty IN list, the query fails, and "-12" is returned.
            try
            {
                ID = SafeIdList(ID);
                string strCmd = " Declare @ID varchar(max),@DelMeterCount int,@DelCount int  " + "\n" +
                " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' " + "\n" +
                " Declare @ExecStr varchar(max) " + "\n" +
                " Select @DelCount=IsNull(Count(*),0) From Wygl_Charge_DummyMeterCustomer Where DummyMeterID In ("
                    + ID + ") \n" +
                " Exec(@ExecStr) \n" +
                " Select @DelMeterCount=IsNull(Count(*),0) From Wygl_Charge_DummyMeter Where ID In ("
                    + ID + ")  \n" +
                " Exec(@ExecStr) \n" +
                " Set @ExecStr=' Delete From Wygl_Charge_DummyMeterCustomer Where DummyMeterID IN "
                    + " ('+@ID+')  ' \n" +
                " Exec(@ExecStr) \n" +
                " Select @DelCount,@DelMeterCount \n";
                DataTable dtTemp = new DataTable();
                DataSource.Query(strCmd, null, dtTemp);
                return dtTemp.Rows[0][0].ToString() + "|" + dtTemp.Rows[0][1].ToString();
            }
            catch
            {
                return "-12";
            }
        }

        /// <summary>
        /// 根据假表ID条件删除假表
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string delAll(string ID)
        {
            try
            {
                ID = SafeIdList(ID);
                // Deletes only listed meters that have no degree records. It returns
                // "deletable|kept", counted before the delete; for example, IDs "3,4" where meter
                // 4 has degree records give "1|1". The method returns "-12" on failure.
                string strCmd = " Declare @ID varchar(max),@DelNotCount int,@DelCount int  " + "\n" +
                " Set @ID='" + PublicFuction.CStrToSqlStr(ID) + "' " + "\n" +
                " Declare @ExecStr varchar(max) " + "\n" +
                " Select @DelCount=IsNull(Count(*),0) From  Wygl_Charge_DummyMeter A Left Join Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ("
                    + ID + ") And B.ID Is Null \n" +
                " Exec(@ExecStr) \n" +
                " Select @DelNotCount=IsNull(Count(*),0) From  Wygl_Charge_DummyMeter A Left Join Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ("
                    + ID + ") And B.ID Is Not Null \n" +
                " Exec(@ExecStr) \n" +
                " Set @ExecStr=' Delete From Wygl_Charge_DummyMeter Where ID IN (Select A.ID From Wygl_Charge_DummyMeter A Left Join  Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ('+@ID+') And B.ID Is Null) ' \n" +
                " Exec(@ExecStr) \n" +
                " Set @ExecStr=' Delete From Wygl_Charge_DummyMeterReportType Where DummyMeterID IN (Select A.ID From Wygl_Charge_DummyMeter A Left Join  Wygl_Charge_DummyMeterDegrees B On A.ID=B.DummyMeterID Where A.ID In ('+@ID+') And B.ID Is Null) ' \n" +
                " Exec(@ExecStr) \n" +
                " Select @DelCount,@DelNotCount \n";
                DataTable dtTemp = new DataTable();
                DataSource.Query(strCmd, null, dtTemp);
                return dtTemp.Rows[0][0].ToString() + "|" + dtTemp.Rows[0][1].ToString();
            }
            catch
            {
                return "-12";
            }
        }
        #endregion

        /// <summary>
        ///根据ID取fileid
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public long GetFileID(long ID)
        {
            // Returns the FileID of one dummy meter, or 0 when no row has that ID.
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query("select FileID from Wygl_Charge_DummyMeter where ID=" + ID.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }

        #region 水表合并
        /// <summary>
        /// 判断水表是否在同一片区
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="MeterHouseID"></param>
        /// <returns></returns>
        public int IsSamePrecinct(long HouseID, long MeterHouseID)
        {
            // Returns 1 when both houses resolve to the same precinct value and 0 otherwise. A
            // house with ResKind 1 uses its own ID; any other house uses what
            // dbo.Get_StrArrayStrOfIndex returns for its AncestorID with '|' and 3. ISNULL maps a
            // missing house to 0, so two missing houses count as equal.
            StringBuilder sbr = new StringBuilder();
            sbr.AppendLine(" declare @PrecinctID bigint ");
            sbr.AppendLine(" declare @MeterPrecinctID bigint ");
            sbr.AppendLine(" select @PrecinctID = case when ResKind=1 then ID else dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3) end from CRM_HouseInfo with (nolock) where ID=" + HouseID);
            sbr.AppendLine(" select @MeterPrecinctID = case when ResKind=1 then ID else dbo.Get_StrArrayStrOfIndex(AncestorID,'|',3) end from CRM_HouseInfo with (nolock) where ID=" + MeterHouseID);
            sbr.AppendLine(" if(ISNULL(@PrecinctID,0)=ISNULL(@MeterPrecinctID,0)) ");
            sbr.AppendLine("     select 1 ");
            sbr.AppendLine(" else ");
            sbr.AppendLine("     select 0 ");
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sbr.ToString(), null, dt);
            if (dt.Rows.Count > 0)
            {
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 获取递归组组
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        private string GetHouseInfo(long HouseID)
        {
            // Produces the recursive CTE text used by the house queries, or an empty string when
            // HouseID is 0 or less. Callers may join cte only when HouseID > 0. The leading
            // semicolon ends the preceding Set statement, which a WITH clause needs. SQL Server's
            // default recursion limit applies to the depth of the house tree.
            StringBuilder sbr = new StringBuilder();
            if (HouseID > 0)
            {
                sbr.AppendLine(";with cte as(");
                sbr.AppendLine(" select ID from CRM_HouseInfo with (nolock) where ID = " + HouseID);
                sbr.AppendLine(" union all ");
                sbr.AppendLine(" select b.ID from CRM_HouseInfo b with (nolock)  ");
                sbr.AppendLine(" inner join cte c on b.ParentID = c.ID ");
                sbr.AppendLine(" ) ");
            }
            return sbr.ToString();
        }

        /// <summary>
        /// 仅保留ID列表中的数字和逗号
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // A null input comes back as null. Any other input keeps only the ASCII digits and
            // commas, so "12, 15a" becomes "12,15". Repeated commas are kept, and input with no
            // digits becomes an empty string.
            if (ids == null)
            {
                return ids;
            }
            StringBuilder sbr = new StringBuilder();
            foreach (char c in ids)
            {
                if ((c >= '0' && c <= '9') || c == ',')
                {
                    sbr.Append(c);
                }
            }
            return sbr.ToString();
        }
        #endregion
    }
}
