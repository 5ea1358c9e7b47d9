/*
 * Maps numeric sales service codes to handler names and implements the matching handlers for this
 * part of the Package class. SalesDicInit fills the shared code-to-name dictionary, plus a second
 * dictionary for one code. For codes 12001 through 12053, each value names a handler defined below
 * with the signature (UserID, DataJson, specialPermission). Every handler follows the same path:
 * deserialize DataJson with Newtonsoft.Json into a request entity, build a fresh business-layer
 * object, call it, store its result in packresponse.Data, then serialize the whole packresponse
 * into Response. Older handlers store the business result directly, while the V2.0 handlers pass
 * it through GetResponseData as a list.
 */
using System.IO.Ports;
using System.Collections.Generic;
using WorkFlow.Xpdl;
using SydeBex.BLL.O2O;
using SalesSearchService;
using ObteLix.Mobile.Server;
using ObteLix.Mobile.Model.Queryparam;
using ObteLix.Mobile.Model.Queryresult;
using BPM;
using ObteLix.Model;
using AlipaySDKNet.demo;
using Server = SydeBex;

namespace SydeBex
{
    public partial class Package
    {
        #region 销售参数配置
        /// <summary>
        /// Registers sales service codes in dict, the static map from code string to handler name,
        /// and marks one code in unNeedLoginMethodDict. Dictionary.Add throws ArgumentException on
        /// a repeated key, so this must run only once for a given dictionary and a new code must
        /// not already be a key. Codes are not contiguous: for example 12017 to 12021, 12023 and
        /// 12031 get no entry here.
        /// </summary>
        private static void SalesDicInit()
        {
            //销售服务号
            dict.Add("12001", "MobileCustomerTrackQuery");
            dict.Add("12002", "MobileAddCustomerTrack");
            dict.Add("12003", "MobileCustomerClueCountSum");
            dict.Add("12004", "MobileCustomerClueCountIndexSum");
            dict.Add("12005", "MobileMatterQuery");
            dict.Add("12006", "MobileWorkFlowQuery");
            dict.Add("12007", "MobileReserveQuery");
            dict.Add("12008", "MobileContractQuery");
            dict.Add("12009", "MobileSalesIndexQuery");
            dict.Add("12010", "MobileSalesIndexReserveQuery");
            dict.Add("12011", "MobileSalesIndexContractQuery");
            dict.Add("12012", "MobileSalesIndexPaidQuery");
            dict.Add("12013", "MobileSalesIndexStoreQuery");
            dict.Add("12014", "MobileSalesPrecinctRankQuery");
            dict.Add("12015", "MobileSalesBrokerRankQuery");
            dict.Add("12016", "MobileSalesPrecinctAttention");
            
            //销售新版本:V2.0版本的接口服务代码从12021往后开始加值
            dict.Add("12022", "GetSalesPushMessageList");
            dict.Add("12024", "GetTrackSum");
            dict.Add("12025", "GetClueList");
            dict.Add("12026", "AddClue");
            dict.Add("12027", "GetClueInfo");
            dict.Add("12028", "UpdateClueInfo");
            dict.Add("12029", "GetMyTrackList");
            dict.Add("12030", "SalesPaymentSum");
            dict.Add("12032", "GetPrecinctRenderImageCount");
            dict.Add("12033", "GetPrecinctRenderImageList");
            dict.Add("12036", "DistributeClue");
            //My_business
            dict.Add("12037", "SalesResultSum");
            dict.Add("12038", "SalesGroupRank");
            dict.Add("12039", "SalesPrecinctRank");
            dict.Add("12040", "SalesBriefing");
            dict.Add("12041", "AddHouseViewCount");
            dict.Add("12042", "AddHouseLoanCount");
            dict.Add("12043", "GetPrecinctThumbImage");
            dict.Add("12045", "GetPrecinctPattern");
            dict.Add("12046", "GetProjectCity");
            dict.Add("12048", "GetContractDetail");
            dict.Add("12049", "FeedBack");
            dict.Add("12050", "AddRelationCustomer");
            dict.Add("12051", "GetAddRelationCustomerList");
            dict.Add("12052", "QueryCustomerByMobile");
            //Clue list
            dict.Add("12053", "GetNearbyClueList");
            //销售租售分析、忠诚度接口
            dict.Add("12055", "SalesClueAnalysis");
            dict.Add("12056", "SalesClueVisiteTrend");
            dict.Add("12057", "SalesUserVisiteRank");
            dict.Add("12058", "SalesGroupVisiteRank");
            dict.Add("12059", "HouseLoanSum");
            dict.Add("12060", "HouseLoanDetail");

            dict.Add("12061", "SalesConsultantAnalysis");
            dict.Add("12062", "GetCareConsultantList");
            dict.Add("12063", "QueryClueCompleteRate");
            //7.13
            dict.Add("12064", "MobileSalesCustomerVisiteWaySum");
            dict.Add("12065", "MobileOnlineDetail");
            dict.Add("12066", "MobileOnlineSum");
            dict.Add("12067", "MobileSalesCustomerVisiteWayPrecinctRank");
            dict.Add("12068", "DeleteUnSaveFile");
            dict.Add("12069", "DeleteFile");
            dict.Add("12070", "Recruit");
            dict.Add("12071", "MobileMyWorkFlowQuery");
            dict.Add("12072", "MobileSalesMsgDaily");
            //Counselor 
            dict.Add("12080", "MobileSalesCustomerCountIndexSumQuery");
            dict.Add("12081", "MobileSalesHouseAnalysisQuery");
            dict.Add("12082", "MobileSalesIndexConsultantRankQuery");
            //Sales Report
            dict.Add("12083", "MobileSalesAddContract");
            dict.Add("12084", "MobileSalesEditContract");
            dict.Add("12085", "MobileSalesAddReserve");
            dict.Add("12086", "MobileSalesEditReserve");
            dict.Add("12087", "GetReserveDetail");
            dict.Add("12088", "MobileSmallReserveQuery");
            dict.Add("12089", "MobileSalesAddSmallReserve");
            dict.Add("12090", "MobileSalesEditSmallReserve");
            dict.Add("12091", "GetSmallReserveDetail");
            dict.Add("12092", "MobilePaidQuery");
            dict.Add("12093", "GetPaidDetail");
            dict.Add("12094", "SetIsSubmitCheck");
            //Login
            dict.Add("12095", "UserOnlineLog");
            dict.Add("12096", "ClueMapInfo");
            dict.Add("12097", "GetHouseImageFileID");
            dict.Add("12098", "GetHouseImageFileList");
            dict.Add("12099", "GetHouseBusinessDetail");
            dict.Add("12100", "MobilePaidCheck");
            dict.Add("12101", "MobileReserveCheck");
            dict.Add("12102", "GetCustomerByPhoneInPrecinct");
            //用户验证
            dict.Add("12200","JudgeIsStaff");
            dict.Add("12205", "JudgeUserOperateRight");
            //全新起步销售
            //获取项目列表
            dict.Add("12300", "GetSalesPrecinct");
            dict.Add("12301", "GetSalesConsultant");
            dict.Add("12302", "JudgeSalesConsultant");
            dict.Add("12303", "AddSalesClue");
            dict.Add("12304", "DistributeSalesClue");
            dict.Add("12305", "GetSalesContract");

            // Code 12102 is registered in both dictionaries with the same handler name, so the two
            // entries must be changed together if the code or name changes. It is the only code
            // this method adds to unNeedLoginMethodDict.
            unNeedLoginMethodDict.Add("12102", "GetCustomerByPhoneInPrecinct");
        }
        #endregion

