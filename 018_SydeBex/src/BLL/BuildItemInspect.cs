/*
 * Saves single inspection results for check items and reads inspection data for the client side.
 * The public Save passes the entity's fields to the private Save and wraps the resulting
 * ReturnCode as the only record of a "0000" response. GetRespData pages through the inspection
 * procedure, getting its total from the second result set. GetInspectPlan returns the plans for
 * one house and date.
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

    public class BuildItemInspect
    {
        /// <summary>
        /// The response is always "0000", so callers must read Code and Summary of Record[0] to
        /// learn whether the save succeeded.
        /// </summary>
        public ResponseData Save(BuildItemInspectE o)
        {
            ResponseData data = new ResponseData("0000", "处理成功");
            ReturnCode code = this.Save(o.ID, o.BuildID, o.HouseID, o.CheckItemID, o.ItemResult, o.ItemRemark, o.OpUserID, o.OpDate);
            data.Record.Add(code);
            return data;
        }

        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData data = new ResponseData("0000", "处理成功");
            DataTable byQuery = this.GetByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            // Rows from the inspection query are mapped to BuildCheckItemE.
            foreach (BuildCheckItemE entity in ConvertHelper<BuildCheckItemE>.FillModel(byQuery))
            {
                data.Record.Add(entity);
            }
            return data;
        }

        /// <summary>
        /// The return code is passed out to the caller, but the list is built from dt whatever that
        /// code is.
        /// </summary>
        public List<InspectPlanE> GetInspectPlan(InspectPlanCE ce, out ReturnCode rc)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, ce.HouseID);
            paramList.addParameter("@PlanDate", SqlDbType.DateTime, 8, ce.PlanDate);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 800, ce.Condition);
            DataTable dt = new DataTable();
            rc = DataSource.RunProc("Wygl_Build_BuildInspectPlan_GetInspectPlanE", paramList, dt);
            return ConvertHelper<InspectPlanE>.FillModel(dt);
        }

        private ReturnCode Save(long id, long buildID, long houseID, long itemID, short itemResult, string itemRemark, long opUserID, DateTime opDate)
        {
            ParameterList paramList = new ParameterList();
            // @ErrMsg is added first so that getParameter(0) below reads it.
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            paramList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            paramList.addParameter("@BuildID", SqlDbType.BigInt, 8, buildID);
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, houseID);
            paramList.addParameter("@ItemID", SqlDbType.BigInt, 8, itemID);
            paramList.addParameter("@ItemResult", SqlDbType.SmallInt, 4, itemResult);
            paramList.addParameter("@ItemRemark", SqlDbType.NVarChar, 500, itemRemark);
            paramList.addParameter("@OpUserID", SqlDbType.BigInt, 8, opUserID);
            paramList.addParameter("@OpDate", SqlDbType.DateTime, 8, opDate);
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_Save", paramList);
            // Only codes at or below -9010 replace the summary with @ErrMsg. Higher codes such as
            // -1 keep the summary set by RunProc.
            if (code.Code <= -9010)
            {
                code.Summary = paramList.getParameter(0).Value.ToString();
            }
            return code;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // Condition is declared with length 1000 here, while the other paged queries use -1.
            paramList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsResult = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItemInspect_GetByQuery", paramList, dsResult);
            // The total comes from the second result set's first cell, and the page rows come from
            // the first.
            totalCount = PublicFuction.CNullToInt(dsResult.Tables[1].Rows[0][0]);
            return dsResult.Tables[0];
        }
    }
}
