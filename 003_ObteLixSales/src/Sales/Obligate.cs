/*
 * Turns key=value strings and record IDs into SQL Server calls that list, read, add, modify,
 * cancel, delete and move through review the rows of Sales_Obligate, returning a DataTable, a
 * Hashtable of display fields or a ReturnCode. The '§'-separated inputs are first parsed by
 * StringToHashTable with URL decoding, and the session UserID then replaces any UserID key, so in
 * every method except ObligateGetOne the acting user comes from HttpContext.Current.Session. Each
 * write method calls COSystemLib.DataSource.RunProc and then reads the first cell of the first
 * returned row as "code|summary" text that overrides the ReturnCode from RunProc. Phone data
 * passes through WyglClass.Tenement.CustomerInfo: MobilePhone goes through EncryptPhoneForSales on
 * the way in, and result tables go through DecryptPhoneForSales on the way out. The class has no
 * fields, so calls share nothing but the session, which must be present whenever a method reads
 * it.
 */
using System;
using System.Data;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Obligate 的摘要说明
    /// </summary>
    public class Obligate
    {
        /// <summary>
        /// The constructor does nothing, and the class has no fields, so one shared instance
        /// behaves the same as a new instance per call.
        /// </summary>
        public Obligate()
        {
        }

        /// <summary>
        /// Splits condition_string on p_1 into segments, then splits each segment on p_2. The text
        /// before the first p_2 becomes the key, and the text between the first and any second p_2
        /// becomes the value. With need_decode, only the value is URL-decoded, and this happens
        /// after splitting, so a separator inside a value survives if it is written as a percent
        /// escape. Example with '§' and '=': "HouseName=A%20B§§BStatus=1∝2" gives HouseName "A B"
        /// and BStatus "1∝2", and the empty middle segment is skipped. Keys are not decoded, must
        /// be unique, and each non-empty key needs a p_2 after it.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // String.Split takes a char array here, so each single separator is wrapped in a
            // one-element array.
            char[] spliter1 = { p_1 };
            char[] spliter2 = { p_2 };

            string[] condition_array = new String[0];
            System.Collections.Hashtable frmValue = new System.Collections.Hashtable();

            condition_array = condition_string.Split(spliter1);
            for (int i = 0; i < condition_array.Length; i++)
            {
                string key = condition_array[i].Split(spliter2)[0];

                // An empty segment yields an empty key and is skipped before the value lookup.
                // Empty segments come from a doubled or trailing p_1 or from an empty input
                // string, which therefore gives an empty Hashtable. A segment that starts with p_2
                // is skipped as well, dropping its value.
                if (key.Length == 0)
                    continue;

                // Only element 1 is taken, so "k=a=b" stores "a" for k and the text after the
                // second '=' is dropped.
                string value = condition_array[i].Split(spliter2)[1];
                // HttpUtility.UrlDecode also turns '+' into a space, so a literal plus sign has to
                // arrive percent-encoded to survive.
                if (need_decode) value = System.Web.HttpUtility.UrlDecode(value);

                // Hashtable.Add is used instead of the indexer, so a repeated key throws
                // ArgumentException instead of silently keeping the later value.
                frmValue.Add(key, value);
            }

            return frmValue;
        }

        /// <summary>
        /// 获取意向客户信息
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public System.Data.DataTable ObligateSearch(string Condition)
        {
            System.Collections.Hashtable frmValue = new System.Collections.Hashtable();
            // Condition uses '§' between pairs and '=' inside a pair, and values are URL-decoded.
            // Keys that the parameter list below never reads are ignored.
            frmValue = StringToHashTable(Condition, '§', '=', true);
            // The session UserID overwrites any UserID sent in Condition, so the search is always
            // bound to the session's user.
            frmValue["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

            COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
            // A Hashtable returns null for an absent key, so any filter missing from Condition is
            // bound as whatever CNullToStr produces for null.
            parameters.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["HouseName"]));
            parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["CustomerName"]));
            // The four date bounds are bound as VarChar of size 10, which holds a yyyy-MM-dd
            // string.
            parameters.addParameter("@BeginObligateDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["BeginObligateDate"]));
            parameters.addParameter("@EndObligateDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["EndObligateDate"]));
            parameters.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["BeginDate"]));
            parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["EndDate"]));
            // Multi-value filters arrive with '∝' between items and are rewritten with commas, so
            // "0∝1" reaches @IsCanceled as "0,1". BStatus gets the same treatment on the next
            // line.
            parameters.addParameter("@IsCanceled", System.Data.SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["IsCanceled"]).Replace("∝", ","));
            parameters.addParameter("@BStatus", System.Data.SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["BStatus"]).Replace("∝", ","));
            // SearchSource and UserID go through CNullToInt before being bound as TinyInt and Int.
            parameters.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["SearchSource"]));
            parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["UserID"]));

            System.Data.DataTable dt = new System.Data.DataTable();
            // Sales_Obligate_Search fills dt in place. The method's result is built from dt, not
            // from the ReturnCode this call gives back.
            COSystemLib.Base.ReturnCode rturnValue = COSystemLib.DataSource.RunProc("Sales_Obligate_Search", parameters, dt);

            // The table returned by DecryptPhoneForSales, not dt itself, is the result. This is
            // the read-side counterpart of the EncryptPhoneForSales step that ObligateAdd and
            // ObligateModify apply to MobilePhone.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 获取一个意向客户
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Collections.Hashtable ObligateGetOne(string ID)
        {
            string where = string.Empty;
            System.Collections.Hashtable dataList_Hash = new System.Collections.Hashtable();

            // Reads one Sales_Obligate row by @ID. Left joins bring in users, house, room,
            // customer, precinct and clue data, so a missing related row leaves nulls instead of
            // dropping the record. The CASE expressions turn IsUnDo 0/1 into '否'/'是' and
            // IsCanceled 0/1 into '有效'/'无效', and any other value becomes empty; the placeholder
            // birthday in the CASE also comes back as an empty string. Room columns get a Room
            // prefix, and isnull gives IsCanEditReback 1, IsMortgageBankOn 0 and MortgageBankValue
            // 0 when no Wygl_Res_Precinct row matches. Phones and address come from
            // Sales_CustomerClue for the same customer and precinct.
            string sql = "select a.*, \r\ndbo.Get_SubmitCheckName(a.IsSubmitCheck,0) as IsSubmitCheckName, \r\ncase a.IsUnDo when 0 then '否' when  1 then '是'  else '' end as IsUnDoName, \r\ndbo.Get_SubmitCheckName(a.IsUnDoCheck,0)  as IsUnDoCheckName, \r\ndbo.Get_BStatusName(a.BStatus,0) as BStatusName, \r\ncase a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   \r\ne.UserName as OpUserName,d.UserName as ObligateUserName,   \r\nf.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,   \r\ng.FloorSpace,g.BuildingArea,g.ApportionArea, \r\ng.SalesArea as RoomSalesArea,g.HousePrice as RoomHousePrice,g.GardenArea as RoomGardenArea,\r\ng.GardenPrice as RoomGardenPrice,g.TotalSum as RoomTotalSum,\r\nh.UserName as CheckUserName,i.UserName as UnDoUserName,j.UserName as UnDoCheckUserName,   \r\nl.CustomerName,k.IDType,k.IDNumber,k.Gender,\r\ncase when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end as Birthday,\r\ncc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode,isnull(g2.IsCanEditReback,1) as IsCanEditReback \r\n,f.FullShouldChargeDays,f.FirstShouldChargeDays,f.MortgageBankShouldChargeDays,f.MortgageUnitShouldChargeDays \r\n,f.InstallmentOneShouldChargeDays,f.Installment60ShouldChargeDays,f.Installment100ShouldChargeDays \r\n,f.IsComplete,f.CompleteDate,f.MortgageIsOvered,f.OveredDate,f.IsPledge,f.UnPledgeDate,f.IsHouseBill,f.HouseBillDate \r\n,isnull(g2.IsMortgageBankOn,0) as IsMortgageBankOn,isnull(g2.MortgageBankValue,0) as MortgageBankValue \r\nfrom Sales_Obligate a with(nolock)    \r\nleft join System_Users d with(nolock) on d.UserID = a.ObligateUserID  \r\nleft join System_Users e with(nolock) on e.UserID = a.OpUserId   \r\nleft join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID  \r\nleft join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID \r\nleft join System_Users h with(nolock) on h.UserID = a.CheckUserID   \r\nleft join System_Users i with(nolock) on i.UserID = a.UnDoUserID   \r\nleft join System_Users j with(nolock) on j.UserID = a.UnDoCheckUserID   \r\nleft join Wygl_Tenement_CustomerInfo l with(nolock) on l.ID = a.CustomerID  \r\nleft join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = l.ID \r\nleft join Wygl_Res_Precinct g2 with(nolock) on g2.HouseID = a.PrecinctID left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = a.CustomerID and cc.PrecinctID = a.PrecinctID \r\n WHERE a.ID= @ID";

            System.Data.DataTable MakeNoticeList_all = new System.Data.DataTable();

            // Every step that can fail, from the query to the date parsing, sits inside this try,
            // so the method itself does not throw.
            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                // ID is converted with CNullToInt64 to match the BigInt parameter. It is bound as
                // @ID rather than pasted into the SQL text.
                parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));

                // Query fills MakeNoticeList_all in place with the joined rows.
                COSystemLib.DataSource.Query(sql, parameters, MakeNoticeList_all);

                // The table is replaced by the DecryptPhoneForSales result before any field is
                // read, so HomePhone and MobilePhone below come from that returned table.
                MakeNoticeList_all = new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(MakeNoticeList_all);

                // Only row 0 is read. If the room join gives several rows for one house, the
                // others are ignored. If no row matches the ID, Rows[0] throws and the catch
                // returns an empty Hashtable.
                int row = 0;
                // DBNull.ToString() returns an empty string, so keys filled with ToString are
                // always present and hold "" for null columns.
                dataList_Hash["ID"] = MakeNoticeList_all.Rows[row]["ID"].ToString();
                dataList_Hash["PrecinctID"] = MakeNoticeList_all.Rows[row]["PrecinctID"].ToString();
                dataList_Hash["CustomerID"] = MakeNoticeList_all.Rows[row]["CustomerID"].ToString();
                dataList_Hash["HouseID"] = MakeNoticeList_all.Rows[row]["HouseID"].ToString();

                // The Room-prefixed columns from Crm_RoomInfo are stored under unprefixed keys, so
                // SalesArea, HousePrice, GardenArea, GardenPrice and TotalSum carry the room's
                // values.
                dataList_Hash["SalesArea"] = MakeNoticeList_all.Rows[row]["RoomSalesArea"].ToString();
                dataList_Hash["HousePrice"] = MakeNoticeList_all.Rows[row]["RoomHousePrice"].ToString();
                dataList_Hash["GardenArea"] = MakeNoticeList_all.Rows[row]["RoomGardenArea"].ToString();
                dataList_Hash["GardenPrice"] = MakeNoticeList_all.Rows[row]["RoomGardenPrice"].ToString();
                dataList_Hash["TotalSum"] = MakeNoticeList_all.Rows[row]["RoomTotalSum"].ToString();

                dataList_Hash["ObligateReason"] = MakeNoticeList_all.Rows[row]["ObligateReason"].ToString();
                // Date columns follow a two-step pattern. If CNullToStr gives an empty string, the
                // key is set to ""; otherwise the value is parsed with Convert.ToDateTime and
                // written as yyyy-MM-dd, dropping any time part. StartDate, EndDate, CheckDate,
                // UnDoDate, UnDoCheckDate and OpDate use the same pattern.
                dataList_Hash["ObligateDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["ObligateDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["ObligateDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["ObligateUserID"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["ObligateUserID"]);
                dataList_Hash["StartDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["StartDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["StartDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["EndDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["EndDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["EndDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["IsSubmitCheck"] = MakeNoticeList_all.Rows[row]["IsSubmitCheck"].ToString();
                dataList_Hash["CheckOpinion"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["CheckOpinion"]);
                dataList_Hash["CheckDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["CheckDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["CheckDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["CheckUserID"] = MakeNoticeList_all.Rows[row]["CheckUserID"].ToString();
                dataList_Hash["IsUnDo"] = MakeNoticeList_all.Rows[row]["IsUnDo"].ToString();
                dataList_Hash["UnDoReason"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoReason"]);
                dataList_Hash["UnDoDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["UnDoDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["UnDoUserID"] = MakeNoticeList_all.Rows[row]["UnDoUserID"].ToString();
                dataList_Hash["IsUnDoCheck"] = MakeNoticeList_all.Rows[row]["IsUnDoCheck"].ToString();
                dataList_Hash["UnDoCheckOpinion"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoCheckOpinion"]);
                dataList_Hash["UnDoCheckDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoCheckDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["UnDoCheckDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["UnDoCheckUserID"] = MakeNoticeList_all.Rows[row]["UnDoCheckUserID"].ToString();
                dataList_Hash["BStatus"] = MakeNoticeList_all.Rows[row]["BStatus"].ToString();
                dataList_Hash["BStatusName"] = MakeNoticeList_all.Rows[row]["BStatusName"].ToString();
                dataList_Hash["IsCanceled"] = MakeNoticeList_all.Rows[row]["IsCanceled"].ToString();
                dataList_Hash["OpDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["OpDate"]) == "" ? "" : Convert.ToDateTime(MakeNoticeList_all.Rows[row]["OpDate"]).ToString("yyyy-MM-dd");
                dataList_Hash["OpUserId"] = MakeNoticeList_all.Rows[row]["OpUserId"].ToString();
                dataList_Hash["Remark"] = MakeNoticeList_all.Rows[row]["Remark"].ToString();
                dataList_Hash["IsSubmitCheckName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsSubmitCheckName"]);
                dataList_Hash["IsUnDoName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsUnDoName"]);
                dataList_Hash["IsUnDoCheckName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsUnDoCheckName"]);
                dataList_Hash["IsCanceledName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsCanceledName"]);
                dataList_Hash["OpUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["OpUserName"]);
                dataList_Hash["ObligateUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["ObligateUserName"]);
                dataList_Hash["CheckUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["CheckUserName"]);
                dataList_Hash["UnDoUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoUserName"]);
                dataList_Hash["UnDoCheckUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnDoCheckUserName"]);
                dataList_Hash["HouseName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["HouseName"]);
                dataList_Hash["HouseStatus"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["HouseStatus"]);
                dataList_Hash["HouseStatusName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["HouseStatusName"]);
                dataList_Hash["CustomerName"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["CustomerName"]);
                dataList_Hash["IDType"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IDType"]);
                dataList_Hash["IDNumber"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IDNumber"]);
                dataList_Hash["Gender"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["Gender"]);
                // Birthday is already text from the SQL CONVERT with style 120, or empty for the
                // placeholder, so it is copied without reformatting.
                dataList_Hash["Birthday"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["Birthday"]);
                dataList_Hash["HomePhone"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["HomePhone"]);
                dataList_Hash["MobilePhone"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["MobilePhone"]);
                dataList_Hash["MailAddress"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["MailAddress"]);
                dataList_Hash["PostCode"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["PostCode"]);
                dataList_Hash["FloorSpace"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["FloorSpace"]);
                dataList_Hash["BuildingArea"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["BuildingArea"]);
                dataList_Hash["ApportionArea"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["ApportionArea"]);
                dataList_Hash["IsCanEditReback"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsCanEditReback"]);
                // The charge-day columns come from Crm_HouseInfo through ToString, so a missing
                // house row gives empty strings for all seven.
                dataList_Hash["FullShouldChargeDays"] = MakeNoticeList_all.Rows[row]["FullShouldChargeDays"].ToString();
                dataList_Hash["FirstShouldChargeDays"] = MakeNoticeList_all.Rows[row]["FirstShouldChargeDays"].ToString();
                dataList_Hash["MortgageBankShouldChargeDays"] = MakeNoticeList_all.Rows[row]["MortgageBankShouldChargeDays"].ToString();
                dataList_Hash["MortgageUnitShouldChargeDays"] = MakeNoticeList_all.Rows[row]["MortgageUnitShouldChargeDays"].ToString();
                dataList_Hash["InstallmentOneShouldChargeDays"] = MakeNoticeList_all.Rows[row]["InstallmentOneShouldChargeDays"].ToString();
                dataList_Hash["Installment60ShouldChargeDays"] = MakeNoticeList_all.Rows[row]["Installment60ShouldChargeDays"].ToString();
                dataList_Hash["Installment100ShouldChargeDays"] = MakeNoticeList_all.Rows[row]["Installment100ShouldChargeDays"].ToString();
                // These completion, mortgage, pledge and house-bill fields, dates included, go
                // through CNullToStr without the yyyy-MM-dd step used above. Their dates therefore
                // keep whatever text form CNullToStr produces.
                dataList_Hash["IsComplete"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsComplete"]);
                dataList_Hash["CompleteDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["CompleteDate"]);
                dataList_Hash["MortgageIsOvered"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["MortgageIsOvered"]);
                dataList_Hash["OveredDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["OveredDate"]);
                dataList_Hash["IsPledge"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsPledge"]);
                dataList_Hash["UnPledgeDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["UnPledgeDate"]);
                dataList_Hash["IsHouseBill"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsHouseBill"]);
                dataList_Hash["HouseBillDate"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["HouseBillDate"]);
                // Because of isnull in the query, these two columns are never null; a missing
                // precinct row gives 0.
                dataList_Hash["IsMortgageBankOn"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["IsMortgageBankOn"]);
                dataList_Hash["MortgageBankValue"] = COSystemLib.Base.PublicFuction.CNullToStr(MakeNoticeList_all.Rows[row]["MortgageBankValue"]);
            }
            catch (System.Exception ex)
            {
                // Replacing the table discards any keys already filled before the exception. The
                // caller therefore gets either every key or an empty Hashtable, never a partial
                // record.
                dataList_Hash = new System.Collections.Hashtable();
            }

            return dataList_Hash;
        }

        /// <summary>
        /// 新增意向客户
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateAdd(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            System.Collections.Hashtable frmValue = new System.Collections.Hashtable();
            // insert_string uses the same '§' and '=' format as ObligateSearch, with URL-decoded
            // values.
            frmValue = StringToHashTable(insert_string, '§', '=', true);
            // The session UserID replaces any UserID in insert_string before it is bound as
            // @UserID on the last parameter line.
            frmValue["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            string ProName = "Sales_Obligate_Add";

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                parameters.addParameter("@ObligateUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["ObligateUserID"]));
                parameters.addParameter("@ObligateDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["ObligateDate"]));
                parameters.addParameter("@StartDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["StartDate"]));
                parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["EndDate"]));
                parameters.addParameter("@ObligateReason", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["ObligateReason"]));

                parameters.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Remark"]));
                // RoomInfoList is passed through unchanged as a single string of up to 8000
                // characters.
                parameters.addParameter("@RoomInfoList", System.Data.SqlDbType.VarChar, 8000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["RoomInfoList"]));
                // IsSubmitCheck goes through CNullToInt and is sent as a TinyInt, so the add call
                // can also set the submit-for-review flag.
                parameters.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["IsSubmitCheck"]));

                parameters.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["CustomerID"]));
                parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["CustomerName"]));
                // IDType is bound as VarChar of length 2 and Gender as Char of length 1, so longer
                // input does not fit these sizes.
                parameters.addParameter("@IDType", System.Data.SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["IDType"]));
                parameters.addParameter("@IDNumber", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["IDNumber"]));
                parameters.addParameter("@Gender", System.Data.SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Gender"]));
                parameters.addParameter("@Birthday", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Birthday"]));
                parameters.addParameter("@HomePhone", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["HomePhone"]));
                // Only MobilePhone passes through EncryptPhoneForSales before binding. HomePhone,
                // MailAddress and the other contact fields are sent as decoded.
                parameters.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(frmValue["MobilePhone"])));
                parameters.addParameter("@MailAddress", System.Data.SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["MailAddress"]));
                parameters.addParameter("@PostCode", System.Data.SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["PostCode"]));

                parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(frmValue["UserID"]));

                // RunProc returns a ReturnCode and also fills dt. The first cell of dt, if
                // present, may override that code below.
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                // When the procedure returns no rows, code stays exactly as RunProc returned it.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first column of the first row is read, whatever other columns the
                    // procedure returns.
                    string remark = dt.Rows[0][0].ToString();

                    // IndexOf > 0 requires at least one character before the first '|'. Text
                    // without a bar, or starting with one, leaves code untouched. Example: "1|15"
                    // gives Code 1 and Summary "15", while "0|x|y" gives Code 0 and Summary "x",
                    // since only element 1 of the split is kept.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception, including one raised while binding parameters, ends here. The
                // result gets Code -999, and its Summary is e.Message after GetReplacedMessage.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }

        /// <summary>
        /// 修改意向客户
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateModify(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            System.Collections.Hashtable frmValue = new System.Collections.Hashtable();
            // Parsing and the session override are the same as in ObligateAdd. The bound
            // parameters are also identical except for @ID, which is added first.
            frmValue = StringToHashTable(insert_string, '§', '=', true);
            frmValue["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            string ProName = "Sales_Obligate_Modify";

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                // The record ID comes from the ID key inside insert_string, not from a separate
                // argument, so the caller must include it there.
                parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["ID"]));
                parameters.addParameter("@ObligateUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["ObligateUserID"]));
                parameters.addParameter("@ObligateDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["ObligateDate"]));
                parameters.addParameter("@StartDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["StartDate"]));
                parameters.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["EndDate"]));
                parameters.addParameter("@ObligateReason", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["ObligateReason"]));

                parameters.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Remark"]));
                parameters.addParameter("@RoomInfoList", System.Data.SqlDbType.VarChar, 8000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["RoomInfoList"]));
                parameters.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["IsSubmitCheck"]));

                parameters.addParameter("@CustomerID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["CustomerID"]));
                parameters.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["CustomerName"]));
                parameters.addParameter("@IDType", System.Data.SqlDbType.VarChar, 2, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["IDType"]));
                parameters.addParameter("@IDNumber", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["IDNumber"]));
                parameters.addParameter("@Gender", System.Data.SqlDbType.Char, 1, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Gender"]));
                parameters.addParameter("@Birthday", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["Birthday"]));
                parameters.addParameter("@HomePhone", System.Data.SqlDbType.VarChar, 100, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["HomePhone"]));
                // MobilePhone is encrypted here as in ObligateAdd, so a modified record sends it
                // in the same form as a new one.
                parameters.addParameter("@MobilePhone", System.Data.SqlDbType.VarChar, 100, new WyglClass.Tenement.CustomerInfo().EncryptPhoneForSales(COSystemLib.Base.PublicFuction.CNullToStr(frmValue["MobilePhone"])));
                parameters.addParameter("@MailAddress", System.Data.SqlDbType.VarChar, 200, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["MailAddress"]));
                parameters.addParameter("@PostCode", System.Data.SqlDbType.VarChar, 50, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["PostCode"]));

                parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(frmValue["UserID"]));

                // As in ObligateAdd, RunProc fills dt, and its first cell may replace the returned
                // code.
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string remark = dt.Rows[0][0].ToString();

                    // "code|summary" handling matches ObligateAdd: at least one character before
                    // '|' is needed, and text after a second '|' is dropped.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // -999 marks a thrown exception here, the same as in the other write methods.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }

        /// <summary>
        /// 销控取消
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateUnDo(string insert_string)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            System.Collections.Hashtable frmValue = new System.Collections.Hashtable();
            // insert_string is parsed like the add input, but only ID, UnDoUserID, UnDoDate,
            // UnDoReason and IsUnDoCheck are bound; any other keys are ignored.
            frmValue = StringToHashTable(insert_string, '§', '=', true);
            frmValue["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);
            string ProName = "Sales_Obligate_UnDo";

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                // The ID key from insert_string selects the row, as in ObligateModify, and the
                // user comes from the session.
                parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["ID"]));
                parameters.addParameter("@UnDoUserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["UnDoUserID"]));
                // UnDoDate is bound as text of size 10, the same as the dates in ObligateAdd.
                parameters.addParameter("@UnDoDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["UnDoDate"]));
                parameters.addParameter("@UnDoReason", System.Data.SqlDbType.VarChar, 1000, COSystemLib.Base.PublicFuction.CNullToStr(frmValue["UnDoReason"]));
                parameters.addParameter("@IsUnDoCheck", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(frmValue["IsUnDoCheck"]));

                parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(frmValue["UserID"]));

                // Result handling follows ObligateAdd: the first cell of dt may override Code and
                // Summary.
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string remark = dt.Rows[0][0].ToString();

                    // A reply with no '|' after its first character leaves RunProc's own code in
                    // place.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // Exceptions collapse to Code -999 with the message from GetReplacedMessage.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }

        /// <summary>
        /// 意向客户删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateDelete(string ID)
        {
            // Takes the record ID directly rather than a '§' string, so no parsing or URL decoding
            // happens.
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                // The key is bound as @ObligateID here, not @ID as in ObligateModify and
                // ObligateUnDo.
                parameters.addParameter("@ObligateID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));

                string ProName = "Sales_Obligate_Delete";
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string remark = dt.Rows[0][0].ToString();
                    // The same "code|summary" override as in ObligateAdd applies to the delete
                    // reply.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception gives Code -999 and a Summary from GetReplacedMessage.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }

        /// <summary>
        /// 意向客户提交审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CheckOpinion"></param>
        /// <param name="IsSubmitCheck"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
            // Sends a review decision for one record. The ID, IsSubmitCheck and CheckOpinion
            // arguments are bound directly, with no '§' parsing or URL decoding, and the user
            // comes from the session.
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                parameters.addParameter("@ObligateID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // IsSubmitCheck is bound as its raw string for a TinyInt parameter, so it has to
                // hold integer text between 0 and 255.
                parameters.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, IsSubmitCheck);
                // CheckOpinion is sent as given, sized up to 1000 characters.
                parameters.addParameter("@CheckOpinion", System.Data.SqlDbType.VarChar, 1000, CheckOpinion);
                parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));

                string ProName = "Sales_Obligate_SubmitCheck";
                // Sales_Obligate_SubmitCheck fills dt, and its first cell can override the
                // returned code, as in ObligateAdd.
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string remark = dt.Rows[0][0].ToString();
                    // At least one character before '|' is needed for the override; Summary takes
                    // only the text between the first and any second '|'.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // A thrown exception gives Code -999 and the GetReplacedMessage text as Summary.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }

        /// <summary>
        /// 意向客户取消提交
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="UnDoCheckOpinion"></param>
        /// <param name="IsSubmitCheck"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ObligateUnDoCheck(string ID, string UnDoCheckOpinion, string IsSubmitCheck)
        {
            // Mirrors ObligateSubmitCheck for the review of a cancellation and calls
            // Sales_Obligate_UnDoCheck with the same result handling.
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();

            try
            {
                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                parameters.addParameter("@ObligateID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // The argument named IsSubmitCheck supplies @IsUnDoCheck, so callers pass the
                // cancellation-review flag in that position as raw TinyInt text.
                parameters.addParameter("@IsUnDoCheck", System.Data.SqlDbType.TinyInt, 0, IsSubmitCheck);
                // UnDoCheckOpinion is bound as given, up to 1000 characters.
                parameters.addParameter("@UnDoCheckOpinion", System.Data.SqlDbType.VarChar, 1000, UnDoCheckOpinion);
                parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));

                string ProName = "Sales_Obligate_UnDoCheck";
                // RunProc fills dt, and the first cell may replace Code and Summary below.
                code = COSystemLib.DataSource.RunProc(ProName, parameters, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string remark = dt.Rows[0][0].ToString();
                    // Same "code|summary" parsing as in the other write methods.
                    if (remark.IndexOf("|") > 0)
                    {
                        // 返回格式:int|string，string当成功的时候，返回id
                        code.Code = COSystemLib.Base.PublicFuction.CNullToInt(remark.Split('|')[0]);
                        code.Summary = remark.Split('|')[1];
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception yields Code -999 with the GetReplacedMessage text as Summary.
                code.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(e.Message);
                code.Code = -999;
            }

            return code;
        }
    }
}
