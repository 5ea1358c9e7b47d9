/*
 * Reads the check items for empty houses and turns each result table into a list of
 * EmptyHouseCheckItemE or IDEntity objects. Each method builds its own parameters, runs a stored
 * procedure or a plain query through DataSource, and maps the first result table with
 * ConvertHelper. No state is kept between calls, so the methods can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using SydeBex.Entity;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    public class EmptyHouseCheckItem
    {
        public List<EmptyHouseCheckItemE> GetByHouseID(HousePrecinctE o, out ReturnCode rc)
        {
            ParameterList list = new ParameterList();
            // @ErrMsg is added first and given no value, so getParameter(0) below reads it back as
            // the procedure's error text.
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            list.addParameter("@HouseID", SqlDbType.Int, 4, o.HouseID);
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByHouseID", list, ds);

            // A code of -9010 or lower sets rc.Summary from @ErrMsg and returns null instead of a
            // list, so callers must check for null before using the result.
            if (rc.Code <= -9010)
            {
                rc.Summary = list.getParameter(0).Value.ToString();
                return null;
            }

            return ConvertHelper<EmptyHouseCheckItemE>.FillModel(ds.Tables[0]);
        }

        public List<IDEntity> GetIDList(GetListByQueryE o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@HouseID", SqlDbType.Int, 4, o.HouseID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_PDAGetIDList", list, dt);           

            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        public List<EmptyHouseCheckItemE> Get(long id)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from Wygl_Tenement_EmptyHouseCheckItem where id=" + id, null, dt);

            return ConvertHelper<EmptyHouseCheckItemE>.FillModel(dt);
        }


        public List<EmptyHouseCheckItemE> GetList(GetListByQueryE o)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            list.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            list.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            list.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_EmptyHouseCheckItem_GetByQuery", list, ds);

            return ConvertHelper<EmptyHouseCheckItemE>.FillModel(ds.Tables[0]);
        }
    }
}
