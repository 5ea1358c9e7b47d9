/*
 * Data access for project news rows in the ProjectExpand_ProjectNews table, plus a per-day view
 * log in ProjectExpand_ProjectNewsViews. Every method builds parameterized SQL text and sends it
 * through SqlHelper using the single shared connection string PubConnStr. Writes copy values from
 * the first MProjectNews in a list. Reads either pass a SqlDataReader to MProjectNews.Init, which
 * builds the returned list, or return the first table of a DataSet. The paged list methods are
 * paired with count methods that apply the same filters, so callers can compute page totals from
 * matching numbers.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using Zalbevo.Model;
using System.Collections.Generic;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 数据访问类:项目动态
    /// </summary>
    public class DProjectNews
    {
        #region   数据库链接
        /// <summary>
        /// Read once, when the class is first used, from the ConnectionString app setting and
        /// passed through PublicFuction.Decrypt before use. Every query in this class opens its
        /// connection with this one static value, so changing the setting takes effect only after
        /// the process restarts.
        /// </summary>
        private static string PubConnStr = COSystemLib.Base.PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);
        #endregion

        #region 构造函数
        /// <summary>
        /// The class keeps no per-instance state; its instance methods use only the static
        /// connection string, so any instance behaves the same as any other.
        /// </summary>
        public DProjectNews()
        { }
        #endregion
        #region   Dispose
        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        { }
        #endregion
        #region   Finalize
        /// <summary>
        /// 实现类Object中的Finalize方法
        /// </summary>
        ~DProjectNews()
        {
        }
        #endregion

        #region   增加一条数据
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool AddProjectNews(List<MProjectNews> _list)
        {
            // Only _list[0] is read below. Later elements are ignored, and an empty list throws on
            // the first index access before any SQL runs.
            string strSql = "";
            // Each parameter is filled by its array index below, so the order of this array and
            // the order of the assignments must change together. The sizes (200, 50, 600 and so
            // on) set the declared length sent to the server.
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@ProjectID", SqlDbType.Int,4),
						new SqlParameter("@ClassID", SqlDbType.Int,4),
						new SqlParameter("@Title", SqlDbType.VarChar,200),
						new SqlParameter("@Title2", SqlDbType.VarChar,200),
						new SqlParameter("@Images", SqlDbType.VarChar,200),
						new SqlParameter("@Author", SqlDbType.VarChar,50),
						new SqlParameter("@Source", SqlDbType.VarChar,50),
						new SqlParameter("@Summary", SqlDbType.VarChar,600),
                        new SqlParameter("@Details", SqlDbType.NText),
						new SqlParameter("@OrderID", SqlDbType.Int,4),
						new SqlParameter("@Status", SqlDbType.VarChar,50),
                        new SqlParameter("@Veiws", SqlDbType.Int,4),
						new SqlParameter("@Recommend", SqlDbType.VarChar,100),
						new SqlParameter("@PublishTime", SqlDbType.DateTime),
						new SqlParameter("@CreateUserID", SqlDbType.Int,4),
						new SqlParameter("@CreateDate", SqlDbType.DateTime)};
            parameters[0].Value = _list[0].ProjectID;
            parameters[1].Value = _list[0].ClassID;
            parameters[2].Value = _list[0].Title;
            parameters[3].Value = _list[0].Title2;
            parameters[4].Value = _list[0].Images;
            parameters[5].Value = _list[0].Author;
            parameters[6].Value = _list[0].Source;
            parameters[7].Value = _list[0].Summary;
            parameters[8].Value = _list[0].Details;
            parameters[9].Value = _list[0].OrderID;
            parameters[10].Value = _list[0].Status;
            parameters[11].Value = _list[0].Veiws;
            parameters[12].Value = _list[0].Recommend;
            parameters[13].Value = _list[0].PublishTime;
            parameters[14].Value = _list[0].CreateUserID;
            parameters[15].Value = _list[0].CreateDate;

            // NewsID is not in the column list, and [Veiws] is written as the literal 0, so a new
            // row always starts with zero views. The @Veiws parameter is sent but not referenced
            // by this statement.
            strSql = @"INSERT INTO [ProjectExpand_ProjectNews]
                    ([ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate])
                    VALUES
                    (@ProjectID  ,@ClassID  ,@Title  ,@Title2  ,@Images  ,@Author  ,@Source  ,@Summary  ,@Details  ,@OrderID  ,@Status  ,0       ,@Recommend  ,@PublishTime  ,@CreateUserID  ,@CreateDate  )";

            // SqlHelper.ExecuteNonQuery returns the affected-row count. A single-row INSERT gives
            // 1 on success, which makes this method return true.
            int IsSetVal = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strSql, parameters);

            if (IsSetVal > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 获取实体
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="newsID">新闻ID</param>
        /// <returns></returns>
        public static List<MProjectNews> GetProjectNewsByID(int newsID)
        {
            // The returned list comes from MProjectNews.Init, not from this local.
            List<MProjectNews> _list = new List<MProjectNews>();

            string _sql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@newsID", SqlDbType.Int,4)};
            parameters[0].Value = newsID;

            // Lists all nineteen columns, including the update audit fields, so the model can be
            // filled in full for edit screens.
            _sql = @"SELECT [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]
                         FROM [ProjectExpand_ProjectNews]
                        WHERE [NewsID] = @newsID";

            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, _sql, parameters);

            // Init receives the open reader and produces the list that holds the rows whose NewsID
            // matches.
            return MProjectNews.Init(rd);

        }
        #endregion

        #region 更新
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public bool UpdateProjectNews(List<MProjectNews> _list, int newsID)
        {
            // Like the insert, this reads only _list[0]. The target row is chosen by the newsID
            // argument, not by any ID inside the model.
            string strSql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@ProjectID", SqlDbType.Int,4),
						new SqlParameter("@ClassID", SqlDbType.Int,4),
						new SqlParameter("@Title", SqlDbType.VarChar,200),
						new SqlParameter("@Title2", SqlDbType.VarChar,200),
						new SqlParameter("@Images", SqlDbType.VarChar,200),
						new SqlParameter("@Author", SqlDbType.VarChar,50),
						new SqlParameter("@Source", SqlDbType.VarChar,50),
						new SqlParameter("@Summary", SqlDbType.VarChar,600),
                        new SqlParameter("@Details", SqlDbType.NText),
						new SqlParameter("@OrderID", SqlDbType.Int,4),
						new SqlParameter("@Status", SqlDbType.VarChar,50),
                        new SqlParameter("@Veiws", SqlDbType.Int,4),
						new SqlParameter("@Recommend", SqlDbType.VarChar,100),
						new SqlParameter("@PublishTime", SqlDbType.DateTime),
						new SqlParameter("@UpdateUserID", SqlDbType.Int,4),
						new SqlParameter("@UpdateDate", SqlDbType.DateTime),
                        new SqlParameter("@NewsID", SqlDbType.Int,4)};
            // Index 16 (@NewsID) is set last, from the separate newsID argument. Indexes 0–15
            // follow the column order of the SET list.
            parameters[0].Value = _list[0].ProjectID;
            parameters[1].Value = _list[0].ClassID;
            parameters[2].Value = _list[0].Title;
            parameters[3].Value = _list[0].Title2;
            parameters[4].Value = _list[0].Images;
            parameters[5].Value = _list[0].Author;
            parameters[6].Value = _list[0].Source;
            parameters[7].Value = _list[0].Summary;
            parameters[8].Value = _list[0].Details;
            parameters[9].Value = _list[0].OrderID;
            parameters[10].Value = _list[0].Status;
            parameters[11].Value = _list[0].Veiws;
            parameters[12].Value = _list[0].Recommend;
            parameters[13].Value = _list[0].PublishTime;
            parameters[14].Value = _list[0].UpdateUserID;
            parameters[15].Value = _list[0].UpdateDate;
            parameters[16].Value = newsID;

            // Unlike the insert, this statement writes @Veiws, so the stored view count is
            // replaced by whatever the model holds. CreateUserID and CreateDate are left
            // unchanged; only the Update pair is stamped.
            strSql = @"UPDATE  [ProjectExpand_ProjectNews]
                           SET [ProjectID]      = @ProjectID
                              ,[ClassID]        = @ClassID
                              ,[Title]          = @Title
                              ,[Title2]         = @Title2
                              ,[Images]         = @Images
                              ,[Author]         = @Author
                              ,[Source]         = @Source
                              ,[Summary]        = @Summary
                              ,[Details]        = @Details
                              ,[OrderID]        = @OrderID
                              ,[Status]         = @Status
                              ,[Veiws]          = @Veiws
                              ,[Recommend]      = @Recommend
                              ,[PublishTime]    = @PublishTime
                              ,[UpdateUserID]   = @UpdateUserID
                              ,[UpdateDate]     = @UpdateDate
                         WHERE NewsID = @NewsID   ";

            int IsSetVal = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strSql, parameters);

            // Returns false when no row has the given NewsID, because zero rows are affected.
            if (IsSetVal > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 获取数据集
        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="projectID">项目ID</param>
        /// <param name="classID">栏目ID</param>
        /// <param name="status">状态</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <returns></returns>
        public static List<MProjectNews> GetProjectNewsByPage(string title,
                                                                DateTime beginDate,
                                                                DateTime endDate,
                                                                int projectID,
                                                                int classID,
                                                                string status,
                                                                int currentPage,
                                                                int pageSize)
        {

            // Builds one statement: an inner query numbers the filtered rows, and an outer query
            // keeps just one page of them.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@title", SqlDbType.NVarChar,200),
                        new SqlParameter("@beginDate", SqlDbType.DateTime),
                        new SqlParameter("@endDate", SqlDbType.DateTime),
						new SqlParameter("@projectID", SqlDbType.Int, 4),
                        new SqlParameter("@classID", SqlDbType.Int, 4),
                        new SqlParameter("@status", SqlDbType.VarChar,50),
                        new SqlParameter("@currentPage", SqlDbType.Int, 4),
                        new SqlParameter("@pageSize", SqlDbType.Int, 4) };
            // All eight parameters are always sent, even when their filter clause is not appended
            // below. An unreferenced parameter is simply unused by the server.
            parameters[0].Value = title;
            parameters[1].Value = beginDate;
            parameters[2].Value = endDate;
            parameters[3].Value = projectID;
            parameters[4].Value = classID;
            parameters[5].Value = status;
            parameters[6].Value = currentPage;
            parameters[7].Value = pageSize;

            strSql.Append("SELECT [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] FROM ");
            strSql.Append("( ");
            // row_number is assigned after the WHERE filters, ordered by NewsID DESC, so pos 1 is
            // the newest matching row and numbering has no gaps.
            strSql.Append("     SELECT	[NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate], row_number() OVER(ORDER BY NewsID DESC) pos  ");
            strSql.Append("     FROM	ProjectExpand_ProjectNews ");
            strSql.Append("     WHERE	1	=	1 ");
            // A null or empty title means no title filter. A given title must match exactly,
            // because the clause uses = rather than LIKE.
            if (!string.IsNullOrEmpty(title))
            {
                strSql.Append("     AND     Title = @title ");
            }

            // Zero or a negative projectID turns this filter off, so passing 0 lists news from all
            // projects. The classID check below works the same way.
            if (projectID > 0)
            {
                strSql.Append("     AND     ProjectID = @projectID ");
            }

            if (classID > 0)
            {
                strSql.Append("     AND     ClassID = @classID ");
            }

            // A null or empty status includes rows of every status, including rows marked 'DELETE'
            // by DeleteProjectNews.
            if (!string.IsNullOrEmpty(status))
            {
                strSql.Append("     AND     Status = @status ");
            }

            // Style 120 renders dates as yyyy-mm-dd hh:mi:ss. Keeping the first 10 characters
            // drops the time of day, and this fixed-width text sorts in date order. So every row
            // created on any day from beginDate's day through endDate's day matches, including
            // rows late on the end day. This date range is always applied; there is no way to
            // switch it off.
            strSql.Append("         AND     (CONVERT(VARCHAR(10) ,[CreateDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");
            strSql.Append(") tempTable ");
            // Pages are 1-based. For example, currentPage 3 with pageSize 10 keeps pos 21 through
            // 30. currentPage 1 keeps pos 1 through pageSize.
            strSql.Append("WHERE	pos > (@currentPage - 1) * @pageSize ");
            strSql.Append("AND		pos <= @currentPage * @pageSize ");


            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql.ToString(), parameters);

            // The reader from the paged query goes to MProjectNews.Init, whose list is returned.
            return MProjectNews.Init(rd);
        }
        #endregion

        #region 总数
        /// <summary>
        /// 总数
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="projectID">项目ID</param>
        /// <param name="classID">栏目ID</param>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public static int GetProjectNewsByCount(string title,
                                                    DateTime beginDate,
                                                    DateTime endDate,
                                                    int projectID,
                                                    int classID,
                                                    string status)
        {
            // Applies the same title, project, class, status and date filters as the list overload
            // of GetProjectNewsByPage, without row numbering. That way the total matches the rows
            // the pages draw from.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@title", SqlDbType.NVarChar,200),
                        new SqlParameter("@beginDate", SqlDbType.DateTime),
                        new SqlParameter("@endDate", SqlDbType.DateTime),
						new SqlParameter("@projectID", SqlDbType.Int, 4),
                        new SqlParameter("@classID", SqlDbType.Int, 4),
                        new SqlParameter("@status", SqlDbType.VarChar,50)};
            parameters[0].Value = title;
            parameters[1].Value = beginDate;
            parameters[2].Value = endDate;
            parameters[3].Value = projectID;
            parameters[4].Value = classID;
            parameters[5].Value = status;

            strSql.Append("SELECT COUNT(*) FROM ProjectExpand_ProjectNews ");
            strSql.Append(" WHERE	1	=	1 ");
            if (!string.IsNullOrEmpty(title))
            {
                strSql.Append(" AND     Title = @title ");
            }

            if (projectID > 0)
            {
                strSql.Append(" AND     ProjectID = @projectID ");
            }

            if (classID > 0)
            {
                strSql.Append(" AND     ClassID = @classID ");
            }

            if (!string.IsNullOrEmpty(status))
            {
                strSql.Append(" AND     Status = @status ");
            }
            strSql.Append(" AND     (CONVERT(VARCHAR(10) ,[CreateDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");


            // COUNT(*) always yields one row, so the scalar is never empty here. It is converted
            // to text and parsed back into an int.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strSql.ToString(), parameters).ToString());
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">ID</param>
        public void DeleteProjectNews(string ids)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // For example, "5, 7,,9" splits into "5", " 7", "" and "9". The empty entry is skipped
            // below, and the other three become @id0, @id1 and @id2.
            string[] strList = ids.Split(',');
            if (strList.Length > 0)
            {
                SqlParameter[] parameters = new SqlParameter[] { };
                List<SqlParameter> paramList = new List<SqlParameter>();
                foreach (string strId in strList)
                {
                    // Entries that are empty or only spaces are skipped, so stray or trailing
                    // commas add no statement.
                    if (strId.Trim().Length > 0)
                    {
                        // The name is built from the current list size, so it stays sequential
                        // even when blank entries are skipped between real ones.
                        string paramName = "@id" + paramList.Count;
                        // Rows are not removed. Each id appends its own UPDATE that sets Status to
                        // 'DELETE', and all of them run together as one batch in a single
                        // ExecuteNonQuery call. Readers that filter by status stop seeing these
                        // rows; unfiltered reads still return them.
                        strSql.Append(@"UPDATE [ProjectExpand_ProjectNews] ");
                        strSql.Append(@"   SET [Status] = 'DELETE' ");
                        strSql.Append(@" WHERE NewsID = " + paramName + " ");
                        SqlParameter idParam = new SqlParameter(paramName, SqlDbType.Int, 4);
                        // The trimmed text is assigned to an Int parameter, so its conversion to a
                        // number happens when the command executes, not here.
                        idParam.Value = strId.Trim();
                        paramList.Add(idParam);
                    }
                }
                parameters = paramList.ToArray();
                // Nothing is sent when every entry was blank, so an ids string of only commas or
                // spaces does nothing.
                if (paramList.Count > 0)
                    SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strSql.ToString(), parameters);
            }
        }
        #endregion

        #region 取前条记录
        /// <summary>
        /// 取前条记录
        /// </summary>
        /// <param name="status"></param>
        /// <param name="classID"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        public static List<MProjectNews> GetTopProjectNews(string status, int classID, int top)
        {
            string strSql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@classID", SqlDbType.Int,4),
                        new SqlParameter("@status", SqlDbType.VarChar,50)};
            parameters[0].Value = classID;
            parameters[1].Value = status;
            // top is an int joined into the text, so for example top = 5 yields "SELECT TOP 5".
            // Results are ordered by OrderID first, then the newest CreateDate, and both status
            // and class must match exactly.
            strSql = @"SELECT   TOP " + top + @"  [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]  FROM	ProjectExpand_ProjectNews  WHERE Status = @status AND ClassID = @ClassID ORDER BY OrderID DESC ,CreateDate DESC ";

            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql, parameters);

            return MProjectNews.Init(rd);
        }
        #endregion

        #region 取前条记录
        /// <summary>
        /// 取前条记录
        /// </summary>
        /// <param name="status"></param>
        /// <param name="recommend"></param>
        /// <param name="classID"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        public static List<MProjectNews> GetTopProjectImageNews(string status, string recommend, int classID, int top)
        {
            string strSql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@classID", SqlDbType.Int,4),
                        new SqlParameter("@recommend", SqlDbType.VarChar,50),
                        new SqlParameter("@status", SqlDbType.VarChar,50)};
            parameters[0].Value = classID;
            parameters[1].Value = recommend;
            parameters[2].Value = status;
            // A positive classID restricts results to that class. Otherwise the query spans all
            // classes, still requiring both the status and recommend values to match. Both forms
            // put the newest NewsID first.
            if (classID > 0)
                strSql = @"SELECT   TOP " + top + @"  [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]  FROM	ProjectExpand_ProjectNews  WHERE Status = @status AND ClassID = @ClassID AND Recommend = @recommend ORDER BY NewsID DESC";
            else
                strSql = @"SELECT   TOP " + top + @"  [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]  FROM	ProjectExpand_ProjectNews  WHERE Status = @status  AND Recommend = @recommend ORDER BY NewsID DESC";

            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, strSql, parameters);

            return MProjectNews.Init(rd);
        }
        #endregion

        /// <summary>
        /// 动态列表
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <returns></returns>
        public static List<MProjectNews> GetLastNewsForProjuct(int ProjectID)
        {

            string _sql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@ProjectID", SqlDbType.Int,4)};
            parameters[0].Value = ProjectID;
            // The table name includes a database and schema, so this reads that database's table
            // whatever the connection's default database is. TOP 1 with OrderID DESC, then NewsID
            // DESC, returns the highest-ordered and then newest news of the project, with no
            // status filter.
            _sql = @"SELECT TOP	1 [NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime] ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate]
                          FROM [solvoza].[dbo].[ProjectExpand_ProjectNews]
                         WHERE ProjectID = @ProjectID	
                         ORDER BY	OrderID DESC ,NewsID DESC ";

            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, _sql.ToString(), parameters);

            return MProjectNews.Init(rd);

        }


        #region 动态列表
        /// <summary>
        /// 动态列表
        /// </summary>
        /// <param name="cid">分类ID</param>
        /// <param name="status">状态</param>
        /// <param name="currentPage">当前页码</param>
        /// <param name="pageSize">记录</param>
        /// <returns></returns>
        public static DataTable GetProjectNewsByPage(int cid,
                                                         string status,
                                                         int currentPage,
                                                         int pageSize)
        {

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@cid", SqlDbType.Int, 4),
                        new SqlParameter("@status", SqlDbType.VarChar,50),
                        new SqlParameter("@currentPage", SqlDbType.Int, 4),
                        new SqlParameter("@pageSize", SqlDbType.Int, 4) };
            parameters[0].Value = cid;
            parameters[1].Value = status;
            parameters[2].Value = currentPage;
            parameters[3].Value = pageSize;

            strSql.Append("SELECT   [ClassName] ,[NewsID] ,[ProjectID] ,[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,[OrderID] ,[Status] ,[Veiws] ,[Recommend] ,[PublishTime]  ,[CreateUserID] ,[CreateDate] ,[UpdateUserID] ,[UpdateDate] FROM ");
            strSql.Append("( ");
            // The join to ProjectExpand_Class adds ClassName. Because it is an inner join, news
            // whose ClassID has no class row is left out. Numbering here orders by OrderID DESC,
            // then NewsID DESC, unlike the NewsID-only order of the model-returning overload.
            strSql.Append("     SELECT	b.[ClassName] ,[NewsID] ,[ProjectID] ,a.[ClassID] ,[Title] ,[Title2] ,[Images] ,[Author] ,[Source] ,[Summary] ,[Details] ,a.[OrderID] ,a.[Status] ,[Veiws] ,[Recommend] ,a.[PublishTime]  ,a.[CreateUserID] ,a.[CreateDate] ,a.[UpdateUserID] ,a.[UpdateDate], row_number() OVER(ORDER BY a.OrderID DESC ,a.NewsID DESC) pos  ");
            strSql.Append("     FROM	ProjectExpand_ProjectNews a ,ProjectExpand_Class b ");
            strSql.Append("     WHERE	1	=	1 ");
            strSql.Append("         AND     a.ClassID = b.ClassID ");

            // A cid of 0 or less lists all classes, and an empty status lists every status. There
            // is no title or date filter in this overload.
            if (cid > 0)
            {
                strSql.Append("     AND     a.ClassID =   @cid ");
            }

            if (!string.IsNullOrEmpty(status))
            {
                strSql.Append("     AND     a.[Status]  =   @status ");
            }
            strSql.Append(") tempTable ");
            // Uses the same 1-based window as the other paged query. For example, page 2 of size
            // 15 keeps pos 16 to 30.
            strSql.Append("WHERE	pos > (@currentPage - 1) * @pageSize ");
            strSql.Append("AND		pos <= @currentPage * @pageSize ");

            DataTable dt = new DataTable();
            // The DataTable created above is replaced by the first table of the returned DataSet,
            // which holds the page rows with ClassName as the first column.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql.ToString(), parameters).Tables[0];

            return dt;
        }
        #endregion

        #region 动态列表总数
        /// <summary>
        /// 动态列表总数
        /// </summary>
        /// <param name="cid">分类ID</param>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public static Int32 GetProjectNewsByCount(int cid, string status)
        {
            int Count = 0;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            SqlParameter[] parameters = new SqlParameter[] {
                        new SqlParameter("@cid", SqlDbType.Int,4),
                        new SqlParameter("@status", SqlDbType.VarChar,50)};
            parameters[0].Value = cid;
            parameters[1].Value = status;

            // Joins the class table the same way as the DataTable paging query. News without a
            // matching class is therefore left out of the count, just as it is left out of the
            // pages.
            strSql.Append("SELECT COUNT(NewsID) FROM ProjectExpand_ProjectNews ,ProjectExpand_Class ");
            strSql.Append("WHERE	1	=	1 ");
            strSql.Append("AND     ProjectExpand_ProjectNews.ClassID = ProjectExpand_Class.ClassID ");
            if (cid > 0)
            {
                strSql.Append("AND     ProjectExpand_ProjectNews.ClassID =   @cid ");
            }

            if (!string.IsNullOrEmpty(status))
            {
                strSql.Append("AND     ProjectExpand_ProjectNews.[Status]  =   @status ");
            }

            Count = int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strSql.ToString(), parameters).ToString());

            return Count;
        }
        #endregion

        /// <summary>
        /// 动态详情
        /// </summary>
        /// <param name="newsID">动态ID</param>
        /// <returns></returns>
        public static DataTable GetNewsDetail(int newsID)
        {
            string _sql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@newsID", SqlDbType.Int, 4)};
            parameters[0].Value = newsID;
            // Returns a subset of columns for display, with the class name joined in. News whose
            // class row is missing produces an empty table.
            _sql = @"	SELECT	b.[ClassName] ,[NewsID] ,[Title] ,[Title2] ,[Images] ,[Summary] ,[Details] ,[Source] ,[PublishTime] ,[Author] 
	                      FROM  ProjectExpand_ProjectNews a ,ProjectExpand_Class b
	                     WHERE  a.ClassID = b.ClassID
	                       AND	a.NewsID = @newsID ";

            DataTable dt = new DataTable();
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, _sql.ToString(), parameters).Tables[0];

            return dt;

        }

        #region 为动态添加浏览量
        /// <summary>
        /// 为动态添加浏览量
        /// </summary>
        /// <param name="newsID">动态ID</param>
        /// <param name="ip">IP</param>
        /// <returns></returns>
        public bool AddViewsForProjectNews(int newsID, string ip)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@newsID", SqlDbType.Int,4),
                        new SqlParameter("@ip", SqlDbType.NVarChar,20)};
            parameters[0].Value = newsID;
            parameters[1].Value = ip;

            // Records at most one view per news item, per IP, per day. The batch counts existing
            // log rows for this news and IP whose createDate falls on the server's current day,
            // and it inserts a new row with views = 1 only when none exists.
            strSql.Append("DECLARE	@COUNT			INT ");
            strSql.Append("SET		@COUNT		=	0 ");
            strSql.Append("SELECT	@COUNT		=	COUNT(*)	FROM	ProjectExpand_ProjectNewsViews ");
            strSql.Append("WHERE	newsID		=	@newsID ");
            strSql.Append("AND		ip			=	@ip ");
            // Both sides are cut to yyyy-mm-dd with style 120, so any time earlier on the same
            // server day counts as a repeat visit.
            strSql.Append("AND		CONVERT(VARCHAR(10) ,createDate,120)	=	CONVERT(VARCHAR(10) ,GETDATE(),120) ");
            strSql.Append("IF(@COUNT	> 0) ");
            strSql.Append("BEGIN ");
            // RETURN ends the batch before the INSERT, so a repeat visit changes no rows.
            strSql.Append("     RETURN ");
            strSql.Append("END ");
            strSql.Append("ELSE ");
            strSql.Append("BEGIN ");
            strSql.Append("     INSERT INTO [ProjectExpand_ProjectNewsViews] ");
            strSql.Append("     ([newsID] ,[views]  ,[ip]      ,[createDate]) ");
            strSql.Append("     VALUES ");
            strSql.Append("     (@newsID  ,1        ,@ip       ,GETDATE()) ");
            strSql.Append("END ");

            // Only the INSERT affects rows, so the count is 1 for a newly recorded view and not
            // positive when the visit was already logged today.
            int IsSetVal = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strSql.ToString(), parameters);

            // True means a new view row was written. False means this IP was already counted for
            // this news today.
            if (IsSetVal > 0)
            {
                return true;
            }
            else
                return false;
        }
        #endregion

        #region 获取周与月新闻索引
        /// <summary>
        /// 获取周与月新闻索引
        /// </summary>
        /// <param name="obj">周或月</param>
        /// <returns></returns>
        public static DataTable GetTopViewProjectNewsID(string obj)
        {
            SqlParameter[] parameters = new SqlParameter[] { };
            DataTable dt = new DataTable();
            string strSql = "";

            // Recognizes exactly the keys "month" and "week", compared case-sensitively. Each
            // builds a top-10 ranking of newsID by total logged views, returned in a times column.
            switch (obj)
            {
                case "month":
                    // Keeps views logged in the current calendar month of the current year on the
                    // server clock. The year check stops the same month of earlier years from
                    // being counted.
                    strSql = @"SELECT TOP 10	SUM(views) AS times ,newsID  
                                 FROM ProjectExpand_ProjectNewsViews 
                                WHERE MONTH(createDate) = MONTH(GETDATE())	
                                  AND YEAR(createDate)	=	YEAR(GETDATE())
                                GROUP BY newsID ORDER BY times DESC ";
                    break;
                case "week":
                    // DATEDIFF with WEEK counts week boundaries crossed, so 0 means the view falls
                    // in the same calendar week as the server's current date. The YEAR test also
                    // requires the same calendar year.
                    strSql = @"SELECT TOP 10	SUM(views) AS times ,newsID  
                                 FROM ProjectExpand_ProjectNewsViews 
                                WHERE DATEDIFF(WEEK,[createDate],GETDATE()) = 0	
                                  AND YEAR(createDate)	=	YEAR(GETDATE())
                                GROUP BY newsID ORDER BY times DESC ";
                    break;
            }

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql, parameters).Tables[0];

            return dt;
        }
        #endregion

        #region 获取新闻数据
        /// <summary>
        /// 获取新闻数据
        /// </summary>
        /// <param name="top">前几条</param>
        /// <param name="ids">ID</param>
        /// <returns></returns>
        public static DataTable GetTopNews(int top, string ids)
        {
            string strSql = "";
            DataTable dt = new DataTable();
            SqlParameter[] parameters = new SqlParameter[] { };
            // The ids list is treated as news to exclude. For example, "3,8" produces NOT IN
            // (@id0,@id1), so rows 3 and 8 are left out of the top list.
            if (!string.IsNullOrEmpty(ids))
            {
                List<SqlParameter> paramList = new List<SqlParameter>();
                List<string> paramNames = new List<string>();
                foreach (string strId in ids.Split(','))
                {
                    if (strId.Trim().Length > 0)
                    {
                        // Blank entries are skipped, and names stay sequential, the same way as in
                        // DeleteProjectNews.
                        string paramName = "@id" + paramList.Count;
                        SqlParameter idParam = new SqlParameter(paramName, SqlDbType.Int, 4);
                        idParam.Value = strId.Trim();
                        paramList.Add(idParam);
                        paramNames.Add(paramName);
                    }
                }
                parameters = paramList.ToArray();
                strSql = @"SELECT  TOP  "
                  + top +
                  @"  [NewsID] ,[Title] ,[Title2] ,[Images] ,[Summary] ,[Details] ,[Source] ,[PublishTime] ,[Author]  FROM  ProjectExpand_ProjectNews WHERE NewsID NOT IN ("
                  + string.Join(",", paramNames.ToArray()) +
                  @") ORDER BY OrderID DESC ,CreateDate DESC ";
            }
            else
            {
                // With no ids, the same top-N query runs with no exclusion.
                strSql = @"SELECT  TOP  "
                    + top +
                    @"  [NewsID] ,[Title] ,[Title2] ,[Images] ,[Summary] ,[Details] ,[Source] ,[PublishTime] ,[Author]  FROM  ProjectExpand_ProjectNews ORDER BY OrderID DESC ,CreateDate DESC ";
            }
            // Ordering in both branches is OrderID DESC, then CreateDate DESC, with no status
            // filter.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql.ToString(), parameters).Tables[0];

            return dt;
        }
        #endregion

        /// <summary>
        /// 动态列表
        /// </summary>
        /// <param name="ProjectID"></param>
        /// <param name="cid"></param>
        /// <param name="top"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static List<MProjectNews> GetLastNewsForProjuct(int ProjectID, int cid, int top, string status)
        {

            string _sql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@ProjectID", SqlDbType.Int,4),
                        new SqlParameter("@cid", SqlDbType.Int,4),
                        new SqlParameter("@status", SqlDbType.VarChar,50)};
            parameters[0].Value = ProjectID;
            parameters[1].Value = cid;
            parameters[2].Value = status;
            // Project, class and status must all match exactly, and top is placed into the text as
            // digits. Only six columns are selected, so what Init can fill is limited to those.
            _sql = @"SELECT  TOP  "
                 + top +
                 @"  [NewsID] ,[Title] ,[Title2] ,[Images] ,[Summary] ,[Details]  FROM  ProjectExpand_ProjectNews  WHERE ProjectID = @ProjectID AND ClassID = @cid AND Status = @status  ORDER BY OrderID DESC ,CreateDate DESC ";

            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, _sql.ToString(), parameters);

            return MProjectNews.Init(rd);

        }

        #region 获取相邻的新闻数据
        /// <summary>
        /// 获取相邻的新闻数据
        /// </summary>
        /// <param name="newsID">新闻ID</param>
        /// <param name="direction">方向（上或下）</param>
        /// <returns></returns>
        public static List<MProjectNews> GetNeighborOfNews(int newsID, int direction)
        {
            string _sql = "";
            SqlParameter[] parameters = new SqlParameter[] {
						new SqlParameter("@newsID", SqlDbType.Int,4),
                        new SqlParameter("@ClassID", SqlDbType.Int,4)};
            parameters[0].Value = newsID;
            List<MProjectNews> _list = new List<MProjectNews>();
            // The current news is loaded first only to learn its ClassID, so neighbors are
            // searched within the same class. This requires newsID to exist, because _list[0] is
            // read right away.
            _list = GetProjectNewsByID(newsID);
            parameters[1].Value = _list[0].ClassID;

            // A positive direction looks at higher NewsIDs. Among them it takes the lowest
            // OrderID, then the lowest NewsID, so the result need not be the next NewsID in
            // sequence.
            if (direction > 0)
            {
                _sql = string.Format("SELECT TOP 1 * FROM ProjectExpand_ProjectNews WHERE NewsID > @newsID AND ClassID = @ClassID ORDER BY OrderID ASC  ,NewsID ASC ");
            }

            // A negative direction looks at lower NewsIDs. Among them it takes the highest
            // OrderID, then the highest NewsID.
            if (direction < 0)
            {
                _sql = string.Format("SELECT TOP 1 * FROM ProjectExpand_ProjectNews WHERE NewsID < @newsID AND ClassID = @ClassID ORDER BY OrderID DESC ,NewsID DESC ");
            }

            // Both neighbor queries select every column with *, and neither filters on Status.
            SqlDataReader rd = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, _sql, parameters);

            return MProjectNews.Init(rd);
        }
        #endregion
    }
}
