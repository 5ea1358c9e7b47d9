/*
 * Places bank QR and H5 payment orders, polls the banks for their outcome, and books paid orders
 * through ChargeDao.AlipayCharge. YouCuQRQWParseQr sends an SM2-encrypted, signed order and
 * inserts a YouCuRedirectLog row. YouCuNotifyRedirect and ZXBankNotifyRedirect later read pending
 * rows from that shared table and query the bank for each. They then update runTimes, returnMsg
 * and, for ZXBankNotifyRedirect, the dBId flag, so that finished rows drop out of their selects.
 * EsayPayParseQr books in the same call instead, and when the first answer is pending it polls
 * through HttpPostYs. Keys, URLs and codes come from system parameter groups, and the log-table
 * SQL runs on connections built from the decrypted ConnectionString app setting.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using WyglClass.Charge;
using SydeBex.Entity.Charge;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 文件名：ChargeBll.cs
    /// 文件功能描述：缴费接口业务处理类
    /// </summary>
    public partial class ChargeBll
    {

        /// <summary>
        /// 中信扫码订单查询
        /// </summary>
        public void ZXBankNotifyRedirect()
        {
            //查询URL
            string zxBankQueryURL = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350209", "1"));
            //私钥
            string zxPrivateKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350209", "2"));
            //公钥
            string zxPublicKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350209", "3"));
            //省公司编号
            string zxChannelId = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350209", "4"));
            //小区编码
            string zxPayItemNo = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350209", "5"));

            //查询超时redirect
            string yucurediSql = "select orderNo,channelId from YouCuRedirectLog with(nolock) where runTimes<10 and dBId=0";

            DataTable yucuredi = new DataTable();

            // The connection string is decrypted from the ConnectionString app setting, and the
            // same SqlConnection object is passed to the select and to each claim update.
            string strSqlYc = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            SqlConnection SqlConnectionYc = new SqlConnection(strSqlYc);

            // Only rows with runTimes below 10 and dBId 0 are read. A row leaves this set when
            // runTimes reaches 10, or while a pass holds it at dBId 1. Rows inserted by
            // YouCuQRQWParseQr store the sub-database ID in dBId, so only those whose ID is 0
            // match here.
            COSystemLib.DataSource.Query(SqlConnectionYc, yucurediSql, null, yucuredi);

            COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();

            if (yucuredi != null && yucuredi.Rows.Count > 0)
            {
                for (int jj = 0; jj < yucuredi.Rows.Count; jj++)
                {
                    string orderNo = COSystemLib.Base.PublicFuction.CNullToStr(yucuredi.Rows[jj]["orderNo"]);
                    // channelId from the row is sent as companyId in the query. A row whose
                    // channelId is empty is claimed by the update below but not queried.
                    string channelId = COSystemLib.Base.PublicFuction.CNullToStr(yucuredi.Rows[jj]["channelId"]);
                    // Marks the row as taken while it is queried. Rows that stay pending are
                    // handed back by the dBId=0 reset in the retry updates below.
                    COSystemLib.Base.ParameterList claim = new COSystemLib.Base.ParameterList();
                    claim.addParameter("@orderNo", SqlDbType.VarChar, 100, orderNo);
                    COSystemLib.DataSource.Execute(SqlConnectionYc, "update YouCuRedirectLog set dBId=1  where runTimes<10 and dBId=0 and orderNo=@orderNo", claim);

                    if (channelId != "")
                    {
                        // Any exception from encryption, the HTTP post, JSON parsing or booking
                        // lands in the catch at the end. That catch counts one attempt and
                        // releases the row.
                        try
                        {
                        #region 订单查询

                        // The business content is built by string concatenation. For example,
                        // order A1 and channel C9 give {"merchantTransNo":"A1","companyId":"C9"}.
                        // This exact string is both encrypted and used as the start of the signed
                        // text.
                        string srcD = "{\"merchantTransNo\":\"" + orderNo + "\",\"companyId\":\"" + channelId + "\"}";
                        // A new SM2 helper is built for each row from the configured key pair in
                        // C1C2C3 mode. The same object later decrypts retContent.
                        CryptoHelper.SM2CryptoUtil ss2 = new CryptoHelper.SM2CryptoUtil(zxPublicKey, zxPrivateKey, CryptoHelper.SM2CryptoUtil.Mode.C1C2C3, false);
                        //加密业务信息获得密文
                        string encrypt = ss2.Encrypt3(srcD);
                        //对业务信息 + 省公司编号 + 小区编码 组成的原文进行加签
                        string needSign = srcD + zxChannelId + zxPayItemNo;
                        string signData = ss2.Sign3(needSign, null);

                        // The envelope carries transCode XSC00003, a local timestamp in the
                        // yyyy-MM-dd HH.mm.ss pattern, the signature and the ciphertext. Only the
                        // signature and the ciphertext depend on the order.
                        string ZXqrjson = "{\"transCode\":\"XSC00003\",\"timeStamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + "\",\"sign\":\"" + signData + "\",\"bizContent\":\"" + encrypt + "\"}";
                        log.LogMessage("中信订单查询请求：" + ZXqrjson);
                        // The raw reply is logged. On the non-success paths it is also what ends
                        // up in returnMsg.
                        string text = COSystemLib.Base.DoHttpPost.DoPostJson(ZXqrjson, zxBankQueryURL);
                        log.LogMessage("中信订单查询返回：" + text);

                        var resultData = Newtonsoft.Json.Linq.JObject.Parse(text);

                        string ReturnData = "";
                        string ySql = "";
                        COSystemLib.Base.ParameterList yParams = null;
                        // retCode AAAAAAA is the only value that leads to decrypting retContent.
                        // Any other code, including a missing one, falls to the final else and
                        // counts one more attempt.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(resultData["retCode"]) == "AAAAAAA")
                        {
                            string suc_text = ss2.Decrypt3(COSystemLib.Base.PublicFuction.CNullToStr(resultData["retContent"]));


                            #region 调用统一缴费支付接口
                            var bckData = Newtonsoft.Json.Linq.JObject.Parse(suc_text);
                            // orderStatus SUCCESS books the payment and FAIL closes the row
                            // without booking. Any other status counts one more attempt.
                            if (COSystemLib.Base.PublicFuction.CNullToStr(bckData["orderStatus"]) == "SUCCESS")
                            {
                                // The order number for booking comes from the decrypted reply,
                                // while the retry update further down keys on the row's own
                                // orderNo.
                                string myOrderNo = COSystemLib.Base.PublicFuction.CNullToStr(bckData["merchantTransNo"]);
                                string out_trade_no = "0";
                                string trade_no = COSystemLib.Base.PublicFuction.CNullToStr(bckData["orderNo"]);
                                string trade_status = "TRADE_SUCCESS";

                                // GetIsUsingDBAccess runs its query again for each paid order and
                                // gives 1 when any sub-connection row exists.
                                int isUsingDBAccess = GetIsUsingDBAccess();

                                string strMessage = "";

                                ChargeDao chargeDao = new ChargeDao();
                                // SquareTypeID defaults to 120. payType 0001 maps to 99 and 0002
                                // to 101, so a reply with payType 0002 is booked with 101, and any
                                // other payType keeps 120.
                                string SquareTypeID = "120";

                                if (COSystemLib.Base.PublicFuction.CNullToStr(bckData["payType"]) == "0001")
                                {
                                    SquareTypeID = "99";
                                }
                                if (COSystemLib.Base.PublicFuction.CNullToStr(bckData["payType"]) == "0002")
                                {
                                    SquareTypeID = "101";
                                }

                                // The order is booked with zero amounts, the bank's orderNo as
                                // trade number and the current time. out_trade_no "0" fills the
                                // argument slot where YouCuNotifyRedirect passes the first
                                // character of the order number.
                                ReturnData = chargeDao.AlipayCharge(myOrderNo, 0, "",
                                    "", new decimal(0), trade_no, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    trade_status, new decimal(0), SquareTypeID, isUsingDBAccess, "", "", out_trade_no, "", "", 1, 0, 0, "", out strMessage);

                                if (ReturnData == "1000")
                                {
                                    // Setting runTimes=10 takes the row permanently out of the
                                    // select above. This happens only when the booking returned
                                    // "1000". Any other booking result counts as one more
                                    // attempt and releases the row with dBId=0.
                                    ySql = "update YouCuRedirectLog set runTimes=10,returnMsg='" + SqlEscape(ReturnData) + "|" + SqlEscape(suc_text) + "' where orderNo='" + SqlEscape(myOrderNo) + "'";
                                }
                                else
                                {
                                    ySql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg=@returnMsg where orderNo=@orderNo";
                                    yParams = YouCuRedirectLogParams(orderNo, ReturnData + "|" + suc_text);
                                }

                            }
                            else if (COSystemLib.Base.PublicFuction.CNullToStr(bckData["orderStatus"]) == "FAIL")
                            {
                                // FAIL sets runTimes to 10, so the row is never selected again.
                                // ReturnData is still empty at this point, so returnMsg becomes
                                // "|" followed by the decrypted reply.
                                ySql = "update YouCuRedirectLog set runTimes=10,returnMsg='" + SqlEscape(ReturnData) + "|" + SqlEscape(suc_text) + "' where orderNo='" + SqlEscape(orderNo) + "'";
                            }
                            else
                            {
                                // An unrecognised status stores the raw bank reply rather than the
                                // decrypted text, and dBId goes back to 0 so the next pass retries
                                // the row.
                                ySql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg='" + SqlEscape(text) + "' where orderNo='" + SqlEscape(orderNo) + "'";
                            }
                            #endregion
                        }
                        else
                        {
                            // A row that keeps failing is retried on each pass until runTimes
                            // reaches 10. For example, ten failed passes take it from 0 to 10, and
                            // then the select no longer returns it.
                            ySql = "update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg='" + SqlEscape(text) + "' where orderNo='" + SqlEscape(orderNo) + "'";
                        }

                        // Every path above sets ySql.
                        if (ySql != "")
                        {
                            // yParams is null for the statements built as strings. It is set only
                            // for the parameterised retry after a booking result other than 1000.
                            EditYouCuRedirectLog(ySql, yParams);
                        }
                        #endregion
                        }
                        catch (Exception ex)
                        {
                            log.LogMessage("中信订单查询异常：" + ex.Message);
                            // The exception message is bound as a parameter. The row is released
                            // and its attempt counted even when the failure happened partway
                            // through the request.
                            EditYouCuRedirectLog("update YouCuRedirectLog set runTimes=runTimes+1,dBId=0,returnMsg=@returnMsg where orderNo=@orderNo", YouCuRedirectLogParams(orderNo, ex.Message));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 邮储H5订单查询
        /// </summary>
        public void YouCuNotifyRedirect()
        {
            //查询URL
            string youCuQueryURL = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "1"));
            //私钥
            string youCuPrivateKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "2"));
            //公钥
            string youCuPublicKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "3"));
            //省公司编号
            string youCuChannelId = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "4"));
            //小区编码
            string youCuPayItemNo = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "5"));

            //查询超时redirect
            string yucurediSql = "select orderNo,runTimes from YouCuRedirectLog with(nolock) where returnMsg not like '1000%'";

            DataTable yucuredi = new DataTable();

            string strSqlYc = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            System.Data.SqlClient.SqlConnection SqlConnectionYc = new System.Data.SqlClient.SqlConnection(strSqlYc);

            // Every row whose returnMsg does not start with 1000 is read, whatever its runTimes or
            // dBId. A row leaves this set only when returnMsg gains a 1000 prefix, from a booking
            // result or from the cap below. A NULL returnMsg does not satisfy NOT LIKE, so such
            // rows are not read.
            COSystemLib.DataSource.Query(SqlConnectionYc, yucurediSql, null, yucuredi);

            COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();

            if (yucuredi != null && yucuredi.Rows.Count > 0)
            {
                for (int jj = 0; jj < yucuredi.Rows.Count; jj++)
                {
                    string orderNo = COSystemLib.Base.PublicFuction.CNullToStr(yucuredi.Rows[jj]["orderNo"]);
                    int runTimes = COSystemLib.Base.PublicFuction.CNullToInt(yucuredi.Rows[jj]["runTimes"]);

                    // After 200 attempts the row is retired without a bank query by prefixing 1000
                    // to its returnMsg. For example, "|abc" becomes "1000|abc", which the select
                    // above excludes.
                    if (runTimes >= 200)
                    {
                        string ySql = "update YouCuRedirectLog set returnMsg='1000'+returnMsg where orderNo='" + SqlEscape(orderNo) + "'";
                        EditYouCuRedirectLog(ySql);
                    }
                    else
                    {
                        #region 订单查询
                        Newtonsoft.Json.Linq.JObject qrjson = new Newtonsoft.Json.Linq.JObject();

                        Newtonsoft.Json.Linq.JObject head = new Newtonsoft.Json.Linq.JObject();
                        head.Add("version", "1.0.0");
                        head.Add("trancode", "confirm");
                        // GuidTo16String gives each query its own message ID.
                        head.Add("msgId", GuidTo16String());
                        head.Add("channelId", youCuChannelId);

                        qrjson.Add("head", head);

                        Newtonsoft.Json.Linq.JObject body = new Newtonsoft.Json.Linq.JObject();
                        body.Add("payItemNo", youCuPayItemNo);
                        // The order number is sent exactly as stored in the log row, including its
                        // sub-database prefix.
                        body.Add("orderNo", orderNo);

                        body.Add("extends1", "");
                        body.Add("extends2", "");
                        body.Add("extends3", "");
                        body.Add("extends4", "");

                        qrjson.Add("body", body);

                        string sendParams = Newtonsoft.Json.JsonConvert.SerializeObject(qrjson);
                        log.LogMessage("邮储订单查询请求明文：" + sendParams);

                        // Unlike ZXBankNotifyRedirect, this helper runs in C1C3C2 mode, and the
                        // signature covers the ciphertext rather than the plaintext.
                        CryptoHelper.SM2CryptoUtil ss2 = new CryptoHelper.SM2CryptoUtil(youCuPublicKey, youCuPrivateKey, CryptoHelper.SM2CryptoUtil.Mode.C1C3C2, true);
                        ////加密业务信息获得密文
                        string encrypt = ss2.Encrypt2(sendParams);

                        ////对密文进行加签
                        string signData = ss2.Sign2(encrypt, null);
                        // The request body is the signature and the ciphertext joined by the |+|
                        // separator, posted as text/xml.
                        string qrjson2 = signData + "|+|" + encrypt;

                        log.LogMessage("邮储订单查询请求加签后报文：" + qrjson2);

                        string text = COSystemLib.Base.DoHttpPost.DoPost(qrjson2, youCuQueryURL, "text/xml");
                        log.LogMessage("邮储订单查询返回：" + text);

                        //加密原文,返回值格式为：base64(sm3(明文信息))+base64(c1+c3+c2)

                        string respData = text;
                        // The response has the form sign|+|ciphertext. Empty pieces are dropped,
                        // so a reply without a ciphertext part counts as one more attempt.
                        string[] respDataSple = respData.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);
                        if (respDataSple.Length < 2)
                        {
                            // This path leaves dBId untouched and stores "|" plus the raw reply,
                            // so the row stays selectable and is queried again on the next pass.
                            EditYouCuRedirectLog("update YouCuRedirectLog set runTimes=runTimes+1,returnMsg=@returnMsg where orderNo=@orderNo", YouCuRedirectLogParams(orderNo, "|" + respData));
                            continue;
                        }
                        string sign = respDataSple[0];
                        // The second piece is decrypted with the same helper that encrypted the
                        // request, and the plaintext is expected to be JSON with a body object.
                        string mess = ss2.Decrypt2(respDataSple[1]);
                        log.LogMessage("邮储订单查询返回明文：" + mess);

                        var retData = Newtonsoft.Json.Linq.JObject.Parse(mess);

                        string ReturnData = "";
                        // orderStatus 02 is the only status that books. For any other status
                        // ReturnData stays empty, returnMsg becomes "|" plus the decrypted reply,
                        // and the row is queried again.
                        if (COSystemLib.Base.PublicFuction.CNullToStr(retData["body"]["orderStatus"]) == "02")
                        {
                            #region 调用统一缴费支付接口
                            string orderno = COSystemLib.Base.PublicFuction.CNullToStr(retData["body"]["orderNo"]);
                            // The first character is the sub-database ID that YouCuQRQWParseQr put
                            // in front, and the rest is the charge order number. For example,
                            // 7A123 gives monthHouse 7 and order A123.
                            string monthHouse = orderno.Substring(0, 1);
                            orderno = orderno.Substring(1);//去掉前面的0或7

                            string myOrderNo = orderno;
                            string trade_no = myOrderNo;
                            string trade_status = "TRADE_SUCCESS";

                            int isUsingDBAccess = GetIsUsingDBAccess();

                            string strMessage = "";

                            ChargeDao chargeDao = new ChargeDao();
                            // Every order booked by this job uses square type 201. monthHouse is
                            // passed in the slot where ZXBankNotifyRedirect passes "0".
                            ReturnData = chargeDao.AlipayCharge(orderno, 0, "",
                                "", new decimal(0), trade_no, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                trade_status, new decimal(0), "201", isUsingDBAccess, "", "", monthHouse, "", "", 1, 0, 0, "", out strMessage);
                            #endregion
                        }

                        // runTimes rises by one on this path whatever happened. A booking result
                        // of 1000 gives a returnMsg of "1000|{...}", which takes the row out of
                        // the select. An empty result leaves "|{...}", and the row is queried
                        // again.
                        string ySql = "update YouCuRedirectLog set runTimes=runTimes+1,returnMsg='" + SqlEscape(ReturnData) + "|" + SqlEscape(mess) + "' where orderNo='" + SqlEscape(orderNo) + "'";
                        EditYouCuRedirectLog(ySql);

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// 更新邮储redirectlog
        /// </summary>
        /// <param name="sql"></param>
        private void EditYouCuRedirectLog(string sql, COSystemLib.Base.ParameterList pl = null)
        {
            // Each call builds a fresh connection from the decrypted ConnectionString app setting.
            // It executes the statement with the optional parameter list, which stays null for
            // statements built by concatenation.
            string strSqlYc = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString());
            System.Data.SqlClient.SqlConnection SqlConnectionYc = new System.Data.SqlClient.SqlConnection(strSqlYc);
            COSystemLib.DataSource.Execute(SqlConnectionYc, sql, pl);
        }

        private static COSystemLib.Base.ParameterList YouCuRedirectLogParams(string orderNo, string returnMsg)
        {
            // orderNo is bound as VarChar of size 100 and returnMsg as NVarChar with size 0. The
            // names match the @orderNo and @returnMsg placeholders used by the callers.
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@orderNo", SqlDbType.VarChar, 100, orderNo);
            pl.addParameter("@returnMsg", SqlDbType.NVarChar, 0, returnMsg);
            return pl;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Each single quote is doubled so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil. null turns into an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        public int GetIsUsingDBAccess()
        {

            int isUsingDBAccess = 0;
            string strQuery = "SELECT * FROM Wygl_System_SubConnConfig";
            System.Data.DataTable dt = new System.Data.DataTable();
            // This Query overload takes no connection argument, unlike the log-table calls above.
            COSystemLib.DataSource.Query(strQuery, null, dt);
            // Any row in Wygl_System_SubConnConfig switches the flag to 1, and an empty result
            // leaves it at 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                isUsingDBAccess = 1;
            }

            return isUsingDBAccess;
        }

        /// <summary>
        /// 邮储H5 信息录入
        /// </summary>
        /// <param name="o">请求参数</param>
        /// <returns>返回J Son数据</returns>
        public ResponseData YouCuQRQWParseQr(EsayPayParseQrRequestEntity o, int isUsingDBAccess)
        {
            // The response starts as success 0000 and is switched to 4000 with the exception
            // message if any step below throws.
            ResponseData oResponse = new ResponseData();
            oResponse.Record = new List<object>();
            oResponse.NWRespCode = "0000";
            oResponse.NWErrMsg = "处理成功！";

            try
            {
                string youCuhttpURL = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "1"));
                string youCuPrivateKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "2"));
                string youCuPublicKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "3"));
                string youCuChannelId = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "4"));

                string youCuPayItemNo = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "5"));

                // PayAmount is turned into the smallest currency unit by multiplying by 100 and
                // formatting without decimals, so 12.34 becomes 1234.
                string youCuPayAmount = (o.PayAmount * 100).ToString("0");

                string appId = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "6"));
                string notifyUrl = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "7"));
                string backUrl = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("30350208", "8"));

                // The sub-database ID is concatenated in front of OutTradeNo, so ID 7 and order
                // A123 give 7A123. YouCuNotifyRedirect strips the first character back off when
                // booking.
                int dBId = SubDBIDByPrecinctShortName(o.PrecinctShortName);
                string orderNoJS = dBId + o.OutTradeNo;//前面加上分库ID

                Newtonsoft.Json.Linq.JObject qrjson = new Newtonsoft.Json.Linq.JObject();

                Newtonsoft.Json.Linq.JObject head = new Newtonsoft.Json.Linq.JObject();
                head.Add("version", "1.0.0");
                head.Add("trancode", "qrcodePayOrder");
                head.Add("msgId", GuidTo16String());
                head.Add("channelId", youCuChannelId);

                qrjson.Add("head", head);

                Newtonsoft.Json.Linq.JObject body = new Newtonsoft.Json.Linq.JObject();

                body.Add("appId", appId);
                //D借记
                body.Add("payMode", "D");
                body.Add("payItemNo", youCuPayItemNo);

                body.Add("orderNo", orderNoJS);
                body.Add("openId", "");
                body.Add("userNo", "");

                body.Add("oweAmt", youCuPayAmount);
                body.Add("orderDesc", COSystemLib.Base.PublicFuction.CNullToStr(o.Remark));
                body.Add("notifyUrl", notifyUrl);
                body.Add("backUrl", backUrl);
                body.Add("tradeTime", DateTime.Now.ToString("yyyyMMddHHmmss"));
                //CODE置空，H5为1，APP为2
                body.Add("accessMethod", "1");

                body.Add("merchantNo", "");
                body.Add("input1", "");
                body.Add("input2", "");
                body.Add("input3", "");
                body.Add("input4", "");
                body.Add("input5", "");

                qrjson.Add("body", body);

                string sendParams = Newtonsoft.Json.JsonConvert.SerializeObject(qrjson);
                COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();
                log.LogMessage("邮储H5请求明文：" + sendParams);

                // The keys come from the same parameter group 30350208 as YouCuNotifyRedirect,
                // with the same mode and the same sign-over-ciphertext scheme.
                CryptoHelper.SM2CryptoUtil ss2 = new CryptoHelper.SM2CryptoUtil(youCuPublicKey, youCuPrivateKey, CryptoHelper.SM2CryptoUtil.Mode.C1C3C2, true);
                ////加密业务信息获得密文
                string encrypt = ss2.Encrypt2(sendParams);

                ////对密文进行加签
                string signData = ss2.Sign2(encrypt, null);
                //Sign|+|加密报文
                string qrjson2 = signData + "|+|" + encrypt;

                log.LogMessage("邮储H5请求加签后报文：" + qrjson2);

                string text = COSystemLib.Base.DoHttpPost.DoPost(qrjson2, youCuhttpURL, "text/xml");
                log.LogMessage("邮储H5返回：" + text);
                //加密原文,返回值格式为：base64(sm3(明文信息))+base64(c1+c3+c2)

                string respData = text;

                // A reply without a |+| separator or without a ciphertext part makes the index
                // below throw. That throw ends in the 4000 catch and skips the log insert.
                string[] respDataSple = respData.Split(new string[] { "|+|" }, StringSplitOptions.RemoveEmptyEntries);
                string sign = respDataSple[0];
                string mess = ss2.Decrypt2(respDataSple[1]);
                var resultData = Newtonsoft.Json.Linq.JObject.Parse(mess);

                // The decrypted bank JSON is returned as the single record.
                oResponse.Record.Add(resultData);
                oResponse.RecordCount = 1;

                //插入邮储log表
                string strYouCuRedirect = "insert into YouCuRedirectLog(channelId,payItemNo,orderNo,createTime,runTimes,returnMsg,dBId)"
                    + "VALUES('" + SqlEscape(youCuChannelId) + "','" + SqlEscape(youCuPayItemNo) + "','" + SqlEscape(orderNoJS) + "',getdate(),0,'','" + dBId + "')";
                // The log row is inserted only after a reply was decrypted and parsed, with
                // runTimes 0 and an empty returnMsg so that YouCuNotifyRedirect reads it. dBId
                // receives the sub-database ID, and ZXBankNotifyRedirect reads only rows whose
                // dBId is 0.
                AddYouCuRedirectLog(strYouCuRedirect);
            }
            catch (Exception ex)
            {
                oResponse.NWRespCode = "4000";
                oResponse.NWErrMsg = "邮储H5处理失败：" + ex.Message;
            }
            return oResponse;
        }

        /// <summary>
        /// 易生支付 信息录入
        /// </summary>
        /// <param name="o">请求参数</param>
        /// <returns>返回J Son数据</returns>
        public ResponseData EsayPayParseQr(EsayPayParseQrRequestEntity o, int isUsingDBAccess)
        {
            ResponseData oResponse = new ResponseData();
            oResponse.Record = new List<object>();
            oResponse.NWRespCode = "0000";
            oResponse.NWErrMsg = "处理成功！";

            try
            {
                // InitParamStr supplies cusid, key and appid for the precinct. A missing entry
                // makes the dictionary indexer throw, which the outer catch reports as 4000.
                Dictionary<string, string> dd = InitParamStr(o.PrecinctShortName);
                string cusid = COSystemLib.Base.PublicFuction.CNullToStr(dd["cusid"]);
                string key = COSystemLib.Base.PublicFuction.CNullToStr(dd["key"]);
                string privateKey = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151099", "4"));
                string appid = COSystemLib.Base.PublicFuction.CNullToStr(dd["appid"]);

                // orgTrace joins the first four and last four characters of cusid, a 14-digit
                // timestamp with a 12-hour hour field, and a number from 100000 to 999999. For
                // example, cusid 1234567890 starts it with 12347890. A cusid shorter than four
                // characters throws here, before the empty check below.
                string orgTrace = cusid.Substring(0, 4) + cusid.Substring(cusid.Length - 4) + DateTime.Now.ToString("yyyyMMddhhmmss") + new Random().Next(100000, 999999);
                string esayURL = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151099", "1"));
                string orderURL = COSystemLib.Base.PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151099", "5"));

                // When a required setting is empty the method returns 4000 without any HTTP call.
                // orderURL is checked only when the branch below needs it.
                if (cusid == "" || key == "" || privateKey == "" || esayURL == "")
                {
                    oResponse.NWRespCode = "4000";
                    oResponse.NWErrMsg = "处理失败：必要参数不能为空";
                    return oResponse;
                }

                //包牌公司走第二地址
                if (COSystemLib.Ado.SystemCompany.Company.CompanyID == 258)
                {
                    // For company ID 258 only, the order's PayChannel is looked up. When it is 105
                    // the request goes to the second configured address. If no order matches,
                    // PayChannel stays empty and the first address is kept.
                    string getPayChaNoSql = @"select isnull(b.PayChannel,'') PayChannel
from Wygl_Charge_Orders a with(nolock)
inner join Wygl_Charge_AliPay b with(nolock) on a.ID=b.OrderID
where OrderNo='{0}'";

                    getPayChaNoSql = string.Format(getPayChaNoSql, SqlEscape(o.OutTradeNo));

                    DataTable PayChannelDT = new DataTable();

                    COSystemLib.DataSource.Query(getPayChaNoSql, null, PayChannelDT);

                    string PayChannelData = "";

                    if (PayChannelDT != null && PayChannelDT.Rows.Count > 0)
                    {
                        PayChannelData = COSystemLib.Base.PublicFuction.CNullToStr(PayChannelDT.Rows[0][0]);
                    }

                    if (PayChannelData == "105")
                    {
                        if (orderURL == "")
                        {
                            oResponse.NWRespCode = "4000";
                            oResponse.NWErrMsg = "处理失败：必要参数第二地址不能为空";
                            return oResponse;
                        }

                        esayURL = orderURL;
                    }
                }

                string tradeAmt = (o.PayAmount * 100).ToString("0");
                // The signed text lists authCode, orderInfo and tradeAmt in that order with the
                // raw values, the same three values that go into the data object below.
                string source = "authCode=" + o.AuthCode + "&orderInfo=" + o.Remark + "&tradeAmt=" + tradeAmt;

                // SHA256withRSA2 signs the text with the private key from parameter group
                // 3035151099, item 4.
                string sign = ChargePoints.SHA256withRSA2(source, privateKey);

                //===============支付请求===============

                string packageData = "";
                //组装QR请求参数
                EsayQrData data = new EsayQrData { authCode = o.AuthCode, orderInfo = o.Remark, tradeAmt = tradeAmt };
                // cusid is sent as orgId, key as orgMercode and appid as orgTermno, with signType
                // RSA2.
                EsayQr qr = new EsayQr { data = data, orgId = cusid, orgMercode = key, orgTermno = appid, orgTrace = orgTrace, sign = sign, signType = "RSA2" };

                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(qr);

                COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();
                log.LogMessage("易生支付请求：" + jsonStr);

                // The certificate callback and the protocol flags are process-wide
                // ServicePointManager settings. Each call adds another copy of the handler.
                System.Net.ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertificateValidate);

                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
                    System.Net.SecurityProtocolType.Tls11 |
                    System.Net.SecurityProtocolType.Tls12;

                // The payment is posted as UTF-8 JSON to the chosen base address plus
                // /standard/scanPay.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(esayURL + "/standard/scanPay");
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json;";
                // 将设置参数转为字节流  
                byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(jsonStr);
                httpWebRequest.ContentLength = requestBytes.Length;
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();

                HttpWebResponse httpWebResponse;
                try
                {
                    httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                }
                catch (System.Net.WebException webEx)
                {
                    // An HTTP error status still yields the server's body through
                    // WebException.Response. When there is no response at all, Response is null
                    // and reading the stream below throws into the outer catch.
                    httpWebResponse = (HttpWebResponse)webEx.Response;
                }

                //解析服务端返回的json信息
                StreamReader sr1 = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                packageData = sr1.ReadToEnd();

                log.LogMessage("易生支付返回：" + packageData);
                sr1.Close();
                sr1.Dispose();
                httpWebResponse.Close();
                httpWebRequest.Abort();
                httpWebRequest = null;

                // The whole reply is parsed and returned as the record, even when the codes below
                // mark the call as failed.
                var resultData = Newtonsoft.Json.Linq.JObject.Parse(packageData);
                oResponse.Record.Add(resultData);
                oResponse.RecordCount = 1;

                ChargeDao chargeDao = new ChargeDao();
                try
                {
                    string sysRetcode = COSystemLib.Base.PublicFuction.CNullToStr(resultData["sysRetcode"]);
                    // Any sysRetcode other than 000000 returns 4000 without booking.
                    if (sysRetcode != "000000")
                    {
                        oResponse.NWRespCode = "4000";
                        oResponse.NWErrMsg = "处理失败：调用接口失败";
                    }
                    else
                    {
                        // finRetcode "00" goes into the booking branch, "99" starts the polling
                        // loop, and any other code is reported as a failure.
                        string QuickPayResultCode = COSystemLib.Base.PublicFuction.CNullToStr(resultData["data"]["finRetcode"]);

                        //成功的就直接入库并返回每成功的进入20秒超时再查询一次，失败的继续查询
                        if (QuickPayResultCode == "00")
                        {
                            //金额入库
                            string pcTrace = COSystemLib.Base.PublicFuction.CNullToStr(resultData["data"]["pcTrace"]);

                            string strMessage = "";

                            string monthHouse = "";
                            if (string.IsNullOrEmpty(pcTrace))
                            {
                                monthHouse = COSystemLib.Base.PublicFuction.CNullToStr(o.SquareTypeID);
                            }
                            else
                            {
                                // monthHouse is the square type passed to AlipayCharge. It is the
                                // request's SquareTypeID when pcTrace is empty, otherwise 217 when
                                // pcTrace starts with 420 and 215 for any other prefix, so pcTrace
                                // 420123 gives 217.
                                monthHouse = pcTrace.Substring(0, 3) == "420" ? "217" : "215";
                            }

                            // The booking uses o.OutTradeNo as the order and pcTrace as the trade
                            // number, with zero amounts and the current time.
                            string ReturnData = chargeDao.AlipayCharge(o.OutTradeNo, 0, "",
                                       new decimal(0), pcTrace, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                       "TRADE_SUCCESS", new decimal(0), monthHouse, isUsingDBAccess, o.PrecinctShortName, "", "0", "", "", "", new decimal(0), out strMessage);

                        }
                        else if (QuickPayResultCode != "99")
                        {
                            oResponse.NWRespCode = "4000";
                            oResponse.NWErrMsg = "处理失败：支付失败";
                        }
                        else
                        {
                            //这里都是查询未支付的

                            //继续查询15次，只要有成功就ok
                            EsayQrData2 data2 = new EsayQrData2 { oriOrgTrace = orgTrace };
                            // The query reuses the merchant fields, and its data names the
                            // original payment trace as oriOrgTrace. Its signature is replaced
                            // below by one over that field alone.
                            EsayQr2 qr2 = new EsayQr2 { orgId = cusid, orgMercode = key, orgTermno = appid, orgTrace = orgTrace, sign = sign, signType = "RSA2", data = data2 };

                            //获得签名
                            string source2 = "oriOrgTrace=" + orgTrace;
                            string sign2 = ChargePoints.SHA256withRSA2(source2, privateKey);
                            //修改签名
                            qr2.sign = sign2;

                            // Up to 15 queries are made, each after a 21-second sleep, so a
                            // pending payment can hold the calling thread for about 315 seconds.
                            // Each query gets a newly generated orgTrace, while oriOrgTrace and
                            // the signature keep the first payment's trace.
                            for (int i = 1; i <= 15; i++)
                            {
                                orgTrace = cusid.Substring(0, 4) + cusid.Substring(cusid.Length - 4) + DateTime.Now.ToString("yyyyMMddhhmmss") + new Random().Next(100000, 999999);

                                //重新更改订单号
                                qr2.orgTrace = orgTrace;

                                string jsonStr2 = Newtonsoft.Json.JsonConvert.SerializeObject(qr2);

                                //查询时间隔20秒，因为扫码比较慢
                                System.Threading.Thread.Sleep(21000);

                                string httpText2 = HttpPostYs(jsonStr2, esayURL);

                                var resultData2 = Newtonsoft.Json.Linq.JObject.Parse(httpText2);
                                // A reply without a data part makes this lookup throw into the
                                // inner catch, which ends the polling with 4000.
                                string QuickPayResultCode2 = COSystemLib.Base.PublicFuction.CNullToStr(resultData2["data"]["finRetcode"]);
                                if (QuickPayResultCode2 == "00")
                                {
                                    //金额入库
                                    string pcTrace = COSystemLib.Base.PublicFuction.CNullToStr(resultData2["data"]["pcTrace"]);

                                    string monthHouse = "";
                                    if (string.IsNullOrEmpty(pcTrace))
                                    {
                                        monthHouse = COSystemLib.Base.PublicFuction.CNullToStr(o.SquareTypeID);
                                    }
                                    else
                                    {
                                        monthHouse = pcTrace.Substring(0, 3) == "420" ? "217" : "215";
                                    }

                                    string strMessage = "";
                                    string ReturnData = chargeDao.AlipayCharge(o.OutTradeNo, 0, "",
                                               new decimal(0), pcTrace, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                               "TRADE_SUCCESS", new decimal(0), monthHouse, isUsingDBAccess, o.PrecinctShortName, "", "0", "", "", "", new decimal(0), out strMessage);

                                    // On success the record list is replaced so the caller sees
                                    // the query reply instead of the pending one. If none of the
                                    // 15 queries returns 00, the method returns 0000 with the
                                    // original reply as its record.
                                    oResponse.Record = new List<object>();
                                    oResponse.Record.Add(resultData2);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    oResponse.NWRespCode = "4000";
                    oResponse.NWErrMsg = "处理失败：" + ex.Message;
                }
            }
            catch (Exception ex)
            {
                oResponse.NWRespCode = "4000";
                oResponse.NWErrMsg = "处理失败：" + ex.Message;
            }
            return oResponse;
        }

        /// <summary>
        /// Posts the query JSON to the base address plus /standard/tradeQuery with the same TLS
        /// settings and error-body handling as the payment call. It returns the raw body for the
        /// caller to parse and adds the certificate handler again on every call.
        /// </summary>
        public string HttpPostYs(string qrJson, string esayURL)
        {
            string resultStr = "";
            string jsonStr = qrJson;

            COSystemLib.Log.ILogger log = new COSystemLib.Log.DBLogger();
            log.LogMessage("易生查询支付请求：" + jsonStr);

            System.Net.ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertificateValidate);

            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls |
                System.Net.SecurityProtocolType.Tls11 |
                System.Net.SecurityProtocolType.Tls12;

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(esayURL + "/standard/tradeQuery");
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json;";
            // 将设置参数转为字节流  
            byte[] requestBytes = System.Text.Encoding.UTF8.GetBytes(jsonStr);
            httpWebRequest.ContentLength = requestBytes.Length;
            Stream requestStream = httpWebRequest.GetRequestStream();
            requestStream.Write(requestBytes, 0, requestBytes.Length);
            requestStream.Close();

            HttpWebResponse httpWebResponse1;
            try
            {
                httpWebResponse1 = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (System.Net.WebException webEx)
            {
                httpWebResponse1 = (HttpWebResponse)webEx.Response;
            }

            //解析服务端返回的json信息
            StreamReader sr2 = new StreamReader(httpWebResponse1.GetResponseStream(), System.Text.Encoding.UTF8);
            resultStr = sr2.ReadToEnd();

            log.LogMessage("易生查询支付返回：" + resultStr);
            sr2.Close();
            sr2.Dispose();
            httpWebResponse1.Close();
            httpWebRequest.Abort();
            httpWebRequest = null;

            return resultStr;
        }

        /// <summary>
        /// 远程证书验证方法。
        /// </summary>
        /// <param name="sender">同上一方法。</param>
        /// <param name="cert">服务器端的身份验证证书。</param>
        /// <param name="chain">提供 X509 证书的链类，用于失败的时候做为用户提示信息的一部分。</param>
        /// <param name="error">SSL 策略相关错误枚举。</param>
        /// <returns>证书没有策略错误时返回 true。</returns>
        static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // Any policy error, such as a name mismatch or an untrusted chain, rejects the
            // connection. The request then fails with a WebException that carries no response.
            return error == SslPolicyErrors.None;
        }
    }
}
