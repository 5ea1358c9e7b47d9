/*
 * Issues electronic receipts through a contract-signing SDK client. DraftByCategory builds a
 * templated contract from up to three charge rows of a DataTable and submits it.
 * CompanySealSignByCategoryConfig looks a contract up through Detail and stamps its first
 * document, and the other methods copy a contract to a mobile user, fetch signing, viewing or
 * download links, or void a contract. The credentials and URL are read once into static fields,
 * and each instance builds its own client from them. Every service call deserializes the JSON
 * reply into an SdkResponse and treats code 0 as success. Copysend, DraftByCategory,
 * CompanySealSignByCategoryConfig, Detail and GerenatePageUrl log failures and carry on, while
 * Invalid, ViewUrl and Download throw to the caller.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using QiyuesuoClient.Http;
using QiyuesuoClient.Tools;
using QiyuesuoSDK.Bean;
using QiyuesuoSDK.Bean.Request;
using QiyuesuoSDK.Bean.Response;
using QiyuesuoSDK.Tools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace Obtelix.ElecInvoice
{
    public class SendByCategory
    {
        /// <summary>
        /// A+配置信息
        /// </summary>
        SystemParamValue systemParamValue = new SystemParamValue();

        /// <summary>
        /// 记录错误日志
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// Second log sink: each failure written to dbLog is also added here with the same text,
        /// except in ViewUrl and Download, which write to neither log.
        /// </summary>
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        ///实例化服务器配置
        private static string accessSecret = new SystemParamValue().getParamValue("3035200610", "42");

        /// <summary>
        /// Like accessSecret and serverUrl, this is read once by the static initializer, so a
        /// changed stored value takes effect only when the type is loaded again, for example after
        /// a process restart.
        /// </summary>
        private static string accessToken = new SystemParamValue().getParamValue("3035200610", "41");

        private static string serverUrl = new SystemParamValue().getParamValue("3035200610", "40");

        /// <summary>
        /// Instance initializers run after the static fields above are set, so the client receives
        /// the loaded token, secret and URL; every SendByCategory constructs its own client.
        /// </summary>
        private SDKClient client = new SDKClient(accessToken, accessSecret, serverUrl);

        /// <summary>
        /// 抄送合同文档
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="CustomerName"></param>
        /// <param name="MobilePhone"></param>
        public void Copysend(string contractId, string CustomerName, string MobilePhone)
        {
            // Copies the contract to one receiver identified by name and mobile number; failures
            // are only logged and nothing is returned, so the caller cannot tell success from
            // failure.
            ContractCopySendRequest request = new ContractCopySendRequest();

            request.ContractId = contractId;//合同Id

            request.AddReceiver(new CopySendReceiver(CustomerName, new User(MobilePhone, "MOBILE")));

            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("抄送合同文档错误：{0}", e.Message));

                dbOperationLog.add(string.Format("抄送合同文档错误：{0}", e.Message));
            }

            SdkResponse<object> ServiceResoponse = HttpJsonConvert.DeserializeResponse<object>(result);

            // A non-zero code is only logged; the method still returns normally.
            if (!ServiceResoponse.Code.Equals(0)) //code==0表示成功
            {
                dbLog.LogMessage(string.Format("抄送合同文档错误：{0}", ServiceResoponse.Message));

                dbOperationLog.add(string.Format("抄送合同文档错误：{0}", ServiceResoponse.Message));
            }
        }

        /// <summary>
        /// 按分类创建合同草稿(一张合同最多同时存在3条收据)
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public SdkResponse<Contract> DraftByCategory(DataTable dt,string serialNumber)
        {
            // Header fields come from row 0, so dt needs at least one row with UsedDate,
            // CustomerName, HouseName, PrecinctID and UserName columns; charge lines come from the
            // first three rows.
            Contract contract = new Contract();

            contract.Subject = "电子收据";

            //信息录入人
            string userMobile = systemParamValue.getParamValue("3035200610", "44");

            //电子收据模板Id
            string templateTid = systemParamValue.getParamValue("3035200610", "45");

            contract.Category = new Category(templateTid);

            // Template parameters use fixed keys "000" to "015", which must match the receipt
            // template chosen by templateTid; the serial number fills "000".
            contract.AddTemplateParam(new TemplateParam("000", serialNumber));

            // UsedDate is parsed by CNullToDate and written as eight digits, year, month, day.
            contract.AddTemplateParam(new TemplateParam("001", PublicFuction.CNullToDate(dt.Rows[0]["UsedDate"].ToString()).ToString("yyyyMMdd")));

            contract.AddTemplateParam(new TemplateParam("002", PublicFuction.CNullToStr(dt.Rows[0]["CustomerName"])));

            contract.AddTemplateParam(new TemplateParam("003", PublicFuction.CNullToStr(dt.Rows[0]["HouseName"])));

            decimal tempbillfund = 0;

            // The template has three charge slots, so with five rows the fourth and fifth are left
            // out of both the lines and the total.
            int num = (dt.Rows.Count <= 3) ? dt.Rows.Count : 3;

            for (int i=0;i< num; i++)
            {
                // Row i fills three consecutive keys starting at 004 + 3 * i: item name,
                // calculation cycle and amount rounded to two decimals, so row 1 fills 007, 008
                // and 009.
                switch (i)
                {
                    case 0:
                        contract.AddTemplateParam(new TemplateParam("004", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"])));
                        contract.AddTemplateParam(new TemplateParam("005", PublicFuction.CNullToStr(dt.Rows[i]["CalcCycle"])));
                        contract.AddTemplateParam(new TemplateParam("006", Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString()));
                        break;

                    case 1:
                        contract.AddTemplateParam(new TemplateParam("007", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"])));
                        contract.AddTemplateParam(new TemplateParam("008", PublicFuction.CNullToStr(dt.Rows[i]["CalcCycle"])));
                        contract.AddTemplateParam(new TemplateParam("009", Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString()));
                        break;

                    case 2:
                        contract.AddTemplateParam(new TemplateParam("010", PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"])));
                        contract.AddTemplateParam(new TemplateParam("011", PublicFuction.CNullToStr(dt.Rows[i]["CalcCycle"])));
                        contract.AddTemplateParam(new TemplateParam("012", Math.Round(PublicFuction.CNullToDec(dt.Rows[i]["BillFund"]), 2).ToString()));
                        break;
                }
                // The total sums unrounded amounts and is rounded once afterwards with
                // Math.Round's default banker's rounding, so two lines of 0.125 each display as
                // 0.12 while the total displays as 0.25.
                tempbillfund += PublicFuction.CNullToDec(dt.Rows[i]["BillFund"].ToString());
            }

            // Key 013 holds the total as uppercase currency text from ConvertDX and 014 holds it
            // in digits; both use the same rounded value, so they agree.
            contract.AddTemplateParam(new TemplateParam("013", ConvertDX(Math.Round(tempbillfund, 2))));

            contract.AddTemplateParam(new TemplateParam("014", Math.Round(tempbillfund, 2).ToString()));

            contract.AddTemplateParam(new TemplateParam("015", PublicFuction.CNullToStr(dt.Rows[0]["UserName"])));

            // The only signatory is a company, identified by the entry user's mobile from the
            // settings and named by the tenant setting on the next line.
            Signatory signatory1 = new Signatory("COMPANY", new User(userMobile, "MOBILE"), 1);

            signatory1.TenantName = systemParamValue.getParamValue("3035200610", "43");

            SignAction signAction = new SignAction("COMPANY", 2);

            // The seal depends only on the first row's precinct; the value is converted to int
            // before it goes into the SQL text, so only a number is interpolated.
            int ReceivableParamter = PublicFuction.CNullToInt(dt.Rows[0]["PrecinctID"]);

            DataTable dtConfig = new DataTable();

            DataSource.Query($"select ParamValue from System_ParamValue where ParamTypeID='3035200611' and PrecinctID={ReceivableParamter}", null, dtConfig);

            // Takes the first column of the first returned row, so the precinct needs at least one
            // matching parameter row, and when several match, the first returned is used.
            string sealIdValue = PublicFuction.CNullToStr(dtConfig.Rows[0][0]);

            signAction.SealId = sealIdValue;

            signatory1.AddAction(signAction);

            contract.AddSignatory(signatory1);

            contract.Send = true;

            string result = null;

            try
            {
                // Transport errors are logged below and not rethrown.
                result = client.Service(new ContractDraftRequest(contract));
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("创建合同草稿请求服务器失败,错误原因：{0}", e.Message));

                dbOperationLog.add(string.Format("创建合同草稿请求服务器失败,错误原因：{0}", e.Message));
            }

            SdkResponse<Contract> ServiceResoponse = HttpJsonConvert.DeserializeResponse<Contract>(result);

            // The response is returned even when Code is non-zero, so callers must check Code
            // before they read Result, for instance the new contract's id.
            if (!ServiceResoponse.Code.Equals(0)) //code==0表示成功
            {
                dbLog.LogMessage(string.Format("创建合同草稿失败，失败原因：{0}", ServiceResoponse.Message));

                dbOperationLog.add(string.Format("创建合同草稿失败，失败原因：{0}", ServiceResoponse.Message));
            }

            return ServiceResoponse;
        }

        /// <summary>
        /// 公司按印章配置指定公章印章
        /// </summary>
        /// <returns></returns>
        public SdkResponse<object> CompanySealSignByCategoryConfig(string contractId)
        {
            // A separate detail call runs before signing to find the document to stamp; if it
            // fails, that failure is only logged by Detail.
            SdkResponse<Contract> contractdetailResoponse = Detail(contractId);

            //公章签署
            ContractSignCompanyRequest request = new ContractSignCompanyRequest();

            request.Stampers = new List<Stamper>();

            request.ContractId = contractId;

            Stamper stamper = new Stamper();

            stamper.Type = "COMPANY";

            // The stamp goes on the contract's first document, so the receipt must be first in its
            // document list.
            stamper.DocumentId = contractdetailResoponse.Result.Documents[0].Id; //电子收据文档Id

            // No page or coordinates are set; the stamp is positioned only by this keyword.
            stamper.Keyword = "收款单位"; //关键字

            request.Stampers.Add(stamper);

            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("公章签署请求服务器失败，失败原因：{0}", e.Message));

                dbOperationLog.add(string.Format("公章签署请求服务器失败，失败原因：{0}", e.Message));
            }

            SdkResponse<object> ServiceResoponse = HttpJsonConvert.DeserializeResponse<object>(result);

            // As in the other logging methods, a non-zero code is recorded and the response is
            // still returned for the caller to inspect.
            if (!ServiceResoponse.Code.Equals(0))
            {
                dbLog.LogMessage(string.Format("公章签署失败，失败原因：{0}", ServiceResoponse.Message));

                dbOperationLog.add(string.Format("公章签署失败，失败原因：{0}", ServiceResoponse.Message));
            }

            return ServiceResoponse;
        }

        /// <summary>
        /// 合同详情
        /// </summary>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public SdkResponse<Contract> Detail(string contractId)
        {
            //查询合同详情
            ContractDetailRequest request = new ContractDetailRequest
            {
                ContractId = contractId
            };

            // Also used by CompanySealSignByCategoryConfig; errors are logged with the
            // detail-query message and the response is returned unchanged.
            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("查询合同详情请求服务器失败，错误原因：{0}", e.Message));

                dbOperationLog.add(string.Format("查询合同详情请求服务器失败，错误原因：{0}", e.Message));
            }

            SdkResponse<Contract> ServiceResoponse = HttpJsonConvert.DeserializeResponse<Contract>(result);

            if (!ServiceResoponse.Code.Equals(0))
            {
                dbLog.LogMessage(string.Format("查询合同详情失败，失败原因：{0}", ServiceResoponse.Message));

                dbOperationLog.add(string.Format("查询合同详情失败，失败原因：{0}", ServiceResoponse.Message));
            }

            return ServiceResoponse;
        }

        /// <summary>
        /// 生成链接
        /// </summary>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public string GerenatePageUrl(string contractId)
        {
            ContractPageRequest pageRequest = new ContractPageRequest();

            pageRequest.ContractId = contractId;

            //信息录入人
            string userMobile = systemParamValue.getParamValue("3035200610", "44");

            pageRequest.User = new User(userMobile, "MOBILE");

            string pageResult = null;

            try
            {
                pageResult = client.Service(pageRequest);
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("生成签署链接请求服务器失败：{0}", e.Message));

                dbOperationLog.add(string.Format("生成签署链接请求服务器失败：{0}", e.Message));
            }

            // 解析结果
            SdkResponse<PageUrlResult> ServiceResult = HttpJsonConvert.DeserializeResponse<PageUrlResult>(pageResult);

            if (!ServiceResult.Code.Equals(0))
            {
                dbLog.LogMessage(string.Format("生成签署链接失败，失败原因{0}", ServiceResult.Message));

                dbOperationLog.add(string.Format("生成签署链接失败，失败原因{0}", ServiceResult.Message));
            }
            // Only the URL is returned; code and message are not passed back, so failures show up
            // only in the logs.
            return ServiceResult.Result.PageUrl;
        }

        /// <summary>
        /// 合同作废
        /// </summary>
        /// <param name="contractId"></param>
        /// <param name="Reason"></param>
        public void Invalid(string contractId, string Reason)
        {
            //合同作废
            ContractInvalidRequest request = new ContractInvalidRequest();

            request.ContractId = contractId;

            // The reason text is passed to the service exactly as given.
            request.Reason = Reason;

            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                dbLog.LogMessage(string.Format("合同作废失败，失败原因：{0}", e.Message));

                dbOperationLog.add(string.Format("合同作废失败，失败原因：{0}", e.Message));

                // Unlike the other calls, a transport failure here reaches the caller, carrying
                // only the original message. A non-zero service code below is also thrown.
                throw new Exception(e.Message);
            }

            SdkResponse<object> ServiceResoponse = HttpJsonConvert.DeserializeResponse<object>(result);

            if (!ServiceResoponse.Code.Equals(0))
            {
                dbLog.LogMessage(string.Format("合同作废失败，失败原因：{0}", ServiceResoponse.Message));

                dbOperationLog.add(string.Format("合同作废失败，失败原因：{0}", ServiceResoponse.Message));

                // The message carries the service's own text, so callers can show why voiding
                // failed.
                throw new Exception("合同作废失败，失败原因：" + ServiceResoponse.Message);
            }
        }

        /// <summary>
        /// 查看合同链接
        /// </summary>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public string ViewUrl(string contractId)
        {
            //获取查看合同链接
            ContractViewPageRequest request = new ContractViewPageRequest();
            // Writes nothing to either log; transport errors and non-zero codes both become a new
            // Exception with only the message text, so the original exception type and stack trace
            // are lost.
            request.ContractId = contractId;

            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // 解析结果
            SdkResponse<PageUrlResult> ServiceResoponse = HttpJsonConvert.DeserializeResponse<PageUrlResult>(result);
            if (!ServiceResoponse.Code.Equals(0))
            {
                throw new Exception("请求失败，失败原因：" + ServiceResoponse.Message);
            }

            return ServiceResoponse.Result.PageUrl;
        }

        /// <summary>
        /// Converts an amount to uppercase Chinese currency text one digit at a time. StrNum maps a
        /// digit value to its character, and StrUnit holds fifteen place units ending with yuan,
        /// jiao and fen. flag counts consecutive zeros, so that one zero character is written
        /// before the next nonzero digit.
        /// </summary>
        public static string ConvertDX(decimal num)
        {
            string StrNum = "零壹贰叁肆伍陆柒捌玖";
            string StrUnit = "万仟佰拾亿仟佰拾万仟佰拾元角分";
            string NumVal = "";
            string Numstr = "";
            string CNYUpper = "";
            int j, k;
            string DotVal = "";
            string Val = "";
            int flag = 0;  //小数点位上为零的位数
            // Math.Abs drops the sign, so -12.30 and 12.30 give the same text; rounding to two
            // places makes num * 100 an exact whole number of cents.
            num = Math.Round(Math.Abs(num), 2); //取绝对值并四舍五入取2位小数
            Numstr = ((long)(num * 100)).ToString();//金额乘以100返回long类型去掉小数点的字符串
            k = Numstr.Length; //返回字符串长度

            //如果数字超过亿元，无法处理 
            if (k > 15)
            {
                // More than fifteen digits of cents, that is 10^13 or more, does not fit the unit
                // table, so the overflow text is returned instead.
                return "溢出";
            }
            // Right-aligns the units with the digits: 1005.50 gives "100550", k = 6 and the table
            // starts at index 9, so digit 0 takes the thousand unit, digit 3 yuan, and digits 4
            // and 5 jiao and fen.
            StrUnit = StrUnit.Substring(15 - k); //取出对应位数的STrUnit的值
            for (j = 0; j < k; j++)
            {
                NumVal = Numstr.Substring(j, 1);
                int Numschar = Convert.ToInt32(NumVal);
                // Positions k-3, k-7, k-11 and k-15 are the yuan, wan, yi and top wan places,
                // which get special handling; at every other position a zero writes nothing and
                // only increments flag.
                if (j != (k - 3) && j != (k - 7) && j != (k - 11) && j != (k - 15))
                {
                    if (NumVal == "0")
                    {
                        DotVal = "";
                        Val = "";
                        flag++;
                    }
                    else
                    {
                        if (NumVal != "0" && flag != 0)
                        {
                            DotVal = "零" + StrNum.Substring(Numschar, 1);
                            Val = StrUnit.Substring(j, 1);
                            flag = 0;
                        }
                        else
                        {
                            DotVal = StrNum.Substring(Numschar, 1);
                            Val = StrUnit.Substring(j, 1);
                            flag = 0;
                        }
                    }
                }
                else //万position 亿 位数
                {
                    // For 1005.50 the two zeros after the 1 leave flag = 2, so the 5 in the yuan
                    // place is written with a leading zero character, followed by the yuan unit.
                    if (NumVal != "0" && flag != 0)
                    {
                        DotVal = "零" + StrNum.Substring(Numschar, 1);
                        Val = StrUnit.Substring(j, 1);
                        flag = 0;
                    }
                    else
                    {
                        if (NumVal != "0" && flag == 0)
                        {

                            DotVal = StrNum.Substring(Numschar, 1);
                            Val = StrUnit.Substring(j, 1);
                            flag = 0;
                        }
                        else
                        {
                            // A zero here with three or more zeros before it means the whole
                            // four-digit group is zero, so this branch writes no digit and no
                            // unit.
                            if (NumVal == "0" && flag >= 3)
                            {
                                DotVal = "";
                                Val = "";
                                flag++;
                            }
                            else
                            {
                                if (k >= 11)
                                {
                                    DotVal = "";
                                    flag++;
                                }
                                else
                                {
                                    DotVal = "";
                                    Val = StrUnit.Substring(j, 1);
                                    flag++;
                                }
                            }
                        }
                    }
                }
                // The yi and yuan units are appended whenever those places are reached, even for a
                // zero digit, so 100.00 still gets its yuan unit.
                if (j == k - 11 || j == k - 3)  //如果到达亿或万位 
                {
                    Val = StrUnit.Substring(j, 1);
                }
                CNYUpper = CNYUpper + DotVal + Val; //加Val的目的是亿、万、元等转换成金额的单位
                // A zero in the fen place appends the whole-amount suffix, so 1005.50 ends with
                // the jiao digit followed by that suffix.
                if (j == k - 1 && NumVal == "0")    //最后一位（分位）为0时，加上“整”
                { CNYUpper += '整'; }
            }
            // For zero the loop would produce only the suffix, so the result is replaced with the
            // fixed zero-yuan text.
            if (num == 0)
            {
                CNYUpper = "零元整";
            }
            return CNYUpper;
        }

        /// <summary>
        /// 下载合同链接
        /// </summary>
        /// <param name="contractId"></param>
        /// <returns></returns>
        public string Download(string contractId)
        {
            //获取合同下载链接
            ContractDownloadUrlRequest request = new ContractDownloadUrlRequest();
            // The reply is parsed into the same PageUrlResult shape as ViewUrl and its PageUrl is
            // returned; error handling matches ViewUrl, with no logging and a rethrow of the
            // message only.
            request.ContractId = contractId;

            string result = null;

            try
            {
                result = client.Service(request);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // 解析结果
            SdkResponse<PageUrlResult> ServiceResoponse = HttpJsonConvert.DeserializeResponse<PageUrlResult>(result);
            if (!ServiceResoponse.Code.Equals(0))
            {
                throw new Exception("请求失败，失败原因：" + ServiceResoponse.Message);
            }

            return ServiceResoponse.Result.PageUrl;
        }
    }
}
