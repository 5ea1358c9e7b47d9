/*
 * Passes records of the Sales_SmallReserve table between web callers and the database. Callers
 * send '§'-separated name=value strings, which StringToHashTable turns into a Hashtable. Each
 * public method then copies selected keys into typed parameters for a stored procedure or an
 * inline SQL query. Every method that touches the session reads the current user's ID from it, so
 * those calls need a live ASP.NET request. Write methods share one result rule: a "code|summary"
 * first cell from the procedure overrides the ReturnCode, and any exception becomes code -999.
 * Read methods return DataTables, or a flattened Hashtable for one record.
 */
#region
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
using WyglClass.Tenement;
#endregion namespace
namespace ObteLix.Sales.Sales
{
	/// <summary>
	/// Holds no fields, so instances carry no state between calls. Each method builds its own
	/// DataTable and ParameterList and can run alone. HttpContext.Current is null outside a
	/// request, so methods that read Session["UserID"] throw a NullReferenceException when called
	/// from a background thread or a non-web process.
	/// </summary>
	public class SmallReserve
	{
		public SmallReserve()
		{
		
		}
     
        //公用转换
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {


             // Turns a string such as "HouseName=A%20B§CustomerName=X" into a Hashtable. The
             // string is split on p_1 into pairs, and each pair is split on p_2. A pair is kept
             // only if it has a value part and a non-empty name. Each value is URL-decoded when
             // need_decode is true. Every caller in this class passes '§', '=' and true. A null
             // condition_string throws on Split, and an empty one yields an empty table.
             char[] p1 = new char[] { p_1 };
             char[] p2 = new char[] { p_2 };

             string[] temp1 = new string[] { };
             Hashtable condition_ht = new Hashtable();

             // Trace: "HouseName=A%20B§bad§=x§CustomerName=X" splits into four pieces. "bad" has
             // no '=', and "=x" has an empty name, so both are dropped. The result is {HouseName:
             // "A B", CustomerName: "X"}.
             temp1 = condition_string.Split(p1);
             for (int i = 0; i < temp1.Length; i++)
             {
                 // The name is read before the length check. This is harmless, because Split
                 // always returns at least one element even when the piece has no separator.
                 string name= temp1[i].Split(p2)[0];
                 if (temp1[i].Split(p2).Length < 2) continue;
                 // Only the second segment is kept, so "a=b=c" stores "b" and drops "=c". Values
                 // that may contain '=' must be URL-encoded by the caller.
                 string value= temp1[i].Split(p2)[1];
                // Decoding runs after both splits. An encoded '§' or '=' inside a value therefore
                // survives as data and does not break the pair structure.
                if (need_decode) value = HttpUtility.UrlDecode(value);
                // A piece such as "=x" splits into an empty name and "x". It is skipped here
                // rather than stored under an empty key.
                if (name.Length == 0)
                {
                    continue;
                }
                 // Hashtable.Add throws ArgumentException when a name repeats. A condition string
                 // with the same name twice therefore fails the whole parse, and no table is
                 // returned.
                 condition_ht.Add(name, value);
             }
             return condition_ht;
        }



