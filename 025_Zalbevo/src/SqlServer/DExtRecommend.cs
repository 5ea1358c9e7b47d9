/*
 * Reads and writes project recommendation records through SqlHelper, using one connection string
 * shared by all members. Queries read the view v_ProjectExpand_ExtRecommend, and EditRecommend
 * writes the table ProjectExpand_ExtRecommend. GetExtRecommendPage and GetExtRecommendCount build
 * the same projectName and recommend filter, so a caller can pass identical arguments to both to
 * get one page of rows plus the total for page counts. GetExtRecommendByID and GetExtRecommend
 * read single-project and top-N views of the data, while EditRecommend inserts or updates one
 * project's settings.
 */
namespace Zalbevo.SqlServer {
    using System;
    using System.Data;
    using System.Configuration;
    using System.Data.SqlClient;
    using COSystemLib.Base;
    using System.Text;

    public class DExtRecommend {
        #region  Private Attributes
        /// <summary>
        /// Computed once when the type is initialized, from the ConnectionString app setting passed
        /// through PublicFuction.Decrypt; every query in the class connects with this value.
        /// </summary>
        private static string PubConnStr = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
        #region  The Public Constructor
        public DExtRecommend() { }
        #endregion
        #endregion

        #region  The Private Methods
        ~DExtRecommend() { }
        #endregion

        public virtual void Dispose() { }

        #region 根据条件获取精品楼盘列表
        /// <summary>
        /// 根据条件获取楼盘记录 分页
        /// </summary>
        /// <returns>DataTable</returns>
        public static DataTable GetExtRecommendPage(string projectName, int recommend, int currentPage, int pageSize) {
            DataTable dt = new DataTable();

            StringBuilder strCmd = new StringBuilder();
            SqlParameter[] param = new SqlParameter[4]{
					new SqlParameter("@projectName",SqlDbType.VarChar, 100),
					new SqlParameter("@recommend", SqlDbType.Int, 4),
					new SqlParameter("@currentPage", SqlDbType.Int, 4),
					new SqlParameter("@pageSize", SqlDbType.Int, 4)
			};

            param[0].Value = projectName;
            param[1].Value = recommend;
            param[2].Value = currentPage;
            param[3].Value = pageSize;

            strCmd.Append("SELECT * FROM ");
            strCmd.Append("( ");
            // pos numbers the filtered rows from 1 in descending id order, so page 1 holds the
            // highest ids; the outer query pages on pos.
            strCmd.Append("     SELECT	* , row_number() OVER(ORDER BY id DESC) pos ");
            strCmd.Append("     FROM	v_ProjectExpand_ExtRecommend ");
            strCmd.Append("     WHERE	1	=	1	 ");
            // A null or empty name adds no name condition, though @projectName is still sent and
            // simply goes unused.
            if (!string.IsNullOrEmpty(projectName)) {
                strCmd.Append("     AND ProjectName LIKE '%' + @projectName + '%' ");
            }
            // recommend above zero matches that exact value only.
            if (recommend > 0) {
                strCmd.Append("     AND recommend = @recommend ");

            }
            // Zero also matches rows whose recommend is NULL; a negative value adds no recommend
            // condition at all, so -1 returns every recommend state.
            if (recommend == 0) {
                strCmd.Append("     AND (recommend = @recommend OR recommend IS NULL)  ");
            }

            strCmd.Append(") tempTable ");
            // Keeps pos in ((currentPage-1)*pageSize, currentPage*pageSize]: currentPage 3 with
            // pageSize 10 gives pos 21 through 30. currentPage 0 gives pos > -10 and pos <= 0,
            // which matches no rows.
            strCmd.Append("WHERE	pos > (@currentPage - 1) * @pageSize ");
            strCmd.Append("AND		pos <= @currentPage * @pageSize ");

            // Only the first result set is used, since the command returns exactly one.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strCmd.ToString(), param).Tables[0];

            return dt;
        }
        #endregion
        #region 根据条件获取精品楼盘数量
        /// <summary>
        /// Counts rows under the same filter as GetExtRecommendPage, without paging; both filter
        /// blocks must change together or page totals stop matching the pages.
        /// </summary>
        public static int GetExtRecommendCount(string projectName, int recommend) {
            StringBuilder strCmd = new StringBuilder();
            SqlParameter[] param = new SqlParameter[2]{
					new SqlParameter("@projectName",SqlDbType.VarChar, 100),
					new SqlParameter("@recommend", SqlDbType.Int, 4)
			};

            param[0].Value = projectName;
            param[1].Value = recommend;


            strCmd.Append("SELECT COUNT(*) FROM v_ProjectExpand_ExtRecommend ");
            strCmd.Append(" WHERE	1	=	1 ");

            if (!string.IsNullOrEmpty(projectName)) {
                strCmd.Append("     AND ProjectName LIKE '%' + @projectName + '%' ");
            }
            if (recommend > 0) {
                strCmd.Append("     AND recommend = @recommend ");
            }
            if (recommend == 0) {
                strCmd.Append("     AND (recommend = @recommend OR recommend IS NULL)  ");
            }

            // The scalar COUNT(*) is turned into text and parsed back to int.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strCmd.ToString(), param).ToString());
        }
        #endregion
        public static DataTable GetExtRecommendByID(int ProjectHouseID) {
            DataTable dt = new DataTable();
            string strCmd = "";

            SqlParameter[] param = new SqlParameter[]{
					new SqlParameter("@ProjectHouseID",SqlDbType.Int,4)
			                         };
            param[0].Value = ProjectHouseID;

            // Returns zero rows when the project house has no record in the view, so callers check
            // the row count before reading.
            strCmd = "SELECT ProjectName ,recommend ,orderID FROM v_ProjectExpand_ExtRecommend WHERE ProjectHouseID = @ProjectHouseID ";

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strCmd, param).Tables[0];

