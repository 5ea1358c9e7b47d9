/*
 * Serves client requests for owners, houses, meters, area codes and OA tasks through public
 * handlers that take the caller's user ID, a JSON payload and a permission flag. Most handlers
 * follow one path: deserialize the JSON into a request entity, record it on packrequest.Data, call
 * a business-layer object with its fields, put the result into packresponse.Data (often wrapped by
 * GetResponseData), and serialize packresponse into this.Response. The packrequest, packresponse
 * and Response members are instance state shared by every handler of Package. Each handler must
 * therefore set packresponse.Data before the final serialization, because that string is the
 * reply. A few handlers read the raw JSON with JObject or ignore the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using SydeBex.Entity;
using SydeBex.BLL;
using SydeBex.Entity.WyglClassEntity.Tenement;
using SydeBex.EntityCondition;
using SydeBex.BLL.OA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obtelix.Mobile.Common.Enums;
using EMatterRecordType = ObteLix.Mobile.Common.Enums.EMatterRecordType;
using ObteLix.Mobile.Index;
using Obtelix.Interface;

namespace SydeBex
{
    /// <summary>
    /// 客户端与服务端交互数据包类
    /// </summary>
    public partial class Package
    {
        #region 业主
        /// <summary>
        /// 修改业主信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void UpdateCustomerByID(long UserID, string DataJson, int specialPermission)
        {
            // The payload is read as a CustomerForUpdate. The Customer business object produces
            // the update result from it, and that result becomes the response data as returned,
            // without GetResponseData wrapping.
            SydeBex.Entity.CustomerForUpdate request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerForUpdate>(DataJson);
            packrequest.Data = request;
            packresponse.Data = new Customer().GetCustomerForUpdate(request);
            // Serializing packresponse is the last step. Any change made to packresponse after
            // this line would not reach the caller.
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询非业主账户的家庭关系（只供电子账单查询使用）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void FamilyGetList(long UserID, string DataJson, int specialPermission)
        {
            // The family lookup is done entirely by CustomerFamilyMethod.GetRespData, which
            // returns the finished response data for the parsed CustomerOwnerFamily.
            CustomerOwnerFamily request = JsonConvert.DeserializeObject<CustomerOwnerFamily>(DataJson);
            packrequest.Data = request;
            packresponse.Data = new CustomerFamilyMethod().GetRespData(request);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询房屋下业主的家庭和房屋等关系
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void HouseCustomerGetList(long UserID, string DataJson, int specialPermission)
        {
            // The house-to-owner and family relations come from CustomerFamilyMethod, which
            // receives the whole request object rather than single fields.
            SydeBex.BLL.HouseCustomerGetListRequest request = JsonConvert.DeserializeObject<SydeBex.BLL.HouseCustomerGetListRequest>(DataJson);
            packrequest.Data = request;
            packresponse.Data = new CustomerFamilyMethod().HouseCustomerGetList(request);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询业主下的业主列表（只供电子账单查询使用）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void HouseOwnerGetList(long UserID, string DataJson, int specialPermission)
        {
            // The payload carries a customer ID and a precinct ID in one entity.
            // CustomerFamilyMethod.HouseOwnerGetList builds the response data from it directly.
            SydeBex.BLL.CustomerIDPrecinctID request = JsonConvert.DeserializeObject<SydeBex.BLL.CustomerIDPrecinctID>(DataJson);
            packrequest.Data = request;
            packresponse.Data = new CustomerFamilyMethod().HouseOwnerGetList(request);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 业主获取其房屋信息（只供电子账单查询使用）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetHouse(long UserID, string DataJson, int specialPermission)
        {
            // Only the ID field of the payload is used. The houses found for that customer are
            // wrapped by GetResponseData typed as HouseCustomerE.
            IDEntity request = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<SydeBex.Entity.HouseCustomerE>(new Customer().GetHouseByCustomerID(request.ID));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 业主获取其服务信息（只供电子账单查询使用）
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetService(long UserID, string DataJson, int specialPermission)
        {
            // The same pattern as CustomerGetHouse is used here, but the lookup returns service
            // records typed ServiceCustomerE.
            IDEntity request = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<SydeBex.Entity.CRM.ServiceManagement.ServiceCustomerE>(new Customer().GetServiceByCustomerID(request.ID));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 保存PDA新增及扩展信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerPDASave(long UserID, string DataJson, int specialPermission)
        {
            // The caller's UserID is passed to Save together with the deserialized customer.
            // Whatever Save returns is wrapped by the non-generic GetResponseData overload.
            SydeBex.Entity.CustomerE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerE>(DataJson);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(new Customer().Save(request, UserID));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取业主ID列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetIDList(long UserID, string DataJson, int specialPermission)
        {
            // The ID list is fetched before the request is recorded on packrequest. The query
            // object is passed whole to Customer.GetIDList.
            SydeBex.EntityCondition.GetListByQueryE request = JsonConvert.DeserializeObject<SydeBex.EntityCondition.GetListByQueryE>(DataJson);
            List<IDEntity> list = new Customer().GetIDList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<IDEntity>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据房屋ID获取业主信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetListByProjHouseID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.EntityCondition.GetListByQueryE request = JsonConvert.DeserializeObject<SydeBex.EntityCondition.GetListByQueryE>(DataJson);
            // GetList receives the full query entity, so the house filter lives inside
            // GetListByQueryE rather than in a separate argument.
            List<SydeBex.Entity.CustomerE> list = new Customer().GetList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<SydeBex.Entity.CustomerE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据客户ID获取客户信息
        /// </summary>
        /// <param name="dataJson"></param>
        public void CustomerGetByCustomerID(long UserID,string DataJson, int specialPermission)
        {
            SydeBex.Entity.CustomerE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerE>(DataJson);
            List<SydeBex.Entity.CustomerE> list = null;
            // A positive PrecinctID narrows the lookup by precinct and the caller's UserID. A
            // zero, negative or absent PrecinctID falls back to the ID-only overload. For example,
            // {ID:12, PrecinctID:3} takes the first branch, while {ID:12} takes the second.
            if (request.PrecinctID > 0)
            {
                list = new Customer().GetByCustomerID(request.ID, request.PrecinctID,UserID);
            }
            else
            {
                list = new Customer().GetByCustomerID(request.ID);
            }
            
            // Both branches fill the same list variable, so the wrapping below does not depend on
            // which lookup ran.
            packrequest.Data = request;
            packresponse.Data = GetResponseData<SydeBex.Entity.CustomerE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);   
        }

        /// <summary>
        /// 获取客户扩展信息
        /// </summary>
        /// <param name="dataJson"></param>
        public void CustomerGetExtendInfo(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CustomerE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerE>(DataJson);
            // The IsUsingDBAccess flag of this Package is passed through to the extended-info
            // lookup, which returns a single object rather than a list.
            CustomerExtendInfoE list = new Customer().GetExtendInfoByCustomerID(request.ID, request.PrecinctID, IsUsingDBAccess);
            // The ResponseData is built by hand here instead of through GetResponseData. The
            // single extended-info object becomes the only entry of Record, and NWRespCode is set
            // to "0000". packrequest.Data is not assigned in this handler.
            ResponseData resp = new ResponseData();
            resp.Record = new List<object>();
            resp.Record.Add(list);
            resp.NWRespCode = "0000";
            packresponse.Data = resp;
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询客户历史视图
        /// </summary>
        /// <param name="dataJson"></param>
        public void CustomerGetHistoryView(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.CustomerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerQueryE>(DataJson);
            // A zero UserID in the payload is replaced by the caller's UserID, so the history
            // defaults to the requesting user. For example, payload UserID 0 with caller 57
            // queries 57, while payload 88 stays 88.
            if (request.UserID == 0)
            {
                request.UserID = UserID;
            }

            // The precinct, the resolved user and the paging fields PageSize and CurrentPage are
            // passed in that order, and the paged NSList is wrapped as HouseOwnerE.
            NSList<HouseOwnerE> list = new Customer().QueryHistoryView(request.PrecinctID, request.UserID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<HouseOwnerE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取客户自动产生的记录记录
        /// </summary>
        /// <param name="dataJson"></param>
        public void CustomerGetAutoRecord(long UserID,string DataJson, int specialPermission)
        {
            SydeBex.Entity.CustomerE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerE>(DataJson);
            // The lookup key is CustomerID converted with CNullToInt64, not the ID field used by
            // other customer handlers. The records come from GetParkingSpace.
            NSList<AutoRecordE> list = new Customer().GetParkingSpace(request.CustomerID.CNullToInt64());
            packrequest.Data = request;
            packresponse.Data = GetResponseData<AutoRecordE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取客户家庭关系
        /// </summary>
        /// <param name="dataJson"></param>
        public void CustomerGetFamilyRelation(long UserID,string DataJson,int specialPermission)
        {
            SydeBex.Entity.CustomerE request = JsonConvert.DeserializeObject<SydeBex.Entity.CustomerE>(DataJson);
            // The key is CustomerID converted with CNullToInt64, the same as for the auto records.
            // The relation list is wrapped by the non-generic GetResponseData.
            List<CustomerFamilyRelationE> list = new Customer().GetFamilyRelation(request.CustomerID.CNullToInt64());
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 查询业主
        /// </summary>
        /// <param name="dataJson"></param>
        public void HouseOwnerQuery(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);
            // Keyword, precinct, house and paging fields from HouseOwnerQueryE are passed
            // separately to the owner search.
            NSList<HouseOwnerE> list = new Customer().QueryHouseOwner(request.Keyword, request.PrecinctID, request.HouseID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 催收经理获取客户中的缴费通知
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetUnPaidCharge(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);
            // This handler takes the same five inputs as HouseOwnerQuery, but the owners come from
            // the unpaid-charge query.
            NSList<HouseOwnerE> list = new Customer().QueryUnPaidChargeHouseOwner(request.Keyword, request.PrecinctID, request.HouseID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户服务经理获取客户中的投诉业主信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetComplainted(long UserID, string DataJson, int specialPermission)
        {
            HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);
            // Only the precinct and paging fields are used. Keyword and HouseID in the payload do
            // not affect the complaint query.
            NSList<HouseOwnerE> list = new Customer().QueryComplaintedHouseOwner(request.PrecinctID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户服务经理获取客户中的报修业主信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetRepaired(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);
            // This takes the same precinct-and-paging shape as the complaint query. Keyword and
            // HouseID are not passed.
            NSList<HouseOwnerE> list = new Customer().QueryRepairedHouseOwner(request.PrecinctID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户服务经理获取客户中的装修业主信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerGetInDecorate(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE request = JsonConvert.DeserializeObject<SydeBex.Entity.WyglClassEntity.Tenement.HouseOwnerQueryE>(DataJson);
            // This takes the same precinct-and-paging shape again, here selecting owners from the
            // decoration query.
            NSList<HouseOwnerE> list = new Customer().QueryInDecorateHouseOwner(request.PrecinctID, request.PageSize, request.CurrentPage);
            packrequest.Data = request;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 房屋

        /// <summary>
        /// 按入口获取房屋详细列表(限制5000条)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.House request = new SydeBex.BLL.House();
            request = JsonConvert.DeserializeObject<SydeBex.BLL.House>(DataJson);
            int totalNumber = 0;
            packrequest.Data = request;

            // The UsingDBRoute app setting picks the query path. A value of 1 uses GetRespDataNew,
            // which also receives Type and the company ID from GetCompanyID. Any other value uses
            // GetRespData.
            int usingDBRoute = PublicFuction.CNullToInt(System.Configuration.ConfigurationSettings.AppSettings["UsingDBRoute"]);
            if (usingDBRoute == 1)
            {
                //IsGetPrecinctLevel 0 代表获取当前物业公司楼房下相关数据  1代表获取物业公司级别数据
                if (request.IsGetPrecinctLevel.CNullToInt64() == 0)
                {
                    // Every path caps the result at 5000 rows from index 0, sorted by A.OrderStr.
                    // When IsGetPrecinctLevel converts to 0 the overload without it is used;
                    // otherwise its value is passed through.
                    packresponse.Data = request.GetRespDataNew(5000, 0, request.Condition, " A.OrderStr ", request.Type, request.GetCompanyID(), request.CityCode, out totalNumber);
                }
                else
                {
                    packresponse.Data = request.GetRespDataNew(5000, 0, request.Condition, " A.OrderStr ", request.Type, request.GetCompanyID(), request.IsGetPrecinctLevel, request.CityCode, out totalNumber);
                }
            }
            else
            {
                // This is the same IsGetPrecinctLevel split for the non-routed path, without Type
                // or the company ID.
                if (request.IsGetPrecinctLevel.CNullToInt64() == 0)
                {
                    packresponse.Data = request.GetRespData(5000, 0, request.Condition, " A.OrderStr ", request.CityCode, out totalNumber);
                }
                else
                {
                    packresponse.Data = request.GetRespData(5000, 0, request.Condition, " A.OrderStr ", request.IsGetPrecinctLevel, request.CityCode, out totalNumber);
                }
            }

            // When IsChargeEasy is 1, the response already built is handed to
            // AuthCharageEasyPrecinct before serialization, so changes it makes to
            // packresponse.Data reach the caller.
            if (request.IsChargeEasy == 1)
            {
                request.AuthCharageEasyPrecinct(packresponse.Data);
            }

            this.Response = JsonConvert.SerializeObject(packresponse);            
        }

        /// <summary>
        /// 按公司组织架构反查所有权节点
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseForDepartGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.SystemBase.Department req = JsonConvert.DeserializeObject<SydeBex.BLL.SystemBase.Department>(DataJson);
            // The department tree lookup starts from the ParentId sent in the payload and runs on
            // the deserialized Department itself.
            List<SydeBex.BLL.SystemBase.DepartmentHE> list = req.HouseForDepartGetList(req.ParentId);
            packrequest.Data = req;
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 按公司组织架构反查所属房屋列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseForDepartHouseGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.House req = new SydeBex.BLL.House();
            req = JsonConvert.DeserializeObject<SydeBex.BLL.House>(DataJson);
            int totalNumber = 0;
            packrequest.Data = req;
            // Houses for a department are capped at 5000 rows from index 0 and ordered by
            // A.OrderStr, with DepartmentID taken from the payload.
            packresponse.Data = req.HouseForDepartHouseGetList(5000, 0, req.DepartmentID, " A.OrderStr ", out totalNumber);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 按公司关系反查父级公司
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseForParentDepartGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.SystemBase.Department req = JsonConvert.DeserializeObject<SydeBex.BLL.SystemBase.Department>(DataJson);
            // The parent departments are derived from the deserialized Department's own fields,
            // since no argument is passed. packrequest.Data is not set here.
            packresponse.Data = GetResponseData<SydeBex.Entity.System.DepartmentE>(req.HouseForParentDepartGetList());
            this.Response = JsonConvert.SerializeObject(packresponse);
        }


        /// <summary>
        /// 按入口获取此房屋下层级列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseGetChild(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.House request = new SydeBex.BLL.House();
            request = JsonConvert.DeserializeObject<SydeBex.BLL.House>(DataJson);
            int totalNumber = 0;
            packrequest.Data = request;
            // A PageSize of 0 or a missing PageSize means unpaged, which becomes 5000 rows from
            // index 0 and overrides any PageIndex sent. For example, PageSize 0 with PageIndex 3
            // gives 5000 and 0, while PageSize 20 with PageIndex 3 passes through.
            int PageSize = request.PageSize;
            int PageIndex = request.PageIndex;
            if (PageSize == 0)
            {
                PageSize = 5000;
                PageIndex = 0;
            }

            StringBuilder strCondition = new StringBuilder();
            // The base condition restricts rows to the direct children of HouseID by matching
            // their ParentID. The filter is sent as SQL text rather than as a separate argument.
            strCondition.Append(" and a.ParentID=" + request.HouseID);
            // A BlockType of 0 leaves only the parent filter. Any other value adds a ResKind
            // restriction for children whose parent row itself has ParentID 0.
            if (request.BlockType != 0)//  1整栋 2 楼层 3单元 4 房间
            {
                // ------如果只获取整栋  SQL加以下条件
                strCondition.Append("and (((SELECT b.ParentID FROM CRM_HouseInfo b WHERE b.ID=A.ParentID)=0 AND ResKind in( ");
                // BlockType 1 or 3 selects the first ResKind set, and every other non-zero value
                // selects the second.
                if (request.BlockType == 1 || request.BlockType == 3)
                {
                    strCondition.Append("2,3,4,8");
                }
                else
                {
                    strCondition.Append("10,11");
                }

                // The OR branch lets through children whose parent row has a non-zero ParentID, so
                // the ResKind restriction applies only directly under top-level rows.
                strCondition.Append(" )) OR  (SELECT b.ParentID FROM CRM_HouseInfo b WHERE b.ID=A.ParentID)<>0)");
            }
            // Rows are ordered by A.OrderStr then a.ID. The empty string takes the argument
            // position that HouseGetList fills with request.CityCode.
            packresponse.Data = request.GetRespData(PageSize, PageIndex, strCondition.ToString(), " A.OrderStr, a.ID ", "", out totalNumber); ;

            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据传入门户、机构或项目，房屋和客户ID（ID为0则忽略），房屋编码获取对应房屋id及其子类所有房屋id以及客户信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void HouseGetIDList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.EntityCondition.GetListByQueryE request = JsonConvert.DeserializeObject<SydeBex.EntityCondition.GetListByQueryE>(DataJson);
            packrequest.Data = request;
            // The query entity is passed whole to House.GetIDList, which resolves the house and
            // its descendant IDs together with customer data.
            List<IDEntity> list = new House().GetIDList(request);
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// This has the same request and response shape as HouseGetIDList, but the ID list comes
        /// from House.GetIDList2.
        /// </summary>
        public void HouseGetIDList2(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.EntityCondition.GetListByQueryE request = JsonConvert.DeserializeObject<SydeBex.EntityCondition.GetListByQueryE>(DataJson);
            packrequest.Data = request;
            List<IDEntity> list = new House().GetIDList2(request);
            packresponse.Data = GetResponseData(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 抄表子系统

        /// <summary>
        /// 根据传入的查询条件，获取仪表数据列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Meter request = new SydeBex.BLL.Meter();
            request = JsonConvert.DeserializeObject<SydeBex.BLL.Meter>(DataJson);
            packrequest.Data = request;
            // The deserialized Meter runs its own list query using its Condition text and HouseID.
            packresponse.Data = request.GetListRespData(request.Condition, request.HouseID);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 仪表表读数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterDegreeGetList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.Meter request = new SydeBex.BLL.Meter();
            request = JsonConvert.DeserializeObject<SydeBex.BLL.Meter>(DataJson);
            packrequest.Data = request;
            // This mirrors MeterGetList, but the degree variant of the list query supplies the
            // readings.
            packresponse.Data = request.GetListRespDataDegree(request.Condition, request.HouseID);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 用于PDA抄表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterDegreeSave(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.MeterDegreeE request = new SydeBex.Entity.MeterDegreeE();
            request = JsonConvert.DeserializeObject<SydeBex.Entity.MeterDegreeE>(DataJson);
            packrequest.Data = request;
            // The reading is saved through a fresh Meter business object, and its return value
            // becomes the response data without further wrapping.
            packresponse.Data = new SydeBex.BLL.Meter().MeterDegreeSave(request);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 根据主键查询读数录入详情
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterDegreeGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = new IDEntity();
            request = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            packrequest.Data = request;
            // Only the ID from the payload is used, to fetch one reading's detail as ready-made
            // response data.
            packresponse.Data = new SydeBex.BLL.Meter().MeterDegreeGetRespData(request.ID);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取仪表ID列表(只取物业级数据)
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterGetIDList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.EntityCondition.GetListByQueryE request = JsonConvert.DeserializeObject<SydeBex.EntityCondition.GetListByQueryE>(DataJson);
            // The ID list comes from the Meter business object for the query entity and is wrapped
            // as IDEntity.
            var list = new SydeBex.BLL.Meter().GetIDList(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<IDEntity>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取一个仪表实体
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterGet(long UserID, string DataJson, int specialPermission)
        {
            IDEntity request = JsonConvert.DeserializeObject<IDEntity>(DataJson);
            // Get returns a list even for a single ID, which GetResponseData then wraps as MeterE.
            List<SydeBex.Entity.MeterE> list = new Meter().Get(request.ID);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MeterE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);    
        }

        /// <summary>
        /// 获取某一个房屋下仪表数量
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void MeterGetCountByHouseID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.MeterSearchE request = JsonConvert.DeserializeObject<SydeBex.Entity.MeterSearchE>(DataJson);
            // The count for the house is computed from the whole MeterSearchE, not just a house
            // ID.
            MeterCountE meter = new SydeBex.BLL.Meter().GetCountByHouseID(request);
            packrequest.Data = request;
            packresponse.Data.RecordCount = meter.Count;
            // The single MeterCountE object is passed to GetResponseData on its own, not inside a
            // list.
            packresponse.Data = GetResponseData<MeterCountE>(meter);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取某一个房屋下的仪表列表
        /// </summary>
        public void MeterGetListByHouseID(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.Entity.MeterSearchE request = JsonConvert.DeserializeObject<SydeBex.Entity.MeterSearchE>(DataJson);
            // The meter list for a house is fetched with the full search entity and wrapped as
            // MeterE.
            List<MeterE> list = new SydeBex.BLL.Meter().GetListByHouseID(request);
            packrequest.Data = request;
            packresponse.Data = GetResponseData<MeterE>(list);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        #endregion

        #region 基础物业数据
        /// <summary>
        /// 获取省市代码
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        public void QueryAreaCity(long UserID, string DataJson, int specialPermission)
        {
            // The payload is not read here. The province and city codes come from City.GetAreaCode
            // as ready response data.
            City city = new City();
            packresponse.Data = city.GetAreaCode();
            this.Response = JsonConvert.SerializeObject(packresponse);
        }
        #endregion

        #region 客户任务历史视图
        #endregion

        #region OA接口

        #region 我跟触我的待办

        /// <summary>
        /// 客户端获取我的任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetMyTaskList(long UserID, string DataJson, int specialPermission)
        {
            ObteLix.Mobile.Index.MatterDetailListQueryE request = JsonConvert.DeserializeObject<ObteLix.Mobile.Index.MatterDetailListQueryE>(DataJson);
            // The MatterRecord is created for the MyTask type before reading, so the same reader
            // serves the other task lists through other types.
            ObteLix.Mobile.Index.MatterRecord matter = ObteLix.Mobile.Index.MatterRecord.Create(EMatterRecordType.MyTask);
            // Keyword and process name are joined with a "§" separator into one filter string. For
            // example, KeyWord "repair" and ProcessName "" give "repair§". A null KeyWord becomes
            // "", because string concatenation treats null as empty.
            matter.ReadList(request.KeyWord + "§" + request.ProcessName);
            // The record that now holds the loaded tasks is sent back as the only item of a
            // one-element list.
            packresponse.Data = GetResponseData(new List<ObteLix.Mobile.Index.MatterRecord>() {matter});
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// （无需登录）客户端获取我的任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetMyTaskListNoLogin(long UserID, string DataJson, int specialPermission)
        {
            // The payload is read as a raw JObject instead of a typed entity. Account and KeyWord
            // are fetched by name and passed to TaskDataToPublic, so the account in the payload,
            // not UserID, selects whose tasks are returned.
            JObject jo = JObject.Parse(DataJson);
            string account = jo.Value<string>("Account");
            string condition = jo.Value<string>("KeyWord");
            TaskData data = new TaskData();
            packresponse.Data = GetResponseData(data.TaskDataToPublic(account,condition));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 用于效率排名
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetTaskTimeRanking(long UserID, string DataJson, int specialPermission)
        {
            // The three ranking inputs are read by property name from the raw JSON and passed to
            // TaskTimeRanking in the same order.
            JObject jo = JObject.Parse(DataJson);
            decimal timeOutStandard = jo.Value<decimal>("TimeOutStandard");
            int toptNum = jo.Value<int>("TopNum");
            int orderType = jo.Value<int>("OrderType");
            TaskData data = new TaskData();
            packresponse.Data = GetResponseData(data.TaskTimeRanking(timeOutStandard, toptNum, orderType));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 无需登录修改密码
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAUpdateUserPassWord(long UserID, string DataJson, int specialPermission)
        {
            JObject jo = JObject.Parse(DataJson);
            string account = jo.Value<string>("Account");
            string password = jo.Value<string>("NewPassWord");
            // The reply starts as the success code "0000" with its message, and is changed only if
            // the update reports a failure.
            string respCode = "0000";
            string respMsg = "修改成功";
            TaskData data = new TaskData();
            ReturnCode returnCode = data.UpdateUserPassWord(account, password);
            // Any negative Code from UpdateUserPassWord turns the reply into "-100" with the
            // returned Summary as the message, while zero or a positive value keeps "0000". For
            // example, Code -1 gives "-100" and Code 0 gives "0000".
            if (returnCode.Code < 0)
            {
                respCode = "-100";
                respMsg = returnCode.Summary;
            }

            // The codes are written onto the existing packresponse.Data rather than a new
            // ResponseData. Data must already be non-null here, or the assignment throws a
            // NullReferenceException.
            packresponse.Data.NWRespCode = respCode;
            packresponse.Data.NWErrMsg = respMsg; 

            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获得任务名
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetProcessName(long UserID,string DataJson, int specialPermission)
        {
            PrideNex.Client.NSTask nsTask = new PrideNex.Client.NSTask();
            // Process names come straight from an NSTask client, and the payload is not read.
            packresponse.Data = GetResponseData(nsTask.GetProcessNames(""));
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户端获取我的共享任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetMyShareTaskList(long UserID, string DataJson, int specialPermission)
        {
            ObteLix.Mobile.Index.MatterDetailListQueryE request = JsonConvert.DeserializeObject<ObteLix.Mobile.Index.MatterDetailListQueryE>(DataJson);
            // The record is created for the ShareTask type. Only KeyWord is passed, with no "§"
            // separator and no process name, unlike OAGetMyTaskList.
            ObteLix.Mobile.Index.MatterRecord matter = ObteLix.Mobile.Index.MatterRecord.Create(EMatterRecordType.ShareTask);
            matter.ReadList(request.KeyWord);
            packresponse.Data = GetResponseData(new List<ObteLix.Mobile.Index.MatterRecord>() { matter });
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 客户端获取我已完成的（经办的）任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetMyDealTaskList(long UserID, string DataJson, int specialPermission)
        {
            ObteLix.Mobile.Index.MatterDetailListQueryE request = JsonConvert.DeserializeObject<ObteLix.Mobile.Index.MatterDetailListQueryE>(DataJson);
            // MatterMyDealWork loads its list from the whole query entity, and it is added to a
            // List of MatterRecord below, so it must be usable as a MatterRecord.
            ObteLix.Mobile.Index.MatterMyDealWork matter = new ObteLix.Mobile.Index.MatterMyDealWork();
            matter.OAGetMyDealTaskList(request);
            packresponse.Data = GetResponseData(new List<ObteLix.Mobile.Index.MatterRecord>() { matter });
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获得任务名第二个接口
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetTaskType(long UserID, string DataJson, int specialPermission)
        {
            PrideNex.Client.NSTask nsTask = new PrideNex.Client.NSTask();
            // Process types come from the NSTask client with no input, and the payload is not
            // read.
            packresponse.Data = GetResponseData(nsTask.GetProcessType());
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 领取共享任务
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAPickupShareStep(long UserID, string DataJson, int specialPermission)
        {
            // The deserialized Task picks up the share step using its own fields. Its return value
            // becomes the response data as returned.
            SydeBex.BLL.OA.Task request = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            packresponse.Data = request.PickupShareStep();
            this.Response = JsonConvert.SerializeObject(packresponse);
        }


        #endregion
        /// <summary>
        /// The Task described by the payload counts its share tasks. The int is wrapped in a
        /// ValueEntity so GetResponseData can return a single value, with null as its second
        /// argument.
        /// </summary>
        public void OAGetMyShareTaskCount(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.OA.Task request = JsonConvert.DeserializeObject<SydeBex.BLL.OA.Task>(DataJson);
            int count = request.GetMyShareTaskCount();
            SydeBex.Entity.ValueEntity<int> entity = new SydeBex.Entity.ValueEntity<int>(count);
            packresponse.Data = GetResponseData<int>(entity, null);
            this.Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// [OA获取首次统一身份认证登录URL]
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetTravelSSOLoginUrl(long UserID, string DataJson, int specialPermission)
        {
            TravelQueryE request = JsonConvert.DeserializeObject<TravelQueryE>(DataJson);
            // The SSO URL is built from the Account in the payload and returned as a single string
            // wrapped in a ValueEntity.
            string url = request.GetSSOUrl(request.Account);
            var entity = new Entity.ValueEntity<string>(url);
            this.packresponse.Data = GetResponseData<string>(entity, null);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// [ZGJ接口单点登录调用URL]
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="dataJson"></param>
        /// <param name="specialPermission"></param>
        public void OAGetZgjSSOUrl(long UserID, string DataJson, int specialPermission)
        {
            ZGJInterface zgjInterface = new ZGJInterface();
            // The payload is not read here. The URL depends only on the fixed "Mobile" argument,
            // and is wrapped the same way as the travel SSO URL.
            var url  = zgjInterface.GetSSOUrl("Mobile");
            var entity = new Entity.ValueEntity<string>(url);
            this.packresponse.Data = GetResponseData<string>(entity, null);
            this.Response = JsonConvert.SerializeObject(this.packresponse);
        }

        #endregion
    }
}
