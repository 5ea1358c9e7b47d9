/*
 * Builds voucher-batch payloads from local interface tables, posts them over HTTP to a finance
 * interface, and deletes bills on that same interface. The base address comes from system
 * parameter "30320002" on the main server, and each operation appends its own endpoint path. A
 * typical push runs in this order: CreateCWToInterface saves the batch through a stored procedure
 * and returns the main-row ID. GetCWToInterfaceMain and GetCWToInterfaceDetail load that row and
 * its batch details, and PostCWToInterface serializes them, posts them and writes the returned
 * keys back through UpdateReceivePK. Every outcome is written both to SystemOperationLog and to
 * dbLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Cfg;
using COSystemLib.System;
using ConDId.Class;
using COSystemLib.Log;
using COSystemLib.Models;
using COSystemLib.Models.Class;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using WyglClass.Charge.GdNewBillClass.Result;
using System.Web.Script.Serialization;
using WyglClass.Charge.InterfaceModel;
using SoldeLixHesendBill;

namespace WyglClass.Charge
{
    public partial class ExportUFIDAForWygl
    {
        /// <summary>
        /// 删除归集单据
        /// </summary>
        /// <param name="pk_bill">归集单据主键</param>
        /// <param name="VoucherType">凭证类型</param>
        /// <param name="guid">批次号</param>
        /// <returns>返回结果集</returns>
        public ResultData DelGatherBill(string pk_bill, int VoucherType, string guid) { //删除归集单据
            // An empty ResultData is returned when no base URL is configured or the response is
            // empty, so callers must not assume result or success are filled.
            ResultData msg = new ResultData();
            string responseStr = string.Empty;
            DBAccessPageUrl dbUrl = new DBAccessPageUrl();
            string mainServer = dbUrl.GetMainServer();
            SqlConnection cnn = new SqlConnection(mainServer);
            SystemParamValue sysParamVal = new SystemParamValue();
            string postUrl = sysParamVal.getParamValue(cnn, "30320002", "1").ToString();
            // An empty base URL skips the request entirely, leaving responseStr empty so the
            // response handling below is bypassed.
            if (!string.IsNullOrEmpty(postUrl)) {
                // Any non-empty batch number, and also a null one (null is not equal to ""),
                // selects the batch-match delete and ignores VoucherType.
                if (guid != "") {//根据批次号删除归集单
                    postUrl += "/matchGatherbillDel?pk_bill=" + pk_bill;
                } else {
                    // Voucher types 3 to 9 delete receipts, 2 or below delete collection bills,
                    // and 10 or above fall through to the submit-bill delete. For example,
                    // VoucherType 5 goes to delRecBill and VoucherType 12 goes to delSubmitBill.
                    if (VoucherType > 2 && VoucherType < 10) {
                        postUrl += "/delRecBill?pk_bill=" + pk_bill;//删收据
                    } else if (VoucherType <= 2) {
                        postUrl += "/delGatherBill?pk_bill=" + pk_bill;//删收款单                    
                    } else {
                        postUrl += "/delSubmitBill?pk_bill=" + pk_bill;//删收缴单
                    }
                }
                // The request carries an empty body, so the key travels only in the query string;
                // pk_bill is appended as given, without encoding.
                responseStr = DoHttpPost.DoPost("", postUrl, "text/xml");
            }
            if (PublicFuction.CNullToStr(responseStr) != "") {//（此处添加判断responseStr是否为null
                try {
                    msg = JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // Success requires result "0", a non-null success list and at least one entry
                    // in it. A "0" result with an empty list is logged as a failure but still
                    // returned to the caller unchanged.
                    if (PublicFuction.CNullToStr(msg.result).Equals("0") && msg.success != null) {
                        if (msg.success.Count > 0) {
                            new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        } else {//操作错误信息日志监控文档
                            new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                            dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                            dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        }
                    } else {
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    }
                } catch (Exception ex) {
                    new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + postUrl);
                    new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + postUrl);
                    dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);
                    throw new Exception(responseStr);
                }
            }
            return msg;
        }

        /// <summary>
        /// Looks up a collection-bill primary key for a batch number. It posts
        /// {"parm1":"&lt;batch&gt;"} to the caller-supplied url and returns the pk of the first
        /// data entry, or "" when there is no entry or when any exception occurs, including null
        /// data or an unparseable response.
        /// </summary>
        public string MappGatherbillPk(string VoucherBatchGuid, string url) { //匹配获取收款单主键         
            string PK = "";
            try {
                ResultGatherbillPk msg = new ResultGatherbillPk();
                // The batch number is concatenated into the JSON text as-is, so the value must not
                // contain quotes or backslashes for the body to stay valid JSON.
                string PostStr = "{\"parm1\":\"" + VoucherBatchGuid + "\"}";//查询收款单参数
                new SystemOperationLog().add("分批次号查询收款单主键请求数据:" + PostStr);
                dbLog.LogMessage("分批次号查询收款单主键请求数据:" + PostStr);
                string respStr = DoHttpPost.DoPost(PostStr, url, "text/xml");
                msg = JsonConvert.DeserializeObject<ResultGatherbillPk>(respStr);
                if (msg.data.Count > 0) {
                    PK = msg.data[0].pk;
                }
            } catch (Exception ex) {
            }
            return PK;
        }

        /// <summary>
        /// 生成NC财务数据
        /// </summary>
        /// <param name="BatchType">批次类型(1：预决算类型，2：报修类型)</param>
        /// <param name="SessionID">会话ID</param>
        /// <param name="PrecinctID">小区ID</param>
        /// <param name="VoucherNo">票据编号</param>
        /// <param name="VoucherAmount">票据金额</param>
        /// <param name="VoucherBatchGuid">批次号</param>
        /// <returns>返回ID</returns>
        public int CreateCWToInterface(int BatchType, string SessionID, long PrecinctID, string VoucherNo, decimal VoucherAmount, string VoucherBatchGuid,string CW_Code, string ChargeItemBusiness,int IsCarInterface) {
            // Zero is returned both when the procedure yields fewer than two result sets and when
            // anything throws, so callers should treat 0 as "not created".
            int ID = 0;
            try {
                ResultData msg = new ResultData();
                string responseStr = string.Empty;
                string postUrl = string.Empty;
                ParameterList pList = new ParameterList();
                // The current user comes from the static SystemUsers.UserID, so the saved batch is
                // attributed to whoever is logged in to this process.
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                pList.addParameter("@VoucherBatchGuid", SqlDbType.VarChar, 50, VoucherBatchGuid);
                pList.addParameter("@SessionID", SqlDbType.VarChar, 50, SessionID);
                pList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
                pList.addParameter("@BatchType", SqlDbType.Int, 0, BatchType);
                pList.addParameter("@VoucherNo", SqlDbType.VarChar, 50, VoucherNo);
                pList.addParameter("@VoucherAmount", SqlDbType.Decimal, 50, VoucherAmount);
                pList.addParameter("@CW_Code", SqlDbType.VarChar, 100, CW_Code);
                pList.addParameter("@ChargeItemBusiness", SqlDbType.VarChar, 100, ChargeItemBusiness);
                pList.addParameter("@IsCarInterface", SqlDbType.Int,0,IsCarInterface);
                // Flag is fixed at 1 here; the procedure receives it alongside the batch fields
                // and decides its own behaviour from it.
                pList.addParameter("@Flag", SqlDbType.Int, 0, 1);
                System.Data.DataSet ds = new DataSet();
                DataSource.RunProc("Charge_API_CWInterface_Save", pList, ds);
                // The new ID is read from the first cell of the second result set. If that table
                // exists but has no rows, Rows[0] throws, and the catch turns this into a logged
                // 0.
                if (ds.Tables.Count > 1) {
                    ID = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                }
            } catch (Exception ex) {
                dbLog.LogMessage("生成NC财务数据失败:" + ex.Message);
            }
            
            return ID;
        }

        /// <summary>
        /// 处理票据税额尾差
        /// </summary>
        /// <param name="VoucherNo">票据编号</param>
        /// <returns>返回税额尾差处理</returns>
        public int UpdateCWTax(string VoucherNo)
        {
            // Tax is never reassigned, so the method returns 0 whether the procedure succeeds or
            // fails; only the log shows a failure.
            int Tax = 0;
            try
            {
                ResultData msg = new ResultData();
                string responseStr = string.Empty;
                string postUrl = string.Empty;
                ParameterList pList = new ParameterList();
                pList.addParameter("@VoucherNo", SqlDbType.VarChar, 100, VoucherNo);
                pList.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                System.Data.DataSet ds = new DataSet();
                // The procedure is given only the voucher number and the current user, and the
                // DataSet it fills is not read afterwards.
                DataSource.RunProc("Charge_API_CWInterface_UpdateTax", pList, ds);
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("处理票据税额尾差处理数据失败:" + ex.Message);
            }

            return Tax;
        }

        /// <summary>
        /// Loads the interface main row for an ID. ServiceType is mapped to a text label (1 and 2
        /// get names, anything else ''), DBID defaults to 1 when DBPartitionID is null, and
        /// PreSaleNo comes from the house record matched on PrecinctID.
        /// </summary>
        public DataTable GetCWToInterfaceMain(string ID)//查询订单主表
        {
            ParameterList pList = new ParameterList();
            // A null or non-numeric ID is passed through CNullToInt64 before binding, so it
            // becomes whatever that helper yields rather than raising an error here.
            pList.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("   SELECT  a.*, ");
            strSql.AppendLine("   CASE when a.ServiceType=1 THEN '包干制' WHEN  a.ServiceType=2 THEN '酬金制' ELSE '' END AS ServiceType,(select isnull(DBPartitionID,1) from System_Configs) AS DBID ");
            // The first Account is the account of the user stored in IsCharge when IsCharge is
            // above 1, otherwise the voucher user's account. The second Account and DepartmentID
            // come from the voucher user joined on VoucherUserID.
            strSql.AppendLine("  ,case when a.IsCharge>1 then u.Account else a.VoucherUserAccount end Account,b.PreSaleNo,s.Account,s.DepartmentID FROM  Wygl_Charge_CW_Interface_Main a with (nolock) left join System_Users u WITH(NOLOCK) on u.UserID=a.IsCharge left join CRM_HouseInfo b with(nolock) on a.PrecinctID=b.ID ");
            strSql.AppendLine("  left join System_Users s with(nolock) on s.UserID=a.VoucherUserID  WHERE a.ID=@ID  ");
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt;
        }

        /// <summary>
        /// Returns every detail row whose VoucherBatchGuid equals that of the main row with the
        /// given ID, so details are tied to the batch number rather than to the main ID.
        /// </summary>
        public DataTable GetCWToInterfaceDetail(string ID)//查询订单明细表
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));
            StringBuilder strSql = new StringBuilder();
            // If no main row has this ID, the subquery yields NULL, the equality never holds and
            // an empty table is returned.
            strSql.AppendLine(" SELECT * FROM Wygl_Charge_CW_Interface_Detail with (nolock) WHERE VoucherBatchGuid=(SELECT  VoucherBatchGuid from Wygl_Charge_CW_Interface_Main WHERE ID=@ID)");            
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), pList, dt);
            return dt;
        }

        /// <summary>
        /// 推送NC财务数据
        /// </summary>
        /// <param name="dtMain">主表</param>
        /// <param name="dtDetail">明细表</param>
        /// <param name="VoucherNo">票据编号</param>
        /// <param name="ClosingDay">结账日</param>
        /// <returns></returns>
        public ResultData PostCWToInterface(DataTable dtMain, DataTable dtDetail, string VoucherNo, string ClosingDay)
        {
            // When dtMain has no rows nothing is posted and an empty ResultData is returned. A
            // response that cannot be parsed is not caught here and propagates to the caller.
            ResultData msg = new ResultData();
            string responseStr = string.Empty;
            string JsonStr = string.Empty;
            // Raising MaxJsonLength to Int32.MaxValue lets large batches serialize without
            // JavaScriptSerializer's default length limit exception.
            JavaScriptSerializer ser = new JavaScriptSerializer() { MaxJsonLength = Int32.MaxValue };
            if (dtMain.Rows.Count > 0)
            {
                int VoucherType = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]);
                string VoucherBatchGuid = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);//批次号
                // The VoucherNo argument is overwritten with the main row's value, and it is this
                // value that is sent and later passed to UpdateReceivePK.
                VoucherNo = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherNo"]);
                // Types 3 to 9 build the receive-bill shape (CWInterFaceMain with receiveid and
                // receivdetail). Every other type builds the receipt shape (CWInterFaceMain2 with
                // receiptid and receiptdetail).
                if (VoucherType > 2 && VoucherType < 10)//预算，决算
                {
                    List<CWInterFaceMain> list = new List<CWInterFaceMain>();
                    CWInterFaceMain MD = new CWInterFaceMain();
                    MD.receiveid = VoucherNo;
                    MD.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    MD.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    // ClosingDay becomes the bill date with a time part, while each detail's
                    // paymentdate further down is formatted as date only.
                    MD.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    MD.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    // In this branch every amount is sent as an absolute value, so a batch amount
                    // of -120.50 is sent as "120.50". allpaymny and batchmny carry the same value.
                    MD.allpaymny = Math.Abs(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"])).ToString();
                    MD.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    MD.batchmny = Math.Abs(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"])).ToString();
                    MD.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    MD.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    MD.raetype = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    MD.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    List<CWInterFaceDetail> listdetail = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail CD = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        CD.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        CD.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        CD.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        CD.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        CD.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        CD.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        // Detail money fields are rounded to two places before the sign is
                        // dropped; for example, -33.456 becomes -33.46 and is sent as "33.46".
                        CD.taxmny = PublicFuction.CNullToStr(Math.Abs(Math.Round(PublicFuction.CNullToDec(dr["TotalAmount"]), 2)));
                        // The tax rate goes through an integer conversion before being sent, so
                        // the string sent never carries a fractional part.
                        CD.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        CD.taxcount = PublicFuction.CNullToStr(Math.Abs(PublicFuction.CNullToDec(dr["TaxAmount"])));
                        CD.pamount = PublicFuction.CNullToStr(Math.Abs(Math.Round(PublicFuction.CNullToDec(dr["BeforeYearAmount"]), 2)));
                        CD.aamount = PublicFuction.CNullToStr(Math.Abs(Math.Round(PublicFuction.CNullToDec(dr["AfterAmount"]), 2)));
                        // The year and split tax fields are always sent with four decimals, so
                        // 0.06 is sent as "0.0600" and -1.5 as "1.5000".
                        CD.yeartaxmny = Math.Abs(PublicFuction.CNullToDec(dr["YearTaxmny"])).ToString("0.0000");
                        CD.yeartaxcount = Math.Abs(PublicFuction.CNullToDec(dr["YearTaxCount"])).ToString("0.0000");
                        CD.yearmount = Math.Abs(PublicFuction.CNullToDec(dr["YearMount"])).ToString("0.0000");
                        CD.pataxcount = Math.Abs(PublicFuction.CNullToDec(dr["PaTaxCount"])).ToString("0.0000");
                        CD.pataxmny = Math.Abs(PublicFuction.CNullToDec(dr["PaTaxmny"])).ToString("0.0000");
                        CD.aataxcount = Math.Abs(PublicFuction.CNullToDec(dr["AaTaxCount"])).ToString("0.0000");
                        CD.aataxmny = Math.Abs(PublicFuction.CNullToDec(dr["AaTaxmny"])).ToString("0.0000");
                        CD.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        CD.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        CD.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        CD.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        listdetail.Add(CD);
                    }
                    MD.receivdetail = listdetail;
                    list.Add(MD);
                    JsonStr = ser.Serialize(list).Replace("\\u003e", ">");
                }
                else//收款，收缴票据
                {
                    List<CWInterFaceMain2> list = new List<CWInterFaceMain2>();
                    CWInterFaceMain2 MD = new CWInterFaceMain2();
                    MD.receiptid = VoucherNo;
                    MD.org_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Org_Code"]);
                    MD.dept_code = PublicFuction.CNullToStr(dtMain.Rows[0]["Dep_Code"]);
                    MD.billdate = PublicFuction.CNullToDate(ClosingDay).ToString("yyyy-MM-dd HH:mm:ss");
                    MD.creator = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherUserAccount"]);
                    // Unlike the receive-bill branch, receipt amounts keep their sign and are only
                    // rounded to two places, so -120.505 is sent as a negative value.
                    MD.allpaymny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"]), 2));
                    MD.billcount = PublicFuction.CNullToStr(dtMain.Rows[0]["BillCount"]);
                    MD.batchmny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dtMain.Rows[0]["VoucherBatchAmount"]), 2));
                    MD.batchsno = PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherBatchGuid"]);
                    MD.servicetype = PublicFuction.CNullToStr(dtMain.Rows[0]["ServiceType"]);
                    // Types above 10 are reported as "3", and all others, including 10 itself, are
                    // sent as their own number. For example, VoucherType 12 gives "3" and
                    // VoucherType 10 gives "10".
                    MD.raetype = PublicFuction.CNullToInt(dtMain.Rows[0]["VoucherType"]) > 10 ? "3" : PublicFuction.CNullToStr(dtMain.Rows[0]["VoucherType"]);
                    MD.business = PublicFuction.CNullToStr(dtMain.Rows[0]["ChargeItemBusiness"]);
                    List<CWInterFaceDetail> listdetail = new List<CWInterFaceDetail>();
                    for (int i = 0; i < dtDetail.Rows.Count; i++)
                    {
                        CWInterFaceDetail CD = new CWInterFaceDetail();
                        DataRow dr = dtDetail.Rows[i];
                        CD.customertype = PublicFuction.CNullToStr(dr["CustomerType"]);
                        CD.project = PublicFuction.CNullToStr(dr["ChargeItemCode"]);
                        CD.bankaccount = PublicFuction.CNullToStr(dr["BankAccount"]);
                        CD.settlementmethod = PublicFuction.CNullToStr(dr["SquareTypeCode"]);
                        CD.customer = PublicFuction.CNullToStr(dr["CustomerCode"]);
                        CD.invoiceno = PublicFuction.CNullToStr(dr["BillNum"]);
                        CD.taxmny = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["TotalAmount"]), 2));
                        CD.taxrate = PublicFuction.CNullToInt(dr["TaxRate"]).ToString();
                        // taxcount is passed through from the row as text, with neither rounding
                        // nor sign handling, unlike taxmny just above.
                        CD.taxcount = PublicFuction.CNullToStr(dr["TaxAmount"]);
                        CD.pamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["BeforeYearAmount"]), 2));
                        CD.aamount = PublicFuction.CNullToStr(Math.Round(PublicFuction.CNullToDec(dr["AfterAmount"]), 2));
                        // The four-decimal fields keep their sign in this branch, so -1.5 is sent
                        // as "-1.5000".
                        CD.yeartaxmny = PublicFuction.CNullToDec(dr["YearTaxmny"]).ToString("0.0000");
                        CD.yeartaxcount = PublicFuction.CNullToDec(dr["YearTaxCount"]).ToString("0.0000");
                        CD.yearmount = PublicFuction.CNullToDec(dr["YearMount"]).ToString("0.0000");
                        CD.pataxcount = PublicFuction.CNullToDec(dr["PaTaxCount"]).ToString("0.0000");
                        CD.pataxmny = PublicFuction.CNullToDec(dr["PaTaxmny"]).ToString("0.0000");
                        CD.aataxcount = PublicFuction.CNullToDec(dr["AaTaxCount"]).ToString("0.0000");
                        CD.aataxmny = PublicFuction.CNullToDec(dr["AaTaxmny"]).ToString("0.0000");
                        CD.remark = PublicFuction.CNullToStr(dr["Remark"]);
                        CD.paymentno = PublicFuction.CNullToStr(dr["PayBillNo"]);
                        CD.othermoney = PublicFuction.CNullToStr(dr["NotTaxAmount"]);
                        CD.paymentdate = PublicFuction.CNullToDate(dr["PaymentDate"]).ToString("yyyy-MM-dd");
                        listdetail.Add(CD);
                    }
                    MD.receiptdetail = listdetail;
                    list.Add(MD);
                    JsonStr = ser.Serialize(list).Replace("\\u003e", ">");
                }
                DBAccessPageUrl dbUrl = new DBAccessPageUrl();
                string mainServer = dbUrl.GetMainServer();
                SqlConnection cnn = new SqlConnection(mainServer);
                SystemParamValue sysParamVal = new SystemParamValue();
                // The base URL is read on every call from the main server's parameter, and when it
                // is empty no request is sent and msg stays empty.
                string postUrl = sysParamVal.getParamValue(cnn, "30320002", "1").ToString();
                if (!string.IsNullOrEmpty(postUrl))
                {
                    // Collection and submit bills (2 or below, and 10 or above) share the
                    // addGatherBillInfo endpoint; only types 3 to 9 use addRecBillInfo.
                    if (VoucherType > 2 && VoucherType < 10)//预算，决算
                    {
                        postUrl = postUrl + "/addRecBillInfo";
                    }
                    else if (VoucherType <= 2)//收款
                    {
                        postUrl = postUrl + "/addGatherBillInfo";//收款单
                    }
                    else if (VoucherType >= 10)//收缴
                    {
                        postUrl = postUrl + "/addGatherBillInfo";//收款单
                    }
                    // The full request JSON is logged before posting, so a failed call can be
                    // traced even when no response comes back.
                    dbLog.LogMessage("推送财务数据到财务接口请求数据:" + JsonStr);
                    new SystemOperationLog().add("推送财务数据到财务接口请求数据:" + JsonStr);
                    responseStr = DoHttpPost.DoPost(JsonStr, postUrl, "text/xml");
                }
                if (PublicFuction.CNullToStr(responseStr) != "")
                {

                    msg = JsonConvert.DeserializeObject<ResultData>(responseStr);
                    // On result "0", every success entry writes its batchno and pk back through
                    // UpdateReceivePK together with the voucher number read from the main row.
                    if (PublicFuction.CNullToStr(msg.result).Equals("0") && msg.success != null && msg.success.Count > 0)
                    {
                        // The write-back is done once per returned entry, so the number of updates
                        // follows the response and not the number of detail rows.
                        for (int i = 0; i < msg.success.Count; i++)
                        {
                            UpdateReceivePK(msg.success[i].batchno, msg.success[i].pk, VoucherNo);
                        }

                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + JsonStr);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + JsonStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);                        
                    }
                    else if (PublicFuction.CNullToStr(msg.result).Equals("1") && msg.fail != null && msg.fail.Count > 0)
                    {
                        for (int i = 0; i < msg.fail.Count; i++)
                        {
                            if (PublicFuction.CNullToStr(msg.fail[i].pk) != "")
                            {
                                UpdateReceivePK(msg.fail[i].batchno, msg.fail[i].pk, VoucherNo);
                            }
                        }
                        new SystemOperationLog().add("推送财务数据到财务接口成功,postUrl:" + JsonStr);
                        new SystemOperationLog().add("推送财务数据到财务接口成功,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,postUrl:" + JsonStr);
                        dbLog.LogMessage("推送财务数据到财务接口成功,responseStr:" + responseStr);                        
                    }
                    else
                    {
                        new SystemOperationLog().add("推送财务数据到财务接口失败,postUrl:" + JsonStr);
                        new SystemOperationLog().add("推送财务数据到财务接口失败,responseStr:" + responseStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,postUrl:" + JsonStr);
                        dbLog.LogMessage("推送财务数据到财务接口失败,responseStr:" + responseStr);                        
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// 推送日终停车自动交账数据
        /// </summary>
        /// <param name="cnn"></param>
        public void CWToInterfaceAuto(SqlConnection cnn)
        {

            // Runs the automatic daily handover for parking charges covering the previous calendar
            // day. Each row returned by the list procedure, holding a UserID and a PrecinctID, is
            // posted through the overload that takes the connection, a session ID, the date, the
            // precinct and the user.
            try
            {
                DateTime dateNow = DateTime.Now;
                // The day before the current local date is used. For example, a run just after
                // midnight posts the day that has just ended, formatted as yyyy-MM-dd for the
                // @PaidDate parameter.
                dateNow = dateNow.AddDays(-1);
                string oldTime = dateNow.ToString("yyyy-MM-dd");
                ParameterList pList = new ParameterList();
                pList.addParameter("@PaidDate", SqlDbType.VarChar, 10, oldTime);
                DataTable t = new DataTable();
                DataSource.RunProc(cnn, "Charge_API_CarInterface_GetList", pList, t);
                if (t.Rows.Count > 0)
                {
                    for (int i = 0; i < t.Rows.Count; i++)
                    {
                        long UserID = PublicFuction.CNullToInt64(t.Rows[i]["UserID"]);
                        long PrecinctID = PublicFuction.CNullToInt64(t.Rows[i]["PrecinctID"]);
                        // A new timestamp is taken for each row, and the format yyyyMMddHHmmssfff
                        // gives a 17-digit session ID down to the millisecond.
                        dateNow = DateTime.Now;
                        string SessionID = dateNow.ToString("yyyyMMddHHmmssfff");
                        PostCWToInterface(cnn, SessionID,oldTime, PrecinctID, UserID);
                    }
                }
            }
            catch (Exception ex)
            {
                dbLog.LogMessage("临时停车自动交账异常:" + ex.Message);
            }
        }
    }
}