            return dt;
        }

        #region   EditRecommend()
        /// <summary>
        ///EditRecommend() - 修改楼栋推荐
        /// </summary>
        public bool EditRecommend(int ProjectHouseID, int order, int recommend, int createUserID, DateTime createTime) {
            string strCmd = "";

            SqlParameter[] param = new SqlParameter[]{
					new SqlParameter("@ProjectHouseID",SqlDbType.Int,4),
					new SqlParameter("@order",SqlDbType.Int,4),
					new SqlParameter("@recommend",SqlDbType.Int,4),
					new SqlParameter("@createUserID",SqlDbType.Int,4),
					new SqlParameter("@createTime",SqlDbType.DateTime)
			                         };
            param[0].Value = ProjectHouseID;
            param[1].Value = order;
            param[2].Value = recommend;
            param[3].Value = createUserID;
            param[4].Value = createTime;


            #region SQL语句拼接

            // Counting rows for the project house first chooses between UPDATE and INSERT. The
            // same createUserID and createTime go into the update columns on an update and the
            // create columns on an insert.
            strCmd = @"DECLARE	@COUNT			INT
                        SET		@COUNT		=	0
                        SELECT	@COUNT	=	COUNT(*) FROM ProjectExpand_ExtRecommend WHERE projectHouseID = @projectHouseID
                        IF(@COUNT > 0)
                        BEGIN
	                        UPDATE  [ProjectExpand_ExtRecommend]
                               SET  [recommend]         = @recommend
                                   ,[orderID]           = @order
                                   ,[updateUserID]      = @createUserID
                                   ,[updateDate]        = @createTime
                             WHERE  projectHouseID		= @projectHouseID 	
                        END
                        ELSE
                        BEGIN
	                        INSERT INTO [ProjectExpand_ExtRecommend]
	                        ([projectHouseID] ,[recommend] ,[orderID] ,[createUserID] ,[createDate])
	                        VALUES
	                        (@projectHouseID  ,@recommend  ,@order    ,@createUserID  ,@createTime)
                        END ";
            #endregion
            // ExecuteNonQuery reports affected rows, so the result is true when the UPDATE or the
            // INSERT touched at least one row.
            return SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strCmd, param) > 0 ? true : false;

        }
        #endregion
        #region   GetExtRecommend()
        /// <summary>
        ///GetExtRecommend()
        /// </summary>
        public static DataTable GetExtRecommend(int top) {
            string strCmd = "";
            DataTable dt = new DataTable();
            // Empty because the command has no placeholders; top is written directly into the
            // text.
            SqlParameter[] param = new SqlParameter[]{  };

            #region SQL语句拼接

            // top is an int, so only a number enters the SQL. Returns up to top rows with
            // recommend equal to 1, largest orderID first; top 0 returns none.
            strCmd = "SELECT TOP " + top + " * FROM v_ProjectExpand_ExtRecommend WHERE recommend IS NOT NULL AND recommend = 1 ORDER BY orderID DESC ";
            #endregion

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strCmd, param).Tables[0];

            return dt;
        }
        #endregion
    }
}
