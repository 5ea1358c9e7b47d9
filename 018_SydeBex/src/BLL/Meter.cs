/*
 * Serves meter data for houses: each method reads through DataSource, either by running a named
 * stored procedure with a ParameterList or by running a SELECT, and then maps the resulting
 * DataTable rows onto entity classes with ConvertHelper. The plain readers (GetListByQuery,
 * GetListByQueryDegree, MeterDegreeGet) are wrapped by the RespData methods. These pack the
 * entities into a ResponseData, holding them as objects in its Record list and reporting the
 * outcome in NWRespCode and NWErrMsg. MeterDegreeSave writes a new reading through
 * MeterDegrees.Add and then calls MeterDegreeGet to return the reading as it now stands.
 * GetCountByHouseID and GetListByHouseID take the same search entity, giving a total and one page
 * of meters for a house.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using WyglClass.Charge;
using SydeBex.Entity;


namespace SydeBex.BLL
{
    /// <summary>
    /// 业务处理层中表计类，对表计的相关业务进行处理
    /// </summary>
    public class Meter
    {
        public string Condition;
        public long HouseID;

        /// <summary>
        /// Runs the house-meter procedure for o.HouseID and maps every returned row to an IDEntity;
        /// HouseID is the only field read from the condition object.
        /// </summary>
        public List<IDEntity> GetIDList(SydeBex.EntityCondition.GetListByQueryE o)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.Int, 8, o.HouseID);
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_HouseMeter_GetByHouseID", ps, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }


        /// <summary>
        /// * 根据ID获取详情
        /// </summary>
        /// <param name="id">表计ID</param>
        /// <returns></returns>
        public List<Entity.MeterE> Get(long id)
        {
            string sql;
            sql = "select * from Wygl_Charge_HouseMeter where id=" + id;
            DataTable _DataTable = new DataTable();
            DataSource.Query(sql, null, _DataTable);
            return ConvertHelper<Entity.MeterE>.FillModel(_DataTable);
        }



        /// <summary>
        /// 根据房屋ID和条件获取表计
        /// </summary>
        /// <param name="condtion"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public List<Entity.MeterE> GetListByQuery(string condtion, long houseID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.Int, 8, houseID);
            // Size -1 sends the condition as an unbounded NVarChar, so its length is not cut at a
            // fixed limit.
            ps.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            DataTable _DataTable = new DataTable();
            DataSource.RunProc("Wygl_Charge_HouseMeter_GetByHouseIDAndCondition", ps, _DataTable);
            return ConvertHelper<Entity.MeterE>.FillModel(_DataTable);
        }

        public ResponseData GetListRespData(string condtion, long houseID)
        {
            // The response starts as success ("0000"); only a null or empty result replaces that
            // code with "-998" and a no-data message.
            ResponseData response = new ResponseData("0000", "处理成功");
            response.Record = new List<object>();

             List<Entity.MeterE> entityList = GetListByQuery(condtion,houseID);
             if (entityList == null || entityList.Count <= 0)
            {
                response.NWRespCode = "-998";//未查询到数据	
                response.NWErrMsg = "没有符合条件的数据";
            }
             else
             {
                 // Each entity is added to Record as an object, in the order the procedure
                 // returned them.
                 foreach (Entity.MeterE e in entityList)
                 {
                     response.Record.Add(e);
                 }
             }

            return response; 
        }

        public List<Entity.MeterDegreeE> GetListByQueryDegree(string condtion, long houseID)
        {
            // Reading is delegated to MeterDegrees.queryHouseMeter, which takes the house ID as an
            // int, so the long is narrowed by the cast.
            DataTable _DataTable = new MeterDegrees().queryHouseMeter(condtion, (int)houseID);

            return ConvertHelper<Entity.MeterDegreeE>.FillModel(_DataTable);
        }

        public ResponseData GetListRespDataDegree(string condtion, long houseID)
        {
            // Unlike GetListRespData there is no no-data branch: an empty result still answers
            // "0000" with an empty Record.
            ResponseData response = new ResponseData();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功";
            response.Record = new List<object>();

            List<Entity.MeterDegreeE> entityList = GetListByQueryDegree(condtion, houseID);

            foreach (Entity.MeterDegreeE e in entityList)
            {
                response.Record.Add(e);
            }

            return response;
        }

        public ResponseData MeterDegreeSave(Entity.MeterDegreeE o )
    {
            ResponseData response = new ResponseData("0000", "处理成功");
            response.Record = new List<object>();

            // Every field of the reading is passed to MeterDegrees.Add as a string via ToString,
            // so the date goes in as its default string form.
            ReturnCode rc = new  WyglClass.Charge.MeterDegrees().Add(o.MeterID.ToString(),o.CurrentReadDegree.ToString(), o.CurrentReadDate.ToString(), o.ReaderID.ToString());

            // A negative code means failure. The code becomes the response code, and the message
            // is taken from Summary or, when Summary is empty, from Message. The ReturnCode itself
            // is placed in Record.
            if (rc.Code < 0)
            {
                response.NWRespCode = PublicFuction.CNullToStr(rc.Code);
                string str = PublicFuction.CNullToStr(rc.Summary);

                if (str.Length <= 0)
                    str = PublicFuction.CNullToStr(rc.Message);

                response.NWErrMsg = str;
                response.Record.Add(rc);
            }
            else
            {
                // On success the meter's current reading is read back, so the caller sees the
                // stored values; it is null if the procedure returns no row.
                Entity.MeterDegreeE r = MeterDegreeGet(o.MeterID);
                response.Record.Add(r);
            }    

            return response;
        }

        public ResponseData MeterDegreeGetRespData(long meterID)
        {
            ResponseData response = new ResponseData("0000", "处理成功");
            Entity.MeterDegreeE entity = MeterDegreeGet(meterID);
            response.Record.Add(entity);
            return response;
        }

        public Entity.MeterDegreeE MeterDegreeGet(long meterID)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@MeterID", SqlDbType.Int, 8, meterID);
            DataTable _DataTable = new DataTable();
            // Only the first row of the result is used; zero rows gives null rather than an
            // entity.
            DataSource.RunProc("Wygl_Charge_HouseMeterDegrees_GetCurrent", ps, _DataTable);        
            if (_DataTable.Rows.Count == 0)
                return null;
            return ConvertHelper<Entity.MeterDegreeE>.FillModel(_DataTable.Rows[0]);
        }

        public Entity.MeterCountE GetCountByHouseID(Entity.MeterSearchE o)
        {
                ParameterList ps = new ParameterList();
                ps.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
                DataTable dt = new DataTable();
                DataSource.RunProc("Wygl_Charge_HouseMeter_GetCountByHouseID", ps, dt);
                // The count procedure is expected to return at least one row; its first row is
                // mapped to MeterCountE.
                return ConvertHelper<Entity.MeterCountE>.FillModel(dt.Rows[0]);    
        }

        public List<Entity.MeterE> GetListByHouseID(Entity.MeterSearchE o)
        {
            ParameterList ps = new ParameterList();
            ps.addParameter("@HouseID", SqlDbType.BigInt, 8, o.HouseID);
            // PageIndex and PageSize go to the procedure unchanged, so paging happens there.
            ps.addParameter("@PageIndex", SqlDbType.Int, 8, o.PageIndex);
            ps.addParameter("@PageSize", SqlDbType.Int, 8, o.PageSize);
            DataTable dt = new DataTable();
            DataSource.RunProc("Wygl_Charge_HouseMeter_GetListByHouseID", ps, dt);
            return ConvertHelper<Entity.MeterE>.FillModel(dt);
        }        
    }
}
