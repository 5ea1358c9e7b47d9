/*
 * Saves one parking check-item result and reads the inspection plans for a house and date through
 * stored procedures.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using COSystemLib;
using System.Data;
using SydeBex.Dao;
using SydeBex.Entity;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    /// <summary>
    /// 业务处理层停车场巡检
    /// </summary>
    public class ParkingItemInspect
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ReturnCode Save(SydeBex.Entity.ParkingItemInspectE o)
        {
            ParameterList ps = new ParameterList();
            // @ErrMsg is added first because a failed save reads it back as parameter 0.
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);

            ps.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            ps.addParameter("@ParkingID", SqlDbType.BigInt, 8, o.ParkingID);
            ps.addParameter("@ItemID", SqlDbType.BigInt, 8, o.CheckItemID);
            ps.addParameter("@ItemResult", SqlDbType.SmallInt, 4, o.ItemResult);
            ps.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, o.ItemRemark);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            ps.addParameter("@OpDate", SqlDbType.DateTime, 8, o.OpDate);

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItemInspect_Save", ps);
            // At or below -9010 the procedure's message goes into Summary. The ReturnCode is
            // returned in every case, so the caller judges success by its Code.
            if (rc.Code <= -9010)
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
            }
            return rc;
        }

        public List<InspectPlanE> GetInspectPlan( InspectPlanCE ce,out ReturnCode rc)
        {
            ParameterList ps = new ParameterList();

            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, ce.HouseID);
            ps.addParameter("@PlanDate", SqlDbType.DateTime, 8, ce.PlanDate);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 800, ce.Condition);
            DataTable dt = new DataTable();
            rc= DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_GetInspectPlanE", ps,dt);
            // The list is mapped whatever rc says; the caller should check rc before relying on
            // it.
            return ConvertHelper<SydeBex.Entity.InspectPlanE>.FillModel(dt);
        }
    }
}
