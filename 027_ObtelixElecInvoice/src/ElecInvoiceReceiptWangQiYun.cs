/*
 * Issues, pushes and voids electronic receipts for charge bills by posting JSON to a remote
 * receipt gateway. CreateBill loads the bill's rows through a stored procedure and builds the
 * request body with one of two builders, chosen by company ID. It posts the body, checks two
 * nested result codes, stores the serial number and PDF link, and can then push the receipt to a
 * phone or email. All three requests share one envelope: a target path, two keys, an enterprise
 * code, an access type set by whether a third-platform code is configured, and a timestamp message
 * ID. Every payload is logged only after HideKey masks the private key.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Each public operation catches its own exceptions, so callers never see a throw. CreateBill
    /// reports the outcome as a JSON string, while SendBill and InvalidBill only write log entries.
    /// </summary>
    public class ElecInvoiceReceiptWangQiYun
    {
        /// <summary>
        /// Parameter lookup keyed by a group code and an item number. The gateway URL, base path,
        /// both keys, the template number, the third-platform code, the push type and the fixed
        /// enterprise code are all read through it on every call, so changing a stored value takes
        /// effect on the next request without a restart.
        /// </summary>
        COSystemLib.Ado.SystemParamValue systemParamValue = new COSystemLib.Ado.SystemParamValue();
        /// <summary>
        /// Shared by all instances; every log message in this class goes both to this logger and to
        /// the operation log below.
        /// </summary>
        private static COSystemLib.Log.ILogger dbLog = new COSystemLib.Log.DBLogger();
        private static COSystemLib.Ado.SystemOperationLog dbOperationLog = new COSystemLib.Ado.SystemOperationLog();
        private static PublicTools t = new PublicTools();
        // 取得数据库联接字符串
        private static string ConnectionString = COSystemLib.Base.PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"].ToString());

        /// <summary>
        /// Returns {ResultID, ResultMsg} as JSON, with 1 for success and -1 for any failure. The
        /// receipt row is saved only after both the envelope code and the inner code report
        /// success, so a rejected request leaves the database untouched. PushPath is read as phone
        /// and email joined by '§', and BillTitle is used only by the company-221 builder.
        /// </summary>
        public string CreateBill(string BillNum, string BillCode, string BillType, string PushPath = "",string BillTitle = "")
        {
            try
            {

                // Read once here. The same ID selects both the stored procedure and the JSON
                // builder, so those two choices always agree.
                int CompanyID = new COSystemLib.Ado.SystemCompany().CompanyID;

                COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
                pList.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                pList.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                pList.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);

                DataTable dt = new DataTable();
                // Company 221 uses its own procedure because its builder reads columns the default
                // one does not, such as MeterDegrees and FHRUserName.
                string proc = "Charge_Bill_DisplayForReceiptWangQiYun";
                if (CompanyID == 221)
                    proc = "Charge_Bill_DisplayForReceiptWangQiYunGARVOLOR";
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.RunProc(proc, pList, dt);
                string serialNumber = string.Empty;
                // Row 0 carries the bill-level columns, and each row carries one charge line; an
                // empty result means the bill is unknown.
                if (dt.Rows.Count > 0)
                {
                    // The "Password" column holds the enterprise code. It is kept here so the
                    // later push request can reuse it without a second query.
                    string enterpriseCode = dt.Rows[0]["Password"].ToString();//企业编码

                    string Url = string.Empty;//返回值

                    // Guid.ToString() gives 36 characters with four dashes; removing the dashes
                    // leaves exactly 32 hex digits, so Substring(0, 32) keeps them all. A new
                    // serial is made on every call, so a retry is a separate request with a new
                    // serial.
                    serialNumber = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);

                    String json = string.Empty;

                    // The two builders fill different template field layouts from the same
                    // DataTable, so the procedure chosen above must return the columns that the
                    // matching builder reads.
                    if (CompanyID == 221)
                    {
                        json = GetGARVOLORPostParamStr(dt, serialNumber, BillTitle);
                    }
                    else
                    {
                        json = GetPostParamStr(dt, serialNumber);
                    }
                    
                    // Item "31" is the same private key that the builders put into companyPriKey,
                    // so masking it here removes it from both log copies.
                    string logJson = HideKey(json, systemParamValue.getParamValue("3035200610", "31"));

                    dbLog.LogMessage(string.Format("旺企云生成电子收据接口，传递JSON：{0}", logJson));
                    dbOperationLog.add(string.Format("旺企云生成电子收据接口，传递JSON：{0}", logJson));

                    //根据电子发票接口规范 1.0  发起请求
                    byte[] data = Encoding.UTF8.GetBytes(json);

                    // The body is always posted to this single gateway URL. The operation-specific
                    // path travels inside the body as postobj.url and is not part of the HTTP
                    // target.
                    string url = systemParamValue.getParamValue("3035200610", "35");
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                    req.Method = "POST";
                    req.ContentType = "application/json";
                    req.ContentLength = data.Length;
                    using (Stream stream = req.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                    // Any exception raised here or while writing the body goes to the catch below
                    // and becomes a ResultID of -1.
                    HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK)
                        Url = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                    else
                    {
                        Stream stream1 = response.GetResponseStream();
                        StreamReader reader = new StreamReader(stream1);
                        Url = reader.ReadToEnd();
                        reader.Close();
                        stream1.Close();
                    }
                    response.Close();

                    dbLog.LogMessage(string.Format("旺企云生成电子收据接口返回值：{0}", Url));
                    dbOperationLog.add(string.Format("旺企云生成电子收据接口返回值：{0}", Url));

                    // When the status was not OK, Url holds plain text rather than JSON.
                    // Deserializing it then throws, and the catch reports the failure.
                    retWQYEnity apiobj = JsonConvert.DeserializeObject<retWQYEnity>(Url);
                    // "0000" is the envelope-level success code. Here message is the inner result
                    // object, so ResultMsg carries it serialized as a nested object.
                    if (apiobj.secureCode != "0000") {
                        //写日志
                        dbLog.LogMessage(string.Format("旺企云生成电子收据失败，原因：{0}", apiobj.message));
                        dbOperationLog.add(string.Format("旺企云生成电子收据失败，原因：{0}", apiobj.message));
                        return JsonConvert.SerializeObject(new { ResultID = -1, ResultMsg = apiobj.message});
                    }
                    // Second check: the inner result uses code "0" for success and puts any error
                    // text in messages, not message.
                    returnWQYEntity contentObj = apiobj.message;
                    if (contentObj.code != "0") {
                        //写日志
                        dbLog.LogMessage(string.Format("旺企云生成电子收据失败，原因：{0}", contentObj.messages));
                        dbOperationLog.add(string.Format("旺企云生成电子收据失败，原因：{0}", contentObj.messages));
                        return JsonConvert.SerializeObject(new { ResultID = -1, ResultMsg = contentObj.messages });
                    }

                        // Saves the link between the bill and the issued receipt: the serial
                        // number, which later push and void calls need, and the PDF URL the
                        // service returned.
                        pList = new COSystemLib.Base.ParameterList();
                        pList.addParameter("@BillNum", SqlDbType.VarChar, 0, BillNum);
                        pList.addParameter("@BillCode", SqlDbType.VarChar, 0, BillCode);
                        pList.addParameter("@BillType", SqlDbType.VarChar, 0, BillType);
                        pList.addParameter("@serialNumber", SqlDbType.VarChar, 0, serialNumber);
                        pList.addParameter("@BillUrl", SqlDbType.VarChar, 0, contentObj.content.pdfUrl);
                        pList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                        dt = new DataTable();
                        rc = COSystemLib.DataSource.RunProc("Charge_Bill_SaveElecInvoiceReceipt", pList, dt);

                        string phone = "";
                        string email = "";
                        if (!string.IsNullOrEmpty(PushPath))
                        {
                            phone = PushPath.Split('§')[0];
                            email = PushPath.Split('§')[1];
                        }

                        // A push is sent only when at least one target is non-empty. SendBill
                        // swallows its own errors, so a failed push still returns success here.
                        if (!string.IsNullOrEmpty(phone) || !string.IsNullOrEmpty(email))
                        {
                            SendBill(phone, email, serialNumber, enterpriseCode);
                        }

                    return JsonConvert.SerializeObject(new { ResultID = 1, ResultMsg = "" });
                }
                else
                {
                    // Reached when the procedure returned no rows; no HTTP request is made.
                    return JsonConvert.SerializeObject(new { ResultID = -1, ResultMsg = "发票不存在" });
                }
            }
            catch (Exception ex)
            {
                // Exception message and stack trace are logged together; only the message goes
                // back to the caller.
                dbLog.LogMessage(string.Format("旺企云生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("旺企云生成电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                return JsonConvert.SerializeObject(new { ResultID = -1, ResultMsg = ex.Message });
            }

        }

        /* 
         *  金额转换成中文大写的方法
         */
        public static string ConvertDX(decimal num)
        {
            // Converts an amount to uppercase Chinese currency text. It drops the sign, rounds to
            // fen, and walks the digits from left to right. Each digit is paired with a unit from
            // RMBUnit that has been right-aligned to the digit count. Runs of zeros are folded
            // into a single 零, and 整 is appended when the last digit is zero. For example, 1234.56
            // gives "壹仟贰佰叁拾肆元伍角陆分" and 100 gives "壹佰元整".
            string RMBCapital = "零壹贰叁肆伍陆柒捌玖";
            // 15 units, from 万 of 万亿 down to 分. Index 12 is 元, 8 is 万 and 4 is 亿, which is why the
            // group-boundary test below uses NumLength minus 3, 7, 11 and 15.
            string RMBUnit = "万仟佰拾亿仟佰拾万仟佰拾元角分";

            string strCapital = "";
            string strNum = "";
            string result = "";
            string strDigit = "";
            string strUnit = "";
            // A negative amount is converted as its absolute value, so the text carries no sign.
            // decimal Math.Round uses banker's rounding, so 2.345 becomes 2.34.
            num = Math.Round(Math.Abs(num), 2);
            // The amount is turned into whole fen, so the last two digits are always 角 and 分. For
            // example, 1234.56 gives "123456" and 0.05 gives "5".
            strNum = ((Int64)(num * 100)).ToString();

            int NumLength = strNum.Length;
            // Only 15 digits have a unit, so an amount of 10^13 yuan or more returns the overflow
            // text instead of a conversion.
            if (NumLength > 15)
            {
                return "溢出";
            }

            // Keeps only the last NumLength units, so digit i lines up with unit i. For "123456",
            // Substring(9) leaves "仟佰拾元角分".
            RMBUnit = RMBUnit.Substring(15 - NumLength);

            // Counts consecutive zero digits seen so far. A non-zero digit that follows zeros is
            // prefixed with a single 零, and the count then resets.
            int Zero = 0;
            for (int i = 0; i < NumLength; i++)
            {
                strCapital = strNum.Substring(i, 1);
                int j = Convert.ToInt32(strCapital);


                // Ordinary positions: a zero writes nothing, and a non-zero digit writes itself
                // and its unit.
                if (i != NumLength - 3 && i != NumLength - 7 && i != NumLength - 11 && i != NumLength - 15)
                {
                    if (strCapital == "0")
                    {
                        strDigit = "";
                        strUnit = "";
                        Zero++;
                    }
                    else
                    {
                        // Zero is always non-zero here, because the outer test already ruled out a
                        // zero digit.
                        if (strCapital != "0" && Zero != 0)
                        {
                            strDigit = "零" + RMBCapital.Substring(j, 1);
                            strUnit = RMBUnit.Substring(i, 1);
                            Zero = 0;
                        }
                        else
                        {
                            strDigit = RMBCapital.Substring(j, 1);
                            strUnit = RMBUnit.Substring(i, 1);
                            Zero = 0;
                        }
                    }



                }
                else
                {
                    // Group positions (元, 万, 亿 and the top 万): a non-zero digit is written like
                    // any other.
                    if (strCapital != "0" && Zero != 0)
                    {
                        strDigit = "零" + RMBCapital.Substring(j, 1);
                        strUnit = RMBUnit.Substring(i, 1);
                        Zero = 0;
                    }
                    else
                    {
                        if (strCapital != "0" && Zero == 0)
                        {
                            strDigit = RMBCapital.Substring(j, 1);
                            strUnit = RMBUnit.Substring(i, 1);
                            Zero = 0;
                        }
                        else
                        {
                            // A zero at a group position after three or more zeros writes nothing.
                            // This stops an all-zero 万 group from producing a stray 万.
                            if (strCapital == "0" && Zero >= 3)
                            {
                                strDigit = "";
                                strUnit = "";
                                Zero++;
                            }
                            else
                            {
                                // A zero at a group position after fewer zeros writes the unit
                                // alone. For amounts of 11 or more digits the unit is left as it
                                // was, and the check below restores it at the 亿 and 元 positions.
                                if (NumLength >= 11)
                                {
                                    strDigit = "";
                                    Zero++;
                                }
                                else
                                {
                                    strDigit = "";
                                    strUnit = RMBUnit.Substring(i, 1);
                                    Zero++;
                                }

                            }
                        }
                    }
                }
                // 亿 and 元 are always emitted, even when their digit is zero. For "10000", index 2
                // is a zero, yet 元 is still written, giving "壹佰元".
                if (i == NumLength - 11 || i == NumLength - 3)
                {
                    strUnit = RMBUnit.Substring(i, 1);
                }
                result = result + strDigit + strUnit;
                // A trailing zero in the 分 place adds 整. For "10000", the final zero turns "壹佰元"
                // into "壹佰元整".
                if (i == NumLength - 1 && strCapital == "0")
                {
                    result += '整';
                }
            }
            // The digit walk on "0" yields "元整" without a leading digit, so zero is replaced with
            // the full fixed phrase.
            if (num == 0)
            {
                result = "零元整";
            }
            return result;
        }

        /// <summary>
        /// 组建开票请求公共参数报文
        /// </summary>
        /// <param name="dt">传参集合</param>
        /// <param name="serialNumber">流水号</param>
        /// <returns></returns>
        private string GetPostParamStr(DataTable dt, string serialNumber)
        {
            // Builds the default request body. Row 0 supplies the header fields, up to seven rows
            // fill the line-item slots, and the sum of their BillFund values becomes both the
            // numeric total and the uppercase total. The result is wrapped in the shared envelope
            // and serialized.
            WQYBillEntity<WQYContent<billWQYContent>> bill = new WQYBillEntity<WQYContent<billWQYContent>>();
            
            bill.businessCode = "electronicBill";
            bill.content = new WQYContent<billWQYContent>();

            // A non-empty UserSalt column on the bill overrides the configured template number
            // (item "33").
            string UserSalt = dt.Rows[0]["UserSalt"].ToString();
            if (UserSalt != "")
            {
                bill.content.billTemplateNo = UserSalt;
            }
            else
            {
                bill.content.billTemplateNo = systemParamValue.getParamValue("3035200610", "33");
            }

            bill.content.busiSerialNum = serialNumber;
            bill.content.billNum = dt.Rows[0]["BillNum"].ToString();
            // In this layout both the payer and input_0 come from PrecinctName.
            bill.content.payer = dt.Rows[0]["PrecinctName"].ToString();

            bill.content.billContent = new billWQYContent();
            bill.content.billContent.input_8 = dt.Rows[0]["BillNum"].ToString();
            bill.content.billContent.input_5 = dt.Rows[0]["Remark"].ToString();
            bill.content.billContent.input_7 = dt.Rows[0]["SquareTypeName"].ToString();
            bill.content.billContent.input_1 = dt.Rows[0]["CustomerName"].ToString();
            bill.content.billContent.input_2 = dt.Rows[0]["HouseName"].ToString();
            // Sent as eight digits in year, month, day order.
            bill.content.billContent.input_3 = COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).ToString("yyyyMMdd");
            
            decimal TaxFund = 0;
            // The template has seven line-item groups, so rows past the seventh are neither listed
            // nor added to the total.
            int dtRowCount = dt.Rows.Count <= 7 ? dt.Rows.Count : 7;
            for (int i = 0; i < dtRowCount; i++)
            {
                // Row i fills five consecutive slots, input_(14+5i) through input_(18+5i): item
                // name, cycle, area, price and amount. Row 6 therefore ends at input_48.
                switch (i)
                {
                    case 0:
                        bill.content.billContent.input_14 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_15 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_16 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_17 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_18 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 1:
                        bill.content.billContent.input_19 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_20 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_21 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_22 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_23 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 2:
                        bill.content.billContent.input_24 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_25 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_26 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_27 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_28 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 3:
                        bill.content.billContent.input_29 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_30 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_31 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_32 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_33 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 4:
                        bill.content.billContent.input_34 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_35 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_36 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_37 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_38 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 5:
                        bill.content.billContent.input_39 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_40 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_41 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_42 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_43 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 6:
                        bill.content.billContent.input_44 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_45 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_46 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_47 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_48 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                }
                // The total is summed from unrounded BillFund values and rounded only once, at the
                // end. It can therefore differ from the sum of the rounded per-row amounts shown
                // in the slots.
                TaxFund = TaxFund + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"].ToString());
            }

            // input_9 and input_4 show the same rounded total, one as digits and one as uppercase
            // text from ConvertDX.
            bill.content.billContent.input_9 = Math.Round(TaxFund,2).ToString();
            bill.content.billContent.input_4 = ConvertDX(Math.Round(TaxFund,2));
            bill.content.billContent.input_6 = dt.Rows[0]["UserName"].ToString();
            bill.content.billContent.input_0 = dt.Rows[0]["PrecinctName"].ToString();

            // Envelope fields shared by all three operations. Only url, content, businessCode and
            // enterpriseCode differ between them.
            WQYPostEntity<WQYBillEntity<WQYContent<billWQYContent>>> postobj = new WQYPostEntity<WQYBillEntity<WQYContent<billWQYContent>>>();
            // Item "30" is the base path. The gateway at item "35" reads this in-body path to
            // route the request.
            postobj.url = systemParamValue.getParamValue("3035200610", "30") + "/electronicBill";
            // Item "31" is the company private key and item "32" is the platform public key. Both
            // travel in the body, which is why the logged JSON must pass through HideKey first.
            postobj.companyPriKey = systemParamValue.getParamValue("3035200610", "31");
            postobj.platFormPubKey = systemParamValue.getParamValue("3035200610", "32");
            postobj.content = bill;
            postobj.enterpriseCode = dt.Rows[0]["Password"].ToString();
            postobj.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "34");
            postobj.accessType = "1";//1：服务商模式，2：SAAS平台模式
            // Overrides the default above: any non-empty third-platform code (item "34") switches
            // the request to mode 2.
            if (string.IsNullOrEmpty(postobj.thirdPlatformCode))
            {
                postobj.accessType = "1";
            }
            else
            {
                postobj.accessType = "2";
            }
            // A local timestamp to the second, such as "20240101093015".
            postobj.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");//消息时间yyyyMMddHHmmss
            postobj.businessCode = "electronicBill";
            postobj.productCode = "";
            postobj.contentType = "1";

            // The whole generic envelope is serialized as a single object with Newtonsoft.Json.
            string pattern = JsonConvert.SerializeObject(postobj);

            return pattern;


        }

        /// <summary>
        /// 组建开票请求公共参数报文
        /// </summary>
        /// <param name="dt">传参集合</param>
        /// <param name="serialNumber">流水号</param>
        /// <returns></returns>
        private string GetGARVOLORPostParamStr(DataTable dt, string serialNumber, string billTitle)
        {
            // BillTitle may hold two comma-separated values: the first replaces the customer name
            // in input_0, and the second replaces the house name in input_2.
            string billTitle1 = "";
            string billTitle2 = "";
            if (!string.IsNullOrEmpty(billTitle))
            {
                try
                {
                    // Empty entries are removed, so "A,B,C" uses only A and B. ",B" yields a
                    // single entry, which leads to the whole string ",B" being used as the first
                    // title below.
                    string[] arr = billTitle.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arr.Length > 1)
                    {
                        billTitle1 = arr[0];
                        billTitle2 = arr[1];
                    }
                    else
                    {
                        // Gets the whole billTitle string rather than arr[0].
                        billTitle1 = billTitle;
                    }
                }
                catch
                {
                    billTitle1 = "";
                    billTitle2 = "";
                }
            }

            WQYBillEntity<WQYContent<biilContentGARVOLOR>> bill = new WQYBillEntity<WQYContent<biilContentGARVOLOR>>();

            bill.businessCode = "electronicBill";
            bill.content = new WQYContent<biilContentGARVOLOR>();
            // Always the configured template number; this variant does not read a per-bill
            // template from UserSalt.
            bill.content.billTemplateNo = systemParamValue.getParamValue("3035200610", "33");
            bill.content.busiSerialNum = serialNumber;
            bill.content.billNum = dt.Rows[0]["BillNum"].ToString();
            // Here the payer is the customer, while the precinct name goes into input_20.
            bill.content.payer = dt.Rows[0]["CustomerName"].ToString();

            bill.content.billContent = new biilContentGARVOLOR();
            bill.content.billContent.input_20 = dt.Rows[0]["PrecinctName"].ToString();
            bill.content.billContent.input_21 = dt.Rows[0]["FHRUserName"].ToString();
            bill.content.billContent.input_8 = dt.Rows[0]["BillNum"].ToString();
            bill.content.billContent.input_7 = dt.Rows[0]["SquareTypeName"].ToString();
            bill.content.billContent.input_1 = dt.Rows[0]["Remark"].ToString();
            bill.content.billContent.input_2 = billTitle2 == "" ? dt.Rows[0]["HouseName"].ToString(): billTitle2;
            bill.content.billContent.input_3 = COSystemLib.Base.PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).ToString("yyyyMMdd");

            decimal TaxFund = 0;
            int dtRowCount = dt.Rows.Count <= 7 ? dt.Rows.Count : 7;
            for (int i = 0; i < dtRowCount; i++)
            {
                // This layout has six fields per row, adding MeterDegrees. Rows 0 and 1 use
                // scattered slots (14, 15, 19, 16, 17, 18 and 5, 10, 11, 12, 13, 22), and rows 2
                // to 6 use six consecutive slots from input_23 to input_52.
                switch (i)
                {
                    case 0:
                        bill.content.billContent.input_14 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_15 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_19 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_16 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_17 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_18 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 1:
                        bill.content.billContent.input_5 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_10 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_11 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_12 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_13 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_22 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 2:
                        bill.content.billContent.input_23 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_24 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_25 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_26 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_27 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_28 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 3:
                        bill.content.billContent.input_29 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_30 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_31 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_32 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_33 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_34 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 4:
                        bill.content.billContent.input_35 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_36 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_37 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_38 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_39 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_40 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 5:
                        bill.content.billContent.input_41 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_42 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_43 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_44 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_45 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_46 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                    case 6:
                        bill.content.billContent.input_47 = dt.Rows[i]["ChargeItemName"].ToString();
                        bill.content.billContent.input_48 = dt.Rows[i]["CalcCycle"].ToString();
                        bill.content.billContent.input_49 = dt.Rows[i]["MeterDegrees"].ToString();
                        bill.content.billContent.input_50 = dt.Rows[i]["ChargeArea"].ToString();
                        bill.content.billContent.input_51 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["Price"]), 2).ToString();
                        bill.content.billContent.input_52 = Math.Round(COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString();
                        break;
                }
                // Summed the same way as the default builder: unrounded, and only over the first
                // seven rows.
                TaxFund = TaxFund + COSystemLib.Base.PublicFuction.CNullToDec(dt.Rows[i]["BillFund"].ToString());

            }

            bill.content.billContent.input_9 = Math.Round(TaxFund, 2).ToString();
            bill.content.billContent.input_4 = ConvertDX(Math.Round(TaxFund, 2));
            bill.content.billContent.input_6 = dt.Rows[0]["UserName"].ToString();
            // Falls back to the customer name when no first title was supplied.
            bill.content.billContent.input_0 = billTitle1 == "" ? dt.Rows[0]["CustomerName"].ToString() : billTitle1;

            // Same envelope as the default builder, including the enterprise code from the
            // "Password" column.
            WQYPostEntity<WQYBillEntity<WQYContent<biilContentGARVOLOR>>> postobj = new WQYPostEntity<WQYBillEntity<WQYContent<biilContentGARVOLOR>>>();
            postobj.url = systemParamValue.getParamValue("3035200610", "30") + "/electronicBill";
            postobj.companyPriKey = systemParamValue.getParamValue("3035200610", "31");
            postobj.platFormPubKey = systemParamValue.getParamValue("3035200610", "32");
            postobj.content = bill;
            postobj.enterpriseCode = dt.Rows[0]["Password"].ToString();
            postobj.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "34");
            postobj.accessType = "1";//1：服务商模式，2：SAAS平台模式
            if (string.IsNullOrEmpty(postobj.thirdPlatformCode))
            {
                postobj.accessType = "1";
            }
            else
            {
                postobj.accessType = "2";
            }
            postobj.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");//消息时间yyyyMMddHHmmss
            postobj.businessCode = "electronicBill";
            postobj.productCode = "";
            postobj.contentType = "1";

            string pattern = JsonConvert.SerializeObject(postobj);

            return pattern;


        }

        /// <summary>
        /// 电子发票推送任务
        /// </summary>
        /// <param name="Phone"></param>
        /// <param name="Email"></param>
        /// <param name="busiSerialNum"></param>
        /// <param name="enterpriseCode"></param>
        public void SendBill(string Phone, string Email, string busiSerialNum, string enterpriseCode)
        {
            // Asks the service to deliver an issued receipt, identified by its serial number, to a
            // phone and/or email. The response is only logged, and every error is logged and
            // swallowed, so callers cannot tell whether the push succeeded.
            try
            {
                string Url = string.Empty;//返回值

                PushBillEntity entity = new PushBillEntity();
                // The delivery channel comes from item "37" rather than from which of phone or
                // email is filled in.
                entity.pushType = systemParamValue.getParamValue("3035200610", "37");
                entity.busiSerialNum = busiSerialNum;
                entity.phone = Phone;
                entity.email = Email;

                

                WQYBillEntity<PushBillEntity> bill = new WQYBillEntity<PushBillEntity>();

                bill.businessCode = "pushElectronicBill";
                bill.content = entity;

                WQYPostEntity<WQYBillEntity<PushBillEntity>> postobj = new WQYPostEntity<WQYBillEntity<PushBillEntity>>();
                postobj.url = systemParamValue.getParamValue("3035200610", "30") + "/pushElectronicBill";
                postobj.companyPriKey = systemParamValue.getParamValue("3035200610", "31");
                postobj.platFormPubKey = systemParamValue.getParamValue("3035200610", "32");
                postobj.content = bill;
                postobj.enterpriseCode = enterpriseCode;
                int CompanyID = new COSystemLib.Ado.SystemCompany().CompanyID;
                // For company 221, the enterprise code passed in is replaced by the configured one
                // (item "50").
                if (CompanyID == 221)
                    postobj.enterpriseCode = systemParamValue.getParamValue("3035200610", "50");//企业编码
                postobj.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "34");
                postobj.accessType = "1";//1：服务商模式，2：SAAS平台模式
                if (string.IsNullOrEmpty(postobj.thirdPlatformCode))
                {
                    postobj.accessType = "1";
                }
                else
                {
                    postobj.accessType = "2";
                }
                postobj.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");//消息时间yyyyMMddHHmmss
                postobj.businessCode = "pushElectronicBill";
                postobj.productCode = "";
                postobj.contentType = "1";

                string json = JsonConvert.SerializeObject(postobj);
                // Masks with the same key that was placed in companyPriKey, so the logged copy
                // never shows it.
                string logJson = HideKey(json, postobj.companyPriKey);

                dbLog.LogMessage(string.Format("旺企云推送电子收据接口，传递JSON：{0}", logJson));
                dbOperationLog.add(string.Format("旺企云推送电子收据接口，传递JSON：{0}", logJson));

                //根据电子发票接口规范 1.0  发起请求
                byte[] data = Encoding.UTF8.GetBytes(json);
                // Posted to the same gateway URL as CreateBill; the in-body url picks the push
                // operation.
                string format = systemParamValue.getParamValue("3035200610", "35");
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(format);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.ContentLength = data.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // Any failure here, or while writing the body, goes to the catch below.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                    Url = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                else
                {
                    Stream stream1 = response.GetResponseStream();
                    StreamReader reader = new StreamReader(stream1);
                    Url = reader.ReadToEnd();
                    reader.Close();
                    stream1.Close();
                }
                response.Close();

                // A non-OK status is logged as text here rather than raised as an error.
                dbLog.LogMessage(string.Format("旺企云推送电子收据接口返回值：{0}", Url));
                dbOperationLog.add(string.Format("旺企云推送电子收据接口返回值：{0}", Url));
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("旺企云推送电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("旺企云推送电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }

        /// <summary>
        /// 作废电子发票
        /// </summary>
        /// <param name="busiSerialNum"></param>
        /// <param name="enterpriseCode"></param>
        public void InvalidBill(string busiSerialNum, string enterpriseCode)
        {
            // Asks the service to void the receipt with the given serial number. Like SendBill, it
            // logs the request and the raw response, parses nothing, and swallows all errors, so
            // the local receipt record is not changed here.
            try
            {
                string Url = string.Empty;//返回值

                InvalidBillEntity entity = new InvalidBillEntity();                
                // The serial number is the only content field; it must be the one that CreateBill
                // saved.
                entity.busiSerialNum = busiSerialNum;

                WQYBillEntity<InvalidBillEntity> bill = new WQYBillEntity<InvalidBillEntity>();

                bill.businessCode = "voidElectronicBill";
                bill.content = entity;

                WQYPostEntity<WQYBillEntity<InvalidBillEntity>> postobj = new WQYPostEntity<WQYBillEntity<InvalidBillEntity>>();
                postobj.url = systemParamValue.getParamValue("3035200610", "30") + "/voidElectronicBill";
                postobj.companyPriKey = systemParamValue.getParamValue("3035200610", "31");
                postobj.platFormPubKey = systemParamValue.getParamValue("3035200610", "32");
                postobj.content = bill;
                int CompanyID = new COSystemLib.Ado.SystemCompany().CompanyID;
                // For company 221, the enterprise code argument is overwritten with the configured
                // value (item "50") before use, exactly as SendBill does.
                if (CompanyID == 221)
                    enterpriseCode = systemParamValue.getParamValue("3035200610", "50");//企业编码
                postobj.enterpriseCode = enterpriseCode;
                postobj.thirdPlatformCode = systemParamValue.getParamValue("3035200610", "34");
                postobj.accessType = "1";//1：服务商模式，2：SAAS平台模式
                if (string.IsNullOrEmpty(postobj.thirdPlatformCode))
                {
                    postobj.accessType = "1";
                }
                else
                {
                    postobj.accessType = "2";
                }
                postobj.reqMsgId = DateTime.Now.ToString("yyyyMMddHHmmss");//消息时间yyyyMMddHHmmss
                postobj.businessCode = "voidElectronicBill";
                postobj.productCode = "";
                postobj.contentType = "1";

                string json = JsonConvert.SerializeObject(postobj);
                // Masks the private key before the payload reaches either log.
                string logJson = HideKey(json, postobj.companyPriKey);

                dbLog.LogMessage(string.Format("旺企云作废电子收据接口，传递JSON：{0}", logJson));
                dbOperationLog.add(string.Format("旺企云作废电子收据接口，传递JSON：{0}", logJson));

                //根据电子发票接口规范 1.0  发起请求
                byte[] data = Encoding.UTF8.GetBytes(json);
                string format = systemParamValue.getParamValue("3035200610", "35");
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(format);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.ContentLength = data.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // Any failure here, or while writing the body, goes to the catch below.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                    Url = string.Format("POST failed. Received HTTP {0}", response.StatusCode);
                else
                {
                    Stream stream1 = response.GetResponseStream();
                    StreamReader reader = new StreamReader(stream1);
                    Url = reader.ReadToEnd();
                    reader.Close();
                    stream1.Close();
                }
                response.Close();

                dbLog.LogMessage(string.Format("旺企云作废电子收据接口返回值：{0}", Url));
                dbOperationLog.add(string.Format("旺企云作废电子收据接口返回值：{0}", Url));
            }
            catch (Exception ex)
            {
                // The failure is only logged; callers get no return value or exception.
                dbLog.LogMessage(string.Format("旺企云作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
                dbOperationLog.add(string.Format("旺企云作废电子收据接口出错，错误原因：{0}", ex.Message + "," + ex.StackTrace));
            }
        }

        /// <summary>
        /// 日志中隐藏私钥
        /// </summary>
        private static string HideKey(string json, string key)
        {
            // String.Replace throws on an empty search value, so an empty key returns the text
            // unmasked instead.
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(key))
                return json;
            // Every occurrence of the key is replaced, wherever it appears in the JSON.
            return json.Replace(key, "******");
        }


    }
}
