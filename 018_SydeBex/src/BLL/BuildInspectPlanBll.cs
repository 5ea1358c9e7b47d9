/*
 * Reads building inspection plans and writes back their timing and status. GetIDList passes a
 * condition to a procedure, and GetList pages through another procedure and maps the rows to
 * BuildInspectPlanE. Save updates the plans one by one in list order. It stops at the first return
 * code other than 100 and returns that code, and updates already made are not undone here.
 */
namespace SydeBex.BLL
{
    using COSystemLib;
    using COSystemLib.Base;
    using SydeBex.Entity;
    using SydeBex.EntityCondition;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public class BuildInspectPlanBll
    {
        public List<IDEntity> GetIDList(GetListByQueryE o)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetIDList_PDA", paramList, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        public List<BuildInspectPlanE> GetList(GetListByQueryE o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_BuildInspectPlan_GetByQuery", paramList, dt);
            return ConvertHelper<BuildInspectPlanE>.FillModel(dt);
        }

        /// <summary>
        /// An empty list returns a fresh ReturnCode. For example, with three plans where the second
        /// returns -1, the third is never sent and -1 is returned.
        /// </summary>
        public ReturnCode Save(List<BuildInspectPlanE> list)
        {
            ReturnCode code = new ReturnCode();
            foreach (BuildInspectPlanE ent in list)
            {
                code = this.Update(ent);
                if (code.Code != 100)
                {
                    break;
                }
            }
            return code;
        }

        /// <summary>
        /// The row to change is found by ID, and the other five values are written from the entity.
        /// </summary>
        private ReturnCode Update(BuildInspectPlanE e)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Seconds", SqlDbType.Int, 4, e.Seconds);
            paramList.addParameter("@OpUserID", SqlDbType.Int, 8, e.OpUserID);
            paramList.addParameter("@OpStartTime", SqlDbType.DateTime, 8, e.OpStartTime);
            paramList.addParameter("@OpEndTime", SqlDbType.DateTime, 8, e.OpEndTime);
            paramList.addParameter("@BuildStatus", SqlDbType.Int, 8, e.BuildStatus);
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            return DataSource.RunProc("Wygl_Tenement_BuildInspectPlan_Save", paramList);
        }
    }
}
