/*
 * Handles mobile sales requests, each as a thin adapter between a JSON request body and the
 * MobileSalesBll business layer. Every public method follows the same order. It deserializes
 * DataJson with Newtonsoft into a request-specific type, calls one method on a freshly constructed
 * MobileSalesBll, stores the result in packresponse.Data, and then serializes the whole
 * packresponse into Response. Most results pass through GetResponseData on the way, while commands
 * and checks store the business-layer return value directly. packresponse and Response are
 * instance members shared by all handlers, so the last handler to finish decides what Response
 * holds. The static ServiceDicInit registers one request code in two shared static lookups.
 */
using SydeBex.BLL;
using SydeBex.BLL.Sales;
using SydeBex.BLL.User;
using SydeBex.Entity;
using SydeBex.Entity.Service;
using SydeBex.Entity.Sales;
using ObteLix.Sales.Sales;
using ObteLix.Sales.ProjectItem;
using ObteLix.Sales.Reward;
using ObteLix.Sales.Dom;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 案场客户风险分析
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SalesClueAnalysis(long UserID, string DataJson, int specialPermission)
        {
            // A new MobileSalesBll is built on every call, so no business-layer object carries
            // over from one request to the next. Each handler below does the same.
            MobileSalesBll bll = new MobileSalesBll();
            // DataJson must be JSON that fits SalesClueAnalysisQuery. If Newtonsoft throws on
            // malformed text, the method exits before packresponse.Data or Response is assigned
            // here.
            SalesClueAnalysisQuery query = JsonConvert.DeserializeObject<SalesClueAnalysisQuery>(DataJson);
            // The business-layer result is passed through GetResponseData before it reaches
            // packresponse.Data. Handlers that skip this step store the raw return value, so keep
            // each handler's choice when adding similar ones.
            packresponse.Data = GetResponseData(bll.SalesClueAnalysis(query));
            // This must run after Data is assigned, because Response is the serialized form of the
            // entire packresponse at this moment, including any other members it already carries.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 线索带看趋势
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SalesClueVisiteTrend(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // UserID is not passed on here, so any narrowing of the trend comes only from fields
            // in the JSON body or from inside the business layer.
            VisiteTrendQuery query = JsonConvert.DeserializeObject<VisiteTrendQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.SalesClueVisiteTrend(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户带看排行榜
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SalesUserVisiteRank(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // SalesUserVisiteRank and SalesGroupVisiteRank both parse VisiteRankQuery. A client
            // can therefore send the same body shape to either, and only the business-layer method
            // called differs.
            VisiteRankQuery query = JsonConvert.DeserializeObject<VisiteRankQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.SalesUserVisiteRank(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 部门带看排行榜
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SalesGroupVisiteRank(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // Same request type as SalesUserVisiteRank, so changing VisiteRankQuery affects both
            // rankings at once.
            VisiteRankQuery query = JsonConvert.DeserializeObject<VisiteRankQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.SalesGroupVisiteRank(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 案场贷款汇总
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void HouseLoanSum(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // HouseLoanSum and HouseLoanDetail use separate request types, so the summary and the
            // detail calls can carry different filter fields.
            HouseLoanSumQuery query = JsonConvert.DeserializeObject<HouseLoanSumQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.HouseLoanSum(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 案场贷款明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void HouseLoanDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // The detail request has its own type, so fields added here do not change the shape
            // accepted by HouseLoanSum.
            HouseLoanDetailQuery query = JsonConvert.DeserializeObject<HouseLoanDetailQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.HouseLoanDetail(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 案场置业顾问分析
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SalesConsultantAnalysis(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // Only the deserialized query reaches the business layer. UserID is not forwarded, so
            // the analysis is not tied to the caller by this method.
            ConsultantAnalysisQuery query = JsonConvert.DeserializeObject<ConsultantAnalysisQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.SalesConsultantAnalysis(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        ///  重点关注置业顾问
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetCareConsultantList(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // The result is wrapped by GetResponseData, like the other list and report handlers
            // here.
            CareConsultantQuery query = JsonConvert.DeserializeObject<CareConsultantQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.GetCareConsultantList(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 指标完成率
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryClueCompleteRate(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // Only the query from DataJson drives the completion-rate calculation inside the
            // business layer.
            ClueCompleteQuery query = JsonConvert.DeserializeObject<ClueCompleteQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.QueryClueCompleteRate(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取客户看房列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesCustomerVisiteWaySum(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // DataJson must match CustomerVisiteWaySumQuery. An empty JSON object still yields an
            // instance whose members hold their default values.
            CustomerVisiteWaySumQuery query = JsonConvert.DeserializeObject<CustomerVisiteWaySumQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.MobileSalesCustomerVisiteWaySum(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取线上来源明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileOnlineDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // MobileOnlineDetail and MobileOnlineSum both parse MobileOnlineDetailQuery, so the
            // same body works for the detail and the summary call.
            MobileOnlineDetailQuery query = JsonConvert.DeserializeObject<MobileOnlineDetailQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.MobileOnlineDetail(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 线上来源汇总
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileOnlineSum(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // Reuses the detail request type. Editing MobileOnlineDetailQuery changes what both
            // online-source handlers accept.
            MobileOnlineDetailQuery query = JsonConvert.DeserializeObject<MobileOnlineDetailQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.MobileOnlineSum(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 客户看房板块排名统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesCustomerVisiteWayPrecinctRank(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            // The ranking query is passed whole to the business layer, and its result is wrapped
            // like the other statistics handlers.
            CustomerVisiteWayPrecinctRankQuery query = JsonConvert.DeserializeObject<CustomerVisiteWayPrecinctRankQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.MobileSalesCustomerVisiteWayPrecinctRank(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 删除非当前编辑注册客户附件
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DeleteUnSaveFile(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            IDEntity query = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // The business layer receives the caller's UserID and nothing from the parsed body.
            // Which attachments are acted on is therefore tied to the user, not to fields in
            // DataJson.
            packresponse.Data = GetResponseData(bll.DeleteUnSaveFile(UserID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 案场置业顾问_删除附件
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DeleteFile(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            DeleteFileQuery query = JsonConvert.DeserializeObject<DeleteFileQuery>(DataJson);
            // Both the parsed request and the caller's UserID go to the business layer, which lets
            // the deletion be checked against the requesting user.
            packresponse.Data = GetResponseData(bll.DeleteFile(query, UserID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 提交案场开盘简报
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void Recruit(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            RecruitEntity query = JsonConvert.DeserializeObject<RecruitEntity>(DataJson);
            // The business-layer return value is stored in Data as is, without GetResponseData, as
            // with the other submit and edit commands in this file.
            packresponse.Data = bll.Recruit(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 移动端查询我的申请单
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileMyWorkFlowQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobileMyWorkFlowQueryEntity query = JsonConvert.DeserializeObject<MobileMyWorkFlowQueryEntity>(DataJson);
            // The caller's UserID goes to the business layer alongside the query, so the
            // application list is fetched for that user. The result is stored unwrapped.
            packresponse.Data = bll.MobileMyWorkFlowQuery(query, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 案场消息日统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesMsgDaily(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobilePrecinctQueryEntity query = JsonConvert.DeserializeObject<MobilePrecinctQueryEntity>(DataJson);
            // Daily message statistics take MobilePrecinctQueryEntity, and the result is wrapped
            // by GetResponseData.
            packresponse.Data = GetResponseData(bll.MobileSalesMsgDaily(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 案场指标汇总
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesCustomerCountIndexSumQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            CustomerCountIndexSumQuery query = JsonConvert.DeserializeObject<CustomerCountIndexSumQuery>(DataJson);
            // The index summary query is forwarded unchanged, and the aggregated result is wrapped
            // before it reaches Data.
            packresponse.Data = GetResponseData(bll.MobileSalesCustomerCountIndexSumQuery(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 案场房源系统统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesHouseAnalysisQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            HouseAnalysisQuery query = JsonConvert.DeserializeObject<HouseAnalysisQuery>(DataJson);
            // House statistics follow the same parse, call, wrap and serialize order as the other
            // reports.
            packresponse.Data = GetResponseData(bll.MobileSalesHouseAnalysisQuery(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 案场置业顾问排行榜
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesIndexConsultantRankQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            IndexConsultantRankQuery query = JsonConvert.DeserializeObject<IndexConsultantRankQuery>(DataJson);
            // The consultant ranking query is passed whole, and ordering and limits come from the
            // business layer and the query fields.
            packresponse.Data = GetResponseData(bll.MobileSalesIndexConsultantRankQuery(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 添加合同
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesAddContract(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateContractEntity query = JsonConvert.DeserializeObject<OperateContractEntity>(DataJson);
            // MobileSalesAddContract and MobileSalesEditContract both parse OperateContractEntity.
            // The same body shape is accepted by each, and only the business-layer method called
            // differs.
            packresponse.Data = bll.MobileSalesAddContract(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 编辑合同
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesEditContract(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateContractEntity query = JsonConvert.DeserializeObject<OperateContractEntity>(DataJson);
            // Shares OperateContractEntity with the add handler. The business-layer return value
            // is stored directly, without GetResponseData.
            packresponse.Data = bll.MobileSalesEditContract(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 认购书_认购书登记_新增操作
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesAddReserve(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateReserveEntity query = JsonConvert.DeserializeObject<OperateReserveEntity>(DataJson);
            // Add and edit for this record type both parse OperateReserveEntity, so one
            // client-side model serves both calls.
            packresponse.Data = bll.MobileSalesAddReserve(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 认购书_认购书登记_修改操作
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesEditReserve(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateReserveEntity query = JsonConvert.DeserializeObject<OperateReserveEntity>(DataJson);
            // Same request type as MobileSalesAddReserve. The raw business-layer result becomes
            // Data.
            packresponse.Data = bll.MobileSalesEditReserve(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        ///  获取认购书详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetReserveDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            IDEntity query = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Only ID is forwarded, and any other fields in the body are ignored. A body that
            // deserializes to null makes this line throw before the business layer is called.
            packresponse.Data = bll.GetReserveDetail(query.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 小定列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSmallReserveQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobileSmallReserveQueryEntity query = JsonConvert.DeserializeObject<MobileSmallReserveQueryEntity>(DataJson);
            // The list query is forwarded whole, and the result is wrapped by GetResponseData.
            packresponse.Data = GetResponseData(bll.MobileSmallReserveQuery(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 小定_新增操作
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesAddSmallReserve(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateSmallReserveEntity query = JsonConvert.DeserializeObject<OperateSmallReserveEntity>(DataJson);
            // Add and edit here both parse OperateSmallReserveEntity, and the business-layer
            // result is stored unwrapped.
            packresponse.Data = bll.MobileSalesAddSmallReserve(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 小定_修改操作
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileSalesEditSmallReserve(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            OperateSmallReserveEntity query = JsonConvert.DeserializeObject<OperateSmallReserveEntity>(DataJson);
            // Shares the request type with MobileSalesAddSmallReserve, so the two calls accept the
            // same JSON shape.
            packresponse.Data = bll.MobileSalesEditSmallReserve(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        ///  获取小定详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetSmallReserveDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            IDEntity query = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // As in GetReserveDetail, only ID is read. A null deserialized body throws here, and
            // the detail is stored without GetResponseData.
            packresponse.Data = bll.GetSmallReserveDetail(query.ID);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 款条查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobilePaidQuery(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobilePaidQueryEntity query = JsonConvert.DeserializeObject<MobilePaidQueryEntity>(DataJson);
            // The payment query is forwarded whole, and the list result is wrapped.
            packresponse.Data = GetResponseData(bll.MobilePaidQuery(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 款条详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetPaidDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            IDEntity query = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Unlike GetReserveDetail and GetSmallReserveDetail, this detail result passes through
            // GetResponseData. Callers may therefore receive a differently shaped Data for this
            // detail call.
            packresponse.Data = GetResponseData(bll.GetPaidDetail(query.ID));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 设置是否需要审核
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void SetIsSubmitCheck(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobileSalesIsSubmitCheckQuery query = JsonConvert.DeserializeObject<MobileSalesIsSubmitCheckQuery>(DataJson);
            // The parsed setting is handed to the business layer, and its return value is stored
            // directly in Data.
            packresponse.Data = bll.SetIsSubmitCheck(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Parses UserOnlineLogQuery and passes it to the business layer. UserID itself is not
        /// forwarded, so the query carries whatever identifies the logged session, and the result
        /// is wrapped by GetResponseData.
        /// </summary>
        public void UserOnlineLog(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            UserOnlineLogQuery query = JsonConvert.DeserializeObject<UserOnlineLogQuery>(DataJson);
            packresponse.Data = GetResponseData(bll.UserOnlineLog(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 线索地图
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void ClueMapInfo(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            PrecinctImageQuery query = JsonConvert.DeserializeObject<PrecinctImageQuery>(DataJson);
            // Only PrecinctID and TypeID are read from the body and passed as two separate
            // arguments. Other fields in PrecinctImageQuery are ignored.
            packresponse.Data = GetResponseData(bll.ClueMapInfo(query.PrecinctID, query.TypeID));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取房源图片附件ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetHouseImageFileID(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            HouseQuery query = JsonConvert.DeserializeObject<HouseQuery>(DataJson);
            // The single long returned by the business layer is placed in a one-element list
            // before wrapping. For example, a returned ID of 42 becomes the list [42], so Data is
            // list-shaped like the other wrapped results.
            packresponse.Data = GetResponseData(new List<long> { bll.GetHouseImageFileID(query.HouseID) });
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取房源图片详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetHouseImageFileList(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            HouseQuery query = JsonConvert.DeserializeObject<HouseQuery>(DataJson);
            // Uses the same HouseQuery as GetHouseImageFileID and reads only HouseID. Here the
            // business layer already returns a collection, which is wrapped directly.
            packresponse.Data = GetResponseData(bll.GetHouseImageFileList(query.HouseID));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取房源财务信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetHouseBusinessDetail(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            HouseQuery query = JsonConvert.DeserializeObject<HouseQuery>(DataJson);
            // Also keyed only by HouseID, but this result is stored in Data without
            // GetResponseData, unlike the two image handlers above.
            packresponse.Data = bll.GetHouseBusinessDetail(query.HouseID);
            Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 款条核查
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobilePaidCheck(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobilePaidCheckQuery query = JsonConvert.DeserializeObject<MobilePaidCheckQuery>(DataJson);
            // The check result is stored unwrapped, as with the other check and judgement
            // handlers.
            packresponse.Data = bll.MobilePaidCheck(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 认购书核查
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileReserveCheck(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobileReserveCheckQuery query = JsonConvert.DeserializeObject<MobileReserveCheckQuery>(DataJson);
            // The parsed check request goes whole to the business layer, and its return value
            // becomes Data directly.
            packresponse.Data = bll.MobileReserveCheck(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 依据手机号判定客户是否已存在
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetCustomerByPhoneInPrecinct(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            MobilePhoneQuery query = JsonConvert.DeserializeObject<MobilePhoneQuery>(DataJson);
            // Only MobilePhone is forwarded, so the existence check depends on the phone value
            // alone plus whatever the business layer adds.
            packresponse.Data = GetResponseData(bll.GetCustomerByPhoneInPrecinct(query.MobilePhone));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 判断输入的置业顾问是否可用
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void JudgeIsStaff(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            JudgeIsStaffQuery query = JsonConvert.DeserializeObject<JudgeIsStaffQuery>(DataJson);
            // The staff judgement is stored unwrapped, so Data holds exactly what JudgeIsStaff
            // returns.
            packresponse.Data = bll.JudgeIsStaff(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取项目案场
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetSalesPrecinct(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            SalesPrecinctQuery query = JsonConvert.DeserializeObject<SalesPrecinctQuery>(DataJson);
            // The request is forwarded unchanged, and the returned collection is wrapped by
            // GetResponseData.
            packresponse.Data = GetResponseData(bll.GetSalesPrecinct(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取案场置业顾问
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetSalesConsultant(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            SalesConsultantQuery query = JsonConvert.DeserializeObject<SalesConsultantQuery>(DataJson);
            // Consultant lookup follows the wrapped-result path, like GetSalesPrecinct.
            packresponse.Data = GetResponseData(bll.GetSalesConsultant(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 判断是否为置业顾问
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void JudgeSalesConsultant(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            JudgeSalesConsultantQuery query = JsonConvert.DeserializeObject<JudgeSalesConsultantQuery>(DataJson);
            // The judgement result is stored directly, and UserID is not passed, so the request
            // body identifies who is being judged.
            packresponse.Data = bll.JudgeSalesConsultant(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 案场门户_线索备案
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void AddSalesClue(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            SalesClueAddEntity query = JsonConvert.DeserializeObject<SalesClueAddEntity>(DataJson);
            // The creation request is handed to the business layer whole, and its return value
            // becomes Data without wrapping.
            packresponse.Data = bll.AddSalesClue(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 案场门户_分配案场
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void DistributeSalesClue(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            SalesDistributeClueEntity query = JsonConvert.DeserializeObject<SalesDistributeClueEntity>(DataJson);
            // The distribution request is forwarded unchanged, and the raw result is stored.
            packresponse.Data = bll.DistributeSalesClue(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 案场门户_获取合同
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetSalesContract(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            SalesContractQuery query = JsonConvert.DeserializeObject<SalesContractQuery>(DataJson);
            // The contract query result is wrapped by GetResponseData, unlike the contract add and
            // edit commands, which store their results raw.
            packresponse.Data = GetResponseData(bll.GetSalesContract(query));
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 判断用户是否拥有操作的权限
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void JudgeUserOperateRight(long UserID, string DataJson, int specialPermission)
        {
            MobileSalesBll bll = new MobileSalesBll();
            JudgeUserOperateRightQuery query = JsonConvert.DeserializeObject<JudgeUserOperateRightQuery>(DataJson);
            // The caller's UserID is passed with the query, so the permission answer is computed
            // for the user making the request. The result is stored unwrapped.
            packresponse.Data = bll.JudgeUserOperateRight(query, UserID);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Registers request code "602020" against the name "ServiceFeedBackAdd" in two static
        /// lookups. Each Add is guarded by ContainsKey, so calling this more than once leaves one
        /// entry per map instead of adding the key again.
        /// </summary>
        private static void ServiceDicInit()
        {
            //意见反馈
            if (!dict.ContainsKey("602020")) { dict.Add("602020", "ServiceFeedBackAdd"); }
            // The same code and name are also entered in unNeedLoginMethodDict. Keep the two maps
            // in step when changing the code or the name.
            if (!unNeedLoginMethodDict.ContainsKey("602020")) { unNeedLoginMethodDict.Add("602020", "ServiceFeedBackAdd"); }
        }
    }
}
