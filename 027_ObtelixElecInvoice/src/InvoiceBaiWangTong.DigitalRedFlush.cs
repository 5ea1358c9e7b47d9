/*
 * Issues a red-letter (reversing) invoice against the original invoice number YFPHM by posting a
 * chain of requests through PostInvoiceQ, always with the configured URL, secret, house password
 * and key. The public method reads connection parameters and the house tax settings, then looks up
 * the original invoice date in the database. It then runs the remote steps in order: a
 * preparation-info query, a red confirmation form, a red invoice query and, for some company IDs,
 * a PDF download-link query. After each step it polls queryAsynResult with the task ID that step
 * returned. Progress per YFPHM is read through GetIsUploadDataTable and written through
 * UpDateIsUpload, so a later call can resume at stage 1, 2 or 3 instead of restarting. Failures
 * come back in DZFPResponse.ReturnMsg instead of as exceptions.
 */
using System;
using System.Security.Cryptography;
using System.Linq;
using DESDZFP;
using System.Data;

using Newtonsoft.Json;
using COSystemLib.Ado;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using System.Web;
using DataSource = COSystemLib.DataSource;
using COSystemLib.Base;


namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 联动微电子-客户接口(CXF webservice方式)
    /// </summary>
    public partial class InvoiceBaiWangTong
    {  
        #region 电票外部调用

        #region 百望
        /// <summary>
        /// 税控开票 红字发票开具-税控服务器调用(支持CXF webservice方式) 单抬头
        /// </summary>
        /// <param name="FPQQLSH">发票票流入库批次号码，二选一</param>
        /// <param name="billTitle">开票方名称，二选一</param>
        /// <param name="paymentIDs">收款单ID串，多个逗号分开，二选一</param>
        /// <param name="preIDs">预收单ID串，多个逗号分开，二选一</param>
        /// <param name="SessionID">操作人ID</param>
        /// <param name="DBID">数据库ID, 1=物业 3=租赁</param>
        /// <param name="spdetails">push调用时，billInfo详情</param>
        /// <param name="InvType">发票类型。31：增值税普通发票（卷票） 32：增值税普通发票（电子）；41：增值税专用发票 代表百望 81-增值税专用发票 82-增值税普通发票</param>
        /// <returns></returns>
        public DZFPResponse PostQDZFPBillInfoCxfServerKpHC(string FPQQLSH, string billTitle, string paymentIDs, string preIDs, string SessionID, int DBID, int InvType, string spdetails = "", string reasonType = "")
        {
            #region 定义发票类型
            // Only the download-link requests read this value, as both fplxdm and bsrysfzjhm. Any
            // InvType above 4 selects "81" and anything else keeps "82": InvType 4 gives "82",
            // while InvType 5 or 41 gives "81".
            string FplxdmStr = "82";
            if (InvType > 4)
            {
                FplxdmStr = "81";
            }
            #endregion
            // One parameter reader serves all four lookups below. Each lookup takes a group key
            // and a slot. An empty result throws, and the outer catch turns the message into
            // ReturnMsg before any remote call is made.
            COSystemLib.Ado.SystemParamValue paramt = new COSystemLib.Ado.SystemParamValue();

            #region 百望 开票信息
            DZFPResponse Invoice = new DZFPResponse();
            // -100 is what the caller sees unless a red invoice number is read back. Only the
            // success paths set ReturnCode to 0, and the outer catch leaves this value in place.
            Invoice.ReturnCode = -100;
            try
            {
                //opUrl
                string serverUrl = paramt.getParamValue("30350261", "1");
                if (string.IsNullOrEmpty(serverUrl))
                {
                    throw new Exception("未设置税控电子开票服务器IP地址");
                }

                //应用私钥
                string serversecret = paramt.getParamValue("30350261", "3");
                if (string.IsNullOrEmpty(serversecret))
                {
                    throw new Exception("未设置税控电子开票服务器应用ID对应【应用私钥】");
                }

                //平台公钥
                string serverkey = paramt.getParamValue("30350261", "2");
                if (string.IsNullOrEmpty(serverkey))
                {
                    throw new Exception("未设置税控电子开票服务器应用秘钥对应【平台公钥】");
                }

                //第三方平台编码应用秘钥
                string platformtaxno = paramt.getParamValue("3035200605", "10");
                if (string.IsNullOrEmpty(platformtaxno))
                {
                    throw new Exception("未设置第三方平台编码对应【企业代码】");
                }
                #endregion
                #region 物业&&租赁 开票信息获取
                // houseTax supplies TaxNo, which is sent as both nsrsbh and xsfnsrsbh, and
                // KprUserName1, which is sent as loginName, in every request of this method.
                HouseTaxInfo houseTax = new HouseTaxInfo();
                #region 获取所需要的房屋税控信息

                // CNullToStr maps a null paymentIDs to "", so null and empty both select the
                // lookup by preIDs. Otherwise paymentIDs alone decides and preIDs is not read.
                if (PublicFuction.CNullToStr(paymentIDs) == "")
                {
                    //直接根据预收单获取
                    houseTax = new PublicTools().GetHouseTaxSetting2(preIDs, DBID);
                }
                else
                {
                    houseTax = new PublicTools().GetHouseTaxSetting(paymentIDs, DBID);
                }
                // From here on platformtaxno holds the house password, not the system parameter.
                platformtaxno = houseTax.Password; //企业开发者秘钥

                // fpkprq stays empty when neither lookup yields a date. It is then sent unchanged
                // as kprq in the preparation request and as ykprq in the confirmation form.
                string fpkprq = "";
                #region 获取开票日期
                try
                {
                    string sql = "";
                    // The date source follows the same choice as the tax settings. Payment rows
                    // are matched on BillNo and prepayment detail rows on BillNum, both against
                    // YFPHM. CONVERT style 20 yields text of the form yyyy-mm-dd hh:mi:ss.
                    if (PublicFuction.CNullToStr(paymentIDs) != "")
                    {
                        sql = "select top 1 CONVERT(varchar(100),BillDate,20)\n" +
                                 "from Bill_DzBillInfo\n" +
                                 "where ID in(\n" +
                                 "select top 1 DzID\n" +
                                 "from Wygl_Charge_ChargePayment with(nolock) where IsCanceled=0 and BillNo='{0}')";

                    }
                    else
                    {
                        sql = "select top 1 CONVERT(varchar(100),BillDate,20)\n" +
                                 "from Bill_DzBillInfo\n" +
                                 "where ID in(\n" +
                                 "select top 1 DzID\n" +
                                 "from Wygl_Charge_PrePaymentDetail where BillNum='{0}')";
                    }
                    // Single quotes in YFPHM are doubled before the value is spliced into the
                    // quoted literal, so a number such as AB'1 appears as 'AB''1' in the query
                    // text.
                    sql = string.Format(sql, PublicFuction.CNullToStr(YFPHM).Replace("'", "''"));
                    DataTable dt = new DataTable();
                    DataSource.Query(sql, null, dt);
                    // When the query returns no row, Rows[0] throws, the catch sets fpkprq to "",
                    // and the Bill_BillUsed fallback is never tried. The fallback runs only when a
                    // row exists but its date is null or empty.
                    fpkprq = PublicFuction.CNullToStr(dt.Rows[0][0]);
                    if (fpkprq == "")
                    {
                        #region 退款单查询核销日期
                        // Fallback date: the usage time recorded for YFPHM where IsUsed=1, quoted
                        // the same way as above.
                        sql = "select CONVERT(varchar(100),UsedDate,20) from Bill_BillUsed with(nolock) where BillNum='" + PublicFuction.CNullToStr(YFPHM).Replace("'", "''") + "' and IsUsed=1";
                        dt = new DataTable();
                        DataSource.Query(sql, null, dt);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            fpkprq = PublicFuction.CNullToStr(dt.Rows[0][0]);
                        }
                        #endregion
                    }
                }
                catch
                {
                    // Any failure during the date lookup is absorbed here, so a missing date never
                    // stops the red invoice flow; the remote side receives an empty date instead.
                    fpkprq = "";
                }
                #endregion
                #endregion

                #region 开票信息封装并进行百望签名保存

                // This request is built on every call but posted only on the fresh path further
                // down. Every resumed stage returns before reaching that post.
                PreparationInfoQ queryPick = new PreparationInfoQ()
                {
                    nsrsbh = houseTax.TaxNo,//纳税人识别号 
                    sqly = "0",  //开票申请来源,0表示自行开票，1表示协同开票
                    gmfnsrsbh = PublicFuction.CNullToStr(CustomerTaxCode),//购买方纳税人识别号 
                    kprq = fpkprq,  //开票日期 2019-06-03 17:16:21
                    xsfnsrsbh = houseTax.TaxNo,//销售方税号，多户企业所必须
                    yfphm = YFPHM,//原发票号码，红冲现象时必传  
                    loginName = houseTax.KprUserName1
                };

                taxControlEquipment queryPicksb = new taxControlEquipment()
                {
                    businessCode = "queryApplicationPreparationInfo",
                    content = queryPick,
                };
                // The stored upload row for YFPHM holds the stage reached in column 0 and the
                // pending task ID in column 1. With no row, UploadType stays 0 and taskID stays
                // "", which means a full start.
                DataTable Uploaddt = GetIsUploadDataTable(YFPHM);
                int UploadType = 0; //0-不上传 1-蓝票 2-蓝票确认单 3-红票确认单
                string taskID = "";
                if (Uploaddt != null && Uploaddt.Rows.Count > 0)
                {
                    UploadType = PublicFuction.CNullToInt(Uploaddt.Rows[0][0]);
                    taskID = PublicFuction.CNullToStr(Uploaddt.Rows[0][1]);
                }

                // Stage dispatch. 1 repolls the preparation-info task and then runs every later
                // step. 2 repolls the confirmation-form task. 3 repolls the red invoice task.
                // Zero, a negative value or any value above 3 falls through to the fresh path.
                if (UploadType > 0)
                {
                    if (UploadType == 1)
                    {
                        // Stage 1 polls the saved preparation-info task at once, without the
                        // 8-second wait the fresh path uses before its first poll.
                        QueryAsyn queryAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "queryApplicationPreparationInfo",
                            loginName = houseTax.KprUserName1
                        };
                        taxControlEquipment queryAsyncs = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryAsyn,
                        };
                        // The second PostInvoiceQ argument always matches the businessCode of the
                        // envelope being posted, here "queryAsynResult".
                        string queryInvoiceAsyncResultS = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryAsyncs);
                        // Unwraps nested JSON that the reply carries as strings. For example
                        // {"message":"{\"code\":\"0\"}"} becomes {"message":{"code":"0"}}, which
                        // lets message.code be indexed after parsing. Every backslash in the reply
                        // is dropped, not only those before quotes.
                        queryInvoiceAsyncResultS = queryInvoiceAsyncResultS.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResultS = JObject.Parse(queryInvoiceAsyncResultS);

                        // secureCode must be "0000" before message is examined. Any other value
                        // throws a fixed hint message, whatever message.code says.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultS["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // A failing poll here throws without calling UpDateIsUpload. The stored
                        // row keeps stage 1 with the same task ID, so the next call repolls that
                        // task again.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultS["message"]["code"]) != "0")
                        {
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResultS["message"]["messages"]) + ",请稍后再试");
                        }
                        // hzcxje and hzcxse are copied into the confirmation form as text,
                        // unparsed, so their number format is whatever the reply carries.
                        string hzcxje = PublicFuction.CNullToStr(oInvoiceAsynResultS["message"]["content"]["hzcxje"]);
                        string hzcxse = PublicFuction.CNullToStr(oInvoiceAsynResultS["message"]["content"]["hzcxse"]);
                        // The renames run in this fixed order. A detail
                        // {"xmmc":"A","spmc":"B","ssflbm":"C"} becomes
                        // {"xm11":"A","xmmc":"B","spbm":"C"}. If spmc were renamed before xmmc,
                        // the new xmmc would be renamed again to xm11. Plain substring replacement
                        // also touches values that contain these letters.
                        string hzqrxxmxList = PublicFuction.CNullToStr(oInvoiceAsynResultS["message"]["content"]["hzqrxxmxList"]).Replace("ssflbm", "spbm").Replace("xmmc", "xm11").Replace("spmc", "xmmc");

                        //开具红字发票信息确认
                        RedConfirmForm redConfirmForm = new RedConfirmForm()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号 
                            sqly = "0",  //开票申请来源,0表示自行开票，1表示协同开票
                            gmfnsrsbh = PublicFuction.CNullToStr(CustomerTaxCode),//购买方纳税人识别号 
                            ykprq = fpkprq,  //开票日期 2019-06-03 17:16:21
                            xsfnsrsbh = houseTax.TaxNo,//销售方税号，多户企业所必须
                            yfphm = YFPHM,//原发票号码，红冲现象时必传  
                            loginName = houseTax.KprUserName1,
                            chyydm = "01",
                            hzcxje = hzcxje,
                            hzcxse = hzcxse,
                            qqlsh = FPQQLSH.PadRight(16, '0') + FPQQLSH.PadRight(16, '0'), //前端流水号固定32位数, 重复请求会产生重复信息确认编号
                            hzqrdmxList = Newtonsoft.Json.JsonConvert.DeserializeObject(hzqrxxmxList)
                        };

                        // The form was built with chyydm "01", and its detail list went through
                        // DeserializeObject so that it is a JSON token, not a string. qqlsh is
                        // FPQQLSH padded to 16 characters with '0' and written twice. For example,
                        // "ABC123" gives "ABC1230000000000ABC1230000000000". A FPQQLSH longer than
                        // 16 gives more than 32 characters, since PadRight never trims. A null
                        // FPQQLSH throws while the form is built and ends in ReturnMsg.
                        taxControlEquipment formConfirm = new taxControlEquipment()
                        {
                            businessCode = "applyRedConfirmForm",
                            content = redConfirmForm,
                        };
                        // Sends the confirmation form itself. Unlike the polls, a failure in this
                        // post does not write the upload row.
                        string formConfirmResults = PostInvoiceQ(serverUrl, "applyRedConfirmForm", serversecret, platformtaxno, serverkey, formConfirm);
                        formConfirmResults = formConfirmResults.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject formConfirmResult = JObject.Parse(formConfirmResults);
                        if (PublicFuction.CNullToStr(formConfirmResult["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        if (PublicFuction.CNullToStr(formConfirmResult["message"]["code"]) != "0")
                        {
                            throw new Exception(PublicFuction.CNullToStr(formConfirmResult["message"]["messages"]));
                        }
                        // taskID now refers to the confirmation-form task, replacing the saved
                        // preparation-info task. This is the ID stored with stage 2 below.
                        taskID = PublicFuction.CNullToStr(formConfirmResult["message"]["content"]["taskID"]);
                        QueryAsyn queryFormAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "applyRedConfirmForm",
                            loginName = houseTax.KprUserName1
                        };
                        taxControlEquipment queryAsync = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryFormAsyn,
                        };
                        // Waits 8 seconds before the first poll of the confirmation task, blocking
                        // the calling thread the whole time.
                        Thread.Sleep(8000);
                        string queryInvoiceAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryAsync);
                        queryInvoiceAsyncResult = queryInvoiceAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResult = JObject.Parse(queryInvoiceAsyncResult);
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // On a failing poll, code "060000" stores stage 2 with this task ID, so a
                        // later call resumes by repolling it. Any other code stores stage 0 with
                        // an empty task ID, so the next call starts over from the preparation-info
                        // query.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) != "0")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "2");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["messages"]) + "，请稍后再测试");
                        }

                        // Only statuses "01" and "04" let the flow continue. The code check above
                        // has already passed, so code is "0" here: the else branch runs and the
                        // stage is reset to 0 before throwing.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]) != "01"
                            && PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]) != "04")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "2");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception("红字发票信息确认失败(hzfpxxqrdztdm)：" + PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]));
                        }
                        // The confirmation form ID is the only value carried from the confirmation
                        // step into the red invoice query.
                        string hzfpxxqrdid = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdid"]);

                        QueryRedInvoice invoiceForm = new QueryRedInvoice()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            loginName = houseTax.KprUserName1,
                            hzfpxxqrdid = hzfpxxqrdid,//红字发票信息确认单编号
                            xsfnsrsbh = houseTax.TaxNo
                        };

                        taxControlEquipment formQuery = new taxControlEquipment()
                        {
                            businessCode = "queryRedInvoice",
                            content = invoiceForm,
                        };
                        // A failure of this post, or of the code check after it, throws without
                        // writing the upload row, which keeps the stage read at the start of this
                        // call.
                        string reaultsForm = PostInvoiceQ(serverUrl, "queryRedInvoice", serversecret, platformtaxno, serverkey, formQuery);
                        reaultsForm = reaultsForm.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oFormResult = JObject.Parse(reaultsForm);
                        if (PublicFuction.CNullToStr(oFormResult["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        if (PublicFuction.CNullToStr(oFormResult["message"]["code"]) != "0")
                        {
                            throw new Exception(PublicFuction.CNullToStr(oFormResult["message"]["messages"]));
                        }
                        // taskID now refers to the red invoice task; stage 3 is stored with this
                        // ID on a pending poll.
                        taskID = PublicFuction.CNullToStr(oFormResult["message"]["content"]["taskID"]);

                        // A second 8-second blocking wait, so this path spends at least 16 seconds
                        // asleep before a result can be read.
                        Thread.Sleep(8000);
                        QueryAsyn queryFromAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "queryRedInvoice",
                            loginName = houseTax.KprUserName1
                        };
                        taxControlEquipment queryFromAsync = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryFromAsyn,
                        };
                        string queryInvoiceAsyncResultF = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryFromAsync);
                        queryInvoiceAsyncResultF = queryInvoiceAsyncResultF.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResultF = JObject.Parse(queryInvoiceAsyncResultF);
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // "060000" stores stage 3, so the next call only repolls this red invoice
                        // task. Other codes reset the row to stage 0 with no task.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) != "0")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "3");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["messages"]));
                        }
                        // Success: fphm becomes BillNum, BillCode is emptied, and the same pdfUrl
                        // fills both the JPG and PDF fields. The download step below can add URLs
                        // but never sets ReturnCode back.
                        Invoice.ReturnCode = 0;
                        Invoice.BillCode = "";
                        Invoice.BillNum = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]);
                        Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        #region 广州
                        // A download link is requested only when the reply had no pdfUrl and the
                        // company ID equals 186. Otherwise the response returns with empty URLs.
                        if (PublicFuction.CNullToStr(Invoice.BillJPGUrl) == "")
                        {
                            if (new SystemCompany().CompanyID == 186)
                            {
                                // Every failure inside this try, including replies turned into
                                // exceptions, is caught below and returns the response already
                                // marked as successful.
                                try
                                {
                                    //获取pdf链接
                                    DownLoadPDFQ downLoadPDFQ = new DownLoadPDFQ()
                                    {
                                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                                        bsrysfzjhm = FplxdmStr,//经办人身份证号
                                        fphm = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]),//发票号码
                                        kprq = PublicFuction.CNullToDate(oInvoiceAsynResultF["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss"),//开票日期
                                        fplxdm = FplxdmStr,//票通讯自然人不能下载链接
                                        loginName = houseTax.KprUserName1,//开票员
                                        gjbq = "1", //1-场景一 异步下载
                                    };
                                    // The request uses the red invoice number and time from the
                                    // reply. kprq is reformatted as 14 digits from year to second
                                    // with no separators, and FplxdmStr fills both fplxdm and
                                    // bsrysfzjhm.
                                    taxControlEquipment taxControlEquipment = new taxControlEquipment()
                                    {
                                        businessCode = "queryInvoiceDownloadUrl",
                                        content = downLoadPDFQ,
                                    };
                                    string results = PostInvoiceQ(serverUrl, "queryInvoiceDownloadUrl", serversecret, platformtaxno, serverkey, taxControlEquipment);
                                    results = results.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                    JObject oResult = JObject.Parse(results);
                                    //如下链接为未经过身份认证的启动临时访问的PDF，48小时有效
                                    if (PublicFuction.CNullToStr(oResult["secureCode"]) != "0000")
                                    {
                                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                    }
                                    // "T300" is let through but not polled. It falls straight to
                                    // the return with URLs still empty. Both "0" and "060000" go
                                    // on to poll the download task.
                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "060000" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "T300")
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(oResult["message"]["messages"]));
                                    }

                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) == "0" || PublicFuction.CNullToStr(oResult["message"]["code"]) == "060000")
                                    {

                                        // The download task ID is kept in its own variable, so the
                                        // stage task IDs above are untouched and never stored for
                                        // the download step.
                                        string taskId = PublicFuction.CNullToStr(oResult["message"]["content"]["taskID"]);

                                        QueryAsyn downLoadFormAsyn = new QueryAsyn()
                                        {
                                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                                            bsrysfzjhm = FplxdmStr,//经办人身份证号
                                            taskID = taskId,//异步查询标识
                                            interfaceType = "queryInvoiceDownloadUrl",
                                            loginName = houseTax.KprUserName1
                                        };
                                        taxControlEquipment queryDownLoadAsync = new taxControlEquipment()
                                        {
                                            businessCode = "queryAsynResult",
                                            content = downLoadFormAsyn,
                                        };

                                        // The first download poll runs with no wait.
                                        string downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                        downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                        JObject oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) != "0000")
                                        {
                                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                        }
                                        // Code "0" yields the link at once. "060000" enters the
                                        // retry loop. Anything else throws into the catch below.
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "060000")
                                        {
                                            throw new Exception(PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["messages"]));
                                        }
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                        {
                                            Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                            Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                        }
                                        else
                                        {
                                            // Each round waits one second longer than the last: 6
                                            // s up to 19 s over 14 rounds, 175 seconds in total. A
                                            // reply with secureCode "0000" and code "0" returns at
                                            // once with the link. Any other reply just moves on to
                                            // the next round, and a parse error ends the loop
                                            // through the catch.
                                            for (int i = 0; i < 14; i++)
                                            {
                                                Thread.Sleep((i + 6) * 1000);
                                                downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                                downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                                oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                                if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) == "0000" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                                {
                                                    Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                                    Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);

                                                    return Invoice;
                                                }
                                            }

                                        }
                                    }
                                    // Reached after an immediate link, after "T300", or after
                                    // every retry round has failed; in the last two cases the URLs
                                    // stay empty.
                                    return Invoice;
                                }
                                catch (Exception ex)
                                {
                                    // Download failures end here instead of in the outer catch, so
                                    // ReturnMsg stays unset and ReturnCode stays 0.
                                    return Invoice;
                                }
                            }
                        }
                        #endregion
                        // Stage 1 always returns here, so its call never reaches the fresh path
                        // below.
                        return Invoice;
                    }
                    else if (UploadType == 2)
                    {
                        //开具红字发票信息确认
                        QueryAsyn queryFormAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "applyRedConfirmForm",
                            loginName = houseTax.KprUserName1
                        };
                        // Stage 2 repolls the saved confirmation task with no wait. The
                        // confirmation form is not posted again, so no new qqlsh is sent.
                        taxControlEquipment queryAsync = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryFormAsyn,
                        };
                        // Same reply unwrapping and secureCode rule as every other post in this
                        // method.
                        string queryInvoiceAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryAsync);
                        queryInvoiceAsyncResult = queryInvoiceAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResult = JObject.Parse(queryInvoiceAsyncResult);
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // Same rules as after the first confirmation poll: "060000" keeps stage 2
                        // with the same task ID, and other codes reset to stage 0.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) != "0")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "2");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["messages"]) + "，请稍后再测试");
                        }
                        // Status check as on the stage 1 path. Here too code is already "0", so a
                        // rejected status resets the stage to 0.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]) != "01"
                             && PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]) != "04")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "2");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception("红字发票信息确认失败(hzfpxxqrdztdm)：" + PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdztdm"]));
                        }
                        // The form ID from the resumed poll feeds the red invoice query exactly as
                        // on the other paths.
                        string hzfpxxqrdid = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzfpxxqrdid"]);

                        QueryRedInvoice invoiceForm = new QueryRedInvoice()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            loginName = houseTax.KprUserName1,
                            hzfpxxqrdid = hzfpxxqrdid,//红字发票信息确认单编号
                            xsfnsrsbh = houseTax.TaxNo
                        };

                        taxControlEquipment formQuery = new taxControlEquipment()
                        {
                            businessCode = "queryRedInvoice",
                            content = invoiceForm,
                        };
                        // A failure of this post throws without writing the upload row, so stage 2
                        // and its task ID stay stored for the next call.
                        string reaultsForm = PostInvoiceQ(serverUrl, "queryRedInvoice", serversecret, platformtaxno, serverkey, formQuery);
                        reaultsForm = reaultsForm.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oFormResult = JObject.Parse(reaultsForm);
                        if (PublicFuction.CNullToStr(oFormResult["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        if (PublicFuction.CNullToStr(oFormResult["message"]["code"]) != "0")
                        {
                            throw new Exception(PublicFuction.CNullToStr(oFormResult["message"]["messages"]));
                        }
                        // The new red invoice task replaces the confirmation task ID; it is stored
                        // with stage 3 if the poll below is pending.
                        taskID = PublicFuction.CNullToStr(oFormResult["message"]["content"]["taskID"]);

                        // Only one 8-second wait on this path, before polling the red invoice
                        // task.
                        Thread.Sleep(8000);
                        QueryAsyn queryFromAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "queryRedInvoice",
                            loginName = houseTax.KprUserName1
                        };
                        taxControlEquipment queryFromAsync = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryFromAsyn,
                        };
                        string queryInvoiceAsyncResultF = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryFromAsync);
                        queryInvoiceAsyncResultF = queryInvoiceAsyncResultF.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResultF = JObject.Parse(queryInvoiceAsyncResultF);
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // "060000" stores stage 3 with the red invoice task, and other codes store
                        // stage 0, as on the other paths.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) != "0")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "3");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["messages"]));
                        }
                        // Same success fields as the other paths: fphm as BillNum, an empty
                        // BillCode, and pdfUrl in both URL fields.
                        Invoice.ReturnCode = 0;
                        Invoice.BillCode = "";
                        Invoice.BillNum = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]);
                        Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        #region 广州
                        if (PublicFuction.CNullToStr(Invoice.BillJPGUrl) == "")
                        {
                            // This stage also fetches a link for company ID 55, not only 186, and
                            // its retry loop below runs 12 rounds instead of 14.
                            if (new SystemCompany().CompanyID == 186 || new SystemCompany().CompanyID == 55)
                            {
                                try
                                {
                                    //获取pdf链接
                                    DownLoadPDFQ downLoadPDFQ = new DownLoadPDFQ()
                                    {
                                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                                        bsrysfzjhm = FplxdmStr,//经办人身份证号
                                        fphm = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]),//发票号码
                                        kprq = PublicFuction.CNullToDate(oInvoiceAsynResultF["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss"),//开票日期
                                        fplxdm = FplxdmStr,//票通讯自然人不能下载链接
                                        loginName = houseTax.KprUserName1,//开票员
                                        gjbq = "1", //1-场景一 异步下载
                                    };
                                    taxControlEquipment taxControlEquipment = new taxControlEquipment()
                                    {
                                        businessCode = "queryInvoiceDownloadUrl",
                                        content = downLoadPDFQ,
                                    };
                                    string results = PostInvoiceQ(serverUrl, "queryInvoiceDownloadUrl", serversecret, platformtaxno, serverkey, taxControlEquipment);
                                    results = results.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                    JObject oResult = JObject.Parse(results);
                                    //如下链接为未经过身份认证的启动临时访问的PDF，48小时有效
                                    if (PublicFuction.CNullToStr(oResult["secureCode"]) != "0000")
                                    {
                                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                    }
                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "060000" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "T300")
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(oResult["message"]["messages"]));
                                    }

                                    // As in the other download blocks, "T300" skips polling and
                                    // returns with empty URLs.
                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) == "0" || PublicFuction.CNullToStr(oResult["message"]["code"]) == "060000")
                                    {

                                        string taskId = PublicFuction.CNullToStr(oResult["message"]["content"]["taskID"]);

                                        QueryAsyn downLoadFormAsyn = new QueryAsyn()
                                        {
                                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                                            bsrysfzjhm = FplxdmStr,//经办人身份证号
                                            taskID = taskId,//异步查询标识
                                            interfaceType = "queryInvoiceDownloadUrl",
                                            loginName = houseTax.KprUserName1
                                        };
                                        taxControlEquipment queryDownLoadAsync = new taxControlEquipment()
                                        {
                                            businessCode = "queryAsynResult",
                                            content = downLoadFormAsyn,
                                        };

                                        string downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                        downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                        JObject oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) != "0000")
                                        {
                                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                        }
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "060000")
                                        {
                                            throw new Exception(PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["messages"]));
                                        }
                                        if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                        {
                                            Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                            Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                        }
                                        else
                                        {
                                            // Twelve rounds waiting 6 s up to 17 s, 138 seconds in
                                            // total, before returning without a link.
                                            for (int i = 0; i < 12; i++)
                                            {
                                                Thread.Sleep((i + 6) * 1000);
                                                downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                                downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                                oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                                if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) == "0000" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                                {
                                                    Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                                    Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);

                                                    return Invoice;
                                                }
                                            }

                                        }
                                    }
                                    // Reached after an immediate link, after "T300", or after the
                                    // retries run out.
                                    return Invoice;
                                }
                                catch (Exception ex)
                                {
                                    // A download failure still returns ReturnCode 0.
                                    return Invoice;
                                }
                            }
                        }
                        #endregion
                        // Stage 2 always returns here.
                        return Invoice;
                    }
                    else if (UploadType == 3)
                    {
                        // Stage 3 only repolls the saved red invoice task, again with no wait. The
                        // confirmation status and form ID are not checked again on this path.
                        QueryAsyn queryFromAsyn = new QueryAsyn()
                        {
                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                            bsrysfzjhm = "",//经办人身份证号
                            taskID = taskID,//异步查询标识
                            interfaceType = "queryRedInvoice",
                            loginName = houseTax.KprUserName1
                        };
                        taxControlEquipment queryFromAsync = new taxControlEquipment()
                        {
                            businessCode = "queryAsynResult",
                            content = queryFromAsyn,
                        };
                        // The single remote call of stage 3 before the optional download step.
                        string queryInvoiceAsyncResultF = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryFromAsync);
                        queryInvoiceAsyncResultF = queryInvoiceAsyncResultF.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                        JObject oInvoiceAsynResultF = JObject.Parse(queryInvoiceAsyncResultF);
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["secureCode"]) != "0000")
                        {
                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                        }
                        // Another "060000" stores stage 3 with the same task ID, so repeated calls
                        // keep polling it until it resolves or a different code resets the row to
                        // 0.
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) != "0")
                        {
                            if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) == "060000")
                            {
                                UpDateIsUpload(YFPHM, taskID, "3");
                            }
                            else
                            {
                                UpDateIsUpload(YFPHM, "", "0");
                            }
                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["messages"]));
                        }
                        // Success fields are set exactly as on the stage 1 and stage 2 paths.
                        Invoice.ReturnCode = 0;
                        Invoice.BillCode = "";
                        Invoice.BillNum = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]);
                        Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                        #region 广州
                        if (PublicFuction.CNullToStr(Invoice.BillJPGUrl) == "")
                        {
                            // Back to company ID 186 alone, unlike stage 2.
                            if (new SystemCompany().CompanyID == 186)
                            {
                                try
                                {
                                    //获取pdf链接
                                    DownLoadPDFQ downLoadPDFQ = new DownLoadPDFQ()
                                    {
                                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                                        bsrysfzjhm = FplxdmStr,//经办人身份证号
                                        fphm = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]),//发票号码
                                        kprq = PublicFuction.CNullToDate(oInvoiceAsynResultF["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss"),//开票日期
                                        fplxdm = FplxdmStr,//票通讯自然人不能下载链接
                                        loginName = houseTax.KprUserName1,//开票员
                                        gjbq = "1", //1-场景一 异步下载
                                    };
                                    taxControlEquipment taxControlEquipment = new taxControlEquipment()
                                    {
                                        businessCode = "queryInvoiceDownloadUrl",
                                        content = downLoadPDFQ,
                                    };
                                    string results = PostInvoiceQ(serverUrl, "queryInvoiceDownloadUrl", serversecret, platformtaxno, serverkey, taxControlEquipment);
                                    results = results.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                    JObject oResult = JObject.Parse(results);
                                    //如下链接为未经过身份认证的启动临时访问的PDF，48小时有效
                                    if (PublicFuction.CNullToStr(oResult["secureCode"]) != "0000")
                                    {
                                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                    }
                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "060000" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "T300")
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(oResult["message"]["messages"]));
                                    }

                                    if (PublicFuction.CNullToStr(oResult["message"]["code"]) == "0" || PublicFuction.CNullToStr(oResult["message"]["code"]) == "060000")
                                    {

                                        string taskId = PublicFuction.CNullToStr(oResult["message"]["content"]["taskID"]);

                                        QueryAsyn downLoadFormAsyn = new QueryAsyn()
                                        {
                                            nsrsbh = houseTax.TaxNo,//纳税人识别号
                                            bsrysfzjhm = FplxdmStr,//经办人身份证号
                                            taskID = taskId,//异步查询标识
                                            interfaceType = "queryInvoiceDownloadUrl",
                                            loginName = houseTax.KprUserName1
                                        };
                                        taxControlEquipment queryDownLoadAsync = new taxControlEquipment()
                                        {
                                            businessCode = "queryAsynResult",
                                            content = downLoadFormAsyn,
                                        };

                                        // The first download poll has no wait, as in the other
                                        // blocks.
                                        string queryInvoiceAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                        queryInvoiceAsyncResult = queryInvoiceAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                        JObject oInvoiceAsynResult = JObject.Parse(queryInvoiceAsyncResult);
                                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["secureCode"]) != "0000")
                                        {
                                            throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                        }
                                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) != "060000")
                                        {
                                            throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["messages"]));
                                        }
                                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "0")
                                        {
                                            Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["pdfUrl"]);
                                            Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["pdfUrl"]);
                                        }
                                        else
                                        {
                                            // Twelve rounds, 6 s up to 17 s, 138 seconds in total.
                                            for (int i = 0; i < 12; i++)
                                            {
                                                Thread.Sleep((i + 6) * 1000);
                                                queryInvoiceAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                                queryInvoiceAsyncResult = queryInvoiceAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                                oInvoiceAsynResult = JObject.Parse(queryInvoiceAsyncResult);
                                                if (PublicFuction.CNullToStr(oInvoiceAsynResult["secureCode"]) == "0000" && PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "0")
                                                {
                                                    Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["pdfUrl"]);
                                                    Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["pdfUrl"]);

                                                    return Invoice;
                                                }
                                            }

                                        }
                                    }
                                    // Every route through the download block ends in a return of
                                    // the successful response.
                                    return Invoice;
                                }
                                catch (Exception ex)
                                {
                                    return Invoice;
                                }
                            }
                        }
                        #endregion
                        // Stage 3 always returns here.
                        return Invoice;
                    }
                }
                // Fresh path, taken for stage 0, a missing upload row or a stage outside 1 to 3.
                // This is the first and only post of the preparation request built earlier.
                string queryCxfResponsess = PostInvoiceQ(serverUrl, "queryApplicationPreparationInfo", serversecret, platformtaxno, serverkey, queryPicksb);
                queryCxfResponsess = queryCxfResponsess.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                JObject oInvoiceResults = JObject.Parse(queryCxfResponsess);
                if (PublicFuction.CNullToStr(oInvoiceResults["secureCode"]) != "0000")
                {
                    throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                }
                // A failure here throws before any upload row is written, so the stored stage is
                // unchanged.
                if (PublicFuction.CNullToStr(oInvoiceResults["message"]["code"]) != "0")
                {
                    throw new Exception(PublicFuction.CNullToStr(oInvoiceResults["message"]["messages"]));
                }
                if (PublicFuction.CNullToStr(oInvoiceResults["message"]["code"]) == "0")
                {
                    // taskIDN identifies the preparation-info task; it is stored with stage 1 if
                    // the first poll answers "060000".
                    string taskIDN = PublicFuction.CNullToStr(oInvoiceResults["message"]["content"]["taskID"]);
                    //延迟8秒，请调用者按需执行，蓝票开具后，需要经一定时间才能发送报送审。
                    Thread.Sleep(8000);
                    QueryAsyn queryAsync = new QueryAsyn()
                    {
                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                        bsrysfzjhm = "",//经办人身份证号
                        taskID = taskIDN,//异步查询标识
                        interfaceType = "queryApplicationPreparationInfo",
                        loginName = houseTax.KprUserName1
                    };
                    taxControlEquipment queryAsyncs = new taxControlEquipment()
                    {
                        businessCode = "queryAsynResult",
                        content = queryAsync,
                    };
                    // First poll of the preparation task, after the 8-second wait above.
                    string queryInvoiceAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryAsyncs);
                    queryInvoiceAsyncResult = queryInvoiceAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                    JObject oInvoiceAsynResult = JObject.Parse(queryInvoiceAsyncResult);
                    if (PublicFuction.CNullToStr(oInvoiceAsynResult["secureCode"]) != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    // "060000" stores stage 1 with taskIDN, so the next call resumes at this poll.
                    // Other codes store stage 0 and an empty task, so the next call posts the
                    // preparation request again.
                    if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) != "0")
                    {
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["code"]) == "060000")
                        {
                            UpDateIsUpload(YFPHM, taskIDN, "1");
                        }
                        else
                        {
                            UpDateIsUpload(YFPHM, "", "0");
                        }
                        throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["messages"]) + ",请稍后再试");
                    }
                    // Same extraction as on the stage 1 path: the amounts are copied as text, and
                    // the detail field names are renamed in that fixed order before the list is
                    // parsed.
                    string hzcxje = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzcxje"]);
                    string hzcxse = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzcxse"]);
                    string hzqrxxmxList = PublicFuction.CNullToStr(oInvoiceAsynResult["message"]["content"]["hzqrxxmxList"]).Replace("ssflbm", "spbm").Replace("xmmc", "xm11").Replace("spmc", "xmmc");

                    //开具红字发票信息确认
                    RedConfirmForm redConfirmForm = new RedConfirmForm()
                    {
                        nsrsbh = houseTax.TaxNo,//纳税人识别号 
                        sqly = "0",  //开票申请来源,0表示自行开票，1表示协同开票
                        gmfnsrsbh = PublicFuction.CNullToStr(CustomerTaxCode),//购买方纳税人识别号 
                        ykprq = fpkprq,  //开票日期 2019-06-03 17:16:21
                        xsfnsrsbh = houseTax.TaxNo,//销售方税号，多户企业所必须
                        yfphm = YFPHM,//原发票号码，红冲现象时必传  
                        loginName = houseTax.KprUserName1,
                        chyydm = "01",
                        hzcxje = hzcxje,
                        hzcxse = hzcxse,
                        qqlsh = FPQQLSH.PadRight(16, '0') + FPQQLSH.PadRight(16, '0'), //前端流水号固定32位数, 重复请求会产生重复信息确认编号
                        hzqrdmxList = Newtonsoft.Json.JsonConvert.DeserializeObject(hzqrxxmxList)
                    };

                    // Same form contents as on the stage 1 path. Calling again with the same
                    // FPQQLSH sends the same qqlsh.
                    taxControlEquipment formConfirm = new taxControlEquipment()
                    {
                        businessCode = "applyRedConfirmForm",
                        content = redConfirmForm,
                    };
                    // A failure of the confirmation post itself throws without writing the upload
                    // row.
                    string formConfirmResults = PostInvoiceQ(serverUrl, "applyRedConfirmForm", serversecret, platformtaxno, serverkey, formConfirm);
                    formConfirmResults = formConfirmResults.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                    JObject formConfirmResult = JObject.Parse(formConfirmResults);
                    if (PublicFuction.CNullToStr(formConfirmResult["secureCode"]) != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    if (PublicFuction.CNullToStr(formConfirmResult["message"]["code"]) != "0")
                    {
                        throw new Exception(PublicFuction.CNullToStr(formConfirmResult["message"]["messages"]));
                    }
                    // taskID1 holds the confirmation task and is reassigned later to the red
                    // invoice task. taskIDN is not used after this point.
                    string taskID1 = PublicFuction.CNullToStr(formConfirmResult["message"]["content"]["taskID"]);
                    QueryAsyn queryFormAsyn = new QueryAsyn()
                    {
                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                        bsrysfzjhm = "",//经办人身份证号
                        taskID = taskID1,//异步查询标识
                        interfaceType = "applyRedConfirmForm",
                        loginName = houseTax.KprUserName1
                    };
                    taxControlEquipment queryAsync1 = new taxControlEquipment()
                    {
                        businessCode = "queryAsynResult",
                        content = queryFormAsyn,
                    };
                    // Second 8-second wait, before the first confirmation poll.
                    Thread.Sleep(8000);
                    string queryInvoiceAsyncResult1 = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryAsync1);
                    queryInvoiceAsyncResult1 = queryInvoiceAsyncResult1.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                    JObject oInvoiceAsynResult1 = JObject.Parse(queryInvoiceAsyncResult1);
                    if (PublicFuction.CNullToStr(oInvoiceAsynResult1["secureCode"]) != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    // "060000" stores stage 2 with taskID1, and other codes reset the row to stage
                    // 0.
                    if (PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["code"]) != "0")
                    {
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["code"]) == "060000")
                        {
                            UpDateIsUpload(YFPHM, taskID1, "2");
                        }
                        else
                        {
                            UpDateIsUpload(YFPHM, "", "0");
                        }
                        throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["messages"]));
                    }
                    // Only "01" and "04" continue. Because code has already been checked as "0", a
                    // rejected status always resets the row to stage 0.
                    if (PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["content"]["hzfpxxqrdztdm"]) != "01"
                      && PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["content"]["hzfpxxqrdztdm"]) != "04")
                    {
                        if (PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["code"]) == "060000")
                        {
                            UpDateIsUpload(YFPHM, taskID1, "2");
                        }
                        else
                        {
                            UpDateIsUpload(YFPHM, "", "0");
                        }
                        throw new Exception("红字发票信息确认失败(hzfpxxqrdztdm)：" + PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["content"]["hzfpxxqrdztdm"]));
                    }
                    // The confirmation form ID is handed to the red invoice query.
                    string hzfpxxqrdid = PublicFuction.CNullToStr(oInvoiceAsynResult1["message"]["content"]["hzfpxxqrdid"]);

                    QueryRedInvoice invoiceForm = new QueryRedInvoice()
                    {
                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                        loginName = houseTax.KprUserName1,
                        hzfpxxqrdid = hzfpxxqrdid,//红字发票信息确认单编号
                        xsfnsrsbh = houseTax.TaxNo
                    };

                    taxControlEquipment formQuery = new taxControlEquipment()
                    {
                        businessCode = "queryRedInvoice",
                        content = invoiceForm,
                    };
                    // A failure of this post throws without writing the upload row, so the row
                    // keeps whatever the start of this call found there.
                    string reaultsForm = PostInvoiceQ(serverUrl, "queryRedInvoice", serversecret, platformtaxno, serverkey, formQuery);
                    reaultsForm = reaultsForm.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                    JObject oFormResult = JObject.Parse(reaultsForm);
                    if (PublicFuction.CNullToStr(oFormResult["secureCode"]) != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    if (PublicFuction.CNullToStr(oFormResult["message"]["code"]) != "0")
                    {
                        throw new Exception(PublicFuction.CNullToStr(oFormResult["message"]["messages"]));
                    }
                    // taskID1 now holds the red invoice task; that ID is stored with stage 3 below
                    // if the poll is pending.
                    taskID1 = PublicFuction.CNullToStr(oFormResult["message"]["content"]["taskID"]);

                    // Third 8-second wait, so a full fresh run sleeps 24 seconds before the red
                    // invoice result is read.
                    Thread.Sleep(8000);
                    QueryAsyn queryFromAsyn = new QueryAsyn()
                    {
                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                        bsrysfzjhm = "",//经办人身份证号
                        taskID = taskID1,//异步查询标识
                        interfaceType = "queryRedInvoice",
                        loginName = houseTax.KprUserName1
                    };
                    taxControlEquipment queryFromAsync = new taxControlEquipment()
                    {
                        businessCode = "queryAsynResult",
                        content = queryFromAsyn,
                    };
                    string queryInvoiceAsyncResultF = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryFromAsync);
                    queryInvoiceAsyncResultF = queryInvoiceAsyncResultF.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                    JObject oInvoiceAsynResultF = JObject.Parse(queryInvoiceAsyncResultF);
                    if (PublicFuction.CNullToStr(oInvoiceAsynResultF["secureCode"]) != "0000")
                    {
                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                    }
                    // "060000" stores stage 3 with taskID1, and other codes reset the row to stage
                    // 0.
                    if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) != "0")
                    {
                        if (PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["code"]) == "060000")
                        {
                            UpDateIsUpload(YFPHM, taskID1, "3");
                        }
                        else
                        {
                            UpDateIsUpload(YFPHM, "", "0");
                        }
                        throw new Exception(PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["messages"]));
                    }
                    // Success fields are set as on the resumed paths; ReturnCode 0 is final from
                    // here.
                    Invoice.ReturnCode = 0;
                    Invoice.BillCode = "";
                    Invoice.BillNum = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]);
                    Invoice.BillJPGUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);
                    Invoice.BillPDFUrl = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["pdfUrl"]);

                    #region 广州
                    if (PublicFuction.CNullToStr(Invoice.BillJPGUrl) == "")
                    {
                        // Company ID 186 alone, as in stages 1 and 3.
                        if (new SystemCompany().CompanyID == 186)
                        {
                            try
                            {
                                //获取pdf链接
                                DownLoadPDFQ downLoadPDFQ = new DownLoadPDFQ()
                                {
                                    nsrsbh = houseTax.TaxNo,//纳税人识别号
                                    bsrysfzjhm = FplxdmStr,//经办人身份证号
                                    fphm = PublicFuction.CNullToStr(oInvoiceAsynResultF["message"]["content"]["fphm"]),//发票号码
                                    kprq = PublicFuction.CNullToDate(oInvoiceAsynResultF["message"]["content"]["kprq"]).ToString("yyyyMMddHHmmss"),//开票日期
                                    fplxdm = FplxdmStr,//票通讯自然人不能下载链接
                                    loginName = houseTax.KprUserName1,//开票员
                                    gjbq = "1", //1-场景一 异步下载
                                };
                                taxControlEquipment taxControlEquipment = new taxControlEquipment()
                                {
                                    businessCode = "queryInvoiceDownloadUrl",
                                    content = downLoadPDFQ,
                                };
                                string results = PostInvoiceQ(serverUrl, "queryInvoiceDownloadUrl", serversecret, platformtaxno, serverkey, taxControlEquipment);
                                results = results.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                JObject oResult = JObject.Parse(results);
                                //如下链接为未经过身份认证的启动临时访问的PDF，48小时有效
                                if (PublicFuction.CNullToStr(oResult["secureCode"]) != "0000")
                                {
                                    throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                }
                                // "T300" is accepted but not polled, and the response returns with
                                // empty URLs.
                                if (PublicFuction.CNullToStr(oResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "060000" && PublicFuction.CNullToStr(oResult["message"]["code"]) != "T300")
                                {
                                    throw new Exception(PublicFuction.CNullToStr(oResult["message"]["messages"]));
                                }

                                if (PublicFuction.CNullToStr(oResult["message"]["code"]) == "0" || PublicFuction.CNullToStr(oResult["message"]["code"]) == "060000")
                                {

                                    string taskId = PublicFuction.CNullToStr(oResult["message"]["content"]["taskID"]);

                                    QueryAsyn downLoadFormAsyn = new QueryAsyn()
                                    {
                                        nsrsbh = houseTax.TaxNo,//纳税人识别号
                                        bsrysfzjhm = FplxdmStr,//经办人身份证号
                                        taskID = taskId,//异步查询标识
                                        interfaceType = "queryInvoiceDownloadUrl",
                                        loginName = houseTax.KprUserName1
                                    };
                                    taxControlEquipment queryDownLoadAsync = new taxControlEquipment()
                                    {
                                        businessCode = "queryAsynResult",
                                        content = downLoadFormAsyn,
                                    };

                                    string downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                    downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                    JObject oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                    if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) != "0000")
                                    {
                                        throw new Exception("access.jar文件是否没有开启，如果开启了 请查看对应开启的log日志");
                                    }
                                    if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "0" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) != "060000")
                                    {
                                        throw new Exception(PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["messages"]));
                                    }
                                    if (PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                    {
                                        Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                        Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                    }
                                    else
                                    {
                                        // Only seven rounds here: 6 s up to 12 s, 63 seconds in
                                        // total.
                                        for (int i = 0; i < 7; i++)
                                        {
                                            Thread.Sleep((i + 6) * 1000);
                                            downLoadAsyncResult = PostInvoiceQ(serverUrl, "queryAsynResult", serversecret, platformtaxno, serverkey, queryDownLoadAsync);
                                            downLoadAsyncResult = downLoadAsyncResult.Replace("\"{", "{").Replace("}\"", "}").Replace("\\", string.Empty);
                                            oDownLoadAsynResult = JObject.Parse(downLoadAsyncResult);
                                            if (PublicFuction.CNullToStr(oDownLoadAsynResult["secureCode"]) == "0000" && PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["code"]) == "0")
                                            {
                                                Invoice.BillJPGUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);
                                                Invoice.BillPDFUrl = PublicFuction.CNullToStr(oDownLoadAsynResult["message"]["content"]["pdfUrl"]);

                                                return Invoice;
                                            }
                                        }

                                    }
                                }
                                // Reached after an immediate link, after "T300", or after the
                                // seven rounds run out.
                                return Invoice;
                            }
                            catch (Exception ex)
                            {
                                // Download failures are absorbed here and leave ReturnCode 0.
                                return Invoice;
                            }
                        }
                    }
                    #endregion

                    // The fresh path returns here after a successful red invoice, with or without
                    // a link.
                    return Invoice;
                }
                return Invoice;
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception that escapes the steps above lands here, including parse errors
                // and replies missing message: a missing member indexes to null, and the next
                // index throws. Only the message is recorded, so ReturnCode keeps -100 for every
                // throw that happens before a red invoice number is read.
                Invoice.ReturnMsg = ex.Message;
            }
            // Returns the response built so far, with ReturnCode -100 and ReturnMsg set, after any
            // caught failure.
            return Invoice;
            #endregion
        }
        #endregion
        #endregion


    }
}
