/*
 * Handles mobile payment requests for property charges by passing them to a payment client, to a
 * configured JSON gateway or to the charge database, and wraps each outcome in a ResponseData with
 * "0000" for success or "4000" for failure. Client calls go through AllinpayAnswer: the caller
 * supplies both the request and the answer check, and the raw answer becomes the single record.
 * Gateway calls go through GatewayAnswer, which looks up the target URL in AppSettings by key. The
 * bank callbacks read order totals from the charge tables and post successful payments through
 * ChargeDao.AlipayCharge. Methods with try blocks turn exceptions into a failure response through
 * ChargeApiFailed.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObteLix.PayInterface;
using SydeBex.Entity.Charge;
using WyglClass.Charge;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 移动端收费接口：通联收银宝、艾佩、银河支付，二维码缴费，缴费取消，中信银行缴费，推送
    /// </summary>
    public partial class ChargeBll
    {
        #region 通联收银宝

        /// <summary>
        /// 调用收银宝并按其应答生成结果；应答原样放在记录中，入账由收银宝的异步通知完成
        /// </summary>
        private static ResponseData AllinpayAnswer(Func<Allinpay, JObject> call, Func<Allinpay, JObject, ReturnCode> check)
        {
            try
            {
                // A new client is made for each call, so the call and check delegates work on the
                // same instance and no client state carries over between requests.
                Allinpay allinpay = new Allinpay();
                JObject answer = call(allinpay);
                ReturnCode rc = check(allinpay, answer);
                // Only Code 100 counts as success; any other code gives "4000" with the check's
                // Message appended.
                ResponseData r = rc.Code == 100 ? new ResponseData("0000", "处理成功！") : new ResponseData("4000", "处理失败：" + rc.Message);
                // The raw answer is kept even when the check fails, so the caller can still read
                // the client's fields.
                r.Record.Add(answer);
                r.RecordCount = 1;
                return r;
            }
            catch (Exception ex)
            {
                // This also catches failures in building the client, sending the request or
                // running the check.
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 收钱吧扫码支付（被扫），金额元转分
        /// </summary>
        public ResponseData AllinpayScanQr_QW(AllinpayScanQrEntity o, int isUsingDBAccess)
        {
            // The amount is multiplied by 100 and formatted with no decimals, so 12.34 becomes
            // "1234". Remark fills two parameters.
            return AllinpayAnswer(a => a.ScanQrPay(o.PrecinctShortName, o.AuthCode, o.OutTradeNo, (o.PayAmount * 100).ToString("0"), o.Remark, o.Remark,
                o.Devicetype, o.Termno, o.AppVersion, o.Longitude, o.Latitude, o.Deviceip), (a, j) => a.getReturnCode(j));
        }

        /// <summary>
        /// 收钱吧银行卡预下单
        /// </summary>
        public ResponseData AllinpayPreCreate_QW(AllinpayPreCreateEntity o, int isUsingDBAccess)
        {
            // Trxamt is passed as received, with no conversion, unlike the scan payment above.
            return AllinpayAnswer(a => a.Pay(o.PrecinctShortName, o.Paytype, o.OrderNo, o.Trxamt, o.NotifyUrl, o.Remark, o.Remark, o.Acct), (a, j) => a.getReturnCode(j));
        }

        /// <summary>
        /// 悦盈（银联）微信支付宝预下单
        /// </summary>
        public ResponseData AllinpayPreCreate_YL(AllinpayPreCreateEntity o, int isUsingDBAccess)
        {
            // The answer is checked with getReturnCodeYL, which matches the PayYL call.
            return AllinpayAnswer(a => a.PayYL(o.PrecinctShortName, o.Paytype, o.OrderNo, o.Trxamt, o.NotifyUrl, o.Remark, o.Remark, o.Acct), (a, j) => a.getReturnCodeYL(j));
        }

        /// <summary>
        /// 悦盈（银联）线上预下单（小程序/公众号）
        /// </summary>
        public ResponseData AllinpayPreCreate_YLOrder(AllinpayPreCreateEntity o, int isUsingDBAccess)
        {
            // This takes SubAppId and SubOpenId where the other pre-create calls take Paytype and
            // Acct.
            return AllinpayAnswer(a => a.PayYLOrder(o.PrecinctShortName, o.SubAppId, o.OrderNo, o.Trxamt, o.NotifyUrl, o.Remark, o.Remark, o.SubOpenId), (a, j) => a.getReturnCodeYL(j));
        }

        /// <summary>
        /// 光大（广东银联二维码）线上收银台收款
        /// </summary>
        public ResponseData AllinpayPreCreate_GD(AllinpayPreCreateEntity o, int isUsingDBAccess)
        {
            // The GD call is paired with its own getReturnCodeGD check.
            return AllinpayAnswer(a => a.PayGD(o.PrecinctShortName, o.Paytype, o.OrderNo, o.Trxamt, o.NotifyUrl, o.Remark, o.Remark, o.Acct), (a, j) => a.getReturnCodeGD(j));
        }

        /// <summary>
        /// 收钱吧查询订单状态
        /// </summary>
        public ResponseData QueryOrderStatus_QW(QueryOrderStatusEntity o, int isUsingDBAccess)
        {
            // The order status comes from the client's Query answer, checked the same way as the
            // scan payment.
            return AllinpayAnswer(a => a.Query(o.PrecinctShortName, o.OrderNo), (a, j) => a.getReturnCode(j));
        }

        #endregion

        #region 艾佩、银河

        /// <summary>
        /// 把支付请求（JSON）发到设置的网关地址，应答放在记录中；发送失败时4000
        /// </summary>
        private static ResponseData GatewayAnswer<T>(string settingKey, object request)
        {
            try
            {
                // The setting key selects the URL, and the request object is sent as a JSON body.
                string answer = HttpHelper.Post(ConfigurationManager.AppSettings[settingKey], JsonConvert.SerializeObject(request), "application/json");
                ResponseData r = new ResponseData("0000", "处理成功！");
                // The answer body is parsed into T but not inspected, so "0000" only means the
                // gateway replied with parseable JSON. A body that does not parse throws and
                // becomes a failure response.
                r.Record.Add(JsonConvert.DeserializeObject<T>(answer));
                r.RecordCount = 1;
                return r;
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        /// <summary>
        /// 艾佩预下单（网关地址 AiPayUrl）
        /// </summary>
        public ResponseData AiPayPreCreate_YT(AiPayPreCreateAuthEntity o, int isUsingDBAccess)
        {
            // The request is the auth entity, but the answer is parsed into the payment interface
            // library's AiPayPreCreateEntity.
            return GatewayAnswer<ObteLix.PayInterface.AiPayPreCreateEntity>("AiPayUrl", o);
        }

        /// <summary>
        /// 银河小程序支付（网关地址 YinHePayUrl）
        /// </summary>
        public ResponseData YinHeWmpPay(YinHePayRequest o)
        {
            // Same gateway path, with the URL read from the YinHePayUrl setting.
            return GatewayAnswer<YinHePayResponse>("YinHePayUrl", o);
        }

        #endregion

        #region 二维码缴费与取消

        /// <summary>
        /// 房产客户的手机缴费页地址（WapPayUrl），由调用方生成二维码
        /// </summary>
        public ResponseData WapQrCode(WapQrCodeRequest o)
        {
            // HouseID must convert to a positive number; otherwise the request is rejected before
            // any URL is built.
            if (PublicFuction.CNullToInt64(o.HouseID) <= 0)
            {
                return new ResponseData("4000", "处理失败：房产ID不能为空");
            }
            WapQrCodeResponse qr = new WapQrCodeResponse();
            // Each query value is URL-encoded, so names with spaces or non-ASCII characters stay
            // intact. For example, the result is WapPayUrl +
            // "?HouseID=12&CustomerID=...&CustomerName=...&DBID=...".
            qr.qrCodeUrl = PublicFuction.CNullToStr(ConfigurationManager.AppSettings["WapPayUrl"])
                + "?HouseID=" + HttpUtility.UrlEncode(o.HouseID) + "&CustomerID=" + HttpUtility.UrlEncode(PublicFuction.CNullToStr(o.CustomerID))
                + "&CustomerName=" + HttpUtility.UrlEncode(PublicFuction.CNullToStr(o.CustomerName)) + "&DBID=" + HttpUtility.UrlEncode(PublicFuction.CNullToStr(o.DBID));
            ResponseData r = new ResponseData("0000", "处理成功！");
            r.Record.Add(qr);
            r.RecordCount = 1;
            return r;
        }

        /// <summary>
        /// 扫呗缴费取消：冲销合同号的缴费
        /// </summary>
        public ResponseData ChargePayCancel(ChargeCancelEntity o, long UserID)
        {
            try
            {
                // UserID is passed to the cancel so it can be recorded with the reversal.
                ReturnCode rc = new ChargeDao().ChargePayCancel(o.ContractNo, UserID);
                // Only a negative code is a failure, reported with rc.Summary; zero and positive
                // codes count as success.
                return rc.Code < 0 ? new ResponseData("4000", "处理失败：" + rc.Summary) : new ResponseData("0000", "处理成功！");
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        #endregion

        #region 中信银行

        /// <summary>
        /// 中信银行查询订单金额（XSC00001）
        /// </summary>
        public ResponseData QueryZX00001(ZX00001Request o)
        {
            ParameterList p = new ParameterList();
            // The bank's merchantTransNo is the order number used here.
            p.addParameter("@OrderNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(o.merchantTransNo));
            DataTable dt = new DataTable();
            // The query sums ShouldSum over the payment rows linked to the order, and isnull turns
            // a missing sum into 0. Because of the group by, an order number that matches nothing
            // returns no row at all.
            ReturnCode rc = DataSource.Query(@"select isnull(sum(b.ShouldSum),0) transAmt from Wygl_Charge_Orders a with(nolock)
left join Wygl_Charge_Alipay b with(nolock) on b.OrderID=a.ID where a.OrderNo=@OrderNo group by a.OrderNo", p, dt);
            if (rc.Code < 0)
            {
                // A query error is reported with the text from ChargeApiMessage.
                return new ResponseData("4000", ChargeApiMessage(rc, dt));
            }
            // No row means no order with that number, as the grouped query above shows.
            if (dt.Rows.Count == 0)
            {
                return new ResponseData("4000", "处理失败：订单[" + o.merchantTransNo + "]不存在");
            }
            ZX00001Response z = new ZX00001Response();
            z.std400mgid = "AAAAAAA";
            z.stdrtninfo = "处理成功";
            // The total is sent with two decimals, so 150.5 becomes "150.50".
            z.transAmt = PublicFuction.CNullToDec(dt.Rows[0]["transAmt"]).ToString("0.00");
            z.companyId = o.companyId;
            // The answer echoes the request's companyId and UserID.
            z.userCode = o.UserID;
            ResponseData r = new ResponseData("0000", "处理成功！");
            r.Record.Add(z);
            r.RecordCount = 1;
            return r;
        }

        /// <summary>
        /// 中信银行支付结果通知（XSC00002）：成功的订单入账，方式同中信订单查询的补单
        /// </summary>
        public ResponseData QueryZX00002(ZX00002Request o)
        {
            try
            {
                ZX00002Response z = new ZX00002Response();
                z.std400mgid = "AAAAAAA";
                z.stdrtninfo = "处理成功";
                // Only "SUCCESS" posts the payment. Any other status is still acknowledged with
                // "0000" and nothing is posted.
                if (PublicFuction.CNullToStr(o.orderStatus) == "SUCCESS")
                {
                    // payType "0001" maps to "99" and "0002" maps to "101". Any other value,
                    // including null, maps to "120".
                    string squareTypeID = o.payType == "0001" ? "99" : o.payType == "0002" ? "101" : "120";
                    string message;
                    // The order is posted by merchantTransNo, with the bank's orderNo as the trade
                    // number and the current time as the pay time. A result of "1000" means
                    // success; any other result string is returned as the failure text.
                    string result = new ChargeDao().AlipayCharge(o.merchantTransNo, 0, "", "", 0m, o.orderNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        "TRADE_SUCCESS", 0m, squareTypeID, o.UsingDBAccess, "", "", "0", "", "", 1, 0, 0, "", out message);
                    if (result != "1000")
                    {
                        return new ResponseData("4000", "处理失败：" + result);
                    }
                }
                // The same acknowledgement body is returned whether or not a posting happened.
                ResponseData r = new ResponseData("0000", "处理成功！");
                r.Record.Add(z);
                r.RecordCount = 1;
                return r;
            }
            catch (Exception ex)
            {
                return ChargeApiFailed(ex);
            }
        }

        #endregion

        #region 推送

        /// <summary>
        /// 把缴费的开票信息推送到物联网平台（IOTPushUrl），失败记日志
        /// </summary>
        public string PushIOT(string ChargePaymentID, string BillCode, string BillNum, long UserID, string Remark)
        {
            try
            {
                // The anonymous object takes its property names from the parameters, so the JSON
                // keys are ChargePaymentID, BillCode, BillNum, UserID and Remark.
                string json = JsonConvert.SerializeObject(new { ChargePaymentID, BillCode, BillNum, UserID, Remark });
                // The raw response body is returned to the caller.
                return HttpHelper.Post(ConfigurationManager.AppSettings["IOTPushUrl"], json, "application/json");
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty string is returned, so callers see
                // "" instead of an exception.
                new COSystemLib.Log.DBLogger().LogMessage("推送IOT失败：" + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 插入商城的收款商品对账表
        /// </summary>
        public ReturnCode InsertShoppingDetail(long ChargeDetailID, string provideName, string stockDate, string goodsContractNo, string goodsSn, string goodsName, string skuSn,
            string saleNum, string salePrice, string saleTotalPrice, string saleProfit, string stockNum, string stockPrice, string stockTotalPrice, string orderSn, string saleDate)
        {
            ParameterList p = new ParameterList();
            // The size 0 is passed for the BigInt column.
            p.addParameter("@ChargeDetailID", SqlDbType.BigInt, 0, ChargeDetailID);
            p.addParameter("@provideName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(provideName));
            p.addParameter("@stockDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(stockDate));
            p.addParameter("@goodsContractNo", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(goodsContractNo));
            p.addParameter("@goodsSn", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(goodsSn));
            p.addParameter("@goodsName", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(goodsName));
            p.addParameter("@skuSn", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(skuSn));
            p.addParameter("@saleNum", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(saleNum));
            p.addParameter("@salePrice", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(salePrice));
            p.addParameter("@saleTotalPrice", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(saleTotalPrice));
            p.addParameter("@saleProfit", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(saleProfit));
            p.addParameter("@stockNum", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(stockNum));
            p.addParameter("@stockPrice", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(stockPrice));
            p.addParameter("@stockTotalPrice", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(stockTotalPrice));
            p.addParameter("@orderSn", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(orderSn));
            p.addParameter("@saleDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(saleDate));
            // Quantities, prices and dates are all stored as text, exactly as received. The
            // ReturnCode from Execute is passed back without being inspected.
            return DataSource.Execute(@"insert into Wygl_Charge_ShoppingDetail(ChargeDetailID,provideName,stockDate,goodsContractNo,goodsSn,goodsName,skuSn,saleNum,salePrice,saleTotalPrice,saleProfit,stockNum,stockPrice,stockTotalPrice,orderSn,saleDate)
values(@ChargeDetailID,@provideName,@stockDate,@goodsContractNo,@goodsSn,@goodsName,@skuSn,@saleNum,@salePrice,@saleTotalPrice,@saleProfit,@stockNum,@stockPrice,@stockTotalPrice,@orderSn,@saleDate)", p);
        }

        #endregion
    }
}
