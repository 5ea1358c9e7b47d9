/*
 * Reads and updates project rows in Knowledge_ProjectProduct, joining
 * Knowledge_ProjectProductSales for price searches and reading Sales_ProjectCity for city names.
 * Every method builds a SQL text command with typed parameters and sends it through SqlHelper on
 * one connection string, decrypted once from app settings and shared by all calls. Results come
 * back as model lists built by MProjectProduct.Init, as DataTables, as a count or as a success
 * flag. GetSearchProjectByPage and GetSearchProjectByCount apply the same join and filters, so a
 * page and its total agree. AddNewField writes to the row holding the table's current identity
 * value, so it acts on the newest row as SQL Server sees it at that moment.
 */
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using Zalbevo.Model;

namespace Zalbevo.SqlServer
{
    /// <summary>
    ///  楼盘数据
    /// </summary>
    public class DProjectProduct
    {
        #region 私有化域

        // 数据库连接
        static string PubConnStr = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);

        #endregion

        #region 构造方法

        public DProjectProduct(){}

        ~DProjectProduct(){}

        #endregion

        #region Override Method

        public virtual void Dispose(){}
        #endregion

        #region Public Method

        // 得到列表
        public static List<MProjectProduct> GetProjectProduct()
        {
            // The query has no placeholders, so an empty parameter array is passed.
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] { };

            strSQL = "SELECT ID "
                +" ,ProjectName "
                +" ,ProjectHouseID "
                +" FROM Knowledge_ProjectProduct";

