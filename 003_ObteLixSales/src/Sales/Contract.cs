/*
 * Reads and saves sales contracts through COSystemLib's DataSource. Searches and saves run stored
 * procedures, while the detail, co-signer, mobile and house-business reads run inline
 * parameterized SQL. Callers pass conditions and save data as "key=value§key=value" strings, which
 * StringToHashTable parses and which are then mapped onto typed parameters with the PublicFuction
 * CNullTo converters. The search, detail and save paths read the current user's ID from the
 * ASP.NET session, so they need a live request. Reads throw through Check when the data layer
 * fails, whereas saves hand back the ReturnCode. Mobile phones are encrypted on save, and the
 * phone columns of returned tables go through CustomerInfo's DecryptPhoneForSales.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 签约：查询、详情、签约人列表、新增、修改及房间当前业务(预定)；同 Reserve，当前用户取自 Session
    /// </summary>
    public class Contract
    {
        /// <summary>
        /// 条件串 "键=值§键=值"(值经 URL 解码)转为表
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string)
        {
            // A fresh table is built on each call, so nothing carries over between requests.
            Hashtable table = new Hashtable();
            // A null string throws here. An empty string splits into one empty piece, which the
            // length check below skips, so an empty table comes back.
            foreach (string pair in condition_string.Split('§'))
            {
                // Splits on every '=', but only the first two pieces are used, so "A=x=y" stores A
                // → "x" and drops "=y". A piece without '=' stores its key with "". A key that
                // appears twice keeps its last value, because the indexer overwrites.
                string[] kv = pair.Split('=');
                if (kv[0].Length > 0)
                {
                    // Decoding happens after splitting, so a value that needs '=' or '§' must
                    // arrive URL-encoded. HttpUtility.UrlDecode also turns '+' into a space.
                    table[kv[0]] = kv.Length > 1 ? HttpUtility.UrlDecode(kv[1]) : "";
                }
            }
            return table;
        }

        /// <summary>
        /// 读库失败(连不上等)时抛出其原因，由调用处按其方式作答
        /// </summary>
        private static void Check(ReturnCode rc)
        {
            // Only negative codes count as failure; zero and positive codes pass through
            // untouched.
            if (rc.Code < 0)
            {
                // A plain Exception is thrown with the data layer's Summary as its message. The
                // read methods that call Check therefore return nothing on failure.
                throw new Exception(rc.Summary);
            }
        }

        /// <summary>
        /// 签约查询(Sales_Contract_Search)，UserID 为当前用户
        /// </summary>
        public DataTable ContractSearch(string Condition)
        {
            // UserID is overwritten from the session right after parsing, so any UserID a caller
            // puts in the condition string has no effect.
            Hashtable ht = StringToHashTable(Condition);
            // HttpContext.Current is null outside a request, so calling this method from a
            // background thread throws here.
            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HouseName"]));
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["CustomerName"]));
            pl.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginContractDate"]));
            pl.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndContractDate"]));
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginDate"]));
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndDate"]));
            // Multi-value filters arrive with '∝' between values and are passed on
            // comma-separated, so "0∝1" becomes "0,1". The same is done for IsCanceled and BStatus
            // below.
            pl.addParameter("@IsSubmitCheck", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsSubmitCheck"]).Replace("∝", ","));
            pl.addParameter("@IsCanceled", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["IsCanceled"]).Replace("∝", ","));
            pl.addParameter("@BStatus", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["BStatus"]).Replace("∝", ","));
            pl.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["SearchSource"]));
            pl.addParameter("@IsHasFile", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht["IsHasFile"]));
            pl.addParameter("@OutBrokerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["OutBrokerID"]));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["CustomerID"]));
            // The session value went into the table as a string and is converted back to Int here,
            // whereas GetContractByID passes the same session value as BigInt.
            pl.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(ht["UserID"]));
            DataTable dt = new DataTable();
            // Check runs before decryption, so a failed procedure throws rather than returning an
            // empty table.
            Check(DataSource.RunProc("Sales_Contract_Search", pl, dt));
            // The result is whatever DecryptPhoneForSales returns for the filled table, so phone
            // columns reach the caller decrypted.
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 签约详情：签约各列及经办人、房间、首位签约人、定金、预定折扣等
        /// </summary>
        public DataTable GetContractByID(string id)
        {
            // Every join is a left join, so a contract row is returned even when its users, room
            // or customer rows are missing. A birthday stored as 1900-01-01 is shown as ''. n is
            // the earnest of the contract's own small reserve (ChargeType '1'). n2 is the earnest
            // of the reserve's small reserve, joined only when it differs, and l1 is the reserve
            // earnest (ChargeType '2'). For example, with contract SmallReserveID 5 and reserve
            // SmallReserveID 5, n2 does not join, so AllPaidEarnestSum = n + l1 and the same
            // payment is not counted twice. pc is matched on the current user, which gives that
            // user's ContractCheck for the contract's project.
            string strQuery =
@"select a.*,
dbo.Get_SubmitCheckName(a.IsSubmitCheck,2) as IsSubmitCheckName,
dbo.Get_BStatusName(a.BStatus,2) as BStatusName,
e.UserName as OpUserName,d.UserName as ContractUserName,isnull(d2.UserName,'') as OtherContractUserName,isnull(d3.UserName,'') as ThirdContractUserName,
f.HouseName,g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,
h.UserName as CheckUserName,i.UserName as UnDoUserName,isnull(p1.ParamValueName,'') as PaidTypeName,isnull(p2.ParamValueName,'') as IDTypeName,
j.CustomerName,k.IDType,k.IDNumber,k.Gender,
case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end as Birthday,
cc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode,
g.FloorSpace,g.BuildingArea,g.ApportionArea,
isnull(n.PaidBalance,0) as SSPaidEarnestSum,isnull(n2.PaidBalance,0) as SSPaidEarnestSum2,isnull(l1.PaidBalance,0) as SPaidEarnestSum,
isnull(n.PaidBalance,0) + isnull(n2.PaidBalance,0) + isnull(l1.PaidBalance,0) as AllPaidEarnestSum,
isnull(cu.InterestRate,0) as InterestRate,x.UserName as DiscountApproveUserName,pc.ContractCheck,
r.DiscountTrade as ReserveDiscountTrade,r.DiscountRateMoney as ReserveDiscountRateMoney,r.DiscountSpecial as ReserveDiscountSpecial,r.DiscountApproveStatus as ReserveDiscountApproveStatus,
isnull(bu.UserName,'') as BrokerUserName
from Sales_Contract a with(nolock)
left join System_Users d with(nolock) on d.UserID = a.ContractUserID
left join System_Users d2 with(nolock) on d2.UserID = a.OtherContractUserID
left join System_Users d3 with(nolock) on d3.UserID = a.ThirdContractUserID
left join System_Users e with(nolock) on e.UserID = a.OpUserId
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID
left join System_Users h with(nolock) on h.UserID = a.CheckUserID
left join System_Users i with(nolock) on i.UserID = a.UnDoUserID
left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = a.CustomerID
left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID
left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = a.CustomerID and cc.PrecinctID = a.PrecinctID
left join Sales_ContractCustomer cu with(nolock) on cu.ContractID = a.ID and cu.CustomerID = a.CustomerID
left join Sales_Reserve r with(nolock) on r.ID = a.ReserveID
left join Sales_Charge_ShouldChargeDetail n with(nolock) on n.SmallReserveID = a.SmallReserveID and a.SmallReserveID > 0 and n.ChargeType = '1'
left join Sales_Charge_ShouldChargeDetail n2 with(nolock) on n2.SmallReserveID = r.SmallReserveID and r.SmallReserveID > 0 and r.SmallReserveID <> a.SmallReserveID and n2.ChargeType = '1'
left join Sales_Charge_ShouldChargeDetail l1 with(nolock) on l1.ReserveID = a.ReserveID and a.ReserveID > 0 and l1.ChargeType = '2'
left join System_Users x with(nolock) on x.UserID = a.DiscountApproveUserID
left join System_Users bu with(nolock) on bu.UserID = a.BrokerUserID
left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType
left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType
left join Sales_PrecinctUserCheck pc with(nolock) on pc.PrecinctID = a.PrecinctID and pc.UserID = @UserID
 WHERE a.ID= @ID";
            ParameterList pl = new ParameterList();
            // @UserID only feeds the pc join, so a missing session user just leaves ContractCheck
            // NULL instead of hiding the contract.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            // The id string is converted with CNullToInt64 before it reaches SQL, so it never
            // enters the query text.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // This uses Query, not RunProc, because the SQL is inline. A failure throws through
            // Check.
            Check(DataSource.Query(strQuery, pl, dt));
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 签约的其他签约人(首位签约人以外)
        /// </summary>
        public DataTable SearchContractCustomerList(string ContractID)
        {
            // The inner join with b.CustomerID <> a.CustomerID leaves out the first signer, who is
            // on the contract row itself. A contract with one signer gives an empty table.
            // Ordering by b.ID returns signers in the order they were added.
            string sqlstr = @"select b.CustomerID,b.InterestRate,
j.CustomerName,k.IDType,isnull(p2.ParamValueName,'') as IDTypeName,k.IDNumber,k.Gender,
case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end Birthday,cc.CustomerHPhone as HomePhone,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode
from Sales_Contract a with(nolock)
inner join Sales_ContractCustomer b with(nolock) on b.ContractID = a.ID and b.CustomerID <> a.CustomerID
left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = b.CustomerID
left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID
left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = b.CustomerID and cc.PrecinctID = a.PrecinctID
left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType
where a.ID = @ContractID
order by b.ID asc";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ContractID));
            DataTable dt = new DataTable();
            // Like the other reads, this throws on failure and decrypts the phone columns before
            // returning.
            Check(DataSource.Query(sqlstr, pl, dt));
            return new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(dt);
        }

        /// <summary>
        /// 签约新增(Sales_Contract_Add)：Code 为新签约ID，小于 0 时 Summary 为原因
        /// </summary>
        public ReturnCode ContractAdd(string insert_string)
        {
            // Add and modify share ContractParameters. The add path then ties the new contract to
            // the business it comes from.
            Hashtable ht = StringToHashTable(insert_string);
            ParameterList pl = ContractParameters(ht);
            // The source keys are abbreviated in the form data: SID feeds @ReserveID, SSID feeds
            // @SmallReserveID and OID feeds @ObligateID. Renaming a form key means changing it
            // here as well.
            pl.addParameter("@ReserveID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["SID"]));
            pl.addParameter("@SmallReserveID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["SSID"]));
            pl.addParameter("@ObligateID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["OID"]));
            // Failures are not thrown here; they come back in the ReturnCode, whose Summary
            // carries the reason.
            return RunSave("Sales_Contract_Add", pl);
        }

        /// <summary>
        /// 签约修改(Sales_Contract_Modify)：Code 小于 0 时 Summary 为原因
        /// </summary>
        public ReturnCode ContractModify(string insert_string)
        {
            Hashtable ht = StringToHashTable(insert_string);
            ParameterList pl = ContractParameters(ht);
            // Modify identifies the contract by the ID key and does not send the reserve,
            // small-reserve or obligate links that add sends.
            pl.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["ID"]));
            return RunSave("Sales_Contract_Modify", pl);
        }

        /// <summary>
        /// 新增、修改共有的签约参数；手机号加密保存，操作人为当前用户
        /// </summary>
        private ParameterList ContractParameters(Hashtable ht)
        {
            // The loops below name each parameter "@" + key, so these form keys must match the
            // procedure's parameter names exactly. Each key is read from the table and converted
            // whether or not the caller sent it.
            ParameterList pl = new ParameterList();
            foreach (string key in new string[] { "HouseID", "ContractUserID", "OtherContractUserID", "ThirdContractUserID", "CustomerID" })
            {
                pl.addParameter("@" + key, SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht[key]));
            }
            foreach (string key in new string[] { "SalesArea", "HousePrice", "ChargeSum", "TodayChargeSum", "ContractRate", "OtherContractRate", "ThirdContractRate",
                "DiscountRate", "DiscountRateMoney", "DiscountSpecial", "Discount", "HouseSignPrice", "InSideSignPrice", "ActualChargeSum", "InitActualChargeSum",
                "FirstChargeSum", "MortgageChargeSum", "MortgageUnitChargeSum" })
            {
                // Amounts, rates and areas go as Decimal with size 0, leaving precision to the
                // provider.
                pl.addParameter("@" + key, SqlDbType.Decimal, 0, PublicFuction.CNullToDec(ht[key]));
            }
            foreach (string key in new string[] { "IsBackup", "ContractType", "IsSubmitCheck", "IsFromMobile" })
            {
                pl.addParameter("@" + key, SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ht[key]));
            }
            // Dates travel as text of at most 10 characters, the length of a yyyy-MM-dd value.
            foreach (string key in new string[] { "ContractDate", "ShouldChargeDate", "MortgageBankShouldChargeDate", "MortgageUnitShouldChargeDate", "AllShouldChargeDate", "Birthday" })
            {
                pl.addParameter("@" + key, SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht[key]));
            }
            pl.addParameter("@PaidType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["PaidType"]));
            pl.addParameter("@BargainType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(ht["BargainType"]));
            pl.addParameter("@DiscountRemark", SqlDbType.VarChar, 500, PublicFuction.CNullToStr(ht["DiscountRemark"]));
            pl.addParameter("@Remark", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(ht["Remark"]));
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["CustomerName"]));
            // IDType is at most 2 characters and Gender a single Char, matching the short codes
            // these columns hold.
            pl.addParameter("@IDType", SqlDbType.VarChar, 2, PublicFuction.CNullToStr(ht["IDType"]));
            pl.addParameter("@IDNumber", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["IDNumber"]));
            pl.addParameter("@Gender", SqlDbType.Char, 1, PublicFuction.CNullToStr(ht["Gender"]));
            // HomePhone is sent as typed. Only the three mobile numbers below are encrypted.
            pl.addParameter("@HomePhone", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["HomePhone"]));
            pl.addParameter("@MailAddress", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(ht["MailAddress"]));
            pl.addParameter("@PostCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ht["PostCode"]));
            // One CustomerInfo instance serves all three mobile numbers. The encrypted value for
            // each comes from EncryptPhoneForSales.
            WyglClass.Tenement.CustomerInfo customerInfo = new WyglClass.Tenement.CustomerInfo();
            pl.addParameter("@MobilePhone", SqlDbType.VarChar, 100, customerInfo.EncryptPhoneForSales(PublicFuction.CNullToStr(ht["MobilePhone"])));
            pl.addParameter("@MobilePhone2", SqlDbType.VarChar, 100, customerInfo.EncryptPhoneForSales(PublicFuction.CNullToStr(ht["MobilePhone2"])));
            pl.addParameter("@MobilePhone3", SqlDbType.VarChar, 100, customerInfo.EncryptPhoneForSales(PublicFuction.CNullToStr(ht["MobilePhone3"])));
            // These two fields are passed through as raw text of up to 4000 characters, without
            // any parsing here.
            pl.addParameter("@MoreCustomerInfo", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(ht["MoreCustomerInfo"]));
            pl.addParameter("@InstallmentInfo", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(ht["InstallmentInfo"]));
            // The operator is the session user; ht["UserID"] is never read, so the form cannot
            // choose who saves.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
            return pl;
        }

        /// <summary>
        /// 执行保存过程：其首格为 "代码|说明"
        /// </summary>
        private ReturnCode RunSave(string procedure, ParameterList pl)
        {
            // Save procedures report through their first result cell, not only through the
            // ReturnCode of the call.
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc(procedure, pl, dt);
            // IndexOf(...) > 0 needs at least one character before the first '|'. A cell with no
            // '|', or one that starts with '|', leaves rc as the data layer set it.
            if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString().IndexOf("|") > 0)
            {
                // For example, "-1|reason" gives Code -1 and Summary "reason", and "15|" gives
                // Code 15 and Summary "". With "3|a|b" only "a" becomes the Summary.
                string[] result = dt.Rows[0][0].ToString().Split('|');
                rc.Code = PublicFuction.CNullToInt(result[0]);
                rc.Summary = result[1];
            }
            return rc;
        }

        /// <summary>
        /// 手机端用：客户在项目中已审核的有效签约
        /// </summary>
        public DataTable GetContractByPrecinctIDAndCustomerID(Int64 PrecinctID, Int64 CustomerID)
        {
            // Only contracts that are not cancelled and have IsSubmitCheck = 2 are returned. No
            // phone columns are selected, so there is nothing to decrypt.
            string sqlstr = @"select a.ID,a.ContractDate,a.CustomerID,isnull(c.CustomerName,'') as CustomerName,
a.PrecinctID,isnull(h1.HouseName,'') as PrecinctName,a.HouseID,isnull(f.HouseName,'') as HouseName,
a.SalesArea,a.HouseSignPrice,a.ActualChargeSum,a.PaidSum,a.ContractUserID,isnull(d.UserName,'') as ContractUserName,
dbo.Get_SubmitCheckName(a.IsSubmitCheck,1) as IsSubmitCheckName,isnull(p1.ParamValueName,'') as HouseTypeName,
isnull(m.RoomDetailName,'') as RoomTypeName
from Sales_Contract a with(nolock)
left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID = a.CustomerID
left join System_Users d with(nolock) on d.UserID = a.ContractUserID
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID
left join CRM_RoomDetail m with(nolock) on m.ID = g.RoomDetailID
left join Crm_HouseInfo h1 with(nolock) on h1.ID = a.PrecinctID
left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='1019' and p1.ParamValue = g.HouseType
WHERE a.PrecinctID = @PrecinctID and a.CustomerID = @CustomerID and a.IsCanceled = 0 and a.IsSubmitCheck = 2";
            ParameterList pl = new ParameterList();
            // The IDs arrive as Int64 arguments, so this method does not depend on the session.
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            DataTable dt = new DataTable();
            // This read also throws through Check when the data layer fails.
            Check(DataSource.Query(sqlstr, pl, dt));
            return dt;
        }

        /// <summary>
        /// 房间当前的业务(有效的预定)，转签约用：表0 为业务及其价格、经办人，表1 为其全部预约人
        /// </summary>
        public DataSet GetHouseBusinessDetail(long HouseID)
        {
            // The batch takes the newest active reserve (top 1 by ID desc, not cancelled, BStatus
            // 0) into the temp table #Business. It returns that reserve as table 0 and its
            // customers, joined through #Business, as table 1, then drops the table. Reserve
            // fields are renamed to Business* names. A house with no active reserve gives two
            // empty tables.
            string sqlstr = @"select top 1 a.PrecinctID,isnull(h1.HouseName,'') as PrecinctName,a.HouseID,isnull(f.HouseName,'') as HouseName,
g.HouseStatus,dbo.Get_HouseStatusName(g.HouseStatus) as HouseStatusName,a.ID as ReserveID,a.SmallReserveID,a.ObligateID,
a.SalesArea,a.HousePrice,a.ChargeSum,a.DiscountRateMoney,a.DiscountRate,a.DiscountRemark,a.DiscountSpecial,a.Discount,a.HouseSignPrice,a.ActualChargeSum,
a.PaidType,isnull(p1.ParamValueName,'') as PaidTypeName,a.BargainType,isnull(p3.ParamValueName,'') as BargainTypeName,
a.ReserveUserID as BusinessUserID,isnull(d.UserName,'') as BusinessUserName,a.OtherReserveUserID as OtherBusinessUserID,isnull(d2.UserName,'') as OtherBusinessUserName,
a.ThirdReserveUserID as ThirdBusinessUserID,isnull(d3.UserName,'') as ThirdBusinessUserName,a.ReserveRate as BusinessRate,a.OtherReserveRate as OtherBusinessRate,a.ThirdReserveRate as ThirdBusinessRate,
a.ReserveDate as BusinessDate
into #Business
from Sales_Reserve a with(nolock)
left join Crm_HouseInfo f with(nolock) on f.ID = a.HouseID
left join Crm_HouseInfo h1 with(nolock) on h1.ID = a.PrecinctID
left join Crm_RoomInfo g with(nolock) on g.HouseID = a.HouseID
left join System_Users d with(nolock) on d.UserID = a.ReserveUserID
left join System_Users d2 with(nolock) on d2.UserID = a.OtherReserveUserID
left join System_Users d3 with(nolock) on d3.UserID = a.ThirdReserveUserID
left join System_ParamValue p1 with(nolock) on p1.ParamTypeID='25051505' and p1.ParamValue = a.PaidType
left join System_ParamValue p3 with(nolock) on p3.ParamTypeID='25051535' and p3.ParamValue = a.BargainType
where a.HouseID = @HouseID and a.IsCanceled = 0 and a.BStatus = 0
order by a.ID desc
select * from #Business
select b.CustomerID,j.CustomerName,k.IDType,isnull(p2.ParamValueName,'') as IDTypeName,k.IDNumber,k.Gender,
case when CONVERT(varchar(10),k.Birthday,120) = '1900-01-01' then '' else CONVERT(varchar(10),k.Birthday,120) end Birthday,cc.CustomerMPhone as MobilePhone,cc.CustomerAddr as MailAddress,k.PostCode
from #Business a
inner join Sales_ReserveCustomer b with(nolock) on b.ReserveID = a.ReserveID
left join Wygl_Tenement_CustomerInfo j with(nolock) on j.ID = b.CustomerID
left join Wygl_Tenement_IndividualInfo k with(nolock) on k.CustomerID = j.ID
left join Sales_CustomerClue cc with(nolock) on cc.CustomerID = b.CustomerID and cc.PrecinctID = a.PrecinctID
left join System_ParamValue p2 with(nolock) on p2.ParamTypeID='1003' and p2.ParamValue = k.IDType
order by b.ID asc
drop table #Business";
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            DataSet ds = new DataSet();
            // Check runs before any table is touched, so a failed batch throws rather than
            // returning a partial DataSet.
            Check(DataSource.Query(sqlstr, pl, ds));
            // Decryption is skipped when the batch returns anything other than two tables. Only
            // table 1 carries phone columns; table 0 is returned as read.
            if (ds.Tables.Count == 2)
            {
                new WyglClass.Tenement.CustomerInfo().DecryptPhoneForSales(ds.Tables[1]);
            }
            return ds;
        }
    }
}
