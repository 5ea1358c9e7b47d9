/*
 * Reads fitment check items through stored procedures and one inline query, and maps each result
 * table to entity lists with ConvertHelper. Two lookups by house id share a procedure and return
 * null when the code is at or below -9010. The other methods map whatever rows come back without
 * looking at the return code.
 */
using System.Collections.Generic;
using SydeBex.Entity;
using SydeBex.EntityCondition;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace SydeBex.BLL
{
    public class FitmentCheckItem
    {

        /// <summary>
        /// Looks up check items by the house id taken from the precinct entity, and returns null
        /// with the error text in rc.Summary when the procedure fails.
        /// </summary>
        public List<FitmentCheckItemE> GetByHouseID(HousePrecinctE o, out ReturnCode rc)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@HouseID", SqlDbType.Int, 4, o.HouseID);
            DataSet ds = new DataSet();

            rc = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_GetByHouseID", pl, ds);
            // Codes at or below -9010 count as failure here. For example, -9010 returns null,
            // while -9009 still maps table 0.
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
                return null;
            }
            return ConvertHelper<FitmentCheckItemE>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// Does the same as the overload above but takes the house id directly, with the same
        /// null-on-failure rule.
        /// </summary>
        public List<FitmentCheckItemE> GetByHouseID(int HouseID, out ReturnCode rc)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            pl.addParameter("@HouseID", SqlDbType.Int, 4, HouseID);
            DataSet ds = new DataSet();

            rc = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_GetByHouseID", pl, ds);
            if (rc.Code <= -9010)
            {
                rc.Summary = pl.getParameter(0).Value.ToString();
                return null;
            }
            return ConvertHelper<FitmentCheckItemE>.FillModel(ds.Tables[0]);
        }

        /// <summary>
        /// Sends the date as a varchar and maps the first returned table to HouseE. rc is passed
        /// out for the caller to check.
        /// </summary>
        public List<HouseE> GetHouseIDByDate(FitmentGetHouseIDByDateE o, out ReturnCode rc)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Date", SqlDbType.VarChar, 50, o.Date);
            DataSet ds = new DataSet();

            rc = DataSource.RunProc("Wygl_Tenement_Fitment_GetHouseIDByDate", pl, ds);
            return ConvertHelper<HouseE>.FillModel(ds.Tables[0]);
        }


        /// <summary>
        /// Maps the PDA id list for one house to IDEntity. Rows are mapped even if the procedure
        /// reports an error.
        /// </summary>
        public List<IDEntity> GetIDList(GetListByQueryE o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_PDAGetIDList", pl, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        /// <summary>
        /// Builds the WHERE clause by appending the numeric id, so an unknown id gives an empty
        /// list and no exception.
        /// </summary>
        public List<FitmentCheckItemE> Get(long id)
        {
            DataTable dt = new DataTable();
            DataSource.Query("select * from Wygl_Tenement_FitmentCheckItem where id=" + id, null, dt);

            return ConvertHelper<FitmentCheckItemE>.FillModel(dt);
        }


        /// <summary>
        /// Runs the paged query and maps only table 0 of the result set.
        /// </summary>
        public List<FitmentCheckItemE> GetList(GetListByQueryE o)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            // A size of -1 sends @Condition as nvarchar(max), so the condition text has no length
            // limit.
            pl.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_FitmentCheckItem_GetByQuery", pl, ds);
            return ConvertHelper<FitmentCheckItemE>.FillModel(ds.Tables[0]);
        }

    }
}
