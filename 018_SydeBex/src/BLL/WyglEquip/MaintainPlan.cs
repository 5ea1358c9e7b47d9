/*
 * Reads and writes equipment maintenance plans for handheld clients through stored procedures.
 * Each method builds a ParameterList, calls DataSource.RunProc and returns either mapped entities
 * or the ReturnCode. Plan lists can be narrowed by house, plans can be loaded with their item and
 * material rows, past plans can be queried by a date window, and a plan's approval log can be
 * read. Writes come in two forms: batch saves that send a list as one XML parameter, and HHD saves
 * that send one plan's fields and copy an @ErrMsg value into Summary when the code is at or below
 * -9010. GetByIDs is the only method that reads SystemUsers.UserID instead of a request field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Data;
using SydeBex.Entity.WyglEquip;
using SydeBex.Entity.StoreHouse;

namespace SydeBex.BLL.WyglEquip
{
    /// <summary>
    /// 保养计划（PDA）
    /// </summary>
    public class MaintainPlan
    {        
        /// <summary>
        /// 保养计划ID表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetIDList(MaintainPlanE_GetIDList o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            // Besides date and charge user, the ID list is narrowed by HouseID; only the first
            // result table is mapped and the return code is ignored.
            pList.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetIDList_PDA", pList, ds);
            return ConvertHelper<IDEntity>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 设备设施保养计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE> GetByIDs(MaintainPlanE_GetByIDs o)
        {
            // The placeholder Code of 1 is overwritten by RunProc and never consulted.
            ReturnCode rtc = new ReturnCode { Code = 1 };

            ParameterList pList = new ParameterList();
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
            // Unlike the other queries, the user filter is read from the static SystemUsers.UserID
            // when the call runs.
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetByIDs_PDA", pList, ds);
            // Headers come from table 0; items and materials come from tables 1 and 2, which are
            // matched to headers through their MaintainPlanID column.
            List<MaintainPlanE> lstH = ConvertHelper<MaintainPlanE>.FillModel(ds.Tables[0]);
            foreach (MaintainPlanE m in lstH)
            {
                // For a plan with ID 7 the filter is "MaintainPlanID=7", so each plan gets only
                // its own rows, and an unmatched plan gets an empty selection.
                DataRow[] drItem = ds.Tables[1].Select("MaintainPlanID=" + m.ID);
                m.ItemList = ConvertHelper<MaintainPlanItemE>.FillModel(drItem);
                DataRow[] drMaterial = ds.Tables[2].Select("MaintainPlanID=" + m.ID);
                m.MaterialList = ConvertHelper<MaintainPlanMaterialE>.FillModel(drMaterial);
            }
            return lstH;
        }

        /// <summary>
        /// 查询设备设施保养历史记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE> GetByHistoryList(MaintainPlanE_GetByIDHistory o)
        {
            ReturnCode rtc = new ReturnCode { Code = 1 };
            ParameterList pList = new ParameterList();
            // History is scoped to one charge user and the BeginDate to EndDate window; nothing
            // here checks that BeginDate precedes EndDate.
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@EndDate", SqlDbType.DateTime, 8, o.EndDate);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetIDHistoryList_PDA", pList, ds);
            // History rows use the same three-table layout as GetByIDs, so each past plan also
            // gets its item and material lists.
            List<MaintainPlanE> lstH = ConvertHelper<MaintainPlanE>.FillModel(ds.Tables[0]);
            foreach (MaintainPlanE m in lstH)
            {
                // Both child tables are scanned once per plan, so cost grows with the number of
                // plans times the number of child rows.
                DataRow[] drItem = ds.Tables[1].Select("MaintainPlanID=" + m.ID);
                m.ItemList = ConvertHelper<MaintainPlanItemE>.FillModel(drItem);
                DataRow[] drMaterial = ds.Tables[2].Select("MaintainPlanID=" + m.ID);
                m.MaterialList = ConvertHelper<MaintainPlanMaterialE>.FillModel(drMaterial);
            }
            return lstH;
        }

        /// <summary>
        /// 查询设备设施保养审批记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE_VerifyLog> GetVerifyLogList(MaintenanceLog_GetByPlanID o)
        {
            ReturnCode rtc = new ReturnCode { Code = 1 };

            ParameterList pList = new ParameterList();
            // Only the plan ID is sent; the approval log is mapped from the first table with no
            // child lists, and the return code is not inspected.
            pList.addParameter("@PlanID", SqlDbType.BigInt, 8, o.PlanID);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetVerifyLogList_PDA", pList, ds);
            List<MaintainPlanE_VerifyLog> lstH = ConvertHelper<MaintainPlanE_VerifyLog>.FillModel(ds.Tables[0]);
            return lstH;
        }

        /// <summary>
        /// 提交保养结果
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Save(List<MaintainPlanE_Save> lst) {
            ReturnCode rtc = new ReturnCode { Code = 1 };
            // Serializing the list with EntityToXmlNew lets every entry reach the procedure as one
            // XML value in a single call.
            String strXml = XmlHelper<MaintainPlanE_Save>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            // This RunProc overload is called without a DataSet, so only the ReturnCode comes
            // back.
            pList.addParameter("@Xml", SqlDbType.Xml, -1, strXml); rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_Save_PDA", pList);
            return rtc; 
        }
        /// <summary>
        /// 根据材料分类ID获取材料列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaterialE> Material_GetByClassID(MaterialE_GetByClassID o)
        {

            ParameterList pList = new ParameterList();
            pList.addParameter("@MaterialClassID", SqlDbType.BigInt, 8, o.MaterialClassID);
            // Both filters go to SH_Material_GetByClassID_PDA, the same procedure the building
            // class calls, and only table 0 is mapped.
            pList.addParameter("@ShowKind", SqlDbType.Int, 8, o.ShowKind);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("SH_Material_GetByClassID_PDA", pList, ds);
            return ConvertHelper<MaterialE>.FillModel(ds.Tables[0]);

        }
        /// <summary>
        /// Writes one plan's ServiceID and hands back the procedure's ReturnCode unchanged; the
        /// filled DataSet is not used.
        /// </summary>
        public ReturnCode Save_ServiceID(MaintainPlanE_ServieID o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@ServiceID", SqlDbType.Int, 8, o.ServiceID);
            DataSet ds = new DataSet();
            return DataSource.RunProc("Wygl_Equip_MaintainPlan_SaveServiceID_PDA", pList, ds);
        }

        #region 保养检查

        /// <summary>
        /// 保养检查ID列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetReCheckIDList(MaintainPlanReCheckE_GetIDList o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ReCheckTime", SqlDbType.DateTime, 8, o.ReCheckTime);
            pList.addParameter("@ReCheckUserID", SqlDbType.BigInt, 8, o.ReCheckUserID);
            DataSet ds = new DataSet();
            // Recheck IDs are chosen by recheck time and recheck user; only the first table is
            // mapped.
            ReturnCode rtc = DataSource.RunProc("Wygl_Equip_MaintainPlanReCheck_GetIDList_PDA", pList, ds);
            return ConvertHelper<IDEntity>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 保养检查 提交保养结果
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode ReCheckSave(List<MaintainPlanReCheckE_Save> lst)
        {
            ReturnCode rtc = new ReturnCode { Code = 1 };
            // Recheck results go to the procedure as one XML document, so the whole batch is
            // handled by a single call.
            String strXml = XmlHelper<MaintainPlanReCheckE_Save>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            pList.addParameter("@Xml", SqlDbType.Xml, -1, strXml); rtc = DataSource.RunProc("Wygl_Equip_MaintainPlanReCheck_Save_PDA", pList);
            return rtc;
        }

        #endregion

        #region 保养计划（HHD） 
        /// <summary>
        /// 保养计划列表（HHD）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE> GetIDHHDList(MaintainPlanE_GetHHDList o) {
            // The HHD list maps full plan rows from table 0 but leaves ItemList and MaterialList
            // unset; those come from GetByHHDIDs.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            // Equipment name, status texts and plan dates are all sent as strings, so matching and
            // date parsing are left to the procedure.
            pList.addParameter("@EquipName", SqlDbType.VarChar, 100, o.EquipName);
            pList.addParameter("@Status", SqlDbType.VarChar, 10, o.Status);
            pList.addParameter("@FinishStatus", SqlDbType.VarChar, 10, o.FinishStatus);
            pList.addParameter("@PlanBeginDate", SqlDbType.VarChar, 20, o.PlanBeginDate);
            pList.addParameter("@PlanEndDate", SqlDbType.VarChar, 20, o.PlanEndDate);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetIDList_HddPDA", pList, ds);
            return ConvertHelper<MaintainPlanE>.FillModel(ds.Tables[0]); 
        }

        /// <summary>
        /// 保养计划详情（HHD）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE> GetByHHDIDs(MaintainPlanE_GetIDDetail o) {
            ReturnCode rtc = new ReturnCode { Code = 1 };

            ParameterList pList = new ParameterList();
            // One plan is looked up by ID together with the request's charge user, and its
            // children are attached from tables 1 and 2 as in GetByIDs.
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_GetID_HddPDA", pList, ds);
            List<MaintainPlanE> lstH = ConvertHelper<MaintainPlanE>.FillModel(ds.Tables[0]);
            foreach (MaintainPlanE m in lstH)
            {
                DataRow[] drItem = ds.Tables[1].Select("MaintainPlanID=" + m.ID);
                m.ItemList = ConvertHelper<MaintainPlanItemE>.FillModel(drItem);
                DataRow[] drMaterial = ds.Tables[2].Select("MaintainPlanID=" + m.ID);
                m.MaterialList = ConvertHelper<MaintainPlanMaterialE>.FillModel(drMaterial);
            }
            return lstH; 
        }
        /// <summary>
        /// 保养结果提交（HHD）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode MaintainPlanSave(MaintainPlanE_PlanSave o) {
            ParameterList pList = new ParameterList();
            // @ErrMsg must remain the first parameter added: after the call it is read back with
            // getParameter(0), so any parameter inserted ahead of it would be read instead.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@Remark", SqlDbType.VarChar, 400, o.Remark);
            pList.addParameter("@MaintainUserID", SqlDbType.BigInt, 8, o.MaintainUserID);
            pList.addParameter("@MaintainUserName", SqlDbType.VarChar, 60, o.MaintainUserName);
            pList.addParameter("@MaintainContent", SqlDbType.VarChar, 4000, o.MaintainContent);
            pList.addParameter("@Status", SqlDbType.Int, 4, o.Status);
            pList.addParameter("@CompletedDate", SqlDbType.DateTime, 8, o.CompletedDate);
            pList.addParameter("@ManHour", SqlDbType.Float, 8, o.ManHour);
            pList.addParameter("@FinishStatus", SqlDbType.Int, 4, o.FinishStatus);
            pList.addParameter("@UnusualFinishReason", SqlDbType.NVarChar, 1000, o.UnusualFinishReason);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_Save_HddPDA", pList, ds);
            // Only codes of -9010 or lower copy the returned message into Summary; for example
            // -9010 does, -9009 does not.
            if (rtc.Code <= -9010) { rtc.Summary = pList.getParameter(0).Value.ToString(); }
            return rtc; 
        }

        /// <summary>
        /// 当前节点提交（HHD）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode MaintainPlanDetailSave(MaintainPlanE_SaveDetail o) {
            ParameterList pList = new ParameterList();
            // Index 0 is again reserved for @ErrMsg, which the failure branch below reads back.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@MaintainBeginDate", SqlDbType.DateTime, 8, o.MaintainBeginDate);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            // Type is passed through as an Int; this method does not interpret it.
            pList.addParameter("@Type", SqlDbType.Int, 4, o.Type); 
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Equip_MaintainPlan_DetailSave_HddPDA", pList, ds);
            // As in MaintainPlanSave, only codes at or below -9010 take their Summary from
            // @ErrMsg; other codes return as RunProc produced them.
            if (rtc.Code <= -9010) { rtc.Summary = pList.getParameter(0).Value.ToString(); }
            return rtc; 
        }
        #endregion

    }
}
