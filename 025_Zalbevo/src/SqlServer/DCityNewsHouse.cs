/*
 * Stores and queries new-house price records for cities in ProjectExpand_CityNewsHouse, filtered
 * by region codes and publish dates. Inserts take the shared region, status and audit values from
 * the first model in a list and the per-row figures from a DataTable, batching one INSERT per row
 * into a single command. The paged query and the count query apply the same region and day
 * filters, so a caller can pair them to show pages and a total. Deletes batch one DELETE per id,
 * and the other reads either join county codes to System_Area names or map rows through
 * MCityNewsHouse.Init.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// DCityNewsHouse 的摘要说明
    /// </summary>
    public class DCityNewsHouse
    {
        #region constructor & destructor
        public DCityNewsHouse() { }
        ~DCityNewsHouse() { }
        
        #endregion

        #region override method(s)
        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region property(s)

        /// <summary>
        /// Decrypted once from the app settings when the class is first used; every method here
        /// connects with it.
        /// </summary>
        private static readonly string PubConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);

        #endregion

        #region static method(s)

        /// <summary>
        /// 添加城市新房价格数据
        /// </summary>
        /// <param name="dt">datatable类型，用于存储动态成交量和成交价</param>
        /// <param name="_list">列表Model,用于存储共有信息(省市区id,createdate等)</param>
        /// <returns>添加成功返回true,否则返回false</returns>
        public bool AddCityNewsHouse(DataTable dt, List<Model.MCityNewsHouse> _list)
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@StateID", SqlDbType.NVarChar, 20),
                new SqlParameter("@ProvinceID", SqlDbType.NVarChar, 20),
                new SqlParameter("@CityID", SqlDbType.NVarChar, 20),
                new SqlParameter("@CountyID", SqlDbType.NVarChar, 20),
                new SqlParameter("@Status", SqlDbType.VarChar, 50),
                new SqlParameter("@PublishTime", SqlDbType.DateTime),
                new SqlParameter("@CreateUserID", SqlDbType.Int, 4),
                new SqlParameter("@CreateDate", SqlDbType.DateTime)
            };
            // _list must hold at least one element, because only _list[0] is read; its values are
            // shared by every INSERT in the batch.
            paras[0].Value = _list[0].StateID;
            paras[1].Value = _list[0].ProvinceID;
            paras[2].Value = _list[0].CityID;
            paras[3].Value = _list[0].CountyID;
            paras[4].Value = _list[0].Status;
            paras[5].Value = _list[0].PublishTime;
            paras[6].Value = _list[0].CreateUserID;
            paras[7].Value = _list[0].CreateDate;

            // The shared parameters go first and the per-row ones are appended, so the whole batch
            // runs as one command with a single parameter array.
            List<SqlParameter> paraList = new List<SqlParameter>(paras);

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (i > 0)
                    {
                        // Per-row parameters carry the row index as a suffix to keep them distinct
                        // in the batch. For row 2, the statement uses @Booking2, @Clinchs2,
                        // @AveragePrice2 and @SuggestedPrice2, read from columns f1 to f4.
                        // UpdateUserID is written as 0 and UpdateDate as the server's GETDATE().
                        sql.Append(@"INSERT INTO [ProjectExpand_CityNewsHouse]
                            ([StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[Booking]                   ,[Clinchs]                  ,[AveragePrice]             ,[SuggestedPrice]           ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate])
                            VALUES
                            (@StateID  ,@ProvinceID  ,@CityID  ,@CountyID  ,@Booking" + i + @"    ,@Clinchs" + i + @"   ,@AveragePrice" + i + @"   ,@SuggestedPrice" + i + @"   ,@Status  ,@PublishTime  ,@CreateUserID  ,@CreateDate  ,0              ,GETDATE()  ) ");
                        paraList.Add(new SqlParameter("@Booking" + i, dt.Rows[i]["f1"]));
                        paraList.Add(new SqlParameter("@Clinchs" + i, dt.Rows[i]["f2"]));
                        paraList.Add(new SqlParameter("@AveragePrice" + i, dt.Rows[i]["f3"]));
                        paraList.Add(new SqlParameter("@SuggestedPrice" + i, dt.Rows[i]["f4"]));
                    }
                }
            }

            int iResult = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql.ToString(), paraList.ToArray());
            // ExecuteNonQuery's count covers all statements in the batch, so true means at least
            // one row was inserted.
            return iResult > 0 ? true : false;
        }

        /// <summary>
        /// 获得城市新房价格数据分页
        /// </summary>
        /// <param name="province">省份id</param>
        /// <param name="city">市id</param>
        /// <param name="country">区id</param>
        /// <param name="begindate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <returns>返回城市新房价格数据列表</returns>
        public static List<Model.MCityNewsHouse> GetCityNewsHouseByPage(string province, string city, string country, DateTime begindate, DateTime enddate, int currentPage, int pageSize)
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@province", SqlDbType.NVarChar, 20),
                new SqlParameter("@city", SqlDbType.NVarChar, 20),
                new SqlParameter("@country", SqlDbType.NVarChar, 20),
                new SqlParameter("@begindate", SqlDbType.DateTime),
                new SqlParameter("@enddate", SqlDbType.DateTime),
                new SqlParameter("@currentPage", SqlDbType.Int),
                new SqlParameter("@pageSize", SqlDbType.Int)
            };
            paras[0].Value = province;
            paras[1].Value = city;
            paras[2].Value = country;
            paras[3].Value = begindate;
            paras[4].Value = enddate;
            paras[5].Value = currentPage;
            paras[6].Value = pageSize;

            // Rows are numbered by ID descending inside the filtered subquery, and the outer WHERE
            // keeps one page of those numbers.
            sql.Append("SELECT [ID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[Booking] ,[Clinchs] ,[AveragePrice] ,[SuggestedPrice] ,[PriceUnits] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] FROM ");
            sql.Append("( ");
            sql.Append("     SELECT	[ID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[Booking] ,[Clinchs] ,[AveragePrice] ,[SuggestedPrice] ,[PriceUnits] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,row_number() OVER(ORDER BY id DESC) pos ");
            sql.Append("     FROM	[ProjectExpand_CityNewsHouse] ");
            sql.Append("     WHERE	1	=	1	 ");

            // A null, empty or "0" value leaves that region level unfiltered; its parameter is
            // still sent but never referenced.
            if (!string.IsNullOrEmpty(province))
                if (province != "0")
                    sql.Append(" AND ProvinceID = @province ");

            if (!string.IsNullOrEmpty(city))
                if (city != "0")
                    sql.Append(" AND CityID = @city ");

            if (!string.IsNullOrEmpty(country))
                if (country != "0")
                    sql.Append(" AND CountyID = @country ");

            // Style 120 renders yyyy-mm-dd hh:mi:ss, and the 10-character conversion keeps only
            // the date part. Times are therefore ignored and both end days are included, so a
            // record at 23:59 on the end day still matches.
            sql.Append("     AND     (CONVERT(VARCHAR(10) ,[PublishTime],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");
            sql.Append(") tempTable ");
            // Page window example: currentPage 3 with pageSize 10 keeps pos 21 to 30. Pages start
            // at 1, because page 0 would select nothing.
            sql.Append("WHERE	pos > (@currentPage - 1) * @pageSize ");
            sql.Append("AND		pos <= @currentPage * @pageSize ");

            SqlDataReader dr = Zalbevo.SqlServer.SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sql.ToString(), paras);
            return Model.MCityNewsHouse.Init(dr);
        }

        /// <summary>
        /// 获得城市新房价格数据分页列表的数量
        /// </summary>
        /// <param name="province">省份id</param>
        /// <param name="city">市id</param>
        /// <param name="country">区id</param>
        /// <param name="begindate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <returns>返回记录数</returns>
        public static int GetCityNewsHouseByCount(string province, string city, string country, DateTime begindate, DateTime enddate)
        {
            StringBuilder sql = new StringBuilder();
            SqlParameter[] paras = new SqlParameter[]{
                new SqlParameter("@province", SqlDbType.NVarChar, 20),
                new SqlParameter("@city", SqlDbType.NVarChar, 20),
                new SqlParameter("@country", SqlDbType.NVarChar, 20),
                new SqlParameter("@begindate", SqlDbType.DateTime),
                new SqlParameter("@enddate", SqlDbType.DateTime)
            };
            paras[0].Value = province;
            paras[1].Value = city;
            paras[2].Value = country;
            paras[3].Value = begindate;
            paras[4].Value = enddate;

            sql.Append("SELECT COUNT(*) FROM [ProjectExpand_CityNewsHouse] ");
            sql.Append("WHERE	1	=	1	 ");

            // These filters and the date test repeat those of GetCityNewsHouseByPage, so the count
            // equals the number of rows that query can page through.
            if (!string.IsNullOrEmpty(province))
                if (province != "0")
                    sql.Append("AND ProvinceID = @province ");

            if (!string.IsNullOrEmpty(city))
                if (city != "0")
                    sql.Append("AND CityID = @city ");

            if (!string.IsNullOrEmpty(country))
                if (country != "0")
                    sql.Append("AND CountyID = @country ");

            sql.Append("AND     (CONVERT(VARCHAR(10) ,[PublishTime],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");

            // The scalar is a COUNT(*), which always yields a number, so int.Parse on its text
            // gives the total.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sql.ToString(), paras).ToString());
        }

        /// <summary>
        /// 根据ids删除城市新房价格数据
        /// </summary>
        /// <param name="ids">城市新房价格数据id以逗号隔开的字符串</param>
        public void DeleteCityNewsHouse(string ids)
        {
            StringBuilder sql = new StringBuilder();
            // A null ids throws here; an empty string does nothing.
            if (ids.Length > 0)
            {
                string[] strIds = ids.Split(',');
                if (strIds.Length > 0)
                {
                    List<SqlParameter> parameter = new List<SqlParameter>();
                    int index = 0;
                    foreach (string id in strIds)
                    {
                        // Empty parts are skipped, and index advances only for kept ids. For
                        // example, "5,,9" gives @ID0 = 5 and @ID1 = 9, one DELETE each, all in a
                        // single command.
                        if (id.Length > 0)
                        {
                            sql.Append("DELETE FROM ProjectExpand_CityNewsHouse WHERE ID = @ID" + index + " ");
                            parameter.Add(new SqlParameter("@ID" + index, id.Trim()));
                            index++;
                        }
                    }
                    // The command runs only when at least one id produced a statement; the
                    // affected count is not returned.
                    if (sql.Length > 0)
                        SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sql.ToString(), parameter.ToArray());
                }
            }
        }

        /// <summary>
        /// 获得城市新房价格数据列表
        /// </summary>
        /// <param name="cityID">市id</param>
        /// <returns>返回城市新房价格数据表</returns>
        public static DataTable GetCityNewsHouse(string cityID)
        {
            string strSql = "";
            DataTable dtReturn = new DataTable();
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@cityID", SqlDbType.NVarChar, 20)
            };
            parameter[0].Value = cityID;
            // The inner join keeps only rows whose CountyID has a System_Area entry and adds its
            // AreaName. Counties are chosen by their parent being cityID, only NORMAL rows are
            // kept, and the newest ID comes first.
            strSql = @"SELECT	a.* ,b.AreaName FROM	ProjectExpand_CityNewsHouse a ,System_Area b
                        WHERE	a.CountyID = b.AreaCode
                          AND	b.ParentAreaCode = @cityID AND Status = 'NORMAL' ORDER BY ID DESC ";
            // Only the first table of the returned DataSet is used.
            dtReturn = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql, parameter).Tables[0];
            return dtReturn;
        }

        /// <summary>
        /// 通过cityID获得城市新房价格数据
        /// </summary>
        /// <param name="cityID">市id</param>
        /// <returns>返回城市新房价格数据列表</returns>
        public static List<Model.MCityNewsHouse> GetCityNewsHouseByCityID(int cityID)
        {
            string strSql = "";
            List<Model.MCityNewsHouse> _list = new List<Model.MCityNewsHouse>();
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@cityID", SqlDbType.NVarChar, 20)
            };
            parameter[0].Value = cityID;

            // Filters on the record's own CityID, orders by PublishTime with the newest first, and
            // maps the rows through MCityNewsHouse.Init.
            strSql = @"SELECT [ID] ,[StateID] ,[ProvinceID] ,[CityID] ,[CountyID] ,[Booking] ,[Clinchs] ,[AveragePrice] ,[SuggestedPrice] ,[PriceUnits] ,[Status] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]
                         FROM [ProjectExpand_CityNewsHouse]
                        WHERE CityID = @cityID
                        ORDER BY [PublishTime] DESC ";

            SqlDataReader dr = Zalbevo.SqlServer.SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql.ToString(), parameter);
            return Model.MCityNewsHouse.Init(dr);
        }

        /// <summary>
        /// 通过cityID和PublishTime获得城市新房价格相关数据
        /// </summary>
        /// <param name="cityID">市id</param>
        /// <param name="PublishTime">发布时间</param>
        /// <returns>返回城市新房价格数据表</returns>
        public static DataTable GetCityNewsHouseByCityID(int cityID, DateTime PublishTime)
        {
            DataTable dtReturn = new DataTable();
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@cityID", SqlDbType.NVarChar, 20),
                new SqlParameter("@PublishTime", SqlDbType.DateTime)
            };
            parameter[0].Value = cityID;
            parameter[1].Value = PublishTime;
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT a.* ,b.AreaName FROM	ProjectExpand_CityNewsHouse a ,System_Area b ");
            sql.Append(" WHERE a.CountyID = b.AreaCode  ");
            // A cityID of 0 or less drops the city filter, so records from all cities published at
            // that time are returned; @cityID is still sent.
            if (cityID > 0)
                sql.Append("   AND CityID = @cityID ");
            // PublishTime must match exactly, time included, unlike the day-level comparison in
            // the paged query.
            sql.Append("   AND PublishTime = @PublishTime ");
            sql.Append(" ORDER BY [PublishTime] DESC ");
            dtReturn = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sql.ToString(), parameter).Tables[0];
            return dtReturn;
        }
        #endregion
    }
}
