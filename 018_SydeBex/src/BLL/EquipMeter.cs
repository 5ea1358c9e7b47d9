/*
 * Lists a house's utility meters, saves new meter readings, and reads back current readings and
 * meter counts. Most methods run a stored procedure into a DataTable and map its rows to entities
 * with ConvertHelper, and the RespData methods wrap those lists in a ResponseData for the client.
 * Reading lists and saving go through the MeterDegrees class, and each successful save is followed
 * by EquipMeterDegreeGet so the caller gets the stored current reading back.
 */
#region using
using System;
using System.Collections.Generic;
using System.Data;
using SydeBex.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using SydeBex.EntityCondition;
using WyglClass.Equip;
using WyglClass.Charge;
#endregion


namespace SydeBex.BLL
{
	/// <summary>
	/// 设备BLL
	/// </summary>
	public class EquipMeter
	{
		public String Condition;
		public Int64 HouseID;

        /// <summary>
        /// 获取可抄表的表具列表
        /// </summary>
        /// <returns></returns>
        public List<IDEntity> EquipGetIDList(GetListByQueryE o)
        {
            ParameterList Paras = new ParameterList();
            // HouseID is declared here as Int with size 8, while EquipGetCountByHouseID sends it
            // as BigInt.
            Paras.addParameter("@HouseID", SqlDbType.Int, 8, o.HouseID);

            DataTable tblMain = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeter_GetByHouseID", Paras, tblMain);

            return ConvertHelper<IDEntity>.FillModel(tblMain);
        }

        public List<MeterE> EquipGet(Int64 id)
        {
            DataTable tblMain = new DataTable();
            // The numeric id is concatenated into the query text, and every column of the matching
            // rows is mapped onto MeterE.
            ReturnCode rc = DataSource.Query("select * from Wygl_Equip_HouseMeter where id=" + id, null, tblMain);
            return ConvertHelper<MeterE>.FillModel(tblMain);
        }
        /// <summary>
        /// 获取可抄表的表具列表by houseID 根据条件查询 表具
        /// </summary>
        /// <returns></returns>
        public List<MeterE> EquipGetListByQuery(string condtion, Int64 houseID)
        {
            ParameterList Paras = new ParameterList();
            Paras.addParameter("@HouseID", SqlDbType.Int, 8, houseID);
            Paras.addParameter("@Condition", SqlDbType.NVarChar, -1, condtion);
            DataTable tblMain = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeter_GetByHouseIDAndCondition", Paras, tblMain);

            return ConvertHelper<MeterE>.FillModel(tblMain);
        }
        public ResponseData EquipGetListRespData(string condtion, Int64 houseID)
        {

            ResponseData rd = new ResponseData("0000", "处理成功");
            rd.Record = new List<object>();

            List<MeterE> list = this.EquipGetListByQuery(condtion, houseID);
            // A null or empty result keeps the response object but switches in code -998 and a
            // no-data message, leaving Record as an empty list.
            if (list == null || list.Count <= 0)
            {
                rd.NWRespCode = "-998";
                rd.NWErrMsg = "没有符合条件的数据";
            }
            else
            {

                foreach (MeterE o in list)
                {
                    rd.Record.Add(o);
                }
            }
            return rd;
        }
        /// <summary>
        /// 获取可抄表的表具列表by houseID 根据条件查询 表具 （本期和上期数值）
        /// </summary>
        /// <returns></returns>
        public List<MeterDegreeE> EquipGetListByQueryDegree(string condtion, Int64 houseID)
        {
            // In the default unchecked context the (int) cast keeps only the low 32 bits, so a
            // house ID above Int32.MaxValue reaches MeterDegrees altered.
            DataTable tblMain = new MeterDegrees().queryHouseMeter(condtion, (int)houseID);

            return ConvertHelper<MeterDegreeE>.FillModel(tblMain);
        }
        /// <summary>
        /// 获取要用的数据
        /// </summary>
        /// <param name="condtion"></param>
        /// <param name="houseID"></param>
        /// <returns></returns>
        public ResponseData EquipGetListRespDataDegree(string condtion, Int64 houseID)
        {

            // Unlike EquipGetListRespData, this sets no empty-result code: an empty list still
            // returns the success pair with no records.
            ResponseData rd = new ResponseData();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功";
            rd.Record = new List<object>();

            List<MeterDegreeE> list = this.EquipGetListByQueryDegree(condtion, houseID);

            foreach (MeterDegreeE o in list)
            {
                rd.Record.Add(o);
            }

            return rd;
        }


