/*
 * Handles the payment steps of a charge system behind a shared response envelope. It verifies an
 * MD5-signed string, starts gateway payments (page, pre-create, mini-program and barcode), records
 * orders, reads payment status, refunds with invoice reversal, and exchanges a WeChat code for an
 * openid. Every public method except CallPayMini starts a ResponseData with code "0000", puts its
 * single reply object in Record with RecordCount 1, and turns any exception into "4000" plus the
 * message. Charge items from request entities are flattened into "∝"-separated fields and
 * "§"-separated items before being handed to the payment classes. No instance state is kept
 * between calls; only the static database logger and the project connection cache outlive a call.
 */
using SydeBex.Entity.Pay;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using COSystemLib.Base;
using COSystemLib.Log;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using WyglClass.Charge;
using ObteLix.PayInterface;
using ObteLix.PayInterface.AllInpay;
using ObteLix.PayInterface.Entity;
using ObteLix.PayInterface.Alipay;
using ObteLix.PayInterface.UnionPay;
using ObteLix.PayInterface.WebSign;

namespace SydeBex.BLL.Pay
{
    /// <summary>
    /// 支付数据处理类
    /// </summary>
    public class PayBll
    {
        /// <summary>
        /// Static, so one DBLogger is shared by every PayBll instance; CallPayMini writes the
        /// gateway request and response to it.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// 验证并统计信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData VerifyAndGetPayInfo(VerifyEntity queryEntity)
        {
            // The reply starts as a success with an empty Record, and only the catch below
            // downgrades it to "4000", so a success path must not throw after adding its record.
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            // Created up front so the variable still holds an empty config if the lookup below
            // throws; only a verified config is put into Record.
            PayConfig payConfig = new PayConfig();

            try
            {
                string connString = string.Empty;
                // Any non-zero UsingDBAccess means the project is routed to a partition database,
                // so a connection string must be resolvable from PrecinctShortName.
                if (queryEntity.UsingDBAccess != 0)
                {
                    // The cache key is the project short name itself, so a cached entry skips the
                    // route lookup. The entry has no absolute expiry and a ten-minute sliding
                    // window, so it lives until ten minutes pass without a read of that key.
                    if (System.Web.HttpRuntime.Cache[queryEntity.PrecinctShortName] == null)
                    {
                        connString = new ObteLix.PayInterface.Common().SubConnStringRoute(queryEntity.PrecinctShortName);
                        // An unconfigured project ends the call here with "4000" and a message
                        // naming the short name.
                        if (string.IsNullOrEmpty(connString))
                        {
                            throw new Exception("项目简称：[" + queryEntity.PrecinctShortName + "]-未配置分区信息");
                        }
                        //缓存10分钟
                        System.Web.HttpRuntime.Cache.Insert(queryEntity.PrecinctShortName, connString, null, DateTime.MaxValue, TimeSpan.FromMinutes(10));
                    }
                }
                ObteLix.PayInterface.Common nPayCommon = new ObteLix.PayInterface.Common();
                // The config is looked up by PayType alone, with an empty first argument, and its
                // MD5Key is the secret for the signature check below.
                payConfig = nPayCommon.GetAlipayConfig("", queryEntity.PayType);
                if (string.IsNullOrEmpty(payConfig.MD5Key))
                {
                    throw new Exception("未配置MD5 Key！");
                }

                // Checks Sign against SignString with the MD5 key, encoding text as UTF-8; a
                // mismatch becomes an exception so the reply turns into "4000".
                bool verifyResult = AlipayMD5.Verify(queryEntity.SignString, queryEntity.Sign, payConfig.MD5Key, "utf-8");

                if (!verifyResult)
                {
                    throw new Exception("验证签名失败！");
                }

                VerifyEntity response = new VerifyEntity();
                response.VerifyResult = 1;

                // On success the whole PayConfig goes back to the caller as the single record.
                xmlHttpData.Record.Add(payConfig);
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged first, then the client-facing text gets the
                // failure prefix.
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }
            finally
            {
                // Runs after both success and failure, so every attempt leaves its SignString and
                // Sign in the log even when verification threw.
                new Common().AddLog(0, "SignString：" + queryEntity.SignString + " Sign：" + queryEntity.Sign, "", "", 2);
            }

            return xmlHttpData;
        }

