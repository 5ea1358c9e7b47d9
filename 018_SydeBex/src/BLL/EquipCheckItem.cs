/*
 * Reads equipment check items: a paged query with a total count, the item IDs for a house, the
 * items of one equipment, and the items of a given kind for a house. The private methods in the
 * region return raw DataTables from stored procedures. The public methods map those tables to
 * EquipCheckItemE or IDEntity, and the ResponseData variants copy each row into Record under a
 * "0000" success code. Procedure errors come back through ReturnCode, with the @ErrMsg text placed
 * in Summary.
 */
using SydeBex.Entity;
using SydeBex.EntityCondition;
using System.Collections.Generic;
using System.Data;

namespace SydeBex.BLL
{
    using COSystemLib;
    using COSystemLib.Base;
    using System;

    public class EquipCheckItem
    {
        public List<EquipCheckItemE> GetListByQuery(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            // totalCount is set inside GetByQuery from the procedure's second result table.
            DataTable dt = GetByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            return ConvertHelper<EquipCheckItemE>.FillModel(dt);
        }

        public ResponseData GetRespData(int pageSize, int pageIndex, string condition, string orderby, out int totalCount)
        {
            ResponseData respData = new ResponseData("0000", "处理成功");
            List<EquipCheckItemE> list = GetListByQuery(pageSize, pageIndex, condition, orderby, out totalCount);
            foreach (EquipCheckItemE d in list)
            {
                respData.Record.Add(d);
            }

            return respData;
        }

        public ResponseData GetRespData(GetListByQueryE e, out int totalCount)
        {
            return GetRespData(e.PageSize, e.PageIndex, e.Condition, e.OrderStr, out totalCount);
        }

        /// <summary>
        /// Only HouseID from the query entity is used, and paging and condition are ignored.
        /// totalCount is the number of ID rows the procedure returned.
        /// </summary>
        public ResponseData GetRespDataIDs(GetListByQueryE e, out int totalCount)
        {
            ParameterList list = new ParameterList();          
            list.addParameter("@HouseID", SqlDbType.BigInt, 8, e.HouseID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItem_GetIDsByHouseID", list, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows.Count);
            List<IDEntity> dealWithIDList = ConvertHelper<IDEntity>.FillModel(ds.Tables[0]);

            ResponseData respData = new ResponseData("0000", "处理成功");

            foreach (IDEntity d in dealWithIDList)
            {
                respData.Record.Add(d);
            }

            return respData;
        }

        public List<EquipCheckItemE> GetByEquipID(EquipE o, out ReturnCode rc)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            list.addParameter("@EquipID", SqlDbType.Int, 4, o.ID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Wygl_Equip_EquipCheckItem_GetByEquipID", list, ds);
            // A code of -9010 or lower returns null with the @ErrMsg text in rc.Summary; otherwise
            // the first table is mapped.
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
                return null;
            }

            DataTable dt = ds.Tables[0];

            ResponseData respData = new ResponseData("0000", "处理成功");
            return ConvertHelper<EquipCheckItemE>.FillModel(dt);
        }

        public ResponseData GetByItemKindHouseID(ItemKindHouseIDE o)
        {
            // This placeholder is replaced by the out argument of the next call.
            ReturnCode rc = new ReturnCode();
            DataTable dt = GetByItemKindHouseID(o.ItemKind, o.HouseID, out rc);

            // Any negative code becomes response code "-1" with rc.Summary, and this includes the
            // -9010-or-lower case where the table is null. A table with no rows also gives "-1",
            // but with an empty message.
            if (rc.Code < 0)
            {
                return new ResponseData("-1", rc.Summary);
            }
            else if (dt == null || dt.Rows.Count <= 0)
            {
                return new ResponseData("-1", "");
            }

            ResponseData respData = new ResponseData("0000", "处理成功");

            List<EquipCheckItemE> lst = ConvertHelper<EquipCheckItemE>.FillModel(dt);
            foreach (EquipCheckItemE d in lst)
            {
                respData.Record.Add(d);
            }

            return respData;
        }

        #region 底层返回—数据表


        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            list.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_EquipCheckItem_GetByQuery", list, ds);

            // The procedure returns the page in table 0 and the total in the first cell of table
            // 1. A missing second table, or one with no rows, throws here.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        private DataTable GetByItemKindHouseID(short itemKind, long houseID, out ReturnCode rc)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            // ItemKind is sent as TinyInt, so the short must hold a value from 0 to 255.
            list.addParameter("@ItemKind", SqlDbType.TinyInt, 4, itemKind);
            list.addParameter("@HouseID", SqlDbType.Int, 4, houseID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Wygl_Equip_EquipCheckItem_GetByItemKindHouseID", list, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
                return null;
            }

            return ds.Tables[0];
        }
        #endregion
    }
}
