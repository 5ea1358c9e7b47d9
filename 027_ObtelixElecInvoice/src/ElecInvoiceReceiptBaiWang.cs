/*
 * Creates electronic receipts through a remote HTTP service and sends follow-up requests to it.
 * CreateBill reads the bill rows through one stored procedure and builds a nested JSON body from
 * them and from system parameters. It posts the body, checks two layers of result codes and saves
 * the returned receipt URL through a second procedure. DoPostJson wraps any payload in the same
 * envelope, posts it to a given URL and returns the raw reply. Both methods write each request and
 * reply to the two static loggers, with the private key and enterprise code masked.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using System.Configuration;
using COSystemLib.Log;
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Each call builds its own request objects; the only instance state is the parameter reader,
    /// so calls share nothing except the static loggers.
    /// </summary>
    public class ElecInvoiceReceiptBaiWang
    {
        /// <summary>
        /// 写入日志
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        /// <summary>
        /// SystemOperationLog
        /// </summary>
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// 公共类PublicTools
        /// </summary>
        private static PublicTools t = new PublicTools();


        /// <summary>
        /// Decrypted once, when the type is first used; if the app setting is absent, the ToString
        /// call throws inside the static initializer and the type cannot be used.
        /// </summary>
        private static string ConnectionString = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

        /// <summary>
        /// 系统参数SystemParamValue
        /// </summary>
        private SystemParamValue systemParamValue = new SystemParamValue();

        /// <summary>
        /// 生成日志用的JSON，隐藏私钥和企业代码
        /// </summary>
        private static string MaskSecrets(PostEntity entity)
        {
            // Saves both values, overwrites them for serialization and then restores them, so the
            // caller's entity keeps its real values. Callers serialize the real request before
            // calling this, so the masked copy is only ever logged.
            var companyPriKey = entity.companyPriKey;
            var enterpriseCode = entity.enterpriseCode;
            entity.companyPriKey = "***";
            entity.enterpriseCode = "***";
            var masked = JsonConvert.SerializeObject(entity);
            entity.companyPriKey = companyPriKey;
            entity.enterpriseCode = enterpriseCode;
            return masked;
        }

        /// <summary>
        /// 生成电子收据
        /// </summary>
        /// <param name="BillNum">收据号</param>
        /// <param name="BillCode">收据编码</param>
        /// <param name="BillType">收据类型</param>
        /// <param name="IsContainHouseInfo">房屋详细信息是否显示：0 = 不显示 1 = 显示</param>
        /// <param name="BillRemark">收据背注</param>
        /// <param name="connString">数据库连接字符串</param>
        /// <param name="BillTitle">收据开票信息:查询字串</param>
        /// <returns></returns>
        public string CreateBill(string BillNum, string BillCode, string BillType, int IsContainHouseInfo = 1, string BillRemark = "", string connString = "", string BillTitle = "")
        {
            // Any exception below, from SQL, HTTP or JSON parsing, ends in the catch block and
            // becomes a code -1 JSON result.
            try
            {
                //创建存储过程参数值
                ParameterList p = new ParameterList();
                p.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                p.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                p.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                // IsContainHouseInfo reaches the procedure as @Flag; the default 1 asks for house
                // details.
                p.addParameter("@Flag", SqlDbType.Int, 0, IsContainHouseInfo);
                //初始化返回参数值
                DataTable dt = new DataTable();
                ReturnCode r = new ReturnCode();

                //调用存储过程
                if (connString != "")
                {
                    // A non-empty connString is expected in encrypted form; an empty one makes
                    // RunProc use its own default connection.
                    SqlConnection SqlConn = new SqlConnection(PublicFuction.Decrypt(connString));
                    r = DataSource.RunProc(SqlConn, "Charge_Bill_DisplayForReceiptBaiWang", p, dt);
                }
                else
                {
                    r = DataSource.RunProc("Charge_Bill_DisplayForReceiptBaiWang", p, dt);
                }
                // Kept outside the row check so the same serial number sent to the service is
                // later saved with the bill.
                var SerialNumber = String.Empty;

                string BillTitleName = "";
                string BillTitleHouse = "";
                if (!string.IsNullOrEmpty(BillTitle))
                {
                    // BillTitle is read as house and project separated by '$': "HouseA$ProjectB"
                    // gives house HouseA and project ProjectB. A string without '$' leaves both
                    // empty, and the database values are used instead.
                    if (BillTitle.Split('$').Length > 1)
                    {
                        BillTitleName = PublicFuction.CNullToStr(BillTitle.Split('$')[1]);//项目名称
                        BillTitleHouse = PublicFuction.CNullToStr(BillTitle.Split('$')[0]);//房屋名称
                    }
                }

                // No rows means the bill was not found, and no request is sent.
                if (dt.Rows.Count > 0)
                {
                    var result = String.Empty;

                    var bEntity = new BillEntity();
                    bEntity.businessCode = "billCreate";
                    bEntity.content = new content();
                    // Header fields come from the first row only; every row contributes one line
                    // item.
                    bEntity.content.companyName = dt.Rows[0]["CompanyName"].ToString();
                    bEntity.content.dutyParagraph = dt.Rows[0]["TaxNo"].ToString();
                    // The project part of BillTitle, if present, replaces the database title.
                    bEntity.content.name = BillTitleName == "" ? dt.Rows[0]["BillTitleHouse"].ToString() : BillTitleName;
                    bEntity.content.number = dt.Rows[0]["BillNum"].ToString();
                    // A hyphen-free GUID is exactly 32 hex characters, so the Substring keeps all
                    // of it and gives a new value on every call.
                    SerialNumber = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
                    bEntity.content.serialNumber = SerialNumber;
                    bEntity.content.billContent = new billContent();
                    bEntity.content.billContent.list = new List<billList>();
                    var sum = 0m;
                    // The sum adds unrounded amounts while each line shows its amount rounded to
                    // two places.
                    for (int i = 0; i < dt.Rows.Count; i++)//收据项目
                    {
                        var blEntity = new billList();
                        blEntity.text = dt.Rows[i]["ChargeItemName"].ToString();
                        blEntity.price = Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["BillFund"].ToString()), 2).ToString();
                        sum += PublicFuction.CNullToDec(dt.Rows[i]["BillFund"].ToString());
                        bEntity.content.billContent.list.Add(blEntity);
                    }
                    bEntity.content.billContent.date = PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).ToString("yyyyMMdd");
                    // Because the total is rounded from the unrounded sum, amounts 10.004 and
                    // 20.004 list as 10.00 and 20.00 but total 30.01.
                    bEntity.content.billContent.total = Math.Round(sum, 2).ToString();
                    bEntity.content.billContent.method = dt.Rows[0]["SquareTypeName"].ToString();
                    // A non-empty BillRemark overrides the database remark.
                    bEntity.content.billContent.note = (BillRemark != "" ? BillRemark : dt.Rows[0]["Remark"].ToString());
                    bEntity.content.billContent.payee = dt.Rows[0]["UserName"].ToString();
                    // The house part of BillTitle, if present, replaces the database payer.
                    bEntity.content.billContent.payer = BillTitleHouse == "" ? dt.Rows[0]["BillTitle"].ToString() : BillTitleHouse;


                    // The bill is serialized to a string and placed in content, so the posted body
                    // carries it as an escaped JSON string inside the outer JSON.
                    var json = JsonConvert.SerializeObject(bEntity);
                    var datealist = new PostEntity();
                    //3035200610系统参数来源请求地址,业务代码
                    datealist.url = systemParamValue.getParamValue("3035200610", "12");
                    // Keys 12, 13, 14 and 16 of the same parameter group fill the URL, key and
                    // platform fields inside the envelope.
                    datealist.companyPriKey = systemParamValue.getParamValue("3035200610", "13");
                    datealist.platFormPubKey = systemParamValue.getParamValue("3035200610", "14");
                    datealist.content = json;
                    // Taken from the row's Password column; a database null or an empty value both
                    // become "".
                    datealist.enterpriseCode = (dt.Rows[0]["Password"] == DBNull.Value) || String.IsNullOrEmpty(dt.Rows[0]["Password"].ToString()) ? "" : dt.Rows[0]["Password"].ToString();
                    datealist.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "16");
                    datealist.accessType = "1";
                    // A configured third-platform code switches accessType to "2"; otherwise it
                    // stays "1".
                    if (string.IsNullOrEmpty(datealist.thirdPlatformCode))
                    {
                        datealist.accessType = "1";
                    }
                    else
                    {
                        datealist.accessType = "2";//1-接入机构自有账户，2-接入机构通过第三方平台使用“税控盘服务商”自有账户，3-接入机构使用税局统分平
                    }
                    // Fourteen digits, from year to seconds, taken from local time.
                    datealist.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");
                    datealist.businessCode = "billCreate";
                    datealist.productCode = "";
                    // The real envelope is serialized before masking, so the service receives the
                    // actual key and enterprise code.
                    var jsonlist = JsonConvert.SerializeObject(datealist);
                    var logJson = MaskSecrets(datealist);
                    dbLog.LogMessage(string.Format("百旺生成电子收据接口，传递JSON：{0}", logJson));
                    dbOperationLog.add(string.Format("百旺生成电子收据接口，传递JSON：{0}", logJson));
                    byte[] data = Encoding.UTF8.GetBytes(jsonlist);

                    // The address actually posted to is key 17, separate from the url value
                    // carried inside the body.
                    String posturl = systemParamValue.getParamValue("3035200610", "17");


                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(posturl);
                    request.Method = "POST";
                    request.ContentType = "application/json";
                    // ContentLength is the UTF-8 byte count, which differs from the character
                    // count when the body has Chinese text.
                    request.ContentLength = data.Length;

                    using (Stream writer = request.GetRequestStream())
                    {
                        writer.Write(data, 0, data.Length);
                    }

                    // HttpWebRequest throws a WebException for error statuses, so those go to the
                    // catch block. The non-OK branch only sees other statuses.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        result = string.Format("POST failed. Received HTTP {0}", response.StatusCode);

                    }
                    else
                    {
                        Stream resStream = response.GetResponseStream();
                        StreamReader sr = new StreamReader(resStream);
                        result = sr.ReadToEnd();
                        sr.Close();
                        resStream.Close();
                    }

                    response.Close();

                    dbLog.LogMessage(string.Format("百旺生成电子收据接口返回值：{0}", result));
                    dbOperationLog.add(string.Format("百旺生成电子收据接口返回值：{0}", result));
                    // If result is the "POST failed" text instead of JSON, this throws, and the
                    // catch block returns code -1.
                    var ret = JsonConvert.DeserializeObject<retEntity>(result);
                    // The outer envelope must report "0000"; its message is otherwise treated as
                    // failure text.
                    if (ret.secureCode != "0000")
                    {
                        dbLog.LogMessage(string.Format("百旺生成电子收据失败，原因：{0}", ret.message));
                        dbOperationLog.add(string.Format("百旺生成电子收据失败，原因：{0}", ret.message));
                        return JsonConvert.SerializeObject(new { code = -1, message = ret.message });
                    }
                    // On success the outer message holds another JSON document, whose code must be
                    // "200" and whose content carries the receipt URL.
                    var r1 = JsonConvert.DeserializeObject<returnEntity>(ret.message);
                    if (r1.code != "200")
                    {
                        dbLog.LogMessage(string.Format("百旺生成电子收据失败，原因：{0}", r1.messages));
                        dbOperationLog.add(string.Format("百旺生成电子收据失败，原因：{0}", r1.messages));
                        return JsonConvert.SerializeObject(new { code = -1, message = r1.messages });
                    }
                    //更新发票url
                    p = new ParameterList();
                    p.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                    p.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                    p.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                    p.addParameter("@serialNumber", SqlDbType.VarChar, 0, SerialNumber);
                    p.addParameter("@BillUrl", SqlDbType.VarChar, 0, "http://" + r1.content.url);
                    // Records the current system user against the saved receipt.
                    p.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

                    //初始化返回参数值
                    dt = new DataTable();

                    if (connString != "")
                    {
                        SqlConnection SqlConn = new SqlConnection(PublicFuction.Decrypt(connString));
                        r = DataSource.RunProc(SqlConn, "Charge_Bill_SaveElecInvoiceReceipt", p, dt);
                    }
                    else
                    {
                        r = DataSource.RunProc("Charge_Bill_SaveElecInvoiceReceipt", p, dt);

                    }
                    // Success is reported once the remote call succeeded; the save procedure's
                    // ReturnCode is not examined.
                    return JsonConvert.SerializeObject(new { code = 1, message = "" }); //-1请求错误，1成功
                }
                else
                {
                    return JsonConvert.SerializeObject(new { code = -1, message = "发票不存在" });
                }

            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are logged, but only the message is
                // returned to the caller.
                dbLog.LogMessage(string.Format("百旺生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("百旺生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return JsonConvert.SerializeObject(new { code = -1, message = ex.Message });  //-1请求错误，1成功
            }

        }

        /// <summary>
        /// 调用接口 查询发送按钮
        /// </summary>
        /// <returns></returns>
        ///  businessCode
        ///  "billCreate": "百望生成单据接口",
        ///  "billQuery": "百望查询单据要素接口",
        ///  "billPDF": "百望下载电子票据PDF或OFD接口",
        ///  "billMail": "百望发送电子票据邮件接口",
        ///  "billSms": "百望发送电子票据短信接口",
        ///  "billBlank": "百望作废接口",
        ///  "billRed": "百望冲红接口"
        public string DoPostJson<T>(T t, String Password, String businessCode, string SendUrl)
        {
            // Serializes any payload into content and builds the same envelope as CreateBill, but
            // the caller supplies the enterprise code, business code and target URL. It returns
            // the raw reply text without parsing it.
            var json = JsonConvert.SerializeObject(t);
            var datealist = new PostEntity();
            //3035200610系统参数来源请求地址,业务代码
            var baseurl = systemParamValue.getParamValue("3035200610", "12");
            // The ordinal, case-sensitive Replace changes every lowercase "create" in the
            // configured URL to "send"; "Create" is left as is.
            datealist.url = baseurl.Replace("create", "send");
            
            datealist.companyPriKey = systemParamValue.getParamValue("3035200610", "13");
            datealist.platFormPubKey = systemParamValue.getParamValue("3035200610", "14");
            datealist.content = json;
            // Used as given, so null or empty values are passed through unchanged, unlike
            // CreateBill's null check.
            datealist.enterpriseCode = Password;
            datealist.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "16");
            datealist.accessType = "1";
            if (string.IsNullOrEmpty(datealist.thirdPlatformCode))
            {
                datealist.accessType = "1";
            }
            else
            {
                datealist.accessType = "2";//1-接入机构自有账户，2-接入机构通过第三方平台使用“税控盘服务商”自有账户，3-接入机构使用税局统分平
            }
            // Requests made within the same second get the same reqMsgId.
            datealist.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");
            datealist.businessCode = businessCode;
            datealist.productCode = "";
            var jsonlist = JsonConvert.SerializeObject(datealist);
            var logJson = MaskSecrets(datealist);
            dbLog.LogMessage(string.Format("百旺发送电子收据接口，传递JSON：{0}，发送地址{1}", logJson, SendUrl));
            dbOperationLog.add(string.Format("百旺发送电子收据接口，传递JSON：{0}，发送地址{1}", logJson, SendUrl));
            string result = "";
            byte[] data = Encoding.UTF8.GetBytes(jsonlist);


            // Posts to SendUrl; the url inside the body is only carried as data.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SendUrl);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.ContentLength = data.Length;

            using (Stream writer = request.GetRequestStream())
            {
                writer.Write(data, 0, data.Length);
            }

            // There is no try block here, so WebException and stream errors propagate to the
            // caller.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                result = string.Format("POST failed. Received HTTP {0}", response.StatusCode);

            }
            else
            {
                Stream resStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(resStream);
                result = sr.ReadToEnd();
                sr.Close();
                resStream.Close();
            }

            response.Close();

            dbLog.LogMessage(string.Format("百旺发送电子收据接口：{0}", result));
            dbOperationLog.add(string.Format("百旺发送电子收据接口：{0}", result));
            // Either the service reply or the "POST failed" text is returned, so callers must tell
            // them apart themselves.
            return result;
        }
    }
}
