/*
 * Request handlers on the Package class. Each one turns a JSON payload into a typed request,
 * passes it to a charge, customer, repair, parking-cloud or meter business object, and places the
 * result in packresponse.Data. It then serializes packresponse into Response. All handlers share
 * the (UserID, DataJson, specialPermission) signature, and each serializes only after Data is set,
 * so Response holds the final packet state. The ChangingGuard handlers first copy a positive
 * SubDBConfigID from packrequest.Head into the request's DBID and then stamp IsUsingDBAccess, so
 * the database choice travels inside the request object. Two handlers branch, one on a payment
 * channel code and one on a push type; the push handler starts a background meter sync after the
 * reply is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using Newtonsoft.Json;
using Obtelix.O2O;
using Obtelix.O2O.BLL;
using Obtelix.O2O.Entity;
using SydeBex.BLL.Interface;
using SydeBex.Entity.Interface;
using Newtonsoft.Json.Linq;
using ObteLix.Pay.bll;
using Server = SydeBex;

namespace SydeBex
{
    /// <summary>
    /// 数据包类
    /// </summary>
    public partial class Package
    {
        #region 青岛收费功能模块接口


        /// <summary>
        /// 收钱吧扫码支付
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AllinpayScanQr_QW(long UserID, string DataJson, int specialPermission)
        {
            // The payload is parsed first as the scan-QR entity only so PayChannelCode can be
            // read; the choice of which ChargeBll method runs depends on that single field.
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.AllinpayScanQrEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AllinpayScanQrEntity>(DataJson);
            // The comparison is exact and case-sensitive, so only the value "EsayPayParseQr" takes
            // the parse-QR branch; any other channel code, for example "EsayPayparseqr", goes to
            // AllinpayScanQr_QW.
            if (PublicFuction.CNullToStr(model.PayChannelCode) != "EsayPayParseQr")
            {
                packresponse.Data = bllCharge.AllinpayScanQr_QW(model, IsUsingDBAccess);
                // Response has to be serialized after Data is assigned, because serialization
                // takes a snapshot of packresponse at this moment; later changes to Data would not
                // reach Response.
                Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
            }
            else
            {
                // The same DataJson is parsed a second time into the parse-QR request type, so
                // fields that the scan-QR entity does not declare still reach EsayPayParseQr. Both
                // branches pass IsUsingDBAccess as a separate argument rather than on the model.
                SydeBex.Entity.Charge.EsayPayParseQrRequestEntity model2 =
                    JsonConvert.DeserializeObject<SydeBex.Entity.Charge.EsayPayParseQrRequestEntity>(DataJson);

                packresponse.Data = bllCharge.EsayPayParseQr(model2, IsUsingDBAccess);
                Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
            }

        }

        /// <summary>
        /// 收钱吧银行卡预下单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AllinpayPreCreate_QW(long UserID, string DataJson, int specialPermission)
        {
            //收钱吧银行卡预下单接口
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            // The pre-create handlers differ only in which ChargeBll method they call. All four
            // deserialize the same AllinpayPreCreateEntity shape, so one payload format serves the
            // _QW, _YL, _YLOrder and _GD variants.
            SydeBex.Entity.Charge.AllinpayPreCreateEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AllinpayPreCreateEntity>(DataJson);
            packresponse.Data = bllCharge.AllinpayPreCreate_QW(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }
        /// <summary>
        /// 悦盈微信支付宝预下单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AllinpayPreCreate_YL(long UserID, string DataJson, int specialPermission)
        {
            //收钱吧悦盈微信支付宝预下单接口
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.AllinpayPreCreateEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AllinpayPreCreateEntity>(DataJson);
            packresponse.Data = bllCharge.AllinpayPreCreate_YL(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// 悦盈微信支付宝线上预下单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AllinpayPreCreate_YLOrder(long UserID, string DataJson, int specialPermission)
        {
            //线上悦盈创建收银台收款
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.AllinpayPreCreateEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AllinpayPreCreateEntity>(DataJson);
            packresponse.Data = bllCharge.AllinpayPreCreate_YLOrder(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// Follows the same flow as the other pre-create handlers but is routed to
        /// AllinpayPreCreate_GD, and whatever ChargeBll returns is stored unchanged in
        /// packresponse.Data.
        /// </summary>
        public void AllinpayPreCreate_GD(long UserID, string DataJson, int specialPermission)
        {
            //线上创建 收银台收款,广东银联二维码（获取调起收银台 的链接）
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.AllinpayPreCreateEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AllinpayPreCreateEntity>(DataJson);
            packresponse.Data = bllCharge.AllinpayPreCreate_GD(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }


        /// <summary>
        /// 收钱吧查询订单状态
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryOrderStatus_QW(long UserID, string DataJson, int specialPermission)
        {
            //收钱吧银行卡查询订单状态
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            // For the order status lookup, the model is passed exactly as deserialized, with
            // IsUsingDBAccess as a second argument, and the ChargeBll result becomes the response
            // data without being wrapped.
            SydeBex.Entity.Charge.QueryOrderStatusEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.QueryOrderStatusEntity>(DataJson);
            packresponse.Data = bllCharge.QueryOrderStatus_QW(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }


        /// <summary>
        /// 查询收费信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EasyChargeChangingGuard_QW(long UserID, string DataJson, int specialPermission)
        {
            // The request is amended in place before the query. A positive SubDBConfigID in the
            // packet head overrides any DBID sent in the JSON: a head value of 7 with a body DBID
            // of 2 gives DBID 7, while a head value of 0 leaves DBID 2 untouched.
            SydeBex.Entity.Charge.ChangingGuardE_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ChangingGuardE_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            // UsingDBAccess is set after the DBID override and before GetChanging_QW because the
            // ChangingGuard call receives both values only through the request object, not as
            // parameters.
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.ChangingGuardE_QW>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetChanging_QW(requestC);
            // The amended request, with DBID and UsingDBAccess filled in, is stored back on
            // packrequest.Data. Among the ChangingGuard handlers in this class, only this one does
            // so.
            packrequest.Data = requestC;
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.ChangingGuardE_QW>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// 艾佩预下单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AiPayPreCreate_YT(long UserID, string DataJson, int specialPermission)
        {
            // Uses the same single-call pattern as the Allinpay handlers: the authorization entity
            // and IsUsingDBAccess go to AiPayPreCreate_YT, and its result is stored as is.
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.AiPayPreCreateAuthEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AiPayPreCreateAuthEntity>(DataJson);
            packresponse.Data = bllCharge.AiPayPreCreate_YT(model, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// Returns the ResponseData produced by UpdateCustomerInfo_QW directly instead of building
        /// a list response, so the result code and message come entirely from ChangingGuard.
        /// </summary>
        public void UpdateCustomerInfo_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.CustomerInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.CustomerInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            ResponseData result = new SydeBex.BLL.Charge.ChangingGuard().UpdateCustomerInfo_QW(requestC);
            packresponse.Data = result;
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包

        }


        /// <summary>
        /// Shares CustomerInfo_QW_Req with UpdateCustomerInfo_QW, so the same payload shape either
        /// reads or updates depending on which of the two handlers receives it.
        /// </summary>
        public void GetCustomerInfo_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.CustomerInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.CustomerInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.CustomerInfo_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetCustomerInfo_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.CustomerInfo_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }


        /// <summary>
        /// A read handler in the ChangingGuard pattern: DBID override, UsingDBAccess stamp, query,
        /// then the returned list is passed through GetResponseData before being stored.
        /// </summary>
        public void GetHouseInfo_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.HouseInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.HouseInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.HouseInfo_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetHouseInfo_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.HouseInfo_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// ChangingGuard.NCBillUnlock reports its outcome through a string. A result that compares
        /// equal to the empty string after CNullToStr yields code "100". Any other text is treated
        /// as the failure reason, so "locked" becomes code "-100" with the message "解锁失败：locked".
        /// </summary>
        public void NCBillUnlock(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.NCBillInfo requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.NCBillInfo>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            string result = new SydeBex.BLL.Charge.ChangingGuard().NCBillUnlock(requestC);
            ResponseData resp = new ResponseData();
            if (result.CNullToStr() == "")
            {
                resp.NWRespCode = "100";
                resp.NWErrMsg = "解锁成功";
            }
            else
            {
                resp.NWRespCode = "-100";
                resp.NWErrMsg = "解锁失败：" + result;
            }
            packresponse.Data = resp;
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包

        }
        /// <summary>
        /// Bill list query. GetBillDetail_QW below takes the same BillInfo_QW_Req but asks
        /// ChangingGuard for detail rows instead.
        /// </summary>
        public void GetBill_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.BillInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.BillInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.BillInfo_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetBillInfo_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.BillInfo_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// The request shape matches the bill list handler, but the rows come back as
        /// BillInfoDetail_QW_Rsp, so only the response type differs between the two handlers.
        /// </summary>
        public void GetBillDetail_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.BillInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.BillInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.BillInfoDetail_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetBillInfoDetail_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.BillInfoDetail_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// External info list query. GetCustomerExternalInfoDetail_QW reuses ExternalInfo_QW_Req
        /// for its detail query, while UnBindExternalInfo_QW uses its own request type.
        /// </summary>
        public void GetCustomerExternalInfo_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.ExternalInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ExternalInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.ExternalInfo_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetExternalInfo_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.ExternalInfo_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// A save handler. After the usual DBID override and UsingDBAccess stamp, whatever
        /// SaveCustomerWeChat returns is placed in packresponse.Data without going through
        /// GetResponseData.
        /// </summary>
        public void AddCustomerWECHAT(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.AddCustomerWeChatClasss requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.AddCustomerWeChatClasss>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = new SydeBex.BLL.Charge.ChangingGuard().SaveCustomerWeChat(requestC);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// The detail variant of the external info query. It shares the request type with the list
        /// handler above and returns ExternalInfoDetail_QW_Rsp rows.
        /// </summary>
        public void GetCustomerExternalInfoDetail_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.ExternalInfo_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ExternalInfo_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.ExternalInfoDetail_QW_Rsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetExternalInfoDetail_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.ExternalInfoDetail_QW_Rsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// Unbind results come back as a list of UnBind_QW_Rep and are wrapped with GetResponseData
        /// like the read queries. The update and unlock handlers instead return a bare
        /// ResponseData.
        /// </summary>
        public void UnBindExternalInfo_QW(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.UnBind_QW_Req requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.UnBind_QW_Req>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.UnBind_QW_Rep>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().UnBindExternalInfo_QW(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.UnBind_QW_Rep>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// GetQWChargeInfo and GetAdditionRateWECHAT deserialize the same QWChargeInfoReq; only the
        /// ChangingGuard method and the response row type differ between them.
        /// </summary>
        public void GetQWChargeInfo(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.QWChargeInfoReq requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.QWChargeInfoReq>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.QWChargeInfoRsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetQWChargeInfo(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.QWChargeInfoRsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void GetAdditionRateWECHAT(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.QWChargeInfoReq requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.QWChargeInfoReq>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.QWAdditionRateRsp>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetQWAdditionRate(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.QWAdditionRateRsp>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }


        /// <summary>
        /// Even this database lookup applies the head's SubDBConfigID override first, so a positive
        /// head value is already in DBID when GetDBID runs.
        /// </summary>
        public void GetDBID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.Charge.DBRequest requestC;
            requestC = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.DBRequest>(DataJson);
            //客户子系统配置：数据库信息
            if (packrequest.Head.SubDBConfigID.CNullToInt() > 0)
            {
                requestC.DBID = packrequest.Head.SubDBConfigID;
            }
            requestC.UsingDBAccess = IsUsingDBAccess;
            List<SydeBex.Entity.Charge.DBResponse>
            listHouseInfo = new SydeBex.BLL.Charge.ChangingGuard().GetDBID(requestC);
            packresponse.Data = GetResponseData<SydeBex.Entity.Charge.DBResponse>(listHouseInfo);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// 项目收款收入排行
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ProjectIncome(long UserID, string DataJson, int specialPermission)
        {
            // Here the database access flag is written onto the model instead of being passed as
            // an argument, because GetProjectIncome takes only the model. NCCheckBill and
            // NCClosing below follow the same form.
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.ProjectIncomeEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ProjectIncomeEntity>(DataJson);
            model.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = bllCharge.GetProjectIncome(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// NC对账账单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void NCCheckBill(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.NCCheckEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.NCCheckEntity>(DataJson);
            model.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = bllCharge.NCCheckBill(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// 应征封账判断
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void NCClosing(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.NCCheckEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.NCCheckEntity>(DataJson);
            model.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = bllCharge.NCClosing(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// 收银后付和支付处理
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ICIPCheck(long UserID, string DataJson, int specialPermission)
        {
            // ICIPCheck, NCBankWaterBill and NCCompanyCustomer hand the model to ChargeBll exactly
            // as deserialized. Neither IsUsingDBAccess nor the SubDBConfigID override is applied
            // in these handlers.
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.ICIPCheckEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ICIPCheckEntity>(DataJson);
            packresponse.Data = bllCharge.ICIPCheck(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }
        /// <summary>
        /// 银行流水账单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void NCBankWaterBill(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.NCBankWaterBillEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.NCBankWaterBillEntity>(DataJson);
            packresponse.Data = bllCharge.NCBankWaterBill(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// NC每月客户应收
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void NCCompanyCustomer(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.NCCompanyCustomerEntity model =
                JsonConvert.DeserializeObject<SydeBex.Entity.Charge.NCCompanyCustomerEntity>(DataJson);
            packresponse.Data = bllCharge.NCCompanyCustomer(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }


        #endregion 青岛收费功能模块接口


        #region 客户服务功能模块接口
        #region 服务管理

        /// <summary>
        /// 获取片区楼栋层列表
        /// </summary>
        public void GetAreaLevelList(long UserID, string DataJson, int specialPermission)
        {
            // The repair business object receives the caller's UserID together with the area
            // filter model. This and CheckMeterCharge are the only handlers here that pass UserID
            // on.
            SydeBex.BLL.CRM.ServiceManagement.ServiceRepair bllRepair = new Server.BLL.CRM.ServiceManagement.ServiceRepair();
            SydeBex.Entity.CRM.ServiceManagement.AreaListE model = JsonConvert.DeserializeObject<SydeBex.Entity.CRM.ServiceManagement.AreaListE>(DataJson);
            packresponse.Data = bllRepair.GetAreaLevelList(model, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion
        #endregion

        #region 客户模块


        public void CustomerInfoQuery(long UserID, string DataJson, int specialPermission)
        {
            // Only five fields of the query entity are used: Keyword, PrecinctID, HouseID,
            // PageSize and CurrentPage, passed positionally in that order. The paging values go
            // through without any checks in this method.
            SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);

            SydeBex.BLL.Customer bllCustomer = new SydeBex.BLL.Customer();

            NSList<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerE> listCustomer = bllCustomer.CustomerInfoQuery(request.Keyword, request.PrecinctID, request.HouseID, request.PageSize, request.CurrentPage);

            // The parsed query is kept on packrequest.Data, and the paged NSList result, converted
            // by GetResponseData, goes into packresponse.Data.
            packrequest.Data = request;
            packresponse.Data = GetResponseData<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerE>(listCustomer);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        #endregion

        #region 停车云平台

        public void SaveCarToken(long UserID, string DataJson, int specialPermission)
        {
            // The parking-cloud handlers use ChargeParkingCloudBll and pass only the deserialized
            // model, with no database access flag and no DBID override.
            SydeBex.BLL.Charge.ChargeParkingCloudBll bllCharge = new SydeBex.BLL.Charge.ChargeParkingCloudBll();
            SydeBex.Entity.Charge.CarTokenEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.CarTokenEntity>(DataJson);
            packresponse.Data = bllCharge.SaveCarToken(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包

        }
        public void GetCarOrderInfo(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeParkingCloudBll bllCharge = new SydeBex.BLL.Charge.ChargeParkingCloudBll();
            SydeBex.Entity.Charge.CarOrderEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.CarOrderEntity>(DataJson);
            packresponse.Data = bllCharge.GetCarOrderInfo(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包

        }
        public void ParkingCloudPay(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeParkingCloudBll bllCharge = new SydeBex.BLL.Charge.ChargeParkingCloudBll();
            SydeBex.Entity.Charge.ParkingCloudPayEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ParkingCloudPayEntity>(DataJson);
            packresponse.Data = bllCharge.ParkingCloudPay(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        /// <summary>
        /// BillInfoSearch, ReceivablesSearch, GetBillNumHistory and ChargeRateSearch are thin
        /// ChargeBll pass-throughs: one model goes in and the BLL result is stored as is.
        /// </summary>
        public void BillInfoSearch(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.BillInfoSearchEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.BillInfoSearchEntity>(DataJson);
            packresponse.Data = bllCharge.BillInfoSearch(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void ReceivablesSearch(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.ReceivablesSearchEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ReceivablesSearchEntity>(DataJson);
            packresponse.Data = bllCharge.ReceivablesSearch(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void GetBillNumHistory(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.BillNumHistoryEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.BillNumHistoryEntity>(DataJson);
            packresponse.Data = bllCharge.GetBillNumHistory(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void ChargeRateSearch(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.ChargeRateSearchEntity model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.ChargeRateSearchEntity>(DataJson);
            packresponse.Data = bllCharge.ChargeRateSearch(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }




        #endregion

        /// <summary>
        /// A push-verification handler. It replies with success only when PushType is 1, and on
        /// success starts a meter data sync that runs after the reply has already been serialized.
        /// </summary>
        public void System_MessagePush(long UserID, string DataJson, int specialPermission)
        {

            // Only CR-LF pairs are removed before JObject.Parse; a lone "\n" or "\r" is left in
            // the text.
            DataJson = DataJson.Replace("\r\n", "");
            JObject jo = JObject.Parse(DataJson);
            // SelectToken returns null when PushType is absent, so ToString then throws and no
            // response is built. A present value such as "1" or the number 1 both yield the string
            // "1".
            string str = jo.SelectToken("PushType").ToString();
            ResponseData content = new ResponseData();
            // The PushType text goes through CNullToInt and must equal 1. For example, "2" gives
            // code "-100", and the sync below is not started.
            if (str.CNullToInt() == 1)
            {
                content.NWRespCode = "100";
                content.NWErrMsg = "验证成功";
            }
            else
            {
                content.NWRespCode = "-100";
                content.NWErrMsg = "验证失败，没有收到消息!";
            }
            packresponse.Data = content;
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果

            // The check reuses the code set above rather than reading PushType again. Because
            // Response was serialized first, the returned packet never waits on SyncMeterData.
            if (content.NWRespCode == "100")
            {
                Action ac = () => new WyglClass.Charge.MeterSync().SyncMeterData(IsUsingDBAccess);
                // Delegate BeginInvoke with no callback and no state runs SyncMeterData on a
                // thread-pool thread. Nothing here waits for it, so its outcome has no effect on
                // this response.
                ac.BeginInvoke(null, null);
            }

        }
        public void CheckMeterCharge(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            // Json.NET's DataTable converter expects DataJson to be a JSON array of row objects,
            // with the columns taken from the row properties. The table is then passed with UserID
            // and IsUsingDBAccess to CheckMeterCharge.
            DataTable MeterNumberDT = JsonConvert.DeserializeObject<DataTable>(DataJson);
            packresponse.Data = bllCharge.CheckMeterCharge(MeterNumberDT, UserID, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void GetRentContractList(long UserID, string DataJson, int specialPermission)
        {
            // The rent contract list and detail handlers pass their request models straight to
            // ChargeBll, with no database access flag.
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.RentContractListRequest model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.RentContractListRequest>(DataJson);
            packresponse.Data = bllCharge.GetRentContractList(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void GetRentContractDetail(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Charge.ChargeBll bllCharge = new SydeBex.BLL.Charge.ChargeBll();
            SydeBex.Entity.Charge.RentContractDetailRequest model = JsonConvert.DeserializeObject<SydeBex.Entity.Charge.RentContractDetailRequest>(DataJson);
            packresponse.Data = bllCharge.GetRentContractDetail(model);
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }

        public void MeterAdd(long UserID, string DataJson, int specialPermission)
        {
            // MeterSync parses the raw DataJson itself, so this handler defines no request type.
            // Each returned item is copied into resp.Record, giving one record per item in the
            // order returned.
            WyglClass.Charge.MeterSync meterSync = new WyglClass.Charge.MeterSync();
            var response = meterSync.MeterAdd(DataJson);
            ResponseData resp = new ResponseData();
            resp.Record = new List<Object>();
            foreach (var item in response)
            {
                resp.Record.Add(item);
            }
            // resp is placed on packresponse.Data before its code and message are set. Both are
            // set before the serialization below, and that serialization is what ends up in
            // Response.
            packresponse.Data = resp;
            // The overall code is "-100" if any item's RetCode is not "0", and "0" otherwise. For
            // example, RetCodes "0" and "3" give "-100", and an empty result gives "0" because Any
            // is false. Success is "0" here, unlike the "100" used by other handlers in this
            // class.
            resp.NWRespCode = (response.Any(x => x.RetCode != "0")) ? "-100" : "0";
            resp.NWErrMsg = "";
            Response = JsonConvert.SerializeObject(packresponse); //将返回结果打包
        }
    }
}
