/*
 * Sends notices after a payment order and requests electronic invoices. AlipaySendMail reads the
 * notice rows for an order and bill and joins their non-empty Content values with semicolons into
 * one body. It then routes that body by PushType: as mail to each comma-separated address, as two
 * inbox messages to each listed account, or as one message to every user bound to the house.
 * AlipayPayMessage reads one order's payment details, builds a JSON body and posts it through
 * DoPostJson to the URL stored with that order. The three Signature methods each pass a bill to a
 * different invoice class's CreateBill with fixed extra arguments.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Obtelix.ElecInvoice;

namespace WyglClass.Charge
{
    public partial class ChargeDao
    {
        #region 方法集合
        /// <summary>
        /// 发送推送邮件
        /// </summary>
        /// <param name="orderno"></param>
        public void AlipaySendMail(string orderno, string billno)
        {
            // Any exception from the lookups or sends is caught and not passed on, so the caller
            // sees no failure, and once a send throws, the remaining recipients in that loop are
            // not reached.
            try
            {
                COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                pl.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, orderno);
                pl.addParameter("@BillNo", System.Data.SqlDbType.VarChar, 100, billno);
                System.Data.DataTable dt = new System.Data.DataTable();
                // The procedure returns one row per notice line. Header fields such as PushType,
                // Subject, Email, Account and HouseID are read from the first row only.
                COSystemLib.DataSource.RunProc("Charge_API_GetMailInfo", pl, dt);
                if (dt.Rows.Count > 0)
                {
                    //接收规则 1、业主 2、邮箱 3、用户
                    int PushType = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["PushType"]);
                    string Subject = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Subject"]);

                    string BillNo = string.Empty; 

                    // Joins each non-empty Content into one body, e.g. rows "A", "", "B" give
                    // "A;B;" before the trailing separator is trimmed.
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        if (COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Content"])!="")
                        {
                            BillNo += COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["Content"]) + ";";
                        }
                    }

                    // When every row's Content is empty the body stays empty and nothing is sent
                    // for any push type.
                    if (BillNo.Length > 0)
                    {
                        // Removes the final ';' added by the loop; the length check above ensures
                        // there is one to remove.
                        BillNo = BillNo.Substring(0, BillNo.Length - 1);

                        //邮箱可能有多个接受人，需循环遍历。
                        if (PushType == 2)
                        {
                            string Email = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Email"]);
                            // The '@' check covers the whole field rather than each part, so once
                            // it passes, every comma-separated part is sent to.
                            if (Email.Contains("@"))
                            {
                                foreach (string el in Email.Split(','))
                                {
                                    //发送邮件接口。
                                    new COSystemLib.Ado.SystemOperationLog().add("移动端缴款推送邮箱:" + BillNo);
                                    code = new COSystemLib.Tools.Mail().SendMail(el, Subject, BillNo);
                                }
                            }
                        }

                        if (PushType == 3)
                        {
                            string Account = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Account"]);
                            // Each comma-separated account is looked up, and accounts with no
                            // matching user (findUserID returns 0) are skipped.
                            foreach (string el in Account.Split(','))
                            {
                                long userid = findUserID(el);
                                if (userid > 0)
                                {
                                    // A found user gets two messages, one keyed by user ID and one
                                    // keyed by the account string, both stamped with the current
                                    // local time in yyyy-MM-dd HH:mm:ss form.
                                    MsgInsert(Subject, BillNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userid);
                                    MsgInsert2(Subject, BillNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), el);
                                }
                            }
                        }

                        if (PushType == 1)
                        {
                            //查询已经绑定的业主姓名、手机号
                            COSystemLib.Base.ParameterList pl2 = new COSystemLib.Base.ParameterList();
                            // HouseID from the first notice row selects the users bound to that
                            // house.
                            pl2.addParameter("@HouseID", System.Data.SqlDbType.VarChar, 8, COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["HouseID"]));
                            System.Data.DataTable dt2 = new System.Data.DataTable();
                            COSystemLib.DataSource.RunProc("Charge_API_ServiceRelation", pl2, dt2);
                            // The first column of each returned row is taken as a user ID. Each
                            // row gets one message, and no account-keyed second message is sent
                            // for this push type.
                            for (int i = 0; i < dt2.Rows.Count; i++)
                            {
                                MsgInsert(Subject, BillNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), COSystemLib.Base.PublicFuction.CNullToInt64(dt2.Rows[i][0]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the UserID of the first System_Users row whose Account matches, or 0 when none
        /// does; a null account is sent as an empty string.
        /// </summary>
        public long findUserID(string Account) {
            long UserID = 0;
            // NOLOCK reads without taking shared locks, so an uncommitted row can be returned.
            string SQLString = " SELECT UserID FROM System_Users WITH(NOLOCK) WHERE Account=@Account ";
            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            pl.addParameter("@Account", System.Data.SqlDbType.VarChar, 100, Account ?? string.Empty);
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(SQLString, pl, dt);
            if (dt.Rows.Count > 0)
            {
                UserID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return UserID;
        }

        /// <summary>
        /// 发送推送信息若成功则推送一次性缴费记录
        /// 失败不用理会
        /// </summary>
        /// <param name="orderno"></param>
        public void AlipayPayMessage(string orderno)
        {
            // Failures are logged with the order number instead of being rethrown.
            try
            {
                COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                pl.addParameter("@OrderNo", System.Data.SqlDbType.VarChar, 100, orderno);
                System.Data.DataTable dt = new System.Data.DataTable();
                // Only the first returned row is used, and it also supplies the target URL for the
                // post.
                COSystemLib.DataSource.RunProc("Charge_API_GetPayMessage", pl, dt);
                if (dt.Rows.Count > 0)
                {
                    string payNo            = orderno;
                    string houseName        = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseName"]);
                    string houseId          = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["HouseID"]);
                    string PrecinctName     = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["PrecinctName"]);
                    // All values, including count and amount, are written into the body as JSON
                    // strings.
                    string payMonthNum      = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Num"]);
                    string payAmount        = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OrderAmount"]);
                    string payTime          = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["OrderPayTime"]);
                    string remark           = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ChargeItemName"]);
                    string url              = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["Url"]);

                    // url is used as the post target and is not part of the body; remark carries
                    // the charge item name.
                    string sJson = "{\"payNo\": \"" + payNo + "\", "
                                                    + "\"houseName\": \"" + houseName + "\","
                                                    + "\"houseId\": \"" + houseId + "\", "
                                                    + "\"precinctShortName\": \"" + PrecinctName + "\", "
                                                    + "\"payMonthNum\": \"" + payMonthNum + "\", "
                                                    + "\"payAmount\": \"" + payAmount + "\","
                                                    + "\"payTime\": \"" + payTime + "\", "
                                                    + "\"remark\":\"" + remark + "\"}";
                    // Both the request and the reply are logged, and the request text includes
                    // payNo, so the two entries can be matched by order number.
                    new COSystemLib.Log.DBLogger().LogMessage("微信公众号缴费成功后的推送提醒请求，" + sJson);
                    // DoPostJson returns error text instead of throwing, so a failed post is
                    // logged here as the reply and the catch below is not reached.
                    string sBack = DoPostJson(sJson ,url);
                    new COSystemLib.Log.DBLogger().LogMessage("微信公众号缴费成功后的推送提醒返回，" + sBack);
                }
            }
            catch (Exception ex)
            {
                new COSystemLib.Log.DBLogger().LogMessage("微信公众号缴费成功后的推送提醒失败，" + orderno + "：" + ex.Message);
            }
        }

        /// <summary>
        ///  发送json请求
        /// </summary>
        /// <param name="json"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string DoPostJson(string json, string url)
        {
            // GetResponse throws WebException for error statuses, so those return the exception
            // message. The status branch below only sees non-200 codes that do not throw, and a
            // 200 returns the body text.
            string result = "";
            try
            {
                // ContentLength must be the byte count, not the character count, e.g. two Chinese
                // characters are six UTF-8 bytes.
                var data = Encoding.UTF8.GetBytes(json);
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                request.Method = "POST";
                // These headers must be set before GetRequestStream is called.
                request.ContentLength = data.Length;
                request.ContentType = "application/json";

                // Disposing the request stream finishes the upload before the response is
                // requested.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                var response = (System.Net.HttpWebResponse)request.GetResponse();

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    string debug = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    result = debug;
                }
                else
                {
                    var resStream = response.GetResponseStream();
                    // StreamReader decodes the response as UTF-8 unless a byte order mark says
                    // otherwise.
                    var reader = new System.IO.StreamReader(resStream);
                    result = reader.ReadToEnd();
                    reader.Close();
                    resStream.Close();
                }
                // Closing the response releases its connection for reuse.
                response.Close();
            }
            catch (System.Net.WebException ex)
            {
                result = ex.Message;
            }
            catch(Exception ex)
            {
                result = ex.Message;
            }
            return result;

        }

        /// <summary>
        /// The access code, tax number and server IP vary per call, and the last three arguments
        /// are fixed as "1", "" and "".
        /// </summary>
        public void SignatureNuonuo(string BillNum,string BillCode,string BillType, string accessCode, string accessTaxNum,string ServerIP)
        {
            Obtelix.ElecInvoice.ElecInvoiceReceiptNuoNuo ei = new Obtelix.ElecInvoice.ElecInvoiceReceiptNuoNuo();
            ei.CreateBill(BillNum, BillCode, BillType,accessCode,accessTaxNum,ServerIP, "1", "", "");
        }

        /// <summary>
        /// BillRemark and connString default to empty and are passed through alongside the fixed 1
        /// and a trailing empty string.
        /// </summary>
        public void SignatureBaiwang(string BillNum, string BillCode, string BillType, string BillRemark="",string connString="")
        {
          
            Obtelix.ElecInvoice.ElecInvoiceReceiptBaiWang ei = new Obtelix.ElecInvoice.ElecInvoiceReceiptBaiWang();

            ei.CreateBill(BillNum, BillCode, BillType, 1, BillRemark, connString, "");
        }

        /// <summary>
        /// 旺企云电子发票开票
        /// </summary>
        /// <param name="BillNum">单据编号</param>
        /// <param name="BillCode">电子发票配置编号</param>
        /// <param name="BillType">电子发票类型</param>
        public void SignatureWangQiYun(string BillNum, string BillCode, string BillType)
        {

            Obtelix.ElecInvoice.ElecInvoiceReceiptWangQiYun ei = new Obtelix.ElecInvoice.ElecInvoiceReceiptWangQiYun();

            // Only the bill number, configuration code and type vary; the last two arguments are
            // always empty.
            ei.CreateBill(BillNum, BillCode, BillType, "", "");
        }
        #endregion 方法集合
    }
}
