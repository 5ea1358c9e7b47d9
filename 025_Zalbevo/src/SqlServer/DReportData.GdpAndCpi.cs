/*
 * Reads and writes the GDP and CPI indicator tables for the partial DReportData class. The channel
 * string is compared against two fixed literals to choose between ProjectExpand_GDP and
 * ProjectExpand_CPI. AddReportDate turns each DataTable row into an INSERT, using
 * ReturnDefaultValue to turn the two measure columns into numbers, and sends all of them in one
 * ExecuteNonQuery call. GetReportDataByPage and GetReportDataByCount apply the same table choice
 * and year filter, so the count describes the rows the pages are cut from. GetReportData returns
 * one year's rows ordered by season or month, and every statement runs against the shared
 * PubConnStr through SqlHelper.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Zalbevo.Model;
using Zalbevo.Common;
using COSystemLib.Base;

namespace Zalbevo.SqlServer
{
    /// <summary>
    /// Report Data数据服务类
    /// </summary>
    public partial class DReportData
    {
        /// <summary>
        /// 新增数据
        /// </summary>
        public void AddReportDate(DataTable dt, string unit, string channel)
        {
            // All rows are appended into one SQL text, so the INSERTs reach the server as a single
            // batch; a table with two rows yields two INSERT statements one after another.
            StringBuilder sqlString = new StringBuilder();
            // No parameters are bound here: every value is concatenated into the text instead.
            SqlParameter[] parameters ={

                  };
            // A null or empty table appends nothing, and the loop below never runs.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The channel is compared as an exact string for every row; a value matching
                    // neither literal appends no statement for that row.
                    switch (channel)
                    {
                        // Columns f1 to f4 map to year, season, accumulative and growth, with
                        // month written as 0. Example: f2 = 3, f3 = "12.5", f4 = "x" gives season
                        // 3, accumulative 12.5 and growth 0.
                        case  "国内生产总值":
                            sqlString.Append("INSERT INTO [ProjectExpand_GDP] ");
                            sqlString.Append("([year]                  ,[month]    ,[season]                   ,[accumulative]                                             ,[growth]                                                   ,[createDate]) ");
                            sqlString.Append("VALUES ");
                            // Convert.ToInt32 throws on DBNull or non-numeric text in f1 or f2,
                            // and since execution only happens after the loop, that abandons the
                            // whole batch before any SQL is sent.
                            sqlString.Append("("+ Convert.ToInt32(dt.Rows[i]["f1"]) + " ,0          ,"+ Convert.ToInt32(dt.Rows[i]["f2"]) + "   ,"+ ReturnDefaultValue(dt.Rows[i]["f3"].ToString()) + "   ,"+ ReturnDefaultValue(dt.Rows[i]["f4"].ToString()) + "    ,GETDATE()) ");
                            break;
                        // CPI rows take month from f2 and fix season at 0, the reverse of the GDP
                        // case, and f4 goes to accumulatives instead of growth.
                        case "消费物价指数":
                            sqlString.Append("INSERT INTO [ProjectExpand_CPI] ");
                            sqlString.Append("([year]                      ,[month]                    ,[season]  ,[accumulative]                                             ,[accumulatives]                                            ,[createDate]) ");
                            sqlString.Append("VALUES ");
                            sqlString.Append("(" + Convert.ToInt32(dt.Rows[i]["f1"]) + "    ," + Convert.ToInt32(dt.Rows[i]["f2"]) + "   ,0         ," + ReturnDefaultValue(dt.Rows[i]["f3"].ToString()) + "    ," + ReturnDefaultValue(dt.Rows[i]["f4"].ToString()) + "    ,GETDATE()    ) ");
                            break;
                        default:
                            break;
                    }
                }

            }

            bool success = false;
            // Runs the whole concatenated batch in one call once the loop has finished.
            success = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sqlString.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 返回默认值 默认值为0
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private float ReturnDefaultValue(String obj)
        {
            // Starts at 0 so that null or non-numeric text yields 0 instead of throwing; "12.5"
            // gives 12.5 and "abc" gives 0.
            float defaultValue = 0;
            if (obj != null)
            {
                // Utils.IsNumber gates float.Parse, so Parse only sees strings that this check
                // accepted.
                if (Utils.IsNumber(obj.ToString()))
                {
                    defaultValue = float.Parse(obj.ToString());
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 根据条件返回数据集并分页
        /// </summary>
        /// <param name="channel">指标</param>
        /// <param name="year">年</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <returns></returns>
        public static DataTable GetReportDataByPage(string channel, int year, int currentPage, int pageSize)
        {
            DataTable dt=new DataTable();
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={                      
                        new SqlParameter("@year",SqlDbType.Int,4),                    
                        new SqlParameter("@currentPage",SqlDbType.Int,4),
                        new SqlParameter("@pageSize",SqlDbType.Int,4)
                  };
            parameters[0].Value = year;
            parameters[1].Value = currentPage;
            parameters[2].Value = pageSize;

            // Wraps the chosen table in a subquery that numbers rows by id descending as pos, so
            // the outer WHERE can cut out one page.
            sqlString.Append("SELECT * FROM ");
            sqlString.Append("( ");
            sqlString.Append("     SELECT\t* ,row_number() OVER(ORDER BY id DESC) pos  ");
            // Only the table name comes from the channel; the year itself is bound through @year.
            switch (channel)
            {
                case "国内生产总值":
                    sqlString.Append("     FROM\t[ProjectExpand_GDP] ");
                    break;
                case "消费物价指数":
                    sqlString.Append("     FROM\t[ProjectExpand_CPI] ");
                    break;
                default:
                    break;
            }
            // 1 = 1 lets every real filter start with AND.
            sqlString.Append("     WHERE\t1\t    =\t1 ");
            sqlString.Append("     AND     year    =   @year ");
            sqlString.Append(") tempTable ");
            // Page bounds: currentPage 2 with pageSize 10 keeps pos 11 through 20, the second ten
            // rows in descending id order; currentPage 1 keeps pos 1 through 10.
            sqlString.Append("WHERE\tpos > (@currentPage - 1) * @pageSize ");
            sqlString.Append("AND\t\tpos <= @currentPage * @pageSize ");

            // Only the first table of the returned DataSet is used.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sqlString.ToString(), parameters).Tables[0];
            return dt;
        }

        /// <summary>
        /// 根据条件返回结果集
        /// </summary>
        /// <param name="channel">指标</param>
        /// <param name="year">年</param>
        /// <returns></returns>
        public static int GetReportDataByCount(string channel,int year)
        {
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={
                        new SqlParameter("@year",SqlDbType.Int,4)
                  };
            parameters[0].Value = year;
            // Uses the same table choice and year filter as GetReportDataByPage, so the count and
            // the pages cover the same rows.
            sqlString.Append("SELECT COUNT(*) ");
            switch(channel )
            {
                case "国内生产总值":
                    sqlString.Append("     FROM\t[ProjectExpand_GDP] ");
                    break;
                case "消费物价指数":
                    sqlString.Append("     FROM\t[ProjectExpand_CPI] ");
                    break;
                default:
                    break;
            }
            sqlString.Append("WHERE\t1\t   =\t1 ");
            sqlString.Append("AND     year    =    @year ");
            // COUNT(*) yields one value, which is parsed back from its string form into an int.
            return Int32.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, sqlString.ToString(), parameters).ToString());
        }

        /// <summary>
        /// 根据ID删除数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool DeleteReportDataByIds(string ids,string channel)
        {
            // Each valid id adds its own DELETE to one batch that is sent in a single call.
            StringBuilder sqlString = new StringBuilder();
            SqlParameter[] parameters ={

                  };
            // ids must not be null, because its Length is read before any other check.
            if (ids.Length > 0)
            {
                #region 删除多条
                // Entries are split on commas; empty pieces and pieces int.TryParse rejects are
                // skipped, so "3,,x,7" produces deletes for ids 3 and 7 only.
                string[] strIDList = ids.Split(',');
                if (strIDList.Length > 0)
                {
                    foreach (string str in strIDList)
                    {
                        int idValue;
                        if (str.Length > 0 && int.TryParse(str, out idValue))
                        {
                            sqlString.Append("DELETE FROM ");
                            switch (channel)
                            {
                                case "国内生产总值":
                                    sqlString.Append(" ProjectExpand_GDP ");
                            break;
                        case "消费物价指数":
                                    sqlString.Append(" ProjectExpand_CPI ");
                            break;
                        default:
                            break;
                    }
                            // The id is appended as the parsed int, not as the raw piece of text.
                            sqlString.Append("WHERE id = " + idValue + " ");
                        }
                    }
                }
                #endregion
            }
            // With no usable id there is no statement, and the method returns false without
            // touching the database.
            if (sqlString.Length == 0) return false;
            // True when the batch reports at least one affected row, so deleting only ids that no
            // longer exist returns false.
            return SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sqlString.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 根据年以及单位返回指定的报告提醒数据
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static DataTable GetReportData(String strChannel ,int year, String unit)
        {
            DataTable dt = new DataTable();
            SqlParameter[] parameters ={                                    
                        new SqlParameter("@year",SqlDbType.Int,4)
                  };
            parameters[0].Value = year;
            // strSql is set only for the four channel and unit pairs handled below, and unit must
            // be exactly "season" or "month".
            string strSql = "";
            switch (strChannel)
            {
                // GDP rows inserted by AddReportDate carry month 0 and a season from f2, so for
                // those rows only the season query matches.
                case "国内生产总值":
                    switch (unit) {
                        // Rows whose season is above 0 for the given year, in ascending season
                        // order.
                        case "season" :
                            strSql = @"SELECT [id]  ,[year] ,[month] ,[season] ,[accumulative] ,[growth] ,[createDate]
                                         FROM [ProjectExpand_GDP]
                                        WHERE [season]  >   0 AND [year] = @year ORDER BY [season] ASC ";
                            break;
                        case "month":
                            strSql = @"SELECT [id]  ,[year] ,[month] ,[season] ,[accumulative] ,[growth] ,[createDate]
                                         FROM [ProjectExpand_GDP]
                                        WHERE [month]  >   0 AND [year] = @year ORDER BY [month] ASC ";
                            break;
                    }
                    break;
                // CPI rows from AddReportDate carry season 0 and a month from f2, so for those
                // rows only the month query matches.
                case "消费物价指数":
                    switch (unit)
                    {
                        case "season":
                            strSql = @"SELECT [id] ,[year] ,[month] ,[season] ,[accumulative] ,[accumulatives] ,[createDate]
                                         FROM [ProjectExpand_CPI]
                                        WHERE [season]  >   0 AND [year] = @year ORDER BY [season] ASC ";
                            break;
                        case "month":
                            strSql = @"SELECT [id] ,[year] ,[month] ,[season] ,[accumulative] ,[accumulatives] ,[createDate]
                                         FROM [ProjectExpand_CPI]
                                        WHERE [month]  >   0 AND [year] = @year ORDER BY [month] ASC ";
                            break;
                    }
                    break;
                default:
                    break;
            }
            // The year is bound through @year, and only the first result table is returned.
            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text,strSql, parameters).Tables[0];
            return dt;
        }
    }
}