        /// <summary>
        /// Runs the Sales_SmallReserve_Search procedure with filters taken from a '§' condition
        /// string, then passes the filled table through CustomerInfo.DecryptPhoneForSales and
        /// returns that call's result. Missing filter keys come out of the Hashtable as null and
        /// are handed to the CNullTo* converters. Exceptions are not caught here, so parse errors
        /// and database errors reach the caller.
        /// </summary>
        public DataTable SmallReserveSearch(string Condition)
        {

            Hashtable p_condition = new Hashtable();

            // The pairs are URL-decoded here, so a caller must encode values that could contain
            // '§' or '='.
            p_condition = StringToHashTable(Condition, '§', '=', true);

            // Assigning through the indexer replaces any UserID the caller put in the condition
            // string. The search is therefore always scoped to the session user.
            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            paras.addParameter("@HouseName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["HouseName"]));
            paras.addParameter("@CustomerName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["CustomerName"]));
            paras.addParameter("@BeginSmallReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BeginSmallReserveDate"]));
            paras.addParameter("@EndSmallReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndSmallReserveDate"]));
            paras.addParameter("@BeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BeginDate"]));
            paras.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndDate"]));
            // A '∝' inside these three filters is rewritten to a comma before sending, so "0∝1"
            // reaches the procedure as "0,1". The same rewrite is applied to IsCanceled and
            // BStatus below. The 50-character limit applies to the rewritten text.
            paras.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IsSubmitCheck"]).Replace("∝", ","));
            paras.addParameter("@IsCanceled", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IsCanceled"]).Replace("∝", ","));
            paras.addParameter("@BStatus", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BStatus"]).Replace("∝", ","));
            // SearchSource is the only filter sent as a number here. It goes through CNullToInt,
            // and TinyInt bounds the value the procedure can receive.
            paras.addParameter("@SearchSource", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["SearchSource"]));
            paras.addParameter("@BeginCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BeginCheckDate"]));
            paras.addParameter("@EndCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndCheckDate"]));
            paras.addParameter("@SmallReserveNo", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SmallReserveNo"]));
            // The session value was stored as a string on the UserID key, so it is converted back
            // to an integer here for the Int parameter.
            paras.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["UserID"]));
            
            DataTable dt = new DataTable();
            // The procedure fills dt in place. The table passed to the phone step is whatever rows
            // and columns the procedure returned.
            ReturnCode rm = COSystemLib.DataSource.RunProc("Sales_SmallReserve_Search",paras, dt);
          
            //解密联系电话
            return (new CustomerInfo()).DecryptPhoneForSales(dt);
        }


        /// <summary>
        /// Loads one record by ID together with the user, house, room, customer, payment and
        /// precinct-setting columns it needs, then applies CustomerInfo.DecryptPhoneForSales. Every
        /// join is a LEFT JOIN, so a missing user, house or customer gives NULL columns and the row
        /// is still returned. A join that matches several rows (for example two Crm_RoomInfo rows
        /// for one HouseID, or several charge-detail rows) returns the record more than once.
        /// </summary>
        public DataTable GetSmallReserveByID(string  id)
        {
            // The CASE maps IsCanceled 0 and 1 to display labels and any other value to an empty
            // string. Birthday is rendered as yyyy-mm-dd text (style 120), and a stored 1900-01-01
            // comes back empty. isnull gives IsCanEditReback and IsCanEditReserveDiscount a
            // default of 1, and IsMortgageBankOn and MortgageBankValue a default of 0. PaidBalance
            // comes only from charge-detail rows with ChargeType '1'. SmallReserveCheck comes from
            // the Sales_PrecinctUserCheck row for the current @UserID, so it can differ between
            // users viewing the same record.
            string sql = "select a.*, \r\n"+
            "dbo.Get_SubmitCheckName(a.IsSubmitCheck,1) as IsSubmitCheckName, \r\n"+
            "dbo.Get_BStatusName(a.BStatus,1) as BStatusName, \r\n"+
           "case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   \r\n"+
            "e.UserName as OpUserName,d.UserName as SmallReserveUserName,   \r\n"+
            "f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   \r\n"+
            "h.UserName as CheckUserName,i.UserName as UnDoUserName,isnull(p2.ParamValueName,'') as  IDTypeName,   \r\n"+
            "j.CustomerName,k.IDType,k.IDNumber,k.Gender,\r\n"+
            "case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end as Birthday,\r\n"+
            "cc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode, \r\n" +
            "g.FloorSpace,g.BuildingArea,g.ApportionArea,\r\n" +
            "g.SalesArea as RoomSalesArea,g.HousePrice as RoomHousePrice,g.GardenArea as RoomGardenArea,\r\n"+
            "g.GardenPrice as RoomGardenPrice,g.TotalSum as RoomTotalSum,\r\n" +
            "isnull(sr2.RenameStatus,0) as RenameSmallReserveRenameStatus,\r\n"+
            "isnull(n.PaidBalance,0) as SSPaidEarnestSum,pc.SmallReserveCheck,isnull(g2.IsCanEditReback,1) as IsCanEditReback,isnull(g2.IsCanEditReserveDiscount,1) as IsCanEditReserveDiscount,g2.ReserveToContactDefaultDays \r\n" +
            ",f.FullShouldChargeDays,f.FirstShouldChargeDays,f.MortgageBankShouldChargeDays,f.MortgageUnitShouldChargeDays \r\n" +
            ",f.InstallmentOneShouldChargeDays,f.Installment60ShouldChargeDays,f.Installment100ShouldChargeDays \r\n" +
            ",f.IsComplete,f.CompleteDate,f.MortgageIsOvered,f.OveredDate,f.IsPledge,f.UnPledgeDate,f.IsHouseBill,f.HouseBillDate \r\n"+
            ",isnull(g2.IsMortgageBankOn,0) as IsMortgageBankOn,isnull(g2.MortgageBankValue,0) as MortgageBankValue \r\n" +
            "from Sales_SmallReserve a  with(nolock)   \r\n"+
            "left join System_Users d with(nolock) on d.UserID = a.SmallReserveUserID  \r\n"+ 
            "left join System_Users e with(nolock) on e.UserID = a.OpUserId   \r\n"+ 
            "left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  \r\n"+
            "left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID \r\n"+ 
            "left join System_Users h with(nolock) on h.UserID = a.CheckUserID   \r\n"+ 
            "left join System_Users i with(nolock) on i.UserID = a.UnDoUserID   \r\n"+ 
            "left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = a.CustomerID  \r\n"+
            "left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID \r\n"+ 
            "left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = a.CustomerID and cc.PrecinctID = a.PrecinctID \r\n" +
            "left join Sales_Charge_ShouldChargeDetail n with(nolock) on n.SmallReserveID = a.ID and n.ChargeType = '1' \r\n"+
            "left join Wygl_Res_Precinct g2 with(nolock) on g2.HouseID = a.PrecinctID "+
            "left join Sales_SmallReserve sr2 with(nolock) on sr2.ID = a.RenameSmallReserveID   \r\n" +
            "left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType \r\n"+
            "left join Sales_PrecinctUserCheck pc with(nolock) on pc.PrecinctID = a.PrecinctID and pc.UserID = @UserID   \r\n WHERE a.ID= @ID";
            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            // The session user binds @UserID in the pc join only. It decides which per-user check
            // row is joined and does not filter which reservation is returned.
            paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            // id arrives as a string and goes through CNullToInt64 for the BigInt parameter. The
            // query is parameterised, so the text of id never becomes part of the SQL.
            paras.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(id));
            // Query fills dt in place. It is not wrapped in try/catch here, so database errors
            // reach the caller, and SmallReserveGetOne catches them.
            COSystemLib.DataSource.Query(sql, paras, dt);
            //解密联系电话
            return (new CustomerInfo()).DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// Flattens the first row from GetSmallReserveByID into a Hashtable of strings, one entry
        /// per key below. The result is an empty Hashtable when no row matches and also when
        /// anything throws, so a caller cannot tell "not found" from "failed". Callers must check
        /// for keys such as "ID" before use.
        /// </summary>
        public Hashtable SmallReserveGetOne(string ID)
        {
            Hashtable p_condition = new Hashtable();
            try
            {
                // The empty table created here is replaced at once by the table
                // GetSmallReserveByID returns.
                DataTable dt = new DataTable();
                dt = GetSmallReserveByID(ID);
                int SearchRecordNum = dt.Rows.Count;
                int i = 0;
                if (SearchRecordNum > 0)
                {

                    // i stays 0, so only the first row is read. Any duplicate rows produced by the
                    // joins are ignored.
                    p_condition["ID"] = dt.Rows[i]["ID"].ToString();
                    p_condition["SmallReserveNumber"] = dt.Rows[i]["SmallReserveNumber"].ToString();
                    p_condition["ObligateID"] = dt.Rows[i]["ObligateID"].ToString();
                    p_condition["PrecinctID"] = dt.Rows[i]["PrecinctID"].ToString();
                    p_condition["CustomerID"] = dt.Rows[i]["CustomerID"].ToString();
                    p_condition["HouseID"] = dt.Rows[i]["HouseID"].ToString();
                    // These five keys are filled from the room-level columns (RoomSalesArea,
                    // RoomHousePrice, RoomGardenArea, RoomGardenPrice, RoomTotalSum). They are not
                    // filled from the reservation table's own columns. ChargeSum therefore holds
                    // the room's TotalSum.
                    p_condition["SalesArea"] = dt.Rows[i]["RoomSalesArea"].ToString();
                    p_condition["HousePrice"] = dt.Rows[i]["RoomHousePrice"].ToString();
                    p_condition["GardenArea"] = dt.Rows[i]["RoomGardenArea"].ToString();
                    p_condition["GardenPrice"] = dt.Rows[i]["RoomGardenPrice"].ToString();
                    p_condition["ChargeSum"] = dt.Rows[i]["RoomTotalSum"].ToString();
                    p_condition["EarnestSum"] = dt.Rows[i]["EarnestSum"].ToString();
                    p_condition["PaidEarnestSum"] = dt.Rows[i]["PaidEarnestSum"].ToString();
                    // A date column is formatted as yyyy-MM-dd only when CNullToStr yields
                    // non-empty text, and as "" otherwise. A value that Convert.ToDateTime cannot
                    // parse throws, and the catch below turns that into an empty result.
                    p_condition["SmallReserveDate"] = PublicFuction.CNullToStr(dt.Rows[i]["SmallReserveDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["SmallReserveDate"]).ToString("yyyy-MM-dd");
                    p_condition["SmallReserveUserID"] = PublicFuction.CNullToStr(dt.Rows[i]["SmallReserveUserID"]);
                    p_condition["StartDate"] = PublicFuction.CNullToStr(dt.Rows[i]["StartDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["StartDate"]).ToString("yyyy-MM-dd");
                    p_condition["EndDate"] = PublicFuction.CNullToStr(dt.Rows[i]["EndDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["EndDate"]).ToString("yyyy-MM-dd");
                    p_condition["IsSubmitCheck"] = dt.Rows[i]["IsSubmitCheck"].ToString();
                    p_condition["CheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckOpinion"]);
                    p_condition["CheckDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["CheckDate"]).ToString("yyyy-MM-dd");
                    p_condition["CheckUserID"] = dt.Rows[i]["CheckUserID"].ToString();
                    p_condition["UnDoOpinion"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoOpinion"]);
                    p_condition["UnDoDate"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["UnDoDate"]).ToString("yyyy-MM-dd");
                    p_condition["UnDoUserID"] = dt.Rows[i]["UnDoUserID"].ToString();
                    p_condition["BStatus"] = dt.Rows[i]["BStatus"].ToString();
                    p_condition["BStatusName"] = dt.Rows[i]["BStatusName"].ToString();
                    p_condition["IsCanceled"] = dt.Rows[i]["IsCanceled"].ToString();
                    p_condition["OpDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OpDate"]) == "" ? "" : System.Convert.ToDateTime(dt.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                    p_condition["OpUserId"] = dt.Rows[i]["OpUserId"].ToString();
                    p_condition["Remark"] = dt.Rows[i]["Remark"].ToString();
                    p_condition["IsSubmitCheckName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsSubmitCheckName"]);
                    p_condition["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[i]["IsCanceledName"]);
                    p_condition["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["OpUserName"]);
                    p_condition["SmallReserveUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["SmallReserveUserName"]);
                    p_condition["CheckUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CheckUserName"]);
                    p_condition["UnDoUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["UnDoUserName"]);
                    p_condition["HouseName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                    p_condition["HouseStatus"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatus"]);
                    p_condition["HouseStatusName"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseStatusName"]);                    
                    p_condition["CustomerName"] = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                    p_condition["IDType"] = PublicFuction.CNullToStr(dt.Rows[i]["IDType"]);
                    p_condition["IDNumber"] = PublicFuction.CNullToStr(dt.Rows[i]["IDNumber"]);
                    p_condition["Gender"] = PublicFuction.CNullToStr(dt.Rows[i]["Gender"]);
                    p_condition["Birthday"] = PublicFuction.CNullToStr(dt.Rows[i]["Birthday"]);
                    p_condition["HomePhone"] = PublicFuction.CNullToStr(dt.Rows[i]["HomePhone"]);
                    p_condition["MobilePhone"] = PublicFuction.CNullToStr(dt.Rows[i]["MobilePhone"]);                    
                    p_condition["MailAddress"] = PublicFuction.CNullToStr(dt.Rows[i]["MailAddress"]);
                    p_condition["PostCode"] = PublicFuction.CNullToStr(dt.Rows[i]["PostCode"]);
                    p_condition["FloorSpace"] = PublicFuction.CNullToStr(dt.Rows[i]["FloorSpace"]);
                    p_condition["BuildingArea"] = PublicFuction.CNullToStr(dt.Rows[i]["BuildingArea"]);
                    p_condition["ApportionArea"] = PublicFuction.CNullToStr(dt.Rows[i]["ApportionArea"]);
                    p_condition["SSPaidEarnestSum"] = PublicFuction.CNullToStr(dt.Rows[i]["SSPaidEarnestSum"]);
                    p_condition["SmallReserveCheck"] = PublicFuction.CNullToStr(dt.Rows[i]["SmallReserveCheck"]);
                    // RenameID, RenameStatus, RenameTaskID, QuitTaskID and similar keys come from
                    // the a.* part of the query. If Sales_SmallReserve lacks one of these columns,
                    // the DataRow indexer throws ArgumentException and the whole result becomes
                    // empty.
                    p_condition["RenameID"] = PublicFuction.CNullToStr(dt.Rows[i]["RenameID"]);
                    p_condition["RenameStatus"] = PublicFuction.CNullToStr(dt.Rows[i]["RenameStatus"]);
                    p_condition["RenameSmallReserveID"] = PublicFuction.CNullToStr(dt.Rows[i]["RenameSmallReserveID"]);
                    p_condition["RenameTaskID"] = PublicFuction.CNullToStr(dt.Rows[i]["RenameTaskID"]);
                    // The token keys are always set to an empty string and are never read from the
                    // row. They exist so the key is present for consumers.
                    p_condition["RenameTaskToken"] = ""; 
                    p_condition["IsCanEditReback"] = PublicFuction.CNullToStr(dt.Rows[i]["IsCanEditReback"]);
                    p_condition["IsCanEditReserveDiscount"] = PublicFuction.CNullToStr(dt.Rows[i]["IsCanEditReserveDiscount"]);
                    p_condition["ReserveToContactDefaultDays"] = PublicFuction.CNullToStr(dt.Rows[i]["ReserveToContactDefaultDays"]);
                    p_condition["SmallReserveApproveTaskID"] = dt.Rows[i]["SmallReserveApproveTaskID"].ToString();
                    p_condition["SmallReserveApproveTaskToken"] = "";
                    p_condition["RenameSmallReserveRenameStatus"] = dt.Rows[i]["RenameSmallReserveRenameStatus"].ToString();
                    p_condition["QuitTaskID"] = dt.Rows[i]["QuitTaskID"].ToString();
                    p_condition["QuitStatus"] = dt.Rows[i]["QuitStatus"].ToString();
                    p_condition["SmallReserveNo"] = dt.Rows[i]["SmallReserveNo"].ToString();
                    p_condition["AreaID"] = dt.Rows[i]["AreaID"].ToString();
                    // AutoUnDoPlanDate uses plain ToString. Unlike the dates above, its text
                    // follows the server's culture rather than yyyy-MM-dd.
                    p_condition["AutoUnDoPlanDate"] = dt.Rows[i]["AutoUnDoPlanDate"].ToString();

                    // The ShouldChargeDays and completion/pledge/bill columns come from the
                    // Crm_HouseInfo row joined on HouseID. When that join misses, they are DBNull,
                    // and ToString gives "".
                    p_condition["FullShouldChargeDays"] = dt.Rows[i]["FullShouldChargeDays"].ToString();
                    p_condition["FirstShouldChargeDays"] = dt.Rows[i]["FirstShouldChargeDays"].ToString();
                    p_condition["MortgageBankShouldChargeDays"] = dt.Rows[i]["MortgageBankShouldChargeDays"].ToString();
                    p_condition["MortgageUnitShouldChargeDays"] = dt.Rows[i]["MortgageUnitShouldChargeDays"].ToString();
                    p_condition["InstallmentOneShouldChargeDays"] = dt.Rows[i]["InstallmentOneShouldChargeDays"].ToString();
                    p_condition["Installment60ShouldChargeDays"] = dt.Rows[i]["Installment60ShouldChargeDays"].ToString();
                    p_condition["Installment100ShouldChargeDays"] = dt.Rows[i]["Installment100ShouldChargeDays"].ToString();
                    p_condition["IsComplete"] = PublicFuction.CNullToStr(dt.Rows[i]["IsComplete"]);
                    p_condition["CompleteDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CompleteDate"]);
                    p_condition["MortgageIsOvered"] = PublicFuction.CNullToStr(dt.Rows[i]["MortgageIsOvered"]);
                    p_condition["OveredDate"] = PublicFuction.CNullToStr(dt.Rows[i]["OveredDate"]);
                    p_condition["IsPledge"] = PublicFuction.CNullToStr(dt.Rows[i]["IsPledge"]);
                    p_condition["UnPledgeDate"] = PublicFuction.CNullToStr(dt.Rows[i]["UnPledgeDate"]);
                    p_condition["IsHouseBill"] = PublicFuction.CNullToStr(dt.Rows[i]["IsHouseBill"]);
                    p_condition["HouseBillDate"] = PublicFuction.CNullToStr(dt.Rows[i]["HouseBillDate"]);
                    p_condition["IsMortgageBankOn"] = PublicFuction.CNullToStr(dt.Rows[i]["IsMortgageBankOn"]);
                    p_condition["MortgageBankValue"] = PublicFuction.CNullToStr(dt.Rows[i]["MortgageBankValue"]);
                }
            }
            catch (Exception ex)
            {
                // Any failure discards keys already filled. Callers never receive a partly filled
                // table.
                p_condition = new Hashtable();
            }
            return p_condition;
        }



        /// <summary>
        /// 小订新增
        /// </summary>
        public ReturnCode SmallReserveAdd(string insert_string)
        {
            // dt receives the procedure's result set. rm is returned as-is when neither the result
            // cell nor an exception changes it.
            DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();

            Hashtable p_condition = new Hashtable();
            // Fields arrive URL-encoded and '§'-separated, for example
            // "HouseID=5§EarnestSum=100§CustomerName=X". Repeating a name makes the parse throw.
            // That happens before the try block, so the exception is not turned into code -999.
            p_condition = StringToHashTable(insert_string, '§', '=', true);

            // The session user replaces any UserID sent in insert_string. It is stored as a string
            // and converted with CNullToInt64 when bound below.
            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc = "Sales_SmallReserve_Add";

            try
            {               
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                // The input key for the obligate link is "OID", not "ObligateID". A caller sending
                // ObligateID would bind the converter's result for a missing key instead.
                paras.addParameter("@ObligateID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["OID"]));
                paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["PrecinctID"]));
                paras.addParameter("@AreaID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["AreaID"]));
                paras.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["HouseID"]));
                // Money and area values go through CNullToDec, and dates are sent as varchar(10)
                // text. The procedure parses the dates, so callers should send yyyy-MM-dd text.
                paras.addParameter("@SalesArea", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["SalesArea"]));
                paras.addParameter("@HousePrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["HousePrice"]));
                paras.addParameter("@ChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["ChargeSum"]));
                paras.addParameter("@AutoUnDoPlanDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["AutoUnDoPlanDate"]));
                paras.addParameter("@SmallReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["SmallReserveUserID"]));
                paras.addParameter("@SmallReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SmallReserveDate"]));
                paras.addParameter("@StartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["StartDate"]));
                paras.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndDate"]));
                paras.addParameter("@EarnestSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["EarnestSum"]));
                paras.addParameter("@Remark", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Remark"]));
                paras.addParameter("@SmallReserveNo", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SmallReserveNo"]));
                paras.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["IsSubmitCheck"]));
                paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["CustomerID"]));
                paras.addParameter("@CustomerName", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["CustomerName"]));
                paras.addParameter("@IDType", SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IDType"]));
                paras.addParameter("@IDNumber", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IDNumber"]));
                paras.addParameter("@Gender", SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Gender"]));
                paras.addParameter("@Birthday", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Birthday"]));
                paras.addParameter("@HomePhone", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["HomePhone"]));
                // Only MobilePhone goes through EncryptPhoneForSales before storage. HomePhone and
                // the other contact fields are sent as given.
                paras.addParameter("@MobilePhone", SqlDbType.VarChar, 100, (new CustomerInfo()).EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(p_condition["MobilePhone"])));
                paras.addParameter("@MailAddress", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["MailAddress"]));
                paras.addParameter("@PostCode", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PostCode"]));
                paras.addParameter("@ThisPaidSum",SqlDbType.Decimal,0,COSystemLib.Base.PublicFuction.CNullToDec(p_condition["ThisPaidSum"]));
                paras.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["DealUserID"]));
                paras.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SquareTypeID"]));
                paras.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillType"]));
                paras.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillNum"]));
                // IsReceipt is fixed at 1 and is not read from the input.
                paras.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidDate"]));
                paras.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidRemarks"]));
                paras.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BankAccountValue"]));

                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(p_condition["UserID"]));
                // IsFromMobile goes through CNullToInt. A caller that omits the key gets whatever
                // that converter returns for null.
                paras.addParameter("@IsFromMobile", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["IsFromMobile"]));

                // RunProc returns a ReturnCode and also fills dt. The first cell of dt can
                // override both parts of that ReturnCode below.
                rm = COSystemLib.DataSource.RunProc(proc, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string rm_str = dt.Rows[0][0].ToString();
                    // The first cell is expected as "code|summary", and the pipe must come after
                    // at least one character. "3|Saved" gives Code 3 and Summary "Saved". "1|a|b"
                    // keeps only "a". "|x" or text with no pipe leaves rm as RunProc returned it.
                    if (rm_str.IndexOf("|") > 0)
                    {
                        rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);
                        rm.Summary = rm_str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception, Summary holds the message after GetReplacedMessage and Code is
                // -999. Callers can tell this failure apart from codes the procedure returns.
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }


        /// <summary>
        /// 修改小订单
        /// </summary> 
        public ReturnCode SmallReserveModify(string insert_string)
        {
            // Same flow and result rule as SmallReserveAdd. The target record comes from the "ID"
            // key, and ObligateID and AreaID are not sent at all.
            DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();
            Hashtable p_condition = new Hashtable();
            // Parse and session steps run before the try block, so a duplicate name in
            // insert_string throws to the caller instead of yielding code -999.
            p_condition = StringToHashTable(insert_string, '§', '=', true);
            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc = "Sales_SmallReserve_Modify";

            try
            {
                    COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                    // ID goes through CNullToInt. A missing or non-numeric ID reaches the
                    // procedure as that converter's fallback value.
                    paras.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["ID"]));
                    paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["PrecinctID"]));
                    paras.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["HouseID"]));                    
                    paras.addParameter("@SalesArea", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["SalesArea"]));
                    paras.addParameter("@HousePrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["HousePrice"]));                                        
                    paras.addParameter("@ChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["ChargeSum"]));
                    paras.addParameter("@AutoUnDoPlanDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["AutoUnDoPlanDate"]));
                    paras.addParameter("@SmallReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["SmallReserveUserID"]));
                    paras.addParameter("@SmallReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SmallReserveDate"]));
                    paras.addParameter("@StartDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["StartDate"]));
                    paras.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndDate"]));
                    paras.addParameter("@EarnestSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["EarnestSum"]));
                    paras.addParameter("@Remark", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Remark"]));
                    paras.addParameter("@SmallReserveNo", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SmallReserveNo"]));
                    paras.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["IsSubmitCheck"]));
                    paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["CustomerID"]));
                    paras.addParameter("@CustomerName", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["CustomerName"]));
                    paras.addParameter("@IDType", SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IDType"]));
                    paras.addParameter("@IDNumber", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["IDNumber"]));
                    paras.addParameter("@Gender", SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Gender"]));
                    paras.addParameter("@Birthday", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["Birthday"]));
                    paras.addParameter("@HomePhone", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["HomePhone"]));
                    // The mobile number is encrypted before the update, as in SmallReserveAdd.
                    // HomePhone is sent as given.
                    paras.addParameter("@MobilePhone", SqlDbType.VarChar, 100, (new CustomerInfo()).EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(p_condition["MobilePhone"])));
                    paras.addParameter("@MailAddress", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["MailAddress"]));
                    paras.addParameter("@PostCode", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PostCode"]));
                    paras.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["ThisPaidSum"]));                   
                    paras.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["DealUserID"]));
                    paras.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SquareTypeID"]));
                    paras.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillType"]));
                    paras.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillNum"]));
                    paras.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                    paras.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidDate"]));
                    paras.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidRemarks"]));
                    paras.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BankAccountValue"]));
                    paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(p_condition["UserID"]));
                    paras.addParameter("@IsFromMobile", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["IsFromMobile"]));

                    // The procedure's first cell is parsed with the same "code|summary" rule as in
                    // SmallReserveAdd. The other write methods below use the same rule.
                    rm = COSystemLib.DataSource.RunProc(proc, paras, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string rm_str = dt.Rows[0][0].ToString();
                        if (rm_str.IndexOf("|") > 0)
                        {
                            rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);
                            rm.Summary = rm_str.Split('|')[1];
                        }
                    }
            }
            catch (Exception ex)
            {
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }






        /// <summary>
        /// 小订退单

        /// </summary>
        ///<SN>
        ///  p_ID             小订内部标识      
        ///  UnDoUserID       退单人
        ///  UnDoOpinion      退单意见
        ///  UnDoDate         退单日期       
        ///<SN>
        public ReturnCode SmallReserveUnDo(string insert_string)
        {
            // Sends only four input fields plus the session user to Sales_SmallReserve_UnDo. The
            // record is taken from the "ID" key, and the undo user, date and opinion from
            // UnDoUserID, UnDoDate and UnDoOpinion.
            DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();
            Hashtable p_condition = new Hashtable();
            p_condition = StringToHashTable(insert_string, '§', '=', true);
            // As in the other write methods, the session user overrides any UserID in the input
            // string.
            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc = "Sales_SmallReserve_UnDo";
            try
            {
                    COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                    // UnDoUserID comes from the input, separately from the session @UserID. The
                    // two can name different users.
                    paras.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["ID"]));
                    paras.addParameter("@UnDoUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["UnDoUserID"]));
                    paras.addParameter("@UnDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["UnDoDate"]));
                    paras.addParameter("@UnDoOpinion", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["UnDoOpinion"]));
                    paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(p_condition["UserID"]));
                    // The result cell follows the same "code|summary" rule. Exceptions inside the
                    // try block become Code -999.
                    rm = COSystemLib.DataSource.RunProc(proc, paras, dt);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string rm_str = dt.Rows[0][0].ToString();
                        if (rm_str.IndexOf("|") > 0)
                        {
                            rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);
                            rm.Summary = rm_str.Split('|')[1];
                        }
                    }  
            }
            catch (Exception ex)
            {
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }


        // 根据键值删除小订单
		public ReturnCode SmallReserveDelete(string ID)
		{

            // Takes a plain ID rather than a '§' string, so no URL decoding or pair parsing
            // happens. All work, including the session read, runs inside the try block, so every
            // failure here returns Code -999.
            DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();
            try
            {
                   
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                // ID is a raw string, and CNullToInt decides what a non-numeric value becomes
                // before it reaches Sales_SmallReserve_Delete.
                paras.addParameter("@SmallReserveID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // The session UserID is passed as text into an Int parameter. Turning it into a
                // number is left to the parameter layer.
                paras.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string proc = "Sales_SmallReserve_Delete";
                // Whether the row is actually removed or only marked is decided by the procedure.
                // The C# side only reads its result cell.
                rm = COSystemLib.DataSource.RunProc(proc, paras, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string rm_str = dt.Rows[0][0].ToString();
                    if (rm_str.IndexOf("|") > 0)
                    {
                        rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);                        
                        rm.Summary = rm_str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }

        
        /// <summary>
        /// 小订提交审核
        /// </summary>
        public ReturnCode SmallReserveSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
             // Sends a submit-for-check request for one record with the given opinion. Both
             // strings are used directly, with no '§' parsing and no URL decoding, so callers pass
             // plain text.
             DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();
            try
            {
                   
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                paras.addParameter("@SmallReserveID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // IsSubmitCheck is passed as the raw string into a TinyInt parameter. Text that
                // cannot be turned into a TinyInt fails inside the try block and yields Code -999.
                paras.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                // CheckOpinion is sized at 1000. What happens to longer text depends on the
                // parameter layer and the procedure.
                paras.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                paras.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string proc = "Sales_SmallReserve_SubmitCheck";
                // The procedure decides whether the new IsSubmitCheck value is allowed. The result
                // comes back through the usual "code|summary" cell.
                rm = COSystemLib.DataSource.RunProc(proc, paras, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string rm_str = dt.Rows[0][0].ToString();
                    if (rm_str.IndexOf("|") > 0)
                    {
                        rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);
                        rm.Summary = rm_str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }
                        
        // 小订收款
        public ReturnCode Payment(string insert_string)
        {
            // Records a payment against an existing record through Sales_SmallReserve_Payment. The
            // input uses the same encoded '§' format, and the session user overrides any UserID.
            DataTable dt = new DataTable();
            ReturnCode rm = new ReturnCode();

            Hashtable p_condition = new Hashtable();
            p_condition = StringToHashTable(insert_string, '§', '=', true);

            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc = "Sales_SmallReserve_Payment";

            try
            {               
                COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
                paras.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["ID"]));
                // PIDList is forwarded as one text value of up to 1000 characters. Its inner
                // format is left to the procedure.
                paras.addParameter("@PIDList", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PIDList"]));
                paras.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["ThisPaidSum"]));
                // NoTaxPaid, TaxPaid and CommissionCharge are sent as separate amounts beside
                // ThisPaidSum. No relation between them is computed or checked in this method.
                paras.addParameter("@NoTaxPaid", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["NoTaxPaid"]));
                paras.addParameter("@TaxPaid", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["TaxPaid"]));
                paras.addParameter("@CommissionCharge", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(p_condition["CommissionCharge"]));
                paras.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["DealUserID"]));
                paras.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["SquareTypeID"]));
                paras.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillType"]));
                paras.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillNum"]));
                // IsReceipt is fixed at 1, as in the add and modify paths.
                paras.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                paras.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidDate"]));
                paras.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["PaidRemarks"]));
                paras.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BankAccountValue"]));

                paras.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(p_condition["UserID"]));

                // The same "code|summary" rule decides the returned Code and Summary. Exceptions
                // inside the try block become Code -999.
                rm = COSystemLib.DataSource.RunProc(proc, paras, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string rm_str = dt.Rows[0][0].ToString();
                    if (rm_str.IndexOf("|") > 0)
                    {
                        rm.Code = COSystemLib.Base.PublicFuction.CNullToInt(rm_str.Split('|')[0]);
                        rm.Summary = rm_str.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rm.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                rm.Code = -999;
            }
            return rm;
        }

        /// <summary>
        /// Lists non-cancelled payment rows for one record, with optional bill-number and
        /// date-range filters. Unlike the other reads, any query error is caught and the method
        /// returns null, so callers must check for null before using the table. No phone step is
        /// applied here.
        /// </summary>
        public DataTable SearchSmallReservePayment(string Condition)
        {

            Hashtable p_condition = new Hashtable();

            p_condition = StringToHashTable(Condition, '§', '=', true);

            p_condition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            // SmallReserveID is bound as a 4-byte Int. The inner query compares it with m.ID.
            paras.addParameter("@SmallReserveID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["SmallReserveID"]));
            paras.addParameter("@BillNum", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillNum"]));
            paras.addParameter("@BeginRealDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BeginRealDoDate"]));
            paras.addParameter("@EndRealDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndRealDoDate"]));
            // All five parameters are added even when their filters are not appended below. Unused
            // parameters are declared but never referenced in the SQL.
            paras.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(p_condition["UserID"]));


            // The inner query joins each payment row to its record, house, customer, charge-type
            // name, subject, dealing user and square-type name. It keeps only rows of the
            // requested record with IsCanceled = 0. The outer "where 1=1" lets each optional
            // filter be appended as a plain "and" clause.
            string strSql = "select a.* from \r\n( \r\n" +
            "select a.*,m.SmallReserveNumber,m.IsSubmitCheck,m.BStatus,c.HouseName,d.CustomerName, \r\n" +
            "e.ParamValueName as ChargeTypeName,f.SubjectName,g.UserName as DealUserName,h.ParamValueName as SquareTypeName  \r\n" +
            "from Sales_Charge_ChargePayment a with(nolock) \r\n" +
            "left join Sales_SmallReserve  m with(nolock) on m.ID = a.SmallReserveID \r\n" +
            "left join CRM_HouseInfo c with(nolock) on c.ID = a.HouseID   \r\n" +
            "left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID = a.CustomerID   \r\n" +
            "left join System_ParamValue e with(nolock) on e.ParamValue = a.ChargeType and e.ParamTypeID = '25051510'   \r\n" +
            "left join Wygl_Charge_SysSubject f with(nolock) on f.SubjectCode = a.SubjectCode \r\n"+
            "left join System_Users g with(nolock) on g.UserID = a.DealUserID \r\n"+
            "left join System_ParamValue h with(nolock) on h.ParamValue = a.SquareTypeID and h.ParamTypeID = '30350002' \r\n" +
            "where m.ID = @SmallReserveID and a.IsCanceled = 0 \r\n" +
            ") a where 1= 1 \r\n";
            // A filter is appended only when its value is non-empty. An empty BillNum or date
            // therefore means no restriction rather than matching empty values.
            if (COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BillNum"]).Length > 0)
            {
                // The LIKE wraps the parameter in wildcards, so "123" matches any bill number
                // containing "123". Because the value is bound as a parameter, '%' or '_' typed by
                // a user still act as wildcards.
                strSql += "and a.BillNum like '%'+@BillNum+'%'\r\n";
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(p_condition["BeginRealDoDate"]).Length > 0)
            {
                // RealDoDate is turned into yyyy-mm-dd text (style 120) and compared as a string.
                // This matches date order only when callers also send zero-padded yyyy-MM-dd text.
                // Concatenating '' on both sides leaves the parameter value unchanged.
                strSql += "and CONVERT(varchar(10),a.RealDoDate,120) >= ''+@BeginRealDoDate+''\r\n";
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(p_condition["EndRealDoDate"]).Length > 0)
            {
                strSql += "and CONVERT(varchar(10),a.RealDoDate,120) <= ''+@EndRealDoDate+''\r\n";
            }
            // Newest OperatorDate comes first. ID descending orders rows that share the same
            // OperatorDate.
            strSql += "order by a.OperatorDate desc,a.ID desc \r\n";
            DataTable dt = new DataTable();
            try
            {
                COSystemLib.DataSource.Query(strSql, paras, dt);
            }
            catch (Exception ex)
            {
                // The exception is discarded and null is returned. A caller cannot tell a failed
                // query from one that was never run.
                dt = null;
            }
            return dt;
        }



        /// <summary>
        /// Returns the records of one customer in one precinct that are not cancelled and have
        /// IsSubmitCheck = 2. Each comes with display names for the customer, precinct, house,
        /// user, house type and room type. There is no try/catch and no phone step, so errors go to
        /// the caller.
        /// </summary>
        public DataTable GetSmallReserveByPrecinctIDAndCustomerID(long PrecinctID, long CustomerID)
        {
            // Crm_HouseInfo is joined twice: as f on HouseID for the house name, and as h1 on
            // PrecinctID for the precinct name. isnull turns missing names into empty strings so
            // callers need not check for DBNull. A HouseID with several Crm_RoomInfo rows gives
            // one output row per room row.
            string sql = @"select a.ID,a.SmallReserveDate,a.CustomerID,isnull(c.CustomerName,'') as CustomerName,
                        a.PrecinctID,isnull(h1.HouseName,'') as PrecinctName,a.HouseID,isnull(f.HouseName,'') as HouseName,
                        a.ChargeSum,a.EarnestSum,a.PaidEarnestSum,a.SmallReserveUserID,isnull(d.UserName,'') as SmallReserveUserName,
                        dbo.Get_SubmitCheckName(a.IsSubmitCheck,1) as IsSubmitCheckName,isnull(p1.ParamValueName,'') as HouseTypeName,
                        isnull(m.RoomDetailName,'') as RoomTypeName
                        from Sales_SmallReserve a with(nolock)   
                        left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = a.CustomerID
                        left join System_Users d with(nolock) on d.UserID = a.SmallReserveUserID  
                        left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID 
                        left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
                        left join CRM_RoomDetail m with(nolock) on m.ID = g.RoomDetailID  
                        left join Crm_HouseInfo h1 with(nolock) on h1.ID = a.PrecinctID 
                        left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='1019' and p1.ParamValue = g.HouseType
                        WHERE 1=1 and a.PrecinctID = @PrecinctID and a.CustomerID = @CustomerID and a.IsCanceled = 0 
                        and a.IsSubmitCheck = 2";

            DataTable dt = new DataTable();
            COSystemLib.Base.ParameterList paras = new COSystemLib.Base.ParameterList();
            // PrecinctID and CustomerID are already long, and CNullToInt64 passes them on for the
            // BigInt parameters.
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID));
            paras.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(CustomerID));
            
            // Query fills dt in place. An empty table means no record matched the filters.
            COSystemLib.DataSource.Query(sql, paras, dt);
            return dt;
        }


    }
}
