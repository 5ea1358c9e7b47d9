/*
 * Sends charge vouchers of three kinds (sales collections, payment settlements and receivables)
 * from the database to an external finance service through generated SOAP clients, and records
 * each outcome back in the database. Each push follows one order. A stored procedure called
 * without @IsPush returns a header table and a detail table. Those rows are mapped onto the SOAP
 * request. The same procedure is then called again with the same identifying parameters plus
 * @IsPush and the service's message. The list methods loop over companies, the date-range
 * overloads loop over days, the Pre methods only run the procedures, and the 2 variants push
 * individual vouchers by ID.
 */
using COSystemLib;
using System;
using System.Web;
using System.Web.Services;
using System.Security.Cryptography;
using System.Data;
using System.Configuration;
using COSystemLib.Ado;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using COSystemLib.Base;
namespace WyglClass.Charge
{
    /// <summary>
    /// PushBill 的摘要说明
    /// </summary>
    public class PushBill
    {
        /// <summary>
        /// One logger shared by every instance and method of the class. Every push writes its
        /// acceptance, refusal or exception text here through LogDebugTime. The 2 variants also
        /// write the request JSON and the results to the system operation log through
        /// InsertSystemLog.
        /// </summary>
        private static COSystemLib.Log.ILogger DBLog = new COSystemLib.Log.DBLogger();
        /// <summary>
        /// Decrypted once, when the class is first used, from the ConnectionString app setting.
        /// GetParamValue and the company lists of the three list methods read from it. The other
        /// methods use either a connection string passed in by the caller or DataSource's own
        /// default connection. If the setting is absent, ToString on null throws inside the static
        /// initializer, so the first use of PushBill fails with a TypeInitializationException.
        /// </summary>
        public static string mainConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());
        /// <summary>
        /// 推送销售收单（物业）
        /// </summary>
        /// <param name="ConnStr"></param>
        /// <returns></returns>
        public int PushCollection(string ConnStr)
        {
            // The first accepted bill sets this to 1, and nothing sets it back to 0. The method
            // therefore returns 1 when at least one collection bill in the run was accepted, even
            // if later bills were refused or an exception ended the run, and 0 when none was.
            int isSuccess = 0;
            // A single try covers the whole run. An exception from a query, a procedure or a SOAP
            // call is only logged, and every precinct and square type after the failing one is
            // skipped until the next run.
            try
            {
                // A timestamp with one-second resolution, shared by every bill of this run. All
                // precincts and square types processed in one call carry the same voucher number.
                // Two runs that start within the same second would also share it, leaving the
                // batch guid as the only value that tells their bills apart.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                // Built from the caller's connection string and passed to every DataSource call
                // below. This is how PushCollectionlist points each run at one company's database.
                System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(ConnStr);
                DataTable dtMark = new DataTable();
                // Selects the precincts that take part: ResKind 1 and IsDataSyncToCW 1. Column 0
                // is the precinct ID and column 1 is the split flag. isnull turns a NULL flag into
                // 0, so rows without a flag take the whole-precinct branch.
                string cmdTextMark = "SELECT " +
                            " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID " +
                            "FROM dbo.CRM_HouseInfo " +
                            "WHERE  ResKind=1 " +
                            "AND IsDataSyncToCW=1  ";
                DataSource.Query(con, cmdTextMark, null, dtMark);
                // When no precinct qualifies, no procedure or SOAP call is made and the method
                // returns 0.
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {
                        // A flag of exactly 1 produces one bill per square type. Any other value,
                        // including the 0 that stands in for NULL, produces a single bill for the
                        // whole precinct in the else branch.
                        if (PublicFuction.CNullToInt64(dtMark.Rows[m][1]) == 1)
                        {
                            // The square-type list is queried again for every flagged precinct.
                            // Each ParamValue becomes the @SquareTypeID of one bill, taken in
                            // OrderId order.
                            cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                               "where f.ParamTypeID = '30350002' order by OrderId  ";
                            DataTable dtMark1 = new DataTable();
                            DataSource.Query(con, cmdTextMark, null, dtMark1);
                            // If the list is empty, a flagged precinct produces no bill at all,
                            // not even one for the whole precinct.
                            if (dtMark1.Rows.Count > 0)
                            {
                                for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                                {
                                    // A fresh batch key for each square type. The write-back call
                                    // below must pass this same key so that the procedure can
                                    // match the bill this first call prepared.
                                    string MarkBatchGuid = GuidTo16String();
                                    ParameterList p = new ParameterList();

                                    // The push and prepare methods always pass @UserID as 1.
                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    DataSet ds = new DataSet();
                                    // Called without @IsPush or @NcBillNo, the procedure returns
                                    // the bill to send: table 0 holds the header row and table 1
                                    // the detail rows. With fewer than two tables this square type
                                    // is skipped and no write-back is made for it.
                                    DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p, ds);
                                    if (ds.Tables.Count > 1)
                                    {
                                        DataTable dtVoucher = ds.Tables[0];
                                        DataTable dtDetail = ds.Tables[1];

                                        WyglClass.PushCollectionBillService.PushCollectionBillBz params1 = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        // The header is read from row 0 only. If table 0 came back
                                        // with no rows, this indexing throws and the outer catch
                                        // ends the whole run.
                                        head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                        // The voucher date is reduced to its date part as
                                        // yyyy-MM-dd text, so any time of day stored with it is
                                        // dropped.
                                        head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        // Every header built in this class sends this same fixed
                                        // fromsys value, whatever the bill type.
                                        head.fromsys = "htwy";
                                        // bbje and ybje both carry VoucherAmount. This matches the
                                        // body, where each line sends the same amount twice at a
                                        // fixed rate of 1.00.
                                        head.bbje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        head.ybje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        // Without detail rows the header is discarded. Nothing is
                                        // sent and no write-back call follows, so neither IsPush
                                        // value is recorded for this bill.
                                        if (dtDetail.Rows.Count > 0)
                                        {
                                            // The array holds one body element per detail row, in
                                            // the order the procedure returned the rows.
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtDetail.Rows.Count];
                                            for (int i = 0; i < dtDetail.Rows.Count; i++)
                                            {
                                                //报文体入参赋值
                                                body[i] = new WyglClass.PushCollectionBillService.CollectionBillBody();

                                                body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                                body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式
                                                body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号
                                                body[i].dfbbje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                                body[i].dfybje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                                body[i].kxlb = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//款项说明
                                                // Here every line sends the same fixed
                                                // account-holder text. Only PushCollection2 and
                                                // PushReceivable2 switch it to CustomerCode by
                                                // CustomerType.
                                                body[i].clientname = "业主";//户名
                                                body[i].currency = "人民币";//币种
                                                body[i].bbhl = "1.00";//汇率
                                                body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                                body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                                body[i].zjyw = "";//财务业务(全部空)
                                                body[i].dfbbwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]);//原币无税金额（不含税金额）
                                                body[i].dfybwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                                // TaxRate is passed through as the text CNullToStr
                                                // produces, with no rounding or scaling.
                                                body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                            }
                                            params1.CollectionBillBodyBz = body;
                                            params1.CollectionBillHeaderBz = head;
                                            // A new client is created for each bill, using the
                                            // endpoint configuration that the generated client's
                                            // parameterless constructor reads.
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient soapClient = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();

                                            // The call is synchronous. A transport error or SOAP
                                            // fault throws into the outer catch: this bill gets no
                                            // write-back, and the remaining precincts are skipped.
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse response = soapClient.PushCollectionBillBz(params1);

                                            WyglClass.PushCollectionBillService.BillReturn billReturn = response.BillReturnBz;

                                            // Only the exact string "1" counts as acceptance; any
                                            // other value is treated as a refusal. Both branches
                                            // store message as @NcBillNo, so the write-back keeps
                                            // either the reply to an accepted bill or the refusal
                                            // text. A null BillReturnBz would throw here and end
                                            // the run through the catch.
                                            if (billReturn.success == "1")
                                            {
                                                // The write-back repeats the first call's
                                                // identifying values: the same batch key, precinct,
                                                // voucher number and square type. The procedure can
                                                // therefore find the prepared bill, and @IsPush 1
                                                // records that it was accepted.
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                                // Once set, this flag is not cleared by a later
                                                // refusal in the same run.
                                                isSuccess = 1;
                                            }
                                            else
                                            {
                                                // The refusal write-back passes the same identifying
                                                // values with @IsPush 0, so the refusal text is kept
                                                // against this bill and the bill is not marked as
                                                // pushed.
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p1, ds1);
                                                // The log names only the first detail row's
                                                // HouseName, even when the bill's lines span several
                                                // houses.
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // For a precinct without the flag, one batch key and one bill cover
                            // the whole precinct, requested without any @SquareTypeID.
                            string VoucherBatchGuid = GuidTo16String();
                            ParameterList p = new ParameterList();

                            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                            // The precinct ID comes from the query row. The write-back below reads
                            // it from the same row, so both calls name the same precinct.
                            p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                            p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            DataSet ds = new DataSet();
                            DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p, ds);
                            // Same two-table rule as in the square-type branch: header in table 0,
                            // details in table 1.
                            if (ds.Tables.Count > 1)
                            {
                                DataTable dtVoucher = ds.Tables[0];
                                DataTable dtDetail = ds.Tables[1];

                                WyglClass.PushCollectionBillService.PushCollectionBillBz params1 = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                // The date is formatted the same way as in the square-type branch,
                                // so both branches send the same header shape.
                                head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                head.fromsys = "htwy";
                                head.bbje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                head.ybje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                if (dtDetail.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtDetail.Rows.Count];
                                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                                    {
                                        //报文体入参赋值
                                        body[i] = new WyglClass.PushCollectionBillService.CollectionBillBody();

                                        body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                        body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式
                                        body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号
                                        body[i].dfbbje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                        body[i].dfybje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                        body[i].kxlb = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//款项说明
                                        body[i].clientname = "业主";//户名
                                        body[i].currency = "人民币";//币种
                                        body[i].bbhl = "1.00";//汇率
                                        body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                        body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                        body[i].zjyw = "";//财务业务(全部空)
                                        body[i].dfbbwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]);//原币无税金额（不含税金额）
                                        body[i].dfybwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                        body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    }
                                    params1.CollectionBillBodyBz = body;
                                    params1.CollectionBillHeaderBz = head;
                                    // As in the split branch, each bill gets its own client
                                    // instance.
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient soapClient = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();

                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse response = soapClient.PushCollectionBillBz(params1);

                                    WyglClass.PushCollectionBillService.BillReturn billReturn = response.BillReturnBz;

                                    // Acceptance is judged by the same exact "1" comparison as in
                                    // the split branch.
                                    if (billReturn.success == "1")
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                        // This write-back carries no @SquareTypeID, matching the
                                        // first call of this branch. Adding one here without
                                        // adding it to the first call would stop the two calls
                                        // from matching.
                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                        // Same sticky flag as in the split branch: any one
                                        // acceptance makes the run return 1.
                                        isSuccess = 1;
                                    }
                                    else
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);


                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc(con, "Charge_API_PushCollectionBillService", p1, ds1);
                                        // Same first-row HouseName in the refusal log as in the
                                        // split branch.
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    }
                                }
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The bill in progress gets no write-back,
                // and isSuccess keeps whatever earlier bills set.
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);
            }
            // Returns 0 or 1 as explained at isSuccess. Exceptions never reach the caller.
            return isSuccess;
        }
        /// <summary>
        /// 推送付款结算单（物业）
        /// </summary>
        /// <param name="ConnStr"></param>
        /// <returns></returns>
        public int PushPayment(string ConnStr)
        {
            // Same flow as PushCollection, with the payment procedure and the payment SOAP client.
            // The method returns 1 when any payment bill in the run was accepted, otherwise 0.
            int isSuccess = 0;
            try
            {
                // One voucher number per run, shared by all payment bills of this call, as in
                // PushCollection.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(ConnStr);
                DataTable dtMark = new DataTable();
                string cmdTextMark = "SELECT " +
                          " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID " +
                          "FROM dbo.CRM_HouseInfo " +
                          "WHERE  ResKind=1 " +
                          "AND IsDataSyncToCW=1  ";
                // Same precinct selection as PushCollection, with the ID in column 0 and the split
                // flag in column 1.
                DataSource.Query(con, cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {

                        // A flag of exactly 1 splits the precinct's payments by square type. Any
                        // other value sends one bill for the precinct.
                        if (PublicFuction.CNullToInt64(dtMark.Rows[m][1]) == 1)
                        {
                            // The square-type list is queried again for each flagged precinct, as
                            // in PushCollection.
                            cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                               "where f.ParamTypeID = '30350002' order by OrderId  ";
                            DataTable dtMark1 = new DataTable();
                            DataSource.Query(con, cmdTextMark, null, dtMark1);
                            if (dtMark1.Rows.Count > 0)
                            {
                                for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                                {
                                    // A new batch key for each square type. The write-back must
                                    // pass it back unchanged.
                                    string MarkBatchGuid = GuidTo16String();
                                    ParameterList p = new ParameterList();

                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    DataSet ds = new DataSet();
                                    // Charge_API_PushPaymentBillService follows the same contract
                                    // as the collection procedure. Without @IsPush it returns
                                    // header and detail tables; with @IsPush it records the
                                    // outcome.
                                    DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p, ds);
                                    if (ds.Tables.Count > 1)
                                    {
                                        DataTable dtVoucher = ds.Tables[0];
                                        DataTable dtDetail = ds.Tables[1];

                                        WyglClass.PushPaymentBillService.PushPaymentBillBz params1 = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                        head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        head.fromsys = "htwy";
                                        // The payment header carries one total in totle instead of
                                        // the two amount fields of the collection header. lrr and
                                        // docno are sent empty on every payment header built here.
                                        head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        head.lrr = "";
                                        head.docno = "";
                                        if (dtDetail.Rows.Count > 0)
                                        {
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtDetail.Rows.Count];
                                            for (int i = 0; i < dtDetail.Rows.Count; i++)
                                            {
                                                //报文体入参赋值
                                                body[i] = new WyglClass.PushPaymentBillService.PaymentBillBody();

                                                // These five body fields are sent empty on every
                                                // payment line in this class.
                                                body[i].digest = "";
                                                body[i].staffno = "";
                                                body[i].subject = "";
                                                body[i].dept = "";
                                                body[i].cbzx = "";
                                                body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准          
                                                // Unlike collection lines, payment lines have no
                                                // rate field and no pair of currency amounts.
                                                // TotalAmount and NotTaxAmount each go to a single
                                                // field below.
                                                body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式                     
                                                body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号                       
                                                body[i].clientname = "业主";//户名
                                                body[i].currency = "人民币";//币种
                                                body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                                body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                                body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                                body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                                // The tax rate is copied as text, as on collection
                                                // lines.
                                                body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                            }
                                            params1.BzPaymentBillBodys = body;
                                            params1.BzPaymentBillHeader = head;
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient soapClient = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();

                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse response = soapClient.PushPaymentBillBz(params1);

                                            // The payment response exposes its result as
                                            // BzPaymentBillReturn. success and message are read in
                                            // the same way as for collections.
                                            WyglClass.PushPaymentBillService.BillReturn billReturn = response.BzPaymentBillReturn;

                                            if (billReturn.success == "1")
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                // The write-back uses the same batch key as the
                                                // first call for this square type.
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                                // @IsPush 1 marks the payment bill as accepted.
                                                // @NcBillNo above carries the service's message.
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                                // Once set, this stays 1 for the rest of the run.
                                                isSuccess = 1;
                                            }
                                            else
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                // @IsPush 0 keeps the refusal text against this
                                                // payment bill.
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p1, ds1);
                                                // The refusal log shows the first detail row's
                                                // HouseName only.
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Unflagged precinct: one payment bill for the whole precinct, with no
                            // @SquareTypeID in either call.
                            string VoucherBatchGuid = GuidTo16String();
                            ParameterList p = new ParameterList();

                            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                            p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                            p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            DataSet ds = new DataSet();
                            DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p, ds);
                            // Fewer than two tables means there is nothing to send for this
                            // precinct, and the loop continues.
                            if (ds.Tables.Count > 1)
                            {
                                DataTable dtVoucher = ds.Tables[0];
                                DataTable dtDetail = ds.Tables[1];

                                WyglClass.PushPaymentBillService.PushPaymentBillBz params1 = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                // Same fixed fromsys value as every other header in the class.
                                head.fromsys = "htwy";
                                head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                head.lrr = "";
                                head.docno = "";
                                if (dtDetail.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtDetail.Rows.Count];
                                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                                    {
                                        //报文体入参赋值
                                        body[i] = new WyglClass.PushPaymentBillService.PaymentBillBody();

                                        body[i].digest = "";
                                        body[i].staffno = "";
                                        body[i].subject = "";
                                        body[i].dept = "";
                                        body[i].cbzx = "";
                                        body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准          
                                        body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式                     
                                        body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号                       
                                        body[i].clientname = "业主";//户名
                                        body[i].currency = "人民币";//币种
                                        body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                        body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                        body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                        body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                        body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    }
                                    params1.BzPaymentBillBodys = body;
                                    params1.BzPaymentBillHeader = head;
                                    // A separate client is created for each payment bill.
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient soapClient = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();

                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse response = soapClient.PushPaymentBillBz(params1);

                                    WyglClass.PushPaymentBillService.BillReturn billReturn = response.BzPaymentBillReturn;

                                    // Any reply other than exactly "1" follows the refusal path.
                                    if (billReturn.success == "1")
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                        // The whole-precinct write-back omits @SquareTypeID,
                                        // mirroring the first call of this branch.
                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                        isSuccess = 1;
                                    }
                                    else
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);


                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc(con, "Charge_API_PushPaymentBillService", p1, ds1);
                                        // Logs the refusal with the first house name, as in the
                                        // other branches.
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    }
                                }
                            }

                        }
                    }
                }




            }
            catch (Exception ex)
            {
                // The run ends here after the first exception, and the return value keeps whatever
                // earlier bills set.
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送应收单（物业）
        /// </summary>
        /// <param name="ConnStr"></param>
        /// <returns></returns>
        public int PushReceivable(string ConnStr)
        {
            // Receivables are never split by square type. Each qualifying precinct gives at most
            // one bill per run, so the result is 1 when any precinct's receivable bill was
            // accepted.
            int isSuccess = 0;
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(ConnStr);
                DataTable dtMark = new DataTable();
                // Only the ID column is selected, because this method reads no split flag.
                string cmdTextMark = "SELECT " +
                          " ID " +
                          "FROM dbo.CRM_HouseInfo " +
                          "WHERE  ResKind=1 " +
                          "AND IsDataSyncToCW=1  ";
                DataSource.Query(con, cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {
                        // One batch key for each precinct, reused in that precinct's write-back.
                        string VoucherBatchGuid = GuidTo16String();
                        ParameterList p = new ParameterList();

                        p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                        p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                        p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                        p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                        DataSet ds = new DataSet();
                        // Charge_API_PushReceivableBillService uses the same two-call contract:
                        // fetch the bill first, then record @IsPush and @NcBillNo.
                        DataSource.RunProc(con, "Charge_API_PushReceivableBillService", p, ds);
                        if (ds.Tables.Count > 1)
                        {
                            DataTable dtVoucher = ds.Tables[0];
                            DataTable dtDetail = ds.Tables[1];

                            WyglClass.PushReceivableBillService.PushReceivableBillBz params1 = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader head = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                            head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            head.fromsys = "htwy";
                            // Like the payment header, the receivable header carries a single
                            // total in totle.
                            head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            if (dtDetail.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] body = new WyglClass.PushReceivableBillService.ReceivableBillBody[dtDetail.Rows.Count];
                                for (int i = 0; i < dtDetail.Rows.Count; i++)
                                {
                                    //报文体入参赋值
                                    body[i] = new WyglClass.PushReceivableBillService.ReceivableBillBody();

                                    body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                    // costtype takes the Remark column, the same column that
                                    // collection lines send as kxlb.
                                    body[i].costtype = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//费用类型
                                    body[i].clientname = "业主";//户名                                   
                                    body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                    body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目

                                    body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                    body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                    body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    // jylb is sent empty on every receivable line built here.
                                    body[i].jylb = "";
                                }
                                params1.BzReceivableBillBodys = body;
                                params1.BzReceivableBillHeader = head;
                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient soapClient = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();

                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse response = soapClient.PushReceivableBillBz(params1);

                                // The receivable response exposes its result as
                                // BzReceivableReturn.
                                WyglClass.PushReceivableBillService.BillReturn billReturn = response.BzReceivableReturn;

                                if (billReturn.success == "1")
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                    p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);


                                    // @IsPush 1 marks the receivable bill as accepted; the
                                    // service's message goes into @NcBillNo.
                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc(con, "Charge_API_PushReceivableBillService", p1, ds1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");

                                    isSuccess = 1;
                                }
                                else
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                    p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    // @IsPush 0 records the refusal, and the refusal text goes
                                    // into @NcBillNo.
                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc(con, "Charge_API_PushReceivableBillService", p1, ds1);
                                    // Only the first detail row's house name appears in the
                                    // refusal log.
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                }
                            }
                        }


                    }
                }




            }
            catch (Exception ex)
            {
                // An exception stops the remaining precincts, and the return value keeps what
                // earlier bills set.
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
            }
            return isSuccess;
        }
        /// <summary>
        /// Makes a short hexadecimal batch key. It multiplies (byte + 1) over the 16 bytes of a new
        /// Guid into a long, subtracts DateTime.Now.Ticks and formats the result as lowercase hex.
        /// For example, the bytes 1 and 2 contribute the factors 2 and 3. The result is at most 16
        /// characters long, well inside the VarChar(50) parameters it feeds.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Subtracting the current tick count mixes the clock into the value. {0:x} prints a
            // positive long without leading zeros, and a negative long as 16 hex digits of its
            // two's-complement form.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 得到参数值
        /// </summary>
        /// <param name="ParamTypeID"></param>
        /// <param name="ParamValueID"></param>
        /// <returns></returns>
        public string GetParamValue(long ParamTypeID, int ParamValueID)
        {
            // Always reads from the main database named by mainConnStr, never from a company
            // database.
            System.Data.SqlClient.SqlConnection conn1 = new System.Data.SqlClient.SqlConnection(mainConnStr);
            // Both IDs are numeric arguments, formatted into the SQL text as plain numbers.
            string sql = string.Format("Select ParamValue From System_ParamValue  WITH(NOLOCK) Where ParamTypeID={0} And ParamValueID={1} ", ParamTypeID, ParamValueID);
            DataTable dt = new DataTable();
            DataSource.Query(conn1, sql, null, dt);
            // Returns the first matching row's ParamValue, trimmed. A NULL value becomes empty
            // because DBNull.ToString returns an empty string, and a missing row also gives
            // string.Empty, so a caller cannot tell the two cases apart.
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString().Trim();
            }
            else return string.Empty;
        }
        /// <summary>
        /// 每小时推送销售收单（物业）
        /// </summary>
        /// <returns></returns>
        public int PushCollectionlist()
        {
            // Becomes 1 only when every listed company's run returned 1.
            int isSuccess = 0;
            // Running sum of the 0 or 1 results of the per-company PushCollection calls.
            int isSuccess1 = 0;
            // Each selected row stands for one company. The row whose ParamValueID is 1 is left
            // out, and the rest are processed in OrderId order. ParamValue holds an encrypted
            // connection string.
            string str = @"SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable CompanyList = new DataTable();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(mainConnStr);
            DataSource.Query(conn, str, null, CompanyList);
            // An empty company list sends nothing and returns 0.
            if (CompanyList.Rows.Count > 0)
            {
                for (int i = 0; i < CompanyList.Rows.Count; i++)
                {
                    // Decrypts this company's connection string. PushCollection then performs the
                    // whole run against that database.
                    string cs = PublicFuction.Decrypt(PublicFuction.CNullToStr(CompanyList.Rows[i]["ParamValue"]));
                    // PushCollection catches its own exceptions, so one company that fails does
                    // not stop the others. An exception thrown here by Decrypt or by the list
                    // query, however, is not caught and reaches the caller.
                    isSuccess1 = isSuccess1 + this.PushCollection(cs);
                }
                // Example: three companies returning 1, 0 and 1 sum to 2, which is not 3, so the
                // result stays 0. A company that simply had nothing to send returns 0 and likewise
                // makes the result 0.
                if (isSuccess1 == CompanyList.Rows.Count)
                {
                    isSuccess = 1;
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// 每小时推送付款结算单（物业）
        /// </summary>
        /// <returns></returns>
        public int PushPaymentlist()
        {
            // Same all-companies rule as PushCollectionlist: the result is 1 only if every
            // company's payment run returned 1.
            int isSuccess = 0;
            int isSuccess1 = 0;
            // Same company list and ordering as the collection list method, read from the main
            // database.
            string str = @"SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable CompanyList = new DataTable();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(mainConnStr);
            DataSource.Query(conn, str, null, CompanyList);
            if (CompanyList.Rows.Count > 0)
            {
                for (int i = 0; i < CompanyList.Rows.Count; i++)
                {
                    string cs = PublicFuction.Decrypt(PublicFuction.CNullToStr(CompanyList.Rows[i]["ParamValue"]));
                    // Each company's payment run uses its decrypted connection string. A company
                    // whose run fails or has nothing to send adds 0 to the sum.
                    isSuccess1 = isSuccess1 + this.PushPayment(cs);
                }
                // Any company that returns 0 keeps the overall result at 0.
                if (isSuccess1 == CompanyList.Rows.Count)
                {
                    isSuccess = 1;
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// 每小时推送应收单（物业）
        /// </summary>
        /// <returns></returns>
        public int PushReceivablelist()
        {
            // Same all-companies rule, applied to receivable runs.
            int isSuccess = 0;
            int isSuccess1 = 0;
            // Same company list as the other two list methods.
            string str = @"SELECT * FROM dbo.System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='90100585' AND ParamValueID <> 1 ORDER BY OrderId";
            DataTable CompanyList = new DataTable();
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(mainConnStr);
            DataSource.Query(conn, str, null, CompanyList);
            if (CompanyList.Rows.Count > 0)
            {
                for (int i = 0; i < CompanyList.Rows.Count; i++)
                {
                    string cs = PublicFuction.Decrypt(PublicFuction.CNullToStr(CompanyList.Rows[i]["ParamValue"]));
                    // Each company adds 1 only if at least one of its precincts' receivable bills
                    // was accepted.
                    isSuccess1 = isSuccess1 + this.PushReceivable(cs);
                }
                // Example: with two companies where only the first had an accepted receivable, the
                // sum is 1 against a count of 2, so the method returns 0.
                if (isSuccess1 == CompanyList.Rows.Count)
                {
                    isSuccess = 1;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 推送销售收单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PushCollection(long PrecinctID, string Opdate)
        {
            // Returns "0" when nothing was sent, "1" after an acceptance, or the failure text
            // after a refusal or exception. Each bill's outcome overwrites the previous one, so
            // with several square types the last bill processed decides what the caller sees.
            string isSuccess = "0";
            try
            {
                // One voucher number for all bills of this single-day call.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                DataTable dtMark = new DataTable();
                // Restricts the precinct query to the given PrecinctID. A precinct that does not
                // have ResKind 1 and IsDataSyncToCW 1 produces no rows, and the method returns
                // "0".
                string cmdTextMark = "SELECT " +
                            " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID " +
                            "FROM dbo.CRM_HouseInfo " +
                            "WHERE  ResKind=1 " +
                            "AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // These DataSource overloads take no connection, so this method and the other
                // single-day methods work on DataSource's default database rather than on a
                // connection string passed in.
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {
                        // The split flag decides between one bill per square type and one bill for
                        // the precinct, as in the batch version.
                        if (PublicFuction.CNullToInt64(dtMark.Rows[m][1]) == 1)
                        {
                            cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                               "where f.ParamTypeID = '30350002' order by OrderId  ";
                            DataTable dtMark1 = new DataTable();
                            // The square-type list is read from the same default database.
                            DataSource.Query(cmdTextMark, null, dtMark1);
                            if (dtMark1.Rows.Count > 0)
                            {
                                for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                                {
                                    // One batch key per square type, passed again in that bill's
                                    // write-back.
                                    string MarkBatchGuid = GuidTo16String();
                                    ParameterList p = new ParameterList();

                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    // @Opdate is the day as yyyy-MM-dd text, sized to 10
                                    // characters. It goes into the first call and is repeated in
                                    // the write-back with the other identifying values, so both
                                    // calls refer to the same day.
                                    p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                    DataSet ds = new DataSet();
                                    // Without @IsPush the procedure returns the header and detail
                                    // tables for this precinct, square type and day.
                                    DataSource.RunProc("Charge_API_PushCollectionBillService", p, ds);
                                    if (ds.Tables.Count > 1)
                                    {
                                        DataTable dtVoucher = ds.Tables[0];
                                        DataTable dtDetail = ds.Tables[1];

                                        WyglClass.PushCollectionBillService.PushCollectionBillBz params1 = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                        WyglClass.PushCollectionBillService.CollectionBillHeader head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                        head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                        head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        head.fromsys = "htwy";
                                        head.bbje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        head.ybje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        // With no detail rows nothing is sent for this square
                                        // type, and the return value keeps its previous state.
                                        if (dtDetail.Rows.Count > 0)
                                        {
                                            WyglClass.PushCollectionBillService.CollectionBillBody[] body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtDetail.Rows.Count];
                                            for (int i = 0; i < dtDetail.Rows.Count; i++)
                                            {
                                                //报文体入参赋值
                                                body[i] = new WyglClass.PushCollectionBillService.CollectionBillBody();

                                                body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                                body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式
                                                body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号
                                                body[i].dfbbje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                                body[i].dfybje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                                body[i].kxlb = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//款项说明
                                                body[i].clientname = "业主";//户名
                                                body[i].currency = "人民币";//币种
                                                body[i].bbhl = "1.00";//汇率
                                                body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                                body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                                body[i].zjyw = "";//财务业务(全部空)
                                                body[i].dfbbwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]);//原币无税金额（不含税金额）
                                                body[i].dfybwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                                body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                            }
                                            params1.CollectionBillBodyBz = body;
                                            params1.CollectionBillHeaderBz = head;
                                            WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient soapClient = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();

                                            WyglClass.PushCollectionBillService.PushCollectionBillBzResponse response = soapClient.PushCollectionBillBz(params1);

                                            WyglClass.PushCollectionBillService.BillReturn billReturn = response.BillReturnBz;

                                            // Acceptance requires the exact reply "1", as in the
                                            // batch methods.
                                            if (billReturn.success == "1")
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                // The write-back carries the same @Opdate as the
                                                // first call.
                                                p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                                // Overwrites any earlier refusal text from this
                                                // call, so a later acceptance hides an earlier
                                                // refusal.
                                                isSuccess = "1";
                                            }
                                            else
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                                // The refusal text becomes the return value,
                                                // replacing any earlier "1".
                                                isSuccess = "推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Unflagged precinct: one bill for the whole precinct on this day.
                            string VoucherBatchGuid = GuidTo16String();
                            ParameterList p = new ParameterList();

                            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                            p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                            p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            // Only the day is added to this branch's first call; there is still no
                            // @SquareTypeID.
                            p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                            DataSet ds = new DataSet();
                            DataSource.RunProc("Charge_API_PushCollectionBillService", p, ds);
                            if (ds.Tables.Count > 1)
                            {
                                DataTable dtVoucher = ds.Tables[0];
                                DataTable dtDetail = ds.Tables[1];

                                WyglClass.PushCollectionBillService.PushCollectionBillBz params1 = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                                WyglClass.PushCollectionBillService.CollectionBillHeader head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                                head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                head.fromsys = "htwy";
                                head.bbje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                head.ybje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                if (dtDetail.Rows.Count > 0)
                                {
                                    WyglClass.PushCollectionBillService.CollectionBillBody[] body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtDetail.Rows.Count];
                                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                                    {
                                        //报文体入参赋值
                                        body[i] = new WyglClass.PushCollectionBillService.CollectionBillBody();

                                        body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                        body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式
                                        body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号
                                        body[i].dfbbje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                        body[i].dfybje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                        body[i].kxlb = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//款项说明
                                        body[i].clientname = "业主";//户名
                                        body[i].currency = "人民币";//币种
                                        body[i].bbhl = "1.00";//汇率
                                        body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                        body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                        body[i].zjyw = "";//财务业务(全部空)
                                        body[i].dfbbwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]);//原币无税金额（不含税金额）
                                        body[i].dfybwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                        body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    }
                                    params1.CollectionBillBodyBz = body;
                                    params1.CollectionBillHeaderBz = head;
                                    WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient soapClient = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();

                                    WyglClass.PushCollectionBillService.PushCollectionBillBzResponse response = soapClient.PushCollectionBillBz(params1);

                                    WyglClass.PushCollectionBillService.BillReturn billReturn = response.BillReturnBz;

                                    if (billReturn.success == "1")
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                        // The write-back repeats @Opdate, again without
                                        // @SquareTypeID.
                                        p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口成功");

                                        // The result is "1" unless a later bill overwrites it.
                                        isSuccess = "1";
                                    }
                                    else
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);
                                        p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                        // Returns the refusal text, with the first detail row's
                                        // house name.
                                        isSuccess = "推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                    }
                                }
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送销售收款单到财务接口失败,postUrl:" + ex.Message);
                // After an exception the return value is the message text, and the bills that
                // remain for this day are skipped.
                isSuccess = "推送销售收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送付款结算单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PushPayment(long PrecinctID, string Opdate)
        {
            // Same return rules as the single-day collection method: "0", "1" or failure text,
            // with the last outcome winning.
            string isSuccess = "0";
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     


                DataTable dtMark = new DataTable();
                string cmdTextMark = "SELECT " +
                          " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID " +
                          "FROM dbo.CRM_HouseInfo " +
                          "WHERE  ResKind=1 " +
                          "AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // Reads only the given precinct, and only if it has ResKind 1 and IsDataSyncToCW
                // 1, from the default database.
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {

                        // A flag of 1 sends one payment bill per square type for the day.
                        // Otherwise one bill is sent for the precinct.
                        if (PublicFuction.CNullToInt64(dtMark.Rows[m][1]) == 1)
                        {
                            cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                               "where f.ParamTypeID = '30350002' order by OrderId  ";
                            DataTable dtMark1 = new DataTable();
                            DataSource.Query(cmdTextMark, null, dtMark1);
                            if (dtMark1.Rows.Count > 0)
                            {
                                for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                                {
                                    // A new key for each square type; the write-back must reuse
                                    // it.
                                    string MarkBatchGuid = GuidTo16String();
                                    ParameterList p = new ParameterList();

                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    // The day narrows the first call, and the write-back below
                                    // repeats it.
                                    p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    DataSet ds = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", p, ds);
                                    if (ds.Tables.Count > 1)
                                    {
                                        DataTable dtVoucher = ds.Tables[0];
                                        DataTable dtDetail = ds.Tables[1];

                                        WyglClass.PushPaymentBillService.PushPaymentBillBz params1 = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                        WyglClass.PushPaymentBillService.PaymentBillHeader head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                        head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                        head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                        head.fromsys = "htwy";
                                        head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                        head.lrr = "";
                                        head.docno = "";
                                        // Without detail rows there is no SOAP call and no
                                        // write-back for this square type.
                                        if (dtDetail.Rows.Count > 0)
                                        {
                                            WyglClass.PushPaymentBillService.PaymentBillBody[] body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtDetail.Rows.Count];
                                            for (int i = 0; i < dtDetail.Rows.Count; i++)
                                            {
                                                //报文体入参赋值
                                                body[i] = new WyglClass.PushPaymentBillService.PaymentBillBody();

                                                body[i].digest = "";
                                                body[i].staffno = "";
                                                body[i].subject = "";
                                                body[i].dept = "";
                                                body[i].cbzx = "";
                                                body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准          
                                                body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式                     
                                                body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号                       
                                                body[i].clientname = "业主";//户名
                                                body[i].currency = "人民币";//币种
                                                body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                                body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                                body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                                body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                                body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                            }
                                            params1.BzPaymentBillBodys = body;
                                            params1.BzPaymentBillHeader = head;
                                            WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient soapClient = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();

                                            WyglClass.PushPaymentBillService.PushPaymentBillBzResponse response = soapClient.PushPaymentBillBz(params1);

                                            WyglClass.PushPaymentBillService.BillReturn billReturn = response.BzPaymentBillReturn;

                                            // Only the exact "1" counts as acceptance.
                                            if (billReturn.success == "1")
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                // The same @Opdate as the first call keeps the two
                                                // calls aligned.
                                                p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                                // A later refusal in this call replaces this "1"
                                                // with its text.
                                                isSuccess = "1";
                                            }
                                            else
                                            {
                                                ParameterList p1 = new ParameterList();

                                                p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                                p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);

                                                p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                                p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                                p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                                p1.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));
                                                p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                                p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                                DataSet ds1 = new DataSet();
                                                DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                                DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                                // The refusal text becomes the return value.
                                                isSuccess = "推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Unflagged precinct: one payment bill for the day, with no square
                            // type.
                            string VoucherBatchGuid = GuidTo16String();
                            ParameterList p = new ParameterList();

                            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                            p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                            p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            // The day is passed into the first call of this branch as well.
                            p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                            DataSet ds = new DataSet();
                            DataSource.RunProc("Charge_API_PushPaymentBillService", p, ds);
                            if (ds.Tables.Count > 1)
                            {
                                DataTable dtVoucher = ds.Tables[0];
                                DataTable dtDetail = ds.Tables[1];

                                WyglClass.PushPaymentBillService.PushPaymentBillBz params1 = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                                WyglClass.PushPaymentBillService.PaymentBillHeader head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                                head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                                head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                                head.fromsys = "htwy";
                                head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                                head.lrr = "";
                                head.docno = "";
                                if (dtDetail.Rows.Count > 0)
                                {
                                    WyglClass.PushPaymentBillService.PaymentBillBody[] body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtDetail.Rows.Count];
                                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                                    {
                                        //报文体入参赋值
                                        body[i] = new WyglClass.PushPaymentBillService.PaymentBillBody();

                                        body[i].digest = "";
                                        body[i].staffno = "";
                                        body[i].subject = "";
                                        body[i].dept = "";
                                        body[i].cbzx = "";
                                        body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准          
                                        body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式                     
                                        body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号                       
                                        body[i].clientname = "业主";//户名
                                        body[i].currency = "人民币";//币种
                                        body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                        body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                        body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                        body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                        body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    }
                                    params1.BzPaymentBillBodys = body;
                                    params1.BzPaymentBillHeader = head;
                                    WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient soapClient = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();

                                    WyglClass.PushPaymentBillService.PushPaymentBillBzResponse response = soapClient.PushPaymentBillBz(params1);

                                    WyglClass.PushPaymentBillService.BillReturn billReturn = response.BzPaymentBillReturn;

                                    // Same acceptance test as the split branch.
                                    if (billReturn.success == "1")
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);
                                        // The write-back repeats @Opdate and leaves out
                                        // @SquareTypeID, like this branch's first call.
                                        p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);

                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口成功");

                                        isSuccess = "1";
                                    }
                                    else
                                    {
                                        ParameterList p1 = new ParameterList();

                                        p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                        p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                        p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                        p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                        p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                        p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                        p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                        DataSet ds1 = new DataSet();
                                        DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                        DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                        // Returns the refusal text for this precinct's day.
                                        isSuccess = "推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送付款结算单到财务接口失败,postUrl:" + ex.Message);
                // After an exception the message text is returned, and the remaining bills are
                // skipped.
                isSuccess = "推送付款结算单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送应收单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PushReceivable(long PrecinctID, string Opdate)
        {
            // Same return rules as the other single-day methods. With no split, at most one
            // receivable bill is sent for each matching precinct row.
            string isSuccess = "0";
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                DataTable dtMark = new DataTable();
                // The query filters on ResKind, IsDataSyncToCW and the given ID, and reads only
                // the ID column.
                string cmdTextMark = "SELECT " +
                          " ID " +
                          "FROM dbo.CRM_HouseInfo " +
                          "WHERE  ResKind=1 " +
                          "AND IsDataSyncToCW=1 and ID=" + PrecinctID;
                // Runs against the default DataSource database.
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {
                        // One batch key per precinct, reused in its write-back.
                        string VoucherBatchGuid = GuidTo16String();
                        ParameterList p = new ParameterList();

                        p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                        p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                        p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));

                        p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                        // The day is passed to the first call and repeated in both write-backs.
                        p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                        DataSet ds = new DataSet();
                        DataSource.RunProc("Charge_API_PushReceivableBillService", p, ds);
                        if (ds.Tables.Count > 1)
                        {
                            DataTable dtVoucher = ds.Tables[0];
                            DataTable dtDetail = ds.Tables[1];

                            WyglClass.PushReceivableBillService.PushReceivableBillBz params1 = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader head = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                            head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            head.fromsys = "htwy";
                            head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            // A header without detail rows is discarded, and "0" stays the result
                            // unless another row changes it.
                            if (dtDetail.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] body = new WyglClass.PushReceivableBillService.ReceivableBillBody[dtDetail.Rows.Count];
                                for (int i = 0; i < dtDetail.Rows.Count; i++)
                                {
                                    //报文体入参赋值
                                    body[i] = new WyglClass.PushReceivableBillService.ReceivableBillBody();

                                    body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                    body[i].costtype = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//费用类型
                                    body[i].clientname = "业主";//户名                                   
                                    body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                    body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目

                                    body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                    body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                    body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    body[i].jylb = "";
                                }
                                params1.BzReceivableBillBodys = body;
                                params1.BzReceivableBillHeader = head;
                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient soapClient = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();

                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse response = soapClient.PushReceivableBillBz(params1);

                                WyglClass.PushReceivableBillService.BillReturn billReturn = response.BzReceivableReturn;

                                // Acceptance requires the exact reply "1".
                                if (billReturn.success == "1")
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                    p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    // Repeats the first call's @Opdate so both calls refer to the
                                    // same day.
                                    p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", p1, ds1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功");

                                    // Result for the caller when the receivable was accepted.
                                    isSuccess = "1";
                                }
                                else
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p1.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, VoucherBatchGuid);

                                    p1.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark.Rows[m][0]));
                                    p1.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);
                                    p1.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", p1, ds1);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    // The refusal text, naming the first detail row's house, is
                                    // returned.
                                    isSuccess = "推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                }
                            }
                        }


                    }
                }




            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("推送销售应收单到财务接口失败,postUrl:" + ex.Message);
                // The exception text is returned in place of any earlier result.
                isSuccess = "推送销售应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送销售收款
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PushCollection(long PrecinctID, string BeginDate, string EndDate)
        {
            // Returns only the last day's result, so a refusal on an earlier day is hidden by
            // later days. If BeginDate falls after EndDate, the loop never runs and "0" is
            // returned.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            // Both ends are included. From one day to the next gives two calls, one per day. Only
            // the date part of each step reaches the single-day method.
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Each day's call makes its own voucher number from the clock, so the days are not
                // tied together.
                isSuccess = this.PushCollection(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送付款结算
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PushPayment(long PrecinctID, string BeginDate, string EndDate)
        {
            // Same day-by-day loop for payment bills; only the last day's result is returned.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            // Inclusive range. An empty range returns "0" without calling anything.
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Each day runs as an independent single-day payment push.
                isSuccess = this.PushPayment(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        ///推送应收单
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PushReceivable(long PrecinctID, string BeginDate, string EndDate)
        {
            // Same day-by-day loop for receivables; the last day decides the result.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Each day runs as an independent single-day receivable push on the default
                // database.
                isSuccess = this.PushReceivable(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        /// 写系统操作日志
        /// </summary>
        /// <param name="message"></param>
        private void InsertSystemLog(string message)
        {
            // Creates a new SystemOperationLog for each message and hands the text to add. Only
            // the 2 variants call this, to record the request JSON and the results.
            SystemOperationLog log = new SystemOperationLog();
            log.add(message);
        }
        /// <summary>
        /// 自动生成销售收单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PreCollection(long PrecinctID, string Opdate)
        {
            // Only prepares collection bills through the procedure and never calls the SOAP
            // service. Returns "1" once any call returned at least one table, and keeps "1" after
            // that. Otherwise it returns "0", or the exception text if something throws.
            string isSuccess = "0";
            try
            {
                // One voucher number for every bill prepared in this call.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                DataTable dtMark = new DataTable();
                // There is no IsDataSyncToCW filter here, so the precinct only needs ResKind 1.
                // IsArea is selected as an extra column.
                string cmdTextMark = "SELECT " +
                            " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID,IsArea " +
                            "FROM dbo.CRM_HouseInfo " +
                            "WHERE  ResKind=1  and ID=" + PrecinctID;
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    // Unlike PrePayment, this method checks no split flag: collection bills are
                    // always prepared per square type.
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {
                        cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                           "where f.ParamTypeID = '30350002' order by OrderId  ";
                        DataTable dtMark1 = new DataTable();
                        DataSource.Query(cmdTextMark, null, dtMark1);
                        // An empty square-type list prepares nothing, and the method returns "0".
                        if (dtMark1.Rows.Count > 0)
                        {
                            for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                            {
                                // Two keys are generated independently for each call. Both go only
                                // to the procedure, because nothing is pushed here.
                                string MarkBatchGuid = GuidTo16String();
                                string MarkBatchGuid2 = GuidTo16String();
                                ParameterList p = new ParameterList();

                                p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                                p.addParameter("@VoucherBatchGuid2", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid2);

                                // The caller's PrecinctID is passed directly rather than the row's
                                // ID column. The two match because the query filters on that ID.
                                p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
                                p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                DataSet ds = new DataSet();
                                // This call passes no @IsPush, the same form the push methods use
                                // to fetch a bill. The tables it returns are only counted.
                                DataSource.RunProc("Charge_API_PushCollectionBillService", p, ds);
                                // A single returned table is enough to report "1". The push
                                // methods need two.
                                if (ds.Tables.Count > 0)
                                {
                                    isSuccess = "1";
                                }
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                // Logs the exception, and the text becomes the return value. Square types not yet
                // processed are skipped.
                DBLog.LogDebugTime("生成销售收款单到财务接口失败,postUrl:" + ex.Message);
                isSuccess = "生成销售收款单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }

        /// <summary>
        /// 自动生成付款结算单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PrePayment(long PrecinctID, string Opdate)
        {
            // Prepares payment bills without sending them. The result rules are the same as for
            // PreCollection.
            string isSuccess = "0";
            try
            {
                // One voucher number for all payment bills prepared in this call.
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     


                DataTable dtMark = new DataTable();
                // As in PreCollection, the only filter is ResKind 1 and the given ID.
                string cmdTextMark = "SELECT " +
                          " ID,isnull(IsSquareTypeID,0) as IsSquareTypeID,IsArea " +
                          "FROM dbo.CRM_HouseInfo " +
                          "WHERE  ResKind=1  and ID=" + PrecinctID;
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    for (int m = 0; m < dtMark.Rows.Count; m++)
                    {

                        // Unlike PreCollection, this method honours the split flag: 1 prepares one
                        // bill per square type, and anything else prepares one bill for the
                        // precinct.
                        if (PublicFuction.CNullToInt64(dtMark.Rows[m][1]) == 1)
                        {
                            cmdTextMark = "SELECT ParamValue from System_ParamValue f with(nolock) " +
                               "where f.ParamTypeID = '30350002' order by OrderId  ";
                            DataTable dtMark1 = new DataTable();
                            DataSource.Query(cmdTextMark, null, dtMark1);
                            if (dtMark1.Rows.Count > 0)
                            {
                                for (int m1 = 0; m1 < dtMark1.Rows.Count; m1++)
                                {
                                    // Two independent keys per prepared bill, as in PreCollection.
                                    string MarkBatchGuid = GuidTo16String();
                                    string MarkBatchGuid2 = GuidTo16String();
                                    ParameterList p = new ParameterList();

                                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                                    p.addParameter("@VoucherBatchGuid2", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid2);
                                    // The caller's PrecinctID goes straight to the procedure.
                                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
                                    p.addParameter("@SquareTypeID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dtMark1.Rows[m1][0]));

                                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                                    p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                                    DataSet ds = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", p, ds);
                                    // Any returned table counts as success for this square type.
                                    if (ds.Tables.Count > 0)
                                    {
                                        isSuccess = "1";
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Unflagged precinct: one prepared payment bill with no @SquareTypeID.
                            string MarkBatchGuid = GuidTo16String();
                            string MarkBatchGuid2 = GuidTo16String();
                            ParameterList p = new ParameterList();

                            p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                            p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                            p.addParameter("@VoucherBatchGuid2", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid2);
                            p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);

                            p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                            p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                            DataSet ds = new DataSet();
                            // Only the count of returned tables is checked.
                            DataSource.RunProc("Charge_API_PushPaymentBillService", p, ds);
                            if (ds.Tables.Count > 0)
                            {
                                isSuccess = "1";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成付款结算单到财务接口失败,postUrl:" + ex.Message);
                // The exception text is returned.
                isSuccess = "生成付款结算单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }

        /// <summary>
        /// 自动生成应收单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PreReceivable(long PrecinctID, string Opdate)
        {
            // Prepares the day's receivable bill for one precinct with a single procedure call,
            // with no split and no SOAP call.
            string isSuccess = "0";
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                DataTable dtMark = new DataTable();
                // There is no IsDataSyncToCW filter. Any ResKind 1 row with this ID is enough to
                // go ahead.
                string cmdTextMark = "SELECT ID,IsArea FROM dbo.CRM_HouseInfo with(nolock)  WHERE ResKind=1 and ID=" + PrecinctID;
                DataSource.Query(cmdTextMark, null, dtMark);
                // The rows are not looped over: one call is made however many rows match.
                if (dtMark.Rows.Count > 0)
                {
                    // Two independent keys for the single prepared receivable.
                    string MarkBatchGuid = GuidTo16String();
                    string MarkBatchGuid2 = GuidTo16String();
                    ParameterList p = new ParameterList();

                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                    p.addParameter("@VoucherBatchGuid2", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid2);
                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);

                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                    p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                    DataSet ds = new DataSet();
                    // No @IsPush is passed. A returned table yields "1", and none leaves "0".
                    DataSource.RunProc("Charge_API_PushReceivableBillService", p, ds);
                    if (ds.Tables.Count > 0)
                    {
                        isSuccess = "1";
                    }
                }




            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成销售应收单到财务接口失败,postUrl:" + ex.Message);
                // The exception text is returned.
                isSuccess = "生成销售应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }

        /// <summary>
        /// 自动生成负数应收单（物业）
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="Opdate"></param>
        /// <returns></returns>
        public string PreDiscount(long PrecinctID, string Opdate)
        {
            // Prepares the day's negative receivable bill for one precinct, in the same
            // single-call form as PreReceivable, but through a different procedure.
            string isSuccess = "0";
            try
            {
                string VoucherNo = System.DateTime.Now.ToString("yyyyMMddHHmmss");//流水号     

                DataTable dtMark = new DataTable();
                // Same precinct check as PreReceivable.
                string cmdTextMark = "SELECT ID,IsArea FROM dbo.CRM_HouseInfo with(nolock)  WHERE ResKind=1 and ID=" + PrecinctID;
                DataSource.Query(cmdTextMark, null, dtMark);
                if (dtMark.Rows.Count > 0)
                {
                    // Two independent keys, as in the other Pre methods.
                    string MarkBatchGuid = GuidTo16String();
                    string MarkBatchGuid2 = GuidTo16String();
                    ParameterList p = new ParameterList();

                    p.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, 1);
                    p.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid);
                    p.addParameter("@VoucherBatchGuid2", System.Data.SqlDbType.VarChar, 50, MarkBatchGuid2);
                    p.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);

                    p.addParameter("@VoucherNo", System.Data.SqlDbType.VarChar, 50, VoucherNo);
                    p.addParameter("@Opdate", System.Data.SqlDbType.VarChar, 10, Opdate);
                    DataSet ds = new DataSet();
                    // Charge_API_PushDisCountBillService is the same procedure that
                    // PushReceivable2 calls again after each receivable write-back.
                    DataSource.RunProc("Charge_API_PushDisCountBillService", p, ds);
                    // One returned table is enough for "1".
                    if (ds.Tables.Count > 0)
                    {
                        isSuccess = "1";
                    }
                }




            }
            catch (Exception ex)
            {
                DBLog.LogDebugTime("生成负数应收单到财务接口失败,postUrl:" + ex.Message);
                // The exception text is returned.
                isSuccess = "生成负数应收单到财务接口失败,postUrl:" + ex.Message;
            }
            return isSuccess;
        }
        /// <summary>
        /// 自动生成销售收款
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PreCollection(long PrecinctID, string BeginDate, string EndDate)
        {
            // Prepares collections day by day over an inclusive range. Only the last day's result
            // is returned, and a reversed range returns "0".
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Each day's call has its own voucher number and its own batch keys.
                isSuccess = this.PreCollection(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        /// 自动付款结算
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PrePayment(long PrecinctID, string BeginDate, string EndDate)
        {
            // Same inclusive day loop for payment preparation; the last day decides the result.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // A failure on an earlier day is overwritten by later days' results.
                isSuccess = this.PrePayment(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        ///自动生成应收单
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PreReceivable(long PrecinctID, string BeginDate, string EndDate)
        {
            // Same inclusive day loop for receivable preparation.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Each day is one procedure call per matching precinct.
                isSuccess = this.PreReceivable(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        ///自动生成负数应收单
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string PreDiscount(long PrecinctID, string BeginDate, string EndDate)
        {
            // Same inclusive day loop for negative receivables.
            string isSuccess = "0";
            DateTime d1 = PublicFuction.CNullToDate(BeginDate); //起始日期
            DateTime d2 = PublicFuction.CNullToDate(EndDate);   //终止日期
            for (DateTime d = d1; d <= d2; d = d.AddDays(1))
            {

                // Only the final day's result reaches the caller.
                isSuccess = this.PreDiscount(PrecinctID, d.ToString("yyyy-MM-dd"));
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送销售收入
        /// </summary>
        /// <param name="paramString"></param>
        /// <returns></returns>
        public string PushCollection2(string paramString)
        {
            // Pushes the listed vouchers one by one as collection bills. The result starts at "0",
            // becomes "1" on the first acceptance, and becomes failure text on each refusal.
            string isSuccess = "0";
            // IDs arrive as one comma-separated string. A null paramString throws on Split. Split
            // always returns at least one element, so the Length check below always passes.
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string id in arr)
                {
                    // Replaced by the voucher's stored VoucherBatchGuid once the header row is
                    // read, so this generated value is never sent.
                    string BatchGuid = GuidTo16String();
                    ParameterList p = new ParameterList();

                    p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                    // @VoucherType is 2 for collections here. PushPayment2 passes 3 and
                    // PushReceivable2 passes 1.
                    p.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, 2);

                    DataSet ds = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", p, ds);
                    // An ID needs two tables and at least one header row. Otherwise it is skipped
                    // without any log or write-back, and the result is unchanged.
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dtVoucher = ds.Tables[0];
                        DataTable dtDetail = ds.Tables[1];
                        if (dtVoucher.Rows.Count > 0)
                        {
                            WyglClass.PushCollectionBillService.PushCollectionBillBz params1 = new WyglClass.PushCollectionBillService.PushCollectionBillBz();
                            WyglClass.PushCollectionBillService.CollectionBillHeader head = new WyglClass.PushCollectionBillService.CollectionBillHeader();
                            head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                            head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            head.fromsys = "htwy";
                            head.bbje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            head.ybje = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            // The billcode sent to the service is the voucher's stored
                            // VoucherBatchGuid, so pushing the same voucher again sends the same
                            // code.
                            BatchGuid = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherBatchGuid"]);
                            head.billcode = BatchGuid;
                            // A voucher without detail rows is skipped with no SOAP call.
                            if (dtDetail.Rows.Count > 0)
                            {
                                WyglClass.PushCollectionBillService.CollectionBillBody[] body = new WyglClass.PushCollectionBillService.CollectionBillBody[dtDetail.Rows.Count];
                                for (int i = 0; i < dtDetail.Rows.Count; i++)
                                {
                                    //报文体入参赋值
                                    body[i] = new WyglClass.PushCollectionBillService.CollectionBillBody();

                                    body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                    body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式
                                    body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号
                                    body[i].dfbbje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                    body[i].dfybje = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//金额
                                    body[i].kxlb = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//款项说明
                                    // Lines whose CustomerType reads "2" send CustomerCode as the
                                    // account-holder name. Every other type sends the fixed owner
                                    // text.
                                    body[i].clientname = PublicFuction.CNullToStr(dtDetail.Rows[i]["CustomerType"])=="2" ? PublicFuction.CNullToStr(dtDetail.Rows[i]["CustomerCode"]) : "业主";//户名
                                    body[i].currency = "人民币";//币种
                                    body[i].bbhl = "1.00";//汇率
                                    body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                    body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                    body[i].zjyw = "";//财务业务(全部空)
                                    body[i].dfbbwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]);//原币无税金额（不含税金额）
                                    body[i].dfybwsje = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                    body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    // zdy6 is "是" when ChargeItemID reads "0" and "否" for any
                                    // other value.
                                    body[i].zdy6 = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemID"]) == "0" ? "是" : "否";
                                }
                                params1.CollectionBillBodyBz = body;
                                params1.CollectionBillHeaderBz = head;

                                // The full request is serialized to JSON and written to the
                                // operation log under the batch guid before the SOAP call. The
                                // payload is therefore on record even if the call throws.
                                string json = Newtonsoft.Json.JsonConvert.SerializeObject(params1);
                                InsertSystemLog("推送销售收款单到财务接口["+ BatchGuid + "]:" + json);

                                WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient soapClient = new WyglClass.PushCollectionBillService.PushCollectionBillBzServicePortTypeClient();

                                // No try/catch surrounds this call, so a SOAP fault leaves the ID
                                // with no write-back.
                                WyglClass.PushCollectionBillService.PushCollectionBillBzResponse response = soapClient.PushCollectionBillBz(params1);

                                WyglClass.PushCollectionBillService.BillReturn billReturn = response.BillReturnBz;

                                if (billReturn.success == "1")
                                {
                                    ParameterList p1 = new ParameterList();

                                    // The write-back identifies the voucher by @ID alone, unlike
                                    // the batch methods, which pass a batch key, a precinct and a
                                    // voucher number.
                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                    // On acceptance the service's reply, serialized to JSON, goes
                                    // into both logs.
                                    InsertSystemLog("推送销售收款单到财务接口成功["+ BatchGuid + "]:" + Newtonsoft.Json.JsonConvert.SerializeObject(billReturn));
                                    DBLog.LogDebugTime("推送销售收款单到财务接口成功["+ BatchGuid + "]:" + Newtonsoft.Json.JsonConvert.SerializeObject(billReturn));

                                    // Fills in "1" only while nothing has been recorded yet, so an
                                    // earlier refusal message survives any later acceptances.
                                    if (isSuccess == "0") isSuccess = "1";
                                }
                                else
                                {
                                    ParameterList p1 = new ParameterList();

                                    // The refusal write-back also identifies the voucher by @ID,
                                    // with @IsPush 0.
                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);
                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushCollectionBillService", p1, ds1);
                                    InsertSystemLog("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    DBLog.LogDebugTime("推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    // A refusal replaces any earlier value. With several refused
                                    // IDs, only the last one's text is returned.
                                    isSuccess = "推送销售收款单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                }
                            }
                        }
                    }
                }
                // After at least one id has been processed, the method returns "1" unless an id
                // was refused, in which case the failure text is returned. An exception in any id
                // is not caught here and propagates to the caller,
                // leaving the later ids unprocessed.
                if (isSuccess == "0") isSuccess = "1";
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送销售付款
        /// </summary>
        /// <param name="paramString"></param>
        /// <returns></returns>
        public string PushPayment2(string paramString)
        {
            // Same per-ID flow and result rules as PushCollection2, for payment vouchers.
            string isSuccess = "0";
            // The same comma split is used; a null paramString throws here.
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string id in arr)
                {
                    string BatchGuid = GuidTo16String();
                    ParameterList p = new ParameterList();

                    p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                    // @VoucherType 3 fetches the voucher in its payment form.
                    p.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, 3);

                    DataSet ds = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", p, ds);
                    // IDs without two tables or without a header row are skipped and leave the
                    // result unchanged.
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dtVoucher = ds.Tables[0];
                        DataTable dtDetail = ds.Tables[1];
                        if (dtVoucher.Rows.Count > 0)
                        {
                            WyglClass.PushPaymentBillService.PushPaymentBillBz params1 = new WyglClass.PushPaymentBillService.PushPaymentBillBz();
                            WyglClass.PushPaymentBillService.PaymentBillHeader head = new WyglClass.PushPaymentBillService.PaymentBillHeader();
                            head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                            // The date is sent as yyyy-MM-dd, as in the other headers.
                            head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            head.fromsys = "htwy";
                            head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            // No billcode is set on the payment header, unlike the collection and
                            // receivable variants.
                            head.lrr = "";
                            head.docno = "";
                            if (dtDetail.Rows.Count > 0)
                            {
                                WyglClass.PushPaymentBillService.PaymentBillBody[] body = new WyglClass.PushPaymentBillService.PaymentBillBody[dtDetail.Rows.Count];
                                for (int i = 0; i < dtDetail.Rows.Count; i++)
                                {
                                    //报文体入参赋值
                                    body[i] = new WyglClass.PushPaymentBillService.PaymentBillBody();

                                    body[i].digest = "";
                                    body[i].staffno = "";
                                    body[i].subject = "";
                                    body[i].dept = "";
                                    body[i].cbzx = "";
                                    body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准          
                                    body[i].paytype = PublicFuction.CNullToStr(dtDetail.Rows[i]["SquareTypeName"]);//结算方式                     
                                    body[i].bankno = PublicFuction.CNullToStr(dtDetail.Rows[i]["BankAccount"]); //银行账号                       
                                    body[i].clientname = "业主";//户名
                                    body[i].currency = "人民币";//币种
                                    body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                    body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目
                                    body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                    body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                    body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                }
                                params1.BzPaymentBillBodys = body;
                                params1.BzPaymentBillHeader = head;
                                string json = Newtonsoft.Json.JsonConvert.SerializeObject(params1);
                                // The request JSON is logged without any batch guid before the
                                // SOAP call.
                                InsertSystemLog("推送付款结算单到财务接口:" + json);
                                WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient soapClient = new WyglClass.PushPaymentBillService.PushPaymentBillBzServicePortTypeClient();

                                WyglClass.PushPaymentBillService.PushPaymentBillBzResponse response = soapClient.PushPaymentBillBz(params1);

                                WyglClass.PushPaymentBillService.BillReturn billReturn = response.BzPaymentBillReturn;

                                // Only the exact reply "1" counts as acceptance.
                                if (billReturn.success == "1")
                                {
                                    ParameterList p1 = new ParameterList();

                                    // The write-back identifies the voucher by @ID alone.
                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                    // On acceptance, both logs receive the request JSON rather
                                    // than the service's reply.
                                    InsertSystemLog("推送付款结算单到财务接口成功:" + json);
                                    DBLog.LogDebugTime("推送付款结算单到财务接口成功:" + json);

                                    // Keeps any earlier refusal text as the result.
                                    if (isSuccess == "0") isSuccess = "1";
                                }
                                else
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);


                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                    DataSet ds1 = new DataSet();
                                    DataSource.RunProc("Charge_API_PushPaymentBillService", p1, ds1);
                                    InsertSystemLog("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    DBLog.LogDebugTime("推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    // The last refusal's text becomes the return value.
                                    isSuccess = "推送付款结算单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                }
                            }
                        }
                    }
                }
                // The result is "1" when no ID was refused, including when every ID was skipped.
                if (isSuccess == "0") isSuccess = "1";
            }
            return isSuccess;
        }
        /// <summary>
        /// 推送销售应收
        /// </summary>
        /// <param name="paramString"></param>
        /// <returns></returns>
        public string PushReceivable2(string paramString)
        {
            // Same per-ID flow and result rules as PushCollection2, for receivable vouchers.
            string isSuccess = "0";
            // The same comma split is used; a null paramString throws here.
            string[] arr = paramString.Split(',');
            if (arr.Length > 0)
            {
                foreach (string id in arr)
                {
                    string BatchGuid = GuidTo16String();
                    ParameterList p = new ParameterList();

                    p.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                    // @VoucherType 1 fetches the voucher in its receivable form.
                    p.addParameter("@VoucherType", System.Data.SqlDbType.Int, 0, 1);

                    DataSet ds = new DataSet();
                    DataSource.RunProc("Charge_API_GetBillService", p, ds);
                    // Two tables and a header row are required, or the ID is skipped.
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dtVoucher = ds.Tables[0];
                        DataTable dtDetail = ds.Tables[1];
                        if (dtVoucher.Rows.Count > 0)
                        {
                            WyglClass.PushReceivableBillService.PushReceivableBillBz params1 = new WyglClass.PushReceivableBillService.PushReceivableBillBz();
                            WyglClass.PushReceivableBillService.ReceivableBillHeader head = new WyglClass.PushReceivableBillService.ReceivableBillHeader();
                            head.corp = PublicFuction.CNullToStr(dtVoucher.Rows[0]["Dep_Code"]);
                            head.filldate = PublicFuction.CNullToDate(dtVoucher.Rows[0]["VoucherDate"]).ToString("yyyy-MM-dd");
                            head.fromsys = "htwy";
                            head.totle = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherAmount"]);
                            // The stored VoucherBatchGuid becomes both the log key and the
                            // billcode sent.
                            BatchGuid = PublicFuction.CNullToStr(dtVoucher.Rows[0]["VoucherBatchGuid"]);
                            head.billcode = BatchGuid;
                            if (dtDetail.Rows.Count > 0)
                            {
                                WyglClass.PushReceivableBillService.ReceivableBillBody[] body = new WyglClass.PushReceivableBillService.ReceivableBillBody[dtDetail.Rows.Count];
                                for (int i = 0; i < dtDetail.Rows.Count; i++)
                                {
                                    //报文体入参赋值
                                    body[i] = new WyglClass.PushReceivableBillService.ReceivableBillBody();

                                    body[i].sfbz = PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemCode"]);//收费标准
                                    body[i].costtype = PublicFuction.CNullToStr(dtDetail.Rows[i]["Remark"]);//费用类型
                                    // Same CustomerType "2" rule as collection lines: CustomerCode
                                    // for that type, the fixed owner text otherwise.
                                    body[i].clientname = PublicFuction.CNullToStr(dtDetail.Rows[i]["CustomerType"]) == "2" ? PublicFuction.CNullToStr(dtDetail.Rows[i]["CustomerCode"]) : "业主";//户名                                   
                                    body[i].area = PublicFuction.CNullToStr(dtDetail.Rows[i]["DepartmentName"]);//单位
                                    body[i].project = PublicFuction.CNullToStr(dtDetail.Rows[i]["HouseName"]);//项目

                                    body[i].amount = PublicFuction.CNullToStr(dtDetail.Rows[i]["TotalAmount"]);//原币无税金额（不含税金额）
                                    body[i].amountws = PublicFuction.CNullToStr(dtDetail.Rows[i]["NotTaxAmount"]); //本币无税金额（不含税金额）
                                    body[i].taxrate = PublicFuction.CNullToStr(dtDetail.Rows[i]["TaxRate"]);
                                    body[i].jylb = "";
                                    // Same zdy6 rule as collection lines: "是" only when
                                    // ChargeItemID reads "0".
                                    body[i].zdy6= PublicFuction.CNullToStr(dtDetail.Rows[i]["ChargeItemID"]) =="0" ?"是":"否";
                                }
                                params1.BzReceivableBillBodys = body;
                                params1.BzReceivableBillHeader = head;
                                // The request JSON is logged under the batch guid before the call.
                                string json = Newtonsoft.Json.JsonConvert.SerializeObject(params1);
                                InsertSystemLog("推送销售应收单到财务接口["+ BatchGuid + "]:" + json);
                                WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient soapClient = new WyglClass.PushReceivableBillService.PushReceivableBillBzServicePortTypeClient();

                                WyglClass.PushReceivableBillService.PushReceivableBillBzResponse response = soapClient.PushReceivableBillBz(params1);

                                WyglClass.PushReceivableBillService.BillReturn billReturn = response.BzReceivableReturn;

                                if (billReturn.success == "1")
                                {
                                    ParameterList p1 = new ParameterList();

                                    // The write-back identifies the voucher by @ID, with the reply
                                    // text as @NcBillNo.
                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 1);
                                    DataSet ds1 = new DataSet();
                                    // After the receivable write-back, the same parameters go to
                                    // Charge_API_PushDisCountBillService, so that procedure
                                    // records the same @ID, @NcBillNo and @IsPush. Both calls fill
                                    // the same DataSet.
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", p1, ds1);
                                    DataSource.RunProc("Charge_API_PushDisCountBillService", p1, ds1);
                                    InsertSystemLog("推送销售应收单到财务接口成功[" + BatchGuid + "]:" + Newtonsoft.Json.JsonConvert.SerializeObject(billReturn));
                                    DBLog.LogDebugTime("推送销售应收单到财务接口成功[" + BatchGuid + "]:" + Newtonsoft.Json.JsonConvert.SerializeObject(billReturn));

                                    // An earlier refusal message is not overwritten by this
                                    // acceptance.
                                    if (isSuccess == "0") isSuccess = "1";
                                }
                                else
                                {
                                    ParameterList p1 = new ParameterList();

                                    p1.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, id);
                                    p1.addParameter("@NcBillNo", System.Data.SqlDbType.VarChar, 0, billReturn.message);

                                    p1.addParameter("@IsPush", System.Data.SqlDbType.Int, 0, 0);
                                    DataSet ds1 = new DataSet();
                                    // On refusal both procedures again receive the same
                                    // parameters, here with @IsPush 0.
                                    DataSource.RunProc("Charge_API_PushReceivableBillService", p1, ds1);
                                    DataSource.RunProc("Charge_API_PushDisCountBillService", p1, ds1);
                                    InsertSystemLog("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    DBLog.LogDebugTime("推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message);
                                    // The last refusal's text, with the first detail row's house
                                    // name, is returned.
                                    isSuccess = "推送销售应收单到财务接口失败[" + PublicFuction.CNullToStr(dtDetail.Rows[0]["HouseName"]) + "]：" + billReturn.message;
                                }
                            }
                        }
                    }
                }
                // Returns "1" once any id has been processed unless one was refused, as in PushCollection2.
                if (isSuccess == "0") isSuccess = "1";
            }
            return isSuccess;
        }
        /// <summary>
        /// 新增请求日志
        /// </summary>
        /// <param name="voucherBatchGuid"></param>
        /// <param name="type"></param>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public int AddLog(string voucherBatchGuid, int type, long userId, string reason)
        {
            // Writes one log entry through Charge_API_GetBillServiceLog and returns the
            // procedure's ReturnCode.Code. This RunProc overload takes no DataSet. GetLog calls
            // the same procedure with paging and date parameters and reads the tables it returns.
            ParameterList param = new ParameterList();
            param.addParameter("@VoucherBatchGuid", System.Data.SqlDbType.VarChar, 50, voucherBatchGuid);
            // The reason text is declared as VarChar with a size of 5000.
            param.addParameter("@Reason", System.Data.SqlDbType.VarChar, 5000, reason);
            param.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userId);
            param.addParameter("@Type", System.Data.SqlDbType.Int, 0, type);
            ReturnCode code = DataSource.RunProc("Charge_API_GetBillServiceLog", param);
            return code.Code;
        }
        /// <summary>
        /// 获取推送日志
        /// </summary>
        /// <param name="PrecinctID"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public DataSet GetLog(long PrecinctID, string beginDate, string endDate, int pageSize, int currentPage, int type)
        {
            // Reads one page of push-log rows for a precinct, type and date range. The dates are
            // passed as text limited to 10 characters, which fits yyyy-MM-dd.
            ParameterList param = new ParameterList();
            param.addParameter("@Type", System.Data.SqlDbType.Int, 0, type);
            param.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            param.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, beginDate);
            param.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, endDate);
            param.addParameter("@PageSize", System.Data.SqlDbType.Int, 0, pageSize);
            // @CurPage takes the caller's currentPage value unchanged.
            param.addParameter("@CurPage", System.Data.SqlDbType.Int, 0, currentPage);
            DataSet ds = new DataSet();
            // The ReturnCode is not examined. The caller receives the DataSet as the procedure
            // filled it, which can contain no tables.
            ReturnCode code = DataSource.RunProc("Charge_API_GetBillServiceLog", param, ds);
            return ds;
        }
    }
}