            // The reader goes straight to MProjectProduct.Init to become the list; every row of
            // the table is returned, with no filter and no set order.
            SqlDataReader rdr = SqlHelper.ExecuteReader(PubConnStr, System.Data.CommandType.Text, strSQL, prams);
            return MProjectProduct.Init(rdr);
        }

        // 按照ID得到表
        public static List<MProjectProduct> GetProjectProductByID(int projectID)
        {
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@projectID", SqlDbType.Int, 4) };
            prams[0].Value = projectID;

            // The filter compares ProjectHouseID with the argument, so any number of rows,
            // including none, can come back.
            strSQL = "SELECT ID "
                + " ,ProjectName "
                + " ,ProjectHouseID "
                + " FROM Knowledge_ProjectProduct"
                + " WHERE ProjectHouseID = @projectID ";

            SqlDataReader rdr = SqlHelper.ExecuteReader(PubConnStr, System.Data.CommandType.Text, strSQL, prams);
            return MProjectProduct.Init(rdr);
        }

        // 按照projectHouseID 得到表
        public static DataTable GetProjectProductByProjectHouseID(int ProjectHouseID)
        {
            DataTable dt = new DataTable();
            string sqlStr = "";
            SqlParameter[] prams = new SqlParameter[] { new SqlParameter("@ProjectHouseID", SqlDbType.Int, 4) };
            prams[0].Value = ProjectHouseID;

            // SELECT * returns every column, so the DataTable's columns follow the table
            // definition; Tables[0] is the single result set of this query.
            sqlStr = "SELECT * FROM "
                + " Knowledge_ProjectProduct "
                + " WHERE ProjectHouseID = @ProjectHouseID ";

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlStr, prams).Tables[0];

            return dt;
        }

        // 获得所有城市分类
        public static DataTable GetCityName()
        {
            DataTable dt = new DataTable();
            string sqlStr = "";
            SqlParameter[] prams = new SqlParameter[]
            {
            
            };

            // GROUP BY gives one row per distinct CityName, and ORDER BY min(ParentID) sorts the
            // cities by the smallest ParentID among each city's rows.
            sqlStr = "SELECT CityName FROM [Sales_ProjectCity] GROUP BY CityName ORDER BY min(ParentID) ASC";

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlStr, prams).Tables[0];

            return dt;
        }

        // 查询-分页-按条件 得到楼盘列表
        public static DataTable GetSearchProjectByPage(int currentPage, int pageSize, string city, float beginPrice, float endPrice, string projectName)
        {
            DataTable dt = new DataTable();
            StringBuilder sqlStr = new StringBuilder();
            // All six parameters are always sent, even when the filters below leave @city or
            // @projectName out of the SQL; the server ignores parameters the text does not use.
            SqlParameter[] prams = new SqlParameter[]
            {
              new SqlParameter("@city",SqlDbType.VarChar ,200)    
              ,new SqlParameter("@beginPrice",SqlDbType.Float )
              ,new SqlParameter("@endPrice",SqlDbType.Float)
              ,new SqlParameter("@projectName",SqlDbType.VarChar ,100)
              ,new SqlParameter("@currentPage",SqlDbType.Int ,4)
              ,new SqlParameter("@pageSize",SqlDbType.Int ,4)
            };

            prams[0].Value = city;
            prams[1].Value = beginPrice;
            prams[2].Value = endPrice;
            prams[3].Value = projectName;
            prams[4].Value = currentPage;
            prams[5].Value = pageSize;

            sqlStr.Append("SELECT [ProjectName] ,[ProjectHouseID] ,[ProjectCatagory] ,[ProjectImageUrl] FROM ");
            sqlStr.Append("( ");
            // row_number numbers the filtered, joined rows by a.ID descending, so pos 1 is the
            // newest matching project.
            sqlStr.Append("     SELECT  [ProjectName] ,[ProjectHouseID] ,[ProjectCatagory] ,[ProjectImageUrl] ,row_number() OVER(ORDER BY a.ID DESC) pos ");
            sqlStr.Append("     FROM\t[Knowledge_ProjectProduct] a,[Knowledge_ProjectProductSales] b ");
            sqlStr.Append("     WHERE\ta.id = b.ProjectProductID ");
            // Each text filter is added only when its argument differs from a fixed literal; when
            // it equals that literal, the column is not filtered at all.
            if (projectName != "请输入楼盘名")
                sqlStr.Append("     AND\t\ta.ProjectName\t=\t@ProjectName ");
            if (city != "选择所在城市")
                sqlStr.Append("     AND\t\ta.CityName\t\t=\t@city ");
            // BETWEEN includes both ends; if beginPrice is greater than endPrice, no row matches.
            sqlStr.Append("     AND     b.AvgPrice      BETWEEN @beginPrice AND @endPrice ");
            sqlStr.Append(") tempTable ");
            // The outer WHERE keeps one page: with currentPage 3 and pageSize 10 it keeps pos 21
            // through 30, and currentPage 0 or below keeps nothing.
            sqlStr.Append("WHERE\tpos > (@currentPage - 1) * @pageSize ");
            sqlStr.Append("AND\t\tpos <= @currentPage * @pageSize ");

            // The page is the first table of the DataSet, with at most pageSize rows and the four
            // selected columns.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlStr.ToString(), prams).Tables[0];

            return dt;
        }

        // 查询-按条件 得到楼盘数量
        public static int GetSearchProjectByCount(string city, float beginPrice, float endPrice, string projectName)
        {
            int totleCount = 0;
            StringBuilder sqlStr = new StringBuilder();
            SqlParameter[] prams = new SqlParameter[]
            {
              new SqlParameter("@city",SqlDbType.VarChar ,200)    
              ,new SqlParameter("@beginPrice",SqlDbType.Float )
              ,new SqlParameter("@endPrice",SqlDbType.Float)
              ,new SqlParameter("@projectName",SqlDbType.VarChar ,100)
            };

            prams[0].Value = city;
            prams[1].Value = beginPrice;
            prams[2].Value = endPrice;
            prams[3].Value = projectName;

            // Same join and filters as GetSearchProjectByPage but without paging, so the count
            // equals the rows that all pages hold together.
            sqlStr.Append("     SELECT  COUNT(a.id)  ");
            sqlStr.Append("     FROM\t[Knowledge_ProjectProduct] a,[Knowledge_ProjectProductSales] b ");
            sqlStr.Append("     WHERE\ta.id = b.ProjectProductID ");
            if (projectName != "请输入楼盘名")
                sqlStr.Append("     AND\t\ta.ProjectName\t=\t@ProjectName ");
            if (city != "选择所在城市")
                sqlStr.Append("     AND\t\ta.CityName\t\t=\t@city ");
            sqlStr.Append("     AND     b.AvgPrice      BETWEEN @beginPrice AND @endPrice ");

            // COUNT yields one integer, read here through its string form; it counts joined rows,
            // so a project with several sales rows is counted once per row.
            totleCount = int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sqlStr.ToString(), prams).ToString());

            return totleCount;
        }


        // 楼盘坐标 -  新增
        public bool AddNewField(string coordinate, int isSolvoZa)
        {
            bool bl = false;
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] 
            {               
                new SqlParameter("@coordinate",SqlDbType.NVarChar,1000)
                , new SqlParameter("@isSolvoZa",SqlDbType.Int,4)                
            };

            prams[0].Value = coordinate;
            prams[1].Value = isSolvoZa;            

            // No ID is passed in. The target row is whichever one has ID equal to the last identity
            // value generated for this table in any session.
            strSQL = "UPDATE Knowledge_ProjectProduct "
                +" SET coordinate = @coordinate "
                +" ,isSolvoZa = @isSolvoZa "
                +" WHERE\tID = IDENT_CURRENT('Knowledge_ProjectProduct') ";

            // True when at least one row changed; when no row has the current identity value, the
            // result is false.
            bl = SqlHelper.ExecuteNonQuery(PubConnStr, System.Data.CommandType.Text, strSQL, prams) > 0 ? true : false;

            return bl;
        }

        // 楼盘坐标 - 修改
        public bool UpdateNewField(int id ,string coordinate, int isSolvoZa)
        {
            bool bl = false;
            string strSQL = "";
            SqlParameter[] prams = new SqlParameter[] 
            {               
                new SqlParameter("@coordinate",SqlDbType.NVarChar,1000)
                , new SqlParameter("@isSolvoZa",SqlDbType.Int,4)   
                , new SqlParameter("@id",SqlDbType.Int,4)               
            };

            prams[0].Value = coordinate;
            prams[1].Value = isSolvoZa;
            prams[2].Value = id;

            // Writes the same two columns as AddNewField, but picks the row by the given id; the
            // result is false when no row has that ID.
            strSQL = "UPDATE Knowledge_ProjectProduct "
                + " SET coordinate = @coordinate "
                + " ,isSolvoZa = @isSolvoZa "
                + " WHERE\tID = @id ";

            bl = SqlHelper.ExecuteNonQuery(PubConnStr, System.Data.CommandType.Text, strSQL, prams) > 0 ? true : false;

            return bl;
        }

        // 查询 - 地图数据
		public static DataTable SearchMapData(int isGreentTown )
		{
			DataTable dt = new DataTable();
			StringBuilder sqlStr = new StringBuilder();
			SqlParameter[] prams = new SqlParameter[]
			{
			  new SqlParameter("@isGreentTown",SqlDbType.Int ,4)    
						};

			prams[0].Value = isGreentTown;

			// Returns name, latlng and flag for map points; the isGreentTown argument is compared
			// with the isSolvoZa column.
			sqlStr.Append("SELECT ProjectName ,latlng ,isSolvoZa FROM Knowledge_ProjectProduct A WHERE ID IN  ");
			sqlStr.Append("( ");
			// The subquery picks, per city, the newest ID among the rows that pass the coordinate
			// and flag checks, so the result is at most one row per city.
			sqlStr.Append("     SELECT TOP 1 [ID] FROM Knowledge_ProjectProduct ");
			// The correlation on CityName means a row whose CityName is NULL never matches, since
			// equality with NULL is never true.
			sqlStr.Append("     WHERE\tA.[CityName]\t    =       [CityName] ");
			// A row is skipped when its latlng equals this fixed value, is empty, or is NULL.
			sqlStr.Append("     AND\t\t[latlng]\t\t    <>      '34.5970420837402, 103.7109375|4' ");
			sqlStr.Append("     AND     [latlng]\t\t    <>      '' ");
			sqlStr.Append("     AND     isSolvoZa    =       @isGreentTown ");
			sqlStr.Append("     ORDER BY [ID] DESC  ");
			sqlStr.Append(") ");

			dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlStr.ToString(), prams).Tables[0];

			return dt;
		}

		// 按照latlng 查询 - 楼盘数据
		public static DataTable GetLandDataByLatlng(string latlng, int isGreentTown)
		{
			DataTable dt = new DataTable();
			string sqlStr = "";
			SqlParameter[] prams = new SqlParameter[]
			{
			  new SqlParameter("@latlng",SqlDbType.NVarChar ,100)    
			  ,new SqlParameter("@isGreentTown",SqlDbType.Int ,4)
						};

			prams[0].Value = latlng;
			prams[1].Value = isGreentTown;

			// LIKE with wildcards on both sides is a substring match, so an empty latlng matches
			// every non-NULL value, and % or _ inside the argument act as wildcards; TOP 1 with
			// ORDER BY ID DESC keeps only the newest match.
			sqlStr = @"SELECT TOP   1  [ID] ,[ProjectName] ,[ProjectHouseID] ,[CityName] ,[District] ,[ProjectCatagory] ,[FloorAreaRatio] ,[GreeningRate] ,[SalesTelePhone] ,[SalsAddress] ,[PropertyAddress] ,[PropertyCompany]
                          FROM  [Knowledge_ProjectProduct]
                         WHERE  latlng LIKE '%'+ @latlng + '%'
                           AND  isSolvoZa = @isGreentTown
                         ORDER  BY [ID] DESC ";

			dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlStr.ToString(), prams).Tables[0];

			return dt;
		}


        #endregion
}
}
