/*
 * Reads parking inspection check items through stored procedures and SQL, mapping the rows to
 * entities with ConvertHelper. GetByParkingID reports its ReturnCode to the caller, while the list
 * and ID readers do not check the code.
 */
using System.Collections.Generic;
using System.Linq;
using COSystemLib.Base;
using COSystemLib;
using System.Data;
using SydeBex.Dao;
using SydeBex.EntityCondition;
using SydeBex.Entity;

namespace SydeBex.BLL
{
    /// <summary>
    /// 业务处理层停车场巡检
    /// </summary>
    public class ParkingCheckItem
    {
        /// <summary>
        /// 根据停车场编号获取巡检项
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.ParkingCheckItemE> GetByParkingID(Entity.ParkingE o,long userID,out ReturnCode rc)
        {
            
            ParameterList ps = new ParameterList();
            // @ErrMsg must stay the first parameter, because on failure it is read back by index
            // 0.
            ps.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            ps.addParameter("@ParkingID", SqlDbType.Int, 4, o.ID);
            ps.addParameter("@OpUserID", SqlDbType.BigInt, 8, userID);
            DataSet dt = new DataSet();
            rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_GetByParkingID", ps, dt);
            // Codes above -9010 count as success and the first result table is mapped. Codes at or
            // below -9010 set rc.Summary from @ErrMsg and return null, so callers must check rc or
            // the null.
            if (rc.Code > -9010)
                return ConvertHelper<SydeBex.Entity.ParkingCheckItemE>.FillModel(dt.Tables[0]);
            else
            {
                rc.Summary = ps.getParameter(0).Value.ToString();
                return null; 
            }
        }

        /// <summary>
        /// Returns the check-item IDs for o.HouseID from the PDA ID-list procedure; the return code
        /// is not checked.
        /// </summary>
        public List<IDEntity> GetIDList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_PDAGetIDList", ps, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        /// <summary>
        /// * 根据ID获取详情
        /// </summary>
        /// <param name="id">巡检项ID</param>
        /// <returns></returns>
        public List<Entity.ParkingCheckItemE> Get(long id)
        {
            string sql;
            sql = "select * from Wygl_Tenement_ParkingCheckItem where id=" + id;
            DataTable _DataTable = new DataTable();
            DataSource.Query(sql, null, _DataTable);
            return ConvertHelper<Entity.ParkingCheckItemE>.FillModel(_DataTable);
        }

        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.ParkingCheckItemE> GetList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            // Size -1 passes Condition with no length limit, unlike the 1000-character cap in
            // Parking.GetList.
            ps.addParameter("@Condition", SqlDbType.NVarChar, -1, o.Condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_ParkingCheckItem_GetByQuery", ps, dt);

            return ConvertHelper<SydeBex.Entity.ParkingCheckItemE>.FillModel(dt.Tables[0]);
        }
    }
}
