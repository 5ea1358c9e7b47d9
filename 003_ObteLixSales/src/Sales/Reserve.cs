/*
 * Handles sales reservations (订单): searching and loading them, adding and re-pricing them,
 * cancelling, deleting and submitting them for checking, taking payments, moving them to another
 * house, listing extra customers and payment slips, and editing two of their dates. Most write
 * methods take one string of key=value pairs joined by '§' and decode it with StringToHashTable.
 * They then overwrite UserID with the session's UserID, map the keys onto a ParameterList and run
 * a stored procedure through DataSource. When a procedure's first result cell has the form
 * code|summary, that text replaces the ReturnCode's Code and Summary. Mobile phone values pass
 * through EncryptPhoneForSales before writing, and most loaded tables pass through
 * DecryptPhoneForSales before being returned. Most methods read HttpContext.Current.Session for
 * the acting user, so they need a live web request.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 订单　
    /// </summary>
    public class Reserve
    {
        /// <summary>
        /// The class holds no state: every method builds its own ParameterList and DataTable, so a
        /// new instance can be created for each call.
        /// </summary>
        public Reserve()
        { }
        /// <summary>
        /// 格式转换
        /// </summary>
        /// <param name="condition_string">条件集字符串</param>
        /// <param name="p_1">第一种分隔符</param>
        /// <param name="p_2">第二种分隔符</param>
        /// <param name="need_decode">是否需要解码</param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Splits condition_string on p_1 into pairs and each pair on p_2 into a key and a
            // value, URL-decoding the value when need_decode is set. Example with '§' and '=':
            // "HouseName=A%20B§§Flag§k=a=b" gives HouseName → "A B", skips the empty middle pair,
            // gives Flag → "" and k → "a". A null condition_string throws NullReferenceException
            // at the first Split.
            char[] firstSeparator = { p_1 }, secondSeparator = { p_2 };
            string[] pairs = new string[0];
            Hashtable table = new Hashtable();
            String key, value;
            // An empty condition_string splits into a single empty pair, which the key check below
            // drops, so an empty input yields an empty table.
            pairs = condition_string.Split(firstSeparator);
            for (int i = 0; i < pairs.Length; i++)
            {
                // The key is the text before the first p_2, or the whole pair when it has no p_2.
                key = pairs[i].Split(secondSeparator)[0];
                // A pair with no p_2 gets an empty value, and anything after a second p_2 is
                // discarded. A value can therefore hold the raw separator only when it is
                // URL-encoded.
                value = pairs[i].Split(secondSeparator).Length > 1 ? pairs[i].Split(secondSeparator)[1] : "";
                // Decoding runs after both splits, so an encoded '§' or '=' inside a value
                // survives the splitting and is restored here. UrlDecode also turns '+' into a
                // space.
                if (need_decode)
                    value = System.Web.HttpUtility.UrlDecode(value);
                // Skips pairs whose key is empty, such as those from a doubled or trailing p_1 or
                // a pair that starts with p_2.
                if (key.Length == 0)
                    continue;
                // Hashtable.Add throws ArgumentException when a key appears twice, so a repeated
                // key fails the whole parse instead of overwriting. In the write methods the parse
                // runs before their try block, so that exception reaches the caller instead of
                // becoming a -999 ReturnCode.
                table.Add(key, value);
            }
            return table;
        }
        #region 取DataTable

        /// <summary>
        /// 取得订单表数据
        /// </summary>
        /// <returns></returns>
        public DataTable ReserveSearch(string Condition)
        {
            // Runs Sales_Reserve_Search with a fixed set of filters taken from a '§'-joined,
            // URL-encoded condition string. Keys absent from the string are still sent, passed
            // through CNullToStr or CNullToInt like the rest. The rows are returned after
            // DecryptPhoneForSales.
            Hashtable Conditiontable = new Hashtable();
            Conditiontable = StringToHashTable(Condition, '§', '=', true);
            // Writing the session UserID after parsing replaces any UserID the caller put in the
            // condition string, so the search runs as the logged-in user.
            Conditiontable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["HouseName"]));
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["CustomerName"]));
            pl.addParameter("@BusinessUserName", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BusinessUserName"]));
            pl.addParameter("@BeginReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BeginReserveDate"]));
            pl.addParameter("@EndReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["EndReserveDate"]));
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BeginDate"]));
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["EndDate"]));
            // IsSubmitCheck, IsCanceled and BStatus may carry several values joined by '∝'. They
            // reach the procedure as a comma list, so "0∝1" becomes "0,1", and the 50-character
            // size bounds the joined list.
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["IsSubmitCheck"]).Replace("∝", ","));
            pl.addParameter("@IsCanceled", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["IsCanceled"]).Replace("∝", ","));
            pl.addParameter("@BStatus", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BStatus"]).Replace("∝", ","));

            // SearchSource and IsHasFile go through CNullToInt and are typed tinyint, which holds
            // only 0 to 255.
            pl.addParameter("@SearchSource", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(Conditiontable["SearchSource"]));
            pl.addParameter("@IsHasFile", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(Conditiontable["IsHasFile"]));
            // HouseTypeList is passed as one string of up to 1000 characters, without the '∝'
            // replacement used for the status lists above.
            pl.addParameter("@HouseTypeList", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["HouseTypeList"]));

            pl.addParameter("@BeginCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BeginCheckDate"]));
            pl.addParameter("@EndCheckDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["EndCheckDate"]));
            pl.addParameter("@SmallReserveNo", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["SmallReserveNo"]));            
            // UserID is the session value stored at the top, converted to a number here.
            pl.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(Conditiontable["UserID"]));

            DataTable dt = new DataTable();
            // Sales_Reserve_Search fills dt directly. No try block surrounds this call, so a
            // database error propagates to the caller.
            ReturnCode rc = DataSource.RunProc("Sales_Reserve_Search", pl, dt); 

            // The table is passed through DecryptPhoneForSales, the counterpart of the
            // EncryptPhoneForSales calls used when saving phones, and its result is what the
            // caller receives.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }
        /// <summary>
        /// 根据ID取图订单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetReserveByID(string id)
        {
            
            // Loads one reservation by ID with every Sales_Reserve column (a.*) plus looked-up
            // names and figures; ReserveGetOne turns the first row into a Hashtable. Every join is
            // a left join, so a missing user, house, parameter or precinct row yields nulls or the
            // isnull defaults instead of dropping the reservation. IsCanceled 0 and 1 map to two
            // fixed labels and any other value to ''. A birthday equal to the SQL Server default
            // date is shown as empty.
            string strQuery = 
@"select a.*, 
dbo.Get_SubmitCheckName(a.IsSubmitCheck,2) as IsSubmitCheckName, 
dbo.Get_BStatusName(a.BStatus,2) as BStatusName, 
case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   
e.UserName as OpUserName,d.UserName as ReserveUserName,isnull(d2.UserName,'') as OtherReserveUserName, isnull(d3.UserName,'') as ThirdReserveUserName,   
f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   
h.UserName as CheckUserName,i.UserName as UnDoUserName,isnull(p1.ParamValueName,'') as  PaidTypeName,isnull(p2.ParamValueName,'') as  IDTypeName,isnull(p3.ParamValueName,'') as  BargainTypeName,   
j.CustomerName,k.IDType,k.IDNumber,k.Gender,
case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end as Birthday,
cc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode, 
g.FloorSpace,g.BuildingArea,g.ApportionArea,
convert(decimal(18,2),(a.ChargeSum * (100-g.DiscountRate) / 100 + g.FloatDiscount)) as AllowDiscount,a.Discount - a.DiscountSpecial as NowDiscount, 
isnull(n.PaidBalance,0) as SSPaidEarnestSum, 
isnull(l1.PaidBalance,0) as SPaidEarnestSum, 
x.UserName as DiscountApproveUserName ,pc.ReserveCheck,isnull(q.TaskID,0) as ChangeTaskID,  
isnull(ss.ChangeStatus,0) as ChangeReserveChangeStatus,isnull(ss2.RenameStatus,0) as RenameReserveRenameStatus, 
isnull(g2.IsCanEditReback,1) as IsCanEditReback,isnull(g2.IsCanEditReserveDiscount,1) as IsCanEditReserveDiscount,isnull(g2.IsProtocolPrint,0) as IsProtocolPrint,g2.ReserveToContactDefaultDays 
,isnull(sr.SmallReserveNo,'') as SmallReserveNo 
,f.FullShouldChargeDays,f.FirstShouldChargeDays,f.MortgageBankShouldChargeDays,f.MortgageUnitShouldChargeDays 
,f.InstallmentOneShouldChargeDays,f.Installment60ShouldChargeDays,f.Installment100ShouldChargeDays 
,f.IsComplete,f.CompleteDate,f.MortgageIsOvered,f.OveredDate,f.IsPledge,f.UnPledgeDate,f.IsHouseBill,f.HouseBillDate 
,isnull(g2.IsMortgageBankOn,0) as IsMortgageBankOn,isnull(g2.MortgageBankValue,0) as MortgageBankValue 
from Sales_Reserve a with(nolock)   
left join System_Users d with(nolock) on d.UserID = a.ReserveUserID  
left join System_Users d2 with(nolock) on d2.UserID = a.OtherReserveUserID  
left join System_Users d3 with(nolock) on d3.UserID = a.ThirdReserveUserID  
left join System_Users e with(nolock) on e.UserID = a.OpUserId   
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
left join System_Users h with(nolock) on h.UserID = a.CheckUserID   
left join System_Users i with(nolock) on i.UserID = a.UnDoUserID   
left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = a.CustomerID  
left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID 
left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = a.CustomerID and cc.PrecinctID = a.PrecinctID 
left join Sales_Charge_ShouldChargeDetail n with(nolock) on n.SmallReserveID = a.SmallReserveID and a.SmallReserveID > 0 and n.ChargeType = '1' 
left join Sales_Charge_ShouldChargeDetail l1 with(nolock) on l1.ReserveID = a.ID and l1.ReserveID > 0 and l1.ChargeType = '2' 
left join System_Users x with(nolock) on x.UserID = a.DiscountApproveUserID   
left join Sales_Change q with(nolock) on q.ID = a.ChangeID  
left join Sales_Reserve ss with(nolock) on ss.ID = a.ChangeReserveID   
left join Sales_Reserve ss2 with(nolock) on ss2.ID = a.RenameReserveID   
left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType 
left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType 
left join System_ParamValue p3 with(nolock) on p3.ParamTypeID='25051535' and p3.ParamValue = a.BargainType 
left join Wygl_Res_Precinct g2 with(nolock) on g2.HouseID = a.PrecinctID left join Sales_PrecinctUserCheck pc with(nolock) on pc.PrecinctID = a.PrecinctID and pc.UserID = @UserID   
left join Sales_SmallReserve sr with(nolock) on sr.ID = a.SmallReserveID 
 WHERE a.ID= @ID";

            // @UserID is used only by the Sales_PrecinctUserCheck join. ReserveCheck therefore
            // reflects the current session user's row for the reservation's precinct and is null
            // when that user has none.
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
            // The id string is converted to a 64-bit number to match the bigint @ID.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(id));

            DataTable dt = new DataTable();
            // No try block surrounds this call, so a query failure propagates; ReserveGetOne's
            // catch turns such a failure into an empty Hashtable.
            DataSource.Query(strQuery, pl, dt);

            // As in ReserveSearch, the table is passed through DecryptPhoneForSales before it is
            // returned.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 根据ID取（个人）订单及调价信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Hashtable ReserveGetOne(string ID)
        {
            // Flattens the first row of GetReserveByID into a Hashtable of strings keyed by column
            // name, for callers that need one reservation as key/value pairs. The table is filled
            // inside try, so a missing reservation (no rows), a missing column or any conversion
            // error returns an empty Hashtable. Callers can test Count == 0 to detect that.
            Hashtable hsReserveInfo = new Hashtable();
            try
            {
                DataTable ReserveInfo;
                ReserveInfo = GetReserveByID(ID);
                // Only row 0 is read; any further rows that the joins produce for the same ID are
                // ignored.
                int i = 0;
                // Columns copied with plain ToString give an empty string for a database null,
                // because DBNull.ToString returns String.Empty, so those keys hold "" rather than
                // null.
                hsReserveInfo["ID"] = ReserveInfo.Rows[i]["ID"].ToString();
                hsReserveInfo["ReserveNumber"] = ReserveInfo.Rows[i]["ReserveNumber"].ToString();
                hsReserveInfo["SmallReserveID"] = ReserveInfo.Rows[i]["SmallReserveID"].ToString();
                hsReserveInfo["ObligateID"] = ReserveInfo.Rows[i]["ObligateID"].ToString();
                hsReserveInfo["PrecinctID"] = ReserveInfo.Rows[i]["PrecinctID"].ToString();
                hsReserveInfo["CustomerID"] = ReserveInfo.Rows[i]["CustomerID"].ToString();
                hsReserveInfo["HouseID"] = ReserveInfo.Rows[i]["HouseID"].ToString();
                hsReserveInfo["SalesArea"] = ReserveInfo.Rows[i]["SalesArea"].ToString();
                hsReserveInfo["HousePrice"] = ReserveInfo.Rows[i]["HousePrice"].ToString();
                hsReserveInfo["GardenArea"] = ReserveInfo.Rows[i]["GardenArea"].ToString();
                hsReserveInfo["GardenPrice"] = ReserveInfo.Rows[i]["GardenPrice"].ToString();
                hsReserveInfo["ChargeSum"] = ReserveInfo.Rows[i]["ChargeSum"].ToString();
                hsReserveInfo["DiscountRate"] = ReserveInfo.Rows[i]["DiscountRate"].ToString();
                hsReserveInfo["DiscountRateMoney"] = ReserveInfo.Rows[i]["DiscountRateMoney"].ToString();
                hsReserveInfo["DiscountTrade"] = ReserveInfo.Rows[i]["DiscountTrade"].ToString();
                hsReserveInfo["DiscountSpecial"] = ReserveInfo.Rows[i]["DiscountSpecial"].ToString();
                hsReserveInfo["Discount"] = ReserveInfo.Rows[i]["Discount"].ToString();
                hsReserveInfo["HouseSignPrice"] = ReserveInfo.Rows[i]["HouseSignPrice"].ToString();
                hsReserveInfo["ActualChargeSum"] = ReserveInfo.Rows[i]["ActualChargeSum"].ToString();
                hsReserveInfo["PaidType"] = ReserveInfo.Rows[i]["PaidType"].ToString();
                hsReserveInfo["EarnestSum"] = ReserveInfo.Rows[i]["EarnestSum"].ToString();
                hsReserveInfo["PaidEarnestSum"] = ReserveInfo.Rows[i]["PaidEarnestSum"].ToString();
                // Date columns are rendered as yyyy-MM-dd. When the CNullToStr text is empty the
                // key gets "", otherwise the value is parsed again with Convert.ToDateTime and
                // reformatted, which drops any time of day.
                hsReserveInfo["ReserveDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ReserveDate"]) == "" ? "" : Convert.ToDateTime(ReserveInfo.Rows[i]["ReserveDate"]).ToString("yyyy-MM-dd");
                hsReserveInfo["ReserveUserID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ReserveUserID"]);
                hsReserveInfo["EndDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["EndDate"]) == "" ? "" : Convert.ToDateTime(ReserveInfo.Rows[i]["EndDate"]).ToString("yyyy-MM-dd");
                hsReserveInfo["IsSubmitCheck"] = ReserveInfo.Rows[i]["IsSubmitCheck"].ToString();
                hsReserveInfo["CheckOpinion"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["CheckOpinion"]);
                hsReserveInfo["CheckDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["CheckDate"]) == "" ? "" : Convert.ToDateTime(ReserveInfo.Rows[i]["CheckDate"]).ToString("yyyy-MM-dd");
                hsReserveInfo["CheckUserID"] = ReserveInfo.Rows[i]["CheckUserID"].ToString();
                hsReserveInfo["UnDoOpinion"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["UnDoOpinion"]);
                hsReserveInfo["UnDoDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["UnDoDate"]) == "" ? "" : Convert.ToDateTime(ReserveInfo.Rows[i]["UnDoDate"]).ToString("yyyy-MM-dd");
                hsReserveInfo["UnDoUserID"] = ReserveInfo.Rows[i]["UnDoUserID"].ToString();
                hsReserveInfo["BStatus"] = ReserveInfo.Rows[i]["BStatus"].ToString();
                hsReserveInfo["BStatusName"] = ReserveInfo.Rows[i]["BStatusName"].ToString();
                hsReserveInfo["IsCanceled"] = ReserveInfo.Rows[i]["IsCanceled"].ToString();
                hsReserveInfo["OpDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["OpDate"]) == "" ? "" : Convert.ToDateTime(ReserveInfo.Rows[i]["OpDate"]).ToString("yyyy-MM-dd");
                hsReserveInfo["OpUserId"] = ReserveInfo.Rows[i]["OpUserId"].ToString();
                hsReserveInfo["Remark"] = ReserveInfo.Rows[i]["Remark"].ToString();
                hsReserveInfo["IsSubmitCheckName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsSubmitCheckName"]);
                hsReserveInfo["IsCanceledName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsCanceledName"]);
                hsReserveInfo["OpUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["OpUserName"]);
                hsReserveInfo["ReserveUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ReserveUserName"]);
                hsReserveInfo["CheckUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["CheckUserName"]);
                hsReserveInfo["UnDoUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["UnDoUserName"]);
                hsReserveInfo["HouseName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["HouseName"]);
                hsReserveInfo["HouseStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["HouseStatus"]);
                hsReserveInfo["HouseStatusName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["HouseStatusName"]);
                hsReserveInfo["CustomerName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["CustomerName"]);
                hsReserveInfo["IDType"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IDType"]);
                hsReserveInfo["IDNumber"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IDNumber"]);
                hsReserveInfo["Gender"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["Gender"]);
                // Birthday is already text from the query, formatted yyyy-MM-dd by CONVERT style
                // 120 or blanked for the default date, so it is not reformatted here.
                hsReserveInfo["Birthday"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["Birthday"]);
                hsReserveInfo["HomePhone"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["HomePhone"]);
                hsReserveInfo["MobilePhone"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["MobilePhone"]);
                hsReserveInfo["MailAddress"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["MailAddress"]);
                hsReserveInfo["PostCode"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["PostCode"]);
                hsReserveInfo["FloorSpace"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["FloorSpace"]);
                hsReserveInfo["BuildingArea"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["BuildingArea"]);
                hsReserveInfo["ApportionArea"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ApportionArea"]);
                // SSPaidEarnestSum is the PaidBalance of the charge detail joined by
                // SmallReserveID with charge type '1', and only when SmallReserveID > 0.
                // SPaidEarnestSum is the PaidBalance of the detail joined by the reservation ID
                // with type '2'. Both default to 0 in the query.
                hsReserveInfo["SSPaidEarnestSum"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["SSPaidEarnestSum"]);
                hsReserveInfo["SPaidEarnestSum"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["SPaidEarnestSum"]);
                hsReserveInfo["DiscountApproveUserID"] = ReserveInfo.Rows[i]["DiscountApproveUserID"].ToString();
                hsReserveInfo["DiscountApproveUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["DiscountApproveUserName"]);
                hsReserveInfo["ReserveCheck"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ReserveCheck"]);
                hsReserveInfo["PaymentFileID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["PaymentFileID"]);
                hsReserveInfo["IsSpecialDiscount"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsSpecialDiscount"]);
                hsReserveInfo["DiscountRemark"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["DiscountRemark"]);
                hsReserveInfo["DiscountApproveTaskID"] = ReserveInfo.Rows[i]["DiscountApproveTaskID"].ToString();
                hsReserveInfo["DiscountApproveStatus"] = ReserveInfo.Rows[i]["DiscountApproveStatus"].ToString();
                // The task tokens are not read from the row; the keys are added with empty values
                // so callers can rely on them being present.
                hsReserveInfo["DiscountApproveTaskToken"] = "";
                hsReserveInfo["ChangeStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ChangeStatus"]);
                // ChangeTaskID comes from the Sales_Change join and is 0 when the reservation has
                // no matching change record.
                hsReserveInfo["ChangeTaskID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ChangeTaskID"]);
                hsReserveInfo["ChangeTaskToken"] = "";
                hsReserveInfo["ChangeReserveID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ChangeReserveID"]);
                hsReserveInfo["RenameID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["RenameID"]);
                hsReserveInfo["RenameStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["RenameStatus"]);
                hsReserveInfo["RenameReserveID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["RenameReserveID"]);
                hsReserveInfo["RenameTaskID"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["RenameTaskID"]);
                hsReserveInfo["RenameTaskToken"] = "";
                hsReserveInfo["ChangeReserveChangeStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ChangeReserveChangeStatus"]);
                // AllowDiscount is computed in the query as ChargeSum × (100 − DiscountRate) / 100
                // + FloatDiscount, using the room's rate and float, and cast to two decimals. For
                // example, 1,000,000 with rate 2 and float 5,000 gives 985000.00. NowDiscount is
                // Discount − DiscountSpecial, so 30,000 − 10,000 gives 20,000.
                hsReserveInfo["AllowDiscount"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["AllowDiscount"]);
                hsReserveInfo["NowDiscount"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["NowDiscount"]);
                // When the precinct has no Wygl_Res_Precinct row, the query defaults
                // IsCanEditReback and IsCanEditReserveDiscount to 1 and IsProtocolPrint to 0.
                hsReserveInfo["IsCanEditReback"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsCanEditReback"]);
                hsReserveInfo["IsCanEditReserveDiscount"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsCanEditReserveDiscount"]);
                hsReserveInfo["ReserveApproveTaskID"] = ReserveInfo.Rows[i]["ReserveApproveTaskID"].ToString();
                hsReserveInfo["ReserveApproveTaskToken"] = "";
                // RenameReserveRenameStatus and ChangeReserveChangeStatus belong to the linked
                // reservations named by RenameReserveID and ChangeReserveID, not to this one, and
                // default to 0.
                hsReserveInfo["RenameReserveRenameStatus"] = ReserveInfo.Rows[i]["RenameReserveRenameStatus"].ToString();
                hsReserveInfo["IsProtocolPrint"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsProtocolPrint"]);
                hsReserveInfo["ReserveToContactDefaultDays"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["ReserveToContactDefaultDays"]);
                hsReserveInfo["QuitTaskID"] = ReserveInfo.Rows[i]["QuitTaskID"].ToString();
                hsReserveInfo["QuitStatus"] = ReserveInfo.Rows[i]["QuitStatus"].ToString();
                // AutoUnDoPlanDate is copied with ToString and is not reformatted like the dates
                // above.
                hsReserveInfo["AutoUnDoPlanDate"] = ReserveInfo.Rows[i]["AutoUnDoPlanDate"].ToString();
                hsReserveInfo["SmallReserveNo"] = ReserveInfo.Rows[i]["SmallReserveNo"].ToString();
                hsReserveInfo["DelaySignTaskID"] = ReserveInfo.Rows[i]["DelaySignTaskID"].ToString();
                hsReserveInfo["DelaySignStatus"] = ReserveInfo.Rows[i]["DelaySignStatus"].ToString();
                hsReserveInfo["ReserveType"] = ReserveInfo.Rows[i]["ReserveType"].ToString();
                hsReserveInfo["OtherReserveUserName"] = ReserveInfo.Rows[i]["OtherReserveUserName"].ToString();
                hsReserveInfo["OtherReserveUserID"] = ReserveInfo.Rows[i]["OtherReserveUserID"].ToString();
                hsReserveInfo["ThirdReserveUserName"] = ReserveInfo.Rows[i]["ThirdReserveUserName"].ToString();
                hsReserveInfo["ThirdReserveUserID"] = ReserveInfo.Rows[i]["ThirdReserveUserID"].ToString();
                // The three reserve users' rates are copied as stored, with no check here that
                // they add up to any total.
                hsReserveInfo["ReserveRate"] = ReserveInfo.Rows[i]["ReserveRate"].ToString();
                hsReserveInfo["OtherReserveRate"] = ReserveInfo.Rows[i]["OtherReserveRate"].ToString();
                hsReserveInfo["ThirdReserveRate"] = ReserveInfo.Rows[i]["ThirdReserveRate"].ToString();
                hsReserveInfo["BargainType"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["BargainType"]);
                hsReserveInfo["FullShouldChargeDays"] = ReserveInfo.Rows[i]["FullShouldChargeDays"].ToString();
                hsReserveInfo["FirstShouldChargeDays"] = ReserveInfo.Rows[i]["FirstShouldChargeDays"].ToString();
                hsReserveInfo["MortgageBankShouldChargeDays"] = ReserveInfo.Rows[i]["MortgageBankShouldChargeDays"].ToString();
                hsReserveInfo["MortgageUnitShouldChargeDays"] = ReserveInfo.Rows[i]["MortgageUnitShouldChargeDays"].ToString();
                hsReserveInfo["InstallmentOneShouldChargeDays"] = ReserveInfo.Rows[i]["InstallmentOneShouldChargeDays"].ToString();
                hsReserveInfo["Installment60ShouldChargeDays"] = ReserveInfo.Rows[i]["Installment60ShouldChargeDays"].ToString();
                hsReserveInfo["Installment100ShouldChargeDays"] = ReserveInfo.Rows[i]["Installment100ShouldChargeDays"].ToString();
                // The completion, mortgage, pledge and house-bill flags and dates come from
                // Crm_HouseInfo through the f join and are copied unformatted.
                hsReserveInfo["IsComplete"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsComplete"]);
                hsReserveInfo["CompleteDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["CompleteDate"]);
                hsReserveInfo["MortgageIsOvered"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["MortgageIsOvered"]);
                hsReserveInfo["OveredDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["OveredDate"]);
                hsReserveInfo["IsPledge"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsPledge"]);
                hsReserveInfo["UnPledgeDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["UnPledgeDate"]);
                hsReserveInfo["IsHouseBill"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsHouseBill"]);
                hsReserveInfo["HouseBillDate"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["HouseBillDate"]);
                // IsMortgageBankOn and MortgageBankValue come from the precinct settings and
                // default to 0 in the query.
                hsReserveInfo["IsMortgageBankOn"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["IsMortgageBankOn"]);
                hsReserveInfo["MortgageBankValue"] = COSystemLib.Base.PublicFuction.CNullToStr(ReserveInfo.Rows[i]["MortgageBankValue"]); 
            }
            catch (Exception ee)
            {
                // Any exception during the copying throws away the keys already added, so the
                // result is either complete or empty.
                hsReserveInfo = new Hashtable();
            }


            // An empty Hashtable is the only failure signal; no exception leaves this method.
            return hsReserveInfo;
        }

        #endregion

        #region 新增、修改、删除、维护

        /// <summary>
        /// 订单新增
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode ReserveAdd(string insert_string)
        {
            // Creates a reservation through Sales_Reserve_Add from a '§'-joined, URL-encoded
            // string of fields. One call sends the reservation figures, the customer's details and
            // a first payment. The ReturnCode is RunProc's own unless the first result cell reads
            // code|summary. When an exception occurs inside try, Code is -999 with a processed
            // message.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = StringToHashTable(insert_string, '§', '=', true);
            // Overwrites any UserID in the input with the session user, so the operator sent to
            // the procedure is the logged-in one.
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sqlstr = "Sales_Reserve_Add";
            try
            {
                ParameterList pl = new ParameterList();
                // The input keys SSID and OID feed @SmallReserveID and @ObligateID, so callers
                // must use these short key names and not the parameter names.
                pl.addParameter("@SmallReserveID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["SSID"]));
                pl.addParameter("@ObligateID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["OID"]));
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["HouseID"]));
                pl.addParameter("@SalesArea", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["SalesArea"]));
                pl.addParameter("@HousePrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["HousePrice"]));
                pl.addParameter("@ChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ChargeSum"]));
                pl.addParameter("@AutoUnDoPlanDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["AutoUnDoPlanDate"]));
                // Up to three reserve users and their rates are sent. Slots the caller leaves out
                // are still sent, converted from the absent keys by CNullToInt and CNullToDec.
                pl.addParameter("@ReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ReserveUserID"]));
                pl.addParameter("@OtherReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["OtherReserveUserID"]));
                pl.addParameter("@ThirdReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ThirdReserveUserID"]));
                pl.addParameter("@ReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ReserveRate"]));
                pl.addParameter("@OtherReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["OtherReserveRate"]));
                pl.addParameter("@ThirdReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ThirdReserveRate"]));
                
                // Dates are sent as up to 10 characters of text, not as datetime, so their format
                // is whatever the caller put in the string.
                pl.addParameter("@ReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["ReserveDate"]));
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["EndDate"]));

                pl.addParameter("@EarnestSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["EarnestSum"]));
                pl.addParameter("@DiscountRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountRate"]));
                pl.addParameter("@DiscountRateMoney", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountRateMoney"]));
                pl.addParameter("@DiscountTrade", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountTrade"]));
                pl.addParameter("@DiscountSpecial", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountSpecial"]));
                pl.addParameter("@Discount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["Discount"]));

                // The discount approval fields are sent with the price figures in the same call,
                // so the procedure receives the discount and its approval together.
                pl.addParameter("@DiscountApproveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["DiscountApproveUserID"]));
                pl.addParameter("@IsSpecialDiscount", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsSpecialDiscount"]));
                pl.addParameter("@DiscountRemark", SqlDbType.VarChar, 500, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["DiscountRemark"]));

                pl.addParameter("@HouseSignPrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["HouseSignPrice"]));
                pl.addParameter("@ActualChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ActualChargeSum"]));
                pl.addParameter("@PaidType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidType"]));
                pl.addParameter("@ReserveType", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ReserveType"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Remark"])); 
                pl.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsSubmitCheck"]));
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["CustomerID"]));
                

                pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["CustomerName"]));
                pl.addParameter("@IDType", SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["IDType"]));
                pl.addParameter("@IDNumber", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["IDNumber"]));
                pl.addParameter("@Gender", SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Gender"]));
                pl.addParameter("@Birthday", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Birthday"]));
                pl.addParameter("@HomePhone", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["HomePhone"]));
                // Only MobilePhone, MobilePhone2 and MobilePhone3 pass through
                // EncryptPhoneForSales before saving; HomePhone is sent as entered. Each call
                // creates a new CustomerInfo instance.
                pl.addParameter("@MobilePhone", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone"])));
                pl.addParameter("@MailAddress", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MailAddress"]));
                pl.addParameter("@PostCode", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PostCode"]));

                // ThisPaidSum through BankAccountValue are the same payment fields that Payment
                // sends.
                pl.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ThisPaidSum"]));
                pl.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["DealUserID"]));
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(InfoTable["SquareTypeID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillNum"]));
                // IsReceipt is fixed at 1 whatever the input; no key controls it.
                pl.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                pl.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidDate"]));
                pl.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidRemarks"]));
                pl.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BankAccountValue"]));

                // MoreCustomerInfo is a single string of up to 4000 characters passed through
                // unchanged; this class does not parse it.
                pl.addParameter("@MoreCustomerInfo", SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MoreCustomerInfo"]));
                pl.addParameter("@MobilePhone2", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone2"])));
                pl.addParameter("@MobilePhone3", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone3"])));

                // DiscountSchemeInfo is given size 0, unlike the sized varchar fields, and is
                // passed as one unparsed string.
                pl.addParameter("@DiscountSchemeInfo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["DiscountSchemeInfo"]));
                // IsFromSalesReserve is sent only by ReserveAdd; ReserveModify has no such
                // parameter.
                pl.addParameter("@IsFromSalesReserve", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsFromSalesReserve"]));

                pl.addParameter("@BargainType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BargainType"]));
                pl.addParameter("@IsFromMobile", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsFromMobile"]));
                // UserID is converted to Int64 here, while the other ID fields in this method use
                // CNullToInt.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["UserID"]));

                // RunProc fills dt with the procedure's result set and returns its own ReturnCode,
                // which stays the answer unless the first cell overrides it.
                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // IndexOf > 0 requires at least one character before the first '|'. A cell
                    // "1|done" sets Code 1 and Summary "done", while "|text" or a cell without '|'
                    // leaves RunProc's ReturnCode untouched. Only the first two segments are used,
                    // so "1|a|b" gives Summary "a".
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions raised inside try become Code -999 with the message passed through
                // GetReplacedMessage. Errors from StringToHashTable or the session read above
                // happen before try and propagate.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 订单调价
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode ReserveModify(string insert_string)
        {
            // Edits an existing reservation, re-pricing it among other fields, through
            // Sales_Reserve_Modify. It takes the same '§' string and sends the same fields as
            // ReserveAdd, plus the reservation's ID and minus SmallReserveID, ObligateID and
            // IsFromSalesReserve. The result parsing and the -999 error path are the same.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = StringToHashTable(insert_string, '§', '=', true);
            // The session UserID replaces any UserID in the input, as in ReserveAdd.
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sqlstr = "Sales_Reserve_Modify";
            try
            {
                ParameterList pl = new ParameterList();
                // ID selects the reservation to change.
                pl.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ID"]));
                
                pl.addParameter("@HouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["HouseID"]));
                pl.addParameter("@SalesArea", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["SalesArea"]));
                pl.addParameter("@HousePrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["HousePrice"]));
                pl.addParameter("@ChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ChargeSum"]));
                pl.addParameter("@AutoUnDoPlanDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["AutoUnDoPlanDate"]));
                pl.addParameter("@ReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ReserveUserID"]));
                pl.addParameter("@OtherReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["OtherReserveUserID"]));
                pl.addParameter("@ThirdReserveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ThirdReserveUserID"]));
                pl.addParameter("@ReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ReserveRate"]));
                pl.addParameter("@OtherReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["OtherReserveRate"]));
                pl.addParameter("@ThirdReserveRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ThirdReserveRate"]));

                pl.addParameter("@ReserveDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["ReserveDate"]));
                pl.addParameter("@EndDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["EndDate"]));

                pl.addParameter("@EarnestSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["EarnestSum"]));
                pl.addParameter("@DiscountRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountRate"]));
                pl.addParameter("@DiscountRateMoney", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountRateMoney"]));
                pl.addParameter("@DiscountTrade", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountTrade"]));
                pl.addParameter("@DiscountSpecial", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["DiscountSpecial"]));
                pl.addParameter("@Discount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["Discount"]));

                pl.addParameter("@DiscountApproveUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["DiscountApproveUserID"]));
                pl.addParameter("@IsSpecialDiscount", SqlDbType.Int, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsSpecialDiscount"]));
                pl.addParameter("@DiscountRemark", SqlDbType.VarChar, 500, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["DiscountRemark"]));

                pl.addParameter("@HouseSignPrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["HouseSignPrice"]));
                pl.addParameter("@ActualChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ActualChargeSum"]));
                pl.addParameter("@PaidType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidType"]));
                pl.addParameter("@ReserveType", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ReserveType"]));
                pl.addParameter("@Remark", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Remark"]));
                pl.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsSubmitCheck"]));
                pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["CustomerID"]));



                pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["CustomerName"]));
                pl.addParameter("@IDType", SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["IDType"]));
                pl.addParameter("@IDNumber", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["IDNumber"]));
                pl.addParameter("@Gender", SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Gender"]));
                pl.addParameter("@Birthday", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Birthday"]));
                pl.addParameter("@HomePhone", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["HomePhone"]));
                // As in ReserveAdd, only the three mobile phone fields are encrypted before
                // saving.
                pl.addParameter("@MobilePhone", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone"])));
                pl.addParameter("@MailAddress", SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MailAddress"]));
                pl.addParameter("@PostCode", SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PostCode"]));

                pl.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ThisPaidSum"]));
                pl.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["DealUserID"]));
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(InfoTable["SquareTypeID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillNum"]));
                // IsReceipt is again fixed at 1.
                pl.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                pl.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidDate"]));
                pl.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidRemarks"]));
                pl.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BankAccountValue"]));

                pl.addParameter("@MoreCustomerInfo", SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MoreCustomerInfo"]));
                pl.addParameter("@MobilePhone2", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone2"])));
                pl.addParameter("@MobilePhone3", SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["MobilePhone3"])));

                pl.addParameter("@DiscountSchemeInfo", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["DiscountSchemeInfo"]));

                pl.addParameter("@BargainType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BargainType"]));
                pl.addParameter("@IsFromMobile", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["IsFromMobile"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["UserID"]));

                // The procedure's result set lands in dt, and RunProc's ReturnCode is kept unless
                // the first cell overrides it.
                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // Same code|summary parsing as ReserveAdd: a first cell such as "1|done"
                    // overrides RunProc's Code and Summary.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // The catch path mirrors ReserveAdd: Code -999 and the processed exception
                // message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }
 
        /// <summary>
        /// 订单撤销
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode ReserveUnDo(string insert_string)
        {
            // Cancels a reservation through Sales_Reserve_UnDo using ID, UnDoUserID, UnDoDate and
            // UnDoOpinion from the '§' string. The result handling matches ReserveAdd.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = StringToHashTable(insert_string, '§', '=', true);
            // The session UserID replaces any UserID in the input string.
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sqlstr = "Sales_Reserve_UnDo";
            try
            {
                ParameterList pl = new ParameterList();
                
                pl.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ID"]));
                // UnDoUserID comes from the input and can differ from the session UserID sent
                // below.
                pl.addParameter("@UnDoUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["UnDoUserID"]));
                // UnDoDate is text of up to 10 characters, and EditDate can later change the
                // stored UndoDate.
                pl.addParameter("@UnDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["UnDoDate"]));
                pl.addParameter("@UnDoOpinion", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["UnDoOpinion"]));
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["UserID"]));

                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // A first cell of the form code|summary overrides the ReturnCode, as in the
                    // other write methods.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }

            return rc;
        }

        /// <summary>
        /// 订单删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode ReserveDelete(string ID)
        {
            // Deletes a reservation through Sales_Reserve_Delete. Unlike the string-based methods,
            // it takes the ID directly and reads the session UserID itself.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                // The ID string is converted with CNullToInt for the bigint @ReserveID.
                pl.addParameter("@ReserveID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session UserID is passed as its CNullToStr text to an int parameter, leaving
                // the conversion to ParameterList or the database.
                pl.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string sqlstr = "Sales_Reserve_Delete";
                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // The same code|summary parsing as ReserveAdd decides the returned Code and
                    // Summary.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }
        /// <summary>
        /// 提交审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CheckOpinion"></param>
        /// <param name="IsSubmitCheck"></param>
        /// <returns></returns>
        public ReturnCode ReserveSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
            // Submits a reservation for checking through Sales_Reserve_SubmitCheck, with the given
            // check state and opinion and the session user.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
 
                ParameterList pl = new ParameterList();
                pl.addParameter("@ReserveID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // IsSubmitCheck goes to a tinyint parameter as the caller's raw string, with no
                // CNull conversion, so it must hold a number from 0 to 255.
                pl.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 0, IsSubmitCheck);
                // CheckOpinion is also passed unconverted, bounded at 1000 characters.
                pl.addParameter("@CheckOpinion", SqlDbType.VarChar, 1000, CheckOpinion);
                pl.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                
                string sqlstr = "Sales_Reserve_SubmitCheck";
                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // The same code|summary parsing as the other write methods overrides the
                    // ReturnCode when present.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }


 
        #endregion

        #region 取预约人列表

        /// <summary>
        /// 取预约人列表
        /// </summary>
        /// <param name="ReserveID"></param>
        /// <returns></returns>
        public DataTable SearchReserveCustomerList(string ReserveID)
        {
            // Lists the extra customers on a reservation. The inner join on Sales_ReserveCustomer
            // keeps only rows whose CustomerID differs from the reservation's own CustomerID, so
            // the main customer, whom GetReserveByID loads, is left out. Rows come in
            // Sales_ReserveCustomer ID order, with InterestRate, identity data and contact and
            // referrer details from the customer's clue record in the same precinct.
            string sqlstr = @"select b.CustomerID,b.InterestRate, 
j.CustomerName,k.IDType,isnull(p2.ParamValueName,'') as IDTypeName,k.IDNumber,k.Gender,  
case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end Birthday,cc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode, 
cc.ReferrerKind,cc.ReferrerName,cc.ReferrerMobilePhone,cc.ReferrerUnit 
from Sales_Reserve a  with(nolock) 
inner join Sales_ReserveCustomer b with(nolock) on b.ReserveID = a.ID and b.CustomerID <> a.CustomerID   
left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = b.CustomerID   
left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID  
left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = b.CustomerID and cc.PrecinctID = a.PrecinctID 
left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType 
where a.ID = @ReserveID  
order by b.ID asc  
";
            ParameterList pl = new ParameterList();
            // The ReserveID string is converted to a 64-bit number for the bigint parameter.
            pl.addParameter("@ReserveID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ReserveID));

            DataTable DT = new DataTable();
            try
            {
                DataSource.Query(sqlstr, pl, DT);
            }
            catch (Exception ee)
            {
                // A query error is caught and turns DT into null, which is then handed to
                // DecryptPhoneForSales.
                DT = null;
            }


            // The phone columns go through DecryptPhoneForSales, as for the main customer in
            // GetReserveByID.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(DT);
        }

        #endregion

        #region 订单付款

        /// <summary>
        /// Records a further payment on a reservation through Sales_Reserve_Payment from a
        /// '§'-joined string. Result and error handling match ReserveAdd.
        /// </summary>
        public ReturnCode Payment(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = this.StringToHashTable(insert_string, '§', '=', true);
            // The session UserID replaces any UserID in the input string.
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sqlstr = "Sales_Reserve_Payment";
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ID"]));
                // PIDList and PIDListForSmallReserve are forwarded as single strings of up to 1000
                // characters, with their item format left to the procedure.
                pl.addParameter("@PIDList", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PIDList"]));

                pl.addParameter("@PIDListForSmallReserve", SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PIDListForSmallReserve"]));
               
                // ThisPaidSum, NoTaxPaid, TaxPaid and CommissionCharge are sent as separate
                // amounts; this method does not compare them with each other.
                pl.addParameter("@ThisPaidSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["ThisPaidSum"]));
                pl.addParameter("@NoTaxPaid", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NoTaxPaid"]));
                pl.addParameter("@TaxPaid", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["TaxPaid"]));
                pl.addParameter("@CommissionCharge", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["CommissionCharge"]));
                
                pl.addParameter("@DealUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["DealUserID"]));
                
                pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(InfoTable["SquareTypeID"]));
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillType"]));
                pl.addParameter("@BillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BillNum"]));
                // IsReceipt is fixed at 1, as in ReserveAdd and ReserveModify.
                pl.addParameter("@IsReceipt", SqlDbType.TinyInt, 0, 1);
                pl.addParameter("@PaidDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidDate"]));
                pl.addParameter("@PaidRemarks", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["PaidRemarks"]));
                pl.addParameter("@BankAccountValue", SqlDbType.VarChar, 20, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["BankAccountValue"]));
                
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["UserID"]));

                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // A first cell of the form code|summary overrides RunProc's ReturnCode.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        #endregion

        #region 订单换房

        /// <summary>
        /// Moves a reservation to another house through Sales_Reserve_ChangeHouse. It sends the old
        /// and new HouseID and the figures for the new house, and its result and error handling
        /// match ReserveAdd.
        /// </summary>
        public ReturnCode ReserveChangeHouse(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = this.StringToHashTable(insert_string, '§', '=', true);
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sqlstr = "Sales_Reserve_ChangeHouse";
            try
            {
                ParameterList pl = new ParameterList();
                // This method reads the reservation from the key ReserveID, not from ID as
                // ReserveModify and Payment do.
                pl.addParameter("@ReserveID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ReserveID"]));
                pl.addParameter("@OldHouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["OldHouseID"]));
                pl.addParameter("@NewHouseID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["NewHouseID"]));

                // Every New* amount is supplied by the caller and no price is computed here, so
                // the caller must send figures already worked out for NewHouseID.
                pl.addParameter("@NewChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewChargeSum"]));
                pl.addParameter("@NewSalesArea", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewSalesArea"]));
                pl.addParameter("@NewHousePrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewHousePrice"]));
                pl.addParameter("@NewDiscountTrade", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewDiscountTrade"]));
                pl.addParameter("@NewDiscountRate", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewDiscountRate"]));
                pl.addParameter("@NewDiscountRateMoney", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewDiscountRateMoney"]));
                pl.addParameter("@NewDiscount", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewDiscount"]));
                pl.addParameter("@NewHouseSignPrice", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewHouseSignPrice"]));
                pl.addParameter("@NewActualChargeSum", SqlDbType.Decimal, 0, COSystemLib.Base.PublicFuction.CNullToDec(InfoTable["NewActualChargeSum"]));
                // NewBillNum is text of up to 40 characters, the same size as BillNum in the
                // payment methods.
                pl.addParameter("@NewBillNum", SqlDbType.VarChar, 40, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["NewBillNum"]));
                
                // ChangeUserID, ChangeDate and ChangeOpinion come from the input, while UserID
                // below is still the session user.
                pl.addParameter("@ChangeUserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["ChangeUserID"]));
                
                pl.addParameter("@ChangeDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["ChangeDate"]));
                
                pl.addParameter("@ChangeOpinion", SqlDbType.VarChar, 250, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["ChangeOpinion"]));

               
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["UserID"]));

                rc = DataSource.RunProc(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string result = dt.Rows[0][0].ToString();
                    // A first cell of the form code|summary overrides RunProc's ReturnCode.
                    if (result.IndexOf("|") > 0)
                    {
                        rc.Code = COSystemLib.Base.PublicFuction.CNullToInt(result.Split('|')[0]);
                        rc.Summary = result.Split('|')[1];
                    }
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }
            return rc;
        }

        #endregion
         
        #region 收款单

        /// <summary>
        /// 取得收款单表数据
        /// </summary>
        /// <returns></returns>
        public DataTable SearchReservePayment(string Condition)
        {
            // Lists the non-cancelled payment slips of one reservation, with names looked up for
            // house, customer, charge type, subject, handler and square type. The bill-number and
            // RealDoDate filters are added to the SQL only when their keys are non-empty, while
            // all parameters are always declared. Unlike most loaders, it returns null on a query
            // error and does not call DecryptPhoneForSales.
            Hashtable Conditiontable = new Hashtable();
            Conditiontable = StringToHashTable(Condition, '§', '=', true);
            // The session UserID replaces any UserID in the condition string.
            Conditiontable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList pl = new ParameterList();
            // The inner query's m.ID = @ReserveID means a ReserveID that names no reservation
            // gives an empty table.
            pl.addParameter("@ReserveID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(Conditiontable["ReserveID"]));
            pl.addParameter("@BillNum", SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BillNum"]));
                        
            pl.addParameter("@BeginRealDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BeginRealDoDate"]));
            pl.addParameter("@EndRealDoDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["EndRealDoDate"]));
            
            pl.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(Conditiontable["UserID"]));

            // The inner select is wrapped so the outer "where 1= 1" lets each optional filter
            // below be appended as "and ..." without tracking whether it is the first.
            string sqlstr = @"select a.* from 
( 
select a.*,m.ReserveNumber,m.IsSubmitCheck,m.BStatus,c.HouseName,d.CustomerName, 
e.ParamValueName as ChargeTypeName,f.SubjectName,g.UserName as DealUserName,h.ParamValueName as SquareTypeName  
from Sales_Charge_ChargePayment a with(nolock) 
left join Sales_Reserve  m with(nolock) on m.ID = a.ReserveID 
left join CRM_HouseInfo c with(nolock) on c.ID = a.HouseID   
left join Wygl_Tenement_CustomerInfo d with(nolock) on d.ID = a.CustomerID   
left join System_ParamValue e with(nolock) on e.ParamValue = a.ChargeType and e.ParamTypeID = '25051510'   
left join Wygl_Charge_SysSubject f with(nolock) on f.SubjectCode = a.SubjectCode 
left join System_Users g with(nolock) on g.UserID = a.DealUserID 
left join System_ParamValue h with(nolock) on h.ParamValue = a.SquareTypeID and h.ParamTypeID = '30350002' 
where m.ID = @ReserveID and a.IsCanceled = 0 
) a where 1= 1 
";
            if (COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BillNum"]).Length > 0)
            {
                // BillNum matches as a substring anywhere in the bill number, so "12" matches both
                // A1200 and B0012. Each fragment ends in a line break so the next one starts
                // cleanly.
                sqlstr += "and a.BillNum like '%'+@BillNum+'%'\r\n";
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["BeginRealDoDate"]).Length > 0)
            {
                // RealDoDate is turned into yyyy-MM-dd text (style 120) and compared as strings.
                // That ordering is right only when BeginRealDoDate and EndRealDoDate use the same
                // zero-padded form, and both bounds are inclusive.
                sqlstr += "and CONVERT(varchar(10),a.RealDoDate,120) >= ''+@BeginRealDoDate+''\r\n";
            }
            if (COSystemLib.Base.PublicFuction.CNullToStr(Conditiontable["EndRealDoDate"]).Length > 0)
            {
                sqlstr += "and CONVERT(varchar(10),a.RealDoDate,120) <= ''+@EndRealDoDate+''\r\n";
            }
            // Newest operation comes first, and a.ID orders slips that share an OperatorDate.
            sqlstr += "order by a.OperatorDate desc,a.ID desc \r\n";
            DataTable dt = new DataTable();
            try
            {
                DataSource.Query(sqlstr, pl, dt);
            }
            catch (Exception ee)
            {
                // On failure the caller receives null, not an empty table.
                dt = null;
            }
            return dt;
        }
        #endregion

        #region 签约日期、解除日期
        /// <summary>
        /// Changes either the reservation date or the undo date of one reservation and writes an
        /// operation log entry, chosen by the Action key of the '§' string. Unlike the other
        /// writes, it runs inline SQL through DataSource.Execute. On success it replaces Code with
        /// 100 and Summary with a fixed success text.
        /// </summary>
        public ReturnCode EditDate(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable InfoTable = new Hashtable();
            InfoTable = this.StringToHashTable(insert_string, '§', '=', true);
            // The session UserID replaces any UserID in the input and is written into the log row.
            InfoTable["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            try
            {
                // Action must be exactly "ForReserveDate" or "ForUndoDate"; any other value leaves
                // the SQL text empty.
                string Action = COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["Action"]);
                
                ParameterList pl = new ParameterList();
                // OldDate only feeds the log text; NewDate is the value stored.
                pl.addParameter("@OldDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["OldDate"]));
                pl.addParameter("@NewDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(InfoTable["NewDate"]));
                pl.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(InfoTable["ID"]));
                pl.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(InfoTable["UserID"]));

                string sqlstr = "";

                //修改签约日期
                if (Action == "ForReserveDate")
                {
                    // The new date goes through convert(datetime) and back to varchar(10) style
                    // 120, so the stored text is yyyy-MM-dd whatever input form SQL Server
                    // accepted. The log summary records the ID and the old and new text in one row
                    // with TypeID 5 and an empty IP.
                    sqlstr = @"Begin tran 
update Sales_Reserve set ReserveDate = convert(varchar(10),convert(datetime,@NewDate),120) where ID = @ID 
if @@Error!=0 ROLLBACK TRANSACTION 
 
Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID,UnLoginDate) 
values (@UserID,'修改签约日期:[' + convert(varchar(20),@ID) + ']，从'+@OldDate+'改为'+@NewDate+'' ,GETDATE(),'',5,null ) 
if @@Error!=0 ROLLBACK TRANSACTION 
Commit tran 
";
                }
                //修改解除日期
                else if (Action == "ForUndoDate")
                {
                    // The same statement pair as above, but on the UndoDate column and with the
                    // undo-date wording in the log summary.
                    sqlstr = @"Begin tran 
update Sales_Reserve set UndoDate = convert(varchar(10),convert(datetime,@NewDate),120) where ID = @ID 
if @@Error!=0 ROLLBACK TRANSACTION 
 
Insert Into System_OperationLog ( UserID,Summary,OperatorDate,IP,TypeID,UnLoginDate) 
values (@UserID,'修改解除日期:[' + convert(varchar(20),@ID) + ']，从'+@OldDate+'改为'+@NewDate+'' ,GETDATE(),'',5,null ) 
if @@Error!=0 ROLLBACK TRANSACTION 
Commit tran 
";
                }
                
                // Execute returns the ReturnCode for the batch, and no result set is read here.
                rc = DataSource.Execute(sqlstr, pl);

                // Any non-negative Code is changed to 100 with the fixed success summary, and a
                // negative Code keeps Execute's own values.
                if (rc.Code >= 0)
                {
                    rc.Code = 100;
                    rc.Summary = "保存成功";
                }
            }
            catch (Exception ee)
            {
                // Exceptions inside try become Code -999 with the processed message.
                rc.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ee.Message);
                rc.Code = -999;
            }

            return rc;
        }

        #endregion

        #region 手机端用：根据楼盘ID和客户ID查看是否签过合同
        /// <summary>
        /// Marked by its region for mobile use, this returns a customer's reservations in a
        /// precinct that have IsCanceled = 0 and IsSubmitCheck = 2, with house, room type and user
        /// names joined in. No try block surrounds the query and no phone columns are selected, so
        /// an empty table means no match and a database error propagates.
        /// </summary>
        public DataTable GetReserveByPrecinctIDAndCustomerID(Int64 PrecinctID, Int64 CustomerID)
        {
            string sqlstr = @"select a.ID,a.ReserveDate,a.CustomerID,isnull(c.CustomerName,'') as CustomerName,
                a.PrecinctID,isnull(h1.HouseName,'') as PrecinctName,a.HouseID,isnull(f.HouseName,'') as HouseName,
                a.SalesArea,a.HouseSignPrice,a.ActualChargeSum,a.EarnestSum,a.PaidEarnestSum,a.ReserveUserID,isnull(d.UserName,'') as ReserveUserName,
                dbo.Get_SubmitCheckName(a.IsSubmitCheck,1) as IsSubmitCheckName,isnull(p1.ParamValueName,'') as HouseTypeName,
                isnull(m.RoomDetailName,'') as RoomTypeName
                from Sales_Reserve a with(nolock)    
                left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = a.CustomerID
                left join System_Users d with(nolock) on d.UserID = a.ReserveUserID  
                left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID 
                left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID 
                left join CRM_RoomDetail m with(nolock) on m.ID = g.RoomDetailID  
                left join Crm_HouseInfo h1 with(nolock) on h1.ID = a.PrecinctID 
                left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='1019' and p1.ParamValue = g.HouseType
                WHERE 1=1 and a.PrecinctID = @PrecinctID and a.CustomerID = @CustomerID and a.IsCanceled = 0 
                and a.IsSubmitCheck = 2
                ";
            DataTable DT = new DataTable();
            ParameterList pl = new ParameterList();
            // The arguments are already Int64 but still go through CNullToInt64, like the string
            // inputs elsewhere.
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(PrecinctID));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(CustomerID));

            // The rows are returned as loaded, without DecryptPhoneForSales.
            DataSource.Query(sqlstr, pl, DT);

            return DT;
        }
        #endregion
    }
}
