/*
 * Queries house records and builds ResponseData pages from them. Most methods call a paged
 * procedure whose first result table holds the rows and whose second holds the total count in its
 * first cell. When a page comes back empty, the response becomes "-901". GetUnionHouseInfo runs
 * the same paged query on each database listed in System_ParamValue, adds up the counts and merges
 * the rows, tagging every row with a SubDBConfigID column. AuthCharageEasyPrecinct can then filter
 * a response's records by precinct names read from a system parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SydeBex.Entity;
using SydeBex.service;
using SydeBex.EntityCondition;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace SydeBex.BLL
{
    public class House
    {
        #region 属性

        public string Condition;

        private int _IsGetPrecinctLevel;
        /// <summary>
        /// 是否进行房屋过滤
        /// </summary>
        public int IsGetPrecinctLevel
        {
            set { _IsGetPrecinctLevel = value; }
            get { return _IsGetPrecinctLevel; }
        }


        private int _IsChargeEasy;
        /// <summary>
        /// 获取是否为轻住公寓来设置小区
        /// </summary>
        public int IsChargeEasy
        {
            set { _IsChargeEasy = value; }
            get { return _IsChargeEasy; }
        }

        private long _HouseID;

        /// <summary>
        /// 主键HouseID
        /// </summary>
        /// 
        public long HouseID
        {
            set { _HouseID = value; }
            get { return _HouseID; }
        }

        private int _PageSize;
        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize
        {
            set { _PageSize = value; }
            get { return _PageSize; }
        }
        private int _PageIndex;
        /// <summary>
        /// 查询页数
        /// </summary>
        public int PageIndex
        {
            set { _PageIndex = value; }
            get { return _PageIndex; }
        }
        private string _CityCode;
        /// <summary>
        /// 城市标识
        /// </summary>
        public string CityCode
        {
            set { _CityCode = value; }
            get { return _CityCode; }
        }
        //用于获取住宅或写字楼
        private int _Type;
        /// <summary>
        /// 房间类型 
        /// </summary>
        public int Type
        {
            set { _Type = value; }
            get { return _Type; }
        }

        private int _BlockType;
        /// <summary>
        /// 区块类型
        /// </summary> 
        public int BlockType
        {
            set { _BlockType = value; }
            get { return _BlockType; }
        }
        #endregion

        /// <summary>
        /// 根据查询条件获取实体类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public HouseE GetEntity(long id)
        {
            // Expects the id to exist, because the first row is read with no check and an empty
            // result would throw.
            DataTable dt = Get(id);
            return ConvertHelper<HouseE>.FillModel(dt.Rows[0]);
        }
        private long _DepartmentID;
        /// <summary>
        /// 部门ID
        /// </summary>
        public long DepartmentID
        {
            set { _DepartmentID = value; }
            get { return _DepartmentID; }
        }
        /// <summary>
        /// 根据查询条件获取响应数据实体类
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public ResponseData GetRespData(int pageSize, int currentPage, string condition, string orderby, string CityCode, out int totalCount)
        {
            // Passes IsGetPrecinctLevel as 0.
            return GetRespData(pageSize, currentPage, condition, orderby, 0, CityCode,out totalCount);
        }
        /// <summary>
        /// Returns one page of houses. When either the page rows or the total count are empty, the
        /// code is set to "-901" and Record is left as an empty list.
        /// </summary>
        public ResponseData GetRespData(int pageSize, int currentPage, string condition, string orderby, int IsGetPrecinctLevel, string CityCode, out int totalCount)
        {
            ResponseData rsd = new ResponseData("0000", "处理成功");
            rsd.Record = new List<object>();

            #region 获取数据
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, IsGetPrecinctLevel, CityCode, out totalCount);
            // Either condition is enough: a count of 0 with some rows still counts as no data, and
            // so do rows with a total of 0.
            if (dt.Rows.Count <= 0 || totalCount <= 0)
            {
                rsd.NWRespCode = "-901";
                rsd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rsd;
            }
            List<HouseE> houseList = ConvertHelper<HouseE>.FillModel(dt);
            rsd.Record.AddRange(houseList);
            #endregion

            return rsd;
        }


        //部门房屋的查询视图

        public ResponseData HouseForDepartHouseGetList(int pageSize, int currentPage, long departmentID, string orderby, out int totalCount)
        {
            // Works like GetRespData but pages the department's houses through
            // GetHouseForDepartHouseByQuery.
            ResponseData rsd = new ResponseData("0000", "处理成功");
            rsd.Record = new List<object>();

            #region 获取数据
            DataTable dt = GetHouseForDepartHouseByQuery(pageSize, currentPage, departmentID, orderby, out totalCount);
            if (dt.Rows.Count <= 0 || totalCount <= 0)
            {
                rsd.NWRespCode = "-901";
                rsd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rsd;
            }
            List<HouseE> houseList = ConvertHelper<HouseE>.FillModel(dt);
            foreach (HouseE e in houseList)
            {
                rsd.Record.Add(e);
            }
            #endregion

            return rsd;
        }
        /// <summary>
        /// 查询视图
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="departmentID"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        private DataTable GetHouseForDepartHouseByQuery(int pageSize, int currentPage, long departmentID, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@DepartmentID", SqlDbType.BigInt, 8, departmentID);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            // The current user's id is read from SystemUsers, so results depend on who is logged
            // in.
            pl.addParameter("@UserId", SqlDbType.Int, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_HouseInfo_GetHouseByQuery", pl, ds);
            // Table 1 is expected to hold the total count in its first cell, and table 0 the page
            // rows.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }




        /// <summary>
        /// 根据查询条件获取响应数据实体类
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public ResponseData GetRespDataNew(int pageSize, int currentPage, string condition, string orderby, int Type, long companyId, string CityCode, out int totalCount)
        {
            // Passes IsGetPrecinctLevel as 0.
            return GetRespDataNew(pageSize, currentPage, condition, orderby, Type, companyId, 0, CityCode,out totalCount);
        }
        /// <summary>
        /// Works like GetRespData, but the rows come from GetUnionHouseInfo, merged across the
        /// configured databases.
        /// </summary>
        public ResponseData GetRespDataNew(int pageSize, int currentPage, string condition, string orderby, int Type, long companyId, int IsGetPrecinctLevel, string CityCode, out int totalCount)
        {
            ResponseData rsd = new ResponseData("0000", "处理成功");
            rsd.Record = new List<object>();

           
            #region 获取数据
            // totalCount here is the sum over every database queried.
            DataTable dt = GetUnionHouseInfo(pageSize, currentPage, condition, orderby, Type, companyId, IsGetPrecinctLevel, CityCode, out totalCount);
            if (dt.Rows.Count <= 0 || totalCount <= 0)
            {
                rsd.NWRespCode = "-901";
                rsd.NWErrMsg = "无符合查询统计条件的数据记录";
                return rsd;
            }
            List<HouseE> houseList = ConvertHelper<HouseE>.FillModel(dt);
            foreach (HouseE e in houseList)
            {
                rsd.Record.Add(e);
            }
            #endregion

            return rsd;
        }




        #region 获取查询方法


        /// <summary>
        /// roomID方式获取查询结果集合
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public List<IDEntity> GetIDList(GetListByQueryE o)
        {
            // Only the id rows are returned. The page settings, condition and order come from the
            // query entity, and CityCode is passed as "".
            ResponseData rsd = new ResponseData("0000", "处理成功");
            rsd.Record = new List<object>();
            int totalCount;
            // The total count is produced but not returned.
            DataTable dt = GetByQuery(o.PageSize,o.PageIndex,o.Condition,o.OrderStr,"",out totalCount);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }
        public List<IDEntity> GetIDList2(GetListByQueryE o)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ProjectHouseID", SqlDbType.BigInt, 8, o.HouseID);
            DataSource.RunProc("CRM_HouseInfo_PDAGetIDList", pl, dt);
            return ConvertHelper<IDEntity>.FillModel(dt);
        }

        /// <summary>
        /// 根据roomid获取数据
        /// </summary>
        /// <param name="id">roomid</param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            // Joins the department table to add DepartmentName to every column of the house row.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select a.*,a11.DepartmentName as DepartmentName from CRM_HouseInfo a ");
            sb.AppendLine("          left join System_Department a11 on a.DepartmentID=a11.DepartmentID ");
            // The id is a long, so appending it builds a plain numeric comparison.
            sb.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 根据查询条件获取房间列表
        /// </summary>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, string CityCode, out int totalCount)
        {
            // Passes IsGetPrecinctLevel as 0.
            return GetByQuery(pageSize, currentPage, condition, orderby, 0, CityCode,out totalCount);
        }
        /// <summary>
        /// Runs the paged house procedure on the default data source. It returns table 0 and sets
        /// totalCount from the first cell of table 1.
        /// </summary>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, int IsGetPrecinctLevel, string CityCode, out int totalCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            pl.addParameter("@IsGetPrecinctLevel", SqlDbType.Int, 4, IsGetPrecinctLevel);
            pl.addParameter("@CityCode", SqlDbType.VarChar, 100, CityCode);
            pl.addParameter("@UserId", SqlDbType.Int, 8, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("CRM_HouseInfo_GetByQuery", pl, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据查询条件获取联合的HouseInfo列表
        /// </summary>
        /// <returns></returns>
        private DataTable GetUnionHouseInfo(int pageSize, int currentPage, string condition, string orderby, int type, long companyID, int IsGetPrecinctLevel, string CityCode, out int totalCount)
        {
            // Stays as an empty table if no connection rows are found.
            DataTable dtReturn = new DataTable();
            //获取物业公司的数据库连接
            string sqlSubDBParam = @"select ParamValueID,ParamValue from System_ParamValue with(nolock) where ParamTypeID = 90100585 ";
            // The two parameter values checked below decide whether only ParamValueID 1 is queried
            // or every other ID is.
            string value = (new SystemParamValue()).getParamValue("60203006", "26");
            string value2 = (new SystemParamValue()).getParamValue("30551597", "1");
            // Only ParamValueID 1 is selected for type 2 when the first value is "1", or for type
            // 1 when the second is "1". Every other combination selects all IDs except 1.
            if (type == 2 && value == "1")
            {
                sqlSubDBParam += "and ParamValueID=1 ";
            }
            else if (type == 1 && value2 == "1")
            {
                sqlSubDBParam += "and ParamValueID=1 ";
            }
            else
            {
                sqlSubDBParam += "and ParamValueID<>1 ";
            }
            sqlSubDBParam += "order by OrderID";
            // Starts at zero so the loop can add up the counts from each database.
            totalCount = 0;
            DataTable dtConnString = new DataTable();
            DataSource.Query(sqlSubDBParam, null, dtConnString);
            if (dtConnString != null && dtConnString.Rows.Count > 0)
            {
                // Databases are visited in OrderID order, and that order sets the order in which
                // the merged rows appear.
                for (int i = 0; i < dtConnString.Rows.Count; i++)
                {
                    int subDBConfigID = PublicFuction.CNullToInt(dtConnString.Rows[i]["ParamValueID"]);
                    // ParamValue is an encrypted connection string. It is decrypted before a
                    // connection is opened on that database.
                    string subDBconnConfig = PublicFuction.Decrypt(PublicFuction.CNullToStr(dtConnString.Rows[i]["ParamValue"]));
                    System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection(subDBconnConfig);
                    ParameterList pl = new ParameterList();
                    pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
                    pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
                    pl.addParameter("@Condition", SqlDbType.NVarChar, 4000, condition);
                    pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
                    pl.addParameter("@IsGetPrecinctLevel", SqlDbType.Int, 4, IsGetPrecinctLevel);
                    pl.addParameter("@CityCode", SqlDbType.VarChar, 100, CityCode);
                    pl.addParameter("@UserId", SqlDbType.Int, 8, SystemUsers.UserID);
                    DataSet ds = new DataSet();
                    // Each database returns its own page. With pageSize 20 and two databases, the
                    // merged table can hold up to 40 rows.
                    ReturnCode rc = DataSource.RunProc(sqlConn, "CRM_HouseInfo_GetByQuery", pl, ds);
                    // Counts add up across databases. For example, 30 and 12 give a totalCount of
                    // 42.
                    totalCount += PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
                    DataTable dt = ds.Tables[0];
                    // Tags each row with the ID of the database it came from, so rows from
                    // different databases can be told apart after merging.
                    AddColumn(dt, subDBConfigID);
                    // The first database's table is copied to make up the result's schema, and
                    // later tables are appended to it.
                    if (i == 0)
                    {
                        dtReturn = dt.Copy();
                    }
                    else
                    {
                        // Rows are appended only when the column counts match. A database with a
                        // different column layout adds nothing.
                        UniteDataTable(dt, dtReturn);
                    }
                }
            }
            return dtReturn;
        }
        /// <summary>
        /// 增加列
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="SubDBConfigID">-1：财务公司数据， 其他：物业公司数据</param>
        /// <returns></returns>
        public ReturnCode AddColumn(DataTable dt, long SubDBConfigID)
        {
            // Returns 100 when the column is added and -100 if adding it throws.
            ReturnCode rc = new ReturnCode();
            rc.Code = 100;
            try
            {
                long value = SubDBConfigID;
                // If the column already exists, DataColumnCollection.Add throws, and the method
                // returns -100 with no rows changed.
                dt.Columns.Add("SubDBConfigID", typeof(Int64));
                foreach (DataRow dr in dt.Rows)
                {
                    dr["SubDBConfigID"] = value;
                }
            }
            catch (Exception)
            {
                // The exception is dropped. Only the -100 code tells the caller the column was not
                // added.
                rc.Code = -100;
            }
            return rc;

        }

        //dtFrom 数据来源于哪个DataTable  dtTo 数据将要插入到那个DataTable
        public void UniteDataTable(DataTable dtFrom, DataTable dtTo)
        {
            // Rows from dtFrom are appended to dtTo, and dtFrom itself is left unchanged.
            int toCount = dtTo.Rows.Count;
            int fromCount = dtFrom.Rows.Count;
            if (fromCount > 0)
            {
                // Values are copied by position, not by name, so the two tables need the same
                // column order as well as the same count.
                if (dtTo.Columns.Count == dtFrom.Columns.Count)
                {
                    object[] oValues = new object[dtTo.Columns.Count];
                    for (int i = 0; i < fromCount; i++)
                    {
                        // One array is reused for each row. Rows.Add copies its values into a new
                        // row.
                        dtFrom.Rows[i].ItemArray.CopyTo(oValues, 0);
                        dtTo.Rows.Add(oValues);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the CompanyID from the first row of System_Company, or 0 when the table has no
        /// rows.
        /// </summary>
        public long GetCompanyID()
        {
            long companyID = 0;
            string sqlCompanyID = "SELECT CompanyID FROM dbo.System_Company WITH(NOLOCK) ";
            DataTable dt = new DataTable();
            //服务器上路由的情况下必须使用DataSource.Query
            DataSource.Query(sqlCompanyID, null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                companyID = PublicFuction.CNullToInt64(dt.Rows[0]["CompanyID"]);
            }
            return companyID;

        }
        /// <summary>
        /// 授权轻住公寓小区查询
        /// </summary>
        /// <param name="data"></param>
        public void AuthCharageEasyPrecinct(ResponseData data)
        {
            // This will hold the allowed precinct names, each wrapped in braces.
            string sPrecinctName = string.Empty;
            //轻住公寓小区
            SystemParamValue spv = new SystemParamValue();
            // Each row of this parameter type gives a display name and an encrypted value.
            DataTable dtPrecinctName = spv.GetParamValueName("303550130");
            if (dtPrecinctName != null && dtPrecinctName.Rows.Count > 0)
            {
                for (int i = 0; i < dtPrecinctName.Rows.Count; i++)
                {
                    string ParamValueName = PublicFuction.CNullToStr(dtPrecinctName.Rows[i]["ParamValueName"]);
                    string ParamValue = PublicFuction.CNullToStr(dtPrecinctName.Rows[i]["ParamValue"]);
                    // A name is allowed only when it matches its own decrypted value, so rows
                    // where the two differ are skipped.
                    if (ParamValueName.Equals(PublicFuction.Decrypt(ParamValue)))
                    {
                        // Names "A" and "B" give "{A}{B}". The braces stop "A" from matching
                        // inside a longer name such as "AB".
                        sPrecinctName = sPrecinctName + "{" + ParamValueName + "}";
                    }
                }
            }
            //返回结果
            List<object> oNewList = new List<object>();
            // When no name qualifies, all records are kept and nothing is filtered.
            if (sPrecinctName == string.Empty)
            {
                oNewList.AddRange(data.Record);
            }
            else
            {
                // Every record must be a HouseE, because the loop casts each one.
                foreach (HouseE crmPre in (data.Record))
                {
                    // A record is kept only when its ResName, wrapped in braces, appears in the
                    // allowed list. With "{A}{B}", "A" is kept and "C" is dropped.
                    if (sPrecinctName.Contains("{" + crmPre.ResName + "}"))
                    {
                        oNewList.Add(crmPre);
                    }
                }
            }

            //替换
            data.Record.Clear();
            data.Record.AddRange(oNewList);
            // RecordCount is set to the number of records kept, replacing any earlier value.
            data.RecordCount = oNewList.Count;
        }
    }
    #endregion
}
