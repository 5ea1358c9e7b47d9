/*
 * Turns incoming requests about sales, housing, push messages, attendance apps and house
 * inspection into JSON replies. Every handler takes the caller's UserID, a JSON request body and a
 * permission value. Most handlers follow the same pattern: parse DataJson into a request entity,
 * pass its fields to a business object created for that call, put the result in the shared
 * packresponse.Data, and serialize the whole packresponse into Response. Data must be set before
 * Response is built, or the reply carries an earlier payload. A few handlers ignore DataJson or
 * override client fields, such as the creator id or the push kinds, with server-side values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib;
using System.Data;
using COSystemLib.Base;

namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 获取客户楼盘列表
        /// </summary>
        public void QueryHouseTree(long UserID, string DataJson,int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            // Newtonsoft leaves members missing from the JSON at their default values. If the
            // client omits MobilePhone, it stays null and the user lookup below is skipped.
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The lookup runs only for a non-null, non-empty phone. An empty string is treated the
            // same as no phone.
            if (!string.IsNullOrEmpty(query.MobilePhone))
            {
                // A fresh table is created for each call. DataSource.Query fills it through its
                // third argument, so nothing carries over from earlier requests.
                DataTable tb = new DataTable();
                // Each single quote in the phone is doubled so the value stays inside the SQL
                // string literal. For example, 13'9 is sent as 13''9. The with(nolock) hint is SQL
                // Server syntax for reading without shared locks. The filter requires both the
                // phone and the caller's UserID to match the same row.
                DataSource.Query("select UserID from System_Users with(nolock) where MobilePhone='" + query.MobilePhone.Replace("'", "''") + "' and UserID=" + UserID, null, tb);
                // This checks for both a null table and zero rows. With no match, UserID keeps the
                // value passed in, and the tree is still built for the caller.
                if (tb != null && tb.Rows.Count > 0)
                {
                    // Reads column 0 of the first row, which is the only column selected, and
                    // converts it to long before it replaces UserID.
                    UserID = PublicFuction.CNullToInt64(tb.Rows[0][0]);
                }
            }
            // PageSize and PageIndex are converted to int before paging. ProjectID, Level and
            // LastUpdateDateTime pass through as parsed. UserID may have been reassigned above.
            // The returned list becomes the reply payload.
            packresponse.Data = houseTree.GetHouseTreeList(query.ProjectID, query.Level, PublicFuction.CNullToInt(query.PageSize), PublicFuction.CNullToInt(query.PageIndex), query.LastUpdateDateTime, UserID);
            // The whole packresponse is serialized, not just Data. The Response assignment must
            // come after Data is set, because serialization captures the payload at this moment.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取客户楼盘下级
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryHouseTreeSon(long UserID, string DataJson,int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            // The whole parsed HouseInfoEntity is handed down rather than a single id, so the
            // child lookup can use any field the client filled in.
            HouseInfoEntity houseTreeItem = Newtonsoft.Json.JsonConvert.DeserializeObject<HouseInfoEntity>(DataJson);
            // Unlike the top-level tree call, this call receives specialPermission, along with the
            // full long UserID.
            packresponse.Data = houseTree.GetChildHouseTreeList(houseTreeItem, specialPermission, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        ///<summary>
        /// 获取最近浏览的项目列表
        ///</summary>
        public void QueryRecentProject(long UserID, string DataJson,int specialPermission)
        {
            Project project = new Project();
            UserInfoEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfoEntity>(DataJson);
            // UserID is narrowed to int here. Only ids within int range arrive unchanged. The
            // recent-project list depends only on this id, not on any field of the parsed request.
            packresponse.Data = project.GetRecentViewProjectList((int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 楼栋房间统计列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryHouseStatusNum(long UserID, string DataJson,int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Room status counts are selected by HouseID and the permission value. The caller's
            // UserID is not passed.
            packresponse.Data = houseTree.GetHouseStatusNum(query.HouseID,specialPermission);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        ///<summary>
        /// 房间检索列表
        ///</summary>
        public void QueryHouseInfo(long UserID, string DataJson,int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // All four filters come straight from the request, and none of them is the caller's
            // id. Two users sending the same JSON therefore reach the data layer with identical
            // arguments.
            packresponse.Data = houseTree.GetHouseInfo(query.HouseID, query.HouseName, query.Owner, query.RoomStatus);

            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        ///<summary>
        /// 最近浏览单元
        ///</summary>
        public void QueryRecentHouse(long UserID, string DataJson, int specialPermission)
        {
            Project project = new Project();
            RecentViewHouseEntity houseInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<RecentViewHouseEntity>(DataJson);
            // The recent-house list is scoped to the caller (narrowed to int) and narrowed further
            // by the HouseID in the request.
            packresponse.Data = project.GetRecentViewHouseList((int)UserID, houseInfo.HouseID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 单元信息查询
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryHouseDetail(long UserID, string DataJson, int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            HouseDetailEntity houseDetailInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<HouseDetailEntity>(DataJson);
            // The detail is chosen by the requested HouseID. The caller's id, narrowed to int, and
            // the permission value go along with it.
            packresponse.Data = houseTree.GetHouseDetailInfo(houseDetailInfo.HouseID, (int)UserID, specialPermission);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 单元变更记录
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryHouseChange(long UserID, string DataJson, int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Change records are fetched for the requested HouseID and the caller's int-narrowed
            // id.
            packresponse.Data = houseTree.GetHouseChangeList(query.HouseID, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取系统参数
        /// </summary>
        public void QuerySystemParam(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // ParamTypeID and PrecinctID together select the parameters. Neither the caller's id
            // nor the permission value is used.
            packresponse.Data = common.GetParamByTypeId(query.ParamTypeID, query.PrecinctID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取区位图
        /// </summary>
        public void QueryMapInfo(long UserID, string DataJson, int specialPermission)
        {
            SalesMap salesMap = new SalesMap();
            MapInfoEntity mapInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<MapInfoEntity>(DataJson);
            // Only HouseID is read from the parsed MapInfoEntity. Any other members it may carry
            // are ignored by this handler.
            packresponse.Data = salesMap.GetProjectMapInfo(mapInfo.HouseID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        ///<summary>
        /// 增加项目浏览日志
        ///</summary>
        public void AddProjectViewLog(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // This handler writes rather than reads. It records a view of HouseID by the caller,
            // and whatever AddProjectViewLog returns is sent back as the payload.
            packresponse.Data = common.AddProjectViewLog(query.HouseID, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// IPad户型区位图
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void TestIpadMap(long UserID, string DataJson, int specialPermission)
        {
            SalesMap salesMap = new SalesMap();
            QueryEntity houseDetailInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The body is parsed as QueryEntity, and only its HouseID reaches GetIpadMapInfo.
            packresponse.Data = salesMap.GetIpadMapInfo(houseDetailInfo.HouseID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据ID查询单元
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        public void QueryHouseById(long UserID, string DataJson, int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The lookup by id receives the permission value and the full long UserID, without
            // narrowing to int.
            packresponse.Data = houseTree.GetHouseById(query.HouseID, specialPermission,UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        ///<summary>
        /// 预留授权房间
        ///</summary>
        public void AddReserve(long UserID, string DataJson, int specialPermission)
        {
            Reserve reserve = new Reserve();
            QueryEntity houseServiceEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // All reservation fields come from one QueryEntity: HouseID, CustomerName, IdNumber,
            // RoomStatus and BllId. The caller's int-narrowed id is the operator. Members absent
            // from the JSON reach AddReserve as their default values.
            packresponse.Data = reserve.AddReserve(houseServiceEntity.HouseID, houseServiceEntity.CustomerName,
                                                    houseServiceEntity.IdNumber, (int)UserID, houseServiceEntity.RoomStatus,houseServiceEntity.BllId);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取城市指南
        /// </summary>
        public void QueryCityGuide(long UserID, string DataJson, int specialPermission)
        {
            City city = new City();
            // No request data is read. The guide comes from GetCityGuide without any input, so
            // DataJson, UserID and the permission value have no effect here.
            packresponse.Data = city.GetCityGuide();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 检验UDID是否存在
        /// </summary>
        public void IsExistsIpad(long UserID, string DataJson, int specialPermission)
        {
            QueryEntity ipadInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            Common common = new Common();
            // Only the UDID member of the parsed request is checked. The result of IsExistsIPad is
            // returned as is.
            packresponse.Data = common.IsExistsIPad(ipadInfo.UDID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询楼栋和户型的更多图
        /// </summary>
        public void QueryMorePic(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity floorServiceEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // HouseID and TypeId together pick the extra pictures. TypeId distinguishes which
            // picture set GetFloorOrHousePic is asked for.
            packresponse.Data = common.GetFloorOrHousePic(floorServiceEntity.HouseID, floorServiceEntity.TypeId);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        
        /// <summary>
        /// 查询我的预售信息
        /// </summary>
        public void MyReserve(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity reserveEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The search combines the precinct, customer id and house name from the request with
            // the caller's int-narrowed id.
            packresponse.Data = business.ReserveSearch(reserveEntity.PrecinctID, reserveEntity.CustomerID,
                                                            reserveEntity.HouseName, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的签约信息
        /// </summary>
        public void MyContract(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity contract = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The contract search uses the same three filters as the reserve search and the
            // caller's id, plus CustomerName and BrokerID.
            packresponse.Data = business.ContractSearch(contract.PrecinctID, contract.CustomerID, contract.HouseName,
                                                            (int)UserID, contract.CustomerName, contract.BrokerID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的小订信息
        /// </summary>
        public void MySmallReserve(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity sreserveEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // This has the same argument shape as MyReserve: precinct, customer id, house name and
            // the caller's int-narrowed id.
            packresponse.Data = business.SmallReserveSearch(sreserveEntity.PrecinctID, sreserveEntity.CustomerID,
                                                                sreserveEntity.HouseName, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的认购信息
        /// </summary>
        public void MyObligate(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity obligateEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Only HouseName is taken from the request. The rest of the scope comes from the
            // caller's int-narrowed id.
            packresponse.Data = business.ObligateSearch(obligateEntity.HouseName, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的备案信息
        /// </summary>
        public void MySaleControl(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity sc = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Like MyObligate, only HouseName and the caller's id are passed.
            packresponse.Data = business.SaleControlSearch(sc.HouseName, (int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的退房信息
        /// </summary>
        public void MyQuit(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            // The body is not parsed at all. The result depends only on the caller's int-narrowed
            // id.
            packresponse.Data = business.QuitSearch((int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的换房信息
        /// </summary>
        public void MyChange(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            // Like MyQuit, the change search ignores DataJson and uses only the caller's id.
            packresponse.Data = business.ChangeSearch((int)UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询我的缴款信息
        /// </summary>
        public void MyContractPayment(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            QueryEntity contractpayment = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The filters are house name, customer name and broker, scoped to the caller's
            // int-narrowed id. Precinct and customer id are not used here.
            packresponse.Data = business.ContractPaymentSearch(contractpayment.HouseName,
                                                                        (int)UserID, contractpayment.CustomerName, contractpayment.BrokerID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询项目户型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryRoomPattern(long UserID, string DataJson, int specialPermission)
        {
            Business business = new Business();
            // The body is parsed as the customer-track query type, not as QueryEntity. Only its
            // PrecinctID is read.
            Entity.CustomerTrack.CustomerClueQueryEntity roompattern = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.CustomerTrack.CustomerClueQueryEntity>(DataJson);
            packresponse.Data = business.PrecinctRoomPatternSearch(roompattern.PrecinctID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 通过项目查询楼栋信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QueryHouseBuilding(long UserID, string DataJson, int specialPermission)
        {
            HouseTree houseTree = new HouseTree();
            Entity.CustomerTrack.CustomerClueQueryEntity houseBuilding = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.CustomerTrack.CustomerClueQueryEntity>(DataJson);
            // Buildings are listed by PrecinctID alone, taken from the same customer-track query
            // type.
            packresponse.Data = houseTree.GetHouseBuildingList(houseBuilding.PrecinctID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取项目简介
        /// </summary>
        public void QueryProjectIntroduction(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // The introduction is looked up by ProjectID only.
            packresponse.Data = common.GetProjectIntroduction(query.ProjectID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 模块统计
        /// </summary>
        public void MyBusiness(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Module counts depend on the caller's int-narrowed id, the permission value and the
            // requested ProjectID.
            packresponse.Data = common.GetMyBusiness((int)UserID, specialPermission,query.ProjectID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询分类信息
        /// </summary>
        public void QueryCategoryInfo(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity query = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // ProjectID and CategoryName together select the category information.
            packresponse.Data = common.GetCategoryInfo(query.ProjectID, query.CategoryName);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 测试AES加解密
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void TestAES(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            string key = "01234567890123456789012345678901";
            // The raw request body is passed without being parsed, together with the fixed key
            // string declared just above. The reply is whatever Common.TestAES returns for them.
            packresponse.Data = common.TestAES(DataJson, key);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户信息
        /// </summary>
        public void QueryCustomer(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity customer = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // Customers are searched by project together with name, id number and phone from the
            // request. Members the client leaves out reach the call as their default values.
            packresponse.Data = common.GetCustomerInfo(customer.ProjectID, customer.CustomerName, customer.IdNumber, customer.MobilePhone);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 通过楼盘ID,手机号校验终端
        /// </summary>
        public void CheckHouseIDAndPhone(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            QueryEntity terminal = Newtonsoft.Json.JsonConvert.DeserializeObject<QueryEntity>(DataJson);
            // HouseID and MobilePhone from the request are checked together. The caller's UserID
            // plays no part.
            packresponse.Data = common.CheckHouseIDAndPhone(terminal.HouseID, terminal.MobilePhone);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 通过UserID获取项目
        /// </summary>
        public void QueryPrecinctByUserID(long UserID, string DataJson, int specialPermission)
        {
            BLL.Sales.MobileSalesBll bll = new BLL.Sales.MobileSalesBll();
            Entity.Sales.ShowCompanyQuery companyPeojects= Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Sales.ShowCompanyQuery>(DataJson);
            // This uses the MobileSalesBll layer. The ShowCompany member of the request is passed
            // with the full long UserID.
            packresponse.Data = bll.GetPrecinctByUserID(UserID, companyPeojects.ShowCompany);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取置业顾问
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void QuerySalesGroupUser(long UserID, string DataJson, int specialPermission)
        {
            Entity.Sales.ConsultantQuery query = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Sales.ConsultantQuery>(DataJson);
            BLL.Sales.MobileSalesBll bll = new BLL.Sales.MobileSalesBll();
            // The whole ConsultantQuery object is handed over with the full long UserID, so every
            // member the client sets is available to the lookup.
            packresponse.Data = bll.QuerySalesGroupUser(query, UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取项目
        /// </summary>
        public void QueryPrecinctByName(long UserID, string DataJson, int specialPermission)
        {
            Entity.System.PrecinctE precinct = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.System.PrecinctE>(DataJson);
            // The PrecinctE query is passed to a new HouseTree. Its result is wrapped by
            // GetResponseData, typed as PrecinctE, before it becomes the payload.
            packresponse.Data = GetResponseData<Entity.System.PrecinctE>((new HouseTree()).QueryPrecinctByName(precinct));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 日志服务存放
        /// </summary>
        public void AddLogService(long UserID, string DataJson, int specialPermission)
        {
            ((COSystemLib.Log.Logger)new COSystemLib.Log.ServiceLogger()).LogMessage(DataJson);
            // Once the log call returns, the reply carries a ReturnCode with Code 1. The content
            // of the logged text does not change the reply.
            packresponse.Data = GetResponseData(new ReturnCode { Code = 1 });
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 家园推送接口
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileMsgPush_Send(long UserID, string DataJson, int specialPermission)
        {
            Entity.System.PushMsgE_Send eMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.System.PushMsgE_Send>(DataJson);
            // The parsed message is sent unchanged, and the result of SendMessage is wrapped by
            // GetResponseData.
            packresponse.Data = GetResponseData((new BLL.SystemBase.PushMessage()).SendMessage(eMsg));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }



        public void MobileMsgPush_Send_V10(long UserID, string DataJson, int specialPermission)
        {
            Entity.System.PushMsgE_Send eMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.System.PushMsgE_Send>(DataJson);
            // Same parse and send path as MobileMsgPush_Send: the payload is forwarded unchanged
            // and the result is wrapped the same way.
            packresponse.Data = GetResponseData((new BLL.SystemBase.PushMessage()).SendMessage(eMsg));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 家园推送接口（应届览）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MobileMsgPush_SendELRALOR(long UserID, string DataJson, int specialPermission)
        {
            Entity.System.PushMsgE_Send eMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.System.PushMsgE_Send>(DataJson);
            // Both kinds are set after parsing, so this entry point ignores any values the client
            // sent for them. It always sends with PushKind 4 and AccountKind 1.
            eMsg.PushKind = 4;
            eMsg.AccountKind = 1;
            packresponse.Data = GetResponseData((new BLL.SystemBase.PushMessage()).SendMessage(eMsg));
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public void SystemStatus(long UserID, string DataJson, int specialPermission)
        {
            // No input is read. The reply is whatever SystemStatus on a new WorkCheck reports.
            packresponse.Data = new HR.WorkCheck.WorkCheck().SystemStatus();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 接收考勤
        /// </summary>
        public void ReceiveWorkCheck(long UserID, string DataJson, int specialPermission)
        {
            HR.WorkCheck.WorkCheckEntity eWCA = Newtonsoft.Json.JsonConvert.DeserializeObject<HR.WorkCheck.WorkCheckEntity>(DataJson);
            // CreateUserID is overwritten with the caller's id after parsing, so a creator sent in
            // the JSON is ignored.
            eWCA.CreateUserID = UserID;
            packresponse.Data = new HR.WorkCheck.WorkCheck().Receive(eWCA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 新增或修改公司应用设置
        /// </summary>
        public void AppAdd(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // As in ReceiveWorkCheck, the creator recorded by Add is always the caller, whatever
            // the JSON contained.
            eA.CreateUserID = UserID;
            packresponse.Data = new HR.WorkCheck.App().Add(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 提供客客户端应用列表
        /// </summary>
        public void GetAppList(long UserID, string DataJson, int specialPermission)
        {
            // The app list is selected by the caller's full long UserID only. DataJson is not
            // read.
            packresponse.Data = new HR.WorkCheck.WorkCheck().GetAppList(UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取客户端应用ID
        /// </summary>
        public void GetAppID(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // The parsed AppE is passed whole to GetAppID.
            packresponse.Data = new HR.WorkCheck.App().GetAppID(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取应用设置的人数
        /// </summary>
        public void GetAppUserCount(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // The user count comes from the same kind of AppE request object as GetAppID.
            packresponse.Data = new HR.WorkCheck.App().GetAppUserCount(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 应用人员清单
        /// </summary>
        public void GetAppUserList(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // The user list is built from the parsed AppE as sent, without setting any server-side
            // fields.
            packresponse.Data = new HR.WorkCheck.App().GetAppUserList(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取应用人员启动时间戳
        /// </summary>
        public void GetAppSyncStart(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // This calls GetAppSyncUser, the same method the next handler uses. The two entry
            // points therefore return the same data for the same body.
            packresponse.Data = new HR.WorkCheck.App().GetAppSyncUser(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取应用人员同步时间戳
        /// </summary>
        public void GetAppSyncUser(long UserID, string DataJson, int specialPermission)
        {
            Entity.HR.WorkCheck.AppE eA = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.HR.WorkCheck.AppE>(DataJson);
            // Same call as GetAppSyncStart: the parsed AppE goes to GetAppSyncUser.
            packresponse.Data = new HR.WorkCheck.App().GetAppSyncUser(eA);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 品牌清单
        /// </summary>
        public void GetBrands(long UserID, string DataJson, int specialPermission)
        {
            // The brand list is fetched without input, so DataJson and UserID are ignored.
            packresponse.Data = new HR.WorkCheck.WorkCheck().GetBrands();
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        #region 房间检查

        /// <summary>
        /// 获取房间检查分类
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckClasses(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            CheckClassEntity checkClasses = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckClassEntity>(DataJson);
            // TemplateIDs from the request select the classes. The caller's full long UserID is
            // passed alongside.
            packresponse.Data = common.getCheckClasses(checkClasses.TemplateIDs,UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 获取检查分类的录入辅助
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getInputAssists(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            CheckHouseCheckClassInputAssistEntity checkClasses = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckHouseCheckClassInputAssistEntity>(DataJson);
            // Only checkclassid is read from the parsed input-assist entity.
            packresponse.Data = common.getInputAssists(checkClasses.checkclassid);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取显示说明
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getInputAssistsByCheckTemplate(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            CheckHouseCheckClassInputAssistEntity checkClasses = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckHouseCheckClassInputAssistEntity>(DataJson);
            // This uses the same request type and the same checkclassid as getInputAssists, but
            // resolves them through the template-based lookup.
            packresponse.Data = common.getInputAssistsByCheckTemplate(checkClasses.checkclassid);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckPlans(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            ObteLix.CheckHouseLib.CCheckPlanBase checkPlansInfo =Newtonsoft.Json.JsonConvert.DeserializeObject< ObteLix.CheckHouseLib.CCheckPlanBase>(DataJson);
            // The plan query uses two user ids: DoUserID from the request body and the
            // authenticated UserID. PrecinctID from the request sits between them in the argument
            // list.
            packresponse.Data = common.getCheckPlans(checkPlansInfo.DoUserID, checkPlansInfo.PrecinctID,UserID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取检查计划明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckPlanDetails(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();

            ObteLix.CheckHouseLib.CCheckPlanDetailBase checkPlanDetailsInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ObteLix.CheckHouseLib.CCheckPlanDetailBase>(DataJson);
            // Details are selected by CheckPlanID alone.
            packresponse.Data = common.getCheckPlanDetails(checkPlanDetailsInfo.CheckPlanID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 获取检查结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckResults(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // The three lower-case members planId, houseId and projectId of JsonEntity select the
            // results.
            packresponse.Data = common.getCheckResults(entity.planId, entity.houseId,entity.projectId);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查结果处理日志
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckResultsLog(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonLogEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonLogEntity>(DataJson);
            // This handler uses its own log entity, with HouseID, CheckPlanID and CheckResultID
            // naming one result's history.
            packresponse.Data = common.getCheckResultsLog(entity.HouseID, entity.CheckPlanID ,entity.CheckResultID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 获取检查结果明细
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckResultDetails(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // This takes the same three arguments as getCheckResults but asks for result details
            // instead of result rows.
            packresponse.Data = common.getCheckResultDetails(entity.planId, entity.houseId,entity.projectId);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取楼栋平面图
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getFloorPlan(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // The floor plan is chosen by doUserId and projectId from the body. The authenticated
            // UserID is not passed.
            packresponse.Data = common.getFloorPlan(entity.doUserId, entity.projectId);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        public void updateCheckResult(long UserID, string DataJson, int specialPermission)
        {
            
        }

        public void deleteCheckResult(long UserID, string DataJson, int specialPermission)
        {

        }

        public void deleteCheckResultDetail(long UserID, string DataJson, int specialPermission)
        {

        }

        /// <summary>
        /// 上传检查结果图片库
        /// </summary>
        public void uploadCheckResultFile(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            FileEntity fileUpload = Newtonsoft.Json.JsonConvert.DeserializeObject<FileEntity>(DataJson);
            // houseId, contentId and files all come from the parsed body. files is passed exactly
            // as Newtonsoft deserialized it.
            packresponse.Data = common.uploadCheckResultFile(fileUpload.houseId, fileUpload.contentId, fileUpload.files);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 保存单条结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void uploadOneCheck(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            checkResultEntity result = Newtonsoft.Json.JsonConvert.DeserializeObject<checkResultEntity>(DataJson);
            // The whole parsed checkResultEntity is handed to uploadOneCheck, and its return value
            // becomes the payload.
            packresponse.Data = common.uploadOneCheck(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #region 统计分析
        /// <summary>
        /// 获取检查统计汇总
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckStatusSummary(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // The summary covers one plan, given by checkPlanID, with no date range.
            packresponse.Data = common.getCheckStatusSummary(entity.checkPlanID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查分类项目统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckStatusClassItemSummary(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // This adds beginDate and endDate to the plan id. All three come from the same
            // JsonEntity.
            packresponse.Data = common.getCheckStatusClassItemSummary(entity.checkPlanID, entity.beginDate, entity.endDate);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查问题分析统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckStatusProblemSummary(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // This uses the same plan and date window as the class item summary, plus problemType
            // to choose the kind of problem analysis.
            packresponse.Data = common.getCheckStatusProblemSummary(entity.checkPlanID, entity.beginDate, entity.endDate, entity.problemType);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查结果的历史记录统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckStatusHistorySummary(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // summaryType selects how the history is grouped within the plan and date window.
            packresponse.Data = common.getCheckStatusHistorySummary(entity.checkPlanID, entity.beginDate, entity.endDate, entity.summaryType);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取检查明细分类统计
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void getCheckStatusClassSummary(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // The arguments are the same as getCheckStatusClassItemSummary: plan id and date
            // window.
            packresponse.Data = common.getCheckStatusClassSummary(entity.checkPlanID, entity.beginDate, entity.endDate);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取平面图片ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetCheckPlanDetailFloorPicID(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            JsonEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonEntity>(DataJson);
            // A single long comes back rather than an object, so it is wrapped before being placed
            // in the reply.
            long floorPicID = common.GetCheckPlanDetailFloorPicID(entity.CheckPlanDetailID);
            // ValueEntity<long> gives the bare id a container that GetResponseData can accept.
            Entity.ValueEntity<long> response = new Entity.ValueEntity<long>(floorPicID);
            // The generic argument Int64 matches the wrapped long. The second argument is passed
            // as null.
            packresponse.Data = GetResponseData<Int64>(response, null);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取房间类型
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetTemplateDetailList(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            CheckClassEntity entity = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckClassEntity>(DataJson);
            // The returned list is typed as CCheckTemplateDetailBase, selected by the TemplateIDs
            // in the request.
            List<ObteLix.CheckHouseLib.CCheckTemplateDetailBase> details = common.GetTemplateDetailList(entity.TemplateIDs);
            // The list is wrapped by GetResponseData with the same element type before it becomes
            // the payload.
            packresponse.Data = GetResponseData<ObteLix.CheckHouseLib.CCheckTemplateDetailBase>(details);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 复检保存单条结果
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void uploadOneReCheck(long UserID, string DataJson, int specialPermission)
        {
            Common common = new Common();
            checkResultEntity result = Newtonsoft.Json.JsonConvert.DeserializeObject<checkResultEntity>(DataJson);
            // This follows the same flow as uploadOneCheck, with the same entity type, but goes
            // through the recheck path of Common.
            packresponse.Data = common.uploadOneReCheck(result);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        #endregion
        #endregion


        /// <summary>
        /// 测试客户端与服务端的连接
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void TestConnection(long UserID, string DataJson, int specialPermission)
        {
            // Unlike the other handlers, this does not replace packresponse.Data. It sets two
            // fields on the object Data already holds and reads no input.
            packresponse.Data.NWRespCode = "0000";
            // The success message is fixed. Only the serialization below depends on what else Data
            // already contains.
            packresponse.Data.NWErrMsg = "测试连接成功！";
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取客户列表
        /// </summary>
        public void CustomerGetList(long UserID, string DataJson, int specialPermission)
        {
            Entity.CustomerE customerQE = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.CustomerE>(DataJson);
            // The parsed query is also stored in packrequest.Data before the business call.
            // Anything reading packrequest during or after the call sees this customer query.
            this.packrequest.Data = customerQE;
            // The Customer layer builds the reply data directly from the same parsed CustomerE.
            packresponse.Data= (new BLL.Customer()).GetRespData(customerQE);            
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(packresponse);
        }
    }
}
