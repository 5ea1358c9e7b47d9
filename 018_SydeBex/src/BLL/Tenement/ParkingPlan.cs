/*
 * Wraps stored procedures for parking inspection plans in the same way as the fitment plans.
 * Parameters go to procedures through DataSource, and result tables are mapped into entities. Save
 * clamps its dates with ConvertSqlDateTime before serializing the request to XML, and GetByIDs
 * joins two result tables by plan ID.
 */
using SydeBex.Entity;
using SydeBex.Entity.Tenement;
using SydeBex.EntityCondition;
using SydeBex.EntityResponse;
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SydeBex.BLL.Tenement
{
    public class ParkingPlan
    {
        /// <summary>
        /// 根据日期获取停车巡查计划ID列表
        /// </summary>
        public List<IDEntity> GetIDList(ParkingPlanE_PlanDate o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // The house, plan date and operator are sent together, so the procedure can narrow the
            // IDs to that date and user.
            parameters.addParameter("@PlanDate", SqlDbType.DateTime, 8, o.PlanDate);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
          
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingInspectPlan_GetIDList_PDA", parameters, dt);
            List<IDEntity> List = ConvertHelper<IDEntity>.FillModel(dt);
            return List;
        }

        public List<ParkingPlanE> GetByIDs(GetByIDsE o)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@IDs", SqlDbType.NVarChar, -1, o.IDs);
          
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, o.UserID);
            DataSet ds = new DataSet();
            // The procedure must return at least two tables; each plan's ItemList is filled from
            // rows of the second table whose ParkingInspectPlanID equals the plan's ID, so ID 7
            // gives the filter ParkingInspectPlanID=7.
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingInspectPlan_GetByIDs_PDA", parameters, ds);
            List<ParkingPlanE> List = ConvertHelper<ParkingPlanE>.FillModel(ds.Tables[0]);
            foreach (var item in List)
            {
                DataRow[] dr = ds.Tables[1].Select("ParkingInspectPlanID=" + item.ID);
                item.ItemList = ConvertHelper<ParkingCheckItemE>.FillModel(dr);
            }

            return List;
        }

        public ReturnCode Save(ParkingPlanE_Save o)
        {
            ReturnCode rc=new ReturnCode();
            rc.Code = 1;
            // Only the two operation times are clamped here; unlike the fitment Save, there are no
            // per-item dates to adjust before serialization.
            o.OpEndTime= ConvertSqlDateTime(o.OpEndTime);
            o.OpStartTime= ConvertSqlDateTime(o.OpStartTime);
            string Xml = XmlHelper<ParkingPlanE_Save>.EntityToXml(o);
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@Xml", SqlDbType.Xml, -1, Xml);
            parameters.addParameter("@OpUserID", SqlDbType.BigInt, 8, o.OpUserID);
            // Whatever ReturnCode the procedure gives is returned, replacing the one built above.
            rc = DataSource.RunProc("Wygl_Tenement_ParkingItemInspectPlan_Save_PDA", parameters);      
            return rc;
        }

        /// <summary>
        /// Maps any year before 1900 to 1900-01-01, so an unset DateTime in year 1 stays within SQL
        /// Server datetime range; later values pass through unchanged.
        /// </summary>
        public DateTime ConvertSqlDateTime(DateTime dt)
        {
            if (dt.Year < 1900)
            {
                return DateTime.Parse("1900-01-01");
            }
            else
            {
                return dt;
            }
        }


    }
}
