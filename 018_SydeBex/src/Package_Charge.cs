/*
 * Request handlers for charging, payment, customer-billing and feedback commands on the partial
 * Package class. Each handler receives the caller's UserID, a JSON body and a permission value. It
 * parses the body into a request entity and hands the entity to a ChargeBll, PayBll or other
 * business object. It then stores the result in packresponse.Data and serializes packresponse into
 * Response. Many handlers first let the request head's SubDBConfigID replace the entity's DBID and
 * copy the package's IsUsingDBAccess flag onto it, so the header and package settings win over the
 * body. A few handlers add steps of their own, such as QueryCharge, ChargePrePaymentSave,
 * QueryChargePaid and GetServerInfo.
 */
using SydeBex.BLL;
using SydeBex.Entity;
using System;
using SydeBex.BLL.Charge;
using SydeBex.Entity.Charge;
using Newtonsoft.Json;
using ServiceLib;
using ServiceLib.Entity;
using COSystemLib.Base;
using Obtelix;
using SydeBex.Entity.Pay;
using SydeBex.BLL.Pay;
using ObteLix.PayInterface.Entity;
using OrderEntity = ObteLix.PayInterface.Entity.OrderEntity;
using SydeBex.BLL.CRM.ServiceManagement;
using Newtonsoft.Json.Linq;

