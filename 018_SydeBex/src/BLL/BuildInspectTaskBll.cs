/*
 * Reads building inspection tasks and saves their progress. GetIDList selects task IDs by user,
 * date and house. GetList pages with a condition and passes an UpdateIsSend flag through to the
 * procedure. Save updates the tasks in order, stops at the first return code other than 100, and
 * returns that code, leaving earlier updates in place.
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

    public class BuildInspectTaskBll
    {
        /// <summary>
        /// All three filters are always sent, including zero or default values, and the procedure's
        /// return code is ignored.
        /// </summary>
        public List<IDEntity> GetIDList(BuildInspectTaskE_GetIDList o)
        {
            DataTable dt = new DataTable();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TaskUserID", SqlDbType.BigInt, 8, o.TaskUserID);
            paramList.addParameter("@TaskDate", SqlDbType.DateTime, 8, o.TaskDate);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildInspectTask_GetIDList", paramList, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        public List<BuildInspectTaskE> GetList(GetListByQueryE_InspectTask o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            // UpdateIsSend goes to the procedure next to the paging values, and this code gives it
            // no meaning of its own.
            paramList.addParameter("@UpdateIsSend", SqlDbType.Int, 4, o.UpdateIsSend);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Tenement_BuildInspectTask_GetByQuery", paramList, dt);
            return ConvertHelper<BuildInspectTaskE>.FillModel(dt);
        }

        /// <summary>
        /// An empty list returns a new ReturnCode. If an update returns something other than 100,
        /// the loop ends and that code goes back to the caller.
        /// </summary>
        public ReturnCode Save(List<BuildInspectTaskE> list)
        {
            ReturnCode code = new ReturnCode();
            foreach (BuildInspectTaskE ent in list)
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
        /// Status, start and end dates, and the build and completed counts are written to the task
        /// identified by ID.
        /// </summary>
        private ReturnCode Update(BuildInspectTaskE e)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@InspectStatus", SqlDbType.TinyInt, 1, e.InspectStatus);
            paramList.addParameter("@InspectStartDate", SqlDbType.DateTime, 0, e.InspectStartDate);
            paramList.addParameter("@InspectEndDate", SqlDbType.DateTime, 0, e.InspectEndDate);
            paramList.addParameter("@BuildCount", SqlDbType.Int, 4, e.BuildCount);
            paramList.addParameter("@CompCount", SqlDbType.Int, 4, e.CompCount);
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            return DataSource.RunProc("Wygl_Tenement_BuildInspectTask_Save", paramList);
        }
    }
}
