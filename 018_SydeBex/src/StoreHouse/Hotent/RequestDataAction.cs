/*
 * Turns an incoming workflow callback into an action code and hands back the form's business
 * entity through the ref parameter, with one method per form. Each method lower-cases the task's
 * eventType and actionName and tests four pairs: taskcomplete with agree gives 1, endevent with
 * agree gives 2, endevent with oppose or reject gives 3, and endprocess with normal or back gives
 * 5. An unmatched pair returns NWRespCode "-1000" with the values in NWErrMsg and leaves model
 * untouched. A match stamps the entity and returns "1000".
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib.Ado.Interface;

namespace SydeBex.StoreHouse.Hotent
{
    #region Hotent
    /// <summary>
    /// JSON数据返回HOTENT
    /// </summary> 
    public class RequestDataAction
    {
        #region 表单 资产入库申请 Asset

        /// <summary>
        /// 从Hotent接收到的新增资产审批状态
        /// </summary>
        /// <param name="JoinE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMAssetAddAction(SydeBex.Entity.StoreHouse.Hotent.HotentEntity.AssetAddE JoinE, ref WyglClass.StoreHouse.Model.BPMAssetAddEntity model)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<Object>();
            int ActionCode = 0;
            // A null eventType or actionName throws here, before any code is chosen.
            string eventType = JoinE.Task.eventType.ToLower();
            string actionName = JoinE.Task.actionName.ToLower();

            // The four pairs cannot overlap, so at most one assignment fires. For example,
            // "EndEvent" and "Reject" lower to endevent and reject and give 3. No pair yields 4.
            if (eventType.Equals("taskcomplete") && actionName.Equals("agree")) //0流程流转
                ActionCode = 1;
            if (eventType.Equals("endevent") && actionName.Equals("agree")) //2流程结束，同意
                ActionCode = 2;
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))  //2流程结束，反对
                ActionCode = 3;
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))   //流程中止
                ActionCode = 5;
            // An ActionCode still at 0 means no pair matched, e.g. taskcomplete with oppose; the
            // caller sees -1000 and model keeps its previous value.
            if (ActionCode == 0)
            {
                rdata.NWRespCode = "-1000";
                rdata.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return rdata;
            }

            // model becomes the payload's own entity, so the stamps below change JoinE.BoData too;
            // a missing BoData or entity throws here.
            model = JoinE.BoData.swzcsg;
            model.BPMType = "Hotent";
            model.InstanceID = JoinE.Task.instId;
            model.ActionCode = ActionCode;
            // TaskCode gets the task ID and InstanceID gets the instance ID; the business layer
            // keys link rows and approval links on these.
            model.TaskCode = JoinE.Task.taskId;
            rdata.NWRespCode = "1000";
            return rdata;
        }

        #endregion

        //  低值易耗
        #region 表单 低值易耗申请单

        /// <summary>
        /// 从Hotent接收到的低值易耗申请审批状态
        /// </summary>
        /// <param name="JoinE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMDZYHAssetAddAction(SydeBex.Entity.StoreHouse.Hotent.HotentEntity.DZYHAssetAddE JoinE, ref WyglClass.StoreHouse.Model.BPMDZYHAssetAddEntity model)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<Object>();
            int ActionCode = 0;
            // Same mapping as the asset-add method; only the source entity differs.
            string eventType = JoinE.Task.eventType.ToLower();
            string actionName = JoinE.Task.actionName.ToLower();

            if (eventType.Equals("taskcomplete") && actionName.Equals("agree")) //0流程流转
                ActionCode = 1;
            if (eventType.Equals("endevent") && actionName.Equals("agree")) //2流程结束，同意
                ActionCode = 2;
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))  //2流程结束，反对
                ActionCode = 3;
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))   //流程中止
                ActionCode = 5;
            if (ActionCode == 0)
            {
                rdata.NWRespCode = "-1000";
                rdata.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return rdata;
            }

            // Stamped the same way; for this form BPMStoreHouseBusiness looks up the link row by
            // InstanceID and puts TaskCode into the approval link.
            model = JoinE.BoData.wzsglcdzyhl;  //低值易耗
            model.BPMType = "Hotent";
            model.InstanceID = JoinE.Task.instId;
            model.ActionCode = ActionCode;
            model.TaskCode = JoinE.Task.taskId;
            rdata.NWRespCode = "1000";
            return rdata;
        }

        #endregion



        #region 表单 资产报废申请

        /// <summary>
        /// 从Hotent接收到的资产报废审批状态
        /// </summary>
        /// <param name="JoinE"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public ResponseData DoBPMAssetBFAction(SydeBex.Entity.StoreHouse.Hotent.HotentEntity.AssetBFE JoinE, ref WyglClass.StoreHouse.Model.BPMAssetBFEntity model)
        {
            ResponseData rdata = new ResponseData();
            rdata.Record = new List<Object>();
            int ActionCode = 0;
            // Same mapping; for scrap forms, codes 3 and 5 reach handlers that change nothing.
            string eventType = JoinE.Task.eventType.ToLower();
            string actionName = JoinE.Task.actionName.ToLower();

            if (eventType.Equals("taskcomplete") && actionName.Equals("agree")) //0流程流转
                ActionCode = 1;
            if (eventType.Equals("endevent") && actionName.Equals("agree")) //2流程结束，同意
                ActionCode = 2;
            if (eventType.Equals("endevent") && (actionName.Equals("oppose") || actionName.Equals("reject")))  //2流程结束，反对
                ActionCode = 3;
            if (eventType.Equals("endprocess") && (actionName.Equals("normal") || actionName.Equals("back")))   //流程中止
                ActionCode = 5;
            if (ActionCode == 0)
            {
                rdata.NWRespCode = "-1000";
                rdata.NWErrMsg = "eventType=" + eventType + ";actionName=" + actionName + ":无需业务处理！！";
                return rdata;
            }

            // The scrap entity is stamped like the others; TaskCode keys its link row.
            model = JoinE.BoData.assetBFEntity;
            model.BPMType = "Hotent";
            model.InstanceID = JoinE.Task.instId;
            model.ActionCode = ActionCode;
            model.TaskCode = JoinE.Task.taskId;
            rdata.NWRespCode = "1000";
            return rdata;
        }

        #endregion

    }
    #endregion
}