namespace SydeBex
{
    partial class Package
    {
        #region 查询收费

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryCharge(long UserID, string DataJson, int specialPermission)
        {

            // QueryCharge is the only handler that edits the raw JSON text before deserializing
            // it. After that it takes the common route: apply the head's sub-database id, set the
            // access flag, then call ChargeBll.QueryCharge.
            ChargeBll oChargeBll = new ChargeBll();
            //Boss系统里的Bug处理!!!
            if (!string.IsNullOrEmpty(DataJson))
            {
                // Each Replace turns an empty CustomerID or ChargeBundleID string into "0", so
                // {"CustomerID":""} becomes {"CustomerID":"0"} before Json.NET reads it. The four
                // calls cover each key written with no space or with exactly one space after the
                // colon. Other spacing, such as two spaces or a tab, passes through unchanged.
                // Keys that already hold a value, or are absent, are not touched.
                DataJson = DataJson.Replace("\"CustomerID\":\"\"", "\"CustomerID\":\"0\"");
                DataJson = DataJson.Replace("\"ChargeBundleID\":\"\"", "\"ChargeBundleID\":\"0\"");
                DataJson = DataJson.Replace("\"CustomerID\": \"\"", "\"CustomerID\": \"0\"");
                DataJson = DataJson.Replace("\"ChargeBundleID\": \"\"", "\"ChargeBundleID\": \"0\"");
            }
            //从客户终端传回的JOSN数据
            QueryChargeEntity oQueryChargeEntity = JsonConvert.DeserializeObject<QueryChargeEntity>(DataJson);
            // The head's SubDBConfigID takes precedence over any DBID in the body, but only when
            // it converts to a value above zero. A head value of 3 sets DBID to 3, while 0 or a
            // negative value leaves the DBID that was deserialized from DataJson.
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryChargeEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            // Assigned unconditionally, so any UsingDBAccess value sent in the JSON body is
            // overwritten by the package's IsUsingDBAccess setting.
            oQueryChargeEntity.UsingDBAccess = IsUsingDBAccess;
            // The ChargeBll result becomes the whole response payload; this handler adds no
            // response code of its own.
            packresponse.Data = oChargeBll.QueryCharge(oQueryChargeEntity);

            // Writing Response is the handler's only output: the serialized packresponse,
            // including the Data just set.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 支付宝收费

        /// <summary>
        /// 查询支付宝收费标准
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void AlipayCharge(long UserID, string DataJson, int specialPermission)
        {
            // AlipayCharge and AlipayFrozen deserialize the same QueryAlipayCharge type and apply
            // the same DBID and access-flag steps. They differ only in the ChargeBll method they
            // end with, so a field added to that request type reaches both.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            QueryAlipayCharge oQueryAlipayCharge = JsonConvert.DeserializeObject<QueryAlipayCharge>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryAlipayCharge.DBID = packrequest.Head.SubDBConfigID;
            }
            oQueryAlipayCharge.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.AlipayCharge(oQueryAlipayCharge);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询支付宝收费预冻结标准
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void AlipayFrozen(long UserID, string DataJson, int specialPermission)
        {
            // Same steps as AlipayCharge, ending in ChargeBll.AlipayFrozen instead.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            QueryAlipayCharge oQueryAlipayCharge = JsonConvert.DeserializeObject<QueryAlipayCharge>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryAlipayCharge.DBID = packrequest.Head.SubDBConfigID;
            }
            oQueryAlipayCharge.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.AlipayFrozen(oQueryAlipayCharge);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 支付宝预冻结挂起
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargeHang(long UserID, string DataJson, int specialPermission)
        {
            // Unlike the Alipay query handlers, this one neither applies the head's SubDBConfigID
            // nor sets UsingDBAccess. The ChargeHangEntity reaches ChargeBll exactly as
            // deserialized.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            ChargeHangEntity oChargeHangEntity = JsonConvert.DeserializeObject<ChargeHangEntity>(DataJson);
            packresponse.Data = oChargeBll.ChargeHang(oChargeHangEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 客户端录入

        /// <summary>
        /// 客户端录入缴费记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargeEnterAccount(long UserID, string DataJson, int specialPermission)
        {
            // The caller's UserID is passed to ChargeBll along with the entry. No sub-database
            // override or access flag is applied, so the entity is used as the body built it.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            EnterAccountEntity oEnterAccountEntity = JsonConvert.DeserializeObject<EnterAccountEntity>(DataJson);
            packresponse.Data = oChargeBll.ChargeEnterAccount(oEnterAccountEntity, UserID);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 提交客户端缴费结果

        /// <summary>
        /// 提交客户端缴费结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargeResult(long UserID, string DataJson, int specialPermission)
        {

            // Submits a client payment result through the common DBID and access-flag steps.
            // ChargeBll.ChargeResult receives only the entity, not the UserID.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            QueryChargeResult oQueryChargeResult = JsonConvert.DeserializeObject<QueryChargeResult>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryChargeResult.DBID = packrequest.Head.SubDBConfigID;
            }
            oQueryChargeResult.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.ChargeResult(oQueryChargeResult);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }


        #endregion

        #region 提交缴费预打单

        /// <summary>
        /// 提交缴费预打单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargePrePaymentSearch(long UserID, string DataJson, int specialPermission)
        {
            // Follows the common sub-database and access-flag steps before handing the pre-payment
            // search to ChargeBll.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            QueryChargePrePaymentSearch oQueryChargePrePaymentSearch = JsonConvert.DeserializeObject<QueryChargePrePaymentSearch>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryChargePrePaymentSearch.DBID = packrequest.Head.SubDBConfigID;
            }
            oQueryChargePrePaymentSearch.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.ChargePrePaymentSearch(oQueryChargePrePaymentSearch);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }

        #endregion

        #region 缴费结果保存

        /// <summary>
        /// 缴费结果保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargePrePaymentSave(long UserID, string DataJson, int specialPermission)
        {
            // Unlike most handlers, this one does follow-up work after the BLL call. The save
            // itself also receives the caller's UserID.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            QueryChargePrePaymentSave oQueryChargePrePaymentSave = JsonConvert.DeserializeObject<QueryChargePrePaymentSave>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oQueryChargePrePaymentSave.DBID = packrequest.Head.SubDBConfigID;
            }
            oQueryChargePrePaymentSave.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.ChargePrePaymentSave(oQueryChargePrePaymentSave, UserID);
            // The service's charge-pay state is updated with 1 only when the save reports
            // NWRespCode "0000"; any other code leaves the service untouched. Because the DBID
            // override ran above, UpServiceChargePayById receives the head's sub-database id when
            // one was given. The update must follow the save, because it depends on the save's
            // response code.
            if (packresponse.Data.NWRespCode == "0000")
                new Service().UpServiceChargePayById(1, oQueryChargePrePaymentSave.ServicesID, oQueryChargePrePaymentSave.DBID);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }

        #endregion

        #region 扫呗缴费取消
        /// <summary>
        /// 取消缴费
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargePayCancel(long UserID, string DataJson, int specialPermission)
        {
            // Cancels a payment with the caller's UserID. No DBID override or access flag is
            // applied to the ChargeCancelEntity.
            ChargeBll oChargeBll = new ChargeBll();
            //从客户终端传回的JOSN数据
            ChargeCancelEntity oQueryChargeEntity = JsonConvert.DeserializeObject<ChargeCancelEntity>(DataJson);
            packresponse.Data = oChargeBll.ChargePayCancel(oQueryChargeEntity, UserID);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion

        #region QueryChargeDepositTotal
        /// <summary>
        /// 查询客户押金总额
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryChargeDepositTotal(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll oChargeBll = new ChargeBll();

            // Only CustomerID from the deserialized entity is used; no DBID or access flag is set
            // on it.
            ChargeDepositQueryEntity oChargeDepositQueryEntity = JsonConvert.DeserializeObject<ChargeDepositQueryEntity>(DataJson);
            // The decimal deposit total is wrapped in a ValueEntity so it can go through the
            // generic GetResponseData helper, which is called with null as its second argument.
            ValueEntity<decimal> oValue = new ValueEntity<decimal>(oChargeBll.ChargeDepositTotal(oChargeDepositQueryEntity.CustomerID));
            packresponse.Data = GetResponseData<decimal>(oValue, null);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 客户端缴费记录查询
        /// <summary>
        /// 客户端缴费记录查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryChargePaid(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll oChargeBll = new ChargeBll();

            ChargePaidQueryEntity oChargePaidQueryEntity = JsonConvert.DeserializeObject<ChargePaidQueryEntity>(DataJson);
            oChargePaidQueryEntity.UsingDBAccess = IsUsingDBAccess;
            // The paid-charge list is built with the package's access flag but without the head's
            // sub-database override.
            NSList<ChargePaidEntity> olistChargePaid = oChargeBll.QueryChargePaid(oChargePaidQueryEntity);
            packresponse.Data = GetResponseData<ChargePaidEntity>(olistChargePaid);
            // Runs after GetResponseData because that assignment replaces packresponse.Data. An
            // empty list therefore always leaves with NWRespCode "0000", whatever code
            // GetResponseData set for it.
            if (olistChargePaid.Count == 0)
            {
                packresponse.Data.NWRespCode = "0000";
            }
            Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 客户端某客户欠费记录查询
        /// <summary>
        /// 客户端某客户欠费记录查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryChargeUnPay(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll oChargeBll = new ChargeBll();
            ChargePaidQueryEntity oChargePaidQueryEntity = JsonConvert.DeserializeObject<ChargePaidQueryEntity>(DataJson);
            // Only CustomerID and PrecinctID are taken from the body. The access flag, 0 and "3"
            // are passed as fixed arguments, and no head sub-database id is applied.
            packresponse.Data = oChargeBll.QueryUnPaidChargeByCustomer(oChargePaidQueryEntity.CustomerID, oChargePaidQueryEntity.PrecinctID, IsUsingDBAccess, 0, "3");
            
            Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 在线微信扫码支付
        #region 打开微信扫码支付界面
        /// <summary>
        /// 打开微信扫码支付界面
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CallAlipay(long UserID, string DataJson, int specialPermission)
        {
            // CallAlipay goes through PayBll instead of ChargeBll. Only the access flag is set on
            // the PayEntity; its DBID stays as the body sent it.
            PayBll oPayBLL = new PayBll();
            PayEntity oPayEntity = JsonConvert.DeserializeObject<PayEntity>(DataJson);
            oPayEntity.UsingDBAccess = IsUsingDBAccess;//为了兼容存储过程查询，增加此参数
            packresponse.Data = oPayBLL.CallAlipay(oPayEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
            
        }
        #endregion

        #region PayService

        /// <summary>
        /// Creates an order through PayBll, applying the head's SubDBConfigID when above zero and
        /// the package access flag before the call.
        /// </summary>
        public void AddOrder(long UserID, string DataJson, int specialPermission)
        {
            PayBll oPayBll = new PayBll();
            // OrderEntity here is the alias for ObteLix.PayInterface.Entity.OrderEntity declared
            // in the usings, not a SydeBex entity.
            OrderEntity oOrderEntity = JsonConvert.DeserializeObject<OrderEntity>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oOrderEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            oOrderEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oPayBll.AddOrder(oOrderEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// Builds the WAP QR-code request through ChargeBll with the same DBID override and
        /// access-flag steps as the charge queries.
        /// </summary>
        public void WapQrCode(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll oChargeBLL = new ChargeBll();

            WapQrCodeRequest oWapQrCodeRequest = JsonConvert.DeserializeObject<WapQrCodeRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oWapQrCodeRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oWapQrCodeRequest.UsingDBAccess = IsUsingDBAccess;//为了兼容存储过程查询，增加此参数
            packresponse.Data = oChargeBLL.WapQrCode(oWapQrCodeRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
            
        }

        /// <summary>
        /// 支付宝当面付
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AlipayPreCreate(long UserID, string DataJson, int specialPermission)
        {
            // Shares the PayEntity request and the access-flag step with CallAlipay and
            // BarcodePay; none of the three applies the head's SubDBConfigID.
            PayBll oPayBLL = new PayBll();
            PayEntity oPayEntity = JsonConvert.DeserializeObject<PayEntity>(DataJson);
            oPayEntity.UsingDBAccess = IsUsingDBAccess;//为了兼容存储过程查询，增加此参数
            packresponse.Data = oPayBLL.AlipayPreCreate(oPayEntity);

            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// Passes IsUsingDBAccess as a separate argument instead of setting it on the entity, and
        /// applies no sub-database override.
        /// </summary>
        public void YouCuQW(long UserID, string DataJson, int specialPermission)
        { 
            ChargeBll oChargeBLL = new ChargeBll(); 
            EsayPayParseQrRequestEntity oEsayPayParseQrRequestEntity = JsonConvert.DeserializeObject<EsayPayParseQrRequestEntity>(DataJson);
            packresponse.Data = oChargeBLL.YouCuQWParseQr(oEsayPayParseQrRequestEntity,IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Same steps and request type as YouCuQW, but ends in YouCuQRQWParseQr.
        /// </summary>
        public void YouCuQRQW(long UserID, string DataJson, int specialPermission)
        { 
            ChargeBll oChargeBLL = new ChargeBll(); 
            EsayPayParseQrRequestEntity oEsayPayParseQrRequestEntity = JsonConvert.DeserializeObject<EsayPayParseQrRequestEntity>(DataJson);
            packresponse.Data = oChargeBLL.YouCuQRQWParseQr(oEsayPayParseQrRequestEntity, IsUsingDBAccess);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 支付宝、微信条码支付
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void BarcodePay(long UserID, string DataJson, int specialPermission)
        {
            // Identical in shape to AlipayPreCreate; only the PayBll method differs, ending in
            // BarcodePay.
            PayBll oPayBLL = new PayBll();
            PayEntity oPayEntity = JsonConvert.DeserializeObject<PayEntity>(DataJson);
            oPayEntity.UsingDBAccess = IsUsingDBAccess;//为了兼容存储过程查询，增加此参数
            packresponse.Data = oPayBLL.BarcodePay(oPayEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// Takes the same OrderEntity as AddOrder but skips the SubDBConfigID override, so the DBID
        /// is whatever the body sent. The access flag is still set.
        /// </summary>
        public void QueryPreCreate(long UserID, string DataJson, int specialPermission)
        {
            PayBll oPayBLL = new PayBll();
            OrderEntity oOrderEntity = JsonConvert.DeserializeObject<OrderEntity>(DataJson);
            oOrderEntity.UsingDBAccess = IsUsingDBAccess;//为了兼容存储过程查询，增加此参数
            packresponse.Data = oPayBLL.QueryPreCreate(oOrderEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);

        }

        /// <summary>
        /// The request is passed through unchanged, with neither a DBID override nor an access
        /// flag.
        /// </summary>
        public void GetOpenidAndAccessTokenFromCode(long UserID, string DataJson, int specialPermission)
        {
            PayBll oPayBLL = new PayBll();
            GetOpenidRequestEntity oGetOpenidRequestEntity = JsonConvert.DeserializeObject<GetOpenidRequestEntity>(DataJson);
            packresponse.Data = oPayBLL.GetOpenidAndAccessTokenFromCode(oGetOpenidRequestEntity);
            Response = JsonConvert.SerializeObject(packresponse);

        }
        #endregion
        #endregion

        /// <summary>
        /// 查询收费详情明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryOrderDetail(long UserID, string DataJson, int specialPermission)
        {

            // Applies the common sub-database and access-flag steps before ChargeBll looks up the
            // order detail.
            ChargeBll oChargeBll = new ChargeBll();

            ChargeOrderDetailEntity oChargeOrderDetailEntity = JsonConvert.DeserializeObject<ChargeOrderDetailEntity>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oChargeOrderDetailEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            oChargeOrderDetailEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.QueryOrderDetail(oChargeOrderDetailEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存订单的文件ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void SaveOrderFileID(long UserID, string DataJson, int specialPermission)
        {

            ChargeBll oChargeBll = new ChargeBll();

            // Saves the order's file id with the entity exactly as deserialized: no DBID override
            // and no access flag.
            SaveOrderFileIDEntity oSaveOrderFileIDEntity = JsonConvert.DeserializeObject<SaveOrderFileIDEntity>(DataJson);
            packresponse.Data = oChargeBll.SaveOrderFileID(oSaveOrderFileIDEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Unlike the other handlers, this one reads the body as a JObject and builds the
        /// VerifyEntity field by field rather than deserializing into a typed entity.
        /// </summary>
        public void GetServerInfo(long UserID, string DataJson, int specialPermission)
        {
            PayBll opayBll = new PayBll();

            // Every CRLF pair and every space is removed from the whole body, including spaces
            // inside string values, so "A B" becomes "AB". A lone "\n" or a tab is left in place.
            DataJson = DataJson.Replace("\r\n", "").Replace(" ", "");
            JObject obj = JObject.Parse(DataJson);
            // SignString, Sign and PrecinctShortName must be present, because ToString is called
            // on each token directly. SignString is stripped a second time after being read.
            string signstring = obj.SelectToken("SignString").ToString().Replace("\r\n", "").Replace(" ", "");
            string appkey = obj.SelectToken("Sign").ToString();
            string Shortname = obj.SelectToken("PrecinctShortName").ToString();
            // Only PayType is optional: a missing token defaults to "0". Any value that is present
            // must parse as an int, or int.Parse throws.
            string Paytype = obj.SelectToken("PayType") == null ? "0" : obj.SelectToken("PayType").ToString();
            // IsUsingDBAccess is converted to text and parsed back; the flag that reaches
            // verify.UsingDBAccess is the package's current value.
            string IsUsingDBStr = IsUsingDBAccess.ToString();
            IsUsingDBAccess = int.Parse(IsUsingDBStr);
            VerifyEntity verify = new VerifyEntity();
            verify.SignString = signstring;
            verify.Sign = appkey;
            verify.PrecinctShortName = Shortname;
            verify.PayType = int.Parse(Paytype);
            verify.UsingDBAccess = int.Parse(IsUsingDBStr);
            // Returns the VerifyAndGetPayInfo result as the payload; the Sign token is handed over
            // unchanged as verify.Sign.
            packresponse.Data = opayBll.VerifyAndGetPayInfo(verify);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 新增投诉
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ServiceFeedBackAdd(long UserID, string DataJson, int specialPermission)
        {

            // Feedback goes to ServiceRepair rather than a charge or pay BLL, with no DBID
            // override or access flag.
            ServiceRepair service = new ServiceRepair();
            FeedBackEntity feed = JsonConvert.DeserializeObject<FeedBackEntity>(DataJson);
            // The FeedBackAdd result is passed through GetResponseData to form the payload.
            packresponse.Data = GetResponseData(service.FeedBackAdd(feed));
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryChargeItem(long UserID, string DataJson, int specialPermission)
        {

            ChargeBll oChargeBll = new ChargeBll();
            // Both the entity and the call receive the access flag here. The trailing 0 is the
            // value that System_GetChargeStandard sets to 1.
            ChargeItemQueryEntity oChargeItemQueryEntity = JsonConvert.DeserializeObject<ChargeItemQueryEntity>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oChargeItemQueryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            oChargeItemQueryEntity.UsingDBAccess = IsUsingDBAccess;
            // Besides the entity, QueryChargeItem receives the caller's UserID, the access flag
            // again and a trailing 0.
            packresponse.Data = oChargeBll.QueryChargeItem(oChargeItemQueryEntity, UserID, IsUsingDBAccess, 0);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取已收费账单接口(统计专用)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargePaidList_QW(long UserID, string DataJson, int specialPermission)
        {

            // GetChargePaidList_QW, GetChargeDetailList_QW and GetChargeStatistics_QW all
            // deserialize ChargeDetail_QW with the same override steps. They differ only in the
            // ChargeBll method called.
            ChargeBll oChargeBll = new ChargeBll();
            ChargeDetail_QW queryEntity = JsonConvert.DeserializeObject<ChargeDetail_QW>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                queryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            queryEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.GetChargePaidList_QW(queryEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取账单种类统计接口
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetBillTitle_QW(long UserID, string DataJson, int specialPermission)
        {

            // Uses its own BillTitle_QW request type but the same DBID and access-flag steps as
            // the other _QW handlers.
            ChargeBll oChargeBll = new ChargeBll();
            BillTitle_QW queryEntity = JsonConvert.DeserializeObject<BillTitle_QW>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                queryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            queryEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.GetBillTitle_QW(queryEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        //2.5.2.23.	获取客户欠费详情（按收费标准）
        /// <summary>
        /// 获取客户欠费详情（按收费标准）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ZX00001(long UserID, string DataJson, int specialPermission)
        {
            // Despite the variable name, a plain ChargeBll is created. The request gets the common
            // DBID and access-flag steps before QueryZX00001.
            ChargeBll oChargeSolrBll = new ChargeBll();
            ZX00001Request oZX00001Request = JsonConvert.DeserializeObject<ZX00001Request>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oZX00001Request.DBID = packrequest.Head.SubDBConfigID;
            }
            oZX00001Request.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeSolrBll.QueryZX00001(oZX00001Request);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 添加收费账单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargeDetailAdd(long UserID, string DataJson, int specialPermission)
        {

            // Adds a charge bill after applying the head's sub-database id when above zero and the
            // package access flag.
            ChargeBll oChargeBll = new ChargeBll();
            ChargeDetailAddRequest oChargeDetailAddRequest = JsonConvert.DeserializeObject<ChargeDetailAddRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oChargeDetailAddRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oChargeDetailAddRequest.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.ChargeDetailAdd(oChargeDetailAddRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 删除收费账单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void ChargeDetailDelete(long UserID, string DataJson, int specialPermission)
        {

            // Mirrors ChargeDetailAdd with the delete request type and
            // ChargeBll.ChargeDetailDelete.
            ChargeBll oChargeBll = new ChargeBll();
            ChargeDetailDeleteRequest oChargeDetailDeleteRequest = JsonConvert.DeserializeObject<ChargeDetailDeleteRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oChargeDetailDeleteRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oChargeDetailDeleteRequest.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.ChargeDetailDelete(oChargeDetailDeleteRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 修改客户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CustomerModify(long UserID, string DataJson, int specialPermission)
        {

            // Customer edits go through ChargeBll with the common DBID override and access-flag
            // steps.
            ChargeBll oChargeBll = new ChargeBll();
            CustomerModifyRequest oCustomerModifyRequest = JsonConvert.DeserializeObject<CustomerModifyRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oCustomerModifyRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oCustomerModifyRequest.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.CustomerModify(oCustomerModifyRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 删除客户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void CustomerDelete(long UserID, string DataJson, int specialPermission)
        {

            // Mirrors CustomerModify with the delete request type and ChargeBll.CustomerDelete.
            ChargeBll oChargeBll = new ChargeBll();
            CustomerDeleteRequest oCustomerDeleteRequest = JsonConvert.DeserializeObject<CustomerDeleteRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oCustomerDeleteRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oCustomerDeleteRequest.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.CustomerDelete(oCustomerDeleteRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        //2.5.2.24.	获取客户账务明细
        /// <summary>
        /// 获取客户账务明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ZX00002(long UserID, string DataJson, int specialPermission)
        {
            // Same steps as ZX00001, with the ZX00002 request type and QueryZX00002.
            ChargeBll oChargeSolrBll = new ChargeBll();
            ZX00002Request oZX00002Request = JsonConvert.DeserializeObject<ZX00002Request>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oZX00002Request.DBID = packrequest.Head.SubDBConfigID;
            }
            oZX00002Request.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeSolrBll.QueryZX00002(oZX00002Request);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Looks up a value by precinct name through ChargeBll after the common DBID override and
        /// access-flag steps.
        /// </summary>
        public void GetSaltByPrecinctName(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll oChargeSolrBll = new ChargeBll();
            GetSaltRequest  oGetSaltRequest = JsonConvert.DeserializeObject<GetSaltRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oGetSaltRequest.DBID = packrequest.Head.SubDBConfigID;
            }
            oGetSaltRequest.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeSolrBll.QueryGetSaltByPrecinctName(oGetSaltRequest);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 银河新增二三档渠道标识
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void YinHeWmpPay(long UserID, string DataJson, int specialPermission)
        {
            // Passes the YinHePayRequest to ChargeBll.YinHeWmpPay after the common DBID override
            // and access-flag steps.
            ChargeBll oChargeSolrBll = new ChargeBll();
            YinHePayRequest request = JsonConvert.DeserializeObject<YinHePayRequest>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                request.DBID = packrequest.Head.SubDBConfigID;
            }
            request.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeSolrBll.YinHeWmpPay(request);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 获取已收费账单接口(运营统计专用)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeDetailList_QW(long UserID, string DataJson, int specialPermission)
        {
            // Same request type and steps as GetChargePaidList_QW, ending in
            // GetChargeDetailList_QW.
            ChargeBll oChargeBll = new ChargeBll();
            ChargeDetail_QW queryEntity = JsonConvert.DeserializeObject<ChargeDetail_QW>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                queryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            queryEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.GetChargeDetailList_QW(queryEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取账单种类统计接口(运营统计专用)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeStatistics_QW(long UserID, string DataJson, int specialPermission)
        {
            // Same request type and steps as GetChargePaidList_QW, ending in
            // GetChargeStatistics_QW.
            ChargeBll oChargeBll = new ChargeBll();
            ChargeDetail_QW queryEntity = JsonConvert.DeserializeObject<ChargeDetail_QW>(DataJson);
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                queryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            queryEntity.UsingDBAccess = IsUsingDBAccess;
            packresponse.Data = oChargeBll.GetChargeStatistics_QW(queryEntity);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void System_GetChargeStandard(long UserID, string DataJson, int specialPermission)
        {

            ChargeBll oChargeBll = new ChargeBll();
            ChargeItemQueryEntity oChargeItemQueryEntity = JsonConvert.DeserializeObject<ChargeItemQueryEntity>(DataJson);
            // This handler applies the head's SubDBConfigID only when it is above zero, as
            // elsewhere, so a zero head value keeps the DBID in the body. The final argument to
            // QueryChargeItem is 1 here and 0 in QueryChargeItem, so the two handlers reach the
            // same query with a different last argument.
            if (PublicFuction.CNullToInt(packrequest.Head.SubDBConfigID) > 0)
            {
                oChargeItemQueryEntity.DBID = packrequest.Head.SubDBConfigID;
            }
            // Unlike QueryChargeItem, the entity's UsingDBAccess is not assigned here; the flag
            // reaches the query only as the separate IsUsingDBAccess argument.
            packresponse.Data = oChargeBll.QueryChargeItem(oChargeItemQueryEntity, UserID, IsUsingDBAccess, 1);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户端临时缴费记录(已弃用)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeTemporaryPaymentSearch(long UserID, string DataJson, int specialPermission)
        {
            // The temporary-payment search is passed through as deserialized, with no DBID
            // override or access flag.
            ChargeBll oChargeBll = new ChargeBll();
            QueryChargePaymentTempSearch oQueryChargePaymentTempSearch = JsonConvert.DeserializeObject<QueryChargePaymentTempSearch>(DataJson);
            packresponse.Data = oChargeBll.ChargeTemporaryPaymentSearch(oQueryChargePaymentTempSearch);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }

        public void GetChargeSumbyExpressions(long UserID, string DataJson, int specialPermission)
        {
            // The request is handed to ChargeBll.GetChargeSumbyExpressions as deserialized,
            // without a sub-database override or access flag.
            ChargeBll oChargeBll = new ChargeBll();
            GetChargeSumbyExpressionsRequestEntity request = JsonConvert.DeserializeObject<GetChargeSumbyExpressionsRequestEntity>(DataJson);
            packresponse.Data = oChargeBll.GetChargeSumbyExpressions(request);
            
            Response = JsonConvert.SerializeObject(packresponse);
        }
    }
}
