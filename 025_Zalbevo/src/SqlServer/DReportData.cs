/*
 * Keeps report records in ProjectExpand_ReportData: it inserts and updates one record taken from a
 * list of MReportData, loads a record by id, runs a paged search with a matching count,
 * soft-deletes by status, and fetches the newest record for a period. Every method uses the static
 * PubConnStr, which is read once from the ConnectionString app setting through
 * PublicFuction.Decrypt, and calls SqlHelper. Queries that return rows hand their SqlDataReader to
 * MReportData.Init, which builds the list the caller receives. The paged query and the count build
 * the same filters from the same arguments. Soft-deleted rows differ only in status, so the status
 * filters exclude them unless 'DELETE' is the status asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Zalbevo.Model;
using System.Configuration;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Report Data管理类
    /// </summary>
    public partial class DReportData
    {

        #region 构造函数和析构函数

        /// <summary>
        /// 初始化Report Data管理类
        /// </summary>
        public DReportData()
        {
        }

        #endregion

        #region 释放资源

        /// <summary>
        /// 销毁资源
        /// </summary>
        ~DReportData()
        {
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion

        #region 成员变量

        //连接数据库字符串
        private static string PubConnStr = PublicFuction.Decrypt(ConfigurationSettings.AppSettings["ConnectionString"]);

        #endregion

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="_list">集合对象（指标、期数、单位、状态、数据集）</param>
        public bool AddReportData(List<MReportData> _list)
        {
            // Only _list[0] is written and any further elements are ignored; an empty list makes
            // the index throw before any SQL runs.
            string sqlString = "";
            // Sizes are declared for the text fields: class 50, title 100, status and unit 20
            // characters, while reportDetail is sent as Text.
            SqlParameter[] parameters ={
                                      new SqlParameter("@class",SqlDbType.NVarChar,50),
                                      new SqlParameter("@title",SqlDbType.NVarChar,100),
                                      new SqlParameter("@publishYear",SqlDbType.Int,4),
                                      new SqlParameter("@publishSeason",SqlDbType.Int,4),
                                      new SqlParameter("@publishMonth",SqlDbType.Int,4),
                                      new SqlParameter("@status",SqlDbType.NVarChar,20),
                                      new SqlParameter("@unit",SqlDbType.NVarChar,20),
                                      new SqlParameter("@reportDetail",SqlDbType.Text),
                                      new SqlParameter("@createUserID",SqlDbType.Int,4),
                                      new SqlParameter("@createDate",SqlDbType.DateTime)
                  };
            parameters[0].Value = _list[0].Class;
            parameters[1].Value = _list[0].Title;
            parameters[2].Value = _list[0].PublishYear;
            parameters[3].Value = _list[0].publishSeason;
            parameters[4].Value = _list[0].PublishMonth;
            parameters[5].Value = _list[0].Status;
            parameters[6].Value = _list[0].unit;
            parameters[7].Value = _list[0].reportDetail;
            parameters[8].Value = _list[0].CreateUserID;
            parameters[9].Value = _list[0].CreateDate;
            // This INSERT names the database and schema explicitly, while the other statements
            // resolve the table in the connection's current database.
            sqlString = @"INSERT INTO [solvoza].[dbo].[ProjectExpand_ReportData]
                    ([class] ,[title] ,[publishYear] ,[publishSeason] ,[publishMonth] ,[status] ,[unit] ,[reportDetail] ,[createUserID] ,[createDate])
                    VALUES
                    (@class  ,@title  ,@publishYear  ,@publishSeason  ,@publishMonth  ,@status  ,@unit   ,@reportDetail ,@createUserID  ,@createDate  ) ";

            // True when the insert affected a row.
            return SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sqlString, parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 根据id获取数据集
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static List<MReportData> GetReportDataByID(int id)
        {
            string sqlString = "";
            List<MReportData> List = new List<MReportData>();
            SqlParameter[] parameters ={
                          new SqlParameter("@id",SqlDbType.Int,4)
                  };
            parameters[0].Value = id;

            // Selects the record by id, including the update columns that AddReportData never
            // sets.
            sqlString = @"SELECT  [id] ,[class] ,[title] ,[publishYear] ,[publishSeason] ,[publishMonth] ,[status] ,[unit] ,[reportDetail] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate]
                          FROM [ProjectExpand_ReportData]
                         WHERE [id] = @id ";
            // The reader goes straight to MReportData.Init, so the caller receives a list and not
            // a single object.
            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sqlString, parameters);
            return MReportData.Init(reader);
        }

        /// <summary>
        /// 编辑Report
        /// </summary>
        public bool UpdateReportData(List<MReportData> _list, int id)
        {
            string sqlString = "";
            SqlParameter[] parameters ={
                                      new SqlParameter("@class",SqlDbType.NVarChar,50),
                                      new SqlParameter("@title",SqlDbType.NVarChar,100),
                                      new SqlParameter("@publishYear",SqlDbType.Int,4),
                                      new SqlParameter("@publishSeason",SqlDbType.Int,4),
                                      new SqlParameter("@publishMonth",SqlDbType.Int,4),
                                      new SqlParameter("@status",SqlDbType.NVarChar,20),
                                      new SqlParameter("@unit",SqlDbType.NVarChar,20),
                                      new SqlParameter("@reportDetail",SqlDbType.Text),
                                      new SqlParameter("@updateUserID",SqlDbType.Int,4),
                                      new SqlParameter("@updateDate",SqlDbType.DateTime),
                                      new SqlParameter("@id",SqlDbType.Int)
                  };
            // As in AddReportData, only _list[0] is read; the row to change is chosen by the
            // separate id argument, not by anything in the list.
            parameters[0].Value = _list[0].Class;
            parameters[1].Value = _list[0].Title;
            parameters[2].Value = _list[0].PublishYear;
            parameters[3].Value = _list[0].publishSeason;
            parameters[4].Value = _list[0].PublishMonth;
            parameters[5].Value = _list[0].Status;
            parameters[6].Value = _list[0].unit;
            parameters[7].Value = _list[0].reportDetail;
            // The update user and date fill the update columns, and createUserID and createDate
            // stay as they are because the SET list leaves them out.
            parameters[8].Value = _list[0].UpdateUserID;
            parameters[9].Value = _list[0].UpdateDate;
            parameters[10].Value = id;

            sqlString = @"UPDATE  [ProjectExpand_ReportData]
                           SET [class]          =   @class 
                              ,[title]          =   @title
                              ,[publishYear]    =   @publishYear
                              ,[publishSeason]  =   @publishSeason
                              ,[publishMonth]   =   @publishMonth
                              ,[status]         =   @status
                              ,[unit]           =   @unit
                              ,[reportDetail]   =   @reportDetail    
                              ,[updateUserID]   =   @updateUserID
                              ,[updateDate]     =   @updateDate
                         WHERE id = @id  ";
            // False when no row has the given id.
            return SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sqlString, parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 根据条件返回数据集并分页
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="season">季度</param>
        /// <param name="month">月</param>
        /// <param name="status">状态</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <returns></returns>
        public static List<MReportData> GetReportDataByPage(string strClass, string title,string unit, int year, int season, int month, string status, int currentPage, int pageSize)
        {
            StringBuilder sqlString = new StringBuilder();

            // All nine parameters are sent every time; any whose filter is not appended below goes
            // unused by the statement.
            SqlParameter[] parameters ={
                        new SqlParameter("@class",SqlDbType.NVarChar,50),
                        new SqlParameter("@title",SqlDbType.NVarChar,100),
                        new SqlParameter("@unit",SqlDbType.NVarChar,20),
                        new SqlParameter("@publishYear",SqlDbType.Int,4),
                        new SqlParameter("@publishSeason",SqlDbType.Int,4),
                        new SqlParameter("@publishMonth",SqlDbType.Int,4),
                        new SqlParameter("@status",SqlDbType.NVarChar,20),
                        new SqlParameter("@currentPage",SqlDbType.Int,4),
                        new SqlParameter("@pageSize",SqlDbType.Int,4)

                  };

            parameters[0].Value = strClass;
            parameters[1].Value = title;
            parameters[2].Value = unit;
            parameters[3].Value = year;
            parameters[4].Value = season;
            parameters[5].Value = month;
            parameters[6].Value = status;
            parameters[7].Value = currentPage;
            parameters[8].Value = pageSize;

            sqlString.Append("SELECT [id] ,[class] ,[title] ,[publishYear] ,[publishSeason] ,[publishMonth] ,[status] ,[unit] ,[reportDetail] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate] FROM ");
            sqlString.Append("( ");
            // The inner query numbers the already filtered rows by id descending as pos, so pages
            // contain only matching rows.
            sqlString.Append("     SELECT\t[id] ,[class] ,[title] ,[publishYear] ,[publishSeason] ,[publishMonth] ,[status] ,[unit] ,[reportDetail] ,[createUserID] ,[createDate] ,[updateUserID] ,[updateDate] , row_number() OVER(ORDER BY id DESC) pos  ");
            sqlString.Append("     FROM\t[ProjectExpand_ReportData] ");
            sqlString.Append("     WHERE\t1\t=\t1 ");

            // class and title filter only when they are non-empty; null or empty means any value.
            if (!String.IsNullOrEmpty(strClass))
            {
                sqlString.Append("     AND     class = @class ");
            }
            if (!String.IsNullOrEmpty(title))
            {
                sqlString.Append("     AND     title = @title ");
            }
            // unit is always matched, and it must be non-null because unit.ToLower() follows.
            sqlString.Append("     AND unit = @unit ");

            // The lower-cased unit picks the period filters: "year" and any unknown unit filter on
            // year only, "season" adds publishSeason and "month" adds publishMonth. Example: unit
            // "Month" with month 3 adds the year filter and publishMonth = 3.
            switch (unit.ToLower())
            {
                case "year":
                    sqlString.Append("     AND publishYear = @publishYear ");
                    break;
                case "season":
                    sqlString.Append("     AND publishYear = @publishYear ");
                    sqlString.Append("     AND publishSeason = @publishSeason ");
                    break;
                case "month":
                    sqlString.Append("     AND publishYear = @publishYear ");
                    sqlString.Append("     AND publishMonth = @publishMonth ");
                    break;
                default:
                    sqlString.Append("     AND publishYear = @publishYear ");
                    break;
            }

            // status is always matched, so each search covers exactly one status.
            sqlString.Append("     AND status = @status ");
            sqlString.Append(") tempTable ");
            // currentPage 3 with pageSize 20 keeps pos 41 through 60; a page past the last match
            // returns no rows.
            sqlString.Append("WHERE\tpos > (@currentPage - 1) * @pageSize ");
            sqlString.Append("AND\t\tpos <= @currentPage * @pageSize ");

            // Rows go through MReportData.Init, as in the by-id lookup.
            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sqlString.ToString(), parameters);
            return MReportData.Init(reader);
        }

        /// <summary>
        /// 根据条件返回结果集
        /// </summary>
        /// <param name="strClass">条件</param>
        /// <param name="title">标题</param>
        /// <param name="unit">单位</param>
        /// <param name="year">年</param>
        /// <param name="season">季</param>
        /// <param name="month">月</param>
        /// <param name="status">状态</param>
        /// <returns></returns>
        public static int GetReportDataByCount(string strClass, string title,string unit,int year,int season,int month,string status)
        {
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={
                        new SqlParameter("@class",SqlDbType.NVarChar,50),
                        new SqlParameter("@title",SqlDbType.NVarChar,100),
                        new SqlParameter("@unit",SqlDbType.NVarChar,20),
                        new SqlParameter("@publishYear",SqlDbType.Int,4),
                        new SqlParameter("@publishSeason",SqlDbType.Int,4),
                        new SqlParameter("@publishMonth",SqlDbType.Int,4),
                        new SqlParameter("@status",SqlDbType.NVarChar,20)
                  };
            parameters[0].Value = strClass;
            parameters[1].Value = title;
            parameters[2].Value = unit;
            parameters[3].Value = year;
            parameters[4].Value = season;
            parameters[5].Value = month;
            parameters[6].Value = status;
            // Mirrors the filters of GetReportDataByPage clause for clause, without the row
            // numbering, so the total agrees with the rows that query splits into pages.
            sqlString.Append("SELECT COUNT(ID) FROM [ProjectExpand_ReportData] ");
            sqlString.Append("WHERE\t1\t=\t1 ");
            if (!String.IsNullOrEmpty(strClass))
            {
                sqlString.Append("AND     class = @class ");
            }
            if (!String.IsNullOrEmpty(title))
            {
                sqlString.Append("AND     title = @title ");
            }
            sqlString.Append("AND unit = @unit ");

            // This is the same lower-cased unit switch as in the paged query; the two must stay in
            // step when filters change.
            switch (unit.ToLower())
            {
                case "year":
                    sqlString.Append("AND publishYear = @publishYear ");
                    break;
                case "season":
                    sqlString.Append("AND publishYear = @publishYear ");
                    sqlString.Append("AND publishSeason = @publishSeason ");
                    break;
                case "month":
                    sqlString.Append("AND publishYear = @publishYear ");
                    sqlString.Append("AND publishMonth = @publishMonth ");
                    break;
                default:
                    sqlString.Append("AND publishYear = @publishYear ");
                    break;
            }
            sqlString.Append("AND status = @status ");
            // COUNT(ID) returns one value, which is parsed from its string form into an int.
            return Int32.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sqlString.ToString(), parameters).ToString());
        }

        /// <summary>
        /// 删除数据(软删)
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool DeleteReportDataByIds(string ids)
        {
            // Each valid id adds its own UPDATE to one batch; rows are kept and only their status
            // changes.
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={

                  };
            if (ids.Length > 0)
            {
                #region 删除多条
                // Empty pieces and pieces int.TryParse rejects are skipped, so "4,abc,9" marks
                // only ids 4 and 9.
                string[] strIDList = ids.Split(',');
                if (strIDList.Length > 0)
                {
                    foreach (string str in strIDList)
                    {
                        int idValue;
                        if (str.Length > 0 && int.TryParse(str, out idValue))
                        {
                            // The parsed int is appended, not the raw text; a row that is already
                            // marked is updated again and still counts as affected.
                            sqlString.Append("UPDATE [ProjectExpand_ReportData] SET status = 'DELETE' WHERE id = " + idValue + " ");
                        }
                    }
                }
                #endregion
            }
            // If no entry parsed, nothing is run and the result is false.
            if (sqlString.Length == 0) return false;
            // True when at least one row was marked.
            return SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sqlString.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 报告提醒
        /// </summary>
        /// <param name="year"></param>
        /// <param name="num"></param>
        /// <param name="unit"></param>
        /// <param name="status"></param>
        /// <param name="cls"></param>
        /// <returns></returns>
        public static List<MReportData> GetReportDataInfo(int year, int num, string unit, string status, string cls)
        {
            // Looks up the newest record by id for one year, status and class, narrowed to a
            // period number according to unit.
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={
                          new SqlParameter("@year",SqlDbType.Int,4),
                          new SqlParameter("@num",SqlDbType.Int,4),
                          new SqlParameter("@unit",SqlDbType.NVarChar,20),
                          new SqlParameter("@status",SqlDbType.NVarChar,20),
                          new SqlParameter("@cls",SqlDbType.NVarChar,50)
                  };
            parameters[0].Value = year;
            parameters[1].Value = num;
            parameters[2].Value = unit;
            parameters[3].Value = status;
            parameters[4].Value = cls;

            // TOP 1 combined with ORDER BY id DESC keeps only the highest id among the matches, so
            // the list holds at most one element.
            sqlString.Append("SELECT TOP   1   [id],[class],[title],[publishYear],[publishSeason],[publishMonth],[status],[unit],[reportDetail],[createUserID],[createDate],[updateUserID],[updateDate] FROM [ProjectExpand_ReportData] ");
            sqlString.Append("WHERE  1 = 1 ");
            sqlString.Append("AND    [publishYear]     =   @year   ");
            sqlString.Append("AND    [status]          =   @status ");
            // unit is compared case-sensitively here, unlike in the paged query, which lower-cases
            // it; an unknown unit adds no unit or period filter at all.
            switch (unit)
            {
                case "month":
                    // For "month", num is the month number: num 3 finds the newest monthly record
                    // for month 3 of the given year.
                    sqlString.Append("    AND  [unit]    =   @unit AND [publishMonth] = @num  ");
                    break;
                case "season":
                    sqlString.Append("    AND  [unit]    =   @unit AND [publishSeason] = @num  ");
                    break;
                case "year":
                    // For "year", publishYear must equal both @year and @num, so rows match only
                    // when num equals year.
                    sqlString.Append("    AND  [unit]    =   @unit AND [publishYear] = @num  ");
                    break;
                default:
                    break;
            }
            // class is always required here, unlike in the paged query, where an empty class means
            // any class.
            sqlString.Append("AND class    =   @cls  ");
            sqlString.Append("ORDER    BY  id DESC ");
            SqlDataReader reader = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sqlString.ToString(), parameters);
            return MReportData.Init(reader);
        }

    }
}
