/*
 * Partial Package members that take a JSON payload string, hand it to a sync helper or a
 * business-layer object, and write the serialized packresponse into Response. The two sync methods
 * copy each per-item result into a ResponseData.Record list and derive one overall code from them.
 * The others deserialize the payload into an entity and put whatever the business call returns
 * into packresponse.Data. All of them share the packresponse field and the Response property, so
 * Data must be set before serializing. UserID is forwarded by only two methods, and
 * specialPermission is never read here.
 */
using SydeBex.BLL.Charge;
using SydeBex.Entity;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex
{
    public partial class Package
    {
        /// <summary>
        /// 水表底数同步
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void MeterChange(long UserID, string DataJson, int specialPermission)
        {
            // The raw JSON string goes straight to the sync helper; no deserialization happens in
            // this method.
            var mtSync = new WyglClass.Charge.MeterSync();
            var retList = mtSync.MeterChange(DataJson);
            var responseData = new ResponseData();
            responseData.Record = new List<object>();
            // Copies the results into a List<object> so Record can carry them, keeping their
            // order.
            foreach(var r in retList)
            {
                responseData.Record.Add(r);
            }
            this.packresponse.Data = responseData;
            // One non-"0" RetCode fails the whole batch: codes "0", "0", "3" give "-100", while
            // all "0" or an empty list give "0".
            responseData.NWRespCode = (retList.Any(x => x.RetCode != "0") == true ? "-100" : "0");
            responseData.NWErrMsg = "";
            // Serialization reads packresponse, so every field set on responseData must be in
            // place before this call.
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// Same flow as MeterChange but through the house sync helper, with the same overall-code
        /// rule.
        /// </summary>
        public void HouseSyncLS(long UserID, string DataJson, int specialPermission)
        {
            var houseSync = new WyglClass.House.HouseSync();
            var retList = houseSync.HouseSyncDeal(DataJson);
            var responseData = new ResponseData();
            responseData.Record = new List<object>();
            foreach (var r in retList)
            {
                responseData.Record.Add(r);
            }
            this.packresponse.Data = responseData;
            // Any result whose RetCode is not "0" turns the overall code into "-100".
            responseData.NWRespCode = (retList.Any(x => x.RetCode != "0") == true ? "-100" : "0");
            responseData.NWErrMsg = "";
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 获取收费任务提醒计划
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetChargeReminderPlanModelReport(long UserID, string DataJson, int specialPermission)
        {
            ChargeReminderBll bll = new ChargeReminderBll();
            // The payload is deserialized into the plan model, and the caller's UserID is passed
            // to the business call along with it.
            Entity.Charge.ChargeReminderPlanModel p = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.ChargeReminderPlanModel>(DataJson);
            this.packresponse.Data = bll.GetChargeReminderPlanModel(p, UserID, Package.IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }
        

        /// <summary>
        /// 收银员明细录入
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void CustomerChargeDetailAdd(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll bll = new ChargeBll();
            // The deserialized entry and UserID are passed on together, so the business layer
            // knows who entered it.
            Entity.Charge.CustomerChargeDetailAdd cd = Newtonsoft.Json.JsonConvert.DeserializeObject<Entity.Charge.CustomerChargeDetailAdd>(DataJson);
            this.packresponse.Data = bll.CustomerChargeDetailAdd(cd, UserID, Package.IsUsingDBAccess);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        /// <summary>
        /// 根据客户编码查询客户积分数
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="DataJson"></param>
        /// <param name="specialPermission"></param>
        public void GetCustomerPoint(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll bll = new ChargeBll();
            // Only CustomerID is read from the deserialized object; a payload of JSON null leaves
            // cd null, and the next line then throws.
            CustomerE cd = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerE>(DataJson);
            this.packresponse.Data = bll.GetCustomerPoint(cd.CustomerID);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }

        public void UpdateNcBillState(long UserID, string DataJson, int specialPermission)
        {
            ChargeBll bll = new ChargeBll();
            // The payload must be a JSON array, since it is read as a list of state-change
            // entries.
            var cd = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Entity.Charge.NcStateChangeEntity>>(DataJson);
            // UserID is not passed here, so the update call gets nothing but the list.
            this.packresponse.Data = bll.UpdateNcBillState(cd);
            Response = Newtonsoft.Json.JsonConvert.SerializeObject(this.packresponse);
        }
    }

}
