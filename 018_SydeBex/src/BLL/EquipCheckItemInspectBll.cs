/*
 * Reads and saves equipment check-item inspection records. The ID list runs a condition string
 * directly against the table; the paged and by-ID reads go through stored procedures, and rows are
 * mapped with ConvertHelper. Saving takes a list and calls the save procedure once per record, in
 * order. For each record it returns the ClientID paired with the database ID, so the caller can
 * match its local records to stored ones. Save_IsReport sets the report flag and service link on
 * one record.
 */
using System;
using System.Collections.Generic;
using COSystemLib;
using COSystemLib.Base;
using SydeBex.EntityCondition;
using System.Data;
using SydeBex.Entity;

namespace SydeBex.BLL
{
    public class EquipCheckItemInspectBll
    {
        /// <summary>
        /// 获取记录ID列表
        /// </summary>
        /// <returns></returns>
        public List<IDEntity> GetIDList(GetListByQueryE en)
        {
            DataTable dt = new DataTable();
            // en.Condition is appended after "where 1=1", so it has to begin with " and " and can
            // refer to the table by the alias A.
            DataSource.Query(@"select ID from Wygl_Equip_EquipCheckItemInspect A where 1=1  " + en.Condition, null, dt);

            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        /// <summary>
        /// 读取巡检项记录
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<EquipCheckItemInspectE> GetList(GetListByQueryE o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            list.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_Server_GetByQuery", list, dt);
            return ConvertHelper<EquipCheckItemInspectE>.FillModel(dt);
        }

        public List<EquipCheckItemInspectE> GetListByID(IDEntity o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);           
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_GetByID_PDA", list, dt);

            return ConvertHelper<EquipCheckItemInspectE>.FillModel(dt);
        }

        /// <summary>
        /// 保存巡检列表信息
        /// </summary>
        public List<EquipInspectID> Save(List<EquipCheckItemInspectE> list)
        {
            // Each record gets its own procedure call, and one result is added per input, so the
            // output keeps the input's order and count.
            List<EquipInspectID> lstID = new List<EquipInspectID>();
            foreach (EquipCheckItemInspectE e in list)
            {
                lstID.Add(Save(e));
            }
            
            return lstID;
        }

        private EquipInspectID Save(EquipCheckItemInspectE e)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ClientID", SqlDbType.BigInt, 8, e.ClientID);
            list.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            list.addParameter("@EquipID", SqlDbType.BigInt, 8, e.EquipID);
            list.addParameter("@InspectPlanID", SqlDbType.BigInt, 8, e.InspectPlanID);
            list.addParameter("@CheckItemID", SqlDbType.BigInt, 8, e.CheckItemID);
            // ItemResult here, and RecheckStatus below, are sent as TinyInt, so their values must
            // fall between 0 and 255.
            list.addParameter("@ItemResult", SqlDbType.TinyInt, 1, e.ItemResult);
            list.addParameter("@ItemValue", SqlDbType.Decimal, 9, e.ItemValue);
            list.addParameter("@ItemStrValue", SqlDbType.NVarChar, 100, e.ItemStrValue);
            list.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, e.ItemRemark);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 8, e.OpUserID);
            list.addParameter("@OpDate", SqlDbType.DateTime, 0, e.OpDate);
            list.addParameter("@RecheckStatus", SqlDbType.TinyInt, 1, e.RecheckStatus);
            list.addParameter("@RecheckFileID", SqlDbType.BigInt, 8, e.RecheckFileID);
            list.addParameter("@RecheckRemark", SqlDbType.NVarChar, 200, e.RecheckRemark);
            list.addParameter("@RecheckUserID", SqlDbType.BigInt, 8, e.RecheckUserID);
            list.addParameter("@RecheckDate", SqlDbType.DateTime, 0, e.RecheckDate);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_Server_Save", list, dt);

            EquipInspectID dd = new EquipInspectID();
            dd.ClientID = e.ClientID;

            // A record that already exists (ID not 0) keeps its ID. A new one takes its ID from
            // the single row the procedure returns; with no row or several rows, the ID is left
            // unset. For example, ClientID 12 with ID 0 and a returned row of 345 gives ClientID
            // 12 with ID 345.
            if (e.ID != 0)
            {
                dd.ID = e.ID;
            }
            else if (dt.Rows.Count == 1)
            {
                dd.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }

            return dd;
        }

        public ReturnCode Save_IsReport(EquipCheckItemInspectE_IsReprot e)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            list.addParameter("@ServicesID", SqlDbType.BigInt, 8, e.ServicesID);
            // The procedure's ReturnCode is passed straight back to the caller.
            list.addParameter("@IsReport", SqlDbType.Int, 8, e.IsReport);
            DataTable dt = new DataTable();
            return DataSource.RunProc("Wygl_Equip_EquipCheckItemInspect_Server_Save_IsReprot", list, dt);
        }
    }
}
