/*
 * Reads building check items through stored procedures and hands them to callers as entity lists
 * or as ResponseData with code "0000". The paged path runs GetRespData, then GetListByQuery, then
 * the private GetByQuery, which takes the page rows from the first result table and the total from
 * the second. The building lookup and the item-kind-plus-house lookup share one pattern. A return
 * code above -9010 counts as success, and anything else takes its message from the @ErrMsg output
 * parameter, which is added first so it sits at index 0.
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

    public class BuildCheckItem
    {
        public List<BuildCheckItemE> GetListByQuery(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            DataTable byQuery = this.GetByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            return ConvertHelper<BuildCheckItemE>.FillModel(byQuery);
        }

        /// <summary>
        /// Records are added in the order the mapper returns them, and totalCount is the query's
        /// overall total, not the number of records on this page.
        /// </summary>
        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData data = new ResponseData("0000", "处理成功");
            foreach (BuildCheckItemE entity in this.GetListByQuery(pageSize, pageIndex, condition, orderby, out totalCount))
            {
                data.Record.Add(entity);
            }
            return data;
        }

        /// <summary>
        /// OrderStr from the query entity becomes the orderby argument.
        /// </summary>
        public ResponseData GetRespData(GetListByQueryE e, out int totalCount)
        {
            return this.GetRespData(e.PageSize, e.PageIndex, e.Condition, e.OrderStr, out totalCount);
        }

        /// <summary>
        /// The procedure's return code is not consulted, so the response always carries "0000".
        /// </summary>
        public ResponseData GetRespDataIDs(GetListByQueryE e, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@HouseID", SqlDbType.BigInt, 8, e.HouseID);
            DataSet dsResult = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetIDsByHouseID", paramList, dsResult);
            // totalCount here is the number of ID rows returned, not a paging total.
            totalCount = PublicFuction.CNullToInt(dsResult.Tables[0].Rows.Count);
            List<IDEntity> list = ConvertHelper<IDEntity>.FillModel(dsResult.Tables[0]);
            ResponseData data = new ResponseData("0000", "处理成功");
            foreach (IDEntity entity in list)
            {
                data.Record.Add(entity);
            }
            return data;
        }

        public List<BuildCheckItemE> GetByBuildID(BuildE o, out ReturnCode rc)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paramList.addParameter("@BuildID", SqlDbType.Int, 4, o.ID);
            DataSet dsResult = new DataSet();
            rc = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetByBuildID", paramList, dsResult);
            // Codes above -9010, such as 100, 0 or -5, take the success branch. A code of -9010 or
            // lower returns null and replaces the summary with the procedure's error text.
            if (rc.Code > -9010)
            {
                DataTable table = dsResult.Tables[0];
                return ConvertHelper<BuildCheckItemE>.FillModel(table);
            }
            // Index 0 is @ErrMsg only because it was added first, so reordering the addParameter
            // calls would read the wrong parameter.
            rc.Summary = paramList.getParameter(0).Value.ToString();
            return null;
        }

        /// <summary>
        /// A negative code gives "-1" with rc.Summary, and a null or empty table gives "-1" with an
        /// empty message. A code such as -5 passes the helper's -9010 test and returns a table, but
        /// it is still reported as a failure here.
        /// </summary>
        public ResponseData GetByItemKindHouseID(ItemKindHouseIDE o)
        {
            ReturnCode rc = new ReturnCode();
            DataTable byItemKindHouseID = this.GetByItemKindHouseID(o.ItemKind, o.HouseID, out rc);
            if (rc.Code < 0)
            {
                return new ResponseData("-1", rc.Summary);
            }
            if (byItemKindHouseID == null || byItemKindHouseID.Rows.Count <= 0)
            {
                return new ResponseData("-1", "");
            }
            ResponseData data = new ResponseData("0000", "处理成功");
            foreach (BuildCheckItemE entity in ConvertHelper<BuildCheckItemE>.FillModel(byItemKindHouseID))
            {
                data.Record.Add(entity);
            }
            return data;
        }

        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paramList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paramList.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            paramList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet dsResult = new DataSet();
            ReturnCode code = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetByQuery", paramList, dsResult);
            // The procedure must return two result sets, with the total in the first row and first
            // column of the second set.
            totalCount = PublicFuction.CNullToInt(dsResult.Tables[1].Rows[0][0]);
            return dsResult.Tables[0];
        }

        private DataTable GetByItemKindHouseID(short itemKind, long houseID, out ReturnCode rc)
        {
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // The short item kind is sent as TinyInt, so only values that fit 0 to 255 are valid.
            paramList.addParameter("@ItemKind", SqlDbType.TinyInt, 4, itemKind);
            paramList.addParameter("@HouseID", SqlDbType.Int, 4, houseID);
            DataSet dsResult = new DataSet();
            rc = DataSource.RunProc("Wygl_Build_BuildCheckItem_GetByItemKindHouseID", paramList, dsResult);
            if (rc.Code > -9010)
            {
                return dsResult.Tables[0];
            }
            rc.Summary = paramList.getParameter(0).Value.ToString();
            return null;
        }
    }
}
