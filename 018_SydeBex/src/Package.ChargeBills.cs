/*
 * Exposes charge, billing, deposit, reminder, invoice-title and payment operations as request
 * handlers on the shared Package packet. Each handler deserializes the DataJson string into an
 * operation-specific request entity with Newtonsoft.Json, hands it to a business object such as
 * ChargeBll, PayBll, ChargeOrder, ChargeDetail or ChargeReminderBll, and serializes packresponse
 * into Response. Some handlers first stamp the entity with IsUsingDBAccess, or with a sub-database
 * ID taken from packrequest.Head.SubDBConfigID. Every handler works on the instance's packrequest,
 * packresponse and Response, so each must write packresponse.Data before it overwrites Response.
 * specialPermission is never read, and UserID is read only by ChargeDetailOperationByOrder.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;
using SydeBex.BLL;
using SydeBex.BLL.Charge;
using SydeBex.BLL.Pay;
using ObteLix.PayInterface.Entity;
using SydeBex.Entity.Charge;
using COSystemLib.Base;

namespace SydeBex
{
    /// <summary>
    /// 服务端通讯包结构，用于接收移动端接口的Json格式参数和封装对应响应结果为Json格式
    /// </summary>
    public partial class Package
    {
        /// <summary>
        /// 获取应收汇总列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeOrderList(Int64 UserID, string DataJson, int specialPermission)
        {
            // A fresh ChargeBll is built for this one call. The list query carries the
            // IsUsingDBAccess value on the entity itself rather than as a separate argument, and
            // ChargeBll.ChargeOrderList's return value goes into packresponse.Data without any
            // GetResponseData wrapping.
            ChargeBll charge = new ChargeBll();
            // If DataJson is the JSON literal null, DeserializeObject returns null, and the next
            // line throws NullReferenceException before any business call is made. The same holds
            // for every handler in this file that writes a property on pack right after
            // deserializing.
            ChargeOrderListEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeOrderListEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.ChargeOrderList(pack);
            // Response is built from the whole packresponse object, so this must come after Data
            // is assigned. Serializing earlier would send whatever Data the shared packet held
            // before this handler ran.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 续单作废应收账单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeOrderCancel(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeBll charge = new ChargeBll();
            ChargeOrderDetailEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeOrderDetailEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;//是否使用数据库访问
            // The head's sub-database ID replaces the DBID from the JSON only when it converts to
            // an integer above zero, and the raw head value is copied, not the converted integer.
            // For example, a head value converting to 5 sets DBID to that value, while one
            // converting to 0 leaves the JSON's DBID as it was.
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            // Both flags are set before this call, so ChargeBll.ChargeOrderCancel sees the final
            // UsingDBAccess and DBID. Its result reaches the client unwrapped.
            this.packresponse.Data = charge.ChargeOrderCancel(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 帐单支付-支付宝退款
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AlipayRefund(Int64 UserID, string DataJson, int specialPermission)
        {
            // The refund goes through PayBll with an OrderEntity instead of ChargeBll. No
            // sub-database ID from the request head is applied, so DBID stays as the JSON supplied
            // it.
            PayBll payBll = new PayBll();
            OrderEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<OrderEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            // PayBll.AlipayRefund's result is assigned to Data directly, with the same
            // serialize-last step as the other handlers.
            this.packresponse.Data = payBll.AlipayRefund(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 打印前应收帐单询问（APPSearchBeforePrintYS中的子方法）V1.5修改返回类型升级为ReturnCode格式
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AppPrintBillNo(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeBll charge = new ChargeBll();
            ChargeOrderDetailEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeOrderDetailEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            // This follows the same head-over-JSON rule as ChargeOrderCancel: only a head ID
            // converting to a value above zero replaces DBID.
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            // The print-check result from ChargeBll.AppPrintBillNo is placed straight into Data,
            // after both UsingDBAccess and the optional DBID have been applied.
            this.packresponse.Data = charge.AppPrintBillNo(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 更改打印状态
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeOrderPrint(Int64 UserID, string DataJson, int specialPermission)
        {
            // This handler sets neither UsingDBAccess nor DBID, and it calls ChargeOrder.GetPrint
            // directly instead of going through ChargeBll.
            ChargeOrderE_PrintIn printpack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeOrderE_PrintIn>(DataJson);
            List<ChargeOrderE_PrintOut> result = new ChargeOrder().GetPrint(printpack);
            // The parsed request is stored on packrequest.Data only after GetPrint returns, so
            // later readers of the request packet see the entity as it stood after the call.
            this.packrequest.Data = printpack;
            // The list reaches Data only through GetResponseData<ChargeOrderE_PrintOut>, not as
            // the raw list that the ChargeBll handlers assign.
            this.packresponse.Data = GetResponseData<ChargeOrderE_PrintOut>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 删除应收记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DeleteChargeDetail(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deleting receivable records takes a DeleteChargeDetailEntity. Before
            // ChargeBll.DeleteChargeDetail runs, it gets the same UsingDBAccess flag and optional
            // head DBID as the cancel and print-check handlers.
            ChargeBll charge = new ChargeBll();
            DeleteChargeDetailEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<DeleteChargeDetailEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            // DBID changes only when the head ID converts to a value above zero. Otherwise the
            // deletion uses whatever DBID the JSON carried.
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            this.packresponse.Data = charge.DeleteChargeDetail(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 再次录入-查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void BillInputAgain(Int64 UserID, string DataJson, int specialPermission)
        {
            // No UsingDBAccess flag or sub-database ID is set here, so BillInputAgainRequestEntity
            // reaches ChargeBll.BillInputAgain exactly as it was deserialized.
            ChargeBll charge = new ChargeBll();
            BillInputAgainRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<BillInputAgainRequestEntity>(DataJson);
            this.packresponse.Data = charge.BillInputAgain(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取应收缴费支付参数设置
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetPaySetting(Int64 UserID, string DataJson, int specialPermission)
        {
            // Reading payment settings applies UsingDBAccess but not the head sub-database ID, so
            // any DBID comes only from the JSON.
            ChargeBll charge = new ChargeBll();
            PaySettingEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<PaySettingEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.GetPaySetting(pack);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 放  出-查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeEasyRate(Int64 UserID, string DataJson, int specialPermission)
        {
            // The rate query builds a ChargeEasyRateEntity with both the access flag and the
            // optional head DBID before calling ChargeBll.ChargeEasyRate.
            ChargeBll charge = new ChargeBll();
            ChargeEasyRateEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeEasyRateEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            this.packresponse.Data = charge.ChargeEasyRate(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 放  出-保存
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeEasyPaid(Int64 UserID, string DataJson, int specialPermission)
        {
            // The paid-save path mirrors ChargeEasyRate: it uses the same flag and DBID steps but
            // a ChargeEasyPaidEntity and ChargeBll.ChargeEasyPaid.
            ChargeBll charge = new ChargeBll();
            ChargeEasyPaidEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeEasyPaidEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            this.packresponse.Data = charge.ChargeEasyPaid(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 放出查询单个预存款 ChargeResultDeposit
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeResultDeposit(Int64 UserID, string DataJson, int specialPermission)
        {
            // The single-deposit query uses QueryChargeDepositResult as its request type and
            // applies UsingDBAccess but no head DBID.
            ChargeBll charge = new ChargeBll();
            QueryChargeDepositResult pack = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryChargeDepositResult>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.ChargeResultDeposit(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取预存款设置  GetDepositSetting()
        /// </summary> 
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetDepositSetting(Int64 UserID, string DataJson, int specialPermission)
        {
            // This uses DepositSettingServer and a WyglClass.Charge.Entity.DepositSettingModel
            // rather than ChargeBll, and it sets neither UsingDBAccess nor DBID on the model.
            DepositSettingServer charge = new DepositSettingServer();
            WyglClass.Charge.Entity.DepositSettingModel pack = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.Charge.Entity.DepositSettingModel>(DataJson);
            this.packresponse.Data = charge.GetDepositSetting(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        #region 预存款
        /// <summary>
        /// 预存款入账 AddDepositOrder
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AddDepositOrder(Int64 UserID, string DataJson, int specialPermission)
        {
            // A deposit entry is built from DepositEntity. Only UsingDBAccess is stamped on it
            // before ChargeBll.AddDepositOrder runs.
            ChargeBll charge = new ChargeBll();
            DepositEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<DepositEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.AddDepositOrder(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 预存款退款 ChargeDepositRefund
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeDepositRefund(Int64 UserID, string DataJson, int specialPermission)
        {
            // The refund reuses DepositEntity, the same request type as AddDepositOrder. Only the
            // ChargeBll method differs, and no head DBID is applied.
            ChargeBll charge = new ChargeBll();
            DepositEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<DepositEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.ChargeDepositRefund(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }
        #endregion

        /// <summary>
        /// 项目应收情况
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeProjectReport(Int64 UserID, string DataJson, int specialPermission)
        {
            // The project receivable report applies UsingDBAccess on the ProjectReportEntity,
            // returns ChargeBll.ChargeProjectReport's result unwrapped, and sets no DBID.
            ChargeBll charge = new ChargeBll();
            ProjectReportEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ProjectReportEntity>(DataJson);
            pack.UsingDBAccess = IsUsingDBAccess;
            this.packresponse.Data = charge.ChargeProjectReport(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 账单历史录入 BillInputSearch
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void BillInputSearch(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeBll charge = new ChargeBll();
            BillInputSaveEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<BillInputSaveEntity>(DataJson);
            // Here DBID is copied before UsingDBAccess. The order between these two steps does not
            // matter, because both finish before the ChargeBll call.
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            pack.UsingDBAccess = IsUsingDBAccess;
            // The request is passed to ChargeBll.BillInputSave as a BillInputSaveEntity, and its
            // return value becomes Data.
            this.packresponse.Data = charge.BillInputSave(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取低值账单中的历史账单  DzBillInfoHistorySearch
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DzBillInfoHistorySearch(Int64 UserID, string DataJson, int specialPermission)
        {
            // The DzBillInfoHistoryEntity goes to ChargeBll.DzBillInfoHistorySearch exactly as
            // deserialized, with no access flag or DBID stamped on it.
            ChargeBll charge = new ChargeBll();
            DzBillInfoHistoryEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<DzBillInfoHistoryEntity>(DataJson);
            this.packresponse.Data = charge.DzBillInfoHistorySearch(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 减免账单入账
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // RequestChargeInfo is passed to ChargeBll.GetChargeInfo without UsingDBAccess or DBID
            // being set.
            ChargeBll charge = new ChargeBll();
            RequestChargeInfo pack = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestChargeInfo>(DataJson);
            this.packresponse.Data = charge.GetChargeInfo(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 减免类型列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetDiscountType(Int64 UserID, string DataJson, int specialPermission)
        {
            // Discount types are fetched by ChargeBll.GetDiscountType using the
            // RequestDiscountType exactly as parsed from DataJson.
            ChargeBll charge = new ChargeBll();
            RequestDiscountType pack = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestDiscountType>(DataJson);
            this.packresponse.Data = charge.GetDiscountType(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取低值账单信息缓存（员工账号）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DzBillInfoOfCALVIFENSearch(Int64 UserID, string DataJson, int specialPermission)
        {
            // The work is done by ChargeBll.DzBillInfoOfELRALORSearch with a
            // DzBillInfoELRALOREntity. The entity is passed unmodified.
            ChargeBll charge = new ChargeBll();
            DzBillInfoELRALOREntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<DzBillInfoELRALOREntity>(DataJson);
            this.packresponse.Data = charge.DzBillInfoOfELRALORSearch(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 记录账户管理中账单通知日志
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SaveChargeNotice(Int64 UserID, string DataJson, int specialPermission)
        {
            // The notice entry, a ChargeNoticeE, is handed to ChargeBll.SaveChargeNotice without
            // any server-side fields being set first.
            ChargeBll charge = new ChargeBll();
            ChargeNoticeE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeNoticeE>(DataJson);
            this.packresponse.Data = charge.SaveChargeNotice(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取账户管理中账单通知数据
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeNoticeList(Int64 UserID, string DataJson, int specialPermission)
        {
            // The notice query uses ChargeNoticeQueryE and returns ChargeBll.GetChargeNoticeList's
            // result directly as Data.
            ChargeBll charge = new ChargeBll();
            ChargeNoticeQueryE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeNoticeQueryE>(DataJson);
            this.packresponse.Data = charge.GetChargeNoticeList(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取应收记录列表 ChargeGetByServiceID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeGetByServiceID(Int64 UserID, string DataJson, int specialPermission)
        {
            // The lookup by service ID bypasses ChargeBll and calls ChargeDetail.GetByServiceID.
            // It sets neither UsingDBAccess nor DBID.
            ChargeDetailE_GetByServiceID pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeDetailE_GetByServiceID>(DataJson);
            List<ChargeDetailE> result = new ChargeDetail().GetByServiceID(pack);
            // The request entity is kept on packrequest.Data after the query, in the same way as
            // the print handlers.
            this.packrequest.Data = pack;
            // The list of ChargeDetailE is passed through GetResponseData<ChargeDetailE> before it
            // reaches the response packet.
            this.packresponse.Data = GetResponseData<ChargeDetailE>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取账单打印次数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EasyChargeOrderPrintCount(Int64 UserID, string DataJson, int specialPermission)
        {
            // This shares the ChargeOrderE_PrintIn request type with ChargeOrderPrint, but it
            // calls ChargeOrder.PrintCount and returns a list of ChargeOrderE_PrintCount.
            ChargeOrderE_PrintIn printpack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeOrderE_PrintIn>(DataJson);
            List<ChargeOrderE_PrintCount> result = new ChargeOrder().PrintCount(printpack);
            // The request is recorded on packrequest.Data after the count is computed. The result
            // then goes through GetResponseData.
            this.packrequest.Data = printpack;
            this.packresponse.Data = GetResponseData<ChargeOrderE_PrintCount>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取免租期
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EasyChargeChangingGuard(Int64 UserID, string DataJson, int specialPermission)
        {
            // The rent-free query applies the optional head DBID first and then UsingDBAccess, and
            // only then calls ChangingGuard.GetChanging.
            ChangingGuardE_Req pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChangingGuardE_Req>(DataJson);
            // As in the other handlers, the head's SubDBConfigID takes effect only when it
            // converts to an integer above zero.
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            pack.UsingDBAccess = IsUsingDBAccess;
            // The ChangingGuardE list comes from ChangingGuard rather than ChargeBll. It is
            // wrapped by GetResponseData<ChangingGuardE> below.
            List<ChangingGuardE> result = new ChangingGuard().GetChanging(pack);
            this.packrequest.Data = pack;
            this.packresponse.Data = GetResponseData<ChangingGuardE>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取账单分割关系 easyChargeDetailSplit
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EasyChargeDetailSplit(Int64 UserID, string DataJson, int specialPermission)
        {
            // The split query follows the same steps as EasyChargeChangingGuard: optional head
            // DBID, then the access flag, then the business call.
            ChargeDetailSplitE_Req pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeDetailSplitE_Req>(DataJson);
            if (PublicFuction.CNullToInt(this.packrequest.Head.SubDBConfigID) > 0)
            {
                pack.DBID = this.packrequest.Head.SubDBConfigID;//子系统的ID
            }
            pack.UsingDBAccess = IsUsingDBAccess;
            // ChargeDetail.Split returns a single ReturnCode rather than a list, so the
            // non-generic GetResponseData overload packages it for the response.
            ReturnCode result = new ChargeDetail().Split(pack);
            this.packrequest.Data = pack;
            this.packresponse.Data = GetResponseData(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 查询账单 EasyQueryCharge
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EasyQueryCharge(Int64 UserID, string DataJson, int specialPermission)
        {
            // EasyQueryCharge passes IsUsingDBAccess to ChargeBll.EasyQueryCharge as a separate
            // argument instead of setting it on the entity.
            ChargeBll ChargeBLL = new ChargeBll();
            EasyQueryChargeE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<EasyQueryChargeE>(DataJson);
            // Unlike the print and service-ID handlers, packrequest.Data is set here before the
            // query runs.
            this.packrequest.Data = pack;
            List<Entity.Charge.ResultChargeEntity> result = ChargeBLL.EasyQueryCharge(pack, IsUsingDBAccess);
            // The ResultChargeEntity list reaches Data through
            // GetResponseData<Entity.Charge.ResultChargeEntity>.
            this.packresponse.Data = GetResponseData<Entity.Charge.ResultChargeEntity>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取绑定房间列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetLinkHouseLists(Int64 UserID, string DataJson, int specialPermission)
        {
            // The linked-house lookup hands RequestLinkHouse and the IsUsingDBAccess value to
            // ChargeBll.GetLinkHouse as two arguments. The result is assigned unwrapped.
            ChargeBll ChargeBLL = new ChargeBll();
            RequestLinkHouse pack = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestLinkHouse>(DataJson);
            this.packresponse.Data = ChargeBLL.GetLinkHouse(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 第三方数据交换接口 setThirdTransData
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void setThirdTransData(Int64 UserID, string DataJson, int specialPermission)
        {
            // The third-party data exchange passes ThirdTransDataEntity and IsUsingDBAccess to
            // ChargeBll.setThirdTransData, and the result goes straight into Data.
            ChargeBll ChargeBLL = new ChargeBll();
            ThirdTransDataEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ThirdTransDataEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.setThirdTransData(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取账外账-预存款账户查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ScoreBankAgent(Int64 UserID, string DataJson, int specialPermission)
        {
            // The deposit-account query takes a
            // WyglClass.Charge.Entity.ScoreBankAgentRequestEntity and passes the access flag as an
            // argument rather than on the entity.
            ChargeBll ChargeBLL = new ChargeBll();
            WyglClass.Charge.Entity.ScoreBankAgentRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<WyglClass.Charge.Entity.ScoreBankAgentRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.ScoreBankAgent(pack,IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取账外账-预存款流水账
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ScoreBankAccount(Int64 UserID, string DataJson, int specialPermission)
        {
            // The deposit ledger query takes ScoreBankAccountRequestEntity and passes
            // IsUsingDBAccess alongside it, following the ScoreBankAgent pattern.
            ChargeBll ChargeBLL = new ChargeBll();
            ScoreBankAccountRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ScoreBankAccountRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.ScoreBankAccount(pack,IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// GetContactInfo 联系信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetContactInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // Contact information is fetched by ChargeBll.GetContactInfo from a ContactInfoEntity
            // plus the separate access flag, with no DBID handling.
            ChargeBll ChargeBLL = new ChargeBll();
            ContactInfoEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ContactInfoEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.GetContactInfo(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// GetLastBillInfo (账单详情)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetLastBillInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // Bill details come from ChargeBll.GetLastBillInfo, which receives the request entity
            // and IsUsingDBAccess as separate arguments.
            ChargeBll ChargeBLL = new ChargeBll();
            GetLastBillInfoRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<GetLastBillInfoRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.GetLastBillInfo(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// GetPayBankInfo(账单最近支付信息)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetPayBankInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // The latest payment information is returned by ChargeBll.GetPayBankInfo, which
            // receives the access flag as an argument. The result is not wrapped.
            ChargeBll ChargeBLL = new ChargeBll();
            GetPayBankInfoRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<GetPayBankInfoRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.GetPayBankInfo(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 查询发票抬头方法 GetBillTitleList
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetBillTitleList(Int64 UserID, string DataJson, int specialPermission)
        {
            // Invoice-title lookup passes GetBillTitleListRequestEntity and IsUsingDBAccess to
            // ChargeBll.GetBillTitleList.
            ChargeBll ChargeBLL = new ChargeBll();
            GetBillTitleListRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<GetBillTitleListRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.GetBillTitleList(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 保存发票抬头SaveBillTitle
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SaveBillTitle(Int64 UserID, string DataJson, int specialPermission)
        {
            // Saving an invoice title takes a BillTitleInfoEntity. The same type is used by
            // DeleteBillTitle, so which action runs depends only on which handler is invoked.
            ChargeBll ChargeBLL = new ChargeBll();
            BillTitleInfoEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<BillTitleInfoEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.SaveBillTitle(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 删除发票抬头 DeleteBillTitle
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DeleteBillTitle(Int64 UserID, string DataJson, int specialPermission)
        {
            // Deletion reuses BillTitleInfoEntity and the separate access-flag argument, and
            // returns ChargeBll.DeleteBillTitle's result unwrapped.
            ChargeBll ChargeBLL = new ChargeBll();
            BillTitleInfoEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<BillTitleInfoEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.DeleteBillTitle(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 解析支付码Qr获取授权码  EsayPayParseQr
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void EsayPayParseQr(Int64 UserID, string DataJson, int specialPermission)
        {
            // The payment-code parsing request goes to ChargeBll.EsayPayParseQr with the access
            // flag as an argument. Whatever it returns is sent back as Data.
            ChargeBll ChargeBLL = new ChargeBll();
            EsayPayParseQrRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<EsayPayParseQrRequestEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.EsayPayParseQr(pack, IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取应收记录信息列表 GetChargeReminderInfo
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeReminderInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // Reminder information comes from a new ChargeReminderBll rather than ChargeBll. No
            // access flag or DBID is set on ChargeReminderInfoE.
            ChargeReminderInfoE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeReminderInfoE>(DataJson);
            this.packresponse.Data = new ChargeReminderBll().GetChargeReminderInfo(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取催交列表 getChargeReminderList
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getChargeReminderList(Int64 UserID, string DataJson, int specialPermission)
        {
            // The reminder list uses ChargeReminderListRequestE and a fresh ChargeReminderBll, and
            // it records the request on packrequest.Data after the call.
            ChargeReminderListRequestE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeReminderListRequestE>(DataJson);
            List<ChargeReminderListE> result = new ChargeReminderBll().getChargeReminderList(pack);
            this.packrequest.Data = pack;
            // The ChargeReminderListE list is passed through GetResponseData<ChargeReminderListE>
            // before serialization.
            this.packresponse.Data = GetResponseData<ChargeReminderListE>(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 查看催缴详情列表 GetRemindDetail
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetRemindDetail(Int64 UserID, string DataJson, int specialPermission)
        {
            // The detail query reuses ChargeReminderSaveE, the save request type, as its input to
            // ChargeReminderBll.GetchargeRemindDetail.
            ChargeReminderSaveE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeReminderSaveE>(DataJson);
            this.packresponse.Data = new ChargeReminderBll().GetchargeRemindDetail(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 新建催交和查看发送催交信息 GetReminderChargeInfo
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetReminderChargeInfo(Int64 UserID, string DataJson, int specialPermission)
        {
            // ChargeReminderChargeInfoE is passed unchanged to
            // ChargeReminderBll.GetReminderChargeInfo, and the result is assigned directly.
            ChargeReminderChargeInfoE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeReminderChargeInfoE>(DataJson);
            this.packresponse.Data = new ChargeReminderBll().GetReminderChargeInfo(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 发送催交和保存催交单方法 SaveChargeReminder
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SaveChargeReminder(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeReminderSaveE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeReminderSaveE>(DataJson);
            // DateTime.Now is the server's local time, not UTC, and it replaces any OperatorDate
            // the client sent.
            pack.OperatorDate = DateTime.Now;//生成日期使用服务器时间
            // The stamp must come before this call so that the save persists the server-side date.
            // The ReturnCode is then packaged by GetResponseData.
            ReturnCode rc = new ChargeReminderBll().SaveChargeReminder(pack);
            this.packrequest.Data = pack;
            this.packresponse.Data = GetResponseData(rc);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 保存短链地址
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SaveShortUrl(Int64 UserID, string DataJson, int specialPermission)
        {
            // The short-link request is recorded on packrequest.Data before ShortUrl.SaveShortUrl
            // runs, and the save result is assigned unwrapped.
            ShortUrlE pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ShortUrlE>(DataJson);
            this.packrequest.Data = pack;
            this.packresponse.Data = new ShortUrl().SaveShortUrl(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 导出账单缴费记录 ExportChargeEasy
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ExportChargeEasy(Int64 UserID, string DataJson, int specialPermission)
        {
            // The export request is stored on packrequest.Data first. ChargeBll.ExportChargeEasy
            // then receives it without the IsUsingDBAccess argument that the neighbouring handlers
            // pass.
            ChargeBll ChargeBLL = new ChargeBll();
            ExportChargeEasyRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ExportChargeEasyRequestEntity>(DataJson);
            this.packrequest.Data = pack;
            this.packresponse.Data = ChargeBLL.ExportChargeEasy(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 批量收银台 GetPaidChargeItem
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetPaidChargeItem(Int64 UserID, string DataJson, int specialPermission)
        {
            // The batch cashier request is recorded on packrequest.Data and then sent to
            // ChargeBll.GetPaidChargeItem together with the access flag.
            ChargeBll ChargeBLL = new ChargeBll();
            PaidChargeItemRequestEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<PaidChargeItemRequestEntity>(DataJson);
            this.packrequest.Data = pack;
            this.packresponse.Data = ChargeBLL.GetPaidChargeItem(pack,IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
            
        }

        /// <summary>
        /// 保存应收记录信息ChargeDetailOperationByOrder
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ChargeDetailOperationByOrder(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeBll ChargeBLL = new ChargeBll();
            ChargeDetailFromOrder pack = Newtonsoft.Json.JsonConvert.DeserializeObject<ChargeDetailFromOrder>(DataJson);
            // This is the only handler here that forwards UserID: it passes the caller's ID to
            // ChargeBll.setChargeDetailInfo along with the ChargeDetailFromOrder entity.
            this.packresponse.Data = ChargeBLL.setChargeDetailInfo(pack,UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);

        }

        /// <summary>
        /// saveChargeBundle 保存绑定关系
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void saveChargeBundle(Int64 UserID, string DataJson, int specialPermission)
        {
            ChargeBll ChargeBLL = new ChargeBll();
            // The bundle-save entity is passed to ChargeBll.saveChargeBundle as deserialized, with
            // no access flag, DBID or UserID added.
            SaveChargeBundleEntity pack = Newtonsoft.Json.JsonConvert.DeserializeObject<SaveChargeBundleEntity>(DataJson);
            this.packresponse.Data = ChargeBLL.saveChargeBundle(pack);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);

        }
    }
}
