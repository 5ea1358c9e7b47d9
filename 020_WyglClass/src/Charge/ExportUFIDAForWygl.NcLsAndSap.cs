/*
 * Sends accounting vouchers built from voucher-batch records to external accounting services and
 * records what comes back. The login group reuses a token cached under "STToken" in the ASP.NET
 * runtime cache. Without one, it signs a request with GetSTAuthorization, which uses
 * GetHmac_sha1Forbyte, and caches the returned token for 600 seconds. A second group posts JSON to
 * one configured base URL to create, delete and read back vouchers, returns "1|message" or
 * "-1|message" strings, and writes returned voucher numbers into
 * Wygl_Charge_VoucherBatch.NCVoucherNo. SendVoucherToSAP instead opens a SAPbobsCOM company
 * connection chosen by the first row's precinct, adds one journal voucher with a line per row,
 * stores the new object key in the same column and releases the COM object on every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ServiceModel;
using System.Net;
using System.Web.Services.Protocols;
using System.Data.OleDb;
using Newtonsoft.Json;
using WyglClass.Charge.Entity;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// U8系统用友接口
    /// </summary>
    public partial class ExportUFIDAForWygl
    {
        #region 全路径域凭证方法

        /// <summary>
        /// T+登录
        /// </summary>
        /// <param name="Url"></param>
        private void LoginTplus(string Url)
        {
            try
            {
                // A cached token means a login succeeded within the last 600 seconds, so no
                // request is sent; a fresh login only happens once the cache entry expires or was
                // never set.
                string Token = GetSTToken();
                if (!string.IsNullOrEmpty(Token))
                {
                    return;
                }

                // Indexes 1, 2 and 3 of this parameter group hold the login name, password and
                // account; indexes 4 and 8 of the same group are read in GetSTAuthorization for
                // the signing key pair.
                string UserName = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007035L, 1));
                string Password = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007035L, 2));
                string AccountNumber = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007035L, 3));

                // The password is sent as the Base64 MD5 digest from Encrypt rather than as
                // entered, and LoginDate uses the "r" pattern, an RFC 1123 GMT timestamp taken
                // from UTC time.
                string args = "{\"UserName\":\"" + UserName + "\",\"Password\":\"" + Encrypt(Password, true) + "\",\"AccountNumber\":\"" + AccountNumber + "\",\"LoginDate\":\"" + DateTime.Now.ToUniversalTime().ToString("r") + "\"}";
                // The JSON is URL-encoded and sent as the single form field _args, matching the
                // form-urlencoded content type given to the post below.
                args = "_args=" + System.Web.HttpUtility.UrlEncode(args);


                WebHeaderCollection wc = new WebHeaderCollection();
                string HostName = Url.Replace("http:", "").Replace("/", "");

                // The path is appended directly, so the configured base URL needs a trailing
                // slash; the signature below is computed over this full URL.
                Url += "TPlus/api/v1/Authorization";

                // Because the early return above only lets execution reach here when no token is
                // cached, the access_token inside this signature is empty.
                string STAuthorization = GetSTAuthorization(Url);

                wc.Add("Authorization", STAuthorization);

                string result = COSystemLib.Service.DoPostHttps.DoHttpPost(args, Url, wc, "POST", "", "application/x-www-form-urlencoded;charset=utf-8", HostName);
                // An empty reply is the only case that throws; a reply whose result is false and
                // whose code is empty caches nothing and returns normally, so the next call logs
                // in again.
                if (!string.IsNullOrEmpty(result))
                {
                    ReturnModel m = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnModel>(result);
                    // On success the token comes from access_token; otherwise a non-empty code
                    // makes it come from data. Both are cached with a 600-second absolute expiry
                    // and no sliding window.
                    if (m.result)
                    {
                        Token = m.access_token;
                        System.Web.HttpRuntime.Cache.Insert("STToken", Token, null, DateTime.Now.AddSeconds(600), TimeSpan.Zero);
                    }
                    else if (!string.IsNullOrEmpty(m.code))
                    {
                        Token = m.data;
                        System.Web.HttpRuntime.Cache.Insert("STToken", Token, null, DateTime.Now.AddSeconds(600), TimeSpan.Zero);
                    }
                }
                else
                {
                    throw new Exception("登录T+失败，请检查相关配置信息！");
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 生成STAuthorization值参数
        /// </summary>
        /// <returns></returns>
        private string GetSTAuthorization(string Url)
        {
            string str = string.Empty;

            // The application key is sent in the clear inside the payload, while the secret is
            // used only as the HMAC key.
            string AppKey = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007035L, 4));
            string AppSecret = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007035L, 8));
            // Empty when reached from LoginTplus, since that path only runs without a cached
            // token; the value is still embedded and signed.
            string access_token = GetSTToken();

            // paramInfo is the exact text that gets signed, and the same text is embedded unquoted
            // as a JSON object in the outer payload, so the receiver can recompute the HMAC over
            // uri, access_token and date.
            string paramInfo = "{\"uri\":\"" + Url + "\",\"access_token\":\"" + access_token + "\",\"date\":\"" + DateTime.Now.ToUniversalTime().ToString("r") + "\"}";

            // The 20-byte HMAC-SHA1 digest becomes a 28-character Base64 string, placed after the
            // hmac-sha1 scheme name in authInfo.
            string authInfo = Convert.ToBase64String(GetHmac_sha1Forbyte(paramInfo, AppSecret));

            str = "{\"appKey\":\"" + AppKey + "\",\"authInfo\":\"hmac-sha1 " + authInfo + "\",\"paramInfo\":" + paramInfo + "}";
            // The assembled JSON goes through BillUseInfoMuitiple.EncodeBase64, and LoginTplus
            // sends the result as the Authorization header.
            return BillUseInfoMuitiple.EncodeBase64(str);
        }

        /// <summary>
        /// 从缓存里获取T+Token值
        /// </summary>
        /// <returns></returns>
        public string GetSTToken()
        {
            // Shared by LoginTplus and GetSTAuthorization; callers treat an empty or null result
            // as no token, which is what lets a new login proceed.
            string STToken = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpRuntime.Cache.Get("STToken"));
            return STToken;
        }

        /// <summary>
        /// 提供生成hmac_sha1验证信息，获取byte[]
        /// </summary>
        /// <param name="paramInfo"></param>
        public byte[] GetHmac_sha1Forbyte(string paramInfo, string appSecret)
        {
            //进行hmac_sha1加密
            System.Security.Cryptography.HMACSHA1 ha = new System.Security.Cryptography.HMACSHA1(Encoding.ASCII.GetBytes(appSecret));
            // The key uses ASCII bytes, so any non-ASCII character in the secret becomes '?',
            // while the message uses UTF-8; the digest is always 20 bytes.
            return ha.ComputeHash(Encoding.UTF8.GetBytes(paramInfo));
        }

        /// <summary>
        /// 用MD5加密字符串
        /// </summary>
        /// <param name="value"> 传入的字符串 </param>
        /// <param name="toBase64">是否为Base64格式</param>
        /// <returns>加密好的字符串</returns>
        public string Encrypt(string value, bool toBase64 = true)
        {
            byte[] result = new byte[0];
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // MD5 gives 16 bytes whatever the input length; a null value throws from GetBytes.
            result = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value));

            string s = "";
            if (toBase64)
            {
                // 16 bytes give a 24-character Base64 string ending in "=="; LoginTplus takes this
                // branch.
                s = Convert.ToBase64String(result);
            }
            else
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (byte b in result)
                    sb.AppendFormat("{0:x2}", b);
                s = sb.ToString();
            }
            return s;
        }

        #endregion
        #region 用友凭证发送方法

        /// <summary>
        /// NC用友推送新建记录
        /// </summary>
        /// <param name="VoucherBatchID"></param>
        /// <returns></returns>
        public string SendVoucherLS(long VoucherBatchID)
        {
            // Each detail row of the batch becomes one result row; the header columns repeat on
            // every row because they come from the single batch record, which is why the header is
            // read from row 0 only.
            string Sql = @" SELECT vb.ID AS headkey,vdl.VoucherNo AS headno,vb.Balance AS bbje,vdl.DepartmentName AS ordercorp,vb.VoucherDate AS dbilldate,vb.Title AS headvnote, 
 vdl.ID AS bodykey,vdl.Remark AS zy,vdl.PrecintName AS  project,vdl.ChargeItemName AS sfxm,vdl.Balance AS ybje,vdl.BackupRemark AS bodyvnote 
 FROM dbo.Wygl_Charge_VoucherBatch vb WITH(NOLOCK) 
 INNER JOIN dbo.Wygl_Charge_VoucherDetailLS vdl ON vdl.VoucherBatchID = vb.ID 
 WHERE vb.ID = " + VoucherBatchID + " ";

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(Sql, null, dt);
            // A failed query and an empty batch both throw instead of returning a "-1|" string, so
            // callers must handle exceptions as well as the string result.
            if (rc.Code < 0)
            {
                throw new Exception(rc.Summary);
            }
            if (dt.Rows.Count == 0)
            {
                throw new Exception("无凭证数据发送！");
            }

            VoucherForLSModel m = new VoucherForLSModel();
            DataRow dr = dt.Rows[0];
            m.cmd = 2;
            m.headkey = PublicFuction.CNullToInt(dr["headkey"]);
            m.headno = PublicFuction.CNullToStr(dr["headno"]);
            m.bbje = PublicFuction.CNullToStr(dr["bbje"]);
            m.ordercorp = PublicFuction.CNullToStr(dr["ordercorp"]);
            m.dbilldate = PublicFuction.CNullToStr(dr["dbilldate"]);
            m.headvnote = PublicFuction.CNullToStr(dr["headvnote"]);

            List<info> infoList = new List<info>();
            info info;
            // One info entry per detail row, so a batch with three detail rows posts three body
            // lines under a single header.
            foreach (DataRow row in dt.Rows)
            {
                info = new info();
                info.bodykey = PublicFuction.CNullToInt(row["bodykey"]);
                info.zy = PublicFuction.CNullToStr(row["zy"]);
                info.project = PublicFuction.CNullToStr(row["project"]);
                info.sfxm = PublicFuction.CNullToStr(row["sfxm"]);
                info.ybje = PublicFuction.CNullToStr(row["ybje"]);
                info.bodyvnote = PublicFuction.CNullToStr(row["bodyvnote"]);
                infoList.Add(info);
            }
            m.info = infoList;
            string postStr = Newtonsoft.Json.JsonConvert.SerializeObject(m);

            // Index 160 of this parameter group is the base URL shared by the create, query and
            // delete calls in this file.
            string url = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 160));
            url += "/service/receiveNCWYData";

            WebHeaderCollection wc = new WebHeaderCollection();
            //发送数据
            string result = COSystemLib.Service.DoPostHttps.DoHttpPostGBK(postStr, url, wc);
            string res = string.Empty;
            if (!string.IsNullOrEmpty(result))
            {
                VoucherForLSError model = new VoucherForLSError();
                model = Newtonsoft.Json.JsonConvert.DeserializeObject<VoucherForLSError>(result);

                // Only a reply that deserializes is logged; a reply that is not valid JSON throws
                // from the line above.
                InsertSystemLog("凭证中间表发送返回结果：" + result);

                // Any status other than "error", including a missing one, counts as success; the
                // result is "code|message" with code 1 or -1.
                if (model.status == "error")
                {
                    res = "-1|" + model.message;
                }
                else
                {
                    res = "1|" + model.message;
                }
            }
            else
            {
                res = "-1|无数据返回，请检查网络或发送地址";
            }
            return res;
        }

        /// <summary>
        /// 获取NC费用单号
        /// </summary>
        /// <param name="VoucherBatchID"></param>
        /// <returns></returns>
        public string GetNCVoucherNo(string VoucherBatchID)
        {
            // The argument is inserted as-is into the ids string, so whatever list format the
            // caller passes is forwarded unchanged.
            string args = "{\"ids\":\"" + VoucherBatchID + "\"}";

            string url = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 160));
            url += "/service/queryVoucherNO";

            WebHeaderCollection wc = new WebHeaderCollection();
            //发送数据
            string result = COSystemLib.Service.DoPostHttps.DoHttpPostGBK(args, url, wc);
            string res = string.Empty;
            if (!string.IsNullOrEmpty(result))
            {
                InsertSystemLog("获取NC凭证编号返回结果：" + result);

                // The reply is first read as a loose JObject because message is read as text on
                // error but as a list of ID and number pairs on success; only the success shape is
                // bound to VoucherNo.
                Newtonsoft.Json.Linq.JObject o = (Newtonsoft.Json.Linq.JObject)JsonConvert.DeserializeObject(result);

                if (PublicFuction.CNullToStr(o["status"]) == "error")
                {
                    res = "-1|" + PublicFuction.CNullToStr(o["message"]);
                }
                else
                {
                    VoucherNo model = new VoucherNo();
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<VoucherNo>(result);
                    //保存
                    string strSql = string.Empty;
                    int SuccessNum = 0;
                    int ErrorNum = 0;
                    ReturnCode rc = new ReturnCode();
                    // Each returned pair updates its own batch row, with quotes in the number
                    // doubled for the SQL literal; a failed update is logged and counted but does
                    // not stop the loop.
                    model.message.ForEach(m =>
                    {
                        //更新外部单号
                        strSql = @" UPDATE Wygl_Charge_VoucherBatch SET NCVoucherNo = '" + PublicFuction.CNullToStr(m.NCVoucherNo).Replace("'", "''") + @"',
  LastUpdateTime = GETDATE(),
LastUpdateUserID = '" + SystemUsers.UserID + @"' WHERE ID = " + m.ID + "";
                        rc = DataSource.Execute(strSql, null);
                        if (rc.Code < 0)
                        {
                            InsertSystemLog("存入外部凭证单号失败信息：" + rc.Summary + ",VoucherBatchID为" + m.ID + ",外部凭证编号为" + m.NCVoucherNo);
                            ErrorNum++;
                        }
                        else
                        {
                            SuccessNum++;
                        }
                    });
                    // The code is 1 even when every update fails; for example, three items with
                    // one failed update give "1|获取成功2条，获取失败1条".
                    res = "1|获取成功" + SuccessNum + "条，获取失败" + ErrorNum + "条";
                }
            }
            else
            {
                res = "-1|无数据返回，请检查网络或发送地址";
            }
            return res;
        }

        /// <summary>
        /// NC用友推送删除记录
        /// </summary>
        /// <param name="VoucherBatchID"></param>
        /// <returns></returns>
        public string SendDeleteLS(long VoucherBatchID)
        {
            // Only the batch ID is sent; the reply is handled the same way as in SendVoucherLS,
            // giving "1|message" or "-1|message".
            string args = "{\"id\":\"" + VoucherBatchID + "\"}";

            string url = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(10000000L, 160));
            url += "/service/deleteNCWYData";

            WebHeaderCollection wc = new WebHeaderCollection();
            //发送数据
            string result = COSystemLib.Service.DoPostHttps.DoHttpPostGBK(args, url, wc);
            string res = string.Empty;
            if (!string.IsNullOrEmpty(result))
            {
                VoucherForLSError model = new VoucherForLSError();
                model = Newtonsoft.Json.JsonConvert.DeserializeObject<VoucherForLSError>(result);

                InsertSystemLog("获取NC删除接口返回结果：" + result);

                if (model.status == "error")
                {
                    res = "-1|" + model.message;
                }
                else
                {
                    res = "1|" + model.message;
                }
            }
            else
            {
                res = "-1|无数据返回，请检查网络或发送地址";
            }
            return res;
        }
        #endregion
        #region 发送到外部凭证管理模块

        /// <summary>
        /// 生成并发送凭证至SAP
        /// </summary>
        /// <param name="VoucherBatchID"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public string SendVoucherToSAP(string VoucherBatchID, DataTable dt)
        {
            // res is both the error code filled by GetLastError and the return value; it stays 0
            // on success and the catch forces it to -1, so the method returns "0" or "-1".
            int res = 0;
            string error = "";
            SAPbobsCOM.Company oCompany = null;
            try
            {
                // The first row's precinct chooses the connection settings for the whole table; an
                // empty table throws here and is reported through the catch like any other
                // failure.
                string PrecinctID = PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]);

                // Settings are looked up by name within the precinct, so each precinct can point
                // at its own server, license server and company database.
                string Server = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "Server"));
                string LicenseServer = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "LicenseServer"));
                string CompanyDB = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "CompanyDB"));
                string DbUserName = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "DbUserName"));
                string DbPassword = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "DbPassword"));
                string UserName = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "UserName"));
                string Password = PublicFuction.CNullToStr(new SystemParamValue().GetParamValue(30352007050L, PrecinctID, "Password"));
                //SAP登陆
                int ret = 0;
                oCompany = new SAPbobsCOM.Company();
                oCompany.Server = Server;    //IP地址
                oCompany.DbServerType = SAPbobsCOM.BoDataServerTypes.dst_MSSQL2008;
                oCompany.LicenseServer = LicenseServer;//IP地址
                oCompany.UseTrusted = false;
                oCompany.language = SAPbobsCOM.BoSuppLangs.ln_Chinese;
                oCompany.CompanyDB = CompanyDB;
                oCompany.DbUserName = DbUserName;
                oCompany.DbPassword = DbPassword;
                oCompany.UserName = UserName;
                oCompany.Password = Password;
                // Connect returns 0 on success; any other value fetches the last error text, which
                // the catch also writes into the history entry.
                ret = oCompany.Connect();
                if (ret != 0)
                {
                    oCompany.GetLastError(out res, out error);
                    throw new Exception(error.ToString());
                }
                //设置公司资料ID
                int BPLID = PublicFuction.CNullToInt(GetInterfaceSetInfo("1", PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"])));
                //项目参数
                string parames = "";
                //日记账
                SAPbobsCOM.JournalVouchers oJVouchers = (SAPbobsCOM.JournalVouchers)oCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalVouchers);
                int lineNum = 0;
                // Each row fills the current line, and Lines.Add at the end of the row moves on to
                // the next one.
                oJVouchers.JournalEntries.Lines.SetCurrentLine(lineNum);
                foreach (DataRow dr in dt.Rows)
                {
                    // The project code is re-read for every row, so the suffixes added below never
                    // carry over between rows; within one row both conditions can hold, giving a
                    // code ending in "-1-2".
                    parames = GetInterfaceSetInfo("124", PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]));
                    //备注
                    oJVouchers.JournalEntries.Reference2 = PublicFuction.CNullToStr(dr["Remark"]);
                    oJVouchers.JournalEntries.Reference3 = PublicFuction.CNullToStr(dr["NC_UserName"]);
                    oJVouchers.JournalEntries.Lines.BPLID = BPLID;
                    // A row with a debit code is posted as a debit of Balance; otherwise Balance
                    // is credited to CreditCode, so each row fills exactly one side.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["DebitCode"])))
                    {
                        oJVouchers.JournalEntries.Lines.AccountCode = PublicFuction.CNullToStr(dr["DebitCode"]);
                        oJVouchers.JournalEntries.Lines.Debit = Convert.ToDouble(PublicFuction.CNullToDec(dr["Balance"]));
                    }
                    else
                    {
                        oJVouchers.JournalEntries.Lines.AccountCode = PublicFuction.CNullToStr(dr["CreditCode"]);
                        oJVouchers.JournalEntries.Lines.Credit = Convert.ToDouble(PublicFuction.CNullToDec(dr["Balance"]));
                    }
                    //定义项目代码
                    if (PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]) == "17060" && (PublicFuction.CNullToStr(dr["CreditCode"]) == "6001030806" || PublicFuction.CNullToStr(dr["Remark"]).Contains("绿化服务费")))
                    {
                        parames += "-1";
                    }
                    //临停
                    if (PublicFuction.CNullToStr(dt.Rows[0]["PrecinctID"]) == "17060" && (PublicFuction.CNullToStr(dr["CreditCode"]) == "6001030404" || PublicFuction.CNullToStr(dr["Remark"]).Contains("临时停车费")))
                    {
                        parames += "-2";
                    }
                    oJVouchers.JournalEntries.Lines.ProjectCode = parames;
                    // ShortName is only set when the row has a customer code; rows without one
                    // leave that field as it is.
                    if (!string.IsNullOrEmpty(PublicFuction.CNullToStr(dr["NC_CustomerCode"])))
                    {
                        oJVouchers.JournalEntries.Lines.ShortName = PublicFuction.CNullToStr(dr["NC_CustomerCode"]);
                    }
                    //明细备注
                    oJVouchers.JournalEntries.Lines.LineMemo = PublicFuction.CNullToStr(dr["Remark"]);
                    oJVouchers.JournalEntries.Lines.Add();
                }
                // The voucher is added with one call after all lines are filled; a non-zero result
                // becomes an exception carrying the last error text.
                ret = oJVouchers.Add();
                if (ret != 0)
                {
                    oCompany.GetLastError(out res, out error);
                    throw new Exception(error.ToString());
                }
                else//成功
                {
                    //获取新增单号
                    string[] objKey = oCompany.GetNewObjectKey().ToString().Split('\t');
                    long batchID;
                    // Parsing keeps the UPDATE's WHERE clause numeric; an unparsable ID throws and
                    // is recorded as a failed send.
                    if (!long.TryParse(VoucherBatchID, out batchID))
                    {
                        throw new Exception("存入外部凭证单号失败！");
                    }
                    //获取赋值
                    string str = "UPDATE Wygl_Charge_VoucherBatch SET " +
                            " NCVoucherNo= '" + objKey[0].Replace("'", "''") + "' WHERE ID = " + batchID + "";
                    ReturnCode rc = DataSource.Execute(str, null);
                    if (rc.Code < 0)
                    {
                        InsertSystemLog("存入外部凭证编号失败信息：" + rc.Summary + ",VoucherBatchID为" + VoucherBatchID + ",外部凭证编号为" + objKey[0]);
                        throw new Exception("存入外部凭证单号失败！");
                    }
                }
            }
            catch (Exception ex)
            {
                res = -1;
                // Failures are written to the send history and not rethrown; the caller sees only
                // "-1", and error holds the GetLastError text when the failure came from Connect
                // or Add.
                AddVoucherSendHistory(VoucherBatchID, 0, PublicFuction.CNullToStr(res), PublicFuction.CNullToStr(error) + " 发送异常:" + ex.Message, 1, 0);//写日志
            }
            finally
            {
                // Disconnects and releases the COM object on success and failure alike, including
                // failures that happen after Connect.
                if (oCompany != null)
                {
                    if (oCompany.Connected)
                    {
                        oCompany.Disconnect();
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(oCompany))
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(oCompany);
                    }
                }
            }
            // The success history is written outside the try, and only when no exception reached
            // the catch.
            if (res >= 0)
            {
                AddVoucherSendHistory(VoucherBatchID, 0, "1", " 发送成功", 1, 0);//写日志
            }
            return res.ToString();
        }
        #endregion



    }
}
