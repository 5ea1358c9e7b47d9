/*
 * Reads, creates, updates and cancels a house's move-in records, running T-SQL batches through
 * DataSource.Query and DataSource.RunProc. The list queries build one recursive CTE that widens
 * the given house or project IDs, or the current operator's houses, to every descendant in
 * CRM_HouseInfo, then join move-in rows to customer, room, hierarchy and charge-standard tables.
 * AddMoveIn and StopMoveIn each run one transactional batch that also updates the room status
 * string, writes log and status-detail rows, and returns the relevant received-house flag. That
 * flag, together with a System_ParamValue row, decides whether Charge_Charge_UpdateGetHouse runs
 * afterwards, and both methods then clear the house cache.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.House;
using Ado = COSystemLib.Ado;

namespace WyglClass.Tenement
{
    /// <summary>
    /// Holds no fields, so every method builds its SQL only from its arguments and the current
    /// Ado.SystemUsers.UserID, and instances can be created freely per call.
    /// </summary>
    public class MoveInInfo
    {
        public MoveInInfo()
        {
        }

        /// <summary>
        /// Turns a comma-separated string into a list of whole numbers that can be placed directly
        /// inside an IN (...) clause; ids must not be null, because Split is called on it.
        /// </summary>
        private static string ToIdList(string ids)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each piece is trimmed and kept only if it parses as a long, so " 12, x,7" becomes
            // "12,7", and blanks or text are silently dropped.
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(id);
                }
            }
            // When nothing parses, "0" is returned instead of an empty string, so the caller's
            // IN(0) stays valid SQL rather than producing IN().
            return sb.Length > 0 ? sb.ToString() : "0";
        }
        /// <summary>
        /// 查找入伙信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable FindMoveIn(int HouseID)
        {
            // One of three result shapes comes back, so callers must look at the columns before
            // using them. With no sale of status '1', there is a single Flag column holding null.
            // With a sale but no active move-in (MoveInFlag '0'), there is a draft row from the
            // sale with null move-in fields and the customer name as OwnerHandle. Otherwise the
            // active move-in row is returned with the customer number and name.
            try
            {


                string sSql = " if not exists(select 1 from Wygl_Tenement_Sales with(nolock) where HouseID=" + HouseID + " and TenementStatus='1') \n"
                    + " begin \n"
                    + " select null as Flag \n"
                    + " end \n"
                    + "else \n"
                    + " begin \n"
                    + " if not exists(select * from Wygl_Tenement_MoveInMaster with(nolock) where HouseID=" + HouseID + " and MoveInFlag='0') \n"
                    + " begin \n"
                    + " select a.CustomerID,b.CustomerID CustomerNum,a.HouseID,null NotifyID,b.CustomerName OwnerHandle,null CompanyHandleName,null SaleHandleName,null AccessCardNO, "
                    + " null MoveInDate,null Remark,null FileID,b.CustomerName,GetHouseDate from Wygl_Tenement_Sales a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                    + " where a.HouseID=" + HouseID + " and a.TenementStatus='1' end \n"
                    + " else \n"
                    + " begin \n"
                    + " select a.*,b.CustomerID CustomerNum,b.CustomerName from Wygl_Tenement_MoveInMaster a with(nolock) \n"
                    + " left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID \n"
                    + " where a.HouseID = " + HouseID + " and a.MoveInFlag='0' \n"
                    + " end \n"
                    + " end \n";
                DataTable dt = new DataTable();
                // No parameters are passed, because the only varying value is the int HouseID,
                // which is concatenated in as a numeric literal.
                ReturnCode returncode = DataSource.Query(sSql, null, dt);
                if (returncode.Code < 0)
                {
                    // The outer catch wraps this again, so callers receive a plain Exception that
                    // carries only the message text.
                    throw new Exception(returncode.Message);
                }
                return dt;
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        /// <summary>
        /// （楼盘调用）查找入伙信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable FindMoveInNew(string projectID, string HouseID, string Condition, string TraceDate, string CalcDate, string ChargeItems)
        {
            try
            {
                // Builds an ID list for the five-argument FindMoveInNew. HouseID always comes
                // first, even when it converts to 0, and each project ID follows only if it
                // converts to a positive number.
                string[] pIDs = projectID.Split(',');
                System.Text.StringBuilder sbPID = new System.Text.StringBuilder();
                sbPID.Append(PublicFuction.CNullToInt64(HouseID).ToString());
                for (int i = 0; i < pIDs.Length; i++)
                {
                    // Example: if HouseID converts to 5 and the project entries convert to 3, 0
                    // and 9, the list is "5,3,9". If HouseID converts to 0 and no project is
                    // positive, the list is just "0", which sends the query down the
                    // operator-scope branch.
                    if (PublicFuction.CNullToInt64(pIDs[i]) > 0)
                    {
                        sbPID.Append(",");
                        sbPID.Append(PublicFuction.CNullToInt64(pIDs[i]));
                    }
                }
                return FindMoveInNew(sbPID.ToString(), Condition, TraceDate, CalcDate, ChargeItems);
            }
            catch (Exception err)
            { throw new Exception(err.Message); }

        }
        /// <summary>
        /// Same query as FindMoveIn(string, string, string), with two extra correlated columns:
        /// SumActualChargeSum and MinCalcStartDate, taken from the customer's charge details for
        /// the house. CalcDate and ChargeItems optionally narrow both. HouseID is a comma-separated
        /// ID list, and "0" or empty means the operator's houses.
        /// </summary>
        public DataTable FindMoveInNew(string HouseID, string Condition, string TraceDate, string CalcDate, string ChargeItems)
        {
            try
            {
                string sSql1 = string.Empty;
                string sSql2 = string.Empty;
                string sSql3 = string.Empty;
                string sSql4 = string.Empty;
                string sSumSql = string.Empty;
                string sMinSql = string.Empty;
                ParameterList sqlParam = new ParameterList();

                // Without TraceDate, the received-house labels come from the current IsGetHouse
                // column of the move-in row.
                if (string.IsNullOrEmpty(TraceDate))
                {
                    sSql4 = "a.IsGetHouse=1";
                }
                else
                {
                    // With TraceDate, the labels come instead from the house's move-in log, so the
                    // result reflects a logged status rather than the live column.
                    sSql4 = "logA.AfterStatus=1";
                    // The logB self-join is an anti-join: logA is kept only when no log row for
                    // the same house has a larger ID, so logA ends up as the house's newest log
                    // entry.
                    sSql2 = " left join Wygl_Tenement_MoveInMaster_Log logA with(nolock) on logA.HouseID=a.HouseID left join Wygl_Tenement_MoveInMaster_Log logB with(nolock) on logA.HouseID=logB.HouseID and logA.ID<logB.ID\r\n";
                    // logA.ID>0 drops houses with no log row at all, which turns the left join
                    // into an inner one. The newest entry must also be earlier than TraceDate, so
                    // a house whose latest change is on or after that moment is left out, not
                    // shown with an older status.
                    sSql3 = " and logB.id is null and logA.ID>0 and logA.UpdateTime<convert(datetime, @TraceDate, 21) ";
                    sqlParam.addParameter("@TraceDate", SqlDbType.NVarChar, 0, TraceDate);
                }

                // Both subqueries are correlated on the outer move-in row's HouseID and
                // CustomerID, so each row gets totals for its own customer only. They return null
                // when no detail matches.
                sSumSql = "select Sum(ActualChargeSum) as SumActualChargeSum from Wygl_Charge_CustomerChargeDetail where HouseID=a.HouseID and CustomerID=a.CustomerID";
                sMinSql = "select Min(CalcStartDate) as SumActualChargeSum from Wygl_Charge_CustomerChargeDetail where HouseID=a.HouseID and CustomerID=a.CustomerID";
                if (!string.IsNullOrEmpty(CalcDate))
                {
                    // Style 23 yields yyyy-mm-dd, and varchar(7) cuts it to yyyy-mm, so CalcDate
                    // must be a year-month string in that form to match a whole month.
                    sSumSql += " and CONVERT(varchar(7), CalcStartDate, 23)=@CalcDate";
                    sMinSql += " and CONVERT(varchar(7), CalcStartDate, 23)=@CalcDate";
                    sqlParam.addParameter("@CalcDate", SqlDbType.NVarChar, 0, CalcDate);
                }
                if (!string.IsNullOrEmpty(ChargeItems))
                {
                    // ChargeItems is a comma-separated list that dbo.f_splitstr splits on ','. Its
                    // F1 column is matched against ChargeItemID, and the list is passed as a
                    // parameter rather than spliced into the text.
                    sSumSql += " and ChargeItemID In (select F1 from dbo.f_splitstr(@ChargeItems,','))";
                    sMinSql += " and ChargeItemID In (select F1 from dbo.f_splitstr(@ChargeItems,','))";
                    sqlParam.addParameter("@ChargeItems", SqlDbType.NVarChar, 0, ChargeItems);
                }
                // Wrapping is done only after all filters are appended, so the outer aliases
                // SumActualChargeSum and MinCalcStartDate name the select-list columns.
                sSumSql = "(" + sSumSql + ") as SumActualChargeSum";
                sMinSql = "(" + sMinSql + ") as MinCalcStartDate";

                // Both label columns reuse the same predicate {0}, chosen above, so GetHouseName
                // and VirtualName always agree for a row. MoveInDate_Short uses style 126 cut to
                // ten characters (yyyy-mm-dd). ZTName is read from the building or area node,
                // BulidName from the parent or grandparent, and Dy from the parent, each only when
                // that node's ResKind matches the listed values.
                sSql1 = string.Format(@" case when {0} then '已收楼' else '未收楼' end as GetHouseName,
                case when {0} then '真实'
                else '虚拟' end VirtualName,a.*,{1},{2},
                c.ChargeArea,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName
                ,p1.ParamValueName HouseTypeName,case when chargeA.BeginDate is null then '' else 
				convert(varchar(10),chargeA.BeginDate,23) end ChargeBeginDate,
                case when h3.ResKind IN (2,9,10) then h3.ResName when h4.ResKind IN (2,9,10) then h4.ResName else '' end as ZTName,
				case when  h.ResKind=3 then  h.ResName when h2.ResKind=3 then h2.ResName else '' end BulidName,
				case when  h.ResKind=4 then  h.ResName  else '' end Dy,
				y.ResName RoomRes,
				h5.HouseName PrecinctName", sSql4, sSumSql, sMinSql);

                string roomSql = string.Empty;
                string resourSql = string.Empty;
                // The IN-list branch is taken for any non-empty HouseID other than the exact
                // string "0", so "0,3" still counts as an explicit list.
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    // The recursive CTE seeds with the listed IDs and then repeatedly adds rows
                    // whose ParentID is already in w_House. Passing a project ID therefore pulls
                    // in every house beneath it. The leading semicolon ends any previous
                    // statement, as WITH requires.
                    roomSql = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", ToIdList(HouseID));
                    resourSql = @" From w_House T 
                    Join Wygl_Tenement_MoveInMaster a with(nolock) ON T.ID=A.HouseID ";
                }
                else
                {
                    // Without explicit IDs, the seed is the set of houses assigned to the current
                    // user in crm_operatorhouse, expanded to all their descendants. The UserID
                    // value is formatted straight into the text.
                    roomSql = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", Ado.SystemUsers.UserID);
                    resourSql = @" From w_House T 
                    Join Wygl_Tenement_MoveInMaster a with(nolock) ON T.ID=A.HouseID ";
                }

                // Placeholders: {1} is the CTE, {2} the select list, {0} the FROM clause, {3} the
                // optional log joins and {4} the optional log filters. The chargeA/chargeB
                // anti-join keeps each house's charge standard with the earliest BeginDate, and
                // houses with none still pass, because both sides are null. The inner join to
                // system_paramvalue removes houses whose room row or HouseType value has no match
                // there. distinct collapses duplicates that arise when a house is reached from
                // more than one seed.
                string sSql = string.Format(@"{1}
                    select distinct
                    {2}              
                    {0}
                    left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID
                    left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
                    left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID   

                    left join CRM_HouseInfo h WITH(NOLOCK) on h.ID = y.ParentID
					left join CRM_HouseInfo h2 WITH(NOLOCK) on h2.ID = h.ParentID
					left join CRM_HouseInfo h3 with (nolock) on h3.ID = y.BuildingID
					left join CRM_HouseInfo h4 with (nolock) on h4.ID = y.AreaID
					left join CRM_HouseInfo h5 WITH(NOLOCK) on h5.ID = c.PrecinctID
                    left join Wygl_Charge_HouseChargeStandard chargeA with(nolock) on chargeA.HouseID=a.HouseID
                    left join Wygl_Charge_HouseChargeStandard chargeB with(nolock) on chargeA.HouseID=chargeB.HouseID and chargeA.BeginDate>chargeB.BeginDate
                    inner join system_paramvalue p1 with(nolock) on p1.ParamTypeID=1019 and p1.ParamValueID=c.HouseType
                    {3}               
                    where isnull(y.isDelete,0)=0 {4} and chargeB.id is null", resourSql, roomSql, sSql1, sSql2, sSql3);

                // Condition is appended verbatim after the where clause, so it must be a SQL
                // fragment that continues it, such as one starting with " and" or an order by. An
                // empty string adds nothing.
                sSql += Condition;
                DataTable dt = new DataTable();
                ReturnCode returncode = DataSource.Query(sSql, sqlParam, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }
                return dt;
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        /// <summary>
        /// 查找入伙信息
        /// </summary>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <param name="TraceDate"></param>
        /// <returns></returns>
        public DataTable FindMoveIn(string HouseID, string Condition, string TraceDate)
        {
            // Lists move-in rows for the houses under HouseID (a comma-separated ID list) or, when
            // it is empty or "0", under the operator's assigned houses. Received-house labels are
            // added, from the live column or from the log as of TraceDate, along with room,
            // hierarchy and earliest charge-standard details.
            try
            {
                string sSql1 = string.Empty;
                string sSql2 = string.Empty;
                string sSql3 = string.Empty;
                string sSql4 = string.Empty;
                ParameterList sqlParam = new ParameterList();

                // Both TraceDate paths match FindMoveInNew: either the live IsGetHouse column, or
                // the newest log entry, which must predate TraceDate.
                if (string.IsNullOrEmpty(TraceDate))
                {
                    sSql4 = "a.IsGetHouse=1";
                }
                else
                {
                    sSql4 = "logA.AfterStatus=1";
                    sSql2 = " left join Wygl_Tenement_MoveInMaster_Log logA with(nolock) on logA.HouseID=a.HouseID left join Wygl_Tenement_MoveInMaster_Log logB with(nolock) on logA.HouseID=logB.HouseID and logA.ID<logB.ID";
                    sSql3 = " and logB.id is null and logA.ID>0 and logA.UpdateTime<convert(datetime, @TraceDate, 21) ";
                    sqlParam.addParameter("@TraceDate", SqlDbType.NVarChar, 0, TraceDate);
                }

                // Only {0} is formatted here, so unlike FindMoveInNew no charge sum or
                // earliest-start columns are produced.
                sSql1 = string.Format(@" case when {0} then '已收楼' else '未收楼' end as GetHouseName,
                case when {0} then '真实'
                else '虚拟' end VirtualName,a.*,
                c.ChargeArea,convert(varchar(10),a.MoveInDate,126) MoveInDate_Short, b.CustomerName,isnull(y.HouseName,'') HouseName
                ,p1.ParamValueName HouseTypeName,case when chargeA.BeginDate is null then '' else 
				convert(varchar(10),chargeA.BeginDate,23) end ChargeBeginDate,
                case when h3.ResKind IN (2,9,10) then h3.ResName when h4.ResKind IN (2,9,10) then h4.ResName else '' end as ZTName,
				case when  h.ResKind=3 then  h.ResName when h2.ResKind=3 then h2.ResName else '' end BulidName,
				case when  h.ResKind=4 then  h.ResName  else '' end Dy,
				y.ResName RoomRes,
				h5.HouseName PrecinctName", sSql4);

                string roomSql = string.Empty;
                string resourSql = string.Empty;
                // Same scoping rule as FindMoveInNew: an explicit ID list is passed through
                // ToIdList, and anything else falls back to the current user's assigned houses.
                // Either way, descendants are included by the recursive CTE.
                if (!string.IsNullOrEmpty(HouseID) && HouseID != "0")
                {
                    roomSql = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From  CRM_HouseInfo a with(nolock)  Where A.ID IN({0})
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", ToIdList(HouseID));
                    resourSql = @" From w_House T 
                    Join Wygl_Tenement_MoveInMaster a with(nolock) ON T.ID=A.HouseID ";
                }
                else
                {
                    roomSql = string.Format(@"; with w_House as (
                        Select A.ID,A.ParentID From crm_operatorhouse x with(nolock)
                        Inner Join CRM_HouseInfo A with(nolock) on x.HouseID=A.ID
                         Where x.OperatorCode = {0}
                        union all
                        select A.ID,A.ParentID from CRM_HouseInfo A  with(nolock) 
                        Inner Join w_House B ON A.ParentID=B.ID
                ) ", Ado.SystemUsers.UserID);
                    resourSql = @" From w_House T 
                    Join Wygl_Tenement_MoveInMaster a with(nolock) ON T.ID=A.HouseID ";
                }

                // The join list is the same as in FindMoveInNew, so changes to filtering or
                // columns must be made in both methods to keep the two results consistent.
                string sSql = string.Format(@"{1}
                    select distinct
                    {2}              
                    {0}
                    left join Wygl_Tenement_CustomerInfo b with(nolock) on a.CustomerID = b.ID
                    left join CRM_RoomInfo c with(nolock) on c.HouseID = a.HouseID 
                    left join CRM_HouseInfo y with(nolock) on y.ID = a.HouseID   

                    left join CRM_HouseInfo h WITH(NOLOCK) on h.ID = y.ParentID
					left join CRM_HouseInfo h2 WITH(NOLOCK) on h2.ID = h.ParentID
					left join CRM_HouseInfo h3 with (nolock) on h3.ID = y.BuildingID
					left join CRM_HouseInfo h4 with (nolock) on h4.ID = y.AreaID
					left join CRM_HouseInfo h5 WITH(NOLOCK) on h5.ID = c.PrecinctID

                    left join Wygl_Charge_HouseChargeStandard chargeA with(nolock) on chargeA.HouseID=a.HouseID
                    left join Wygl_Charge_HouseChargeStandard chargeB with(nolock) on chargeA.HouseID=chargeB.HouseID and chargeA.BeginDate>chargeB.BeginDate
                    inner join system_paramvalue p1 with(nolock) on p1.ParamTypeID=1019 and p1.ParamValueID=c.HouseType
                    {3}               
                    where isnull(y.isDelete,0)=0 {4} and chargeB.id is null", resourSql, roomSql, sSql1, sSql2, sSql3);

                // Condition is concatenated after the where clause as raw SQL text and must fit
                // there syntactically.
                sSql += Condition;
                DataTable dt = new DataTable();
                ReturnCode returncode = DataSource.Query(sSql, sqlParam, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }
                return dt;
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        /// <summary>
        /// （楼盘调用）查找入伙信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="HouseID"></param>
        /// <param name="Condition"></param>
        /// <param name="TraceDate"></param>
        /// <returns></returns>
        public DataTable FindMoveIn(string projectID, string HouseID, string Condition, string TraceDate)
        {
            try
            {
                // Prepends the converted HouseID and appends each positive project ID, giving a
                // list such as "5,3,9". A list of only "0" makes the called overload scope by
                // operator instead.
                string[] pIDs = projectID.Split(',');
                System.Text.StringBuilder sbPID = new System.Text.StringBuilder();
                sbPID.Append(PublicFuction.CNullToInt64(HouseID).ToString());
                for (int i = 0; i < pIDs.Length; i++)
                {
                    if (PublicFuction.CNullToInt64(pIDs[i]) > 0)
                    {
                        sbPID.Append(",");
                        sbPID.Append(PublicFuction.CNullToInt64(pIDs[i]));
                    }
                }
                // All filtering and joining happen in the three-argument overload. This method
                // only assembles its ID list.
                return FindMoveIn(sbPID.ToString(), Condition, TraceDate);
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        /// <summary>
        /// 新建入伙信息
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="NotifyID"></param>
        /// <param name="OwnerHandle"></param>
        /// <param name="CompanyHandleName"></param>
        /// <param name="SaleHandleName"></param>
        /// <param name="MoveInDate"></param>
        /// <param name="AccessCardNO"></param>
        /// <param name="Remark"></param>
        /// <param name="FileID"></param>
        /// <param name="DealUserID"></param>
        /// <param name="GetHouseDate"></param>
        /// <param name="IsGetHouse"></param>
        public void AddMoveIn(long CustomerID, long HouseID, string NotifyID, string OwnerHandle, string CompanyHandleName, string SaleHandleName, string MoveInDate, string AccessCardNO, string Remark, int FileID, int DealUserID, string GetHouseDate, int IsGetHouse)
        {
            // CustomerID, HouseID, FileID, DealUserID and IsGetHouse are numeric, so they are
            // concatenated as literals. All string inputs go through NVarChar parameters, with
            // null turned into an empty string before binding.
            try
            {
                // @OldGetHouse is the house's active received-house flag, or 0 when there is no
                // active row. @IsGetHouse becomes 1 only when the new value differs. If this
                // customer has no active row, other active rows for the house are retired
                // (MoveInFlag '1'), a new row is inserted, a 'new' log and status detail are
                // written, and the detail's original status is rebuilt with '0' in position two.
                // Otherwise a status-change log is written only when the flag differs, and the row
                // is updated in place. The room status update keeps ten characters and sets
                // position two to '1', for example "0000000000" to "0100000000". The select of
                // @IsGetHouse is the batch's only result set.
                string sSql = " set xact_abort on \n begin transaction \n"
                + "declare @IsGetHouse int"
                + "  select @IsGetHouse=0 "
                + "  declare @OldGetHouse int "
                + "  select @OldGetHouse=ISNULL(IsGetHouse,0) from Wygl_Tenement_MoveInMaster with(nolock) "
                + "  where HouseID=" + HouseID + " and MoveInFlag='0' "
                + "  select @OldGetHouse=ISNULL(@OldGetHouse,0)"
                + "  if(@OldGetHouse!=" + IsGetHouse + ")"
                + "  select @IsGetHouse=1"
                + "  if not exists (select 1 from Wygl_Tenement_MoveInMaster with(nolock) where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and MoveInFlag='0') \n"
                + "  begin \n"
                + "  update Wygl_Tenement_MoveInMaster set MoveInFlag='1' where HouseID=" + HouseID + " and MoveInFlag='0' \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "      rollback transaction \n"
                + "  end \n"
                + "  insert into Wygl_Tenement_MoveInMaster(CustomerID,HouseID,NotifyID,OwnerHandle,CompanyHandleName,SaleHandleName,MoveInDate,AccessCardNO,"
                + "  MoveInFlag,Remark,FileID,GetHouseDate,IsGetHouse) \n"
                + "  values(" + CustomerID + "," + HouseID + ",@NotifyID,@OwnerHandle,@CompanyHandleName,@SaleHandleName, "
                + " @MoveInDate,@AccessCardNO,'0',@Remark," + FileID + ",@GetHouseDate," + IsGetHouse + ") \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "      rollback transaction \n"
                + "  end \n"
                + "  update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8) where HouseID = " + HouseID + " \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "   rollback transaction \n"
                + "  end \n"
                + "    insert into Wygl_Tenement_MoveInMaster_Log(HouseID,AfterMoveFlag,AfterStatus,UpdateTime,UserID,Remark)"
                + "    values(" + HouseID + ",0," + IsGetHouse + ",getdate()," + DealUserID + ",'入伙新增')\n"
                + " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n "
                + " select HouseID,'入伙新增',substring(RoomStatus,1,1)+'0'+substring(RoomStatus,3,8),RoomStatus,getdate()," + DealUserID + ",@MoveInDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "      rollback transaction \n"
                + "  end \n"
                + "  end \n"
                + "  else \n"
                + "  begin \n "
                + "    if  exists (select 1 from Wygl_Tenement_MoveInMaster with(nolock) where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and MoveInFlag='0' and IsGetHouse!=" + IsGetHouse + ") \n"
                + "    begin \n "
                + "  insert into Wygl_Tenement_MoveInMaster_Log(HouseID,BeforeMoveFlag,AfterMoveFlag,BeforeStatus,AfterStatus,UpdateTime,UserID,Remark) \n"
                + "  select HouseID,MoveInFlag,MoveInFlag,IsGetHouse," + IsGetHouse + ",getdate()," + DealUserID + ",'入伙状态更新' \n"
                + "   from Wygl_Tenement_MoveInMaster where HouseID=" + HouseID + " and MoveInFlag='0' \n"
                + "   end \n"
                + "  update Wygl_Tenement_MoveInMaster set NotifyID=@NotifyID,OwnerHandle=@OwnerHandle,CompanyHandleName=@CompanyHandleName, "
                + "  SaleHandleName=@SaleHandleName,MoveInDate=@MoveInDate,AccessCardNO=@AccessCardNO,Remark=@Remark,"
                + " FileID=" + FileID + ",GetHouseDate=@GetHouseDate,IsGetHouse=" + IsGetHouse + " \n"
                + "  where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " and MoveInFlag='0' \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "      rollback transaction \n"
                + "  end \n"
                + "  update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8) where HouseID = " + HouseID + " \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "   rollback transaction \n"
                + "  end \n"
                + "  insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n "
                + " select HouseID,'入伙更新',RoomStatus,RoomStatus,getdate()," + DealUserID + ",@MoveInDate from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "      rollback transaction \n"
                + "  end \n"
                + "  end \n "
                + " update Wygl_Tenement_Sales set GetHouseDate=@GetHouseDate \n"
                + " where CustomerID=" + CustomerID + " and HouseID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "      rollback transaction \n"
                + " end \n"
                + "select @IsGetHouse as IsGetHouse "
                + " update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + " where ID=" + HouseID + " \n"
                + "  if @@Error<>0 \n"
                + "  begin \n"
                + "   rollback transaction \n"
                + "  end \n"
                + " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + "  begin \n"
                + "   rollback transaction \n"
                + "  end \n"
                + " UPDATE Wygl_Tenement_CustomerInfo SET UpdateUserID = " + DealUserID + ",UpdateDate=GETDATE(),LastUpdateDateTime=GETDATE() WHERE  ID = " + CustomerID + " \n"
                + " if @@Error<>0 \n"
                + "  begin \n"
                + "   rollback transaction \n"
                + "  end \n"
                + " commit transaction";
                ParameterList sqlParam = new ParameterList();
                // Null strings are bound as empty strings, so GetHouseDate and MoveInDate reach
                // the database as '' rather than NULL when omitted.
                sqlParam.addParameter("@NotifyID", SqlDbType.NVarChar, 0, NotifyID ?? string.Empty);
                sqlParam.addParameter("@OwnerHandle", SqlDbType.NVarChar, 0, OwnerHandle ?? string.Empty);
                sqlParam.addParameter("@CompanyHandleName", SqlDbType.NVarChar, 0, CompanyHandleName ?? string.Empty);
                sqlParam.addParameter("@SaleHandleName", SqlDbType.NVarChar, 0, SaleHandleName ?? string.Empty);
                sqlParam.addParameter("@MoveInDate", SqlDbType.NVarChar, 0, MoveInDate ?? string.Empty);
                sqlParam.addParameter("@AccessCardNO", SqlDbType.NVarChar, 0, AccessCardNO ?? string.Empty);
                sqlParam.addParameter("@Remark", SqlDbType.NVarChar, 0, Remark ?? string.Empty);
                sqlParam.addParameter("@GetHouseDate", SqlDbType.NVarChar, 0, GetHouseDate ?? string.Empty);
                DataTable dt = new DataTable();
                ReturnCode returncode = DataSource.Query(sSql, sqlParam, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }

                // This follow-up is wrapped in an empty catch, so a failure in the settings lookup
                // or the charge procedure never undoes or fails the move-in already committed
                // above.
                try
                {
                    int isGet = 0;
                    if (dt.Rows.Count > 0)
                    {
                        // Column 0 of the first row is the @IsGetHouse value selected by the
                        // batch, which is 1 only when the received-house flag changed.
                        isGet = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    }
                    // The charge procedure runs only when this System_ParamValue row exists. A
                    // missing row counts as switched off.
                    string findsql = "select 1 from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350027' and ParamValueID = 1 and ParamValue='1'";
                    DataTable dts = new DataTable();
                    DataSource.Query(findsql, null, dts);
                    // Both conditions must hold. For example, re-saving a house with the same
                    // IsGetHouse value gives isGet 0, so the procedure is skipped even when the
                    // setting is on.
                    if (dts.Rows.Count > 0 && isGet == 1)
                    {
                        ParameterList param = new ParameterList();
                        param.addParameter("@UserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
                        param.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                        param.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                        param.addParameter("@IsGetHouse", SqlDbType.Int, 0, IsGetHouse);

                        // Runs with the current user, the house, the customer and the new
                        // IsGetHouse value. Its outcome is not checked.
                        DataSource.RunProc("Charge_Charge_UpdateGetHouse", param);
                    }
                }
                catch
                { }
                // Called only after the save and the optional charge step succeed, since an
                // earlier exception jumps straight to the outer catch.
                new HouseInfo().ClearHouseCache(2, 0);
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        /// <summary>
        /// 撤消入伙前检查
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public bool BeforeStopMoveIn(long HouseID)
        {
            // Defaults to true, so the answer stays true when the query returns no rows or a zero
            // count.
            bool result = true;
            try
            {
                DataTable dt = new DataTable();
                // @MaxHistroyID is the newest active move-in row for the house. Payments count
                // only when they are not cancelled and their charge detail appears in the backup
                // table under that ID and house. With no active row the variable is null, nothing
                // matches, and the count is 0.
                string sSql = " declare @MaxHistroyID bigint \r\n"
               + "select @MaxHistroyID = MAX(ID) from  Wygl_Tenement_MoveInMaster with(nolock) where MoveInFlag='0' and HouseID=" + HouseID + " \r\n"
               + "select count(*) as PayCount from Wygl_Charge_ChargePayment with(nolock) where  IsCanceled= '0'  and chargedetailid in (SELECT OldCustomerChargeDetailid FROM  Wygl_Charge_CustomerChargeDetail_Backup with(nolock) WHERE tenementsalesid=@MaxHistroyID and HouseID=" + HouseID + ")  \r\n";
                ReturnCode returncode = DataSource.Query(sSql, null, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }

                // Any positive payment count blocks cancellation: the method returns false, and
                // StopMoveIn itself does not perform this check.
                if (dt.Rows.Count > 0)
                {
                    if (int.Parse(dt.Rows[0]["PayCount"].ToString()) > 0)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception err)
            { throw new Exception(err.Message); }

            return result;

        }
        /// <summary>
        /// 撤消入伙
        /// </summary>
        /// <param name="HouseID"></param>
        public void StopMoveIn(long HouseID, int DealUserID)
        {
            // StopMoveIn runs the cancellation without first calling BeforeStopMoveIn, so callers
            // that need the payment check must call that method first.
            try
            {
                // The old flag and customer are read before any update, because the updates below
                // retire every move-in row for the house and the later log and customer touch need
                // the earlier values. The room status keeps its first character and zeroes the
                // other nine. The detail row rebuilds the original with '1' in position two. The
                // log copies HouseID from the newest move-in row (top 1 by ID desc) and records 0
                // to 1. The final select of @OldGetHouse is the batch's only result set.
                string sSql = "declare @MaxHistroyID bigint \r\n"
                + "declare @CustomerChargeDetailID bigint  \r\n"
                + "declare @ModifyDetailInfo varchar(8000) \r\n"
                + "declare @BeforeChargeSum	decimal(18,2)  \r\n"
                + "declare @BeforeDiscount decimal(18,2) \r\n"
                + "declare @BeforeBalance decimal(18,2) \r\n"
                + "declare @OldCustomerID bigint \r\n"
                + "create table #TempTable( \r\n"
                + "ID	bigint default 0 \r\n"
                + ") \r\n"
                + " set xact_abort on \n begin transaction \n"
                + " \n"
                + "  declare @OldGetHouse int"
                + "  select @OldGetHouse=ISNULL(IsGetHouse,0),@OldCustomerID=CustomerID from Wygl_Tenement_MoveInMaster with(nolock) "
                + "  where HouseID=" + HouseID + " and MoveInFlag='0' "
                + "  select @OldGetHouse=ISNULL(@OldGetHouse,0)"
                + " update Wygl_Tenement_ResidentMaster set  IsMoveOut='1' where HouseID=" + HouseID + " \n"
                + " update Wygl_Tenement_MoveInMaster set MoveInFlag='1' where HouseID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " update CRM_RoomInfo set RoomStatus = substring(RoomStatus,1,1)+'000000000' where HouseID = " + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " insert into Wygl_Tenement_MoveInMaster_Log(HouseID,BeforeMoveFlag,AfterMoveFlag,BeforeStatus,AfterStatus,UpdateTime,UserID,Remark) \n"
                + " select top 1 HouseID,0,1,@OldGetHouse,0,getdate()," + DealUserID + ",'入伙撤消' \n"
                + "  from Wygl_Tenement_MoveInMaster where HouseID=" + HouseID + " order by ID desc \n"
                + " insert into CRM_RoomStatusDetail(HouseID,SubjectCode,OrgRoomStatus,NowRoomStatus,OpDate,DealUserID,SubjectDate) \n "
                + " select HouseID,'入伙撤消',substring(RoomStatus,1,1)+'1'+substring(RoomStatus,3,8),RoomStatus,getdate()," + DealUserID + ",getDate() from CRM_RoomInfo with(nolock) where HouseID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " update CRM_HouseInfo set LastUpdateUserID=" + DealUserID + " where ID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " update CRM_RoomInfo set LastUpdateDateTime=GETDATE() where HouseID=" + HouseID + " \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + " UPDATE Wygl_Tenement_CustomerInfo SET UpdateUserID = " + DealUserID + ",UpdateDate=GETDATE(),LastUpdateDateTime=GETDATE() WHERE  ID =@OldCustomerID \n"
                + " if @@Error<>0 \n"
                + " begin \n"
                + "  rollback transaction \n"
                + " end \n"
                + "select @OldGetHouse as IsGetHouse "
                + " commit transaction \r\n";
                DataTable dt = new DataTable();
                ReturnCode returncode = DataSource.Query(sSql, null, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }

                // The charge step is best-effort, as in AddMoveIn: any exception is swallowed, so
                // the cancellation stays committed.
                try
                {
                    int isGet = 0;
                    if (dt.Rows.Count > 0)
                    {
                        // isGet is the received-house flag the active row had before cancellation,
                        // so the charge procedure runs only for houses that had been marked
                        // received.
                        isGet = PublicFuction.CNullToInt(dt.Rows[0][0]);
                    }
                    string findsql = "select 1 from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350027' and ParamValueID = 1 and ParamValue='1'";
                    DataTable dts = new DataTable();
                    DataSource.Query(findsql, null, dts);
                    if (dts.Rows.Count > 0 && isGet == 1)
                    {
                        ParameterList param = new ParameterList();
                        param.addParameter("@UserID", SqlDbType.BigInt, 0, Ado.SystemUsers.UserID);
                        param.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                        // Customer 0 and flag 0 are passed, because after cancellation no active
                        // customer or received status remains for the house.
                        param.addParameter("@CustomerID", SqlDbType.BigInt, 0, 0);
                        param.addParameter("@IsGetHouse", SqlDbType.Int, 0, 0);

                        DataSource.RunProc("Charge_Charge_UpdateGetHouse", param);
                    }
                }
                catch
                { }
                // The cache is cleared only after a successful cancellation batch.
                new HouseInfo().ClearHouseCache(2, 0);
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }

        #region 是否存在入伙(新增)
        /// <summary>
        /// 是否存在入伙
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable IsExitMoveIn(int HouseID)
        {
            // Returns one row in every branch. It holds a null Flag column when no sale has status
            // '1' or no active move-in exists, and an unnamed column holding 1 when both exist.
            // Callers should therefore read column 0 by position, not by name.
            try
            {
                // The house's int ID is inlined as a numeric literal, so no parameters are needed.
                string sSql = " if not exists(select 1 from Wygl_Tenement_Sales with(nolock) where HouseID=" + HouseID + " and TenementStatus='1') \n"
                    + " begin \n"
                    + " select null as Flag \n"
                    + " end \n"
                    + " else \n" + " begin \n"
                    + " if not exists(select * from Wygl_Tenement_MoveInMaster with(nolock) where HouseID=" + HouseID + " and MoveInFlag='0') \n"
                    + " begin \n"
                    + " select null as Flag \n"
                    + " end \n"
                    + " else \n"
                    + " begin \n"
                    + " select 1  \n"
                    + " end \n"
                    + " end \n";
                // The result is returned as loaded, and interpreting null versus 1 is left to the
                // caller.
                DataTable dt = new DataTable();
                ReturnCode returncode = DataSource.Query(sSql, null, dt);
                if (returncode.Code < 0)
                {
                    throw new Exception(returncode.Message);
                }
                return dt;
            }
            catch (Exception err)
            { throw new Exception(err.Message); }
        }
        #endregion
    }
}
