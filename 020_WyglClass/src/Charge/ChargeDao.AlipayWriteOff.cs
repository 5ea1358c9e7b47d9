/*
 * Records payments against receivables by building parameter lists and running settlement stored
 * procedures, either on the default data source or on a partition database. The partition
 * connection is resolved from a DBID, a MainDataCode or a precinct short name, looked up in
 * HttpRuntime.Cache or through the routing helpers, and decrypted before use. The three settlement
 * methods share one flow: an optional order is created, the parameters are filled, the procedure
 * is chosen by whether an order number is present, and the procedure runs. On a negative code they
 * post an alert message and retry by calling themselves recursively after a two-second pause, and
 * they return the absolute code as text. The settlement-result query uses the same routing, and
 * the remaining methods forward a notification, record a reconciliation line, read the last
 * reconciliation date and generate the bank bill number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using COSystemLib.Base;
using COSystemLib.SystemManager;
using COSystemLib.Ado;
using COSystemLib.Log;
using System.Web;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using totalsign.registry;
using IPCCQRCODE;
using InvoicePlugin;
using TwoDimensionCode;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Drawing2D;
using Tech.Security.Encrypt;
using System.Web.Security;
using COSystemLib.Base.PDFHelper;
using WyglClass.Charge.Entity;
namespace WyglClass.Charge
{
    /// <summary>
    /// 描述: 缴费结算及发票数据库操作
    /// </summary>
    public partial class ChargeDao
    {
        /// <summary>
        /// 支付宝当面付接口
        /// </summary>
        /// <returns>返回业务数据</returns>
        public string AlipayFrozen(string OutTradeNo, long PrecinctId, string ContractNo,string dContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, string PayRemark, int PayChannel, long HouseID, long RealDoUserID, string MainDataCode, decimal Discount, int DiscountType, out string BankBillNo)
        {
            // For company 172 with partitioned access and no DBID supplied, main-database IDs are
            // translated to partition IDs through GetSubHouseID. The DBID taken from the house
            // lookup is what later selects the partition connection below.
            if (CompanyID == 172 && IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (HouseID > 0)
                {
                    DataTable DtHouse = GetSubHouseID(PublicFuction.CNullToStr(HouseID));//根据主库HouseID查询分库HouseID和DBID
                    if (DtHouse.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(DtHouse.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(DtHouse.Rows[0]["DBID"]).ToString();
                    }
                }
                if (PrecinctId > 0)
                {
                    // The precinct ID goes through the same GetSubHouseID lookup, and only its
                    // SubHouseID column is used, so PrecinctId is replaced but DBID is left as the
                    // house lookup set it.
                    DataTable DtPrecinct = GetSubHouseID(PublicFuction.CNullToStr(PrecinctId));//根据主库PrecinctId查询分库PrecinctId
                    if (DtPrecinct.Rows.Count > 0)
                    {
                        PrecinctId = PublicFuction.CNullToInt64(DtPrecinct.Rows[0]["SubHouseID"]);
                    }
                }
            }
            // A non-empty PayRemark is only written to the database log; it is not sent to the
            // procedure or passed on to a retry.
            if (!string.IsNullOrEmpty(PayRemark))
            {
                Logger payLogger = new DBLogger();
                payLogger.LogMessage("银联pos支付回执" + PublicFuction.CNullToStr(PayRemark));
            }
            ReturnCode rc = new ReturnCode();
            // A new bank bill number is generated on every call, so each recursive retry
            // overwrites the out value with a fresh one.
            BankBillNo = GuidTo16String();
            // Square type 110 with neither a bill number nor an order number means no order exists
            // yet. The system parameter must read 1, otherwise the payment is refused with an
            // exception before any database write.
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string isOpen = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(isOpen) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                // The generated bank bill number doubles as the order number. Because OutTradeNo
                // is now non-empty, the batch procedure is chosen below and the manual discount
                // parameters are not sent.
                OutTradeNo = BankBillNo;
                AddOrder("", OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }
            string PayMsg = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            //100销账修改为多个合同号批量销账
            pl.addParameter("@dContractNo", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dContractNo));
            // The decimal amount travels as VarChar(20), so the procedure receives its string
            // form, for example 120.50 becomes "120.50".
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            // An empty or null square type is sent as "99".
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20,
                (string.IsNullOrEmpty(SquareTypeID)) ? "99" : SquareTypeID);
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar,8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);
            pl.addParameter("@IsEnterAccount", SqlDbType.Int, 8, 0);
            // The operator falls back in order: RealDoUserID if positive, otherwise the session
            // SystemUsers.UserID, and 1 when that converts to 0.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0,
                RealDoUserID > 0 ? RealDoUserID : ((PublicFuction.CNullToInt64(SystemUsers.UserID)) == 0 ? 1 : (PublicFuction.CNullToInt64(SystemUsers.UserID))));
            
            // dt collects the procedure's result rows. On failure its first cell is read as the
            // error text, and on success each row's first column is passed to SendDoyle for the
            // listed companies.
            DataTable dt = new DataTable();//获取支付宝销账明细表中的发票提取码，用于处理销账被掉单的线上问题
            string ProcName = string.Empty;
            // Without an order number the single-payment procedure runs, and only it receives the
            // discount amount and type. With an order number the batch procedure runs instead.
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                //加入手工优惠金额与优惠类型
                pl.addParameter("@ChargeDiscount", SqlDbType.Decimal, 20, Discount);
                pl.addParameter("@ChargeDiscountType", SqlDbType.Int, 8, DiscountType);
                ProcName="Charge_API_AlipayCharge";//调用现有存储过程
            }
            else
            {
                ProcName = "Charge_API_AlipayChargeBacth";
            }
            // IsUsingDBAccess 0 uses the default data source; any other value routes to a
            // partition connection.
            if (IsUsingDBAccess == 0)
            {
                rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                // A partition ID above 1 resolved from MainDataCode overrides whatever DBID came
                // in or was derived above.
                long dbid = SubDBIDRouteByMainDataCode(MainDataCode);
                if (dbid > 1)
                {
                    DBID = dbid.ToString();
                }
                string sqlConn = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    sqlConn = SubConnStringRouteByDBID(DBID);
                    if (sqlConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // With no DBID and no precinct short name, the procedure runs on the default
                    // source and returns at once. This path skips the failure alert, the retry and
                    // the success-side sending below.
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
                        return Math.Abs(rc.Code).ToString();
                    }
                    // The cache entry keyed by precinct short name holds the same encrypted
                    // connection string that SubConnStringRoute returns. Both values are decrypted
                    // before the connection is opened.
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        sqlConn = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (sqlConn == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                rc = COSystemLib.DataSource.RunProc(conn, ProcName, pl, dt);
            }
            // A negative return code is a failed write-off; zero or positive counts as success.
            if (rc.Code < 0)
            {
                string strErrMsg = "";
                if (dt.Rows.Count > 0)
                {
                    strErrMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                // Notifications with Remark TRADE_FINISHED raise no alert and are never retried.
                // Any other remark alerts, and TRADE_SUCCESS is shown with its Chinese label in
                // the alert text.
                if (Remark != "TRADE_FINISHED")
                {
                    string msgText = "@订单号=" + OutTradeNo + "@支付流水号" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + ((Remark == "TRADE_SUCCESS") ? "交易成功" : Remark) + "@错误码=" + rc.Code + "@错误原因=" + strErrMsg + "@销账次数=1";
                    // The alert goes only to the user whose account is "xsc"; if that account
                    // resolves to 0 or less, no message is stored.
                    long iUserID = new SystemUsers().GetUserIDByAccount("xsc");
                    if (iUserID > 0)
                    {
                        MsgInsert("移动支付销账失败预警", msgText, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), iUserID);
                    }
                }
                // Codes -2004 and -2005 are retried once after two seconds through the 20-argument
                // overload with Cnum 2. That overload retries only -2004 while Cnum is below 4, so
                // the call runs at most four times in all (here, then Cnum 2, 3 and 4). The retry
                // receives the already-routed PrecinctId and DBID, but not HouseID, PayRemark or
                // MainDataCode.
                if (((long)rc.Code == -2004 || (long)rc.Code == -2005) && Remark != "TRADE_FINISHED")
                {
                    Thread.Sleep(2000);
                    return AlipayFrozen(OutTradeNo, PrecinctId, ContractNo, dContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, 2, PayChannel, RealDoUserID, Discount, DiscountType, out BankBillNo);
                }
                // When the procedure returned rows, the error text is appended after '#'. For
                // example, code -2010 with message "x" returns "2010#x"; with no rows, only "2010"
                // is returned.
                if (dt.Rows.Count > 0)
                {
                    return Math.Abs(rc.Code).ToString() + "#" + strErrMsg;
                }

            }
            else if (SystemCompany.Company.CompanyID == 262 || SystemCompany.Company.CompanyID == 258 || SystemCompany.Company.CompanyID == 4)
            {
                // For companies 262, 258 and 4, a successful settlement sends each returned row's
                // first column through SendDoyle, one call per row.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DoyleDao dao = new DoyleDao();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dao.SendDoyle(PublicFuction.CNullToStr(dt.Rows[i][0]), "", 0, 0);
                    }
                }
            }

            // The sign is dropped, so -2004 and 2004 both yield "2004" and success 0 yields "0".
            // Callers cannot tell failure from a positive code by this string alone.
            return Math.Abs(rc.Code).ToString();
        }

        /// <summary>
        /// Forwards a payment-result notification body by POST to the URL held in system parameter
        /// 303502571, logging both the request and the response text. Any exception, including a
        /// bad URL or an HTTP error status, is caught and logged, so the caller never sees a
        /// failure.
        /// </summary>
        public void AddTLRedirectNotice(string reqData)
        {
            ILogger logger = (ILogger)new DBLogger();
            try
            {
                string URL = new SystemParamValue().getParamValue("303502571", "1");
                logger.LogMessage("通联收银宝交易结果通知请求：" + reqData);
                HttpWebRequest webRequest = null;
                webRequest = (HttpWebRequest)System.Net.WebRequest.Create(URL);
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                // The body is sent as UTF-8 bytes exactly as given, so reqData must already be in
                // form-urlencoded shape to match the declared content type.
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(reqData);
                Stream reqStream = webRequest.GetRequestStream();
                reqStream.Write(bs, 0, bs.Length);//发送请求             
                reqStream.Close();
                WebResponse response = webRequest.GetResponse();
                StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string rese = streamReader.ReadToEnd();
                logger.LogMessage("通联收银宝交易结果通知响应：" + rese);
            }
            catch (Exception rrr)
            {
                logger.LogMessage("通联收银宝响应报错：" + rrr.Message);
            }
        }

        /// <summary>
        /// 支付宝当面付接口
        /// </summary>
        /// <returns>返回业务数据</returns>
        public string AlipayCharge(string OutTradeNo, long PrecinctId, string ContractNo,
            decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount,
            string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID,
            int Cnum, int PayChannel, decimal Discount, int DiscountType, out string BankBillNo)
        {
            // Follows the same settlement flow as AlipayFrozen, without dContractNo,
            // IsEnterAccount or an explicit operator. Here Cnum is the attempt number that the
            // caller supplies and that limits retries.
            ReturnCode rc = new ReturnCode();
            // Like the other settlement methods, each entry (including each retry) generates a new
            // bank bill number.
            BankBillNo = GuidTo16String();
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string isOpen = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(isOpen) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                OutTradeNo = BankBillNo;
                AddOrder("", OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }
            // With an order number, AddTempChargeDetail runs first on the same routing inputs.
            // Since retries re-enter this method, it also runs again on every retry.
            if (PublicFuction.CNullToStr(OutTradeNo) != "")
            {
                AddTempChargeDetail(OutTradeNo, IsUsingDBAccess, DBID, PrecinctShortName);
            }
            string PayMsg = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20,
                (string.IsNullOrEmpty(SquareTypeID)) ? "99" : SquareTypeID);

            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);
            // With no RealDoUserID parameter, the operator is the session user, or 1 when that
            // converts to 0.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, ((PublicFuction.CNullToInt64(SystemUsers.UserID)) == 0 ? 1 : (PublicFuction.CNullToInt64(SystemUsers.UserID))));

            DataTable dt = new DataTable();//获取支付宝销账明细表中的发票提取码，用于处理销账被掉单的线上问题
            string ProcName = string.Empty;
            // The procedure is chosen as in AlipayFrozen: discounts are sent only to the
            // single-payment procedure when there is no order number.
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                //加入手工优惠金额与优惠类型
                pl.addParameter("@ChargeDiscount", SqlDbType.Decimal, 20, Discount);
                pl.addParameter("@ChargeDiscountType", SqlDbType.Int, 8, DiscountType);
                ProcName = "Charge_API_AlipayCharge";//调用现有存储过程
            }
            else
            {
                ProcName = "Charge_API_AlipayChargeBacth";
            }
            if (IsUsingDBAccess == 0)
            {
                rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                // Unlike AlipayFrozen, no MainDataCode override and no company-172 ID translation
                // happen here; the partition comes only from DBID or PrecinctShortName.
                string sqlConn = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    sqlConn = SubConnStringRouteByDBID(DBID);
                    if (sqlConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
                        return Math.Abs(rc.Code).ToString();
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        sqlConn = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (sqlConn == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                rc = COSystemLib.DataSource.RunProc(conn, ProcName, pl, dt);
            }
            if (rc.Code < 0)
            {
                string strErrMsg = "";
                if (dt.Rows.Count > 0)
                {
                    strErrMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                // Every failed attempt posts its own alert, and the attempt number is included as
                // the write-off count.
                string msgText = "@订单号=" + OutTradeNo + "@支付流水号=" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + ((Remark == "TRADE_SUCCESS") ? "交易成功" : Remark) + "@错误码=" + rc.Code + "@错误原因=" + strErrMsg + "@销账次数=" + Cnum;

                long iUserID = new SystemUsers().GetUserIDByAccount("xsc");
                if (iUserID > 0)
                {
                    MsgInsert("移动支付销账失败预警", msgText, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), iUserID);
                }
                // Only -2004 is retried, and only while Cnum is below 4. Starting at 1, attempts
                // run with Cnum 1, 2, 3 and 4, so four tries at most, each after a two-second
                // sleep.
                if ((long)rc.Code == -2004 && Cnum < 4)
                {
                    Cnum++;
                    Thread.Sleep(2000);
                    return AlipayCharge(OutTradeNo, PrecinctId, ContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, Cnum, PayChannel, Discount, DiscountType, out BankBillNo);
                }
            }
            else if (SystemCompany.Company.CompanyID == 262 || SystemCompany.Company.CompanyID == 258 || SystemCompany.Company.CompanyID == 4)
            {
                // Successful settlements for companies 262, 258 and 4 send each result row's first
                // column through SendDoyle.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DoyleDao dao = new DoyleDao();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dao.SendDoyle(PublicFuction.CNullToStr(dt.Rows[i][0]),"", 0, 0);
                    }
                }
            }

            // The absolute return code is returned as text; unlike the first AlipayFrozen, no
            // error message is appended here.
            return Math.Abs(rc.Code).ToString();
        }
        /// <summary>
        /// 支付宝
        /// </summary>
        /// <returns>返回业务数据</returns>
        public string AlipayFrozen(string OutTradeNo, long PrecinctId, string ContractNo, string dContractNo, decimal PayAmount, string BillNo, string PayDate, string Remark, decimal PreAmount, string SquareTypeID, int IsUsingDBAccess, string PrecinctShortName, string ChargeDetailIDList, string DBID, int Cnum, int PayChannel, long RealDoUserID, decimal Discount, int DiscountType, out string BankBillNo)
        {
            // Serves as the retry path of the first AlipayFrozen and can also be called directly.
            // It omits that method's company-172 translation, PayRemark logging and MainDataCode
            // routing, and raises an alert on every failure regardless of Remark.
            ReturnCode rc = new ReturnCode();
            BankBillNo = GuidTo16String();
            if (PublicFuction.CNullToStr(BillNo) == "" && PublicFuction.CNullToStr(OutTradeNo) == "" && SquareTypeID == "110")
            {
                string isOpen = new SystemParamValue().getParamValue("3035151025", "1");
                if (PublicFuction.CNullToInt(isOpen) != 1)
                {
                    throw new Exception("支付失败,业务未开通");
                }
                OutTradeNo = BankBillNo;
                AddOrder("", OutTradeNo, PrecinctShortName, ContractNo, PrecinctShortName, PrecinctShortName, PayAmount, 4, IsUsingDBAccess);
            }
            string PayMsg = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@OutTradeNo", SqlDbType.VarChar, 100, OutTradeNo);
            pl.addParameter("@PrecinctId", SqlDbType.BigInt, 8, PrecinctId);
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 8000, ContractNo);
            pl.addParameter("@dContractNo", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(dContractNo));
            pl.addParameter("@PayAmount", SqlDbType.VarChar, 20, PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, PayDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 16, BankBillNo);
            pl.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
            pl.addParameter("@PreAmount", SqlDbType.Decimal, 20, PreAmount);
            pl.addParameter("@SquareTypeID", SqlDbType.VarChar, 20,
                (string.IsNullOrEmpty(SquareTypeID)) ? "99" : SquareTypeID);
            pl.addParameter("@ChargeDetailIDList", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(ChargeDetailIDList));
            pl.addParameter("@PayChannel", SqlDbType.Int, 8, PayChannel);
            // The enter-account flag is always sent as 0 from this method.
            pl.addParameter("@IsEnterAccount", SqlDbType.Int, 8, 0);
            // The operator falls back in order: RealDoUserID, then the session user, then 1.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, RealDoUserID > 0 ? RealDoUserID : ((PublicFuction.CNullToInt64(SystemUsers.UserID)) == 0 ? 1 : (PublicFuction.CNullToInt64(SystemUsers.UserID))));

            DataTable dt = new DataTable();//获取支付宝销账明细表中的发票提取码，用于处理销账被掉单的线上问题
            string ProcName = string.Empty;
            if (string.IsNullOrEmpty(OutTradeNo))
            {
                //加入手工优惠金额与优惠类型
                pl.addParameter("@ChargeDiscount", SqlDbType.Decimal, 20, Discount);
                pl.addParameter("@ChargeDiscountType", SqlDbType.Int, 8, DiscountType);
                ProcName = "Charge_API_AlipayCharge";//调用现有存储过程
            }
            else
            {
                ProcName = "Charge_API_AlipayChargeBacth";
            }
            if (IsUsingDBAccess == 0)
            {
                rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
            }
            else
            {
                string sqlConn = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    sqlConn = SubConnStringRouteByDBID(DBID);
                    if (sqlConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    if (string.IsNullOrEmpty(PrecinctShortName))
                    {
                        rc = COSystemLib.DataSource.RunProc(ProcName, pl, dt);
                        return Math.Abs(rc.Code).ToString();
                    }
                    if (HttpRuntime.Cache[PrecinctShortName] == null)
                    {
                        sqlConn = SubConnStringRoute(PrecinctShortName);
                    }
                    else
                    {
                        sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                    }
                    if (sqlConn == "") throw new Exception("参数[项目简称]未找到对应的分区数据库链接");
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                rc = COSystemLib.DataSource.RunProc(conn, ProcName, pl, dt);
            }
            if (rc.Code < 0)
            {
                string strErrMsg = "";
                if (dt.Rows.Count > 0)
                {
                    strErrMsg = PublicFuction.CNullToStr(dt.Rows[0][0]);
                }
                string msgText = "@订单号=" + OutTradeNo + "@支付流水号=" + BillNo + "@合同号=" + ContractNo + "@应收款ID=" + ChargeDetailIDList + "@备注=" + ((Remark == "TRADE_SUCCESS") ? "交易成功" : Remark) + "@错误码=" + rc.Code + "@错误原因=" + strErrMsg + "@销账次数=" + Cnum;

                long iUserID = new SystemUsers().GetUserIDByAccount("xsc");
                if (iUserID > 0)
                {
                    MsgInsert("移动支付销账失败预警", msgText, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), iUserID);
                }
                // Only -2004 is retried, and only while Cnum is below 4. Entered from the first
                // overload with Cnum 2, it runs at most with Cnum 2, 3 and 4.
                if ((long)rc.Code == -2004 && Cnum < 4)
                {
                    Cnum++;
                    Thread.Sleep(2000);
                    return AlipayFrozen(OutTradeNo, PrecinctId, ContractNo, dContractNo, PayAmount, BillNo, PayDate, Remark, PreAmount, SquareTypeID, IsUsingDBAccess, PrecinctShortName, ChargeDetailIDList, DBID, Cnum, PayChannel, RealDoUserID, Discount, DiscountType, out BankBillNo);
                }
            }

            // No SendDoyle step follows success in this overload; only the absolute code is
            // returned.
            return Math.Abs(rc.Code).ToString();
        }
        /// <summary>
        /// 结算结果查询
        /// </summary>
        /// <returns>返回业务数据</returns>
        public DataTable ChargeResult(string BillNo, long HouseID, string HouseShortName, string HouseName, string PayBeginDate, string PayEndDate, int IsUsingDBAccess, string PrecinctShortName, string CustomerName, int IsAll, string DBID, string MainDataCode, string RecordCount, string CurIndex, out int Code, long CustomerID, long ServicesID, long PrecinctID)
        {
            // For company 172 with partitioned access and no DBID, only the house ID is
            // translated, and it also supplies the DBID for routing.
            if (CompanyID == 172 && IsUsingDBAccess > 0 && PublicFuction.CNullToInt(DBID) == 0)
            {
                if (HouseID > 0)
                {
                    DataTable DtHouse = GetSubHouseID(PublicFuction.CNullToStr(HouseID));//根据主库HouseID查询分库HouseID和DBID
                    if (DtHouse.Rows.Count > 0)
                    {
                        HouseID = PublicFuction.CNullToInt64(DtHouse.Rows[0]["SubHouseID"]);
                        DBID = PublicFuction.CNullToInt(DtHouse.Rows[0]["DBID"]).ToString();
                    }
                }
            }
            string PayMsg = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
            pl.addParameter("@HouseShortName", SqlDbType.VarChar, 1000, HouseShortName);
            pl.addParameter("@HouseName", SqlDbType.NVarChar, 1000, HouseName);
            pl.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
            pl.addParameter("@PayBeginDate", SqlDbType.VarChar, 10, PayBeginDate);
            pl.addParameter("@PayEndDate", SqlDbType.VarChar, 10, PayEndDate);
            // RecordCount and CurIndex arrive as strings and are converted to integers, so
            // non-numeric input is sent as whatever CNullToInt yields.
            pl.addParameter("@RecordCount", SqlDbType.Int, 10, PublicFuction.CNullToInt(RecordCount));
            pl.addParameter("@IsAll", SqlDbType.Int, 0, IsAll);
            pl.addParameter("@CurIndex", SqlDbType.Int, 10, PublicFuction.CNullToInt(CurIndex));
            pl.addParameter("@PrecinctShortName", SqlDbType.VarChar, 200, PrecinctShortName);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
            pl.addParameter("@ServicesID", SqlDbType.BigInt, 0, ServicesID);
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PrecinctID);
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            
            if (IsUsingDBAccess == 0)
            {
                rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeResult", pl, dt);

            }
            else
            {
                // A partition ID above 1 resolved from MainDataCode overrides the incoming or
                // derived DBID, as in AlipayFrozen.
                long dbid = SubDBIDRouteByMainDataCode(MainDataCode);
                if (dbid > 1)
                {
                    DBID = dbid.ToString();
                }
                string sqlConn = string.Empty;
                if (PublicFuction.CNullToInt(DBID) > 0)
                {
                    sqlConn = SubConnStringRouteByDBID(DBID);
                    if (sqlConn == "") throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                }
                else
                {
                    // When a precinct short name is given but resolves to no connection, a second
                    // name is derived from HouseName, or else HouseShortName, before giving up.
                    if (!string.IsNullOrEmpty(PrecinctShortName))
                    {
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            sqlConn = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (sqlConn == "")
                        {
                            if (!string.IsNullOrEmpty(HouseName))
                            {
                                // The precinct name is the first segment of the first
                                // comma-separated entry. For example, "P1->B2,P3->B4" gives
                                // "P1->B2", then "P1,B2", then "P1".
                                PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            else if (!string.IsNullOrEmpty(HouseShortName))
                            {
                                PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                            }
                            if (HttpRuntime.Cache[PrecinctShortName] == null)
                            {
                                sqlConn = SubConnStringRoute(PrecinctShortName);
                            }
                            else
                            {
                                sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                            }
                            // If the derived name also has no connection, the call throws with
                            // that name in the message rather than falling back to the default
                            // source.
                            if (sqlConn == "")
                            {
                                throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");

                            }
                        }
                    }
                    else
                    {
                        // With no precinct short name, one is derived from HouseName, or else
                        // HouseShortName, using the same first-segment rule.
                        if (!string.IsNullOrEmpty(HouseName))
                        {
                            PrecinctShortName = HouseName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        else if (!string.IsNullOrEmpty(HouseShortName))
                        {
                            PrecinctShortName = HouseShortName.Split(',')[0].Replace("->", ",").Split(',')[0];
                        }
                        // If nothing can be derived, the query runs on the default source, and its
                        // code is returned through Code.
                        if (string.IsNullOrEmpty(PrecinctShortName))
                        {
                            rc = COSystemLib.DataSource.RunProc("Charge_API_ChargeResult", pl, dt);
                            Code = rc.Code;
                            return dt;
                        }
                        if (HttpRuntime.Cache[PrecinctShortName] == null)
                        {
                            sqlConn = SubConnStringRoute(PrecinctShortName);
                        }
                        else
                        {
                            sqlConn = HttpRuntime.Cache[PrecinctShortName].ToString();
                        }
                        if (sqlConn == "")
                        {
                            throw new Exception("项目简称:[" + PrecinctShortName + "]未找到对应的分区数据库链接");
                        }
                    }
                }
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(sqlConn));
                rc = COSystemLib.DataSource.RunProc(conn, "Charge_API_ChargeResult", pl, dt);
            }
            // Code carries the procedure's raw return code, sign included, unlike the settlement
            // methods.
            Code = rc.Code;
            return dt;
        }
        /// <summary>
        /// 支付宝当面付接口
        /// </summary>
        public void CheckAlipayFileResult(PayDetailEntity entity)
        {
            // Sends one reconciliation-file entry to the check procedure on the default data
            // source. The return code and result rows are not passed back to the caller.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContractNo", SqlDbType.VarChar, 100, entity.ContractNo);
            pl.addParameter("@PayAmount", SqlDbType.Decimal, 20, entity.PayAmount);
            pl.addParameter("@BillNo", SqlDbType.VarChar, 255, entity.BillNo);
            pl.addParameter("@PayDate", SqlDbType.VarChar, 20, entity.BillDate);
            pl.addParameter("@BankBillNo", SqlDbType.VarChar, 20, entity.BankBillNo);

            DataTable dt = new DataTable();//获取支付宝销账明细表中的发票提取码，用于处理销账被掉单的线上问题
            ReturnCode rc = COSystemLib.DataSource.RunProc("Charge_API_AlipayCheckCharge", pl, dt);
        }

        /// <summary>
        /// 获取最近的一次盘账日期
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastCheckFileDate()
        {
            DateTime dateTime = DateTime.Now;
            // The table is read without filter or ordering, and only the first returned row's
            // LastCheckFileDate is used.
            string sql = @"SELECT * FROM dbo.Wygl_Charge_AlipayCheck  with(nolock)";

            DataTable dt = new DataTable();

            COSystemLib.DataSource.Query(sql, null, dt);
            // With no rows, the current time is returned as the last reconciliation date.
            if (dt != null && dt.Rows.Count > 0)
            {
                dateTime = PublicFuction.CNullToDate(dt.Rows[0]["LastCheckFileDate"]);
            }
            return dateTime;

        }
        public string GuidTo16String()
        {
            // The bill number is derived from a product over all 16 bytes of a new GUID. Each byte
            // is incremented first, so a zero byte cannot zero the product.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            // Current ticks are subtracted and the result is formatted as lowercase hex. A long
            // never needs more than 16 hex digits, which fits the VarChar(16) @BankBillNo
            // parameter.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
    }
}
