/*
 * Reads city and area rows from the database and returns them inside a ResponseData, either as
 * flat CityE records or as nested trees. GetCitys, GetCityGuide and GetAreaCode each start with an
 * empty Record, code 0000 and a success message, and switch to code 4000 and a failure message if
 * an exception is caught. The two tree builders load one whole table and hand it to a recursive
 * helper that filters that in-memory table by parent key at every level, so a tree needs only one
 * query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.Sales.SalesMap;

namespace SydeBex
{
    public class City
    {
        public City()
        { }


        /// <summary>
        /// A cityId of 0 selects every city, and any other value adds a filter, for example 5 gives
        /// "where a.ID = 5". Rows are grouped per city and per distinct project longitude/latitude
        /// pair, so one city can yield several records.
        /// </summary>
        public ResponseData GetCitys(int cityId)
        {
            StringBuilder sqlText = new StringBuilder(128);          
            // count(c.Id) counts only matched house rows: the left joins leave c.Id null where no
            // house matches, and count skips nulls, so a city without projects gets 0.
            sqlText.Append("select a.ID,a.CityName,a.AncestorName,a.ParentID,a.AncestorID,a.LayerID,a.CityKind,count(c.Id) as TotalNum,\r\n");
            // isnull turns missing coordinates into 0, so float.Parse below still gets a number
            // for cities without a project row.
            sqlText.Append("isnull(b.Longitude,0) as Longitude,isnull(b.Latitude,0) as Latitude,d.CompanyName\r\n");
            sqlText.Append("from Sales_ProjectCity a\r\n");
            sqlText.Append("left join Knowledge_ProjectProduct b on a.ID = b.CityID\r\n");
            sqlText.Append("left join CRM_HouseInfo c on c.Id = b.ProjectHouseId\r\n");
            // The comma join pairs every city row with every System_Company row, and CompanyName
            // is grouped, so each company gives its own group.
            sqlText.Append(",System_Company d\r\n");

            if (cityId != 0)
            {
                sqlText.AppendFormat("where a.ID = {0}\r\n", cityId);
            }
            sqlText.Append("group by a.CityName,a.ID,a.AncestorName,a.ParentID,a.AncestorID,a.LayerID,b.Longitude,b.Latitude,a.CityKind,d.CompanyName \r\n");
            sqlText.Append("order by a.AncestorName \r\n");

            DataTable dtResult = new DataTable();
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();

            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";

            try
            {
                // If a parse in the loop throws, rows added before it stay in Record while the
                // code becomes 4000.
                DataSource.Query(sqlText.ToString(), null, dtResult);
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    for (int i = 0; i < dtResult.Rows.Count; i++)
                    {
                        CityE cEntity = new CityE();
                        cEntity.CityID = int.Parse(dtResult.Rows[i]["ID"].ToString());
                        cEntity.CityName = dtResult.Rows[i]["CityName"].ToString();
                        cEntity.AncestorName = dtResult.Rows[i]["AncestorName"].ToString();
                        // ParentID and LayerID go through CNullToInt, but ID, TotalNum and
                        // CityKind use int.Parse, which throws on an empty string such as a DBNull
                        // value gives.
                        cEntity.ParentID = PublicFuction.CNullToInt(dtResult.Rows[i]["ParentID"].ToString());
                        cEntity.AncestorID = dtResult.Rows[i]["AncestorID"].ToString();
                        cEntity.Layer = PublicFuction.CNullToInt(dtResult.Rows[i]["LayerID"].ToString());
                        cEntity.ProjectSum = int.Parse(dtResult.Rows[i]["TotalNum"].ToString());
                        cEntity.Longitude = float.Parse(dtResult.Rows[i]["Longitude"].ToString());
                        cEntity.Latitude = float.Parse(dtResult.Rows[i]["Latitude"].ToString());
                        cEntity.CityKind = int.Parse(dtResult.Rows[i]["CityKind"].ToString());
                        cEntity.CompanyName = dtResult.Rows[i]["CompanyName"].ToString();
                        rd.Record.Add(cEntity);
                    }
                }
            }
            catch (Exception e)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
            }
            return rd;
        }

        /// <summary>
        /// Builds one root with CityId 0, named from the first row's CompanyName, and puts every
        /// row whose ParentID is 0 under it. An empty table leaves Record empty and the code at
        /// 0000.
        /// </summary>
        public ResponseData GetCityGuide()
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();

            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";

            try
            {
                SalesMapDao dao = new SalesMapDao();
                DataTable dtResult = dao.GetCityGuide();
                if(dtResult != null && dtResult.Rows.Count > 0)
                {
                    CityGuideEntity cge = new CityGuideEntity();
                    cge.CityId = 0;
                    cge.CityName = dtResult.Rows[0]["CompanyName"].ToString();
                    cge.lsCity = GetChild(0, dtResult);
                    rd.Record.Add(cge);
                }
            }
            catch (Exception e)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
            }
            return rd;
        }

        /// <summary>
        /// Returns the rows whose ParentID equals pId, each with its own subtree. Example: rows (ID
        /// 1, ParentID 0) and (ID 2, ParentID 1) give [1 → [2 → []]] for pId 0. Select returns an
        /// empty array when nothing matches, which ends the recursion. ParentID links must not form
        /// a cycle, or the calls never stop.
        /// </summary>
        private List<CityGuideEntity> GetChild(int pId, DataTable dt)
        {
            List<CityGuideEntity> lsCity = new List<CityGuideEntity>();
            if (dt.Select("ParentID =" + pId) != null)
            {
                DataRow[] dr = dt.Select("ParentID =" + pId);
                for (int i = 0; i < dr.Length; i++)
                {
                    CityGuideEntity cge = new CityGuideEntity();
                    int cId = int.Parse(dr[i]["ID"].ToString());
                    cge.CityId = cId;
                    cge.CityName = dr[i]["CityName"].ToString();
                    cge.lsCity = GetChild(cId, dt);
                    lsCity.Add(cge);
                }
            }
            return lsCity;
        }


        /// <summary>
        /// The root has the fixed code 0001, with Name and ParentCode copied from the first
        /// returned row. Its children are the rows whose ParentAreaCode is 0001.
        /// </summary>
        public ResponseData GetAreaCode()
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();

            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功！";

            try
            {               
                DataTable dtResult = GetAllAreaCode();
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    AreaCityE cge = new AreaCityE();
                    cge.Code = "0001";
                    cge.Name = dtResult.Rows[0]["AreaName"].ToString();
                    cge.ParentCode = dtResult.Rows[0]["ParentAreaCode"].ToString();
                    cge.lsLowerCity = GetChildCode("0001", dtResult);
                    rd.Record.Add(cge);
                }
            }
            catch (Exception e)
            {
                rd.NWRespCode = "4000";
                rd.NWErrMsg = "处理失败！";
            }
            return rd;
        }

        /// <summary>
        /// A null Status counts as 0, so only rows with Status 2 are dropped; with(nolock) reads
        /// without taking shared locks.
        /// </summary>
        public DataTable GetAllAreaCode()
        {
            DataTable dtResult = new DataTable();
            string sqlTex = "select  AreaCode,AreaName,ParentAreaCode from System_Area with(nolock) where  isnull(Status,0)<>2";
            DataSource.Query(sqlTex, null, dtResult);
            return dtResult;
        }


        /// <summary>
        /// Same recursion as GetChild but with string keys: for pId 0001 the filter is
        /// ParentAreaCode ='0001', and each match recurses on its own AreaCode.
        /// </summary>
        private List<AreaCityE> GetChildCode(string pId, DataTable dt)
        {
            List<AreaCityE> lsCity = new List<AreaCityE>();
            if (dt.Select("ParentAreaCode ='" + pId + "'") != null)
            {
                DataRow[] dr = dt.Select("ParentAreaCode ='" + pId + "'");
                for (int i = 0; i < dr.Length; i++)
                {
                    AreaCityE cge = new AreaCityE();
                    string code = dr[i]["AreaCode"].ToString();
                    cge.Code = code;
                    cge.Name = dr[i]["AreaName"].ToString();
                    cge.ParentCode = dr[i]["ParentAreaCode"].ToString();
                    cge.lsLowerCity = GetChildCode(code, dt);
                    lsCity.Add(cge);
                }
            }
            return lsCity;
        }
    }
}
