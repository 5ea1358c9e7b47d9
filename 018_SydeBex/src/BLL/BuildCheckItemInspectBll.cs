/*
 * Reads and saves inspection results for building check items. GetIDList runs an inline select,
 * and GetList pages through a procedure. The public Save sends each record on its own through the
 * private Save and returns one BuildInspectID per input. Each result pairs the caller's ClientID
 * with the server ID. Save_IsReport sets the report flag on one record and returns the procedure's
 * code unchanged.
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

    public class BuildCheckItemInspectBll
    {
        public List<IDEntity> GetIDList(GetListByQueryE en)
        {
            DataTable dt = new DataTable();
            // The "where 1=1" lets the caller's condition begin with "and ...", so an empty
            // condition returns every ID. Conditions can refer to columns through alias A.
            DataSource.Query("select ID from Wygl_Build_BuildCheckItemInspect A where 1=1  " + en.Condition, null, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        public List<BuildCheckItemInspectE> GetList(GetListByQueryE o)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataTable dt = new DataTable();
            // The return code is ignored, and the rows in dt are mapped directly.
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_Server_GetByQuery", paramList, dt);
            return ConvertHelper<BuildCheckItemInspectE>.FillModel(dt);
        }

        /// <summary>
        /// Outputs follow input order, and an empty list yields an empty list. Records are not
        /// rolled back or stopped on failure, because the private Save does not check its return
        /// code.
        /// </summary>
        public List<BuildInspectID> Save(List<BuildCheckItemInspectE> list)
        {
            List<BuildInspectID> list2 = new List<BuildInspectID>();
            foreach (BuildCheckItemInspectE en in list)
            {
                list2.Add(this.Save(en));
            }
            return list2;
        }

        private BuildInspectID Save(BuildCheckItemInspectE e)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ClientID", SqlDbType.BigInt, 8, e.ClientID);
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            paramList.addParameter("@BuildID", SqlDbType.BigInt, 8, e.BuildID);
            paramList.addParameter("@InspectPlanID", SqlDbType.BigInt, 8, e.InspectPlanID);
            paramList.addParameter("@CheckItemID", SqlDbType.BigInt, 8, e.CheckItemID);
            paramList.addParameter("@ItemResult", SqlDbType.TinyInt, 1, e.ItemResult);
            paramList.addParameter("@ItemValue", SqlDbType.Decimal, 9, e.ItemValue);
            paramList.addParameter("@ItemStrValue", SqlDbType.NVarChar, 100, e.ItemStrValue);
            paramList.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, e.ItemRemark);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, e.OpUserID);
            paramList.addParameter("@OpDate", SqlDbType.DateTime, 0, e.OpDate);
            paramList.addParameter("@RecheckStatus", SqlDbType.TinyInt, 1, e.RecheckStatus);
            paramList.addParameter("@RecheckFileID", SqlDbType.BigInt, 8, e.RecheckFileID);
            paramList.addParameter("@RecheckRemark", SqlDbType.NVarChar, 200, e.RecheckRemark);
            paramList.addParameter("@RecheckUserID", SqlDbType.BigInt, 8, e.RecheckUserID);
            paramList.addParameter("@RecheckDate", SqlDbType.DateTime, 0, e.RecheckDate);
            DataTable dt = new DataTable();
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_Server_Save", paramList, dt);
            // ClientID is copied so the caller can match each result to the record it sent.
            BuildInspectID id = new BuildInspectID {
                ClientID = e.ClientID
            };
            // A nonzero ID is kept as is. A zero ID takes the first cell of a single returned row,
            // so a row holding 57 gives ID 57. If the row count is not exactly 1, ID keeps its
            // default.
            if (e.ID != 0L)
            {
                id.ID = e.ID;
            }
            else if (dt.Rows.Count == 1)
            {
                id.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            return id;
        }

        public ReturnCode Save_IsReport(BuildCheckItemInspectE_IsReprot e)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, e.ID);
            paramList.addParameter("@ServicesID", SqlDbType.BigInt, 8, e.ServicesID);
            paramList.addParameter("@IsReport", SqlDbType.Int, 8, e.IsReport);
            DataTable dt = new DataTable();
            return DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_Server_Save_IsReprot", paramList, dt);
        }
    }
}