        /// <summary>
        /// 调用支付宝支付
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData CallAlipay(PayEntity queryEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                // PayType selects the page-payment class: 0 WebAlipay, 1 WebUnionpay, 2
                // WebAllInPay.
                IPayBase objPay = null;
                if (queryEntity.PayType == 0)
                {
                    objPay = new WebAlipay();
                }
                else if (queryEntity.PayType == 1)
                {
                    objPay = new WebUnionpay();
                }
                else if (queryEntity.PayType == 2)
                {
                    objPay = new WebAllInPay();
                }

                // Flattens PreDetail into one string: five fields per item joined by "∝" (HouseID,
                // CustomerID, Balance, ChargeItemID, Remark) and items joined by "§". Null values
                // go through the CNullTo helpers instead of throwing, and a null or empty list
                // leaves the string empty.
                string orderDetail = "";
                if (queryEntity.PreDetail != null && queryEntity.PreDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.PreDetail.Count; j++)
                    {
                        orderDetail = orderDetail + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].HouseID) + "∝" + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].CustomerID) + "∝" + PublicFuction.CNullToDec(queryEntity.PreDetail[j].Balance) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].ChargeItemID) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].Remark);
                        // The separator is added only between items, so two items A and B give
                        // "A-fields§B-fields" with no trailing "§".
                        if (j < queryEntity.PreDetail.Count - 1)
                        {
                            orderDetail = orderDetail + "§";
                        }
                    }
                }

                // CallPay returns either the payment HTML or a negative numeric code as text; the
                // known codes are mapped to messages below.
                string html = objPay.CallPay(queryEntity.PayAmount, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.Subject, queryEntity.PrecinctShortName, queryEntity.OrderAddress, orderDetail, queryEntity.PayType, queryEntity.UsingDBAccess, queryEntity.ScoreBankPaid, queryEntity.ThirdTransData, queryEntity.IsNotRound, queryEntity.ChargeCustomerID, queryEntity.ChargeCustomerPhone, queryEntity.PayChannel);

                // Each known code becomes an exception so the catch reports it as "4000"; any
                // other string, including an unlisted code, is passed through as Html.
                if (html == "-1001")
                {
                    throw new Exception("合同号不存在！");
                }
                else if (html == "-1002")
                {
                    throw new Exception("该业务已销账！");
                }
                else if (html == "-3001")
                {
                    throw new Exception("关联合同号异常！");
                }
                else if (html == "-4001")
                {
                    throw new Exception("您的订单已变更！");
                }
                else if (html == "-101")
                {
                    throw new Exception("插入订单失败！");
                }
                else if (html == "-5001")
                {
                    throw new Exception("缴款信息发生变动，请重新选择！");
                }
                else if (html == "-5002")
                {
                    throw new Exception("本项目暂未开通支付宝支付！");
                }
                else if (html == "-5003")
                {
                    throw new Exception("本项目暂未开通通联支付！");
                }
                // Only the Html field of the returned PayEntity is filled.
                PayEntity payResponse = new PayEntity();
                payResponse.Html = html;

                xmlHttpData.Record.Add(payResponse);
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return xmlHttpData;
        }

        /// <summary>
        /// 添加订单
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData AddOrder(ObteLix.PayInterface.Entity.OrderEntity queryEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            // Passed into nPayCommon.AddOrder and read afterwards, so it works as an output table
            // for values of the created order.
            DataTable data = new DataTable();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.PayInterface.Common nPayCommon = new ObteLix.PayInterface.Common();
                // A missing or empty OrderNo is replaced with a fresh 16-character hex id on the
                // entity itself, so the caller sees the generated number in the returned record.
                if (PublicFuction.CNullToStr(queryEntity.OrderNo) == "")
                {
                    queryEntity.OrderNo = GuidTo16String();
                }

                // Orders carry eight fields per charge item, adding CustomerName, CalcStartDate
                // and CalcEndDate to the five-field layout used by the payment calls. The fields
                // have no names, so the receiver can only tell them apart by position and their
                // order here must stay as it is.
                string orderDetail = "";
                if (queryEntity.PreDetail != null && queryEntity.PreDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.PreDetail.Count; j++)
                    {
                        orderDetail = orderDetail + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].HouseID)
                            + "∝" + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].CustomerID)
                            + "∝" + PublicFuction.CNullToDec(queryEntity.PreDetail[j].Balance)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].ChargeItemID)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].Remark)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].CustomerName)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].CalcStartDate)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].CalcEndDate);
                        if (j < queryEntity.PreDetail.Count - 1)
                        {
                            orderDetail = orderDetail + "§";
                        }
                    }
                }
                // Deposit items use six fields, with ChargeID in the fourth slot and CustomerName
                // last.
                string orderDetail_deposit = "";
                if (queryEntity.DepositDetail != null && queryEntity.DepositDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.DepositDetail.Count; j++)
                    {
                        orderDetail_deposit = orderDetail_deposit + PublicFuction.CNullToInt64(queryEntity.DepositDetail[j].HouseID)
                            + "∝" + PublicFuction.CNullToInt64(queryEntity.DepositDetail[j].CustomerID)
                            + "∝" + PublicFuction.CNullToDec(queryEntity.DepositDetail[j].Balance)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.DepositDetail[j].ChargeID)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.DepositDetail[j].Remark)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.DepositDetail[j].CustomerName);
                        if (j < queryEntity.DepositDetail.Count - 1)
                        {
                            orderDetail_deposit = orderDetail_deposit + "§";
                        }
                    }
                }
                // Temporary items use eight fields but put the dates before IsSplit and Remark, so
                // this layout differs from the pre-payment one even where field names match.
                string orderDetail_temp = "";
                if (queryEntity.TempDetail != null && queryEntity.TempDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.TempDetail.Count; j++)
                    {
                        orderDetail_temp = orderDetail_temp + PublicFuction.CNullToInt64(queryEntity.TempDetail[j].HouseID)
                            + "∝" + PublicFuction.CNullToInt64(queryEntity.TempDetail[j].CustomerID)
                            + "∝" + PublicFuction.CNullToDec(queryEntity.TempDetail[j].Balance)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.TempDetail[j].ChargeID)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.TempDetail[j].CalcStartDate)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.TempDetail[j].CalcEndDate)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.TempDetail[j].IsSplit)
                            + "∝" + PublicFuction.CNullToStr(queryEntity.TempDetail[j].Remark);
                        if (j < queryEntity.TempDetail.Count - 1)
                        {
                            orderDetail_temp = orderDetail_temp + "§";
                        }
                    }
                }

                // Sends the order header with all three detail strings. Flag goes in as an int and
                // also decides the error wording below; data is filled with values of the created
                // order.
                ReturnCode code = nPayCommon.AddOrder(
                        PublicFuction.CNullToInt64(queryEntity.UserID),
                        PublicFuction.CNullToStr(queryEntity.OrderNo),
                        PublicFuction.CNullToStr(queryEntity.PrecinctShortName),
                        queryEntity.ContractNos,
                        PublicFuction.CNullToStr(queryEntity.dContractNos),
                        PublicFuction.CNullToStr(queryEntity.SubjectName),
                        PublicFuction.CNullToStr(queryEntity.OrderAddress),
                        PublicFuction.CNullToDec(queryEntity.OrderAmount),
                        orderDetail,
                        orderDetail_deposit,
                        orderDetail_temp,
                        queryEntity.PayType,
                        queryEntity.UsingDBAccess,
                        queryEntity.DBID,
                        (int)queryEntity.Flag,
                        queryEntity,
                        data
                    );

                // Any negative code fails the call. -5001 and unlisted negative codes keep the
                // default text, -5002 to -5006 each get their own reason, and the reason is
                // wrapped as an insert failure when Flag is 0 or as a check failure otherwise. For
                // example, code -5003 with Flag 1 yields "检验订单失败[此应收款已经在应收数减免申请中审批(-5003)]".
                if (code.Code < 0)
                {
                    string strErrMsg = "关联订单更新失败(-5001)";
                    if (code.Code == -5002)
                        strErrMsg = "此应收款在银行托收单中已存在(-5002)";
                    if (code.Code == -5003)
                        strErrMsg = "此应收款已经在应收数减免申请中审批(-5003)";
                    if (code.Code == -5004)
                        strErrMsg = "此应收款已经在应收数调整流程中审批(-5004)";
                    if (code.Code == -5005)
                        strErrMsg = "此应收款产生变动请重新查询欠费订单(-5005)";
                    if (code.Code == -5006)
                        strErrMsg = "有应收款已被删除(-5006)";
                    if (queryEntity.Flag == 0)
                        throw new Exception("插入订单失败[" + strErrMsg + "]");
                    else
                        throw new Exception("检验订单失败[" + strErrMsg + "]");
                }

                // Only the first returned row is read; with no rows these four fields keep
                // whatever the request carried.
                if (data.Rows.Count > 0)
                {
                    queryEntity.PreSaleNo = PublicFuction.CNullToStr(data.Rows[0]["PreSaleNo"]);
                    queryEntity.CustomerCode = PublicFuction.CNullToStr(data.Rows[0]["CustomerCode"]);
                    queryEntity.CW_Code = PublicFuction.CNullToStr(data.Rows[0]["CW_Code"]);
                    queryEntity.CW_CompanyCode = PublicFuction.CNullToStr(data.Rows[0]["CW_CompanyCode"]);
                }

                // The request entity itself, now holding OrderNo and any values copied from data,
                // is the returned record.
                xmlHttpData.Record.Add(queryEntity);
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return xmlHttpData;
        }

        /// <summary>
        /// 支付宝预下单接口
        /// </summary>
        public ResponseData AlipayPreCreate(PayEntity queryEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                // Replaced by the result of whichever CallPay path runs below.
                ObteLix.PayInterface.Entity.OrderEntity orderEntity = new ObteLix.PayInterface.Entity.OrderEntity();

                // Same five-field "∝" and "§" layout as CallAlipay.
                string orderDetail = "";
                if (queryEntity.PreDetail != null && queryEntity.PreDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.PreDetail.Count; j++)
                    {
                        orderDetail = orderDetail + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].HouseID) + "∝" + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].CustomerID) + "∝" + PublicFuction.CNullToDec(queryEntity.PreDetail[j].Balance) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].ChargeItemID) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].Remark);
                        if (j < queryEntity.PreDetail.Count - 1)
                        {
                            orderDetail = orderDetail + "§";
                        }
                    }
                }

                // isAlipayMini 1 routes to CallPayMini in this class, which creates the trade
                // through the Alipay SDK for the buyer's OpenID; other values use the
                // PayType-selected pre-create class.
                if (queryEntity.isAlipayMini == 1)   //支付宝小程序支付
                {
                    orderEntity = CallPayMini(queryEntity.PayAmount, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.Subject, queryEntity.PrecinctShortName, queryEntity.OrderAddress, orderDetail, queryEntity.PayType, queryEntity.UsingDBAccess, "", queryEntity.trade_type, queryEntity.OpenID, queryEntity.OrderNo, queryEntity.ScoreBankPaid, queryEntity.ThirdTransData, queryEntity.IsNotRound, queryEntity.ChargeCustomerID, queryEntity.ChargeCustomerPhone, queryEntity.PayChannel);
                }
                else
                {
                    // PayType 0 picks AlipayPreCreate and 3 picks WxUnifiedOrder; both get an
                    // empty dynamic id because no scanned code is involved here.
                    ItradePayBase nAlipayPreCreate = null;
                    if (queryEntity.PayType == 0)
                    {
                        nAlipayPreCreate = new AlipayPreCreate();
                    }
                    else if (queryEntity.PayType == 3)
                    {
                        nAlipayPreCreate = new WxUnifiedOrder();
                    }
                    orderEntity = nAlipayPreCreate.CallPay(queryEntity.PayAmount, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.Subject, queryEntity.PrecinctShortName, queryEntity.OrderAddress, orderDetail, queryEntity.PayType, queryEntity.UsingDBAccess, "", queryEntity.trade_type, queryEntity.OpenID, queryEntity.OrderNo, queryEntity.ScoreBankPaid, queryEntity.ThirdTransData, queryEntity.IsNotRound, queryEntity.ChargeCustomerID, queryEntity.ChargeCustomerPhone, queryEntity.PayChannel);
                }

                // Success is judged by mode. Any positive trade_type returns the entity as it is,
                // leaving the caller to read Return_code. With trade_type 0 or below, a
                // Return_code containing ".jpg" counts as success and anything else is taken as
                // error text.
                if (queryEntity.trade_type > 0)
                {
                    xmlHttpData.Record.Add(orderEntity);
                    xmlHttpData.RecordCount = 1;
                }
                else if (orderEntity.Return_code.Contains(".jpg"))
                {
                    xmlHttpData.Record.Add(orderEntity);
                    xmlHttpData.RecordCount = 1;
                }
                else
                {
                    // In this case Return_code holds the failure text, which is appended to the
                    // error message.
                    xmlHttpData.NWRespCode = "4000";
                    xmlHttpData.NWErrMsg = "处理失败:" + orderEntity.Return_code;
                }
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return xmlHttpData;
        }

        /// <summary>
        /// 条码支付
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public ResponseData BarcodePay(PayEntity queryEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                // PayType 0 picks BarcodePay and 3 picks WxMicroPay.
                ItradePayBase nAlipayPreCreate = null;
                if (queryEntity.PayType == 0)
                {
                    nAlipayPreCreate = new BarcodePay();
                }
                else if (queryEntity.PayType == 3)
                {
                    nAlipayPreCreate = new WxMicroPay();
                }

                // Same five-field layout as the other payment calls.
                string orderDetail = "";
                if (queryEntity.PreDetail != null && queryEntity.PreDetail.Count > 0)
                {
                    for (int j = 0; j < queryEntity.PreDetail.Count; j++)
                    {
                        orderDetail = orderDetail + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].HouseID) + "∝" + PublicFuction.CNullToInt64(queryEntity.PreDetail[j].CustomerID) + "∝" + PublicFuction.CNullToDec(queryEntity.PreDetail[j].Balance) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].ChargeItemID) + "∝" + PublicFuction.CNullToStr(queryEntity.PreDetail[j].Remark);
                        if (j < queryEntity.PreDetail.Count - 1)
                        {
                            orderDetail = orderDetail + "§";
                        }
                    }
                }

                // Dynamic_id is passed through here, while the pre-create paths send an empty
                // string in that position.
                ObteLix.PayInterface.Entity.OrderEntity orderEntity = nAlipayPreCreate.CallPay(queryEntity.PayAmount, queryEntity.ContractNo, queryEntity.dContractNo, queryEntity.Subject, queryEntity.PrecinctShortName, queryEntity.OrderAddress, orderDetail, queryEntity.PayType, queryEntity.UsingDBAccess, queryEntity.Dynamic_id, queryEntity.trade_type, queryEntity.OpenID, queryEntity.OrderNo, queryEntity.ScoreBankPaid, queryEntity.ThirdTransData, queryEntity.IsNotRound, queryEntity.ChargeCustomerID, queryEntity.ChargeCustomerPhone, queryEntity.PayChannel);

                // "10000" means the barcode payment has already completed, so the charge is
                // written off at once instead of waiting for a notification.
                if (orderEntity.Return_code == "10000")
                {
                    ChargeDao charge = new ChargeDao();
                    string errMsg = "";
                    string operationDesc = "";
                    // PayType 0 keeps "99" and PayType 3 switches to "101"; the value is passed to
                    // AlipayCharge as the charge pay type.
                    string payType = "99";

                    if (queryEntity.PayType == 0)
                    {
                        operationDesc = "支付宝条码支付";
                    }
                    else if (queryEntity.PayType == 3)
                    {
                        operationDesc = "微信条码支付";
                        payType = "101";
                    }

                    // Writes off the order with the gateway TradeNo, the current local time and a
                    // fixed TRADE_SUCCESS status; the order's own UsingDBAccess and
                    // PrecinctShortName select the database. The returned string only goes into
                    // the operation log below.
                    string result = charge.AlipayCharge(orderEntity.OrderNo, 0, "", "", 0, orderEntity.TradeNo,
                           DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "TRADE_SUCCESS", 0, payType, orderEntity.UsingDBAccess, orderEntity.PrecinctShortName, "", "0", "", "", 1, 0, 0, "", out errMsg);

                    string operationMsg = string.Format(operationDesc + " 物业系统销账 订单号：{0} 支付宝交易号：{1} 交易状态：{2} 销账结果：{3}", orderEntity.OrderNo, orderEntity.TradeNo, "TRADE_SUCCESS", result);

                    ObteLix.PayInterface.Common nPayCommon = new ObteLix.PayInterface.Common();
                    nPayCommon.AddLog(operationMsg);
                }

                // The order entity is returned with "0000" whatever its Return_code, so a caller
                // must read Return_code to know whether the payment went through.
                xmlHttpData.Record.Add(orderEntity);
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }

            return xmlHttpData;
        }

        /// <summary>
        /// 支付宝预下单接口--检查是否系统已经通知
        /// </summary>
        public ResponseData QueryPreCreate(ObteLix.PayInterface.Entity.OrderEntity orderEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                ObteLix.PayInterface.Common nPayCommon = new ObteLix.PayInterface.Common();

                // The status integer is returned as text in Return_code of a new entity that
                // echoes only OrderNo and PrecinctShortName.
                int payStatus = nPayCommon.QueryPreCreate(orderEntity.OrderNo, orderEntity.PrecinctShortName, orderEntity.UsingDBAccess);

                ObteLix.PayInterface.Entity.OrderEntity response = new ObteLix.PayInterface.Entity.OrderEntity();
                response.OrderNo = orderEntity.OrderNo;
                response.PrecinctShortName = orderEntity.PrecinctShortName;
                response.Return_code = payStatus.ToString();

                xmlHttpData.Record.Add(response);
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return xmlHttpData;
        }

        /// <summary>
        /// 撤销订单接口
        /// </summary>
        public ResponseData AlipayRefund(ObteLix.PayInterface.Entity.OrderEntity orderEntity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";
            try
            {
                ChargeDao charge = new ChargeDao();
                // Reused by the Allinpay branches and by ChargePayCancel. With an OrderNo the
                // money is refunded through the gateway and the bills and payment are reversed.
                // Without one, the else branch works from ContractNos or ChargePaymentID alone.
                // With none of the three nothing happens and "0000" is returned.
                ReturnCode returnCode = new ReturnCode();
                //退款
                if (PublicFuction.CNullToStr(orderEntity.OrderNo) != "")
                {
                    // dbid stays 0 unless UsingDBAccess is exactly 1; then it is resolved from the
                    // project short name and used for the bill lookup and cancellation below.
                    int dbid = 0;
                    if (orderEntity.UsingDBAccess == 1)
                    {
                        dbid = charge.SubDBIDRoute(orderEntity.PrecinctShortName);
                    }

                    // PayType 0 uses AlipayRefund and 3 uses WxRefund; both must answer "10000" or
                    // the whole refund stops before any local reversal.
                    IRefundBase nAlipayRefund = null;
                    if (orderEntity.PayType == 0)
                    {
                        nAlipayRefund = new AlipayRefund();
                    }
                    else if (orderEntity.PayType == 3)
                    {
                        nAlipayRefund = new WxRefund();
                    }
                    if (orderEntity.PayType == 0 || orderEntity.PayType == 3)
                    {
                        string refundCode = nAlipayRefund.Refund(PublicFuction.CNullToStr(orderEntity.OrderAmount), orderEntity.PrecinctShortName, orderEntity.OrderNo, orderEntity.UsingDBAccess);
                        if (!"10000".Equals(refundCode))
                        {
                            throw new Exception("退款失败：" + refundCode);
                        }
                    }
                    // PayType 70 cancels through Allinpay.Cancel with a fresh 16-character request
                    // id and the amount in integer cents; for example, OrderAmount 12.34 becomes
                    // "1234". A negative code from getReturnCode aborts with its Summary.
                    if (orderEntity.PayType == 70)
                    {
                        Allinpay nAllinpay = new Allinpay();
                        JObject attach = nAllinpay.Cancel(orderEntity.PrecinctShortName, GuidTo16String(), orderEntity.OrderNo, PublicFuction.CNullToStr(PublicFuction.CNullToInt(orderEntity.OrderAmount * 100)));
                        returnCode = nAllinpay.getReturnCode(attach);
                        if (returnCode.Code < 0)
                        {
                            throw new Exception(returnCode.Summary);
                        }
                    }
                    // PayType 60 follows the same pattern through CancelYL and getReturnCodeYL.
                    if (orderEntity.PayType == 60)
                    {
                        Allinpay nAllinpay = new Allinpay();
                        JObject attach = nAllinpay.CancelYL(orderEntity.PrecinctShortName, GuidTo16String(), orderEntity.OrderNo, PublicFuction.CNullToStr(PublicFuction.CNullToInt(orderEntity.OrderAmount * 100)));
                        returnCode = nAllinpay.getReturnCodeYL(attach);
                        if (returnCode.Code < 0)
                        {
                            throw new Exception(returnCode.Summary);
                        }
                    }
                    // PayType 40 sends the decimal amount and PayChannel to CancelGD and accepts
                    // only a refundStatus of "1" in the reply.
                    if (orderEntity.PayType == 40)
                    {
                        Allinpay nAllinpay = new Allinpay();
                        JObject attach = nAllinpay.CancelGD(orderEntity.PrecinctShortName, GuidTo16String(), orderEntity.OrderNo, orderEntity.OrderAmount, orderEntity.PayChannel);
                        string tKY = PublicFuction.CNullToStr(attach["refundStatus"]);
                        if (tKY != "1")
                        {
                            throw new Exception("光大退款请求失败，详情请看日志");
                        }
                    }
                    // Reached only after any gateway refund above succeeded: each bill of the
                    // order is reversed, and the texts returned by PaymentCorrectDZ are
                    // concatenated.
                    DataTable billTable = charge.ChargeOrderBill(orderEntity.OrderNo, dbid);
                    string message = "";
                    for (int j = 0; j < billTable.Rows.Count; j++)
                    {
                        string billNum = PublicFuction.CNullToStr(billTable.Rows[j]["BillNum"]);
                        string billCode = PublicFuction.CNullToStr(billTable.Rows[j]["BillCode"]);
                        string invoiceType = PublicFuction.CNullToStr(billTable.Rows[j]["BillType"]);
                        message += charge.PaymentCorrectDZ(billNum, billCode, invoiceType, dbid);
                    }
                    // Any non-blank text stops the method before ChargePayCancel, so the payment
                    // is only cancelled once every bill reversed without a message; the gateway
                    // refund has already been requested by then.
                    if (message.Trim().Length > 0)
                    {
                        throw new Exception("电子发票红冲失败：" + message);
                    }
                    // A negative code here is reported as a write-off reversal failure with its
                    // Summary.
                    returnCode = charge.ChargePayCancel(orderEntity.OrderNo, dbid);
                    if (returnCode.Code < 0)
                    {
                        throw new Exception("冲销失败：" + returnCode.Summary);
                    }
                }
                else if (PublicFuction.CNullToStr(orderEntity.ContractNos) != "" || PublicFuction.CNullToStr(orderEntity.ChargePaymentID) != "")
                {
                    string message = "";
                    // Without an OrderNo, the stored procedure lists the payment rows behind the
                    // given contracts or payment id, and each row is handled according to its
                    // invoice type.
                    ParameterList pList = new ParameterList();
                    pList.addParameter("@ContractNos", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(orderEntity.ContractNos));
                    pList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(orderEntity.ChargePaymentID));
                    DataTable data = new DataTable();
                    COSystemLib.DataSource.RunProc("Charge_API_ChargeRefundBill", pList, data);
                    for (int j = 0; j < data.Rows.Count; j++)
                    {
                        // Rows with TaxType above zero are not reversed and only add a message.
                        if (PublicFuction.CNullToInt(data.Rows[j]["TaxType"]) > 0)
                        {
                            message += "增值税普通发票无法进行冲销/红冲操作";
                        }
                        else if (PublicFuction.CNullToInt(data.Rows[j]["DZTaxType"]) > 0)
                        {
                            // An electronic invoice needs a BillNum to be reversed; without one it
                            // is still being issued and only a message is added. This path always
                            // passes database id 0.
                            if (PublicFuction.CNullToStr(data.Rows[j]["BillNum"]) != "")
                            {
                                message += charge.PaymentCorrectDZ(PublicFuction.CNullToStr(data.Rows[j]["BillNum"]), PublicFuction.CNullToStr(data.Rows[j]["BillCode"]), PublicFuction.CNullToStr(data.Rows[j]["BillType"]), 0);
                            }
                            else
                            {
                                message += "电子发票正在开票中不能红冲";
                            }
                        }
                        else
                        {
                            // Rows without either invoice type are cancelled one at a time through
                            // Charge_API_ChargeRefundCancel, with IsDayClosing passed as TypeID
                            // and the current system user as operator.
                            DataTable dataTable = new DataTable();

                            ParameterList parameterList = new ParameterList();
                            parameterList.addParameter("@TypeID", SqlDbType.Int, 0, PublicFuction.CNullToInt(data.Rows[j]["IsDayClosing"]));
                            parameterList.addParameter("@ChargePaymentID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(data.Rows[j]["ChargePaymentID"]));
                            parameterList.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(data.Rows[j]["BillType"]));
                            parameterList.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(data.Rows[j]["PrecinctID"]));
                            parameterList.addParameter("@OrderAmount", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(orderEntity.OrderAmount));
                            parameterList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);

                            // On a negative code the first cell of the returned table is preferred
                            // as the reason, falling back to the ReturnCode message.
                            returnCode = COSystemLib.DataSource.RunProc("Charge_API_ChargeRefundCancel", parameterList, dataTable);
                            if (returnCode.Code < 0)
                            {
                                if (dataTable.Rows.Count > 0)
                                    message += PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                                else
                                    message += returnCode.Message;
                            }
                        }
                    }
                    // Every row is processed before this check, so rows cancelled earlier in the
                    // loop stay cancelled even when another row adds a message; the message lists
                    // all the problems together.
                    if (message.Trim().Length > 0)
                    {
                        throw new Exception("电子发票红冲失败：" + message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are reported only through NWRespCode and NWErrMsg.
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return xmlHttpData;
        }

        /// <summary>
        /// 获取微信openid
        /// </summary>
        /// <returns></returns>
        public ResponseData GetOpenidAndAccessTokenFromCode(GetOpenidRequestEntity entity)
        {
            ResponseData xmlHttpData = new ResponseData();
            xmlHttpData.Record = new List<object>();
            xmlHttpData.NWRespCode = "0000";
            xmlHttpData.NWErrMsg = "处理成功！";

            try
            {
                // Exchanges the authorisation code for the openid through WxUnifiedOrder and
                // deserialises the JSON reply into GetOpenidResponseEntity; JSON fields with no
                // matching property are ignored and missing ones keep default values.
                WxUnifiedOrder wxPay = new WxUnifiedOrder();
                string response = wxPay.GetOpenidAndAccessTokenFromCode(entity.AppID, entity.AppSecret, entity.Code);
                xmlHttpData.Record.Add(Newtonsoft.Json.JsonConvert.DeserializeObject<GetOpenidResponseEntity>(response));
                xmlHttpData.RecordCount = 1;
            }
            catch (Exception ex)
            {
                new Common().AddLog(0, ex.Message + " " + ex.StackTrace, "", "", 0, ex);
                xmlHttpData.NWRespCode = "4000";
                xmlHttpData.NWErrMsg = "处理失败：" + ex.Message;
            }
            return xmlHttpData;
        }

        /// <summary>
        /// 获取16位guid
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Removes the four dashes from the 36-character GUID text and keeps the first 16 of
            // its 32 hex digits; for example "a1b2c3d4-e5f6-7a8b-..." becomes "a1b2c3d4e5f67a8b".
            // Used for order numbers and gateway request ids.
            return Guid.NewGuid().ToString().Replace("-", "").Substring(0, 16);
        }

        /// <summary>
        /// 支付宝小程序支付
        /// </summary>
        /// <returns></returns>
        public ObteLix.PayInterface.Entity.OrderEntity CallPayMini(string payAmount, string contractNo, string dcontractNo, string subjectName, string precinctShortName, string orderAddress, string chargePredetail, byte payType, int isUsingDBAccess, string dynamic_id, int trade_type, string OpenID, string OrderNo, decimal ScoreBankPaid, string ThirdTransData, int IsNotRound, long ChargeCustomerID, string ChargeCustomerPhone, string PayChannel)
        {
            //alipay.trade.create(统一收单交易创建接口)
            ObteLix.PayInterface.Entity.OrderEntity result = new ObteLix.PayInterface.Entity.OrderEntity();
            //返回信息
            string html = "";
            // Five settings come from GetWappaySetting for the project. All must be non-empty, or
            // the method returns at once with a message in Return_code and no order is written.
            string AppId = string.Empty;
            string PidOrPublicKey = string.Empty;
            string PrivateKey = string.Empty;
            string SellerId = string.Empty;
            string AppIdSelf = string.Empty;

            ObteLix.PayInterface.Common nCommon = new ObteLix.PayInterface.Common();
            nCommon.GetWappaySetting(precinctShortName, out AppId, out PidOrPublicKey, out PrivateKey, out SellerId, out AppIdSelf);
            if (string.IsNullOrEmpty(AppId)
                || string.IsNullOrEmpty(PidOrPublicKey)
                || string.IsNullOrEmpty(PrivateKey)
                || string.IsNullOrEmpty(SellerId)
                || string.IsNullOrEmpty(AppIdSelf))
            {
                html = precinctShortName + "支付宝支付信息未配置";
                result.Return_code = html;
                return result;
            }

            // The subject stored with the order is cut to 50 characters; for example, a
            // 63-character "name-subject" keeps its first 50. "<" is replaced by
            // AllInUtil.LEFTParentheses only after the cut.
            string subject = precinctShortName + "-" + subjectName;
            if (subject.Length > 50)
            {
                subject = subject.Substring(0, 50);
            }
            subject = subject.Replace("<", AllInUtil.LEFTParentheses);

            //订单号
            string orderNo = PublicFuction.CNullToStr(OrderNo) == "" ? GuidTo16String() : OrderNo;
            //后台处理地址
            string alipayNotifyURL = ObteLix.PayInterface.Alipay.Config.Notify_url;

            // decimal.Parse throws on a non-numeric payAmount. This method has no try around it,
            // so the exception reaches the caller, and AlipayPreCreate's catch reports it.
            result.OrderAddress = orderAddress;
            result.OrderAmount = decimal.Parse(payAmount);
            result.PrecinctShortName = precinctShortName;
            result.SubjectName = subjectName;
            result.ContractNos = contractNo;
            result.PayType = payType;
            // Only a generated order number leads to an insert; a supplied OrderNo goes to the
            // gateway unchanged and no order row is written here. A failed insert returns with the
            // reason in Return_code.
            if (PublicFuction.CNullToStr(OrderNo) == "")
            {
                ReturnCode code = new ObteLix.PayInterface.Common().AddOrder(AppId, orderNo, precinctShortName, contractNo, dcontractNo, subject, orderAddress, chargePredetail, decimal.Parse(payAmount), payType, isUsingDBAccess, ScoreBankPaid, ThirdTransData, IsNotRound, ChargeCustomerID, ChargeCustomerPhone, PayChannel);
                if (code.Code < 0)
                {
                    result.Return_code = "插入订单[" + orderNo + "]失败：" + code.Message;
                    return result;
                }
            }

            // The SDK client signs with RSA2 using the project's private key and checks replies
            // with the stored public key; AppIdSelf, not AppId, is the app id sent to the gateway.
            Aop.Api.IAopClient client = new Aop.Api.DefaultAopClient(new Aop.Api.AlipayConfig()
            {
                ServerUrl = "https://openapi.alipay.com/gateway.do",
                AppId = AppIdSelf,
                PrivateKey = PrivateKey,
                Format = "json",
                AlipayPublicKey = PidOrPublicKey,
                Charset = "UTF-8",
                SignType = "RSA2"
            });

            Aop.Api.Request.AlipayTradeCreateRequest request = new Aop.Api.Request.AlipayTradeCreateRequest();

            var model = new Aop.Api.Domain.AlipayTradeCreateModel();
            model.OutTradeNo = orderNo;//out_trade_no
            model.TotalAmount = payAmount;//total_amount单位默认为人民币元
            model.Subject = subjectName;//subject
            // Sets the trade timeout to 90 minutes; JSAPI_PAY together with BuyerOpenId creates
            // the trade for that buyer.
            model.TimeoutExpress = "90m";
            model.BuyerOpenId = OpenID; //买家支付宝账号OpenID
            model.ProductCode = "JSAPI_PAY";
            model.SellerId = SellerId;//商户在支付宝的合作伙伴的唯一ID（pid）
            request.SetBizModel(model);
            // The payment result is reported to the configured notify URL, not in the response to
            // this call.
            request.SetNotifyUrl(alipayNotifyURL);
            try
            {
                // The request goes to both logs before Execute, so a call that throws still leaves
                // its request recorded.
                dbLog.LogMessage("支付宝支付请求:" + request.ToString());
                new COSystemLib.Ado.SystemOperationLog().add("支付宝支付请求:" + request.ToString());

                Aop.Api.Response.AlipayTradeCreateResponse response = client.Execute(request);
                // A non-empty TradeNo marks success: it becomes Return_code and the result gets
                // OrderNo and TradeNo. Otherwise SubMsg becomes Return_code and OrderNo stays
                // unset.
                if (PublicFuction.CNullToStr(response.TradeNo) != "")
                {
                    html = response.TradeNo;

                    result.OrderNo = orderNo;
                    result.TradeNo = response.TradeNo;
                }
                else
                {
                    html = response.SubMsg;
                }

                // Logged only when Execute returned; an exception skips both lines.
                dbLog.LogMessage("支付宝支返回:" + response.ToString());
                new COSystemLib.Ado.SystemOperationLog().add("支付宝支返回:" + response.ToString());
            }
            catch (Exception ex)
            {
                // Exceptions from the SDK call surface as Return_code text and are not rethrown.
                html = ex.Message;
            }

            result.Return_code = html;
            return result;
        }

    }
}
