/*
 * Reads and updates parking records in Wygl_Tenement_Parking. Lookups either run SQL text or call
 * Wygl_Tenement_Parking_GetByQuery with page, condition and order parameters, then map the result
 * with ConvertHelper. GeRFIDList builds its own condition from a request object, and SetRFID marks
 * a set of records as related.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using WyglClass.Charge;
using SydeBex.Entity;
using SydeBex.Dao;
using SydeBex.EntityCondition;

namespace SydeBex.BLL
{
    /// <summary>
    /// 业务处理层中停车场类，对停车场的相关业务进行处理
    /// </summary>
    public class Parking
    {
        public List<IDEntity> GetIDList(SydeBex.EntityCondition.GetListByQueryE en)
        {
            DataTable _DataTable = new DataTable();
            // en.Condition is appended after "where 1=1", so it must begin with " and " and can
            // refer to the table by alias A.
            DataSource.Query("select ID from Wygl_Tenement_Parking A where 1=1  " + en.Condition, null, _DataTable);
            return ConvertHelper<IDEntity>.FillModel(_DataTable);
        }


        /// <summary>
        /// * 根据ID获取详情
        /// </summary>
        /// <param name="id">停车场ID</param>
        public List<Entity.ParkingE> Get(long id)
        {

            string sql;
            sql = "select * from Wygl_Tenement_Parking where id=" + id;
            DataTable _DataTable = new DataTable();
            DataSource.Query(sql, null, _DataTable);
            return ConvertHelper<Entity.ParkingE>.FillModel(_DataTable);
        }

        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<Entity.ParkingE> GetList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            // The parameter sizes cap Condition at 1000 characters and OrderBy at 250.
            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, o.Condition);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, o.OrderStr);
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Parking_GetByQuery", ps, dt);

            // The procedure fills a DataSet; only its first table is mapped.
            return ConvertHelper<SydeBex.Entity.ParkingE>.FillModel(dt.Tables[0]);
        }

        //062-4：16、	获取停车场停车列表接口
        public List<ParkingRFIDEntity> GeRFIDList(ParkingRFIDRequest o)
        {
            // Every query keeps ParkingKind=1. The other filters are added only when set:
            // PrecinctID above 0 filters HouseID, IsRelated of 0 or more filters related status
            // with null counted as 0, and a non-empty Keyword adds a LIKE match with quotes
            // doubled. Example: PrecinctID 5, IsRelated -1 and Keyword "A'1" append " and
            // a.HouseID=5" and " and a.ParkingName like '%A''1%'".
            string _strWhere = " and  a.ParkingKind=1 ";
            _strWhere += o.PrecinctID > 0 ? " and a.HouseID=" + o.PrecinctID : "";
            _strWhere += o.IsRelated >= 0 ? " and isnull(a.IsRelated,0)=" + o.IsRelated : "";
            _strWhere += PublicFuction.CNullToStr(o.Keyword).Length > 0 ? " and a.ParkingName like '%" + o.Keyword.Replace("'", "''") + "%'" : "";
            // A PageSize of 0 or less becomes 10, and this default is written back into the
            // request object.
            o.PageSize =  o.PageSize > 0 ? o.PageSize : 10;

            ParameterList ps = new ParameterList();
            ps.addParameter("@PageIndex", SqlDbType.Int, 4, o.PageIndex);
            ps.addParameter("@PageSize", SqlDbType.Int, 4, o.PageSize);
            ps.addParameter("@Condition", SqlDbType.NVarChar, 1000, _strWhere);
            ps.addParameter("@OrderBy", SqlDbType.NVarChar, 250, " a.OrderStr");
            DataSet dt = new DataSet();
            ReturnCode rc = DataSource.RunProc("Wygl_Tenement_Parking_GetByQuery", ps, dt);

            return ConvertHelper<SydeBex.Entity.ParkingRFIDEntity>.FillModel(dt.Tables[0]);
        }

        //062-4：22、	批量设置停车标签号-房屋ID
        public ReturnCode SetRFID(string IDs)
        {
            List<string> idList = new List<string>();
            // A null IDs string counts as empty. Each comma-separated piece is trimmed and kept
            // only if it parses as a long, so "3, x,7" yields "3,7" in the IN list.
            foreach (string s in (IDs ?? "").Split(','))
            {
                long id;
                if (long.TryParse(s.Trim(), out id))
                    idList.Add(id.ToString());
            }
            return DataSource.Execute("update Wygl_Tenement_Parking set IsRelated=1 where ID in ( " + string.Join(",", idList.ToArray()) + " )", null);
        
        }
    }
}
