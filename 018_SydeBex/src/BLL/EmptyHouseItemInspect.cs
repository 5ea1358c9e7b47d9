/*
 * Writes one inspection result for an empty-house check item, and reads the inspection plan rows
 * for a house and plan date, both through stored procedures run by DataSource. Save hands back the
 * procedure's ReturnCode, with the error text filled in on failure. GetInspectPlan passes the code
 * out through an out parameter and maps the result table to InspectPlanE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using SydeBex.EntityCondition;
using SydeBex.Entity;

namespace SydeBex.BLL
{
    public class EmptyHouseItemInspect
    {
        public ReturnCode Save(EmptyHouseItemInspectE o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            list.addParameter("@ID", SqlDbType.BigInt, 8, o.ID);
            list.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // The entity's CheckItemID is sent as @ItemID.
            list.addParameter("@ItemID", SqlDbType.BigInt, 8, o.CheckItemID);
            list.addParameter("@ItemResult", SqlDbType.SmallInt, 4, o.ItemResult);
            list.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, o.ItemRemark);
            list.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            list.addParameter("@OpDate", SqlDbType.DateTime, 8, o.OpDate);           

            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItemInspect_Save", list);

            // At -9010 or lower the @ErrMsg output, added first as parameter 0, becomes
            // rc.Summary; the code is returned either way, so the caller decides what a failure
            // means.
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();               
            }
            return rc;
        }

        public List<InspectPlanE> GetInspectPlan(InspectPlanCE ce, out ReturnCode rc)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@HouseID", SqlDbType.BigInt, 8, ce.HouseID);
            list.addParameter("@PlanDate", SqlDbType.DateTime, 8, ce.PlanDate);
            list.addParameter("@Condition", SqlDbType.NVarChar, 800, ce.Condition);
            DataTable dt = new DataTable();
            rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseItemInspectPlan_GetInspectPlanE", list, dt);

            

            return ConvertHelper<InspectPlanE>.FillModel(dt);
        }
    }
}
