/*
 * Reads and writes building maintenance plans for handheld clients, with each method packing
 * request fields into a ParameterList and running one stored procedure through DataSource.RunProc.
 * Query methods map the first result table to entities with ConvertHelper, and the detail methods
 * also attach each plan's item and material rows from the second and third tables. Batch saves
 * serialize a list to XML and send it as a single parameter. The HHD saves send one plan's fields
 * and copy an error message into the ReturnCode when the code is at or below -9010. The only state
 * read from outside the arguments is SystemUsers.UserID in GetByIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.Data;
using SydeBex.Entity.WyglBuild;
using SydeBex.Entity.StoreHouse;

namespace SydeBex.BLL.WyglBuild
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
            DataSet ds = new DataSet();
            // The procedure's ReturnCode is not checked; the method depends on it returning at
            // least one table, because ds.Tables[0] is read unconditionally.
            ReturnCode rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_GetIDList_PDA", pList, ds);
            return ConvertHelper<IDEntity>.FillModel(ds.Tables[0]);
        }
        /// <summary>
        /// 保养计划
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MaintainPlanE> GetByIDs(MaintainPlanE_GetByIDs o)
        {
            // This initial Code of 1 is replaced by RunProc's result and is not read afterwards.
            ReturnCode rtc = new ReturnCode { Code = 1 };

            ParameterList pList = new ParameterList();
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
            // The user filter comes from the static SystemUsers.UserID at call time, not from the
            // request object.
            pList.addParameter("@UserID", SqlDbType.BigInt, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_GetByIDs_PDA", pList, ds);
            // Table 0 holds the plan headers, table 1 their items and table 2 their materials;
            // both child tables need a MaintainPlanID column for the filters below.
            List<MaintainPlanE> lstH = ConvertHelper<MaintainPlanE>.FillModel(ds.Tables[0]);
            foreach (MaintainPlanE m in lstH)
            {
                // The filter is built by concatenating the plan ID, so ID 42 becomes
                // "MaintainPlanID=42"; Select returns an empty array when no row matches, and each
                // plan rescans both child tables.
                DataRow[] drItem = ds.Tables[1].Select("MaintainPlanID=" + m.ID);
                m.ItemList = ConvertHelper<MaintainPlanItemE>.FillModel(drItem);
                DataRow[] drMaterial = ds.Tables[2].Select("MaintainPlanID=" + m.ID);
                m.MaterialList = ConvertHelper<MaintainPlanMaterialE>.FillModel(drMaterial);
            }
            return lstH;
        }

        /// <summary>
        /// 提交保养结果
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode Save(List<MaintainPlanE_Save> lst)
        {
            ReturnCode rtc = new ReturnCode { Code = 1 };
            // The whole list becomes one XML document, so every row reaches the procedure in a
            // single call and the procedure's code is returned unchanged.
            String strXml = XmlHelper<MaintainPlanE_Save>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            // This RunProc overload takes no DataSet, so any rows the procedure returns are not
            // read.
            pList.addParameter("@Xml", SqlDbType.Xml, -1, strXml); rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_Save_PDA", pList);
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
            pList.addParameter("@ShowKind", SqlDbType.Int, 8, o.ShowKind);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("SH_Material_GetByClassID_PDA", pList, ds);
            return ConvertHelper<MaterialE>.FillModel(ds.Tables[0]);

        }
        /// <summary>
        /// Sets the ServiceID of one plan by ID and returns the procedure's code as-is; the DataSet
        /// it fills is not read.
        /// </summary>
        public ReturnCode Save_ServiceID(MaintainPlanE_ServieID o)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@ServiceID", SqlDbType.Int, 8, o.ServiceID);
            DataSet ds = new DataSet();
            return DataSource.RunProc("Wygl_Build_MaintainPlan_SaveServiceID_PDA", pList, ds);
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
            // Recheck IDs are selected by recheck time and recheck user and mapped from the first
            // result table only.
            ReturnCode rtc = DataSource.RunProc("Wygl_Build_MaintainPlanReCheck_GetIDList_PDA", pList, ds);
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
            // Recheck results are batched into one XML parameter in the same way as Save.
            String strXml = XmlHelper<MaintainPlanReCheckE_Save>.EntityToXmlNew(lst);
            ParameterList pList = new ParameterList();
            pList.addParameter("@Xml", SqlDbType.Xml, -1, strXml); rtc = DataSource.RunProc("Wygl_Build_MaintainPlanReCheck_Save_PDA", pList);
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
            // Returns plan rows from table 0 only, without filling ItemList or MaterialList;
            // GetByHHDIDs loads those for one plan.
            ParameterList pList = new ParameterList();
            pList.addParameter("@BeginDate", SqlDbType.DateTime, 8, o.BeginDate);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            pList.addParameter("@BuildName", SqlDbType.VarChar, 100, o.BuildName);
            pList.addParameter("@Status", SqlDbType.VarChar, 10, o.Status);
            pList.addParameter("@FinishStatus", SqlDbType.VarChar, 10, o.FinishStatus);
            // The plan date range is passed as text of up to 20 characters, so its format is left
            // for the procedure to parse.
            pList.addParameter("@PlanBeginDate", SqlDbType.VarChar, 20, o.PlanBeginDate);
            pList.addParameter("@PlanEndDate", SqlDbType.VarChar, 20, o.PlanEndDate);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_GetIDList_HddPDA", pList, ds);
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
            // The detail lookup takes one plan ID plus the charge user from the request, not
            // SystemUsers.UserID, and reads the same three-table layout as GetByIDs.
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            DataSet ds = new DataSet();
            rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_GetID_HddPDA", pList, ds);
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
            // @ErrMsg is added first and without a value because it is read back after the call
            // with getParameter(0); adding another parameter before it would make that read return
            // the wrong value.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@Remark", SqlDbType.VarChar, 400, o.Remark);
            pList.addParameter("@MaintainUserID", SqlDbType.BigInt, 8, o.MaintainUserID);
            pList.addParameter("@MaintainUserName", SqlDbType.VarChar, 60, o.MaintainUserName);
            pList.addParameter("@MaintainContent", SqlDbType.VarChar, 4000, o.MaintainContent);
            pList.addParameter("@Status", SqlDbType.Int, 4, o.Status);
            pList.addParameter("@CompletedDate", SqlDbType.DateTime, 8, o.CompletedDate);
            // ManHour travels as SQL float, so fractional hours such as 1.5 are kept.
            pList.addParameter("@ManHour", SqlDbType.Float, 8, o.ManHour);
            pList.addParameter("@FinishStatus", SqlDbType.Int, 4, o.FinishStatus);
            pList.addParameter("@UnusualFinishReason", SqlDbType.NVarChar, 1000, o.UnusualFinishReason);
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_Save_HddPDA", pList, ds);
            // A code at or below -9010, e.g. -9012, puts the returned message into Summary; codes
            // from -9009 up keep whatever Summary RunProc set.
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
            // As in MaintainPlanSave, @ErrMsg must stay the first parameter for the read-back on
            // failure.
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pList.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            pList.addParameter("@MaintainBeginDate", SqlDbType.DateTime, 8, o.MaintainBeginDate);
            pList.addParameter("@ChargeUserID", SqlDbType.BigInt, 8, o.ChargeUserID);
            pList.addParameter("@Type", SqlDbType.Int, 4, o.Type); 
            DataSet ds = new DataSet();
            ReturnCode rtc = DataSource.RunProc("Wygl_Build_MaintainPlan_DetailSave_HddPDA", pList, ds);
            if (rtc.Code <= -9010) { rtc.Summary = pList.getParameter(0).Value.ToString(); }
            return rtc; 
        }
        #endregion


    }
}
