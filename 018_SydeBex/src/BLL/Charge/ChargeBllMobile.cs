/*
 * Implements the charge API methods of ChargeBll for mobile and external callers: invoice titles
 * and reissue, bill notices, receivable and payment queries, rent contracts, receivable
 * maintenance and customer sync. Most methods build a ParameterList and run either an inline SQL
 * batch or a stored procedure. They then hand the ReturnCode and DataTable to ChargeApiAnswer,
 * which maps each row onto the response entity type. A negative code becomes response 4000 with
 * text from ChargeApiMessage, and exceptions caught in try blocks become 4000 through
 * ChargeApiFailed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;
using SydeBex.Entity.Charge;
using WyglClass.Charge;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 移动端收费接口：账单、通知、发票抬头、欠费查询与应收维护
    /// </summary>
    public partial class ChargeBll
    {
        #region 公共

        /// <summary>
        /// 执行收费接口过程；启用分区且给了DBID时走分区数据库
        /// </summary>
        private ReturnCode ChargeApiRun(string procedure, ParameterList p, DataTable dt, int usingDBAccess = 0, string dbid = "")
        {
            // Both conditions are needed to use a partition database. Flag 1 with dbid "" runs on
            // the default database, and so does flag 0 with dbid "5".
            if (usingDBAccess != 0 && PublicFuction.CNullToInt(dbid) > 0)
            {
                // A DBID with no routed connection throws rather than falling back to the default
                // database. The callers in this class that pass the flag catch that exception and
                // return 4000.
                string connString = SubConnStringRouteByDBID(dbid);
                if (connString == "")
                {
                    throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                // Routed connection strings are stored encrypted and decrypted just before use.
                return DataSource.RunProc(new SqlConnection(PublicFuction.Decrypt(connString)), procedure, p, dt);
            }
            return DataSource.RunProc(procedure, p, dt);
        }

        /// <summary>
        /// 按结果生成应答：失败时4000带过程返回的说明，成功时每行一条记录
        /// </summary>
        private static ResponseData ChargeApiAnswer<T>(ReturnCode rc, DataTable dt) where T : new()
        {
            // The answer starts as success and is only overwritten when the code is negative.
            ResponseData r = new ResponseData("0000", "处理成功！");
            // Any negative code means failure; zero and positive codes are both treated as
            // success.
            if (rc.Code < 0)
            {
                r.NWRespCode = "4000";
                r.NWErrMsg = ChargeApiMessage(rc, dt);
                return r;
            }
            // FillModel maps each row onto a T, boxed into the Record list. RecordCount is the
            // number of rows on this page.
            r.Record.AddRange(ConvertHelper<T>.FillModel(dt).Cast<object>());
            r.RecordCount = dt.Rows.Count;
            // Paged queries add TotalCount through count(1) over(), so every row carries the same
            // total and the first row is enough. An empty page gives 0, and without the column
            // TotalRecordCount is not set.
            if (dt.Columns.Contains("TotalCount"))
            {
                r.TotalRecordCount = dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0]["TotalCount"]) : 0;
            }
            return r;
        }

        /// <summary>
        /// 失败说明：过程自己返回的说明优先，连接失败时为数据库的错误信息
        /// </summary>
        private static string ChargeApiMessage(ReturnCode rc, DataTable dt)
        {
            // On a database access failure, or when no rows came back, the ReturnCode's Summary is
            // used. Otherwise the first cell of the first row is taken as the procedure's own
            // message. For example, a procedure that returns -1 and selects "House locked" yields
            // "处理失败：House locked".
            return "处理失败：" + (rc.Code != DataSource.FailureCode && dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : rc.Summary);
        }

        private static ResponseData ChargeApiFailed(Exception ex)
        {
            // Only the exception message is passed on, behind the same failure prefix as the other
            // answers.
            return new ResponseData("4000", "处理失败：" + ex.Message);
        }

        #endregion

        #region 开票

        /// <summary>
        /// 挂账入账(账单重新开票)：逐个交账缴费ID重新开具电子票
        /// </summary>
        public ResponseData BillInputAgain(BillInputAgainRequestEntity o)
        {
            ResponseData r = new ResponseData("0000", "处理成功！");
            try
            {
                // Parts that convert to zero or less are dropped, so "12,0,-3,34" gives [12, 34].
                // A list with nothing left is rejected before any reissue runs.
                long[] ids = PublicFuction.CNullToStr(o.DzIDs).Split(',').Select(x => PublicFuction.CNullToInt64(x)).Where(x => x > 0).ToArray();
                if (ids.Length == 0)
                {
                    return new ResponseData("4000", "处理失败：交账缴费ID不能为空");
                }
                BillTax billTax = new BillTax();
                // Every ID is processed even after a failure. The answer keeps the message of the
                // last failure, and RecordCount counts the IDs requested rather than the ones that
                // succeeded.
                foreach (long id in ids)
                {
                    ReturnCode rc = billTax.BillInputAgain(id);
                    if (rc.Code < 0)
                    {
                        r.NWRespCode = "4000";
                        r.NWErrMsg = "处理失败：" + rc.Summary;
                    }
                }
                r.RecordCount = ids.Length;
            }
            catch (Exception ex)
            {
                r = ChargeApiFailed(ex);
            }
            return r;
        }

        /// <summary>
        /// 客户的可开票抬头（Wygl_Bill_DzBillInfoHistory）
        /// </summary>
        public ResponseData GetBillTitleList(GetBillTitleListRequestEntity o, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            DataTable dt = new DataTable();
            // The customer's titles are listed newest first by ID.
            ReturnCode rc = DataSource.Query("select ID BillID,CustomerID,BillTitle,CustomerTaxCode from Wygl_Bill_DzBillInfoHistory with(nolock) where CustomerID=@CustomerID order by ID desc", p, dt);
            return ChargeApiAnswer<BillTitleInfoEntity>(rc, dt);
        }

        /// <summary>
        /// 保存发票抬头：BillID有值时修改，否则新增
        /// </summary>
        public ResponseData SaveBillTitle(BillTitleInfoEntity o, int isUsingDBAccess)
        {
            // A null, empty or whitespace-only title is rejected before any database call.
            if (PublicFuction.CNullToStr(o.BillTitle).Trim() == "")
            {
                return new ResponseData("4000", "处理失败：发票抬头不能为空");
            }
            ParameterList p = new ParameterList();
            p.addParameter("@BillID", SqlDbType.BigInt, 0, o.BillID);
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            p.addParameter("@BillTitle", SqlDbType.VarChar, 200, o.BillTitle);
            p.addParameter("@CustomerTaxCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.CustomerTaxCode));
            DataTable dt = new DataTable();
            // A positive BillID updates only a row that also belongs to CustomerID. Otherwise a
            // new row is inserted and @BillID is set to its identity. The closing select returns
            // the saved row; when an update matches nothing, it returns no rows and the answer is
            // success with zero records.
            ReturnCode rc = DataSource.Query(@"if @BillID>0
update Wygl_Bill_DzBillInfoHistory set BillTitle=@BillTitle,CustomerTaxCode=@CustomerTaxCode where ID=@BillID and CustomerID=@CustomerID
else
begin
insert into Wygl_Bill_DzBillInfoHistory(CustomerID,BillTitle,CustomerTaxCode) values(@CustomerID,@BillTitle,@CustomerTaxCode)
set @BillID=SCOPE_IDENTITY()
end
select ID BillID,CustomerID,BillTitle,CustomerTaxCode from Wygl_Bill_DzBillInfoHistory where ID=@BillID and CustomerID=@CustomerID", p, dt);
            return ChargeApiAnswer<BillTitleInfoEntity>(rc, dt);
        }

        /// <summary>
        /// 删除客户的一个发票抬头
        /// </summary>
        public ResponseData DeleteBillTitle(BillTitleInfoEntity o, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@BillID", SqlDbType.BigInt, 0, o.BillID);
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            DataTable dt = new DataTable();
            // A delete returns no rows, so success carries no records. An ID that does not belong
            // to the customer deletes nothing and still reports success.
            ReturnCode rc = DataSource.Query("delete from Wygl_Bill_DzBillInfoHistory where ID=@BillID and CustomerID=@CustomerID", p, dt);
            return ChargeApiAnswer<BillTitleInfoEntity>(rc, dt);
        }

        /// <summary>
        /// 客户最近一次缴费所用的开票抬头、发送方式和联系方式
        /// </summary>
        public ResponseData GetLastBillInfo(GetLastBillInfoRequestEntity o, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            DataTable dt = new DataTable();
            // Takes the customer's most recent order (highest order ID) that used one of their
            // bill titles. CustomerKind 1 reads phone and email from the individual profile; any
            // other kind reads the group contact's.
            ReturnCode rc = DataSource.Query(@"select top 1 b.ID BillID,b.BillTitle,b.CustomerTaxCode,a.PushType,
case when c.CustomerKind=1 then i.MobilePhone else g.LinkMobilePhone end MobilePhone,
case when c.CustomerKind=1 then i.Email else g.MailAddress end Email
from Wygl_Charge_Orders a with(nolock)
inner join Wygl_Bill_DzBillInfoHistory b with(nolock) on b.ID=a.BillID
left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=b.CustomerID
left join Wygl_Tenement_IndividualInfo i with(nolock) on i.CustomerID=c.ID
left join Wygl_Tenement_GroupInfo g with(nolock) on g.CustomerID=c.ID
where b.CustomerID=@CustomerID order by a.ID desc", p, dt);
            return ChargeApiAnswer<LastBillInfoEntity>(rc, dt);
        }

        /// <summary>
        /// 客户联系人手机和邮箱（个人客户取个人资料，单位客户取联系人）
        /// </summary>
        public ResponseData GetContactInfo(ContactInfoEntity o, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            DataTable dt = new DataTable();
            // Uses the same contact rule as GetLastBillInfo; an unknown customer gives success
            // with zero records.
            ReturnCode rc = DataSource.Query(@"select c.ID CustomerID,
case when c.CustomerKind=1 then i.MobilePhone else g.LinkMobilePhone end MobilePhone,
case when c.CustomerKind=1 then i.Email else g.MailAddress end Email
from Wygl_Tenement_CustomerInfo c with(nolock)
left join Wygl_Tenement_IndividualInfo i with(nolock) on i.CustomerID=c.ID
left join Wygl_Tenement_GroupInfo g with(nolock) on g.CustomerID=c.ID
where c.ID=@CustomerID", p, dt);
            return ChargeApiAnswer<ContactInfoEntity>(rc, dt);
        }

        /// <summary>
        /// 项目的付款账户（收费方式参数25051530）
        /// </summary>
        public ResponseData GetPayBankInfo(GetPayBankInfoRequestEntity o, int isUsingDBAccess)
        {
            ResponseData r = new ResponseData("0000", "处理成功！");
            try
            {
                // PrecinctID is passed as text, and the rows' ParamValueID, Label and Value become
                // the account's ID, name and number. Any exception turns into a 4000 answer.
                DataTable dt = new PaymentInfo().GetPayBankInfo("", PublicFuction.CNullToStr(o.PrecinctID));
                foreach (DataRow row in dt.Rows)
                {
                    PayBankInfoEntity bank = new PayBankInfoEntity();
                    bank.PayBankID = PublicFuction.CNullToStr(row["ParamValueID"]);
                    bank.PayBankName = PublicFuction.CNullToStr(row["Label"]);
                    bank.PayBankNo = PublicFuction.CNullToStr(row["Value"]);
                    r.Record.Add(bank);
                }
                r.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                r = ChargeApiFailed(ex);
            }
            return r;
        }

        /// <summary>
        /// 原票号开出的后续发票
        /// </summary>
        public ResponseData GetBillNumHistory(BillNumHistoryEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@YBillNum", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.YBillNum));
            p.addParameter("@YBillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.YBillCode));
            p.addParameter("@YBillType", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.YBillType));
            DataTable dt = new DataTable();
            // Starts from the payments holding the original bill number, code and type, follows
            // their e-invoice to the bills used under its order number, and removes duplicate rows
            // with distinct.
            ReturnCode rc = DataSource.Query(@"select distinct u.BillNum,u.BillPDFUrl,u.BillJPGUrl,u.BillFund
from Wygl_Charge_ChargePayment a with(nolock)
inner join Bill_DzBillInfo z with(nolock) on z.ID=a.DzID
inner join Bill_BillUsed u with(nolock) on u.BillOrderNo=z.OrderNo
where a.BillNo=@YBillNum and a.BillCode=@YBillCode and a.BillType=@YBillType", p, dt);
            return ChargeApiAnswer<BillNumHistoryResult>(rc, dt);
        }

        /// <summary>
        /// 开票明细查询
        /// </summary>
        public ResponseData BillInfoSearch(BillInfoSearchEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CompanyName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(o.CompanyName));
            p.addParameter("@MainDataCode", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(o.MainDataCode));
            p.addParameter("@BeginDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.BeginDate));
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.EndDate));
            DataTable dt = new DataTable();
            // No partition flag is passed, so this procedure always runs on the default database.
            return ChargeApiAnswer<BillInfoSearchResult>(ChargeApiRun("Charge_API_BillInfoSearch", p, dt), dt);
        }

        #endregion

        #region 账单通知

        /// <summary>
        /// 记录账户管理中的账单通知
        /// </summary>
        public ResponseData SaveChargeNotice(ChargeNoticeE e)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 0, e.PrecinctID);
            p.addParameter("@HouseIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(e.HouseIDs));
            p.addParameter("@HouseNames", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(e.HouseNames));
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, e.CustomerID);
            p.addParameter("@CustomerName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(e.CustomerName));
            p.addParameter("@CustomerPhone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.CustomerPhone));
            p.addParameter("@ChargeSum", SqlDbType.Decimal, 0, e.ChargeSum);
            p.addParameter("@CreateUserID", SqlDbType.BigInt, 0, e.CreateUserID);
            p.addParameter("@CreateUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(e.CreateUserName));
            p.addParameter("@NoticeType", SqlDbType.Int, 0, e.NoticeType);
            p.addParameter("@NoticeStatus", SqlDbType.Int, 0, e.NoticeStatus);
            p.addParameter("@NoticeFailDesc", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(e.NoticeFailDesc));
            DataTable dt = new DataTable();
            // Insert and read-back run in one batch. CreateTime is set by the server and returned
            // in style 120 cut to 19 characters, for example "2020-01-02 03:04:05".
            ReturnCode rc = DataSource.Query(@"insert into Wygl_Charge_ChargeNotice(PrecinctID,HouseIDs,HouseNames,CustomerID,CustomerName,CustomerPhone,ChargeSum,CreateUserID,CreateUserName,CreateTime,NoticeType,NoticeStatus,NoticeFailDesc)
values(@PrecinctID,@HouseIDs,@HouseNames,@CustomerID,@CustomerName,@CustomerPhone,@ChargeSum,@CreateUserID,@CreateUserName,getdate(),@NoticeType,@NoticeStatus,@NoticeFailDesc)
select ID,PrecinctID,HouseIDs,HouseNames,CustomerID,CustomerName,CustomerPhone,ChargeSum,CreateUserID,CreateUserName,convert(varchar(19),CreateTime,120) CreateTime,NoticeType,NoticeStatus,NoticeFailDesc
from Wygl_Charge_ChargeNotice where ID=SCOPE_IDENTITY()", p, dt);
            return ChargeApiAnswer<ChargeNoticeE>(rc, dt);
        }

        /// <summary>
        /// 账户管理中的账单通知，按项目、发送状态、创建年月（yyyy-MM）分页
        /// </summary>
        public ResponseData GetChargeNoticeList(ChargeNoticeQueryE q)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 0, q.PrecinctID);
            p.addParameter("@NoticeStatus", SqlDbType.Int, 0, q.NoticeStatus);
            p.addParameter("@CreateYearMonth", SqlDbType.VarChar, 7, PublicFuction.CNullToStr(q.CreateYearMonth));
            // The page index is at least 1 and the page size falls back to 20, the same defaults
            // used by the other paged lists here.
            p.addParameter("@PageIndex", SqlDbType.Int, 0, Math.Max(q.PageIndex, 1));
            p.addParameter("@PageSize", SqlDbType.Int, 0, q.PageSize > 0 ? q.PageSize : 20);
            DataTable dt = new DataTable();
            // PrecinctID 0 means every project and an empty year-month means any month;
            // NoticeStatus is always matched exactly. Style 120 cut to 7 characters yields
            // "yyyy-MM". With PageIndex 3 and PageSize 20, rows 41 to 60 are returned, and
            // TotalCount is counted before the page is cut.
            ReturnCode rc = DataSource.Query(@"select * from (
select row_number() over(order by ID desc) RowIndex,count(1) over() TotalCount,ID,PrecinctID,HouseIDs,HouseNames,CustomerID,CustomerName,CustomerPhone,ChargeSum,CreateUserID,CreateUserName,
convert(varchar(19),CreateTime,120) CreateTime,NoticeType,NoticeStatus,NoticeFailDesc
from Wygl_Charge_ChargeNotice with(nolock)
where (@PrecinctID=0 or PrecinctID=@PrecinctID) and NoticeStatus=@NoticeStatus and (@CreateYearMonth='' or convert(varchar(7),CreateTime,120)=@CreateYearMonth)
) t where RowIndex between (@PageIndex-1)*@PageSize+1 and @PageIndex*@PageSize order by RowIndex", p, dt);
            return ChargeApiAnswer<ChargeNoticeE>(rc, dt);
        }

        #endregion

        #region 欠费与缴费查询

        /// <summary>
        /// 按收费月份查询应收、已收与欠费
        /// </summary>
        public ResponseData ReceivablesSearch(ReceivablesSearchEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ChargeMonth", SqlDbType.VarChar, 7, PublicFuction.CNullToStr(o.ChargeMonth));
            DataTable dt = new DataTable();
            // Runs on the default database; the month is passed as up to 7 characters.
            return ChargeApiAnswer<ReceivablesSearchResult>(ChargeApiRun("Charge_API_ReceivablesSearch", p, dt), dt);
        }

        /// <summary>
        /// 按项目、片区、楼栋、单元统计收缴率
        /// </summary>
        public ResponseData ChargeRateSearch(ChargeRateSearchEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.PrecinctID));
            p.addParameter("@BuildingID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.BuildingID));
            p.addParameter("@UnitID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.UnitID));
            // ResKind is passed as given, while the ID fields go through CNullToInt64.
            p.addParameter("@ResKind", SqlDbType.BigInt, 0, o.ResKind);
            p.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.ChargeItemID));
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcStartDate));
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcEndDate));
            DataTable dt = new DataTable();
            return ChargeApiAnswer<ChargeRateSearchResult>(ChargeApiRun("Charge_API_ChargeRateSearch", p, dt), dt);
        }

        /// <summary>
        /// 导出统计明细：按公司、项目汇总各支付方式的缴费
        /// </summary>
        public ResponseData ExportChargeEasy(ExportChargeEasyRequestEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PayTypeName", SqlDbType.NVarChar, 1000, PublicFuction.CNullToStr(o.PayTypeName));
            p.addParameter("@StartDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.StartDate));
            p.addParameter("@EndDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.EndDate));
            p.addParameter("@CollectType", SqlDbType.Int, 0, o.CollectType);
            DataTable dt = new DataTable();
            return ChargeApiAnswer<ExportChargeEasyResponseEntity>(ChargeApiRun("Charge_API_ExportChargeEasy", p, dt), dt);
        }

        /// <summary>
        /// 批量收银台：已缴的缴费项，分页
        /// </summary>
        public ResponseData GetPaidChargeItem(PaidChargeItemRequestEntity o, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(o.PrecinctShortName));
            p.addParameter("@ChargeCustomerPhone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.ChargeCustomerPhone));
            p.addParameter("@StartPayTime", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.StartPayTime));
            p.addParameter("@EndPayTime", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(o.EndPayTime));
            p.addParameter("@ChargeItemTypeID", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(o.ChargeItemTypeID));
            p.addParameter("@PageIndex", SqlDbType.Int, 0, Math.Max(o.PageIndex, 1));
            p.addParameter("@PageSize", SqlDbType.Int, 0, o.PageSize > 0 ? o.PageSize : 20);
            DataTable dt = new DataTable();
            // Paging defaults match the notice list: page at least 1, size 20 when not positive.
            return ChargeApiAnswer<PaidChargeItemEntity>(ChargeApiRun("Charge_API_GetPaidChargeItem", p, dt), dt);
        }

        /// <summary>
        /// 临时缴款查询
        /// </summary>
        public ResponseData ChargeTemporaryPaymentSearch(QueryChargePaymentTempSearch o)
        {
            try
            {
                int code;
                // The DAO reports its code through the out parameter. It is wrapped in a
                // ReturnCode whose summary is used when the code is the access-failure code or
                // when no rows come back.
                DataTable dt = new ChargeDao().ChargePaymentTempSearch(o.HouseID, o.CustomerID, o.StartDate, o.EndDate, out code);
                return ChargeApiAnswer<ResultChargePaymentTempSearch>(new ReturnCode(code, "数据库访问失败"), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 订单的缴费明细
        /// </summary>
        public ResponseData QueryOrderDetail(ChargeOrderDetailEntity o)
        {
            try
            {
                int code;
                DataTable dt = new ChargeDao().ChargeOrderDetailSearch(o.UserID, o.ChargeDetailID, o.OrderNo, o.ContractNo, o.DBID, o.UsingDBAccess, out code);
                return ChargeApiAnswer<ResultChargeOrderDetailEntity>(new ReturnCode(code, "数据库访问失败"), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 房产可收的收费项目；type 1 为外部系统按同步时间、主数据编码取收费标准
        /// </summary>
        public ResponseData QueryChargeItem(ChargeItemQueryEntity o, long UserID, int IsUsingDBAccess, int type)
        {
            try
            {
                int code;
                ChargeDao dao = new ChargeDao();
                // Type 1 uses the overload with sync time and main data code; any other type uses
                // the one with the project short name. The two overloads take the partition flag
                // and DBID in different positions.
                DataTable dt = type == 1
                    ? dao.QueryChargeItem(o.HouseID, o.HouseName, o.TypeID, UserID, o.DBID, o.LastSyncDateTime, o.MainDataCode, IsUsingDBAccess, out code)
                    : dao.QueryChargeItem(o.HouseID, o.HouseName, o.PrecinctShortName, o.TypeID, UserID, IsUsingDBAccess, o.DBID, out code);
                // A missing house gets its own message, checked before the general answer mapping.
                if (code == (int)GlobalConst.GlobalMessage.HouseNotExistInDB)
                {
                    return new ResponseData("4000", "该房产名称在系统中不存在，请联系客服！");
                }
                return ChargeApiAnswer<ChargeItemEntity>(new ReturnCode(code, "数据库访问失败"), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 按收费标准的计算公式算出房产一段时间的费用（只计算不入账）
        /// </summary>
        public ResponseData GetChargeSumbyExpressions(GetChargeSumbyExpressionsRequestEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, o.HouseID);
            // Customer and should-charge date are sent empty, CalcType, ChargeSource and IsCalc
            // are fixed, and the calculation runs as the current user.
            p.addParameter("@CustomerID", SqlDbType.VarChar, 36, "");
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcStartDate));
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcEndDate));
            p.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, "");
            p.addParameter("@CalcType", SqlDbType.TinyInt, 0, 1);
            p.addParameter("@ChargeSource", SqlDbType.TinyInt, 0, 1);
            p.addParameter("@IsCalc", SqlDbType.TinyInt, 0, 0);
            p.addParameter("@ChargeID", SqlDbType.BigInt, 0, o.ChargeID);
            p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Calc_Administrator", p, dt);
            // A failed calculation goes through ChargeApiAnswer, so it gets the same 4000 message
            // as other procedures.
            if (rc.Code < 0)
            {
                return ChargeApiAnswer<ChargeItemEntity>(rc, dt);
            }
            ChargeItemEntity sum = new ChargeItemEntity();
            sum.ChargeID = o.ChargeID;
            sum.HouseID = o.HouseID;
            // Only the first row's ChargeSum is used, and no rows give 0. The answer always holds
            // exactly one record.
            sum.ChargeSum = dt.Rows.Count > 0 ? PublicFuction.CNullToDec(dt.Rows[0]["ChargeSum"]) : 0;
            ResponseData r = new ResponseData("0000", "处理成功！");
            r.Record.Add(sum);
            r.RecordCount = 1;
            return r;
        }

        /// <summary>
        /// 客户积分（CRM_UserPoint）
        /// </summary>
        public ResponseData GetCustomerPoint(string customerID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(customerID));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query("select * from CRM_UserPoint with(nolock) where CustomerID=@CustomerID", p, dt);
            if (rc.Code < 0)
            {
                return new ResponseData("4000", ChargeApiMessage(rc, dt));
            }
            ResponseData r = new ResponseData("0000", "处理成功！");
            foreach (DataRow row in dt.Rows)
            {
                // Each row becomes a column-name-to-value dictionary with DBNull turned into null,
                // so every column of the table is passed through without an entity type.
                r.Record.Add(dt.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c] == DBNull.Value ? null : row[c]));
            }
            r.RecordCount = dt.Rows.Count;
            return r;
        }

        #endregion

        #region 租赁合同

        /// <summary>
        /// 租赁合同列表：按合同号或承租客户名查，分页
        /// </summary>
        public ResponseData GetRentContractList(RentContractListRequest o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@SearchInput", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(o.SearchInput));
            p.addParameter("@CurrentPage", SqlDbType.Int, 0, Math.Max(o.CurrentPage, 1));
            p.addParameter("@PageSize", SqlDbType.Int, 0, o.PageSize > 0 ? o.PageSize : 20);
            DataTable dt = new DataTable();
            // The search text matches part of the contract number or the customer name, and empty
            // text matches all. With CurrentPage 2 and PageSize 20, rows 21 to 40 are returned.
            ReturnCode rc = DataSource.Query(@"select * from (
select row_number() over(order by a.ID desc) RowIndex,count(1) over() TotalCount,a.ID,a.ContractID,a.RentArea,c.CustomerName,a.TotalBalance,a.IsChecked,a.ContractStatus,
convert(varchar(10),a.BeginDate,120) BeginDate,convert(varchar(10),a.EndDate,120) EndDate
from Wygl_Rent_RentContract a with(nolock)
left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=a.RentCustomerId
where @SearchInput='' or a.ContractID like '%'+@SearchInput+'%' or c.CustomerName like '%'+@SearchInput+'%'
) t where RowIndex between (@CurrentPage-1)*@PageSize+1 and @CurrentPage*@PageSize order by RowIndex", p, dt);
            return ChargeApiAnswer<RentContractListResponse>(rc, dt);
        }

        /// <summary>
        /// 租赁合同详情及其收费计划
        /// </summary>
        public ResponseData GetRentContractDetail(RentContractDetailRequest o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ContractNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(o.ContractNo));
            DataSet ds = new DataSet();
            // The batch returns two result sets: the contract header, then the charge plan rows of
            // contracts with that number. CustomerKind is compared with the string '1' here.
            ReturnCode rc = DataSource.Query(@"select a.ID,a.ContractID,a.RentArea,c.CustomerName,a.TotalBalance,a.IsChecked,a.ContractStatus,
convert(varchar(10),a.BeginDate,120) BeginDate,convert(varchar(10),a.EndDate,120) EndDate,bu.UserName BillUserName,au.UserName ApproveUserName,
convert(varchar(10),a.ContractDate,120) ContractDate,
case when c.CustomerKind='1' then i.LinkMan else g.LinkMan end RentLinkMan,
case when c.CustomerKind='1' then i.MobilePhone else g.LinkMobilePhone end RentMobilePhone
from Wygl_Rent_RentContract a with(nolock)
left join Wygl_Tenement_CustomerInfo c with(nolock) on c.ID=a.RentCustomerId
left join Wygl_Tenement_IndividualInfo i with(nolock) on i.CustomerID=a.RentCustomerId
left join Wygl_Tenement_GroupInfo g with(nolock) on g.CustomerID=a.RentCustomerId
left join System_Users bu with(nolock) on bu.UserID=a.BillUserID
left join System_Users au with(nolock) on au.UserID=a.ApproveUserID
where a.ContractID=@ContractNo
select b.* from Wygl_Rent_RentContractCharge b with(nolock) inner join Wygl_Rent_RentContract a with(nolock) on a.ID=b.ContractID where a.ContractID=@ContractNo", p, ds);
            // An empty DataSet, for example after a failure, is given an empty table so the answer
            // can still be built.
            DataTable dt = ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            ResponseData r = ChargeApiAnswer<RentContractDetailResponse>(rc, dt);
            // The plan is attached to the first record only, and only when the second result set
            // exists.
            if (r.Record.Count > 0 && ds.Tables.Count > 1)
            {
                ((RentContractDetailResponse)r.Record[0]).RentPlantEntity = ConvertHelper<RentPlantEntity>.FillModel(ds.Tables[1]);
            }
            return r;
        }

        #endregion

        #region 应收维护

        /// <summary>
        /// 把应收记录关联到服务单
        /// </summary>
        public ResponseData setChargeDetailInfo(ChargeDetailFromOrder o, long UserID)
        {
            // Cleaned IDs are joined back together, so "5,0,7" becomes "5,7". A list with nothing
            // left is rejected before the update.
            string ids = string.Join(",", PublicFuction.CNullToStr(o.ChargeDetailID).Split(',').Select(x => PublicFuction.CNullToInt64(x)).Where(x => x > 0));
            if (ids == "")
            {
                return new ResponseData("4000", "处理失败：应收记录ID不能为空");
            }
            ParameterList p = new ParameterList();
            p.addParameter("@ServicesID", SqlDbType.BigInt, 0, o.ServicesID);
            p.addParameter("@IDs", SqlDbType.VarChar, 0, ids);
            DataTable dt = new DataTable();
            // The update returns no rows, so success carries zero records.
            ReturnCode rc = DataSource.Query("update Wygl_Charge_CustomerChargeDetail set ServicesID=@ServicesID where ID in (SELECT F1 FROM dbo.f_splitstr(@IDs, ','))", p, dt);
            return ChargeApiAnswer<ChargeDetailAddResponse>(rc, dt);
        }

        /// <summary>
        /// 保存一次合并缴费的绑定关系，返回绑定ID（缴费查询的ChargeBundleID）
        /// </summary>
        public ResponseData saveChargeBundle(SaveChargeBundleEntity o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@UserID", SqlDbType.BigInt, 0, o.UserID);
            p.addParameter("@ChargeDetailIDs", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(o.ChargeDetailIDs));
            // A null list is serialized as "[]". Size -1 sends the JSON as an nvarchar(max)
            // parameter.
            p.addParameter("@PreDetail", SqlDbType.NVarChar, -1, JsonConvert.SerializeObject(o.PreDetail ?? new List<TempDetail>()));
            p.addParameter("@DepositDetail", SqlDbType.NVarChar, -1, JsonConvert.SerializeObject(o.DepositDetail ?? new List<TempDetail>()));
            p.addParameter("@TempDetail", SqlDbType.NVarChar, -1, JsonConvert.SerializeObject(o.TempDetail ?? new List<TempDetail>()));
            DataTable dt = new DataTable();
            return ChargeApiAnswer<ChargeBundleEntity>(ChargeApiRun("Charge_API_ChargeBundle_Save", p, dt), dt);
        }

        /// <summary>
        /// 外部系统推送应收：按收费标准名称找标准，ChargeDetailID有值时修改该应收
        /// </summary>
        public ResponseData ChargeDetailAdd(ChargeDetailAddRequest o)
        {
            try
            {
                ChargeDao dao = new ChargeDao();
                // The charge standard is looked up by name first; 0 means not found and ends the
                // call before the procedure runs.
                long chargeID = dao.GetChargeID(o.ChargeName);
                if (chargeID == 0)
                {
                    return new ResponseData("4000", "处理失败：收费标准[" + o.ChargeName + "]不存在");
                }
                ParameterList p = new ParameterList();
                p.addParameter("@ChargeDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.ChargeDetailID));
                p.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.HouseID));
                p.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.CustomerID));
                p.addParameter("@ChargeID", SqlDbType.BigInt, 0, chargeID);
                p.addParameter("@Amount", SqlDbType.Decimal, 0, o.Amount);
                p.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcStartDate));
                p.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.CalcEndDate));
                p.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(o.ShouldChargeDate));
                p.addParameter("@ContractID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.ContractID));
                p.addParameter("@Remark", SqlDbType.NVarChar, 255, PublicFuction.CNullToStr(o.Remark));
                p.addParameter("@Remark2", SqlDbType.NVarChar, 255, PublicFuction.CNullToStr(o.Remark2));
                p.addParameter("@Remark3", SqlDbType.NVarChar, 255, PublicFuction.CNullToStr(o.Remark3));
                p.addParameter("@V10ChargeDetailID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.V10ChargeDetailID));
                p.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.UserID));
                DataTable dt = new DataTable();
                // The partition flag and DBID are passed on, so an unknown DBID throws inside
                // ChargeApiRun and is answered with 4000 below.
                return ChargeApiAnswer<ChargeDetailAddResponse>(ChargeApiRun("Charge_API_ChargeDetailAdd", p, dt, o.UsingDBAccess, o.DBID), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 外部系统删除应收（已缴的不能删）
        /// </summary>
        public ResponseData ChargeDetailDelete(ChargeDetailDeleteRequest o)
        {
            DeleteChargeDetailEntity d = new DeleteChargeDetailEntity();
            // Copies the request onto a DeleteChargeDetailEntity and answers through
            // DeleteChargeDetail.
            d.ChargeDetailID = o.ChargeDetailIDs;
            d.UsingDBAccess = o.UsingDBAccess;
            d.DBID = o.DBID;
            return DeleteChargeDetail(d);
        }

        /// <summary>
        /// 收银员明细录入：按项目名称、收费项目编码、客户编码入一笔应收
        /// </summary>
        public ResponseData CustomerChargeDetailAdd(CustomerChargeDetailAdd cd, long UserID, int isUsingDBAccess)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@ChargeItemCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(cd.ChargeItemCode));
            p.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(cd.PrecinctName));
            p.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(cd.ShouldChargeDate));
            p.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(cd.CalcStartDate));
            p.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(cd.CalcEndDate));
            p.addParameter("@TaxRate", SqlDbType.Decimal, 0, cd.TaxRate);
            p.addParameter("@ChargeSum", SqlDbType.Decimal, 0, cd.ChargeSum);
            p.addParameter("@ContractCustomerName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(cd.ContractCustomerName));
            p.addParameter("@ContractCustomerCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(cd.ContractCustomerCode));
            p.addParameter("@ContractCustomerNo", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(cd.ContractCustomerNo));
            p.addParameter("@ContractName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(cd.ContractName));
            p.addParameter("@ChargePro", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(cd.ChargePro));
            p.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
            DataTable dt = new DataTable();
            // Runs on the default database.
            return ChargeApiAnswer<ChargeDetailAddResponse>(DataSource.RunProc("Charge_API_CustomerChargeDetailAdd", p, dt), dt);
        }

        /// <summary>
        /// NC回传单据状态，逐条记下并回复每条的处理结果
        /// </summary>
        public ResponseData UpdateNcBillState(List<NcStateChangeEntity> list)
        {
            ResponseData r = new ResponseData("0000", "处理成功！");
            // A null list is treated as empty and gives success with no records.
            foreach (NcStateChangeEntity e in list ?? new List<NcStateChangeEntity>())
            {
                ParameterList p = new ParameterList();
                p.addParameter("@DocNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(e.DocNo));
                p.addParameter("@BillType", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.BillType));
                p.addParameter("@State", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.State));
                p.addParameter("@reDetails", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(e.reDetails));
                p.addParameter("@rePerson", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(e.rePerson));
                p.addParameter("@reNature", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(e.reNature));
                p.addParameter("@reTime", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.reTime));
                p.addParameter("@stepReason", SqlDbType.NVarChar, 4000, PublicFuction.CNullToStr(e.stepReason));
                p.addParameter("@phone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.phone));
                p.addParameter("@email", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(e.email));
                p.addParameter("@type", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(e.type));
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_API_NcBillState_Save", p, dt);
                NcStateChangeRetEntity ret = new NcStateChangeRetEntity();
                ret.DocNo = e.DocNo;
                // Each item is answered on its own: State 1 for success, 0 for failure. Any
                // failure sets the overall code to 4000 with the last failure's message, while the
                // remaining items are still saved.
                ret.State = rc.Code < 0 ? 0 : 1;
                ret.ErrorMsg = rc.Code < 0 ? ChargeApiMessage(rc, dt) : "";
                if (rc.Code < 0)
                {
                    r.NWRespCode = "4000";
                    r.NWErrMsg = ret.ErrorMsg;
                }
                r.Record.Add(ret);
            }
            // One result entry is returned for each input item.
            r.RecordCount = r.Record.Count;
            return r;
        }

        #endregion

        #region 客户

        /// <summary>
        /// 外部系统新增或修改房产的客户
        /// </summary>
        public ResponseData CustomerModify(CustomerModifyRequest o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, o.CustomerID);
            p.addParameter("@CustomerName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(o.CustomerName));
            p.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.HouseID));
            p.addParameter("@MobilePhone", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(o.MobilePhone));
            p.addParameter("@CustomerKind", SqlDbType.Int, 0, PublicFuction.CNullToInt(o.CustomerKind));
            DataTable dt = new DataTable();
            try
            {
                // Exceptions from the procedure or from partition routing become a 4000 answer
                // instead of propagating.
                return ChargeApiAnswer<CustomerModifyResponse>(ChargeApiRun("Charge_API_CustomerModify", p, dt, o.UsingDBAccess, o.DBID), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 外部系统删除客户（有应收的不能删）
        /// </summary>
        public ResponseData CustomerDelete(CustomerDeleteRequest o)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(o.CustomerID));
            DataTable dt = new DataTable();
            try
            {
                // Runs with the same partition routing and error handling as CustomerModify.
                return ChargeApiAnswer<CustomerModifyResponse>(ChargeApiRun("Charge_API_CustomerDelete", p, dt, o.UsingDBAccess, o.DBID), dt);
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        #endregion
    }
}
