/*
 * Polls recently logged payment redirects against an external order-status service and settles the
 * paid ones. It also builds comma-joined lists of bill and prepayment IDs that may get an
 * electronic invoice, reads a house's invoice flags, and answers invoice-history and charge-info
 * queries. YJFNotifyRedirect reads its settings through SystemParamValue. For each logged order it
 * base64-encodes and signs a JSON body, posts it, and then either settles through
 * ChargeDao.AlipayCharge or deletes the log row. The four eligibility lookups share one SQL shape:
 * a non-empty connString is decrypted and used, and otherwise the default connection is used.
 * Partition routing goes through SubConnStringRouteByDBID only when the partition number is above
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.CacheManager;
using WyglClass.Charge;
using SydeBex.Entity.Charge;
using WyglClass.Customer;
using System.Web;
using WyglClass.Sys;
using System.Security.Cryptography;
using System.Net.Security;

namespace SydeBex.BLL.Charge
{
    /// <summary>
    /// 收费业务相关接口
    /// </summary>
    public partial class ChargeBll
    {
        /// <summary>
        /// 查询光大支付返回地址
        /// </summary>
        public void YJFNotifyRedirect()
        {
            // One encoder serves both directions: it turns the request JSON into bytes before
            // base64 and turns the decoded respData bytes back into text, matching the charset
            // field sent as "utf-8".
            System.Text.Encoding encoder = System.Text.Encoding.GetEncoding("UTF-8");
            ChargeDao dao = new ChargeDao();

            // Site code, version, secret key and base URL all come from one system-parameter
            // group, read under sub-keys "2", "3", "4" and "9". They are read once per call,
            // before the loop, so every order in this run uses the same values.
            string siteCode = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151097", "2"));
            string version = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151097", "3"));
            string deviceType = "1";
            string transacCode = "TMRI_ORDER_QUERY";
            string charset = "utf-8";
            string secretKey = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151097", "4"));
            // The query path and locale are appended to the stored value, so the parameter under
            // sub-key "9" must hold only the scheme, host and any prefix, with no trailing slash.
            string url = PublicFuction.CNullToStr(new COSystemLib.Ado.SystemParamValue().getParamValue("3035151097", "9")) + "/LifePayment/queryBSPaymentOrderStatus.json?_locale=zh_CN";   //地址
            
            // One logger is shared by the whole loop. It records each request body, sign content,
            // signature, raw response, decoded respData and any exception.
            var logger = new COSystemLib.Log.DBLogger();

            // Only redirect-log rows created in the last six minutes are picked up. The query has
            // no status filter, so a row stays eligible on every run until it ages out of that
            // window or is deleted below.
            string strSQL = "select orderNo,channelId from YouCuRedirectLog with(nolock) where createTime>=Dateadd(Minute,-6,Getdate())";
            var data = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, data);

            // Each row is handled inside its own try. A failed HTTP call, a malformed reply or a
            // missing field is logged, and the loop moves on to the next order without touching
            // that row.
            foreach (DataRow dr in data.Rows)
            {
                try
                {
                    string merOrderNo = dr["orderNo"].ToString();//请求订单号  新生成的光大订单号匹配。
                    // The channelId column is sent as the order date, so it must already hold the
                    // yyyyMMdd form the service expects.
                    string merOrderDate = dr["channelId"].ToString();//请求订单日期 需要保存.yyyyMMdd，下单之后的channelId.  20180811
                    //拼加密报文实体
                    var reqEntity = new Dictionary<string, string>();
                    reqEntity.Add("merOrderNo", merOrderNo);
                    reqEntity.Add("merOrderDate", merOrderDate);
                    // The serialized JSON is built once and reused. The same exact text is
                    // base64-encoded for reqdata and concatenated into the sign content, so the
                    // signed text and the sent text cannot drift apart.
                    string reqJson = Newtonsoft.Json.JsonConvert.SerializeObject(reqEntity);
                    logger.LogMessage("光大支付查询请求：" + reqJson);

                    // 拼base64和签名用的请求encoding明文
                    byte[] bitsJson = encoder.GetBytes(reqJson);
                    // reqdata carries base64 of the UTF-8 bytes, not the JSON itself.
                    string jsonBase64 = Convert.ToBase64String(bitsJson);
                    // 拼签名明文
                    string signContent = siteCode + version + transacCode + reqJson;
                    logger.LogMessage("光大支付查询签名参与参数：signContent =" + signContent);
                    // 获取签名
                    string signature = Sign(signContent, secretKey);
                    logger.LogMessage("光大支付查询签名：signature =" + signature);
                    // 拼装请求示例
                    Dictionary<string, string> elralorOrderApiRequest = new Dictionary<string, string>()
                        {
                            { "siteCode", siteCode },//商户编号
                            { "version", version },//版次
                            { "deviceType", deviceType },//渠道，写死1
                            { "transacCode", transacCode },//交易编码，写死TMRI_ORDER_QUERY
                            { "charset", charset },//编码格式，写死utf-8
                            { "reqdata", jsonBase64 },//base64编码后业务报文
                            { "signature", signature }//签名
                        };

                    // 转化请求Json报文
                    string reqOrderPostData = Newtonsoft.Json.JsonConvert.SerializeObject(elralorOrderApiRequest);
                    // 发起请求
                    string responseStr = COSystemLib.Base.DoHttpPost.DoPostJsonGD(reqOrderPostData, url);
                    // The raw response is logged before any parsing, so a reply that fails to
                    // parse is still on record.
                    logger.LogMessage("光大支付查询Response:" + responseStr);
                    // 解析返回值
                    var respEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(responseStr);
                    // 取respData并解base64
                    string respData = respEntity["respData"];
                    // respData is itself base64 of UTF-8 JSON, mirroring how reqdata was built.
                    // Invalid base64 throws FormatException, which is caught below.
                    string respJson = encoder.GetString(Convert.FromBase64String(respData));
                    logger.LogMessage("光大支付查询respData:" + respJson);

                    // The decoded JSON is parsed into a JObject so order_status and payType can be
                    // read by name. If either field is absent, the ToString call throws and the
                    // row is left for a later run.
                    var json = Newtonsoft.Json.Linq.JObject.Parse(respJson);

                    string sql = string.Empty;
                    ParameterList sqlParam = new ParameterList();
                    // The orderNo parameter is added before the branch because both the update and
                    // the delete statement filter on it.
                    sqlParam.addParameter("@orderNo", SqlDbType.VarChar, 0, merOrderNo);
                    //成功，更新信息，其它，删除
                    if (json["order_status"].ToString() == "3")
                    {
                        // The fixed trade status and the zero amounts and empty strings below are
                        // the arguments under which AlipayCharge records this settlement.
                        string tradeStatus = "TRADE_SUCCESS";
                        string payType = json["payType"].ToString();
                        int isUsingDBAccess = GetIsUsingDBAccess();
                        string errMsg = "";
                        string chargeSysType = "0";
                        // systemType starts at "100" and each payType check may overwrite it.
                        // payType is one string, so at most one branch matches. For example,
                        // payType "4" matches none and keeps "100".
                        string systemType = "100";
                        if (payType == "1")
                        {
                            //微信
                            systemType = "98";
                        }
                        if (payType == "2")
                        {
                            //支付宝
                            systemType = "112";
                        }
                        if (payType == "3")
                        {
                            //网银
                            systemType = "113";
                        }
                        if (payType == "5")
                        {
                            //银联扫码 也算网银
                            systemType = "217";
                        }
                        // AlipayCharge receives the gateway order number twice, as the first and
                        // the sixth argument, and the current local time formatted yyyy-MM-dd
                        // HH:mm:ss. Its returned text is what gets stored in returnMsg.
                        string resStr = dao.AlipayCharge(merOrderNo, 0, "", "", 0, merOrderNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), tradeStatus, 0, systemType, isUsingDBAccess, "", "", chargeSysType, "", "", 1, 0L, 0L, "", out errMsg);
                        sqlParam.addParameter("@returnMsg", SqlDbType.NVarChar, 0, resStr);
                        // A settled row is kept rather than deleted: runTimes is set to 5 and the
                        // settlement result is saved with it.
                        sql = " update YouCuRedirectLog set runTimes=5,returnMsg=@returnMsg where orderNo=@orderNo";

                    }
                    else
                    {
                        // Unpaid orders are dropped from the log entirely.
                        sql = "delete from YouCuRedirectLog where orderNo=@orderNo";
                    }

                    // One parameterized statement runs per order: the update for paid orders or
                    // the delete for others.
                    COSystemLib.DataSource.Execute(sql, sqlParam);

                }
                catch (Exception ex)
                {
                    // ToString keeps the stack trace in the log. The row keeps its state, so a
                    // later run inside the six-minute window will query it again.
                    logger.LogMessage("光大支付查询异常：" + ex.ToString());
                }
            }//end for

        }



        /// <summary>
        /// 获取电子发票类型
        /// </summary>
        /// <returns></returns>
        private string GetDZReceiptType()
        {
            // Returns BillType from the first rule row flagged DZReceiptType=1, or the CNullToStr
            // form of an empty value when no row matches. The query has no ORDER BY, so if several
            // rows match, which BillType comes back is not fixed.
            string dzReceiptType = string.Empty;
            string strSQL = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZReceiptType=1";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            if (dt.Rows.Count > 0)
            {
                dzReceiptType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return dzReceiptType;
        }

        /// <summary>
        /// Same lookup as GetDZReceiptType, but for rule rows flagged DZReceiptType=2.
        /// </summary>
        private string GetDZReceiptType2()
        {
            string dzReceiptType = string.Empty;
            string strSQL = "SELECT * FROM Bill_BillBookSerailRule WITH(NOLOCK) WHERE DZReceiptType=2";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            if (dt.Rows.Count > 0)
            {
                dzReceiptType = PublicFuction.CNullToStr(dt.Rows[0]["BillType"]);
            }
            return dzReceiptType;
        }

        /// <summary>
        /// 获取电子发票可以开启哪些账单(账单可开启Id)
        /// </summary>
        /// <param name="ChargeDetailID">账单id，多个逗号拼接（账单）</param>
        /// <returns>账单可开启Id，多个逗号拼接</returns>
        public string GetChargePaymentByChargeDetailID(string ChargeDetailID, string connString, int IsInputBill)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@ChargeDetailID", SqlDbType.VarChar, 0, ChargeDetailID);
            // FOR XML PATH('') joins the matching IDs as ",11,12,13", and STUFF(...,1,1,'') strips
            // the leading comma to give "11,12,13". dbo.f_splitstr turns the comma-separated input
            // into rows of F1 for the IN test.
            string sql = @" select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_ChargePayment a  with (nolock)  inner join wygl_Charge_Chargeitem c with (nolock) on a.ChargeItemID=c.ID   left join Wygl_ChargeItem_Tax_House b with (nolock) on a.ChargeItemID=b.ChargeItemID  and a.PrecinctID=b.HouseID  where  a.SubjectCode='300100' and a.ChargeDetailID in(SELECT  F1 FROM dbo.f_splitstr(@ChargeDetailID,',')) ";
            // With IsInputBill 1, payments that already carry a bill number or a dzid are
            // excluded. Any other value leaves them in the list.
            if (IsInputBill == 1)//自动开启需避免重复开启
                sql += " and isnull(a.billno,'')='' and isnull(a.dzid,0)=0 ";
            // This tail closes the subquery, so it must be appended after the optional filter. A
            // payment qualifies when there is no per-house tax row and the item is not flagged
            // IsNoDzBill, or when the house row has IsUseDzBill=1. For example, an item with
            // IsNoDzBill=1 still qualifies for a house whose row sets IsUseDzBill=1.
            sql += @"    and a.IsCanceled=0 and ((b.ID is null and c.IsNoDzBill=0) or b.IsUseDzBill=1) FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";
            // A non-empty connString is stored encrypted and is decrypted into a dedicated
            // connection. An empty string falls back to the default database.
            if (connString != "")
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.Query(conn, sql, param, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, param, dt);
            }
            // The outer select always yields one row. When nothing matches, the joined subquery is
            // NULL, and that cell is passed through CNullToStr.
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            return "";
        }

        /// <summary>
        /// 获取电子发票可以开启哪些账单(账单可开启Id) (账单)
        /// </summary>
        /// <param name="ContractNo">费用合同号，多个逗号拼接（账单）</param>
        /// <returns>账单可开启Id，多个逗号拼接</returns>
        public string GetChargePaymentByContractNo(string ContractNo, string connString, int IsInputBill)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@ContractNo", SqlDbType.VarChar, 0, ContractNo);
            // Same filters and output as the ChargeDetailID lookup, but payments are reached
            // through AlipayRelation from payment records whose ContractNo is in the comma list
            // and whose PayStatus is 1.
            string sql = @" select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_ChargePayment a with (nolock)  inner join wygl_Charge_Chargeitem c with (nolock) on a.ChargeItemID=c.ID   left join Wygl_ChargeItem_Tax_House b with (nolock) on a.ChargeItemID=b.ChargeItemID  and a.PrecinctID=b.HouseID  where  a.SubjectCode='300100' and a.ID in( SELECT DISTINCT ChargePaymentID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE ContractNo IN  (SELECT  F1 FROM dbo.f_splitstr(@ContractNo,',')) and PayStatus = 1)) ";
            //需要避免生成与账单类型电子发票重复开启
            if (IsInputBill == 1)
                sql += " and isnull(a.billno,'')='' and isnull(a.dzid,0)=0 ";
            // The closing tail must stay last because it ends the STUFF subquery opened at the
            // top.
            sql += @"  and a.IsCanceled=0 and ((b.ID is null and c.IsNoDzBill=0) or b.IsUseDzBill=1) FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";
            if (connString != "")
            {
                // The connection is built from the decrypted string, the same as in the other
                // eligibility lookups.
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.Query(conn, sql, param, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, param, dt);
            }
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            return "";
        }

        /// <summary>
        /// 获取电子发票可以开启哪些账单(账单可开启Id)(账单）
        /// </summary>
        /// <param name="BillNo">收款单号（账单）</param>
        /// <returns>账单可开启Id，多个逗号拼接</returns>
        public string GetChargePaymentByBillNo(string BillNo, string connString, int IsInputBill)
        {

            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 0, BillNo);
            // Like the contract lookup, but payment records are matched by a single BillNo with
            // equality, so a comma list here would not be split.
            string sql = @" select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_ChargePayment a with (nolock)  inner join wygl_Charge_Chargeitem c with (nolock) on a.ChargeItemID=c.ID   left join Wygl_ChargeItem_Tax_House b with (nolock) on a.ChargeItemID=b.ChargeItemID  and a.PrecinctID=b.HouseID  where  a.SubjectCode='300100' and a.ID in( SELECT DISTINCT ChargePaymentID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE BillNo=@BillNo   and PayStatus = 1)) ";//其它：账单默认有开账单的账单
            if (IsInputBill == 1)
                sql += " and isnull(a.billno,'')='' and isnull(a.dzid,0)=0 ";
            //需要避免生成与账单类型电子发票重复开启
            sql += " and a.IsCanceled=0 and ((b.ID is null and c.IsNoDzBill=0) or b.IsUseDzBill=1) FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";
            if (connString != "")
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                // Partition queries run on the decrypted connection. An empty connString keeps the
                // query on the default database.
                COSystemLib.DataSource.Query(conn, sql, param, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, param, dt);
            }
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            return "";
        }

        /// <summary>
        ///  获取电子发票可以开启哪些账单(账单可开启Id)(收款单）
        /// </summary>
        /// <param name="BillNo">收款单号，多个逗号拼接（预存）</param>
        /// <returns>账单可开启Id，多个逗号拼接</returns>
        public string GetChargePreByBillNo(string BillNo, string connString, int IsInputBill)
        {
            DataTable dt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 0, BillNo);
            // Works on prepayment detail rows instead of bill payments. Only rows with
            // IsMobileCharge=1 count, and BillNo is matched by equality, so it is taken as one
            // receipt number.
            string sql = @" select stuff((select ','+cast(a.ID as varchar(100)) from Wygl_Charge_PrePaymentDetail a with (nolock)  inner join wygl_Charge_Chargeitem c with (nolock) on a.ChargeItemID=c.ID   left join Wygl_ChargeItem_Tax_House b with (nolock) on a.ChargeItemID=b.ChargeItemID  and a.PrecinctID=b.HouseID  where  a.IsMobileCharge=1 and a.BillNo=@BillNo ";
            // Prepayment rows keep their bill number in billnum, not billno, so the
            // duplicate-invoice filter tests that column.
            if (IsInputBill == 1)
                sql += " and isnull(a.billnum,'')='' and isnull(a.dzid,0)=0 ";
            // isnull(a.IsCanceled,0) treats a NULL cancel flag as not cancelled, unlike the bill
            // queries, which compare IsCanceled=0 directly.
            sql += " and isnull(a.IsCanceled,0)=0 and ((b.ID is null and c.IsNoDzBill=0) or b.IsUseDzBill=1) FOR xml PATH('')), 1, 1, '') as ChargePaymentID ";
            if (connString != "")
            {
                SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connString));
                COSystemLib.DataSource.Query(conn, sql, param, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, param, dt);
            }
            if (dt.Rows.Count > 0)
                return PublicFuction.CNullToStr(dt.Rows[0][0]);
            return "";
        }

        /// <summary>
        /// 获取房间是否开账单(住宅、车位都可开账单)
        /// </summary>
        /// <param name="ChargeDetailID">账单Id，多个逗号拼接</param>
        /// <param name="ContractNo">账务合同号，多个逗号拼接</param>
        /// <param name="BillNo">收款单号，多个逗号拼接</param>
        /// <param name="DBID">分区数据库编号</param>
        /// <returns></returns>
        public DataTable GetChargeIsInputBill(string BillNo, string ChargeDetailID, string ContractNo, string DBID)
        {
            // The key is chosen in the order ChargeDetailID, then ContractNo, then BillNo, and the
            // first non-empty one wins. The result is one row of the house flags IsInputBill,
            // IsClosingAuto and IsDataSyncToCW, each defaulting to 0, plus PrecinctID.
            string sql = "";
            DataTable dt = new DataTable();
            try
            {
                ParameterList param = new ParameterList();
                if (PublicFuction.CNullToStr(ChargeDetailID) != "")
                {
                    param.addParameter("@ChargeDetailID", SqlDbType.VarChar, 0, ChargeDetailID);
                    // top 1 with no ORDER BY means that when the details span several houses,
                    // which house's flags come back is not fixed.
                    sql = @" select top 1 isnull(b.IsInputBill,0) IsInputBill,isnull(b.IsClosingAuto,0) IsClosingAuto,a.PrecinctID,isnull(b.IsDataSyncToCW,0) IsDataSyncToCW from Wygl_Charge_CustomerChargeDetail a with (nolock)  inner join CRM_HouseInfo b with (nolock) on a.PrecinctID=b.ID  where a.ID in(SELECT  F1 FROM dbo.f_splitstr(@ChargeDetailID,',')) ";
                }
                else if (PublicFuction.CNullToStr(ContractNo) != "")
                {
                    param.addParameter("@ContractNo", SqlDbType.VarChar, 0, ContractNo);
                    sql = @" select top 1 isnull(b.IsInputBill,0) IsInputBill,isnull(b.IsClosingAuto,0) IsClosingAuto,a.PrecinctID,isnull(b.IsDataSyncToCW,0) IsDataSyncToCW from Wygl_Charge_CustomerChargeDetail a with (nolock)  inner join CRM_HouseInfo b with (nolock) on a.PrecinctID=b.ID  where  a.ID in (SELECT DISTINCT ChargeDetailID FROM Wygl_Charge_AlipayRelation  with (nolock)   WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE ContractNo IN  (SELECT  F1 FROM dbo.f_splitstr(@ContractNo,',')) and PayStatus = 1)) ";
                }
                else if (PublicFuction.CNullToStr(BillNo) != "")
                {
                    param.addParameter("@BillNo", SqlDbType.VarChar, 0, BillNo);
                    sql = @" select top 1 isnull(b.IsInputBill,0) IsInputBill,isnull(b.IsClosingAuto,0) IsClosingAuto,a.PrecinctID,isnull(b.IsDataSyncToCW,0) IsDataSyncToCW from Wygl_Charge_CustomerChargeDetail a with (nolock)  inner join CRM_HouseInfo b with (nolock) on a.PrecinctID=b.ID  where a.ID in( SELECT DISTINCT ChargeDetailID FROM Wygl_Charge_AlipayRelation  with (nolock)  WHERE AlipayID IN (	SELECT ID FROM Wygl_Charge_Alipay with (nolock) WHERE BillNo=@BillNo  and PayStatus = 1))  ";
                }
                // Only a partition number above 1 routes to a partition database. For example, "2"
                // routes and "1", "0" or "" use the default connection.
                if (COSystemLib.Base.PublicFuction.CNullToInt(DBID) > 1)
                {
                    string ConnString = SubConnStringRouteByDBID(DBID);
                    // The thrown exception is swallowed by the empty catch, so a missing partition
                    // also shows up to the caller as an empty table.
                    if (ConnString == "")
                        throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(ConnString));
                    COSystemLib.DataSource.Query(conn, sql, param, dt);
                }
                else if (sql != "")
                {
                    // The default-database query runs only when one of the three keys was
                    // supplied. With all three empty, dt stays empty with no columns.
                    COSystemLib.DataSource.Query(sql, param, dt);
                }
            }
            catch (Exception ex)
            {
            }
            // The table is returned as it stands even after an exception, so callers must read an
            // empty table as "no answer".
            return dt;

        }

        /// <summary>
        /// 历史开票信息查询
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public ResponseData DzBillInfoHistorySearch(DzBillInfoHistoryEntity d)
        {
            // The response starts as success and is switched to code "4000" with the exception
            // text only if the procedure call or row mapping throws.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();

            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                ParameterList param = new ParameterList();
                param.addParameter("@BillTitle", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(d.BillTitle));
                // HouseID goes through CNullToInt64 before being passed as BigInt, while BillTitle
                // is passed as text.
                param.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(d.HouseID));
                COSystemLib.DataSource.RunProc("Wygl_APP_DzBillInfoHistory_Search", param, dt);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DzBillInfoHistoryResult OutData = new DzBillInfoHistoryResult();
                        OutData.BillTitle = PublicFuction.CNullToStr(dt.Rows[i]["BillTitle"]);//发票抬头
                        OutData.CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);
                        OutData.CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);
                        OutData.CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);
                        res.Record.Add(OutData);
                    }
                }
                // RecordCount is the number of rows the procedure returned, with no separate
                // total, so this search has no paging.
                res.RecordCount = dt.Rows.Count;
            }
            catch (Exception ex)
            {
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        //历史开票信息查询 ELRALOR
        public ResponseData DzBillInfoOfELRALORSearch(DzBillInfoELRALOREntity d)
        {
            // Answers from one database: either the first partition that returns rows, or the
            // partition that owns the given house.
            ResponseData res = new ResponseData();
            res.Record = new List<object>();

            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                ParameterList param = new ParameterList();
                ReturnCode rc = new ReturnCode();
                int PageSize = 0;
                // A non-positive requested page size falls back to 20.
                if (d.PageSize > 0)
                {
                    PageSize = d.PageSize;
                }
                else
                {
                    PageSize = 20;
                }
                // With no house given, or house "0", the procedure is asked for up to 200000 rows
                // so that all data can be paged in memory below.
                if (PublicFuction.CNullToStr(d.HouseID) == "" || PublicFuction.CNullToStr(d.HouseID) == "0")
                {
                    //改成查询全部
                    PageSize = 200000;
                }

                // The string parameters are sized 1000, so HouseID can carry a comma-separated
                // list of house IDs.
                param.addParameter("@BillTitle", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(d.BillTitle));
                param.addParameter("@Uid", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(d.Uid));
                param.addParameter("@HouseID", SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(d.HouseID));//多个房间ID用逗号隔开 
                // PageIndex is passed through CNullToInt as given. In the all-partitions branch it
                // is also used, zero-based, for the in-memory Skip.
                param.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(d.PageIndex));
                param.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                List<DzBillInfoOfELRALORResult> TempList = new List<DzBillInfoOfELRALORResult>();
                // Both an empty HouseID and "0" mean search all partitions. Both raised the page
                // size above.
                if (PublicFuction.CNullToStr(d.HouseID) == "" || PublicFuction.CNullToStr(d.HouseID) == "0")
                {
                    //房间Id为空 或为0，表示查询全部对应数据
                    DBAccess[] dbAccessArray = new DBAccessPageUrl().GetDBAccessAll();
                    // Every registered database access entry is tried in the order GetDBAccessAll
                    // returns them.
                    string dbString = string.Empty;
                    foreach (DBAccess dbAccess in dbAccessArray)
                    {
                        dbString = PublicFuction.Decrypt(dbAccess.ConnStr);

                        // SysConfig.ConnectionString is compared with the decrypted string, so it
                        // holds plain text. An entry is skipped only when it equals the main
                        // connection and its DBAccessID is 1 or less, which leaves every other
                        // database to be queried.
                        if (dbString != COSystemLib.Base.SysConfig.ConnectionString || dbAccess.DBAccessID > 1)
                        {
                            SqlConnection conn = new SqlConnection(dbString);
                            // The procedure returns a result set whose second table holds the
                            // invoice rows. ds is reused across iterations of the loop.
                            rc = COSystemLib.DataSource.RunProc(conn, "Wygl_APP_Bill_SearchByELRALOR", param, ds);
                            dt = ds.Tables[1];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    DzBillInfoOfELRALORResult OutData = new DzBillInfoOfELRALORResult();
                                    OutData.BillTitle = PublicFuction.CNullToStr(dt.Rows[i]["BillTitle"]);//抬头
                                    OutData.CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);//公司/个人 地址 电话
                                    OutData.CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);//开户银行 账户
                                    OutData.CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);//公司代码 发票识别码
                                    OutData.BillCode = PublicFuction.CNullToStr(dt.Rows[i]["BillCode"]);//发票代码
                                    OutData.BillType = PublicFuction.CNullToStr(dt.Rows[i]["BillType"]);//发票类型
                                    OutData.BillNum = PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);//发票号码
                                    // IsDestroy "1" maps to the discarded status label. Any other
                                    // value, including empty, maps to normal.
                                    OutData.BillStatus = PublicFuction.CNullToStr(dt.Rows[i]["IsDestroy"]) == "1" ? "废弃" : "正常";//发票状态
                                    OutData.BillUsedDate = PublicFuction.CNullToStr(dt.Rows[i]["BillUsedDate"]);//开票日期
                                    OutData.BillFund = PublicFuction.CNullToStr(dt.Rows[i]["BillFound"]);//合计金额
                                    OutData.JPGUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillJPGUrl"]);//图片URL
                                    OutData.PDFUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillPDFUrl"]);//PDF URL
                                    TempList.Add(OutData);
                                }
                            }
                            // Here RecordCount is the count of rows gathered in memory, not a
                            // total reported by the procedure.
                            res.RecordCount = TempList.Count;
                            // The page size is reset to the caller's value or 20 after being
                            // raised to 200000 for the procedure call, so the in-memory page has
                            // the requested size.
                            if (d.PageSize > 0)
                            {
                                PageSize = d.PageSize;
                            }
                            else
                            {
                                PageSize = 20;
                            }
                            // For example, PageIndex 2 with PageSize 10 skips 20 rows and takes
                            // 10, returning the 21st to 30th rows.
                            List<DzBillInfoOfELRALORResult> picked = TempList.Skip(d.PageIndex * d.PageSize).Take(PageSize).ToList();
                            // The loop then stops at the first database that produced any rows, so
                            // results never combine several partitions.
                            res.Record.AddRange(picked);
                            //收集到数据
                            if (TempList != null && TempList.Count > 0)
                            {
                                //停止遍历
                                break;
                            }
                        }//判断数据库链接不是基础设施 且 基础设施分区Id不为1
                    }

                }
                else
                {
                    //不为空
                    ChargeDao dao = new ChargeDao();
                    // The database for a given house comes from the first row of GetSubHouseID.
                    // With a comma list, only that first row's DBID decides where the query runs.
                    DataTable houseDT = dao.GetSubHouseID(PublicFuction.CNullToStr(d.HouseID));
                    string dbAccessId = "";
                    string dbString = "";//不用分区库连接字符
                    if (houseDT.Rows.Count > 0)
                    {
                        // CNullToInt normalizes DBID before it is turned back into text, so a
                        // missing value becomes a number rather than staying null.
                        dbAccessId = PublicFuction.CNullToInt(houseDT.Rows[0]["DBID"]).ToString();
                    }
                    //只有分区数据库编号大于1的时候需要路由到分区数据库
                    if (PublicFuction.CNullToInt(dbAccessId) > 1)
                    {
                        // When the partition number is above 1 but has no registered connection,
                        // the thrown error ends up in the catch and becomes a "4000" response.
                        dbString = SubConnStringRouteByDBID(dbAccessId);
                        if (dbString == "")
                            throw new Exception("参数[分区数据库编号]未找到对应的分区数据库链接");
                    }
                    // When no house row is found, dbAccessId stays empty and nothing is queried.
                    // The response keeps its success code with no records.
                    if (!string.IsNullOrEmpty(dbAccessId))
                    {
                        // Partitions 1 and below use the main connection string as it stands,
                        // while a routed string is decrypted first.
                        SqlConnection conn = new SqlConnection(dbString == "" ? COSystemLib.Base.SysConfig.ConnectionString : PublicFuction.Decrypt(dbString));
                        rc = COSystemLib.DataSource.RunProc(conn, "Wygl_APP_Bill_SearchByELRALOR", param, ds);
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // In this branch paging is done by the procedure, so its rows are
                            // added directly with no Skip or Take.
                            dt = ds.Tables[1];
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                for (int i = 0; i < dt.Rows.Count; i++)
                                {
                                    DzBillInfoOfELRALORResult OutData = new DzBillInfoOfELRALORResult();
                                    OutData.BillTitle = PublicFuction.CNullToStr(dt.Rows[i]["BillTitle"]);//抬头
                                    OutData.CustomerAddressPhone = PublicFuction.CNullToStr(dt.Rows[i]["CustomerAddressPhone"]);//公司/个人 地址 电话
                                    OutData.CustomerBankAccount = PublicFuction.CNullToStr(dt.Rows[i]["CustomerBankAccount"]);//开户银行 账户
                                    OutData.CustomerTaxCode = PublicFuction.CNullToStr(dt.Rows[i]["CustomerTaxCode"]);//公司代码 发票识别码
                                    OutData.BillCode = PublicFuction.CNullToStr(dt.Rows[i]["BillCode"]);//发票代码
                                    OutData.BillType = PublicFuction.CNullToStr(dt.Rows[i]["BillType"]);//发票类型
                                    OutData.BillNum = PublicFuction.CNullToStr(dt.Rows[i]["BillNum"]);//发票号码
                                    OutData.BillStatus = PublicFuction.CNullToStr(dt.Rows[i]["IsDestroy"]) == "1" ? "废弃" : "正常";//发票状态
                                    OutData.BillUsedDate = PublicFuction.CNullToStr(dt.Rows[i]["BillUsedDate"]);//开票日期
                                    OutData.BillFund = PublicFuction.CNullToStr(dt.Rows[i]["BillFound"]);//合计金额
                                    OutData.JPGUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillJPGUrl"]);//图片URL
                                    OutData.PDFUrl = PublicFuction.CNullToStr(dt.Rows[i]["BillPDFUrl"]);//PDF URL
                                    res.Record.Add(OutData);
                                }
                            }
                            // RecordCount comes from the first cell of the first result table, the
                            // procedure's own total, not from the page length.
                            res.RecordCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }

        //停车缴费接口
        public ResponseData GetChargeInfo(RequestChargeInfo qe)
        {
            ResponseData res = new ResponseData();
            res.Record = new List<object>();

            res.NWRespCode = "0000";
            res.NWErrMsg = "处理成功！";
            try
            {
                DataTable dt = new DataTable();
                ParameterList param = new ParameterList();
                ReturnCode rc = new ReturnCode();
                // HouseID is passed as BigInt and ChargeIDs as a varchar of size 100.
                param.addParameter("@HouseID", SqlDbType.BigInt, 0, qe.HouseID);
                param.addParameter("@ChargeIDs", SqlDbType.VarChar, 100, qe.ChargeIDs);

                rc = COSystemLib.DataSource.RunProc("Charge_API_GetChargeInfo", param, dt);
                // A return code of -100 from the procedure is reported as the HouseID-zero error.
                // No rows are mapped in that case.
                if (rc.Code == -100)
                {
                    res.NWRespCode = "4000";
                    res.NWErrMsg = "处理失败：HouseID不能为0";
                }
                else
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ResponseChargeInfo OutData = new ResponseChargeInfo();
                            OutData.ChargeID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[i]["ChargeID"]);  //交部ID
                            OutData.ChargeName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeName"]);  //交费名称
                            OutData.ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);  //收费类型ID
                            OutData.ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);  //收费类型
                            // The price is turned into text and the unit text is appended
                            // directly. For example, 2.5 with the unit "/m2" gives "2.5/m2".
                            OutData.PriceAndUnit = COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]) + PublicFuction.CNullToStr(dt.Rows[i]["PriceUnit"]);  //单价
                            OutData.Area = PublicFuction.CNullToStr(dt.Rows[i]["Area"]);  //面积
                            OutData.LastReadDegree = PublicFuction.CNullToStr(dt.Rows[i]["LastReadDegree"]);  //上次度数
                            OutData.CurrentReadDegree = PublicFuction.CNullToStr(dt.Rows[i]["CurrentReadDegree"]);  //本次度数
                            OutData.UseDegrees = PublicFuction.CNullToStr(dt.Rows[i]["UseDegrees"]);  //用量
                            res.Record.Add(OutData);
                        }
                    }
                    // RecordCount is set only on the success path and equals the rows returned,
                    // since the procedure result is not paged.
                    res.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                res.NWRespCode = "4000";
                res.NWErrMsg = "处理失败：" + ex.Message;
            }
            return res;
        }
    }
}
