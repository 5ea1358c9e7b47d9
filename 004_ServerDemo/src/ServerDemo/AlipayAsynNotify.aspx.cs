/*
 * Handles asynchronous payment notifications from up to twelve senders, settles the matching order
 * and writes back the acknowledgement each sender expects. Page_Load first calls JudgeFrom, which
 * reads the raw body through GetData and turns it into a source code from 0 to 11. One source-0
 * case is decrypted with SM2 and answered at once. Sources 0–4 then go through GetPostAndVerify,
 * and each source has its own branch that pulls out the order number, transaction number and
 * status. A final chain on the status calls ChargeDao.AlipayCharge with a source-specific channel
 * code and writes the reply. All of these methods share the same Request, its form collection and
 * its input stream; the AES and hex helpers serve only the source-5 decryption.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WyglClass.Charge;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Text.RegularExpressions;

namespace ServerDemo
{
    /// <summary>
    /// A Web Forms page with no markup logic of its own: all the work runs in Page_Load on each
    /// request, and the helper methods below read the same Request object.
    /// </summary>
    public class AlipayAsynNotify : System.Web.UI.Page
    {
        /// <summary>
        /// 获取并验证
        /// flag.0.表示支付宝WAP支付  1.表示ios支付宝支付  2.银联支付  3.通联支付  4.微信支付  5.信E付POS
        /// </summary>
        /// <returns></returns>
        private bool GetPostAndVerify(int flag,ObteLix.PayInterface.Common common,ObteLix.PayInterface.Alipay.Notify aliNotify)
        {
            // Starts false, so a source whose parameter set is empty stays unverified. Flags 4 and
            // 5 return true at once. Any flag without a branch (6 and above) falls through and
            // returns false, but Page_Load only calls this for flags 0 to 4.
            bool isVerify = false;

            //移动支付 完成
            if (flag == 1)
            {
                //获取支付宝POST过来反馈信息
                SortedDictionary<string, string> sParaTemp = GetRequestPostIos();

                // A SortedDictionary holds the form fields ordered by key for this path. The other
                // form-reading helpers use an unordered Dictionary.
                if (sParaTemp.Count > 0)//判断是否有带返回参数
                {
                    // The whole form, including notify_id and sign themselves, is passed together
                    // with those two values read again separately from Request.Form.
                    isVerify = aliNotify.Verify(sParaTemp, Request.Form["notify_id"], Request.Form["sign"]);
                }
                else
                {
                    common.AddLog("支付宝移动支付无通知参数", 2);
                    // Only a message is written here. isVerify stays false, so Page_Load also logs
                    // a verification failure and appends "fail" after this text.
                    Response.Write("无通知参数");
                }
            }
            else if (flag == 0)//支付宝WapWAP 
            {
                //获取支付宝POST过来反馈信息
                Dictionary<string, string> sPara = GetRequestPost();

                if (sPara.Count > 0)//判断是否有带返回参数
                {
                    // The WAP variant checks the full unordered form against the posted sign
                    // value.
                    isVerify = aliNotify.VerifyNotify(sPara, Request.Form["sign"]);
                }
                else
                {
                    common.AddLog("支付宝Wap支付无通知参数", 2);
                    Response.Write("无通知参数");
                }
            }
            else if (flag == 2)//银联
            {
                //获取银联POST过来反馈信息
                Dictionary<string, string> sPara = GetRequestPostUnionpay();
                if (sPara.Count > 0)//判断是否有带返回参数
                {
                    // Validation works on the posted form fields alone, decoded as UTF-8. No key
                    // or notify id is passed in.
                    isVerify = ObteLix.PayInterface.Unionpay.SDKUtil.Validate(sPara, Encoding.UTF8);
                }
                else
                {
                    common.AddLog("银联Wap支付无通知参数", 2);
                    Response.Write("无通知参数");
                }
            }
            else if (flag == 3)//通联
            {
                //获取通联POST过来反馈信息
                Dictionary<string, string> sPara = GetRequestPostAllInpay();
                if (sPara.Count > 0)//判断是否有带返回参数
                {
                    string certPath = System.Web.HttpContext.Current.Server.MapPath(ObteLix.PayInterface.AllInpay.AllInConfig.CertPath);

                    // Compares strSign against the posted sign. GetRequestPostAllInpay builds
                    // strSign as sysid + upper-case URL-encoded rps + timestamp. It also parses
                    // rps as JSON, so a non-JSON rps throws before this line is reached.
                    isVerify = ObteLix.PayInterface.AllInpay.AllInUtil.verify(sPara["strSign"], sPara["sign"]);
                }
                else
                {
                    common.AddLog("通联支付无通知参数", 2);
                    Response.Write("无通知参数");
                }
            }
            else if (flag == 4)//微信 验证在具体的方法中校验
            {
                // Returns true without reading anything, so Page_Load goes on to parse the XML
                // body for source 4.
                return true;
            }
            else if (flag == 5)//信E付POS 验证在具体的方法中校验
            {
                return true;
            }
            // Holds the result of whichever branch ran. It is false when that branch found no
            // parameters.
            return isVerify;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // PrecinctShortName is read from the form and passed only to the Notify constructor
            // used for source 0–4 verification and WAP decryption.
            string PrecinctShortName = Request.Form["PrecinctShortName"];
            string YTName = COSystemLib.Base.PublicFuction.CNullToStr(Request["YTName"]);
            if (YTName != "")
            {
                // Keeps only the text before the first '?'. For example "ABC?x=1" becomes "ABC".
                // Only source 11 uses YTName, as its body.
                YTName = YTName.Split('?')[0];
            }
            
            ObteLix.PayInterface.Common common = new ObteLix.PayInterface.Common();
            common.AddLog("PrecinctShortName=" + PrecinctShortName);
            common.AddLog("YTName=" + YTName);



            // Filled by JudgeFrom with the whole raw request body as UTF-8. The SM2, 4, 5, 6, 7,
            // 8, 9 and 10 paths read it again later.
            string req = "";
            //判断请求来自哪个支付
            int from = JudgeFrom(out req);

            string froms = "";
            // froms is a readable label used only inside log text. A code outside 0–11 leaves it
            // empty.
            if (from == 1)
            {
                froms = "支付宝移动支付";
            }
            else if (from == 0)
            {
                froms = "支付宝Wap支付";
            }
            else if (from == 2)
            {
                froms = "银联Wap支付";
            }
            else if (from == 3)
            {
                froms = "通联支付";
            }
            else if (from == 4)
            {
                froms = "微信支付";
            }
            else if (from == 5)
            {
                froms = "信E付POS";
            }
            else if (from == 6)
            {
                froms = "易生支付";
            }
            else if (from == 7)
            {
                froms = "通联收银宝支付";
            }
            else if (from == 8)
            {
                froms = "易生云收银";
            }
            else if (from == 9)
            {
                froms = "光大支付";
            }
            else if (from == 10)
            {
                froms = "银联支付";
            }
            else if (from == 11)
            {
                froms = "统一支付";
            }

            // Short-circuit that applies only when the source is 0 and the first CompanyID in
            // System_Company is 192. The body is expected as "signature|+|ciphertext". If
            // decryption works and orderStatus is "02", the order is settled and an encrypted
            // reply is written. Any exception, or any other status, drops silently into the normal
            // source-0 processing below.
            if (from == 0 && this.GetCompanyID() == 192)//电子支付
            {
                try
                {
                    // Reads the private and public key strings from two system parameter entries.
                    // CNullToStr turns a missing value into an empty string.
                    string pri = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "2"));
                    string pwb = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "3"));

                    CryptoHelper.SM2CryptoUtil cryp2 = new CryptoHelper.SM2CryptoUtil(pwb, pri, CryptoHelper.SM2CryptoUtil.Mode.C1C2C3, true);
                    // RemoveEmptyEntries drops empty parts. If the body has no "|+|", req2s has
                    // one element, indexing [1] throws, and the catch sends processing on to the
                    // normal path.
                    string[] req2s = req.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);
                    string tmp3 = cryp2.Decrypt2(req2s[1]);
                    JObject jo = (JObject)JsonConvert.DeserializeObject(tmp3);
                    if (COSystemLib.Base.PublicFuction.CNullToStr(jo["body"]["orderStatus"]) == "02")
                    {
                        string trade_no, out_trade_no, trade_status;
                        out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jo["body"]["orderNo"]);
                        // The first character of orderNo is split off as Prefix and the rest is
                        // the order number. For example "A123" gives Prefix "A" and out_trade_no
                        // "123". An empty orderNo makes Substring throw, and the catch handles it.
                        string Prefix = out_trade_no.Substring(0, 1);
                        out_trade_no = out_trade_no.Substring(1);
                        // This sender supplies no separate transaction number, so the order number
                        // is reused for trade_no.
                        trade_no = out_trade_no;
                        trade_status = "TRADE_SUCCESS";
                        //获取是否直接链接分库数据库1是直接连接分库数据库 0否
                        int IsUsingDBAccess = this.GetIsUsingDBAccess();

                        string ErrorInfo = "";
                        WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();
                        // This call passes the stripped Prefix, unlike the other calls that pass
                        // "0" in the same position. The string result is only logged.
                        string result =  chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "201", IsUsingDBAccess, "", "", Prefix, "", "", 1, 0, 0, "", out ErrorInfo);

                        string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 银联交易号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                        common.AddLog(log);

                        // The reply echoes msgId and channelId from the incoming head so the
                        // sender can match it to its request.
                        string s = "{\"head\": {\"version\": \"1.0.0\",\"trancode\": \"paycallback\",\"msgId\": \"" + COSystemLib.Base.PublicFuction.CNullToStr(jo["head"]["msgId"]) + "\",\"channelId\": \"" + COSystemLib.Base.PublicFuction.CNullToStr(jo["head"]["channelId"]) + "\",\"respCode\": \"000000\",\"respMsg\": \"success\"},\"body\": {}}";
                        string encStr = cryp2.Encrypt2(s);
                        // The signature is computed over the encrypted text. The reply is
                        // assembled as "signature|+|ciphertext", mirroring the incoming layout
                        // where index 1 was the ciphertext.
                        string signStr = cryp2.Sign2(encStr, null);
                        string returnStr = signStr + "|+|" + encStr;
                        Response.Write(returnStr);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    
                }
            }
            // Starts true so that sources 5 to 11 skip GetPostAndVerify entirely. Only sources 0
            // to 4 can turn this false.
            bool isVerify = true;
            if (from != 5 && from != 6 && from != 7 && from != 8 && from != 9 && from != 10 && from != 11)//信E付POS暂不验证  易生不用验证  通联收银宝不用验证  包储宝也不需要 光大也不需要
            {
                // A fresh Notify is built per request from the form's PrecinctShortName.
                ObteLix.PayInterface.Alipay.Notify notify = new ObteLix.PayInterface.Alipay.Notify(PrecinctShortName);
                isVerify = GetPostAndVerify(from, common, notify);
            }

            if (isVerify)
            {
                string out_trade_no;//支付宝分配商户网站唯一订单号
                string trade_no;//支付宝交易号
                string trade_status;//交易状态

                string body = "";
                string totalAmt = "";//支付宝金额
                // Defaults to the current time. Only sources 7 and 8 overwrite it from the payload
                // and pass it to AlipayCharge; every other call passes a new DateTime.Now instead.
                string trade_no_time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//交易时间
                string orderId = "";//第三方支付商户流水号
                string payOrderId = "";//第三方交易流水号
                string channelType = "";//渠道类型
                string tradeType = "";//业务类型(交易类型)
                // Stays 0 except on the source-5 path, which fills it from merchantFee.
                decimal oldAmount = 0;

                out_trade_no = "";
                trade_no = "";
                trade_status = "";
                //判断是来自安卓原生还是IOS支付
                if (from == 1)
                {
                    // Source 1 reads plain form fields. The subject is URL-decoded and later split
                    // on "->" to find the project short name.
                    out_trade_no = Request.Form["out_trade_no"];
                    trade_no = Request.Form["trade_no"];
                    trade_status = Request.Form["trade_status"];
                    body = HttpUtility.UrlDecode(Request.Form["subject"]);
                }
                else if (from == 0)
                {
                    Dictionary<string, string> sPara2 = GetRequestPost();
                    ObteLix.PayInterface.Alipay.Notify notify2 = new ObteLix.PayInterface.Alipay.Notify(PrecinctShortName);
                    // The form is re-read and passed through Notify.Decrypt. The result is
                    // expected to hold a notify_data entry containing XML.
                    sPara2 = notify2.Decrypt(sPara2);
                    XmlDocument xDoc = new XmlDocument();
                    // A null XmlResolver stops LoadXml from fetching external DTDs or entities
                    // named in the notification XML.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(sPara2["notify_data"]);
                    // Each SelectSingleNode returns null when its element is missing, and reading
                    // InnerText then throws. No handler in this branch catches it.
                    out_trade_no = xDoc.SelectSingleNode("/notify/out_trade_no").InnerText;
                    trade_no = xDoc.SelectSingleNode("/notify/trade_no").InnerText;
                    trade_status = xDoc.SelectSingleNode("/notify/trade_status").InnerText;
                    body = xDoc.SelectSingleNode("/notify/subject").InnerText;
                    // totalAmt is set only on this path. It is the amount passed to AlipayCharge
                    // in the TRADE_SUCCESS branch, where CNullToDec turns "" from other sources
                    // into 0.
                    totalAmt = xDoc.SelectSingleNode("/notify/total_fee").InnerText;
                    common.AddLog(xDoc.OuterXml);
                }
                else if (from == 2)
                {
                    // reqReserved is the same field JudgeFrom used to pick source 2. Success later
                    // means respCode "00".
                    body = Request.Form["reqReserved"];
                    trade_no = Request.Form["queryId"];
                    out_trade_no = Request.Form["orderId"];
                    trade_status = Request.Form["respCode"];
                }
                else if (from == 3)
                {
                    // Parses the form again rather than reusing the verification dictionary. ext
                    // has already been URL-decoded by GetRequestPostAllInpay.
                    Dictionary<string, string> sPara2 = GetRequestPostAllInpay();
                    body = sPara2["ext"];
                    // Swaps the parenthesis placeholder strings defined in AllInUtil back to "("
                    // and ")" before the "->" split.
                    body = body.Replace(ObteLix.PayInterface.AllInpay.AllInUtil.LEFTParentheses, "(");
                    body = body.Replace(ObteLix.PayInterface.AllInpay.AllInUtil.RightParentheses, ")");
                    common.AddLog("扩展参数 ext=" + sPara2["ext"]);

                    trade_no = sPara2["payOrderNo"];
                    out_trade_no = sPara2["orderNo"];
                    trade_status = sPara2["status"];
                    // A status other than OK in any letter case becomes
                    // "status:errorCode:message", for example "FAIL:E01:text". No later branch
                    // matches that string, so it ends in the final else and is echoed back.
                    if (!trade_status.ToUpper().Equals("OK"))
                    {
                        trade_status = trade_status + ":" + sPara2["errorCode"] + ":" + sPara2["message"];
                    }
                }
                else if (from == 4)
                {
                    // The raw body is the XML notification. All its child elements come back keyed
                    // by element name.
                    SortedDictionary<string, string> sPara2 = GetRequestPostWxpay(req);

                    body = sPara2["attach"];
                    trade_no = sPara2["transaction_id"];
                    out_trade_no = sPara2["out_trade_no"];
                    // result_code is compared later, ignoring case, against "SUCCESS".
                    trade_status = sPara2["result_code"];
                }
                #region 信E付POS
                else if (from == 5)
                {
                    //信E付POS解密密钥
                    string Secret = new COSystemLib.Ado.SystemParamValue().getParamValue("3035151030", "1");
                    // An empty secret writes "fail", but execution continues. Decrypting with an
                    // empty key then fails or throws further down.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(Secret) == "")
                    {
                         common.AddLog( froms + "信E付POS解密密钥未配置", 2);
                        Response.Write("fail");
                    }
                    // The body is JSON whose tradeMessage is hex-encoded AES ciphertext.
                    ObteLix.PayInterface.PosPayTrade r = JsonConvert.DeserializeObject<ObteLix.PayInterface.PosPayTrade>(req);
                    // Decryption errors are not caught, so a bad key or ciphertext throws out of
                    // Page_Load. The empty check below only covers an empty plaintext.
                    string msg = AESDecrypt_XinEFu(r.tradeMessage, Secret);
                    if (string.IsNullOrEmpty(msg))
                    {
                        common.AddLog(froms + "解密失败", 2);
                        Response.Write("fail");
                    }
                    ObteLix.PayInterface.PosTradeMessage result = JsonConvert.DeserializeObject<ObteLix.PayInterface.PosTradeMessage>(msg);

                    // additionalContent is itself a JSON string inside the decrypted message, so
                    // it is deserialised a second time.
                    ObteLix.PayInterface.AdditionalContent add = JsonConvert.DeserializeObject<ObteLix.PayInterface.AdditionalContent>(result.additionalContent);
                    // With no order number, trade_no stays "". The source-5 settlement branch
                    // requires a non-empty trade_no, so this case reaches the final else.
                    if (COSystemLib.Base.PublicFuction.CNullToStr(add.ordernumber) == "")
                    {
                        common.AddLog(froms + "解密失败或者订单号不存在", 2);
                        Response.Write("fail");
                    }
                    else
                    {
                        common.AddLog("解密成功： " + msg, 2);
                        body = COSystemLib.Base.PublicFuction.CNullToStr(result.accountNumber1);
                        out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(add.ordernumber);
                        trade_no = COSystemLib.Base.PublicFuction.CNullToStr(add.transSerial);
                        orderId = COSystemLib.Base.PublicFuction.CNullToStr(result.orderId);
                        payOrderId = COSystemLib.Base.PublicFuction.CNullToStr(result.payOrderId);
                        channelType = COSystemLib.Base.PublicFuction.CNullToStr(add.channelType);
                        tradeType = COSystemLib.Base.PublicFuction.CNullToStr(result.tradeType);
                        // merchantFee is divided by 100. For example 1250 becomes 12.50, which is
                        // passed to AlipayCharge as oldAmount.
                        oldAmount = (COSystemLib.Base.PublicFuction.CNullToDec(result.merchantFee) / 100);

                        SydeBex.Entity.Charge.ChargeOrderE order = new SydeBex.Entity.Charge.ChargeOrderE();
                        order.OrderNo = out_trade_no;
                        // The decrypted message text is stored against the order number before
                        // settlement.
                        order.ReturnStr = msg;//返回数据入库
                        SydeBex.BLL.Charge.ChargeOrder bll = new SydeBex.BLL.Charge.ChargeOrder();
                        bll.UpdateReturnStr(order);
                    }

                }
                #endregion
                #region 易生支付
                else if (from == 6)
                {
                    // The body is JSON. wxtransactionid is kept in tradeType only so the
                    // settlement branch can choose a channel code by its prefix.
                    Newtonsoft.Json.Linq.JObject jobject = Newtonsoft.Json.Linq.JObject.Parse(req);
                    out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["tradetrace"]);
                    trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["wtorderid"]);
                    tradeType = COSystemLib.Base.PublicFuction.CNullToStr(jobject["wxtransactionid"]);

                }
                #endregion
                else if (from == 7)//通联收银宝
                {
                    Newtonsoft.Json.Linq.JObject jobject = new Newtonsoft.Json.Linq.JObject();
                    // The body is form-encoded. For example "cusorderid=123&trxid=9" gives
                    // {cusorderid:"123", trxid:"9"}. Values stay URL-encoded. A pair with no '='
                    // throws on temp[1], anything after a second '=' is dropped, and a repeated
                    // key makes JObject.Add throw.
                    string[] paramStrs = req.Split('&');
                    foreach (string param in paramStrs)
                    {
                        string[] temp = param.Split('=');
                        jobject.Add(temp[0], temp[1]);
                    }

                    out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["cusorderid"]);
                    trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["trxid"]);
                    tradeType = COSystemLib.Base.PublicFuction.CNullToStr(jobject["trxcode"]);
                    trade_status = COSystemLib.Base.PublicFuction.CNullToStr(jobject["trxstatus"]);
                    string timeStr = COSystemLib.Base.PublicFuction.CNullToStr(jobject["paytime"]);
                    // paytime must be exactly 14 digits in yyyyMMddHHmmss form, or ParseExact
                    // throws. It is reformatted to "yyyy-MM-dd HH:mm:ss" for AlipayCharge.
                    trade_no_time = DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");

                }
                else if (from == 8)//易生云收银
                {
                    Newtonsoft.Json.Linq.JObject jobject = Newtonsoft.Json.Linq.JObject.Parse(req);

                    out_trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["orgTrace"]);
                    // Keeps the last 16 characters. For example a 20-character orgTrace "ABCD"
                    // followed by 16 digits yields just the 16 digits. A value shorter than 16
                    // characters throws.
                    out_trade_no = out_trade_no.Substring(out_trade_no.Length - 16, 16);//截取最后16位是订单号
                    string bizData = COSystemLib.Base.PublicFuction.CNullToStr(jobject["bizData"]);

                    // bizData is a JSON string nested inside the outer JSON, so it is parsed again
                    // and jobject is reused for it.
                    jobject = Newtonsoft.Json.Linq.JObject.Parse(bizData);
                    trade_no = COSystemLib.Base.PublicFuction.CNullToStr(jobject["pcTrace"]);
                    tradeType = COSystemLib.Base.PublicFuction.CNullToStr(jobject["payFunc"]);

                    // tradeDate and tradeTime are joined and must form one 14-digit yyyyMMddHHmmss
                    // value for ParseExact below.
                    string timeStr = COSystemLib.Base.PublicFuction.CNullToStr(jobject["tradeDate"])
                                        + COSystemLib.Base.PublicFuction.CNullToStr(jobject["tradeTime"]);
                    trade_no_time = DateTime.ParseExact(timeStr, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (from == 9)//光大回调
                {
                     Encoding encoding = Encoding.GetEncoding("UTF-8");
                    // Takes the text between "reqdata=" and the next "&". For example
                    // "reqdata=QUJD&x=1" gives "QUJD". If no "&" follows reqdata, the regex finds
                    // nothing and returns "".
                    string reqdate = MidStrEx_New(req, "reqdata=", "&");
                    reqdate = HttpUtility.UrlDecode(reqdate);
                    common.AddLog("光大支付reqdata：" + reqdate);
                     // The decoded value is Base64 whose bytes are UTF-8 JSON of string values.
                     // Any of the four keys read below throws KeyNotFoundException if absent.
                     string stringBack = encoding.GetString(Convert.FromBase64String(reqdate));
                    common.AddLog("光大支付reqdata解析：" + stringBack);
                    Dictionary<string, string> jsoninfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(stringBack);
                      out_trade_no = jsoninfo["merOrderNo"];
                      trade_status = jsoninfo["order_status"];
                      trade_no = jsoninfo["transacNo"];
                      channelType = jsoninfo["payType"];
                }
                else if (from == 10)//银联支付
                {
                    // Request[] searches query string, form, cookies and server variables. The
                    // first four characters are dropped, so "ABCD1234" becomes "1234". A value
                    // shorter than four characters throws.
                    string itemno = "";
                    if (COSystemLib.Base.PublicFuction.CNullToStr(Request["billNo"]) != "")//支付异步
                    {
                        itemno = Request["billNo"].Substring(4);
                    }
                    else  if (COSystemLib.Base.PublicFuction.CNullToStr(Request["merOrderId"]) != "")//退款异步
                    {
                        itemno = Request["merOrderId"].Substring(4);
                    }
                    

                    // The same trimmed number is used as both order and transaction number.
                    out_trade_no = itemno;
                    trade_no = itemno;

                    if (COSystemLib.Base.PublicFuction.CNullToStr(Request["billNo"]) != "")//支付异步
                    {
                        trade_status = Request["billStatus"];
                        // The channel code depends only on whether the raw body contains the text
                        // "WXPay": "345" if so, otherwise "346".
                        channelType = req.Contains("WXPay") ? "345" : "346";

                    }
                    else//退款异步
                    {
                        trade_status = Request["status"];

                        
                        // A refund status of TRADE_SUCCESS is renamed PAID. Payment and refund
                        // callbacks then share the single from == 10 settlement branch below.
                        if (trade_status == "TRADE_SUCCESS")
                        {
                            trade_status = "PAID";//退款的和支付的统一支付成功标志
                        }
                        channelType = "345";
                    }
                }
                else if (from == 11)//统一支付
                {
                    // The body is JSON. Source 11 has no body text of its own, so YTName from the
                    // request is used in its place.
                    ObteLix.PayInterface.TYPosPayTrade payTrade = JsonConvert.DeserializeObject<ObteLix.PayInterface.TYPosPayTrade>(req);
                    trade_status = payTrade.orderState;
                    body = YTName;//项目简称
                    trade_no = payTrade.thirdOrderNo;
                    out_trade_no = payTrade.thirdOrderNo;//三方订单号和秩序订单一样
                }
                
                // Returns 1 when the sub-connection config table has any rows and 0 otherwise. The
                // result is passed to most AlipayCharge calls below.
                int IsUsingDBAccess = this.GetIsUsingDBAccess();

                WyglClass.Charge.ChargeDao chargeDao = new WyglClass.Charge.ChargeDao();

                //body为商品名称，后台系统配置中得到支付买单为了兼容老版本采用“项目简称”=》“商户商品名称”格式校验和处理body
                string[] names=System.Text.RegularExpressions.Regex.Split(body, "->");
                // body is split on "->". For example "P1->Shop->Fee" gives three parts and the
                // project name "P1", while "P1->Shop" gives only two and does not qualify here. A
                // null body makes Regex.Split throw.
                string YTName_alipay = string.Empty;
                // Any source whose body has at least two "->" separators takes names[0] here,
                // before the source-specific cases are looked at.
                if (names.Length > 2)
                {
                    YTName_alipay = names[0];//适用于后台配置的支持当前小区的数据库
                    if (string.IsNullOrEmpty(YTName_alipay))
                    {
                        common.AddLog(froms + "项目简称为空", 2);
                        // "fail" is written, but processing continues into the status chain, which
                        // may append a second response.
                        Response.Write("fail");
                    }
                }
                else if (from == 4) { 
                    // Source 4 accepts names[0] even without "->". With no separator, the whole
                    // attach text becomes the project name.
                    YTName_alipay = names[0];
                    if (string.IsNullOrEmpty(YTName_alipay))
                    {
                        common.AddLog( froms + "微信支付项目简称为空", 2);
                        Response.Write("fail");
                    }
                }
                else if (from == 9) {
                    // Source 9 settles inside this chain only when order_status is "3", and then
                    // returns. Any other status leaves trade_status unchanged for the status chain
                    // below.
                    common.AddLog("光大银行订单号:" + out_trade_no+",开始销账，trade_status："+ trade_status);
                    if (trade_status == "3")
                    {
                         trade_status = "TRADE_SUCCESS";
                         string ErrorInfo = "";
                         // payType "1", "2", "3" and "5" each select their own channel code; any
                         // other value keeps "100". These are separate ifs, but the values are
                         // distinct, so at most one matches.
                         string Pay_ChannelType = "100";
                         if (channelType == "1")
                         {
                             Pay_ChannelType = "98";
                         }
                         if (channelType == "2")
                         {
                             Pay_ChannelType = "112";
                         }
                         if (channelType == "3")
                         {
                             Pay_ChannelType = "113";
                         }
                         if (channelType == "5")
                         {
                             Pay_ChannelType = "217";
                         }
                         // This is the shorter AlipayCharge overload, also used for sources 5–8.
                         // It takes payOrderId and oldAmount, which are still empty and zero on
                         // this path.
                         string result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", "","", payOrderId,oldAmount, out ErrorInfo);

                        string log = string.Format("" + froms + " 物业系统销账光大支付 订单号：{0} 订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                        common.AddLog(log);
                        // Source 9 gets a plain "ok" acknowledgement.
                        Response.Write("ok");
                        return;
                    }
                }
                else if (from == 10 && trade_status == "PAID")//支付和退款都成功都是此格式
                {
                    // Unlike the other settlement calls, this one passes 0 for IsUsingDBAccess and
                    // an empty project name. A non-PAID source-10 status falls to the else below,
                    // which writes "fail", and then to the status chain.
                    trade_status = "TRADE_SUCCESS";
                    string ErrorInfo = "";

                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, channelType, 0, "", "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 通联订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    Response.Write("SUCCESS");
                    return;
                }
                else if (from == 11)//统一支付
                {
                    // body holds YTName here. names[0] is taken without a length check, so a
                    // YTName without "->" is used whole.
                    names = System.Text.RegularExpressions.Regex.Split(body, "->");
                    YTName_alipay = names[0];//适用于后台配置的支持当前小区的数据库
                    if (string.IsNullOrEmpty(YTName_alipay))
                    {
                        common.AddLog(froms + "项目简称为空", 2);
                        Response.Write("fail");
                    }

                }
                else
                {
                    // Sources 5 to 8 continue silently with an empty project name. Sources 0–3,
                    // and 9 or 10 when their status did not match, get "fail" written, but still
                    // run the status chain below.
                    if (from != 5 && from != 6 && from != 7 && from != 8)//信E付POS暂不验证 易生 通联收银宝也不需要验证
                    {
                        common.AddLog(froms + "商户商品名称格式不正确", 2);
                        Response.Write("fail");
                    }
                }




                // From here on the branches are checked in order and the first match settles the
                // order. The TRADE_FINISHED check runs for any source and uses channel code "99".
                if (trade_status == "TRADE_FINISHED")
                {
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "99", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 支付宝交易号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);

                    Response.Write("success");
                }
                else if (trade_status == "PAY_SUCCESS" && from==11)//统一支付
                {
                    //统一支付是支付成功的状态回调
                    trade_status = "TRADE_SUCCESS";
                    // Source 11 only. PAY_SUCCESS is renamed TRADE_SUCCESS before the call, and
                    // the call uses channel code "120".
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "120", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账统一支付 订单号：{0} 订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    Response.Write("success");
                }
                else if (trade_status == "TRADE_SUCCESS")
                {

                    //先通知车辆信息
                    new WyglClass.ParingCloud.ParkingCloud().NotifyOrderStatusToParking(out_trade_no);
                    // Reached by any source whose status is exactly TRADE_SUCCESS. The parking
                    // system is notified before AlipayCharge runs, and a mail is sent after it.
                    // totalAmt is non-zero only for source 0.
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", COSystemLib.Base.PublicFuction.CNullToDec(totalAmt), trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "99", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 支付宝交易号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    chargeDao.AlipaySendMail(out_trade_no, trade_no);

                    Response.Write("success");
                }//补充银联回调判读条件
                else if (trade_status == "00" && from == 2)
                {
                    // Source 2 with respCode "00" settles with channel code "98".
                    trade_status = "TRADE_SUCCESS";
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "98", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 银联交易号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);

                    Response.Write("success");
                }
                else if (trade_status.ToUpper().Equals("OK") && from == 3)
                {
                    // Source 3 with status OK, in any letter case, settles with channel code
                    // "100".
                    trade_status = "TRADE_SUCCESS";
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "100", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 1, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 通联订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    Response.Write("success");
                }
                else if (trade_status.ToUpper().Equals("SUCCESS") && from == 4)
                {
                    //先通知车辆信息
                    new WyglClass.ParingCloud.ParkingCloud().NotifyOrderStatusToParking(out_trade_no);

                    // Source 4 with result_code SUCCESS, in any letter case. The parking system is
                    // notified first. The call passes 101 where the other calls pass 1, and is
                    // followed by a payment message and a mail.
                    trade_status = "TRADE_SUCCESS";
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, "101", IsUsingDBAccess, YTName_alipay, "", "0", "", "", 101, 0, 0, "", out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 微信订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    chargeDao.AlipayPayMessage(out_trade_no);

                    chargeDao.AlipaySendMail(out_trade_no, trade_no);

                    Response.Write("success");
                }
                else if (from == 5 && trade_no != "")
                {
                    // Source 5 settles whenever decryption produced a transaction number, without
                    // checking any status. The channel code starts at "103" and the ifs below
                    // override it. For example channelType "0074" with tradeType
                    // "pay.weixin.micropay" gives "1032".
                    trade_status = "TRADE_SUCCESS";
                    string Pay_ChannelType = "103";
                    if (channelType == "0074")
                    {
                        if (tradeType == "pay.weixin.micropay")
                        {
                            Pay_ChannelType = "1032";//微信刷卡
                        }
                        else
                        {
                            Pay_ChannelType = "1031";//微信统一下单
                        }
                    }
                    // These are separate ifs, but their channelType values differ from each other
                    // and from "0074", so at most one of them changes Pay_ChannelType.
                    if (channelType == "0031" || channelType == "0053" || channelType == "0030" || channelType == "0046")
                    {
                        Pay_ChannelType = "1032";//微信刷卡
                    }
                    if (channelType == "0051" || channelType == "0052" || channelType == "0061")
                    {
                        Pay_ChannelType = "1031";//微信统一下单
                    }
                    if (channelType == "0024")
                    {
                        Pay_ChannelType = "1";//支付宝当面付
                    }
                    if (channelType == "0035")
                    {
                        Pay_ChannelType = "4";//支付宝扫码支付
                    }

                    string ErrorInfo = "";
                    common.AddLog("subject： " + body + "out_trade_no：" + out_trade_no + "trade_no：" + trade_no +
                        "orderId：" + orderId + "payOrderId：" + payOrderId + "channelType：" + channelType + "tradeType：" + tradeType);
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", channelType, orderId, payOrderId,oldAmount, out ErrorInfo);
                    // When the first call returns "2004" or "2005", the request thread sleeps 30
                    // seconds and retries once with the same arguments. Whatever the second result
                    // is, it is logged.
                    if (result == "2004" || result == "2005")
                    {
                        System.Threading.Thread.Sleep(1000 * 30);
                        result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", channelType, orderId, payOrderId, oldAmount, out ErrorInfo);

                    }

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 信E付POS订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    // "{0}" is replaced with string.Replace rather than string.Format, because the
                    // JSON's literal braces would make Format throw.
                    string succString = "{\"tradeType\":\"601\",\"tradeMessage\":{\"systemTime\":\"{0}\",\"respCode\":\"000000\",\"message\":\"成功\"}}";
                    Response.Write(succString.Replace("{0}", COSystemLib.Base.DateTimeExtend.ToDateTimeString(DateTime.Now)));
                }
                else if (from == 6 && trade_no != "")
                {
                    // Source 6 settles whenever wtorderid was present, with no status check. A
                    // tradeType starting with "420" selects "217"; anything else, including "",
                    // selects "215".
                    trade_status = "TRADE_SUCCESS";
                    string Pay_ChannelType;
                    if ((tradeType).StartsWith("420"))
                    {

                        Pay_ChannelType = "217";//微信易生
                    }
                    else
                    {
                        Pay_ChannelType = "215";//支付宝易生
                    }

                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", channelType, orderId, payOrderId, oldAmount, out ErrorInfo);
                    
                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 易生订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    string succString = "{\"resultcode\":\"00\"}";
                    Response.Write(succString);
                }
                else if (from == 7 && trade_status == "0000")
                {
                    // Source 7 settles only when trxstatus is "0000". trxcode "VSP501" selects
                    // "217", anything else "215". This path passes the paytime parsed earlier
                    // instead of the current time.
                    trade_status = "TRADE_SUCCESS";
                    string Pay_ChannelType;
                    if (tradeType == "VSP501")
                    {
                        Pay_ChannelType = "217";//微信扫码收款
                    }
                    else
                    {
                        Pay_ChannelType = "215";//支付宝扫码收款
                    }

                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, trade_no_time, trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", channelType, orderId, payOrderId, oldAmount, out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 通联收银宝订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);
                    chargeDao.AlipaySendMail(out_trade_no, trade_no);
                    string succString = "success";
                    Response.Write(succString);
                }
                else if (from == 8 && trade_no != "")
                {
                    // Source 8 settles whenever pcTrace is non-empty. The channel starts at "1"
                    // and becomes "217" if payFunc contains "WECHAT", otherwise "215" if it
                    // contains "ALIPAY".
                    trade_status = "TRADE_SUCCESS";
                    string Pay_ChannelType = "1";//默认支付宝
                    if (tradeType.Contains("WECHAT"))
                    {
                        Pay_ChannelType = "217";//微信扫码收款

                    }
                    else if (tradeType.Contains("ALIPAY"))
                    {
                        Pay_ChannelType = "215";//支付宝扫码收款
                    }
                    string ErrorInfo = "";
                    string result = chargeDao.AlipayCharge(out_trade_no, 0, "", 0, trade_no, trade_no_time, trade_status, 0, Pay_ChannelType, IsUsingDBAccess, YTName_alipay, "", "0", channelType, orderId, payOrderId, oldAmount, out ErrorInfo);

                    string log = string.Format("" + froms + " 物业系统销账 订单号：{0} 易生订单号：{1} 交易状态：{2} 销账结果：{3}", out_trade_no, trade_no, trade_status, result);
                    common.AddLog(log);

                    string succString = "{\"tradeRetCode\":\"000000\"}";
                    Response.Write(succString);
                }
                else
                {
                    string log = string.Format("" + froms + " 交易失败 合同号：{0} 支付宝交易号：{1} 交易状态：{2}", out_trade_no, trade_no, trade_status);
                    // Every unmatched combination logs the raw status and writes it back as the
                    // whole reply, so the sender gets neither its success text nor "fail".
                    common.AddLog(trade_status, 2);
                    Response.Write(trade_status);
                }
            }
            else
            {
                // Reached only for sources 0–4 whose GetPostAndVerify returned false.
                common.AddLog(froms + "交易验证失败", 2);
                Response.Write("fail");
            }

        }
        /// <summary>
        /// 截取
        /// </summary>
        /// <param name="sourse"></param>
        /// <param name="startstr"></param>
        /// <param name="endstr"></param>
        /// <returns></returns>
        public static string MidStrEx_New(string sourse, string startstr, string endstr)
        {
            // Builds a lookbehind/lookahead pattern and returns the shortest text between startstr
            // and the next endstr, or "" when there is no match. Both strings go into the pattern
            // unescaped, so regex metacharacters in them act as pattern syntax. "[.\s\S]" matches
            // any character, line breaks included.
            Regex rg = new Regex("(?<=(" + startstr + "))[.\\s\\S]*?(?=(" + endstr + "))", RegexOptions.Multiline | RegexOptions.Singleline);
            return rg.Match(sourse).Value;
        }
        /// <summary>
        /// 是否为分库数据库 1：为分库数据库 0：为主库
        /// </summary>
        /// <returns></returns>
        public int GetIsUsingDBAccess()
        {
            int IsUsingDBAccess = 0;
            // Any row at all in the sub-connection config table counts; the columns are not read.
            string strsql = "SELECT * FROM Wygl_System_SubConnConfig";
            System.Data.DataTable dt = new System.Data.DataTable();
            // The query fills dt in place. The null check below covers a missing table object, and
            // an empty table leaves the result at 0.
            COSystemLib.DataSource.Query(strsql, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                IsUsingDBAccess = 1;
            }
            return IsUsingDBAccess;
        }
        /// <summary>
        /// 获取公司
        /// </summary>
        /// <returns></returns>
        public int GetCompanyID()
        {
            int CompanyID = 0;
            // Only the first row is used. An empty table gives 0, which never matches the 192
            // check in Page_Load.
            string strsql = "select CompanyID from System_Company with(nolock)";
            System.Data.DataTable dt1 = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strsql, null, dt1);
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                // CNullToInt converts the first column of the first row, so a null cell gives the
                // helper's default rather than throwing here.
                CompanyID = COSystemLib.Base.PublicFuction.CNullToInt(dt1.Rows[0][0]);

            }
            return CompanyID;
        }
        /// <summary>
        /// 获取支付宝Wap支付POST过来通知参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetRequestPost()
        {
            // Copies every form field into a Dictionary in form order. A field posted more than
            // once arrives as a single comma-joined value from the NameValueCollection indexer.
            int i = 0;
            Dictionary<string, string> sArray = new Dictionary<string, string>();
            System.Collections.Specialized.NameValueCollection coll;
            //Load Form variables into NameValueCollection variable.
            coll = Request.Form;

            // Get names of all forms into a string array.
            String[] requestItem = coll.AllKeys;

            for (i = 0; i < requestItem.Length; i++)
            {
                // Add would throw on a repeated key, but AllKeys holds each name once.
                sArray.Add(requestItem[i],Request.Form[requestItem[i]]);
            }
            return sArray;
        }
        public SortedDictionary<string, string> GetRequestPostIos()
        {
            int i = 0;
            // Same copy as GetRequestPost, but into a SortedDictionary, which is the type the
            // source-1 Verify call takes.
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
            System.Collections.Specialized.NameValueCollection coll;
            //Load Form variables into NameValueCollection variable.
            coll = Request.Form;

            // Get names of all forms into a string array.
            String[] requestItem = coll.AllKeys;

            for (i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.Form[requestItem[i]]);
            }
            return sArray;
        }
        /// <summary>
        /// 获取银联POST过来通知参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetRequestPostUnionpay()
        {
            // A third copy of the same form loop, used only for source-2 validation.
            Dictionary<string, string> sArray = new Dictionary<string, string>();
            System.Collections.Specialized.NameValueCollection coll;
            //Load Form variables into NameValueCollection variable.
            coll = Request.Form;
            // Get names of all forms into a string array.
            String[] requestItem = coll.AllKeys;
            for (int i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.Form[requestItem[i]]);
            }
            return sArray;
        }
        /// <summary>
        /// 获取通联POST过来通知参数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetRequestPostAllInpay()
        {
            Dictionary<string, string> sArray = new Dictionary<string, string>();
            // Only these four fields are read. CNullToStr turns absent ones into "" so the string
            // building below does not hit null.
            sArray.Add("sysid", COSystemLib.Base.PublicFuction.CNullToStr(Request.Form["sysid"]));
            sArray.Add("timestamp", COSystemLib.Base.PublicFuction.CNullToStr(Request.Form["timestamp"]));
            sArray.Add("sign", COSystemLib.Base.PublicFuction.CNullToStr(Request.Form["sign"]));
            sArray.Add("rps", COSystemLib.Base.PublicFuction.CNullToStr(Request.Form["rps"]));

            // 获取验签所需组合字符串
            string strSign = sArray["sysid"] + ObteLix.PayInterface.AllInpay.AllInUtil.UrlEncoderUpper(sArray["rps"]) + sArray["timestamp"];

            // strSign is stored in the same map so GetPostAndVerify can pass it straight to
            // verify. For example sysid "S", rps R and timestamp "T" give "S" + upper-case-encoded
            // R + "T".
            sArray.Add("strSign", strSign);
            string newSers = sArray["rps"];
            // rps must be JSON whose returnValue is itself a JSON string; a malformed value at
            // either level makes JObject.Parse throw.
            JObject jobject = JObject.Parse(newSers);
            string returnValue = COSystemLib.Base.PublicFuction.CNullToStr(jobject["returnValue"]);
            JObject jobject2 = JObject.Parse(returnValue);
            sArray.Add("orderNo", COSystemLib.Base.PublicFuction.CNullToStr(jobject2["orderNo"]));
            sArray.Add("payOrderNo", COSystemLib.Base.PublicFuction.CNullToStr(jobject2["payOrderNo"]));
            // ext is URL-decoded here, so Page_Load only has to swap the parenthesis placeholders.
            sArray.Add("ext", HttpUtility.UrlDecode(COSystemLib.Base.PublicFuction.CNullToStr(jobject2["ext"])));
            // status, errorCode and message come from the outer rps object, not from returnValue.
            sArray.Add("status", COSystemLib.Base.PublicFuction.CNullToStr(jobject["status"]));
            sArray.Add("errorCode", COSystemLib.Base.PublicFuction.CNullToStr(jobject["errorCode"]));
            sArray.Add("message", HttpUtility.UrlDecode(COSystemLib.Base.PublicFuction.CNullToStr(jobject["message"])));


            return sArray;
        }
        /// <summary>
        /// 获取微信POST过来通知参数
        /// </summary>
        /// <returns></returns>
        public SortedDictionary<string, string> GetRequestPostWxpay(string req)
        {
            // Expects the body to start with the root element. FirstChild is taken as that root,
            // so a leading XML declaration would be read as the root instead.
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(req);
            XmlNode xmlNode = xmlDoc.FirstChild;//获取到根节点<xml> 
            XmlNodeList nodeList = xmlNode.ChildNodes;
            foreach (XmlNode xn in nodeList)//遍历所有子节点
            {
                // The cast throws if the root has any child that is not an element, such as text
                // or a comment.
                XmlElement xe = (XmlElement)xn;
                // The indexer assignment keeps the last value when an element name repeats, where
                // Add would throw.
                sArray[xe.Name] = xe.InnerText;//将子节点name&value放入列表中 
            }
            //返回失败
            if (sArray["return_code"] != "SUCCESS")
            {
                return sArray;
            }
            
            // The return_code lookup before this throws KeyNotFoundException if that element is
            // absent; otherwise the full map is returned whatever its value.
            return sArray;
        }
      
        /// <summary>
        /// 测试专用
        /// </summary>
        private void PrintLog()
        {
            // Logs the request path, every form pair joined as "key:value," and the raw body. Any
            // exception is caught and logged at level 2.
            ObteLix.PayInterface.Common common = new ObteLix.PayInterface.Common();
            try
            {
                common.AddLog(Request.Url.AbsolutePath);
                string[] formkeys = Request.Form.AllKeys;
                string bodystr = string.Empty;
                for (int i = 0; i < formkeys.Length; i++)
                {
                    bodystr += formkeys[i] + ":" + Request.Form[formkeys[i]] + ",";
                }
                if (bodystr.Length > 0)
                {
                    // Removes the trailing comma left by the loop. For example "a:1,b:2," becomes
                    // "a:1,b:2".
                    bodystr = bodystr.Substring(0, bodystr.Length - 1);
                    common.AddLog(bodystr);
                }

                if (Request.InputStream != null)
                {
                    // Reads from the stream's current position without rewinding, unlike GetData.
                    byte[] bytes = new byte[Request.InputStream.Length];
                    Request.InputStream.Read(bytes, 0, bytes.Length);
                    string reqBody = System.Text.Encoding.UTF8.GetString(bytes);
                    common.AddLog(reqBody);
                }
            }
            catch (Exception ex)
            {
                common.AddLog(ex.Message + " " + ex.StackTrace, 2);
            }
        }

        /// <summary>
        /// 获取请求的POST
        /// </summary>
        /// <returns></returns>
        public string GetData()
        {
            string result = "";
            // Position is saved but not restored. Setting it to 0 makes the read start at the
            // beginning even if Request.Form already consumed the stream.
            Int64 length = System.Web.HttpContext.Current.Request.InputStream.Position;
            System.Web.HttpContext.Current.Request.InputStream.Position = 0;

            // The using block disposes the request input stream after this read.
            using (Stream stream = System.Web.HttpContext.Current.Request.InputStream)
            {
                // The buffer is sized to the whole body, and the bytes are decoded as UTF-8.
                Byte[] postBytes = new Byte[stream.Length];
                //读取指定数据
                stream.Read(postBytes, 0, (Int32)stream.Length);
                //编码 
                result = System.Text.Encoding.UTF8.GetString(postBytes);

            }

            return result;

        }

        /// <summary>
        /// 判断请求来自哪(0.支付宝WAP支付 1.支付宝移动支付 2.银联 3.通联 4.微信 5.信E付POS 6.易生支付 7.通联收银宝 8.易生云收银 9.光大支付 10.银联支付 11.统一支付)
        /// </summary>
        /// <returns></returns>
        private int JudgeFrom(out string req)
        {
            // Each test below overrides the earlier ones, so the last matching test wins. For
            // example a body containing both "mch_id" and "tradeType" yields 5, and any body
            // containing "thirdOrderNo" yields 11. When nothing matches, the result stays 0 and
            // the request is handled as source 0.
            int result = 0;
            req = "";
            if (Request.InputStream != null)
            {
                //接收请求参数，判断那个支付回调
                req = GetData();

                // Either an "os=ios" or a "notify_id=" substring selects source 1.
                if (req.Contains("os=ios"))
                {
                    result = 1;
                }
                if (req.Contains("notify_id="))
                {
                    result = 1;
                }

                // Unlike most tests, this one reads the parsed form field rather than searching
                // the raw body text.
                if (!string.IsNullOrEmpty(Request.Form["reqReserved"]))
                {
                    result = 2;
                }
                if (req.Contains("sysid="))
                {
                    result = 3;
                }
                if (req.Contains("mch_id"))
                {
                    result = 4;

                }
                if (req.Contains("tradeType"))
                {
                    result = 5;
                }
                if (req.Contains("tradetrace") && req.Contains("wtorderid"))//易生
                {
                    result = 6;
                }
                if (req.Contains("cusid") && req.Contains("appid"))//集团通联支付
                {
                    result = 7;
                }
                if (req.Contains("orgTrace") && req.Contains("bizData"))//易生云收银
                {
                    result = 8;
                }
                if (req.Contains("reqdata"))//光大支付
                {
                    result = 9;
                }
                // Request[] also searches the query string and cookies, so billNo or merOrderId in
                // the URL alone selects 10.
                if (!string.IsNullOrEmpty(Request["billNo"])||!string.IsNullOrEmpty(Request["merOrderId"]))//银联支付平台支付或者退款回调
                {
                    result = 10;
                }
                if (req.Contains("thirdOrderNo"))//统一支付回调
                {
                    result = 11;
                }
                ObteLix.PayInterface.Common common = new ObteLix.PayInterface.Common();
                // The full raw body of every recognised request is logged at level 2.
                common.AddLog("回调参数" + req, 2);
            }
            return result;
        }
        /// <summary>
        /// 记录回掉的参数
        /// </summary>
        /// <param name="dicts"></param>
        private void PrintPostFrom(Dictionary<string, string> dicts)
        {
            // Joins the pairs as "key:value" with commas. For example {a:1, b:2} gives "a:1,b:2",
            // and an empty map logs "".
            string postStr = "";
            foreach (var dict in dicts)
            {
                postStr += dict.Key + ":" + dict.Value + ",";
            }
            if (postStr.Length > 0)
            {
                postStr = postStr.Substring(0, postStr.Length - 1);
            }
            ObteLix.PayInterface.Common common = new ObteLix.PayInterface.Common();
            common.AddLog(postStr);
        }


        #region 加密解密
        /// <summary>
        /// AES加密方法ECB模式
        /// </summary>
        /// <param name="encryptString">待加密的串</param>
        /// <param name="encryptKey">加密密钥</param>
        /// <returns>经过AES加密后的16进制字符串</returns>
        public static string AESEncode_XinEFu(string encryptString, string encryptKey)
        {
            // Null or empty input returns null rather than ciphertext. The key is hex and must
            // decode to 16, 24 or 32 bytes, or setting Key throws. ECB with PKCS7 padding is used,
            // and the output is upper-case hex.
            if (string.IsNullOrEmpty(encryptString))
                return null;
            //Rijndael分组密码算法类，数据块长128位，密钥长度可变，为了与通用的AES数据块大小兼容应该设定为128位
            byte[] bytes = Encoding.UTF8.GetBytes(encryptString);
            System.Security.Cryptography.RijndaelManaged rm = new System.Security.Cryptography.RijndaelManaged
            {
                Key = strToToHexByte(encryptKey),
                Mode = System.Security.Cryptography.CipherMode.ECB,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7
            };
            System.Security.Cryptography.ICryptoTransform cTransform = rm.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            return byteToHexStr(resultArray);
        }
        /// <summary>
        /// AES解码
        /// </summary>
        /// <param name="toDecrypt">待解密的字符串，16进制</param>
        /// <param name="encryptKey">解密密钥</param>
        /// <returns></returns>
        public static string AESDecrypt_XinEFu(string toDecrypt, string encryptKey)
        {
            // Both the key and the ciphertext are hex strings. Bad hex, a wrong key length or bad
            // padding throws to the caller. The plaintext is decoded as UTF-8.
            byte[] keyArray = strToToHexByte(encryptKey);
            byte[] toEncryptArray = strToToHexByte(toDecrypt);
            System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
            rDel.Key = keyArray;
            rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
            rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// 字节数组转16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string byteToHexStr(byte[] bytes)
        {
            // Each byte becomes two upper-case hex digits. For example {0x0A, 0xFF} gives "0AFF".
            // A null array gives "".
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 字符串转16进制字节数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private static byte[] strToToHexByte(string hexString)
        {
            // Spaces are removed first, so "0A FF" becomes "0AFF" and yields {0x0A, 0xFF}. An
            // odd-length string gets a space appended, making its length even. For example "0A1"
            // becomes "0A1 " and its last pair is "1 ".
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        #endregion
    }
}
