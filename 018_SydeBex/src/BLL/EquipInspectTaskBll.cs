/*
 * Serves inspection task data to handheld clients and records their changes, all through stored
 * procedures. GetIDList filters by user, date and house, and GetList pages by a free condition and
 * also passes an UpdateIsSend flag. GetIDOnlineList pages using separate filter fields.
 * OrderTaking assigns tasks to a user via OrderTakingSave, and Save writes each task's progress
 * through Update, stopping at the first result that is not 100.
 */
using System;
using System.Collections.Generic;
using SydeBex.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using HumanResourceLib;
using System.Data.SqlClient;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    public class EquipInspectTaskBll
    {
         /// <summary>
        /// 查询ID列表
        /// </summary>
        public List<IDEntity> GetIDList(EquipInspectTaskE_GetIDList o)
        {

            DataTable dt = new DataTable();
            ParameterList Paras = new ParameterList();

            // Each filter is passed as its own typed parameter rather than inside a condition
            // string, and the return code is not checked before the rows are mapped.
            Paras.addParameter("@TaskUserID", SqlDbType.BigInt, 8, o.TaskUserID);
            Paras.addParameter("@TaskDate", SqlDbType.DateTime, 8, o.TaskDate);
            Paras.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipInspectTask_GetIDList", Paras, dt);


            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        /// <summary>
        /// 获取巡检任务列表
        /// </summary>
        public List<EquipInspectTaskE> GetList(GetListByQueryE_InspectTask o)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            Paras.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            Paras.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            Paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            // Unlike the plan query, this call also forwards the caller's UpdateIsSend value
            // alongside the paging, condition and order values.
            Paras.addParameter("@UpdateIsSend", SqlDbType.Int, 4, o.UpdateIsSend); 

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectTask_GetByQuery", Paras, dt);

            return ConvertHelper<EquipInspectTaskE>.FillModel(dt);
        }
        /// <summary>
        /// 获取线上巡检任务列表
        /// </summary>
        public List<EquipInspectOnLineTaskE> GetIDOnlineList(GetListByQueryE_InspectOnLineTask o)
        {

            DataTable dt = new DataTable();
            ParameterList Paras = new ParameterList();

            // Paging values come first, then the separate filters; TaskName, Location and the
            // ordering text are capped at 80, 200 and 250 characters as declared.
            Paras.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            Paras.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);

            Paras.addParameter("@TaskUserID", SqlDbType.BigInt, 8, o.TaskUserID);
            Paras.addParameter("@TaskName", SqlDbType.NVarChar, 80, o.TaskName);
            Paras.addParameter("@ReceiveState", SqlDbType.Int, 4, o.ReceiveState);
            Paras.addParameter("@InspectStatus", SqlDbType.Int, 4, o.InspectStatus);
            Paras.addParameter("@CycleType", SqlDbType.Int, 4, o.CycleType);
            Paras.addParameter("@Location", SqlDbType.VarChar, 200, o.Location);
            Paras.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            Paras.addParameter("@TaskDate", SqlDbType.DateTime, 8, o.TaskDate);            
            Paras.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectTask_GetOnLineByQuery", Paras, dt);


            return ConvertHelper<EquipInspectOnLineTaskE>.FillModel(dt);
        }

        /// <summary>
        /// 巡检任务接单
        /// </summary>
        public ReturnCode OrderTaking(OrderTakingE o) {
            // The initial ReturnCode is replaced straight away by the result of OrderTakingSave,
            // so the caller receives exactly what the procedure returned.
            ReturnCode rc = new ReturnCode();
            rc = OrderTakingSave(o);
            return rc;
        }
        /// <summary>
        /// Save
        /// </summary>
        private ReturnCode OrderTakingSave(OrderTakingE e)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@TaskUserID", SqlDbType.Int, 4, e.TaskUserID);
            // Unlike in Update, ID is sent as VarChar(2000) rather than BigInt, so its text
            // reaches the procedure as given; this call requests no result table.
            Paras.addParameter("@ID", SqlDbType.VarChar, 2000, e.ID);  
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectTask_OrderTaking", Paras);
            return rc;
        }
        
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public ReturnCode Save(List<EquipInspectTaskE> list)
        {
            ReturnCode rc = new ReturnCode();
            // This follows the same stop-on-first-failure rule as the plan Save: any code other
            // than 100 ends the loop, the last result is returned, and an empty list returns a new
            // ReturnCode.
            foreach (var o in list)
            {
                rc = Update(o); 
                if (rc.Code != 100)
                {
                    break;
                }
            }
            return rc;
        }

		/// <summary>
        /// Save
        /// </summary>
        private ReturnCode Update(EquipInspectTaskE e)
        {
            ParameterList Paras = new ParameterList();

            // InspectStatus is sent as a one-byte TinyInt, and the two dates use size 0 so the
            // fixed DateTime type sets its own length; the DataSet below is not passed to the
            // call.
            Paras.addParameter("@InspectStatus", SqlDbType.TinyInt, 1, e.InspectStatus);
            Paras.addParameter("@InspectStartDate", SqlDbType.DateTime, 0, e.InspectStartDate);
            Paras.addParameter("@InspectEndDate", SqlDbType.DateTime, 0, e.InspectEndDate);
            Paras.addParameter("@EquipCount", SqlDbType.Int, 4, e.EquipCount);
            Paras.addParameter("@CompCount", SqlDbType.Int, 4, e.CompCount);

            Paras.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);  
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EquipInspectTask_Save", Paras);
            return rc;
        }
    }
}
