/*
 * Moves receivable charge-detail rows of one house from one customer to another when a property
 * changes hands or someone moves in, and supplies the queries and checks used around that work.
 * The query methods return DataTables joined from Wygl_Charge_CustomerChargeDetail and its
 * customer, house, standard, meter and item tables. The Do methods read those rows and parse a
 * '#'-separated TransferInfo string, then reassign, split or skip each row by comparing the
 * transfer date with the row's calc period. A split backs up the row, rewrites it, adds the
 * counterpart row, then stamps the backup with new IDs, in that order.
 */
using System;
using System.Web;
using System.Data;
using Newtonsoft.Json;

using System.Collections.Generic;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// Holds no fields: every method builds its own ParameterList and goes through DataSource, and
    /// the web session supplies the operator's UserID, so an instance carries nothing between
    /// calls.
    /// </summary>
    public class CustomerChargeTransfer
    {
        public CustomerChargeTransfer()
        {
        }

        #region 应收房产客户转资
        /// <summary>
        /// Convenience overload: the empty ChargeItemID makes the three-argument version skip the
        /// charge-item filter, so rows of every qualifying item are returned.
        /// </summary>
        public DataTable QueryGeneralCharge(string HouseID, string CustomerID)
        {
            return QueryGeneralCharge(HouseID, CustomerID,"");
        }
        /// <summary>
        /// Lists one customer's rows for one house that are checked (ischeck = 1), marked
        /// pre-charge (f.IsPre = 1) and have an IsPaid other than 2, with display columns and an
        /// IsBpm flag. DoCustomerChargeTransfer and DoCustomerChargeTransferNew both read their
        /// rows from here, so changing this filter changes which rows they can transfer.
        /// </summary>
        public DataTable QueryGeneralCharge(string HouseID, string CustomerID,string ChargeItemID)
        {
            ParameterList prmList = new ParameterList();
            // The default filter keeps only charge item types '1', '2' and '3'; the customer is
            // restricted by @QueryCustomerID, not by the @CustomerID declared inside the SQL
            // batch.
            string strWhere = " where f.IsPre = 1 and f.ChargeItemTypeID in ('1','2','3') and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@QueryCustomerID";
            // System parameter 30350297 is read on every call; when it converts to 1 the type
            // restriction is replaced by the broader filter below. QueryGeneralChargeItem,
            // QueryHouseGeneralCharge and QueryGeneralCharge2 use the same switch.
            int IsSubtotal = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30350297", "1"));
            if (IsSubtotal == 1)
            {
                strWhere = " where f.IsPre = 1 and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@QueryCustomerID";
            }
            if (!string.IsNullOrEmpty(ChargeItemID))
            {
                // ChargeItemID may hold several IDs separated by commas, which dbo.f_splitstr
                // expands into rows; for example "12,15" limits results to charge items 12 and 15.
                // The whole list travels as one VarChar parameter.
                strWhere = strWhere + " and f.ID in(SELECT F1 FROM dbo.f_splitstr(@ChargeItemIDs,',')) ";
                prmList.addParameter("@ChargeItemIDs", SqlDbType.VarChar, 0, ChargeItemID);
            }
            // Rows come back by house order string, charge standard and period start, and the SQL
            // assembly below appends y.OrderID, d.MeterTypeID and d.OrderID as further
            // tie-breakers. DoCustomerChargeTransferNew pairs TransferInfo entries with rows by
            // position, so this ordering decides which entry each row receives.
            string strOrderby = " order by  y.orderstr,a.chargeid,a.calcstartdate  ";
            // The first statement of the batch assigns @CustomerID from the house's sale record
            // with TenementStatus '1'; the second statement returns the detail rows. IsBpm is 1
            // when the row appears in a discount workflow that is not cancelled and has
            // IsSubmitCheck 1 or 3, and NULL when the subquery finds nothing.
            string strSQL = @" declare @CustomerID bigint 
 select @CustomerID=b.id  from Wygl_Tenement_Sales a  with (nolock)  left join Wygl_Tenement_CustomerInfo b with (nolock) on a.CustomerID = b.ID  left join CRM_HouseInfo c with (nolock) on c.ID = a.BelongHouseID  where a.HouseID =@HouseID and a.TenementStatus='1' 
select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName, (SELECT 1FROM Wygl_BPM_ShouldChargeDiscount aa with (nolock)LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail bb  with (nolock) ON aa.TaskID = bb.TaskID  WHERE aa.IsCanceled = 0 AND aa.IsSubmitCheck IN(1,3)AND bb.ChargeDetailID=a.ID) as IsBpm  from Wygl_Charge_CustomerChargeDetail a  with (nolock) 
left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID 
left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID 
" + strWhere + strOrderby + ",y.OrderID,d.MeterTypeID,d.OrderID";

            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            prmList.addParameter("@QueryCustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            // The ReturnCode is not examined; the caller gets only the DataTable and no status.
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }

        //查询表格有多少费项
        public DataTable QueryGeneralChargeItem(string HouseID, string CustomerID)
        {
            // Lists the distinct charge items, by ID and name, among the rows QueryGeneralCharge
            // would return for the same house and customer. The where clause and the parameter
            // switch copy that method's, so both must change together for the item list to keep
            // matching the detail rows.
            string strWhere = " where f.IsPre = 1 and f.ChargeItemTypeID in ('1','2','3') and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@QueryCustomerID";
            int IsSubtotal = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30350297", "1"));
            if (IsSubtotal == 1)
            {
                strWhere = " where f.IsPre = 1 and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@QueryCustomerID";
            }
            // The batch matches QueryGeneralCharge's but has no ordering and no IsBpm column, and
            // DISTINCT collapses the many detail rows of one item to a single line. In every query
            // of this class a row whose standard has no charge item is dropped, because the
            // left-joined f.IsPre is NULL and fails f.IsPre = 1.
            string strSQL = @" declare @CustomerID bigint 
 select @CustomerID=b.id  from Wygl_Tenement_Sales a  
 left join Wygl_Tenement_CustomerInfo b on a.CustomerID = b.ID 
 left join CRM_HouseInfo c on c.ID = a.BelongHouseID  
 where a.HouseID =@HouseID and a.TenementStatus='1' 
 select distinct f.ID as ChargeItemID,f.ChargeItemName 
 from Wygl_Charge_CustomerChargeDetail a  with (nolock) 
left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID 
left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID 
" + strWhere;

            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            prmList.addParameter("@QueryCustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }

        /// <summary>
        /// Returns the checked, not fully settled pre-charge rows of one house that belong to any
        /// customer other than RentCustomerID and carry no frozen amount, with the same display
        /// columns and IsBpm flag as QueryGeneralCharge.
        /// </summary>
        public DataTable QueryHouseGeneralCharge(string HouseID, string RentCustomerID)
        {
            string strSQL = @"select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName 
,(SELECT 1FROM Wygl_BPM_ShouldChargeDiscount aa with (nolock)LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail bb  with (nolock) ON aa.TaskID = bb.TaskID  WHERE aa.IsCanceled = 0 AND aa.IsSubmitCheck IN(1,3)AND bb.ChargeDetailID=a.ID) as IsBpm  from Wygl_Charge_CustomerChargeDetail a   with (nolock) 
     left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id 
     left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID 
     left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID 
     left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID 
     left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID 
     left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID 
";
            // As in the other queries, value 1 drops the item type filter; any other value keeps
            // only types '1' and '2', leaving out '3', which QueryGeneralCharge admits.
            int IsSubtotal = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30350297", "1"));
            if (IsSubtotal == 1)
            {
                // The where clause is appended straight onto the select text, so each fragment
                // starts with "where" and ends with a line break for the clause added next.
                strSQL += "where f.IsPre = 1 and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid <>@RentCustomerID \r\n";
            }
            else
            {
                strSQL += "where f.IsPre = 1 and f.ChargeItemTypeID in ('1','2') and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid <>@RentCustomerID \r\n";
            }
            // isnull treats a NULL FrozenChargeSum as 0, so rows never frozen pass and any row
            // with a non-zero frozen amount is left out; the SQL line comment ends at the \r\n.
            strSQL += " and isnull(a.FrozenChargeSum,0)=0 --不包括挂帐的 \r\n";//剔除挂账的

            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            prmList.addParameter("@RentCustomerID", SqlDbType.BigInt, 0, RentCustomerID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }
        /// <summary>
        /// 应收明细转资计算
        /// </summary>
        /// <param name="HouseID">房产ID</param>
        /// <param name="NewCustomerID">新客户id</param>
        public DataTable QueryGeneralCharge2(string HouseID, string NewCustomerID)
        {
            // Gives the candidate rows for a whole-house transfer. There is no customer filter, so
            // rows of every customer on the house appear. A row's unpaid remainder must not equal
            // DelaySum, and it must still owe principal: ActualChargeSum - FrozenChargeSum -
            // PaidChargeSum - (DelaySum - DelayDiscount - DelayPaidSum) > 0. For example 500 - 0 -
            // 200 - (30 - 10 - 0) = 280 keeps a row, while 500 - 0 - 480 - 20 = 0 drops it.
            string strWhere = " where f.IsPre = 1 and f.ChargeItemTypeID in ('1','2','3') and a.IsPaid <> 2 and a.ischeck=1 AND (ActualChargeSum-PaidChargeSum) <> DelaySum AND (ActualChargeSum - FrozenChargeSum - PaidChargeSum - (DelaySum - DelayDiscount - DelayPaidSum))>0 and y.id= @HouseID \r\n";
            // Value 1 of the system parameter removes only the ChargeItemTypeID restriction; the
            // outstanding-amount conditions stay in both variants.
            int IsSubtotal = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("30350297", "1"));
            if (IsSubtotal == 1)
            {
                strWhere = " where f.IsPre = 1 and a.IsPaid <> 2 and a.ischeck=1 AND (ActualChargeSum-PaidChargeSum) <> DelaySum AND (ActualChargeSum - FrozenChargeSum - PaidChargeSum - (DelaySum - DelayDiscount - DelayPaidSum))>0 and y.id= @HouseID \r\n";
            }
            // Uses the same ordering as QueryGeneralCharge. DoCustomerChargeTransfer2 looks up
            // entries by detail ID, so for it this order only sets the sequence of writes.
            string strOrderby = " order by  y.orderstr,a.chargeid,a.calcstartdate  ";
            string strSQL = @" declare @CustomerID bigint 
 select @CustomerID=b.id  from Wygl_Tenement_Sales a  with (nolock)  left join Wygl_Tenement_CustomerInfo b with (nolock) on a.CustomerID = b.ID  left join CRM_HouseInfo c with (nolock) on c.ID = a.BelongHouseID  where a.HouseID =@HouseID and a.TenementStatus='1' 
select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName ,d.MeterID MeterName from Wygl_Charge_CustomerChargeDetail a  with (nolock) 
left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID 
left join Wygl_Charge_HouseMeter d  with (nolock) on  a.MeterID = d.ID 
left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID 
" + strWhere + strOrderby + ",y.OrderID,d.MeterTypeID,d.OrderID";

            // Only @HouseID is bound; the batch references no other parameter.
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }
        /// <summary>
        /// Returns the incoming customer's rows for DoCustomerChargeTransferForMoveIn: only charge
        /// item type '1', with no meter join, no IsBpm column and no parameter switch. The ORDER BY
        /// fixes the row sequence that the move-in transfer pairs with TransferInfo entries by
        /// position.
        /// </summary>
        public DataTable QueryGeneralChargeForMoveIn(string HouseID, string CustomerID, string MoveInDate)
        {
            string strSQL;
            strSQL = @" select a.*,b.customername,e.HouseName MainHouseName,y.resid,c.chargename,y.HouseName from Wygl_Charge_CustomerChargeDetail a  with (nolock) 
left join wygl_tenement_customerinfo b  with (nolock) on a.customerid = b.id 
left join CRM_HouseInfo y  with (nolock) on a.HouseID = y.ID 
left join Wygl_Charge_ChargeStandard c  with (nolock) on a.ChargeID = c.ID 
left join CRM_HouseInfo e  with (nolock) on b.HouseID = e.ID 
left join Wygl_Charge_ChargeItem f  with (nolock) on f.id = c.ChargeItemID 
 where f.IsPre = 1 and f.ChargeItemTypeID = '1' and a.IsPaid <> 2 and a.ischeck=1 and y.id= @HouseID and a.customerid=@CustomerID 
 order by  y.orderstr,a.chargeid,a.calcstartdate  ,y.OrderID ";

            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            prmList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }
        /// <summary>
        /// Splits or reassigns the old customer's selected rows of one house to NewCustomerID.
        /// TransferInfo is "date#entry#entry...", and each entry is "mode&amp;amount&amp;detailID":
        /// mode "0" prorates by days, "1" takes amount as the old customer's share. Rows named in
        /// no entry, or locked by a discount, modify or late-fee workflow or an unreceived bank
        /// collection, are skipped. Mode goes to UpdateTenementSalesID to pick the sales or rent
        /// table.
        /// </summary>
        public bool DoCustomerChargeTransfer(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            string strTransferDateTime = "";
            if ((TransferInfo != null) && (TransferInfo.Length > 0))
            {
                // Segment 0 is the transfer date; an empty segment falls back to today in
                // yyyy-MM-dd form below.
                strTransferDateTime = TransferInfo.Split(new char[] { '#' })[0];
            }
            if ((strTransferDateTime == null) || (strTransferDateTime.Length == 0))
            {
                strTransferDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            // A null TransferInfo passes the check above but makes this Split throw, so callers
            // must supply a string; with no '#' the array has a single element and no row is
            // selected.
            string[] SelectedChargeArray = TransferInfo.Split(new char[] { '#' });
            System.Collections.Generic.Dictionary<string, string> SelectedChargeDict = new System.Collections.Generic.Dictionary<string, string>();
            // Index 0 is the date, so entries start at 1. Each entry is keyed by its third '&'
            // field, the detail ID. A repeated ID keeps the first entry, empty segments are
            // ignored, and an entry with fewer than three fields throws IndexOutOfRangeException.
            for (int i = 1; i <= SelectedChargeArray.Length - 1; i++)
            {
                if (!string.IsNullOrEmpty(SelectedChargeArray[i]))
                {
                    if (!SelectedChargeDict.ContainsKey(SelectedChargeArray[i].Split(new char[] { '&' })[2]))
                    {
                        SelectedChargeDict.Add(SelectedChargeArray[i].Split(new char[] { '&' })[2], SelectedChargeArray[i]);
                    }
                }
            }

            ReturnCode rsCode = new ReturnCode();
            rsCode.Code = 0;
            // All rows are read once before any write, so changes made for one row are not
            // reflected in the values read for later rows.
            DataTable dtCustomerCharge = this.QueryGeneralCharge(HouseID, OldCustomerID);
            string oldID = "";
            foreach (DataRow dr in dtCustomerCharge.Rows)
            {
                string ID = dr["ID"].ToString();
                // Only rows the user picked take part; every other row of the old customer stays
                // as it is.
                if (!SelectedChargeDict.ContainsKey(ID))
                {
                    continue;
                }
                // Rows tied to an open discount, modify or late-fee workflow, or sitting in a bank
                // collection not yet received, stay with the old customer without any message back
                // to the caller.
                if (new ShouldChargeDiscount().IsInDiscountBPM(ID))
                {
                    continue;
                }
                if (IsChargeInRemittingBank(ID) == "1")
                {
                    continue;
                }
                //修改单
                if (GetInModifyBPM(ID) != "")
                {
                    continue;
                }
                //违约金
                if (GetInDelayBPM(ID) != "")
                {
                    continue;
                }
                // Names longer than 10 characters are cut to their first 6 plus "..."; a
                // 12-character name becomes 6 characters and the ellipsis, while names of 7 to 10
                // characters pass unchanged. The result ends up in the transfer remark of each
                // added row.
                string CustomerName = dr["CustomerName"].ToString().Length > 10 ? dr["CustomerName"].ToString().Substring(0, 6) + "..." : dr["CustomerName"].ToString();
                string HouseName = dr["HouseName"].ToString();
                string ChargeName = dr["ChargeName"].ToString();
                // ShouldChargeDate keeps dashes while the period bounds use dots; the stored
                // procedures later receive all of these strings as VarChar(10) parameters.
                string ShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                // The direct casts require CalcStartDate and CalcEndDate to be non-null DateTime
                // values; DBNull would throw InvalidCastException here.
                DateTime CalcStartDate = (DateTime)dr["CalcStartDate"];
                DateTime CalcEndDate = (DateTime)dr["CalcEndDate"];
                // The transfer date is parsed with the current culture once per row; text that
                // does not parse throws FormatException and stops the loop after earlier rows were
                // already written.
                DateTime TransferDateTime = DateTime.Parse(strTransferDateTime);
                string Amount = dr["Amount"].ToString();
                string Price = dr["Price"].ToString();
                string ActualChargeSum = dr["ActualChargeSum"].ToString();
                string IsCheck = dr["IsCheck"].ToString();
                string CheckUserID = dr["CheckUserID"].ToString();
                string CheckDate = PublicFuction.CNullToDate(dr["CheckDate"]).ToString("yyyy-MM-dd");
                string Discount = dr["Discount"].ToString();
                string IsPaid = dr["IsPaid"].ToString();
                string ChargeItemID = dr["ChargeItemID"].ToString();
                string ChargeID = dr["ChargeID"].ToString();
                string ChargeSource = dr["ChargeSource"].ToString();
                string PaidChargeSum = dr["PaidChargeSum"].ToString();
                decimal FrozenChargeSum = PublicFuction.CNullToDec(dr["FrozenChargeSum"]);
                decimal DelaySum = PublicFuction.CNullToDec(dr["DelaySum"]);
                decimal DelayDiscount = PublicFuction.CNullToDec(dr["DelayDiscount"]);
                decimal DelayPaidSum = PublicFuction.CNullToDec(dr["DelayPaidSum"]);
                decimal ChargeSum = PublicFuction.CNullToDec(dr["ChargeSum"].ToString());
                string CDTMSelects = "0";
                // Field 0 of this row's entry is the mode and field 1 the manual old-customer
                // amount, which decimal.Parse reads only when the mode is "1".
                CDTMSelects = SelectedChargeDict[ID].Split(new char[] { '&' })[0];
                string chargeDetailMode = SelectedChargeDict[ID].Split(new char[] { '&' })[1];
                long backUpID = 0;
                decimal iii = decimal.Parse(ActualChargeSum) - (DelaySum - DelayDiscount - DelayPaidSum);
                // Case 1: the transfer date is after the period start, on or before its end, and
                // nothing is frozen, so the period is split. The old row is cut to end the day
                // before the transfer and keeps the old share plus Discount. A new row for
                // NewCustomerID runs from the transfer date to the old end date and carries the
                // remainder.
                if ((TransferDateTime > CalcStartDate) && (TransferDateTime <= CalcEndDate) && FrozenChargeSum <= 0)
                {
                    // The backup is written first so it holds the row's values before the update
                    // below; backUpID links the later stamping calls to it.
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    // Example with mode "0": ActualChargeSum is 310 for 1 to 31 January, the
                    // transfer is on 11 January and Discount is 0. CalcOldCustomerCharge gives 310
                    // * 10 / 31 = 100.0, so the old row is rewritten with 100 ending 10 January,
                    // and the new row gets 210 from 11 January.
                    if (IsPaid == "0")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(decimal.Parse(ActualChargeSum), CalcStartDate, CalcEndDate, TransferDateTime);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                    else if (IsPaid == "1")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(decimal.Parse(ActualChargeSum), CalcStartDate, CalcEndDate, TransferDateTime);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        decimal oldPaidChargeSum = decimal.Parse(PaidChargeSum);
                        // Discount is taken back off so the paid amount is compared with the bare
                        // share; with a share of 100 and 150 paid, the else branch runs.
                        if (oldPaidChargeSum < (OldChargeSum - decimal.Parse(Discount)))
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                        else
                        {
                            //计算新费用
                            OldChargeSum = oldPaidChargeSum;
                            // Continuing the example: 150 paid of 310 gives the old row 150 plus
                            // Discount and the new row 310 - 150 = 160.
                            NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                            OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                            oldPaidChargeSum = decimal.Parse(PaidChargeSum);
                            decimal oldRowPaidChargeSum = oldPaidChargeSum - OldChargeSum;
                            oldPaidChargeSum = OldChargeSum;
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                    }
                    // These stamps run for every case-1 row, including one whose IsPaid is neither
                    // "0" nor "1" and so received no update or add. UpdateNewChargeDetailID takes
                    // the house's highest detail ID as the row just added, so it has to follow
                    // CustomerChargeDetailAdd with no other insert for the house in between.
                    rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if ((TransferDateTime <= CalcStartDate) && FrozenChargeSum <= 0)
                {
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    if (IsPaid == "1")
                    {
                        decimal NewChargeSum = decimal.Parse(PaidChargeSum);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        decimal OldChargeSum = decimal.Parse(ActualChargeSum) - decimal.Parse(PaidChargeSum);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate,sCalcEndDate, ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    }
                    else
                    {
                        // An unpaid row simply changes owner through ExecuteChangeCustomer; the
                        // backup is made, but no NewCustomerChargeDetailID is stamped, since no
                        // row was added.
                        oldID = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        rsCode = this.ExecuteChangeCustomer(oldID, NewCustomerID, ID);
                    }
                    // The sales or rent ID is stamped in both sub-cases.
                    rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if ((TransferDateTime > CalcEndDate) && FrozenChargeSum <= 0)
                {
                    if (CDTMSelects == "1")
                    {
                        rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                        decimal OldChargeSum = decimal.Parse(chargeDetailMode);
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                        rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                    }
                }
            }
            // rsCode is reassigned by every call, so only the most recent operation decides the
            // result; when no row was processed it is still 0 and the method returns true.
            if (rsCode.Code < 0)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 获取应收减免流程单列表
        /// </summary>
        /// <param name="ids">收费明细Id</param>
        public string GetInDiscountBPM(string ids)
        {
            // Returns the distinct numbers of open discount workflows (not cancelled,
            // IsSubmitCheck 1 or 3) that include any of the comma-separated detail IDs. Each
            // number is bracketed and the list is joined by commas, e.g. "[A1],[B2]". An empty
            // string means none, which is how callers test it.
            string InDiscountBPM = "";

            string strSql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,','))";
            DataTable dt = new DataTable();
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            DataSource.Query(strSql, prmList, dt);

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    InDiscountBPM = InDiscountBPM + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (InDiscountBPM.Length > 0)
            {
                // Drops the trailing comma left by the loop; the length check keeps an empty
                // result empty.
                InDiscountBPM = InDiscountBPM.Substring(0, InDiscountBPM.Length - 1);
            }
            return InDiscountBPM;
        }
        /// <summary>
        /// 获取应收修改流程单列表
        /// </summary>
        /// <param name="ids">收费明细Id</param>
        public string GetInModifyBPM(string ids)
        {
            // Builds the same result format as GetInDiscountBPM from the modify workflow tables;
            // DoCustomerChargeTransfer and DoCustomerChargeTransfer2 skip a row whenever this
            // returns anything.
            string InDiscountBPM = "";

            // The join is a LEFT JOIN, but the b.ChargeDetailID test in WHERE discards workflows
            // without detail lines, so only workflows that list one of the IDs count.
            string strSql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeModify a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeModifyInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,','))";
            DataTable dt = new DataTable();
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            DataSource.Query(strSql, prmList, dt);

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    InDiscountBPM = InDiscountBPM + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (InDiscountBPM.Length > 0)
            {
                InDiscountBPM = InDiscountBPM.Substring(0, InDiscountBPM.Length - 1);
            }
            return InDiscountBPM;
        }
        /// <summary>
        /// 获取违约金减免流程单列表
        /// </summary>
        /// <param name="ids">收费明细Id</param>
        public string GetInDelayBPM(string ids)
        {
            // Builds the same result format from the late-fee discount workflow tables, and the
            // same two transfer methods skip a row when it is non-empty.
            string InDiscountBPM = "";

            string strSql = @"SELECT distinct a.Number
                            FROM Wygl_BPM_ShouldChargeDelayDiscount a with (nolock) 
                            LEFT JOIN Wygl_BPM_ShouldChargeDelayDiscountInfoDetail b  with (nolock) ON a.TaskID = b.TaskID
                            WHERE a.IsCanceled = 0 AND a.IsSubmitCheck IN(1,3)
                            AND b.ChargeDetailID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,','))";
            DataTable dt = new DataTable();
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            DataSource.Query(strSql, prmList, dt);

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    InDiscountBPM = InDiscountBPM + "[" + PublicFuction.CNullToStr(dt.Rows[i][0]) + "],";
                }
            }
            if (InDiscountBPM.Length > 0)
            {
                InDiscountBPM = InDiscountBPM.Substring(0, InDiscountBPM.Length - 1);
            }
            return InDiscountBPM;
        }
        /// <summary>
        /// 应收明细转资
        /// </summary>
        public bool DoCustomerChargeTransferNew(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            // Works like DoCustomerChargeTransfer but with no selection and no workflow or bank
            // checks: every row QueryGeneralCharge returns for the old customer is processed, and
            // the k-th row uses the k-th entry after the date. The unpaid late fee, DelaySum -
            // DelayDiscount - DelayPaidSum, is also kept out of the prorated base.
            string strTransferDateTime = "";
            if ((TransferInfo != null) && (TransferInfo.Length > 0))
            {
                strTransferDateTime = TransferInfo.Split(new char[] { '#' })[0];
            }
            if ((strTransferDateTime == null) || (strTransferDateTime.Length == 0))
            {
                strTransferDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            ReturnCode rsCode = new ReturnCode();
            rsCode.Code = 0;
            DataTable dtCustomerCharge = this.QueryGeneralCharge(HouseID, OldCustomerID);
            string oldID = "";
            int ii = 0;
            foreach (DataRow dr in dtCustomerCharge.Rows)
            {
                string ID = dr["ID"].ToString();
                string CustomerName = dr["CustomerName"].ToString().Length > 10 ? dr["CustomerName"].ToString().Substring(0, 6) + "..." : dr["CustomerName"].ToString();
                string HouseName = dr["HouseName"].ToString();
                string ChargeName = dr["ChargeName"].ToString();
                string ShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                DateTime CalcStartDate = (DateTime)dr["CalcStartDate"];
                DateTime CalcEndDate = (DateTime)dr["CalcEndDate"];
                DateTime TransferDateTime = DateTime.Parse(strTransferDateTime);
                string Amount = dr["Amount"].ToString();
                string Price = dr["Price"].ToString();
                // Read through CNullToDec here, while the sibling methods pass the column's text
                // to decimal.Parse.
                decimal ActualChargeSum = PublicFuction.CNullToDec(dr["ActualChargeSum"]);//ActualChargeSum可能为空
                string IsCheck = dr["IsCheck"].ToString();
                string CheckUserID = dr["CheckUserID"].ToString();
                string CheckDate = PublicFuction.CNullToDate(dr["CheckDate"]).ToString("yyyy-MM-dd");
                string Discount = dr["Discount"].ToString();
                string IsPaid = dr["IsPaid"].ToString();
                string ChargeItemID = dr["ChargeItemID"].ToString();
                string ChargeID = dr["ChargeID"].ToString();
                string ChargeSource = dr["ChargeSource"].ToString();
                string PaidChargeSum = dr["PaidChargeSum"].ToString();
                decimal FrozenChargeSum = PublicFuction.CNullToDec(dr["FrozenChargeSum"]);
                decimal DelaySum = PublicFuction.CNullToDec(dr["DelaySum"]);
                decimal DelayDiscount = PublicFuction.CNullToDec(dr["DelayDiscount"]);
                decimal DelayPaidSum = PublicFuction.CNullToDec(dr["DelayPaidSum"]);
                string CDTMSelects = "0";
                // ii counts rows, so the first row reads segment 1. TransferInfo must hold at
                // least as many entries as there are rows, in the query's order, or the indexing
                // throws IndexOutOfRangeException.
                ii++;
                CDTMSelects = TransferInfo.Split(new char[] { '#' })[ii].Split(new char[] { '&' })[0];
                string chargeDetailMode = TransferInfo.Split(new char[] { '#' })[ii].Split(new char[] { '&' })[1];
                long backUpID = 0;
                decimal iii = ActualChargeSum - (DelaySum - DelayDiscount - DelayPaidSum);

                // Case 1 example with mode "0": ActualChargeSum is 330 with an unpaid late fee of
                // 20, the period runs 1 to 31 January, the transfer is 11 January and Discount is
                // 0. The base 310 prorates to 100, and adding the late fee back gives an old share
                // of 120. The new row gets 330 - 120 = 210, and the old row is updated with 120 -
                // 20 = 100.
                if ((TransferDateTime > CalcStartDate) && (TransferDateTime <= CalcEndDate) && FrozenChargeSum <= 0)
                {
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    if (IsPaid == "0")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(ActualChargeSum - (DelaySum - DelayDiscount - DelayPaidSum), CalcStartDate, CalcEndDate, TransferDateTime);
                            OldChargeSum = OldChargeSum + (DelaySum - DelayDiscount - DelayPaidSum);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = ActualChargeSum - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);

                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, (OldChargeSum - (DelaySum - DelayDiscount - DelayPaidSum)).ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                    else if (IsPaid == "1")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(ActualChargeSum - (DelaySum - DelayDiscount - DelayPaidSum), CalcStartDate, CalcEndDate, TransferDateTime);
                            OldChargeSum = OldChargeSum + (DelaySum - DelayDiscount - DelayPaidSum);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = ActualChargeSum - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        decimal oldPaidChargeSum = decimal.Parse(PaidChargeSum);
                        // The paid amount is compared with the share without Discount but
                        // including the late fee; when it reaches the share, the paid amount
                        // becomes the old share.
                        if (oldPaidChargeSum < (OldChargeSum - decimal.Parse(Discount)))
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, (OldChargeSum - (DelaySum - DelayDiscount - DelayPaidSum)).ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                        else
                        {
                            //计算新费用
                            OldChargeSum = oldPaidChargeSum;
                            NewChargeSum = ActualChargeSum - OldChargeSum;
                            OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                            oldPaidChargeSum = decimal.Parse(PaidChargeSum);
                            decimal oldRowPaidChargeSum = oldPaidChargeSum - OldChargeSum;
                            oldPaidChargeSum = OldChargeSum;
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, (OldChargeSum - (DelaySum - DelayDiscount - DelayPaidSum)).ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                    }
                    rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if ((TransferDateTime <= CalcStartDate) && FrozenChargeSum <= 0)
                {
                    // Case 2: a paid row leaves its paid amount with the old customer and gives
                    // the new customer ActualChargeSum - PaidChargeSum - late fee, e.g. 330 - 100
                    // - 20 = 210. An unpaid row changes owner without a split.
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    if (IsPaid == "1")
                    {
                        decimal NewChargeSum = decimal.Parse(PaidChargeSum);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        decimal OldChargeSum = ActualChargeSum - decimal.Parse(PaidChargeSum) - (DelaySum - DelayDiscount - DelayPaidSum);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    }
                    else
                    {
                        oldID = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        rsCode = this.ExecuteChangeCustomer(oldID, NewCustomerID, ID);
                    }
                    rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
                else if ((TransferDateTime > CalcEndDate) && FrozenChargeSum <= 0)
                {
                    // Case 3 uses the manual amount directly, with no late-fee adjustment; mode
                    // "0" rows and frozen rows stay unchanged.
                    if (CDTMSelects == "1")
                    {
                        rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                        decimal OldChargeSum = decimal.Parse(chargeDetailMode);
                        decimal NewChargeSum = ActualChargeSum - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                        rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                    }
                }
            }
            // As in DoCustomerChargeTransfer, only the last ReturnCode is checked.
            if (rsCode.Code < 0)
            {
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// 房产转让业务
        /// </summary>
    public bool DoCustomerChargeTransfer2(string HouseID, string NewCustomerID, string TransferInfo, int Mode)
    {
        // Handles a property transfer. Rows come from QueryGeneralCharge2, so outstanding rows of
        // any customer on the house may move to NewCustomerID. TransferInfo is
        // "date#entries...#optMode#inputQueryMode", and entries are matched by detail ID and
        // checked as in DoCustomerChargeTransfer. optMode 1 adds Discount to the new customer's
        // amounts, and inputQueryMode chooses among the whole-row paths for discounted unpaid
        // rows. Amounts are based on ActualChargeSum without the unpaid late fee.
        string strTransferDateTime = "";
        if ((TransferInfo != null) && (TransferInfo.Length > 0))
        {
            strTransferDateTime = TransferInfo.Split(new char[] { '#' })[0];
        }
        if ((strTransferDateTime == null) || (strTransferDateTime.Length == 0))
        {
            // An empty date stays empty here instead of becoming today, and each row then takes
            // the third branch, where only manual entries change anything.
            strTransferDateTime = "";
        }
        int optMode = 0;
        int inputQueryMode = 0;
        int TransferInfoArrayLength = TransferInfo.Split(new char[] { '#' }).Length;
        // The last two segments are the modes. With two segments or fewer, both modes stay 0 and
        // no entry is read, so no row is selected and nothing changes.
        if (TransferInfoArrayLength > 2)
        {
            optMode = PublicFuction.CNullToInt(TransferInfo.Split(new char[] { '#' })[TransferInfoArrayLength - 2]);
            inputQueryMode = PublicFuction.CNullToInt(TransferInfo.Split(new char[] { '#' })[TransferInfoArrayLength - 1]);
        }

        string[] SelectedChargeArray = TransferInfo.Split(new char[] { '#' });
        System.Collections.Generic.Dictionary<string, string> SelectedChargeDict = new System.Collections.Generic.Dictionary<string, string>();
        if (TransferInfoArrayLength > 2)
        {
            // The loop bound excludes the two trailing mode segments so they are not taken as
            // entries.
            for (int i = 1; i <= SelectedChargeArray.Length - 3; i++)
            {
                if (!string.IsNullOrEmpty(SelectedChargeArray[i]))
                {
                    if (!SelectedChargeDict.ContainsKey(SelectedChargeArray[i].Split(new char[] { '&' })[2]))
                    {
                        SelectedChargeDict.Add(SelectedChargeArray[i].Split(new char[] { '&' })[2], SelectedChargeArray[i]);
                    }
                }
            }
        }

        ReturnCode rsCode = new ReturnCode();
        rsCode.Code = 0;
        DataTable dtCustomerCharge = this.QueryGeneralCharge2(HouseID, NewCustomerID);
        string oldID = "";
        int ii = 0;
        foreach (DataRow dr in dtCustomerCharge.Rows)
        {
            string ID = dr["ID"].ToString();
            if (!SelectedChargeDict.ContainsKey(ID))
            {
                continue;
            }
            if (new ShouldChargeDiscount().IsInDiscountBPM(ID))
            {
                continue;
            }
            if (IsChargeInRemittingBank(ID) == "1")
            {
                continue;
            }
            //修改单
            if (GetInModifyBPM(ID) != "")
            {
                continue;
            }
            //违约金
            if (GetInDelayBPM(ID) != "")
            {
                continue;
            }
            string OldCustomerID = dr["CustomerID"].ToString();
            string CustomerName = dr["CustomerName"].ToString().Length > 10 ? dr["CustomerName"].ToString().Substring(0, 6) + "..." : dr["CustomerName"].ToString();
            string HouseName = dr["HouseName"].ToString();
            string ChargeName = dr["ChargeName"].ToString();
            string ShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
            string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
            string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
            DateTime CalcStartDate = (DateTime)dr["CalcStartDate"];
            DateTime CalcEndDate = (DateTime)dr["CalcEndDate"];
            // Without a date, TransferDateTime is DateTime.MaxValue, later than any period end, so
            // only the third branch can match; the first two branches also test
            // strTransferDateTime explicitly.
            DateTime TransferDateTime = System.DateTime.MaxValue;
            if (strTransferDateTime != "")
                TransferDateTime = DateTime.Parse(strTransferDateTime);
            string Amount = dr["Amount"].ToString();
            string Price = dr["Price"].ToString();
            string ActualChargeSum = dr["ActualChargeSum"].ToString();
            string Discount = dr["Discount"].ToString();
            string IsCheck = dr["IsCheck"].ToString();
            string CheckUserID = dr["CheckUserID"].ToString();
            string CheckDate = PublicFuction.CNullToDate(dr["CheckDate"]).ToString("yyyy-MM-dd");
            decimal DelaySum = PublicFuction.CNullToDec(dr["DelaySum"]);
            decimal DelayDiscount = PublicFuction.CNullToDec(dr["DelayDiscount"]);
            decimal DelayPaidSum = PublicFuction.CNullToDec(dr["DelayPaidSum"]);
            decimal FrozenChargeSum = PublicFuction.CNullToDec(dr["FrozenChargeSum"]);
            string IsPaid = dr["IsPaid"].ToString();
            string ChargeItemID = dr["ChargeItemID"].ToString();
            string ChargeID = dr["ChargeID"].ToString();
            string ChargeSource = dr["ChargeSource"].ToString();
            string PaidChargeSum = dr["PaidChargeSum"].ToString();
            string CDTMSelects = "0";
            // Entry data is read from the dictionary by the row's ID.
            ii++;
            CDTMSelects = SelectedChargeDict[ID].Split(new char[] { '&' })[0];
            string chargeDetailMode = SelectedChargeDict[ID].Split(new char[] { '&' })[1];
            decimal ActualChargeSum_ = 0;
            // Example: ActualChargeSum 330, DelaySum 30, DelayDiscount 10 and DelayPaidSum 0 give
            // 330 - 20 = 310 as the base that all later amounts use.
            ActualChargeSum_ = decimal.Parse(ActualChargeSum) - (DelaySum - DelayDiscount - DelayPaidSum);//实收-算完违约金未收

            // In the split branch a frozen row is handled like a paid one, and a Discount or
            // DelayDiscount above 0 sends the whole-row branch to its discount-aware paths.
            // decimal.Parse requires Discount to hold a number.
            bool bOldFrozen = false;
            bool bOldDiscount = false;
            if (FrozenChargeSum > 0)
            {
                bOldFrozen = true;
            }
            if (decimal.Parse(Discount) > 0 || DelayDiscount > 0)
            {
                bOldDiscount = true;
            }
            long backUpID = 0;
            // Case 1 splits at the transfer date as in DoCustomerChargeTransfer, but on the base
            // ActualChargeSum_.
            if (TransferDateTime > CalcStartDate && TransferDateTime <= CalcEndDate && strTransferDateTime != "")//一般房租结转情况
            {
                rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                // Unpaid, unfrozen example: base 310, Discount 20, period 1 to 31 January,
                // transfer 11 January. The old share is 100, the old row is rewritten with 120
                // ending 10 January, and the new row gets 210, or 230 when optMode is 1.
                if (IsPaid == "0" && !bOldFrozen)
                {
                    decimal OldChargeSum = 0;
                    if (CDTMSelects == "0")//实际周期比例计算金额
                    {
                        OldChargeSum = CalcOldCustomerCharge(ActualChargeSum_,CalcStartDate, CalcEndDate, TransferDateTime);
                    }
                    else//需手动输入金额
                    {
                        OldChargeSum = decimal.Parse(chargeDetailMode);
                    }
                    decimal NewChargeSum = ActualChargeSum_ - OldChargeSum;
                    OldChargeSum = OldChargeSum + decimal.Parse(Discount);

                    if (optMode == 1)
                    {
                        NewChargeSum = NewChargeSum + decimal.Parse(Discount);
                    }

                    rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                    rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                }
                else if (IsPaid == "1" || bOldFrozen)
                {
                    decimal OldChargeSum = 0;
                    if (CDTMSelects == "0")
                    {
                        OldChargeSum = CalcOldCustomerCharge(ActualChargeSum_, CalcStartDate, CalcEndDate, TransferDateTime);
                    }
                    else
                    {
                        OldChargeSum = decimal.Parse(chargeDetailMode);
                    }
                    decimal NewChargeSum = ActualChargeSum_ - OldChargeSum;
                    OldChargeSum = OldChargeSum + decimal.Parse(Discount);

                    // This is the paid principal, PaidChargeSum without the late fee already paid.
                    // When it is below the share, the old row is rewritten with the share plus
                    // Discount plus FrozenChargeSum plus that paid amount; with a share of 100,
                    // Discount 0, nothing frozen and 40 paid, that is 140.
                    decimal oldPaidChargeSum = decimal.Parse(PaidChargeSum) - DelayPaidSum;
                    if (oldPaidChargeSum < OldChargeSum - decimal.Parse(Discount))
                    {
                        if (optMode == 1)
                        {
                            NewChargeSum = NewChargeSum + decimal.Parse(Discount);
                        }
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate,
                            (OldChargeSum + FrozenChargeSum + oldPaidChargeSum).ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                    else
                    {
                        //计算新费用
                        if (CDTMSelects == "0")
                        {
                            // The share is recomputed from the same inputs. The old row gets the
                            // share plus Discount plus PaidChargeSum - DelayPaidSum plus
                            // FrozenChargeSum: with a share of 100, 150 principal paid and nothing
                            // frozen, that is 250, while the new row gets the base minus 100.
                            OldChargeSum = CalcOldCustomerCharge(ActualChargeSum_, CalcStartDate, CalcEndDate, TransferDateTime);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        NewChargeSum = ActualChargeSum_ - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        oldPaidChargeSum = decimal.Parse(PaidChargeSum) - DelayPaidSum;
                        decimal oldRowPaidChargeSum = oldPaidChargeSum - OldChargeSum;
                        oldPaidChargeSum = OldChargeSum;
                        if (optMode == 1)
                        {
                            NewChargeSum = NewChargeSum + decimal.Parse(Discount);
                        }
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate,
                            (OldChargeSum + decimal.Parse(PaidChargeSum) - DelayPaidSum + FrozenChargeSum).ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, strTransferDateTime, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                }
                // A row that is neither paid ("1"), unpaid ("0") nor frozen reaches these stamps
                // with only its backup written.
                rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
            }
            else if (TransferDateTime <= CalcStartDate && strTransferDateTime != "")//整张不需要转资的情况
            {
                // SaveOldChargeDetailNew writes the same columns to the same backup table as
                // SaveOldChargeDetail. No UpdateNewChargeDetailID call follows in this branch, so
                // the backup's NewCustomerChargeDetailID is not set even when a row is added.
                rsCode = this.SaveOldChargeDetailNew(ID, out backUpID);//整张变更客户
                // Paid, frozen or discounted rows go through the sub-cases below; any other row
                // falls to the final else and only changes owner.
                if (IsPaid == "1" || bOldFrozen || bOldDiscount)
                {

                    // An unpaid discounted row with inputQueryMode 1 changes owner whole; when
                    // optMode is 1 it first goes through the update procedure with -1.00 as its
                    // sum.
                    if (IsPaid == "0" && bOldDiscount && inputQueryMode == 1)//不转资的时候有优惠的情况
                    {
                        string strCstCharge = "";
                        strCstCharge = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID  WHERE ID=@ID";
                        if (optMode == 1)
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", "-1.00", IsCheck, CheckUserID, CheckDate);
                        }
                        rsCode = this.ExecuteChangeCustomer(strCstCharge, NewCustomerID, ID);
                    }
                    else if (IsPaid == "0" && bOldDiscount && optMode == 1)//不转资的时候有优惠的情况
                    {
                        string strCstCharge = "";
                        decimal newActualChargeCount = 0;
                        newActualChargeCount = ActualChargeSum_ + decimal.Parse(Discount);
                        strCstCharge = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID" + 
                            ",ActualChargeSum = ActualChargeSum + Discount,Discount = 0 WHERE ID=@ID";
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", newActualChargeCount.ToString(), IsCheck, CheckUserID, CheckDate,"0");
                        rsCode = this.ExecuteChangeCustomer(strCstCharge, NewCustomerID, ID);
                    }
                    else
                    {
                        // In the remaining cases the old row is rewritten to PaidChargeSum -
                        // DelayPaidSum + Discount + FrozenChargeSum, floored at 0, and the base
                        // goes to the new customer as a full-period row. Example: 100 paid, no
                        // late fee paid, Discount 0 and 50 frozen give an old row of 150 and a new
                        // row of 310.
                        decimal NewActualChargeSum = decimal.Parse(PaidChargeSum) - DelayPaidSum + decimal.Parse(Discount) + FrozenChargeSum;
                        if (NewActualChargeSum < 0)
                        {
                            NewActualChargeSum = 0;
                        }
                        // Discount is passed only when positive; otherwise the shorter overload
                        // sends its default "-1".
                        if (decimal.Parse(Discount) > 0)
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", NewActualChargeSum.ToString(), IsCheck, CheckUserID, CheckDate, Discount);
                        }
                        else
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", NewActualChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        }
                        // With optMode 1 the new row also carries Discount, e.g. 310 + 20 = 330.
                        decimal OldChargeSum = ActualChargeSum_;
                        if (optMode == 1)
                        {
                            OldChargeSum = OldChargeSum + decimal.Parse(Discount);//试收去掉优惠正向转资
                        }
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate,
                                                OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                }
                else
                {
                    // With no paid, frozen or discount mark, optMode 1 folds Discount into
                    // ActualChargeSum as in the sub-case above, and otherwise the procedure
                    // receives -1.00. ExecuteChangeCustomer then runs whichever SQL was chosen.
                    if (optMode == 1)
                    {
                        decimal newActualChargeCount = ActualChargeSum_ + decimal.Parse(Discount);
                        oldID = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID,ActualChargeSum = ActualChargeSum + Discount,Discount = 0 WHERE ID=@ID";
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", newActualChargeCount.ToString(), IsCheck, CheckUserID, CheckDate, "0");
                    }
                    else
                    {
                        oldID = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID  WHERE ID=@ID";
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", "", "-1.00", IsCheck, CheckUserID, CheckDate);
                    }
                    rsCode = this.ExecuteChangeCustomer(oldID, NewCustomerID, ID);
                }
                // The sales or rent ID is stamped for every whole-row case.
                rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
            }
            else if (TransferDateTime > CalcEndDate || strTransferDateTime == "")//整张时间达到转资限制
            {
                // Only manual entries act here: the old row keeps the typed amount plus Discount,
                // and the new row gets the base minus that amount, plus Discount when optMode is
                // 1. For example, base 310, typed 120 and Discount 20 give an old row of 140 and a
                // new row of 190, or 210 with optMode 1.
                if (CDTMSelects == "1")
                {
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    decimal OldChargeSum = decimal.Parse(chargeDetailMode);
                    decimal NewChargeSum = ActualChargeSum_ - OldChargeSum;
                    OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                    if (optMode == 1)
                    {
                        NewChargeSum = NewChargeSum + decimal.Parse(Discount);
                    }
                    rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", ShouldChargeDate, OldChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                    rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, NewCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    rsCode = this.UpdateTenementSalesID(Mode, HouseID, backUpID);
                }
            }
        }
        // Only the last ReturnCode decides the result, as in the other transfer methods.
        if (rsCode.Code < 0)
        {
            return false;
        }
        else
            return true;
    }
    /// <summary>
    /// 办理入住是实时试收转资
    /// </summary>
    public bool DoCustomerChargeTransferForMoveIn(string HouseID, string OldCustomerID, string NewCustomerID, string TransferInfo, int Mode)
        {
            // Handles a move-in. The rows are the incoming customer's (NewCustomerID) type '1'
            // charges, and the part before the move-in date is handed to OldCustomerID as added
            // rows. Entries are paired with rows by position as in DoCustomerChargeTransferNew, no
            // workflow or bank checks run, and backups are stamped with the open move-in record
            // through UpdateMoveInID.
            string strTransferDateTime = "";
            if ((TransferInfo != null) && (TransferInfo.Length > 0))
            {
                strTransferDateTime = TransferInfo.Split(new char[] { '#' })[0];
            }
            if ((strTransferDateTime == null) || (strTransferDateTime.Length == 0))
            {
                strTransferDateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
            }
            ReturnCode rsCode = new ReturnCode();
            rsCode.Code = 0;
            DataTable dtCustomerCharge = this.QueryGeneralChargeForMoveIn(HouseID, NewCustomerID, strTransferDateTime);
            string oldID = "";
            int ii = 0;
            foreach (DataRow dr in dtCustomerCharge.Rows)
            {
                string ID = dr["ID"].ToString();
                string CustomerName = dr["CustomerName"].ToString().Length > 10 ? dr["CustomerName"].ToString().Substring(0, 6) + "..." : dr["CustomerName"].ToString();
                string HouseName = dr["HouseName"].ToString();
                string ChargeName = dr["ChargeName"].ToString();
                string ShouldChargeDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["ShouldChargeDate"].ToString())).ToString("yyyy-MM-dd");
                string sCalcStartDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcStartDate"].ToString())).ToString("yyyy.MM.dd");
                string sCalcEndDate = Convert.ToDateTime(PublicFuction.CNullToDate(dr["CalcEndDate"].ToString())).ToString("yyyy.MM.dd");
                DateTime CalcStartDate = (DateTime)dr["CalcStartDate"];
                DateTime CalcEndDate = (DateTime)dr["CalcEndDate"];
                DateTime TransferDateTime = DateTime.Parse(strTransferDateTime);
                string Amount = dr["Amount"].ToString();
                string Price = dr["Price"].ToString();
                string ActualChargeSum = dr["ActualChargeSum"].ToString();
                string IsCheck = dr["IsCheck"].ToString();
                string CheckUserID = dr["CheckUserID"].ToString();
                string CheckDate = PublicFuction.CNullToDate(dr["CheckDate"]).ToString("yyyy-MM-dd");
                string Discount = dr["Discount"].ToString();
                string IsPaid = dr["IsPaid"].ToString();
                string ChargeItemID = dr["ChargeItemID"].ToString();
                string ChargeID = dr["ChargeID"].ToString();
                string ChargeSource = dr["ChargeSource"].ToString();
                string PaidChargeSum = dr["PaidChargeSum"].ToString();
                decimal DelaySum = PublicFuction.CNullToDec(dr["DelaySum"]);
                decimal DelayDiscount = PublicFuction.CNullToDec(dr["DelayDiscount"]);
                decimal DelayPaidSum = PublicFuction.CNullToDec(dr["DelayPaidSum"]);
                string CDTMSelects = "0";
                ii++;
                CDTMSelects = TransferInfo.Split(new char[] { '#' })[ii].Split(new char[] { '&' })[0];
                string chargeDetailMode = TransferInfo.Split(new char[] { '#' })[ii].Split(new char[] { '&' })[1];
                long backUpID = 0;
                decimal iii = decimal.Parse(ActualChargeSum) - (DelaySum - DelayDiscount - DelayPaidSum);
                // Case 1 needs the date strictly inside the period, so a move-in on the last day
                // falls to the third branch. Unpaid example with mode "0": 310 for 1 to 31 January
                // with move-in on 11 January. The original row restarts on 11 January with 210,
                // and OldCustomerID gets an added row of 100 plus Discount covering 1 to 10
                // January.
                if (TransferDateTime > CalcStartDate && TransferDateTime < CalcEndDate)
                {
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    if (IsPaid == "0")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(decimal.Parse(ActualChargeSum), CalcStartDate, CalcEndDate, TransferDateTime);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, TransferDateTime.ToString("yyyy-MM-dd"), sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, OldCustomerID, ChargeID, sCalcStartDate, TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                    else if (IsPaid == "1")
                    {
                        decimal OldChargeSum = 0;
                        if (CDTMSelects == "0")
                        {
                            OldChargeSum = CalcOldCustomerCharge(decimal.Parse(ActualChargeSum), CalcStartDate, CalcEndDate, TransferDateTime);
                        }
                        else
                        {
                            OldChargeSum = decimal.Parse(chargeDetailMode);
                        }
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        decimal oldPaidChargeSum = decimal.Parse(PaidChargeSum);
                        // Here the comparison includes Discount. When the paid amount reaches the
                        // old share, the incoming customer's row keeps exactly the paid amount and
                        // the old customer is charged ActualChargeSum minus it; for example, 150
                        // paid of 310 leaves 160 for OldCustomerID.
                        if (oldPaidChargeSum < OldChargeSum)
                        {
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, TransferDateTime.ToString("yyyy-MM-dd"), sCalcEndDate, ShouldChargeDate, NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, OldCustomerID, ChargeID, sCalcStartDate, TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                        else
                        {
                            NewChargeSum = oldPaidChargeSum;
                            OldChargeSum = decimal.Parse(ActualChargeSum) - NewChargeSum;
                            rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, TransferDateTime.ToString("yyyy-MM-dd"), "", "", NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                            rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, OldCustomerID, ChargeID, sCalcStartDate, TransferDateTime.AddDays(-1).ToString("yyyy-MM-dd"), ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        }
                    }
                    rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    rsCode = this.UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                }
                else if (TransferDateTime <= CalcStartDate)
                {
                    // On or before the start, only a manual entry acts: the original row keeps
                    // ActualChargeSum minus the typed amount, and OldCustomerID gets the typed
                    // amount for the whole period with no Discount added.
                    if (CDTMSelects == "1")
                    {
                        rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                        decimal OldChargeSum = decimal.Parse(chargeDetailMode);
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", ShouldChargeDate, NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, OldCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                        rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                        rsCode = this.UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                    }
                }
                else if (TransferDateTime >= CalcEndDate)
                {
                    // On or after the end, mode "0" hands the whole row to OldCustomerID, while
                    // mode "1" splits it and the old customer receives the typed amount plus
                    // Discount; stamping runs for both sub-cases.
                    rsCode = this.SaveOldChargeDetail(ID, out backUpID);
                    if (CDTMSelects == "0")
                    {
                        oldID = " UPDATE Wygl_Charge_CustomerChargeDetail SET CustomerID=@CustomerID WHERE ID=@ID";
                        rsCode = this.ExecuteChangeCustomer(oldID, OldCustomerID, ID);
                    }
                    else
                    {
                        decimal OldChargeSum = decimal.Parse(chargeDetailMode);
                        decimal NewChargeSum = decimal.Parse(ActualChargeSum) - OldChargeSum;
                        OldChargeSum = OldChargeSum + decimal.Parse(Discount);
                        rsCode = this.CustomerChargeDetailUpdate(ID, ChargeID, "", "", ShouldChargeDate, NewChargeSum.ToString(), IsCheck, CheckUserID, CheckDate);
                        rsCode = this.CustomerChargeDetailAdd(HouseID, CustomerName, OldCustomerID, ChargeID, sCalcStartDate, sCalcEndDate, ShouldChargeDate, OldChargeSum.ToString(), ChargeSource, Price, Amount, ID);
                    }
                    rsCode = this.UpdateNewChargeDetailID(HouseID, backUpID);
                    rsCode = this.UpdateMoveInID(HouseID, NewCustomerID, backUpID);
                }
            }
            if (rsCode.Code < 0)
            {
                return false;
            }
            else
                return true;
        }
        private ReturnCode ExecuteChangeCustomer(string strSQL, string CustomerID, string ChargeDetailID)
        {
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            prmList.addParameter("@ID", SqlDbType.BigInt, 0, ChargeDetailID);
            return DataSource.Execute(strSQL, prmList);
        }
        /// <summary>
        /// Copies the detail row into Wygl_Charge_CustomerChargeDetail_Backup with its original ID
        /// in OldCustomerChargeDetailID and returns the backup's identity through backUpID.
        /// SCOPE_IDENTITY in the same batch yields the identity of this insert rather than one made
        /// by a trigger. backUpID stays 0 when no row comes back.
        /// </summary>
        private ReturnCode SaveOldChargeDetailNew(string ChargeDetailID, out long backUpID)
        {
            string strSQL = "";
            backUpID = 0;
            strSQL = @"INSERT INTO Wygl_Charge_CustomerChargeDetail_Backup(OldCustomerChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate],[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount],[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid],[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree],[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID],[IsEdit],[DiscountType],[PrecinctID])SELECT @ChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate],[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount],[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid],[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree],[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID],[IsEdit],[DiscountType],[PrecinctID]
FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @ChargeDetailID 
 SELECT SCOPE_IDENTITY() ";
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@ChargeDetailID", SqlDbType.BigInt, 0, ChargeDetailID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            if (dt.Rows.Count > 0)
            {
                backUpID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rsCode;
        }
        /// <summary>
        /// Runs the same SQL as SaveOldChargeDetailNew, and every backup except the whole-row
        /// branch of DoCustomerChargeTransfer2 goes through it. The out value lets
        /// UpdateNewChargeDetailID and the sales or move-in stamp address the backup row.
        /// </summary>
        private ReturnCode SaveOldChargeDetail(string ChargeDetailID, out long backUpID)
        {
            backUpID = 0;
            string strSQL = "";

            strSQL = @"INSERT INTO Wygl_Charge_CustomerChargeDetail_Backup(OldCustomerChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate],[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount],[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid],[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree],[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID],[IsEdit],[DiscountType],[PrecinctID])SELECT @ChargeDetailID,[CustomerID],[HouseID],[MeterID],[ChargeItemID],[ChargeID],[ShouldChargeDate],[CalcStartDate],[CalcEndDate],[Price],[Amount],[ChargeSum],[Discount],[DelaySum],[DelayDays],[DelayDiscount],[ActualChargeSum],[Rate],[IsCheck],[CheckUserID],[CheckDate],[DelayDate],[ShouldPaid],[PaidChargeSum],[IsPaid],[PaidDate],[ChargeSource],[PaidCustomerType],[LastReadDegree],[CurrentReadDegree],[UseDegrees],[Dynameter],[IsClosing],[Remark],[DummyMeterID],[ServicesID],[IsEdit],[DiscountType],[PrecinctID]
FROM Wygl_Charge_CustomerChargeDetail WHERE ID = @ChargeDetailID 
 SELECT SCOPE_IDENTITY() ";
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@ChargeDetailID", SqlDbType.BigInt, 0, ChargeDetailID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            if (dt.Rows.Count > 0)
            {
                backUpID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return rsCode;
        }
        /// <summary>
        /// Stamps the backup with the highest detail ID of the house, which is taken as the row
        /// CustomerChargeDetailAdd has just created. If no row was added, the newest existing
        /// detail ID of the house is written instead.
        /// </summary>
        private ReturnCode UpdateNewChargeDetailID(string HouseID, long backUpID)
        {
            string strSQL = "";
            strSQL = "DECLARE @MaxID VARCHAR(100) \r\n";
            strSQL = strSQL + "SELECT @MaxID=MAX(ID) FROM Wygl_Charge_CustomerChargeDetail  with (nolock) WHERE HouseID=@HouseID \r\n";
            strSQL = strSQL + "UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET NewCustomerChargeDetailID=@MaxID WHERE id=" + backUpID;
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            return DataSource.Execute(strSQL, prmList);
         }
        private ReturnCode UpdateTenementSalesID(int Mode, string HouseID, long backUpID)
        {
            string strSQL = "";

            strSQL = "DECLARE @MaxSalesID VARCHAR(100) \r\n";
            if (Mode == 0)
            {
                strSQL = strSQL + "SELECT @MaxSalesID=MAX(ID) FROM Wygl_Tenement_Sales  with (nolock) WHERE HouseID=@HouseID \r\n";
            }
            else if (Mode == 1)
            {
                strSQL = strSQL + "SELECT @MaxSalesID=MAX(ID) FROM Wygl_Tenement_RentMaster with (nolock)  WHERE HouseID=@HouseID \r\n";
            }
            strSQL = strSQL + @"UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET TenementSalesID =@MaxSalesID WHERE id=" + backUpID + @" 
 ";
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            return DataSource.Execute(strSQL, prmList);
        }
        /// <summary>
        /// Stores the ID of the customer's move-in record with MoveInFlag 0 in the same
        /// TenementSalesID column; no such record writes NULL, and more than one makes SQL Server
        /// reject the subquery.
        /// </summary>
        private ReturnCode UpdateMoveInID(string HouseID, string CustomerID, long backUpID)
        {
            string strSQL = "";

            strSQL = @"UPDATE Wygl_Charge_CustomerChargeDetail_Backup SET TenementSalesID 
=(select id from Wygl_Tenement_MoveInMaster where HouseID=@HouseID and CustomerID=@CustomerID and MoveInFlag=0) 
WHERE id=" + backUpID + @" ";
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            prmList.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            return DataSource.Execute(strSQL, prmList);
        }
        /// <summary>
        /// Overload for callers without a source row; RowID "0" is forwarded.
        /// </summary>
        private ReturnCode CustomerChargeDetailAdd(string HouseID, string OldCustomerName, string NewCustomerID, string ChargeID, string CalcStartDate, string CalcEndDate,
            string ShouldChargeDate, string ChargeSum, string ChargeSource, string Price, string Amount)
        {
            return CustomerChargeDetailAdd(HouseID, OldCustomerName, NewCustomerID, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, ChargeSource, Price, Amount, "0");
        }
        /// <summary>
        /// Creates the counterpart row through Charge_Calc_AddChargeDetailForTransfer and logs it
        /// in Wygl_Charge_ChargeDetailEdit. Meter IDs are 0, Discount 0, Rate 1 and the reading
        /// degrees -1, and the row is marked checked by the session user today. RowID carries the
        /// source detail ID.
        /// </summary>
        private ReturnCode CustomerChargeDetailAdd(string HouseID, string OldCustomerName, string NewCustomerID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string ChargeSource, string Price, string Amount,string RowID)
        {
            ReturnCode rsCode = new ReturnCode();
            string strRemark = "";
            // The remark text ends with the old customer's name as the caller passed it, possibly
            // already shortened to six characters and "...".
            string sTransferRemark = "房产转让自动结转应收款,老业主为:" + OldCustomerName;
            try
            {
                ParameterList prmList = new ParameterList();
                prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                prmList.addParameter("@CustomerID", SqlDbType.VarChar, 36, NewCustomerID);
                prmList.addParameter("@MeterID", SqlDbType.BigInt, 0, 0);
                prmList.addParameter("@DummyMeterID", SqlDbType.BigInt, 0, 0);
                prmList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                prmList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                prmList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                prmList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                prmList.addParameter("@Price", SqlDbType.Decimal, 0, Price);
                prmList.addParameter("@Amount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(Amount));
                prmList.addParameter("@ChargeSum", SqlDbType.Decimal, 0, ChargeSum);
                prmList.addParameter("@Discount", SqlDbType.Decimal, 0, 0);
                prmList.addParameter("@Rate", SqlDbType.Decimal, 0, 1);
                prmList.addParameter("@IsCheck", SqlDbType.VarChar, 10, 1);
                // Session["UserID"] is read through HttpContext.Current, so the call only succeeds
                // inside a web request that has a session.
                prmList.addParameter("@CheckUserID", SqlDbType.VarChar, 10, System.Web.HttpContext.Current.Session["UserID"]);
                prmList.addParameter("@CheckDate", SqlDbType.VarChar, 10, System.DateTime.Today.ToString("yyyy-MM-dd"));
                prmList.addParameter("@ChargeSource", SqlDbType.VarChar, 10, ChargeSource);
                prmList.addParameter("@LastReadDegree", SqlDbType.Decimal, 0, -1);
                prmList.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 0, -1);
                prmList.addParameter("@UseDegrees", SqlDbType.Decimal, 0, -1);
                prmList.addParameter("@Dynameter", SqlDbType.Decimal, 0, 1);
                prmList.addParameter("@RowID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(RowID));
                prmList.addParameter("@UserID", SqlDbType.BigInt, 0, System.Web.HttpContext.Current.Session["UserID"]);

                // The procedure's return code is taken as the new detail row's ID and placed into
                // the edit-log batch below as @NewID.
                rsCode = DataSource.RunProc("Charge_Calc_AddChargeDetailForTransfer", prmList);

                prmList.clareParameters();
                strRemark = "declare @NewID bigint \r\nselect @NewID=" + rsCode.Code.ToString() + @" 
INSERT INTO Wygl_Charge_ChargeDetailEdit(ChargeDetailID,UserID,OperatorDate,Remark) VALUES(@NewID,@EditUserID,@OperatorDate,@Remark)";
                ParameterList prmEdit = new ParameterList();
                prmEdit.addParameter("@EditUserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                prmEdit.addParameter("@OperatorDate", SqlDbType.VarChar, 30, System.DateTime.Now.ToString());
                prmEdit.addParameter("@Remark", SqlDbType.NVarChar, 0, sTransferRemark);
                // The log insert's own ReturnCode is not kept, so rsCode still reflects the
                // procedure call.
                DataSource.Execute(strRemark, prmEdit);
            }
            catch (Exception e)
            {
                // Any exception, such as one from a missing session, is reported as code -999 with
                // its message passed through GetReplacedMessage.
                rsCode.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rsCode.Code = -999;
            }
            return rsCode;
        }
        /// <summary>
        /// Sends the default Discount "-1" when callers give none; the ten-argument form is used
        /// where "0" or the row's Discount must be sent.
        /// </summary>
        private ReturnCode CustomerChargeDetailUpdate(string ID, string ChargeID, string CalcStartDate, string CalcEndDate, string ShouldChargeDate, string ChargeSum, string IsCheck, string CheckUserID, string CheckDate)
        {
            return CustomerChargeDetailUpdate(ID, ChargeID, CalcStartDate, CalcEndDate, ShouldChargeDate, ChargeSum, IsCheck, CheckUserID, CheckDate, "-1");
        }
        /// <summary>
        /// Rewrites one detail row through Charge_Calc_UpdateChargeDetail, with the new total
        /// passed as ChargeSum and "" passed for date fields in several whole-row paths. Discount
        /// is a VarChar(10), so "-1", "0" or a row's Discount text all go through the same
        /// parameter, and ChargeSource is fixed to "1".
        /// </summary>
        private ReturnCode CustomerChargeDetailUpdate(string ID,string ChargeID,string CalcStartDate,string CalcEndDate,string ShouldChargeDate,string ChargeSum,string IsCheck,string CheckUserID,string CheckDate, string Discount)

        {
            ReturnCode rsCode = new ReturnCode();
            try
            {
                ParameterList prmList = new ParameterList();
                prmList.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                prmList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                prmList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                prmList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                prmList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);
                prmList.addParameter("@ChargeSum", SqlDbType.Decimal, 0, ChargeSum);
                prmList.addParameter("@Discount", SqlDbType.VarChar, 10, Discount); 
                prmList.addParameter("@IsCheck", SqlDbType.VarChar, 10, IsCheck); 
                prmList.addParameter("@CheckUserID", SqlDbType.VarChar, 10, CheckUserID); 


                prmList.addParameter("@CheckDate", SqlDbType.VarChar, 10, CheckDate);
                prmList.addParameter("@ChargeSource", SqlDbType.VarChar, 10, "1");
                prmList.addParameter("@LastReadDegree", SqlDbType.Decimal, 0,-1);
                prmList.addParameter("@CurrentReadDegree", SqlDbType.Decimal, 0, -1);
                prmList.addParameter("@UseDegrees", SqlDbType.Decimal, 0, -1);
                prmList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"]);

                rsCode = DataSource.RunProc("Charge_Calc_UpdateChargeDetail", prmList);
                prmList.clareParameters();
            }
            catch (Exception e)
            {
                rsCode.Summary = new PublicFrame().GetReplacedMessage(e.Message);
                rsCode.Code = -999;
            }
            return rsCode;
        }
        /// <summary>
        /// Runs Charge_Calc_Administrator for one charge standard over a date range and fills dt
        /// with its result set, with IsCalc 0 and ShouldChargeDate empty. Unlike the other
        /// wrappers, it puts the raw exception message into Summary.
        /// </summary>
        private ReturnCode CalcForAdministrator(string HouseID, string CustomerID, string CalcStartDate, string CalcEndDate, string CalcType, string ChargeID, DataTable dt)
        {
            ReturnCode rsCode = new ReturnCode();
            try
            {
                ParameterList prmList = new ParameterList();
                prmList.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                prmList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
                prmList.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalcStartDate);
                prmList.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalcEndDate);
                prmList.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, "");
                prmList.addParameter("@CalcType", SqlDbType.TinyInt, 0, CalcType);
                prmList.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);//1-应收，暂付应付是0；
                prmList.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 0);
                prmList.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                prmList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                rsCode = DataSource.RunProc("Charge_Calc_Administrator", prmList, dt);
                prmList.clareParameters();
            }
            catch (Exception e)
            {
                rsCode.Code = -999;
                rsCode.Summary = e.Message;
            }
            return rsCode;
        }
        /// <summary>
        /// Asks the stored procedure for the amount of one charge standard between two dates, using
        /// CalcType "1". It returns ChargeSum from the first row, or 0 when the procedure returns
        /// no rows, and the cast throws if ChargeSum is DBNull. The transfer methods use the static
        /// overload below instead.
        /// </summary>
        public decimal CalcOldCustomerCharge(string HouseID, string CustomerID, DateTime dStartDate, DateTime dEndDate, string ChargeID)
        {
            DataTable dt = new DataTable();
            CalcForAdministrator(HouseID, CustomerID, dStartDate.ToString("yyyy-MM-dd"), dEndDate.ToString("yyyy-MM-dd"), "1", ChargeID, dt);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                return (decimal)dt.Rows[0]["ChargeSum"];
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Prorates by days. OldDays counts from the start up to, but not including, the transfer
        /// date, and CalcDays counts the period inclusively. Example: 310 from 1 to 31 January with
        /// transfer on 11 January gives 310 * 10 / 31 = 100.0. Math.Round on a decimal rounds to
        /// one place with midpoints to even, so 100 * 10 / 31 = 32.258... gives 32.3.
        /// </summary>
        public static decimal CalcOldCustomerCharge(decimal ActualChargeSum, DateTime dStartDate, DateTime dEndDate, DateTime dTransferDate)
        {
            decimal CalcOldCustomerCharge = 0;
            // TimeSpan.Days drops any time-of-day part, so 23 hours count as 0 days. A transfer
            // before the start gives a negative share, and an end one day before the start makes
            // CalcDays 0 and throws DivideByZeroException.
            int OldDays = (dTransferDate - dStartDate).Days;
            int CalcDays = (dEndDate - dStartDate).Days + 1;
            return CalcOldCustomerCharge = Math.Round(((ActualChargeSum * OldDays) / CalcDays), 1);
        }
        #endregion

        /// <summary>
        /// 租赁收费转资
        /// </summary>
        public ReturnCode RentChargeTransfer(string chargeDetailId, string rentMasterID, string oldChargeSum, string _oldChargeSum, string customerId, string transferStartDate, string transferEndDate, string newChargeSum, string userId)
        {
            // Passes a rent-charge transfer straight to Charge_Calc_ChargeTransfer, with every
            // value a string left to the parameter layer to convert and the date strings bound as
            // DateTime. The caller supplies userId instead of the session.
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@ID", SqlDbType.BigInt, 8, chargeDetailId);
            prmList.addParameter("@RentMasterID", SqlDbType.BigInt, 8, rentMasterID);
            prmList.addParameter("@OldChargeSum", SqlDbType.Decimal, 18, oldChargeSum);
            prmList.addParameter("@_OldChargeSum", SqlDbType.Decimal, 18, _oldChargeSum);
            prmList.addParameter("@customerId", SqlDbType.BigInt, 8, customerId);
            prmList.addParameter("@TransferStartDate", SqlDbType.DateTime, 18, transferStartDate);
            prmList.addParameter("@TransferEndDate", SqlDbType.DateTime, 18, transferEndDate);
            prmList.addParameter("@NewChargeSum", SqlDbType.Decimal, 18, newChargeSum);
            prmList.addParameter("@UserID", SqlDbType.BigInt, 8, userId);
            ReturnCode rsCode = DataSource.RunProc("Charge_Calc_ChargeTransfer", prmList);
            return rsCode;
        }

        public DataTable GetCustomerInfo(string CustomerID)
        {
            // Returns the matching customer ID as a one-row table, or an empty table when no
            // customer has that ID; the ID is bound as VarChar(36).
            string strSQL = @" select ID from Wygl_Tenement_CustomerInfo  with (nolock) where ID=@CustomerID";
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@CustomerID", SqlDbType.VarChar, 36, CustomerID);
            DataTable dt = new DataTable();
            ReturnCode rsCode = DataSource.Query(strSQL, prmList, dt);
            return dt;
        }

        #region 转资前检查上方
        public string CheckCustomerChargeTransfer(string TransferInfo)
        {
            // Pre-check for DoCustomerChargeTransfer2's TransferInfo layout. It walks the entries
            // between the date and the two trailing mode segments and returns the first non-empty
            // discount workflow list from ShouldChargeDiscount.GetInDiscountBPM for an entry's
            // detail ID. It returns "" when nothing is found or there are fewer than three
            // segments, and it stops at the first hit, so later entries are not reported.
            string SelectCharge = "";
            int TransferInfoArrayLength = TransferInfo.Split(new char[] { '#' }).Length;
            string[] SelectedChargeArray = TransferInfo.Split(new char[] { '#' });
            if (TransferInfoArrayLength > 2)
            {
                for (int i = 1; i <= SelectedChargeArray.Length - 3; i++)
                {
                    if (!string.IsNullOrEmpty(SelectedChargeArray[i]))
                    {
                        // Field 2 of the entry is the detail ID; an entry with fewer than three
                        // '&' fields throws IndexOutOfRangeException.
                        SelectCharge = new ShouldChargeDiscount().GetInDiscountBPM(SelectedChargeArray[i].Split(new char[] { '&' })[2]);
                        if (SelectCharge.Length > 0)
                        {
                            return SelectCharge;
                        }
                    }
                }
            }
            return SelectCharge;
        }
        /// <summary>
        /// 检查是否存在银行托收未到账
        /// </summary>
        /// <param name="ids">收费明细IDs</param>
        public string IsChargeInRemittingBank(string ids)
        {
            // Returns "1" when any of the comma-separated detail IDs sits in a bank collection
            // batch with IsPaid 0 and an empty or NULL RemittingRemark, and "0" otherwise; callers
            // compare the string with "1". Because the b.IsPaid test is in WHERE, detail lines
            // without a matching batch never count.
            string result = "0";

            string strSql = @"SELECT 1 FROM Wygl_Charge_ChargeRemittingBankDetail a WITH(NOLOCK) 
                            LEFT JOIN Wygl_Charge_ChargeRemittingBank b WITH(NOLOCK) ON a.RemittingID = b.ID
                            WHERE a.ChargeDetailID IN(SELECT F1 FROM dbo.f_splitstr(@IDS,','))
                            AND b.IsPaid = 0 and ISNULL(b.RemittingRemark,'')='' ";
            DataTable dt = new DataTable();
            ParameterList prmList = new ParameterList();
            prmList.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            DataSource.Query(strSql, prmList, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                result = "1";
            }
            return result;
        }
        #endregion 转资前检查下方
    }
}