        #region 销售功能
        /// <summary>
        /// 查询客户跟踪信息
        /// </summary>
        public void MobileCustomerTrackQuery(long UserID, string DataJson, int specialPermission)
        {
            // As in every handler here, a new BLL object is created for each request, so nothing
            // is kept between calls except packresponse and Response.
            Server.BLL.CustomerTrack CustomerTrackBll = new Server.BLL.CustomerTrack();
            // DataJson must deserialize to a non-null object, because ClueID, PageIndex and
            // PageSize are read from it directly. The paging values are forwarded unchanged.
            Server.Entity.CustomerTrack.CustomerTrackQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.CustomerTrack.CustomerTrackQueryEntity>(DataJson);
            // The BLL result goes straight into Data without GetResponseData. The same is true of
            // every handler through MobileSalesPrecinctAttention and of GetContractDetail.
            packresponse.Data = CustomerTrackBll.MobileCustomerTrackQuery(PostEntity.ClueID, PostEntity.PageIndex,
                PostEntity.PageSize, UserID);
            // Serialization must come after the Data assignment, since Response is the text of
            // packresponse at this moment. Each call overwrites the previous Response.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户跟踪添加
        /// </summary>
        public void MobileAddCustomerTrack(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.CustomerTrack CustomerTrackBll = new Server.BLL.CustomerTrack();
            Server.Entity.CustomerTrack.MobileCustomerTrackAddEntity PostEntity
                = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.CustomerTrack.MobileCustomerTrackAddEntity>(DataJson);
            // The whole entity is handed over with UserID, so fields added to
            // MobileCustomerTrackAddEntity reach the BLL without changes to this handler.
            packresponse.Data = CustomerTrackBll.MobileAddCustomerTrack(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户成交统计
        /// </summary>
        public void MobileCustomerClueCountSum(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.CustomerClue CustomerClueBll = new Server.BLL.CustomerClue();
            Server.Entity.CustomerTrack.MobileCustomerClueCountQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.CustomerTrack.MobileCustomerClueCountQueryEntity>(DataJson);
            // Both clue-count handlers use the CustomerClue BLL but take different request
            // entities, so their JSON bodies are not interchangeable.
            packresponse.Data = CustomerClueBll.MobileCustomerClueCountSum(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户通道统计
        /// </summary>
        public void MobileCustomerClueCountIndexSum(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.CustomerClue CustomerClueBll = new Server.BLL.CustomerClue();
            Server.Entity.CustomerTrack.MobileCustomerClueCountIndexQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.CustomerTrack.MobileCustomerClueCountIndexQueryEntity>(DataJson);
            packresponse.Data = CustomerClueBll.MobileCustomerClueCountIndexSum(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询项目统计
        /// </summary>
        public void MobileMatterQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // MobilePrecinctQueryEntity is also read by MobileSalesIndexStoreQuery,
            // GetPrecinctRenderImageCount, SalesBriefing, GetPrecinctPattern and GetProjectCity,
            // so changing its fields affects all of them.
            Server.Entity.Sales.MobilePrecinctQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // This call takes UserID first, while most MobileSalesBll calls here take the entity
            // first. Keep the order when editing.
            packresponse.Data = SalesBll.MobileMatterQuery(UserID, PostEntity);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询用户待办工作
        /// </summary>
        public void MobileWorkFlowQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // DataJson is never deserialized here, so the result depends only on UserID and any
            // request body is left unread.
            packresponse.Data = SalesBll.MobileWorkFlowQuery(UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Reads a MobileReserveQueryEntity and forwards it with UserID, returning the BLL result
        /// directly in Data.
        /// </summary>
        public void MobileReserveQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileReserveQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileReserveQueryEntity>(DataJson);
            // Entity first, then UserID, the order used by most MobileSalesBll query calls in this
            // section.
            packresponse.Data = SalesBll.MobileReserveQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Same shape as MobileReserveQuery, but with the contract entity and BLL method.
        /// </summary>
        public void MobileContractQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileContractQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileContractQueryEntity>(DataJson);
            packresponse.Data = SalesBll.MobileContractQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// Reads MobileIndexTypeQueryEntity, a request type used only by this handler in this
        /// section.
        /// </summary>
        public void MobileSalesIndexQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileIndexTypeQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileIndexTypeQueryEntity>(DataJson);
            packresponse.Data = SalesBll.MobileSalesIndexQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesIndexReserveQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // MobileSumTypeQueryEntity is shared by the reserve, contract and paid index handlers.
            // The three differ only in the BLL method called, so one JSON body fits all three.
            Server.Entity.Sales.MobileSumTypeQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSumTypeQueryEntity>(DataJson);
            packresponse.Data = SalesBll.MobileSalesIndexReserveQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesIndexContractQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileSumTypeQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSumTypeQueryEntity>(DataJson);
            packresponse.Data = SalesBll.MobileSalesIndexContractQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesIndexPaidQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileSumTypeQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSumTypeQueryEntity>(DataJson);
            // Paid variant of the shared MobileSumTypeQueryEntity query; the result goes to Data
            // as returned.
            packresponse.Data = SalesBll.MobileSalesIndexPaidQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesIndexStoreQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePrecinctQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // Uses the shared precinct entity with UserID, unlike the other precinct-entity
            // handlers, which pass no UserID or only PrecinctID.
            packresponse.Data = SalesBll.MobileSalesIndexStoreQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesPrecinctRankQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileSalesPrecinctRankQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSalesPrecinctRankQueryEntity>(DataJson);
            // Rank query taking its own entity type plus UserID.
            packresponse.Data = SalesBll.MobileSalesPrecinctRankQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesBrokerRankQuery(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileSalesBrokerRankQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSalesBrokerRankQueryEntity>(DataJson);
            // Rank query taking its own entity type plus UserID, like MobileSalesPrecinctRankQuery
            // but with the broker entity.
            packresponse.Data = SalesBll.MobileSalesBrokerRankQuery(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void MobileSalesPrecinctAttention(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobileSalesPrecinctAttentionEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobileSalesPrecinctAttentionEntity>(DataJson);
            // Last handler that assigns the raw BLL result to Data; the handlers after it wrap
            // their results.
            packresponse.Data = SalesBll.MobileSalesPrecinctAttention(PostEntity, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之消息推送
        public void GetSalesPushMessageList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // The request type is named MsssageQuery as it stands; the JSON body must match that
            // type's fields.
            Server.Entity.Sales.MsssageQuery MsgQuery = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MsssageQuery>(DataJson);
            // The type argument PushMessageEntity must match the element type the BLL returns, or
            // the call will not compile.
            packresponse.Data = GetResponseData<Server.Entity.Sales.PushMessageEntity>(SalesBll.GetSalesPushMessageList(UserID, MsgQuery));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之我的业绩统计
        public void GetTrackSum(long UserID, string DataJson, int specialPermission)
        {
            // Here the body is deserialized before the BLL is built. The order is free because
            // neither step depends on the other.
            Server.Entity.Sales.ClueSumQuery query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueSumQuery>(DataJson);
            Server.BLL.Sales.MobileSalesBll bll = new Server.BLL.Sales.MobileSalesBll();
            // ClueSumQuery is also the input to SalesResultSum, so both endpoints accept the same
            // body.
            List<Server.Entity.Sales.ClueSumEntity> lstMsg = bll.GetTrackSum(UserID, query);
            packresponse.Data = GetResponseData<Server.Entity.Sales.ClueSumEntity>(lstMsg);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);            
        }

        //V2.0需求点之客户查询
        public void GetClueList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.ClueListQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueListQuery>(DataJson);
            packresponse.Data = GetResponseData<Server.Entity.Sales.SimpleClueEntity>(SalesBll.GetClueList(UserID, Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之新增客户(接受立即登记坐席分配) -- 坐席登记
        public void AddClue(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.ClueAddEntity ClueInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueAddEntity>(DataJson);
            // UserID is not passed on here; the new clue is built only from ClueInfo.
            long ClueID = SalesBll.AddClue(ClueInfo);
            // The returned ID is wrapped in a one-element list to keep the list shape of the other
            // V2.0 responses. For example, an ID of 58 becomes a list holding just 58.
            packresponse.Data = GetResponseData<long>(new List<long>() { ClueID });
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之客户详情
        public void GetClueInfo(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.ClueQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueQuery>(DataJson);
            // Only ClueID is read from the query, and the single detail object goes into a
            // one-element list. If the BLL returns null, that list holds one null element.
            packresponse.Data = GetResponseData<ObteLix.Sales.SalesProcess.SalesClueDetailEntity>(new List<ObteLix.Sales.SalesProcess.SalesClueDetailEntity>() { SalesBll.GetClueInfo(Query.ClueID) });
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之个人信息编辑 个人详情处
        public void UpdateClueInfo(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // This local dict hides the static service-code dict inside this method, so dict here
            // means the posted key-value pairs, not the code map. The body must be a flat JSON
            // object.
            Dictionary<string, string> dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(DataJson);
            // The type argument of GetResponseData is inferred from the return type of
            // UpdateClueInfo rather than written out.
            packresponse.Data = GetResponseData(SalesBll.UpdateClueInfo(dict));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //V2.0需求点之我的跟踪列表(之前的共同跟踪列表)
        public void GetMyTrackList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MyTrackQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MyTrackQuery>(DataJson);
            // UserID and the MyTrackQuery are both forwarded; the track entities come from the
            // CustomerTrack entity namespace, not the Sales one.
            packresponse.Data = GetResponseData<Server.Entity.CustomerTrack.MobileCustomerTrackEntity>(SalesBll.GetMyTrackList(UserID, Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //v2.0付款统计
        public void SalesPaymentSum(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // SalesPaymentSumQuery is also the input to SalesPrecinctRank.
            Server.Entity.Sales.SalesPaymentSumQuery payment = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.SalesPaymentSumQuery>(DataJson);
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesPaymentSumEntity>(SalesBll.SalesPaymentSum(UserID, payment));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //Precinct List
        public void GetPrecinctRenderImageCount(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePrecinctQueryEntity PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // The full precinct entity is passed without UserID, unlike
            // MobileSalesIndexStoreQuery, which reads the same entity type.
            packresponse.Data = GetResponseData<Server.Entity.Sales.PrecinctImageEntity>(SalesBll.GetPrecinctRenderImageCount(PostEntity));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //Precinct gallery 
        public void GetPrecinctRenderImageList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.PrecinctImageQuery PostEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.PrecinctImageQuery>(DataJson);
            // Reads a PrecinctImageQuery rather than the precinct entity used for the image count.
            packresponse.Data = GetResponseData<Server.Entity.Sales.UrlEntity>(SalesBll.GetPrecinctRenderImageList(PostEntity));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //分配销售顾问
        public void DistributeClue(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.DistributeClueQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.DistributeClueQuery>(DataJson);
            // Only the posted DistributeClueQuery reaches the BLL; UserID is not forwarded.
            packresponse.Data = GetResponseData(SalesBll.DistributeClue(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //My_business
        public void SalesResultSum(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.ClueSumQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueSumQuery>(DataJson);
            // Same request type as GetTrackSum, but the element type of the result is
            // SalesResultSumEntity.
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesResultSumEntity>(SalesBll.SalesResultSum(UserID, Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //My_business
        public void SalesGroupRank(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.SalesGroupRankQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.SalesGroupRankQuery>(DataJson);
            // Group ranking forwards UserID with its own query type.
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesGroupRankEntity>(SalesBll.SalesGroupRank(UserID, Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //My_business
        public void SalesPrecinctRank(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // Reads SalesPaymentSumQuery, the same request entity as SalesPaymentSum, while
            // returning precinct rank entities.
            Server.Entity.Sales.SalesPaymentSumQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.SalesPaymentSumQuery>(DataJson);
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesPrecinctRankEntity>(SalesBll.SalesPrecinctRank(UserID, Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //My_business
        public void SalesBriefing(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePrecinctQueryEntity Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // The briefing is built from the precinct entity alone, with no UserID.
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesBriefingEntity>(SalesBll.SalesBriefing(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //House_Check
        public void AddHouseViewCount(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.HouseQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.HouseQuery>(DataJson);
            // Only HouseID is read. HouseQuery is shared with AddHouseLoanCount, which differs
            // only in the BLL counter method it calls.
            packresponse.Data = GetResponseData(SalesBll.AddHouseViewCount(Query.HouseID));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //House_Check
        public void AddHouseLoanCount(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.HouseQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.HouseQuery>(DataJson);
            // Counterpart of AddHouseViewCount, reading the same HouseID field.
            packresponse.Data = GetResponseData(SalesBll.AddHouseLoanCount(Query.HouseID));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //Precinct List
        public void GetPrecinctThumbImage(long UserID, string DataJson, int specialPermission)
        {
            // No request data is read and no BLL is called, so every call gives the same
            // one-element list regardless of input.
            packresponse.Data = GetResponseData<string>(new List<string>() { "" });
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        //PatternList
        public void GetPrecinctPattern(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePrecinctQueryEntity Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // Only PrecinctID is taken from the shared precinct entity; other fields in the body
            // have no effect.
            packresponse.Data = GetResponseData<Server.Entity.Sales.PatternEntity>(SalesBll.GetPrecinctPattern(Query.PrecinctID));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetProjectCity(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePrecinctQueryEntity Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePrecinctQueryEntity>(DataJson);
            // Same input as GetPrecinctPattern, with only PrecinctID forwarded; the result type
            // comes from the Obtelix.Sales namespace as written.
            packresponse.Data = GetResponseData<Obtelix.Sales.ProjectCityPropertyEntity>(SalesBll.GetProjectCity(Query.PrecinctID));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetContractDetail(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            // The body is read as an IDEntity, and only its ID field is forwarded.
            IDEntity ID = Newtonsoft.Json.JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // The detail is stored directly in Data without GetResponseData, matching the older
            // handlers rather than its neighbours.
            packresponse.Data = SalesBll.GetContractDetail(ID.ID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void FeedBack(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.FeedBackEntity Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.FeedBackEntity>(DataJson);
            // The whole feedback entity is passed through; the BLL result is wrapped with an
            // inferred type argument.
            packresponse.Data = GetResponseData(SalesBll.FeedBack(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void AddRelationCustomer(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.RelationCustomerAddEntity Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.RelationCustomerAddEntity>(DataJson);
            // The whole entity is handed to the BLL without UserID, and the wrapped result type is
            // inferred.
            packresponse.Data = GetResponseData(SalesBll.AddRelationCustomer(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetAddRelationCustomerList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.ClueQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.ClueQuery>(DataJson);
            // ClueQuery is shared with GetClueInfo, but here the whole entity goes to the BLL
            // rather than only ClueID.
            packresponse.Data = GetResponseData<Server.Entity.Sales.RelationCustomerEntity>(SalesBll.GetAddRelationCustomerList(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void QueryCustomerByMobile(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.MobilePhoneQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.MobilePhoneQuery>(DataJson);
            // The lookup is driven entirely by the posted MobilePhoneQuery; UserID is not
            // forwarded.
            packresponse.Data = GetResponseData<Server.Entity.Sales.SalesCustomerEntity>(SalesBll.QueryCustomerByMobile(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void GetNearbyClueList(long UserID, string DataJson, int specialPermission)
        {
            Server.BLL.Sales.MobileSalesBll SalesBll = new Server.BLL.Sales.MobileSalesBll();
            Server.Entity.Sales.NearbyClueQuery Query = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.Entity.Sales.NearbyClueQuery>(DataJson);
            // The nearby search gets only the posted NearbyClueQuery, so any location or range
            // limits must come from the request body.
            packresponse.Data = GetResponseData<Server.Entity.Sales.NearbyClueEntity>(SalesBll.GetNearbyClueList(Query));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
    }
}