        /// <summary>
        /// 抄表进来以后单个保存  （表具本次抄表表读数保存）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public ResponseData EquipMeterDegreeSave(MeterDegreeE o)
        {
            ResponseData respData = new ResponseData("0000", "处理成功");
            respData.Record = new List<object>();
            // All four values are converted to strings with ToString before MeterDegrees.Add
            // receives them.
            ReturnCode rc = new MeterDegrees().Add(o.MeterID.ToString(), o.CurrentReadDegree.ToString(), o.CurrentReadDate.ToString(), o.ReaderID.ToString());
            // A negative code means failure: the code becomes the response code, the message is
            // Summary (or Message when Summary is empty), and the ReturnCode itself is the record.
            // Zero or positive codes count as success.
            if (rc.Code < 0)
            {
                respData.NWRespCode = PublicFuction.CNullToStr(rc.Code);
                string errMsg = PublicFuction.CNullToStr(rc.Summary);
                if (errMsg.Length <= 0) errMsg = PublicFuction.CNullToStr(rc.Message);
                respData.NWErrMsg = errMsg;
                respData.Record.Add(rc);
            }
            else
            {
                // After a successful save the meter's current reading is fetched again, so the
                // record reflects what the procedure now returns; if no row comes back, null is
                // added.
                MeterDegreeE model = EquipMeterDegreeGet(o.MeterID);
                respData.Record.Add(model);
            }


            return respData;
        }
        public ResponseData EquipMeterDegreeGetRespData(Int64 meterID)
        {

            ResponseData rd = new ResponseData("0000", "处理成功");
            MeterDegreeE model = EquipMeterDegreeGet(meterID);
            // A meter with no current reading adds a null record under the success code.
            rd.Record.Add(model);
            return rd;
        }

          /// <summary>
        /// 查询表具的当前读数
        /// </summary>
        public MeterDegreeE EquipMeterDegreeGet(Int64 meterID)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@MeterID",SqlDbType.Int,8, meterID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeterDegrees_GetCurrent", Paras, dt);
            // Only the first row is mapped, and with no rows the method returns null instead of
            // throwing.
            if (dt.Rows.Count == 0)
                return null;
            return ConvertHelper<MeterDegreeE>.FillModel(dt.Rows[0]);
        }
        /// <summary>
        /// 根据房屋Id查询 EquipCount 表具的总数量
        /// </summary>
        public MeterCountE EquipGetCountByHouseID(MeterSearchE o)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@HouseID",SqlDbType.BigInt,8, o.HouseID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeter_GetCountByHouseID", Paras, dt);

            // Rows[0] requires the procedure to return at least one row; an empty table throws
            // here.
            return ConvertHelper<MeterCountE>.FillModel(dt.Rows[0]);
        }
        /// <summary>
        /// （分页）根据条件查询房屋表具列表 （按照连接时间倒序排序）
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<MeterE> EquipGetListByHouseID(MeterSearchE o)
        {
            ParameterList Paras = new ParameterList();

            Paras.addParameter("@HouseID", SqlDbType.BigInt,8, o.HouseID);
            // PageIndex and PageSize go through unchanged, so page numbering follows whatever base
            // the procedure uses.
            Paras.addParameter("@PageIndex", SqlDbType.Int,8, o.PageIndex);
            Paras.addParameter("@PageSize",SqlDbType.Int,8, o.PageSize);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Wygl_Equip_Charge_HouseMeter_GetListByHouseID", Paras, dt);

            return ConvertHelper<MeterE>.FillModel(dt);
        }
	}
}
