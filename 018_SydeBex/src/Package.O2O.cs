/*
 * Handlers in this part of Package turn a JSON request string into one business-layer call and a
 * JSON response. Each deserializes DataJson with Newtonsoft.Json into a request type and creates a
 * new business object (ServicesBll, PropertyBll, CustomerBll, MallBll, SystemBll, Common or
 * WeekPlan). It passes the query to one method of that object and stores the return value in
 * packresponse.Data. The last step serializes the whole packresponse into Response, so Data has to
 * be assigned before that call. No handler catches exceptions, so deserialization and
 * business-layer failures reach the caller, and no business object is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Web;
using SydeBex.Entity;
using Newtonsoft.Json;
using SydeBex.BLL;
using SydeBex.BLL.SystemBase;
using SydeBex.BLL.OfficeManagement.ProjectManager;
using SydeBex.Entity.OfficeManagement.ProjectManager;
using SydeBex.Entity.OfficeManagement.HumanResource;
using SydeBex.BLL.OfficeManagement.HumanResource;
namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 添加服务方法 8026
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OAddServices(long UserID, string DataJson, int specialPermission)
        {
            // The add handler sends its ServiceQuery to ServicesBll.O2OAddServices. The same
            // ServiceQuery type is the request for the detail, list, delete and evaluation
            // handlers below, so a field added to it becomes readable JSON input for all five.
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            // JsonConvert.DeserializeObject throws on malformed JSON or a null DataJson string and
            // returns null for the literal JSON text null. In that last case a null query is
            // handed to the business method, and what happens next depends on that method.
            ObteLix.O2O.Common.ServiceQuery query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.ServiceQuery>(DataJson);
            // Whatever the business method returns becomes the payload as it is. This handler does
            // not inspect or wrap it.
            packresponse.Data = bll.O2OAddServices(query);
            // packresponse is serialized as a whole, so any other members it holds go into
            // Response together with the Data just assigned. Data is replaced on each call, not
            // merged with an earlier value.
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取服务详细方法 8027
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OGetServicesDetail(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            // The detail lookup reads the same ServiceQuery shape as the add handler. Only the
            // ServicesBll method differs, so the fields the detail call uses are decided by
            // O2OGetServicesDetail.
            ObteLix.O2O.Common.ServiceQuery query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.ServiceQuery>(DataJson);
            packresponse.Data = bll.O2OGetServicesDetail(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 获取服务列表方法 8028 废弃
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OGetServicesList(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
             ObteLix.O2O.Common.ServiceQuery query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.ServiceQuery>(DataJson);
            // The list is produced by ServicesBll.O2OGetServicesList from the same ServiceQuery,
            // so paging or filtering, if any, happens in that method and not here.
            packresponse.Data = bll.O2OGetServicesList(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }

        /// <summary>
        /// 删除服务方法 8029
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2ODeleteServices(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            ObteLix.O2O.Common.ServiceQuery query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.ServiceQuery>(DataJson);
            // Deletion is handed to ServicesBll.O2ODeleteServices as is. The handler makes no
            // lookup of its own before passing the query on, so any existence or ownership rule
            // has to live in that method.
            packresponse.Data = bll.O2ODeleteServices(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 服务投诉、评价 8030
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OEvaluationServices(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            ObteLix.O2O.Common.ServiceQuery query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.ServiceQuery>(DataJson);
            // Complaints and evaluations share one business call, so telling the two apart is left
            // to ServicesBll.O2OEvaluationServices and the ServiceQuery fields it reads.
            packresponse.Data = bll.O2OEvaluationServices(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取客户的小区及楼传的地址信息 8031
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OGetPrecinctOwnerAddress(long UserID, string DataJson, int specialPermission)
        {
            // The address lookup is routed to PropertyBll rather than ServicesBll, and its request
            // is read as HouseQueryBase instead of ServiceQuery.
            SydeBex.BLL.O2O.Property.PropertyBll bll = new BLL.O2O.Property.PropertyBll();
            ObteLix.O2O.Common.HouseQueryBase query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.HouseQueryBase>(DataJson);
            packresponse.Data = bll.O2OGetPrecinctOwnerAddress(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 切换小区 8032
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OSwitchPrecinct(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Property.PropertyBll bll = new BLL.O2O.Property.PropertyBll();
            ObteLix.O2O.Common.HouseQueryBase query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.HouseQueryBase>(DataJson);
            // Switching precinct reuses HouseQueryBase, the same request type as the address
            // handler above, so both accept the same JSON fields. PropertyBll.O2OSwitchPrecinct
            // decides what comes back.
            packresponse.Data = bll.O2OSwitchPrecinct(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 更新服务状态 8035
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2OUpdateServicesStatus(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            // The status update has its own request type, QueryCode8035, and calls
            // ServicesBll.UpdateServicesStatus.
            ObteLix.O2O.Common.QueryCode8035 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8035>(DataJson);
            packresponse.Data = bll.UpdateServicesStatus(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 删除客户的某个地址 8036
        /// </summary>
        /// <param name=" JSON请求对象字符串"></param>
        public void O2ODeleteOwnerAddress(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Customer.CustomerBll bll = new BLL.O2O.Customer.CustomerBll();
            // Address deletion goes to CustomerBll with an AddressQueryBase request, unlike the
            // property-side address lookup above.
            ObteLix.O2O.Common.AddressQueryBase query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.AddressQueryBase>(DataJson);
            packresponse.Data = bll.O2ODeleteOwnerAddress(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 物业通知 8037
        /// </summary>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void O2O8037(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Property.PropertyBll bll = new BLL.O2O.Property.PropertyBll();
            ObteLix.O2O.Common.QueryCode8037 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8037>(DataJson);
            // The notice handler pairs QueryCode8037 with PropertyBll.Bll8037, the same number in
            // both the request type and the business method.
            packresponse.Data = bll.Bll8037(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取业主信息 8038
        /// </summary>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void O2O8038(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Customer.CustomerBll bll = new BLL.O2O.Customer.CustomerBll();
            ObteLix.O2O.Common.QueryCode8038 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8038>(DataJson);
            // Reading owner data (8038) and updating it (8039, below) both go to CustomerBll. Each
            // has its own numbered request type, so their accepted JSON shapes are independent.
            packresponse.Data = bll.Bll8038(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 更新业主信息 8039
        /// </summary>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void O2O8039(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Customer.CustomerBll bll = new BLL.O2O.Customer.CustomerBll();
            ObteLix.O2O.Common.QueryCode8039 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8039>(DataJson);
            // The update result returned by CustomerBll.Bll8039 is sent back as the payload
            // without further checks here.
            packresponse.Data = bll.Bll8039(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 超市商品列表
        /// </summary>
        public void O2O8040(long UserID, string DataJson, int specialPermission)
        {
            // Most mall handlers from here on follow one pattern: O2O80nn deserializes
            // QueryCode80nn and calls MallBll.Bll80nn with it. The exceptions to that pattern are
            // noted where they occur.
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8040 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8040>(DataJson);
            packresponse.Data = bll.Bll8040(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 分类商品列表
        /// </summary>
        public void O2O8041(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8041 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8041>(DataJson);
            packresponse.Data = bll.Bll8041(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 商品详情
        /// </summary>
        public void O2O8042(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8042 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8042>(DataJson);
            packresponse.Data = bll.Bll8042(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 生成调整订单
        /// </summary>
        public void O2O8043(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8043 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8043>(DataJson);
            // QueryCode8043 and Bll8043 form a separate pair from the order-creation pair below.
            // The two handlers share nothing but the MallBll class.
            packresponse.Data = bll.Bll8043(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 生成订单
        /// </summary>
        public void O2O8044(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            // QueryCode8044 is also the request type read by O2O8058 and O2O8059. A change to its
            // fields therefore changes what those two handlers accept as well.
            ObteLix.O2O.Common.QueryCode8044 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8044>(DataJson);
            packresponse.Data = bll.Bll8044(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 订单添加留言
        /// </summary>
        public void O2O8045(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8045 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8045>(DataJson);
            // The message is attached by MallBll.Bll8045. This handler only forwards the
            // deserialized QueryCode8045.
            packresponse.Data = bll.Bll8045(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 订单分页列表
        /// </summary>
        public void O2O8046(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8046 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8046>(DataJson);
            // Paging values, if the request carries any, are interpreted inside Bll8046. Nothing
            // here checks or defaults them.
            packresponse.Data = bll.Bll8046(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 收货人列表
        /// </summary>
        public void O2O8047(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8047 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8047>(DataJson);
            // The consignee list comes straight from Bll8047 for the given QueryCode8047.
            packresponse.Data = bll.Bll8047(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 商户列表
        /// </summary>
        public void O2O8048(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8048 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8048>(DataJson);
            // The merchant list comes straight from Bll8048 for the given QueryCode8048.
            packresponse.Data = bll.Bll8048(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 商户分类列表
        /// </summary>
        public void O2O8049(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8049 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8049>(DataJson);
            // The merchant category list comes straight from Bll8049 for the given QueryCode8049.
            packresponse.Data = bll.Bll8049(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取热卖商品列表
        /// </summary>
        public void O2OGetHotProduct(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            // The handler name carries no number, but its request type and business call are the
            // numbered pair QueryCode8050 and Bll8050.
            ObteLix.O2O.Common.QueryCode8050 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8050>(DataJson);
            packresponse.Data = bll.Bll8050(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 热门商家列表
        /// </summary>
        public void O2OGetHotShop(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            // The handler name carries no number, but its request type and business call are the
            // numbered pair QueryCode8051 and Bll8051.
            ObteLix.O2O.Common.QueryCode8051 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8051>(DataJson);
            packresponse.Data = bll.Bll8051(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 商户自定义分类列表
        /// </summary>
        public void O2OShopCustomCagtegory(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            // The handler name carries no number, but its request type and business call are the
            // numbered pair QueryCode8052 and Bll8052.
            ObteLix.O2O.Common.QueryCode8052 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8052>(DataJson);
            packresponse.Data = bll.Bll8052(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 热门商户分类列表
        /// </summary>
        public void O2O8053(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            // Hot merchant categories use QueryCode8053 and Bll8053, a separate call from the
            // plain category list of O2O8049.
            ObteLix.O2O.Common.QueryCode8053 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8053>(DataJson);
            packresponse.Data = bll.Bll8053(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 积分兑换列表
        /// </summary>
        public void O2O8054(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8054 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8054>(DataJson);
            // The points-exchange list (8054) and its detail (8055, below) are separate MallBll
            // calls with separate request types.
            packresponse.Data = bll.Bll8054(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 积分兑换详情
        /// </summary>
        public void O2O8055(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8055 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8055>(DataJson);
            // The detail result of Bll8055 is returned as is.
            packresponse.Data = bll.Bll8055(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 客户退出商城
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void O2O8056(long UserID, string DataJson, int specialPermission)
        {
            // Logout goes through CustomerBll.O2OOwnerLogout, which returns the response data and
            // also writes a code back through an out parameter.
            SydeBex.BLL.O2O.Customer.CustomerBll bll = new BLL.O2O.Customer.CustomerBll();
            ObteLix.O2O.Common.O2OQueryEntity query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.O2OQueryEntity>(DataJson);
            // If the logout call writes back null or an empty string, the removal below is
            // skipped.
            string UserJpushCode = "";
            packresponse.Data = bll.O2OOwnerLogout(query,out UserJpushCode);
            if (!string.IsNullOrEmpty(UserJpushCode))
            {
                // This removes an entry from application-wide state, which every request shares,
                // not per-session state. The key is "1_" followed by the code, so a code "abc"
                // removes key "1_abc". HttpContext.Current is null outside an ASP.NET request, so
                // this line needs a live request context. The removal runs before serialization,
                // but the response still carries the logout result.
                System.Web.HttpContext.Current.Application.Remove("1_" + UserJpushCode);
            }
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 获取地推码分配人
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void O2O8057(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8057 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8057>(DataJson);
            // The push-code assignee lookup follows the numbered pattern: QueryCode8057 goes to
            // MallBll.Bll8057.
            packresponse.Data = bll.Bll8057(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// This handler reads its request as QueryCode8044, the order-creation request type, but
        /// passes it to Bll8058 instead of Bll8044. Its JSON therefore has the same shape as
        /// O2O8044's.
        /// </summary>
        public void O2O8058(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8044 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8044>(DataJson);
            packresponse.Data = bll.Bll8058(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// This handler uses the same QueryCode8044 request as O2O8058, with the result taken from
        /// Bll8059.
        /// </summary>
        public void O2O8059(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8044 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8044>(DataJson);
            packresponse.Data = bll.Bll8059(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// Two business calls are chained here. Bll8060 runs first, and when it returns at least
        /// one record, the OrderID of the first record becomes the only input of Bll8062. The
        /// Bll8062 result then replaces the Bll8060 result in the response. With an empty Record
        /// list, the Bll8060 result is sent unchanged.
        /// </summary>
        public void O2O8060(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8060 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8060>(DataJson);
            packresponse.Data = bll.Bll8060(query);
            // Data.Record is read straight after assignment, so Bll8060 has to return a non-null
            // result with a non-null Record list. Otherwise a NullReferenceException is thrown
            // here.
            if (packresponse.Data.Record.Count > 0)
            {
                // Only the first record is used, and any further records are ignored. The explicit
                // cast throws InvalidCastException if that record is not a ResultCode8060.
                ObteLix.O2O.Common.ResultCode8060 entity = (ObteLix.O2O.Common.ResultCode8060)packresponse.Data.Record[0];
                ObteLix.O2O.Common.QueryCode8062 queryEntity=new ObteLix.O2O.Common.QueryCode8062()
                {
                    OrderID=entity.OrderID
                };
                // Overwrites packresponse.Data, so the caller gets the Bll8062 result for that
                // order. This is the same output O2O8062 gives for a request whose JSON sets only
                // OrderID.
                packresponse.Data = bll.Bll8062(queryEntity);
            }
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8061(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8061 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8061>(DataJson);
            packresponse.Data = bll.Bll8061(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8062(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8062 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8062>(DataJson);
            // This is the stand-alone form of the second step of O2O8060, with the QueryCode8062
            // taken directly from the request JSON.
            packresponse.Data = bll.Bll8062(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8063(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8063 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8063>(DataJson);
            // The result comes straight from Bll8063 for the given QueryCode8063.
            packresponse.Data = bll.Bll8063(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8064(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8064 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8064>(DataJson);
            // The result comes straight from Bll8064 for the given QueryCode8064.
            packresponse.Data = bll.Bll8064(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8065(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8065 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8065>(DataJson);
            // The result comes straight from Bll8065 for the given QueryCode8065.
            packresponse.Data = bll.Bll8065(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8066(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8066 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8066>(DataJson);
            // The result comes straight from Bll8066 for the given QueryCode8066.
            packresponse.Data = bll.Bll8066(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8067(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Customer.CustomerBll bll = new BLL.O2O.Customer.CustomerBll();
            ObteLix.O2O.Common.QueryCode8067 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8067>(DataJson);
            // This numbered handler leaves the mall pattern: it calls
            // CustomerBll.O2OSwitchIsReceivePush, so the push setting is handled on the customer
            // side.
            packresponse.Data = bll.O2OSwitchIsReceivePush(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8068(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8068 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8068>(DataJson);
            // The result comes straight from Bll8068 for the given QueryCode8068.
            packresponse.Data = bll.Bll8068(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8069(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.System.SystemBll bll = new BLL.O2O.System.SystemBll();
            ObteLix.O2O.Common.QueryCode8069 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8069>(DataJson);
            // The version lookup is served by SystemBll.O2OGetLatestVersion, not MallBll, using a
            // QueryCode8069 request.
            packresponse.Data = bll.O2OGetLatestVersion(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8070(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8070 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8070>(DataJson);
            // The result comes straight from Bll8070 for the given QueryCode8070.
            packresponse.Data = bll.Bll8070(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8071(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.System.SystemBll bll = new BLL.O2O.System.SystemBll();
            ObteLix.O2O.Common.QueryCode8071 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8071>(DataJson);
            // SystemBll.Bll8071 handles this request, again outside the mall business class.
            packresponse.Data = bll.Bll8071(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// O2O8072, O2O8073 and O2O8074 share the request type QueryCode8072 and the single method
        /// MallBll.BllOrderHandle. They differ only in the Action value each one sets.
        /// </summary>
        public void O2O8072(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8072 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8072>(DataJson);
            // Action is assigned after deserialization, so any Action in the incoming JSON is
            // overwritten with 1. A null query, from the JSON text null, makes this assignment
            // throw NullReferenceException.
            query.Action = 1;
            packresponse.Data = bll.BllOrderHandle(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8073(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8072 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8072>(DataJson);
            // Same request and business call as O2O8072, but Action is forced to 2 whatever the
            // JSON says.
            query.Action = 2;
            packresponse.Data = bll.BllOrderHandle(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8074(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8072 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8072>(DataJson);
            // Same request and business call as O2O8072, but Action is forced to 3. This value is
            // the only thing BllOrderHandle gets that tells this handler apart from the other two.
            query.Action = 3;
            packresponse.Data = bll.BllOrderHandle(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetNoticeCategory(long UserID, string DataJson, int specialPermission)
        {
            // DataJson is never read here. The result depends only on the fixed type id "800506"
            // and the 0 passed to Common.GetParamByTypeId, so any request body returns the same
            // lookup.
            Common bll = new Common();
            packresponse.Data = bll.GetParamByTypeId("800506", 0);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        /// <summary>
        /// 服务反馈
        /// </summary>
        public void O2O8076(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8076 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8076>(DataJson);
            // The feedback is passed in a QueryCode8076 to MallBll.Bll8076, even though it
            // concerns a service.
            packresponse.Data = bll.Bll8076(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8077(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.System.SystemBll bll = new BLL.O2O.System.SystemBll();
            // This handler's request type is an entity class, AppExceptionEntity from
            // ObteLix.O2O.System.Entity, rather than a QueryCode type. The deserialized object
            // goes to SystemBll.Bll8077 as is.
            ObteLix.O2O.System.Entity.AppExceptionEntity query = JsonConvert.DeserializeObject<ObteLix.O2O.System.Entity.AppExceptionEntity>(DataJson);
            packresponse.Data = bll.Bll8077(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8078(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Services.ServicesBll bll = new BLL.O2O.Services.ServicesBll();
            ObteLix.O2O.Common.QueryCode8078 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8078>(DataJson);
            // This one is routed to ServicesBll.Bll8078, so it shares a business class with the
            // service handlers at the top, not with the mall handlers around it.
            packresponse.Data = bll.Bll8078(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8079(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8079 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8079>(DataJson);
            // The result comes straight from Bll8079 for the given QueryCode8079.
            packresponse.Data = bll.Bll8079(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8080(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.System.SystemBll bll = new BLL.O2O.System.SystemBll();
            ObteLix.O2O.Common.QueryCode8080 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8080>(DataJson);
            // SystemBll.Bll8080 handles this request with a QueryCode8080.
            packresponse.Data = bll.Bll8080(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8081(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.Mall.MallBll bll = new BLL.O2O.Mall.MallBll();
            ObteLix.O2O.Common.QueryCode8081 query = JsonConvert.DeserializeObject<ObteLix.O2O.Common.QueryCode8081>(DataJson);
            // The result comes straight from Bll8081 for the given QueryCode8081.
            packresponse.Data = bll.Bll8081(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void O2O8082(long UserID, string DataJson, int specialPermission)
        {
            SydeBex.BLL.O2O.System.SystemBll bll = new BLL.O2O.System.SystemBll();
            // The request type QueryCode8082 is nested inside SystemBll rather than taken from
            // ObteLix.O2O.Common, so its JSON shape is defined next to the business class that
            // reads it.
            SydeBex.BLL.O2O.System.SystemBll.QueryCode8082 query = JsonConvert.DeserializeObject<SydeBex.BLL.O2O.System.SystemBll.QueryCode8082>(DataJson);
            packresponse.Data = bll.Bll8082(query);
            Response = JsonConvert.SerializeObject(packresponse);
        }
        public void GetWeekPlanDetail(long UserID, string DataJson, int specialPermission)
        {
            // This handler differs from the others: it reads the caller's UserID argument, records
            // the filled-in query in packrequest, and wraps the result through GetResponseData.
            WeekPlanQueryE entity = JsonConvert.DeserializeObject<WeekPlanQueryE>(DataJson);
            List<WeekPlanE> llist = new List<WeekPlanE>();
            // A zero UserID in the request stands for the caller. A request with UserID 0 from
            // caller 42 asks for user 42's plan. A request with UserID 7 asks for user 7's plan
            // and still passes 42 as the last argument.
            if (entity.UserID == 0)
            {
                entity.UserID = UserID;
            }
            // GetWeekPlanDetail returns a single WeekPlanE, which is put into a one-element list
            // because that is the form passed to GetResponseData<WeekPlanE>.
            llist.Add(new WeekPlan().GetWeekPlanDetail(entity.UserID, entity.Year, entity.Month, entity.Week, entity.CalcWeekFlag, UserID));
            // packrequest.Data holds the query after the UserID default is applied, so it records
            // the user actually looked up rather than the zero that may have been sent.
            packrequest.Data = entity;
            // The payload is what GetResponseData builds from the list, not the bare WeekPlanE the
            // other handlers' pattern would have assigned.
            packresponse.Data = GetResponseData<WeekPlanE>(llist);
            Response = JsonConvert.SerializeObject(packresponse);
        }

    }
}
