/*
 * Stores and queries per-day sales rows of the ProjectExpand_SalesSituationByDay table through
 * SqlHelper, using one connection string shared by every method. AddSalesSituationByDay turns an
 * imported sheet (columns f2–f48) into one batch of INSERT statements, resolving each row's
 * project house ID through GetProjectHouseIDByProjectName and its numeric cells through
 * ReturnDefaultValue. Paged list queries and count queries come in matching pairs that apply the
 * same filters, so a page number and a total count can be combined. Other methods delete rows by
 * id list, join rows to Knowledge_ProjectProduct to add a city name, and count products in a
 * project's city.
 */
using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using Zalbevo.Model;
using COSystemLib.Base;


namespace Zalbevo.SqlServer
{
    /// <summary>
    /// 项目扩展详情--分日销售情况
    /// </summary>
    public class DSalesSituationByDay
    {
        /// <summary>
        /// Read and decrypted once when the type is first used, then shared by every static and
        /// instance method, so a changed config value needs a process restart.
        /// </summary>
        private static string PubConnStr = PublicFuction.Decrypt(System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"]);

        #region 构造、析构
        /// <summary>
        /// 构造函数
        /// </summary>
        public DSalesSituationByDay()
        {
        }

        /// <summary>
        /// 函数
        /// </summary>
        ~DSalesSituationByDay()
        {
        }

        /// <summary>
        /// 释放对象
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion 构造、析构

        /// <summary>
        /// 新增分日销售情况
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="createUserID"></param>
        /// <param name="title">标题</param>
        /// <param name="belongDate">所属日期</param>
        public void AddSalesSituationByDay(DataTable dt, int createUserID, string title, DateTime belongDate)
        {
            // Collects one INSERT statement per accepted row; they all run together in a single
            // command at the end.
            StringBuilder sb = new StringBuilder();

            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@createUserID",SqlDbType.VarChar,20),
                new SqlParameter("@title",SqlDbType.NVarChar,100),
                new SqlParameter("@belongDate",SqlDbType.DateTime)
            };
            param[0].Value = createUserID;
            param[1].Value = title;
            param[2].Value = belongDate;

            // Starts with the three values shared by every row; per-row parameters are appended
            // below, so all statements in the batch can refer to @createUserID, @title and
            // @belongDate.
            List<SqlParameter> paramList = new List<SqlParameter>(param);

            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Declared outside the loop so a blank f2, f3 or f4 cell reuses the last
                    // non-blank value, e.g. rows "A","","" all store projectName "A" (typical of
                    // merged cells in a sheet).
                    string projectName = "", staging = "", delivery = "";

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows whose f2 is the header label "项目名称" or the subtotal label "项目小计"
                        // are skipped entirely and do not update the carried values.
                        if (dt.Rows[i]["f2"].ToString().Trim() != "项目名称" && dt.Rows[i]["f2"].ToString().Trim() != "项目小计")
                        {
                            if (dt.Rows[i]["f2"].ToString().Trim().Length > 0)
                            {
                                projectName = dt.Rows[i]["f2"].ToString().Trim();
                            }
                            if (dt.Rows[i]["f3"].ToString().Trim().Length > 0)
                            {
                                staging = dt.Rows[i]["f3"].ToString().Trim();
                            }
                            if (dt.Rows[i]["f4"].ToString().Trim().Length > 0)
                            {
                                delivery = dt.Rows[i]["f4"].ToString().Trim();
                            }

                            // Suffixing with the row index i keeps parameter names unique across
                            // the batch; skipped rows simply leave gaps such as @projectName2
                            // followed by @projectName4.
                            paramList.Add(new SqlParameter("@projectName" + i, projectName));
                            paramList.Add(new SqlParameter("@staging" + i, staging));
                            paramList.Add(new SqlParameter("@delivery" + i, delivery));
                            paramList.Add(new SqlParameter("@propertyType" + i, dt.Rows[i]["f5"].ToString()));

                            // Text columns go in as parameter names ({0},{2},{3},{4}), while the
                            // project house ID {1} and the 43 numeric cells f6..f48 ({5}..{47})
                            // are written into the SQL text as literals; createDate is set by the
                            // server through GETDATE().
                            sb.Append
                                (string.Format(
 @"INSERT INTO [ProjectExpand_SalesSituationByDay]
                                       ([projectName]           ,[projectHouseID]                                                  ,[staging]          ,[delivery]         ,[propertyType]             ,[sameDaySignArea]                             ,[sameDaySignSet]                             ,[sameDaySignMoney]                           ,[sameDayReturnAgreeSignArea]                   ,[sameDayReturnAgreeSignSet]                      ,[sameDayReturnAgreeSignMonty]                 ,[toSameDayNoSignContractArea]                  ,[toSameDayNoSignContractSet]                  ,[toSameDayNoSignContractMoney]                 ,[sameDayDirectSignContractArea]                ,[sameDayDirectSignContractSet]                 ,[sameDayDirectSignContractMoney]               ,[sameDayAgreementToContractArea]               ,[sameDayAgreementToContractSet]                ,[sameDayAgreementToContractMoney]              ,[sameDayReturnHouseArea]                      ,[sameDayReturnHouseSet]                       ,[sameDayReturnHouseMoney]                     ,[sameDaySellOutHouseArea]                      ,[sameDaySellOutHouseSet]                       ,[sameDaySellOutHouseMoney]                     ,[thisMonthContractArea]                       ,[thisMonthContractSet]                          ,[thisMonthContractMoney]                       ,[thisYearContractArea]                         ,[thisYearContractSet]                          ,[thisYearContractMoney]                        ,[thisMonthAgreeAndDirectContractArea]          ,[thisMonthAgreeAndDirectContractSet]           ,[thisMonthAgreeAndDirectContractMonth]         ,[thisMonthPaymentMoney]                        ,[thisMonthMortgageMoney]                       ,[thisMonthTotal]                               ,[thisYearPaymentMoney]                         ,[thisYearMortgageMoney]                        ,[thisYearTotal]                               ,[unPaymentMoney]                                ,[unMortgageMoney]                              ,[unTotal]                                      ,[createDate] ,[createUserID] ,[title] ,[belongDate]  ,[newProject]                                  ,[thisYearTarget]                                ,[thisYearTargetRatio]                          ,[thisYearBalanceRatio]) 
                                        VALUES  
                                       ({0}   ,{1}   ,{2}  ,{3} ,{4} ,{5} ,{6}  ,{7} ,{8}  ,{9} ,{10} ,{11}  ,{12} ,{13} ,{14} ,{15}  ,{16} ,{17} ,{18}  ,{19} ,{20} ,{21}  ,{22} ,{23} ,{24} ,{25}  ,{26} ,{27} ,{28}  ,{29} ,{30} ,{31}  ,{32} ,{33} ,{34}  ,{35} ,{36} ,{37}  ,{38} ,{39} ,{40}  ,{41} ,{42}  ,{43}  ,GETDATE()    ,@createUserID ,@title  ,@belongDate   ,{44}  ,{45}  ,{46}  ,{47} ) ",
                                       "@projectName" + i,
                                       GetProjectHouseIDByProjectName(projectName.Trim()),
                                       "@staging" + i,
                                       "@delivery" + i,
                                       "@propertyType" + i,
                                       ReturnDefaultValue(dt.Rows[i]["f6"]),
                                       ReturnDefaultValue(dt.Rows[i]["f7"]),
                                       ReturnDefaultValue(dt.Rows[i]["f8"]),
                                       ReturnDefaultValue(dt.Rows[i]["f9"]),
                                       ReturnDefaultValue(dt.Rows[i]["f10"]),
                                       ReturnDefaultValue(dt.Rows[i]["f11"]),
                                       ReturnDefaultValue(dt.Rows[i]["f12"]),
                                       ReturnDefaultValue(dt.Rows[i]["f13"]),
                                       ReturnDefaultValue(dt.Rows[i]["f14"]),
                                       ReturnDefaultValue(dt.Rows[i]["f15"]),
                                       ReturnDefaultValue(dt.Rows[i]["f16"]),
                                       ReturnDefaultValue(dt.Rows[i]["f17"]),
                                       ReturnDefaultValue(dt.Rows[i]["f18"]),
                                       ReturnDefaultValue(dt.Rows[i]["f19"]),
                                       ReturnDefaultValue(dt.Rows[i]["f20"]),
                                       ReturnDefaultValue(dt.Rows[i]["f21"]),
                                       ReturnDefaultValue(dt.Rows[i]["f22"]),
                                       ReturnDefaultValue(dt.Rows[i]["f23"]),
                                       ReturnDefaultValue(dt.Rows[i]["f24"]),
                                       ReturnDefaultValue(dt.Rows[i]["f25"]),
                                       ReturnDefaultValue(dt.Rows[i]["f26"]),
                                       ReturnDefaultValue(dt.Rows[i]["f27"]),
                                       ReturnDefaultValue(dt.Rows[i]["f28"]),
                                       ReturnDefaultValue(dt.Rows[i]["f29"]),
                                       ReturnDefaultValue(dt.Rows[i]["f30"]),
                                       ReturnDefaultValue(dt.Rows[i]["f31"]),
                                       ReturnDefaultValue(dt.Rows[i]["f32"]),
                                       ReturnDefaultValue(dt.Rows[i]["f33"]),
                                       ReturnDefaultValue(dt.Rows[i]["f34"]),
                                       ReturnDefaultValue(dt.Rows[i]["f35"]),
                                       ReturnDefaultValue(dt.Rows[i]["f36"]),
                                       ReturnDefaultValue(dt.Rows[i]["f37"]),
                                       ReturnDefaultValue(dt.Rows[i]["f38"]),
                                       ReturnDefaultValue(dt.Rows[i]["f39"]),
                                       ReturnDefaultValue(dt.Rows[i]["f40"]),
                                       ReturnDefaultValue(dt.Rows[i]["f41"]),
                                       ReturnDefaultValue(dt.Rows[i]["f42"]),
                                       ReturnDefaultValue(dt.Rows[i]["f43"]),
                                       ReturnDefaultValue(dt.Rows[i]["f44"]),
                                       ReturnDefaultValue(dt.Rows[i]["f45"]),
                                       ReturnDefaultValue(dt.Rows[i]["f46"]),
                                       ReturnDefaultValue(dt.Rows[i]["f47"]),
                                       ReturnDefaultValue(dt.Rows[i]["f48"])));
                        }
                    }
                }
            }

            string strSql = "";
            strSql = sb.ToString();
            bool res = false;
            // Executes the whole batch as one command with the accumulated parameter list.
            res = SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, strSql, paramList.ToArray()) > 0 ? true : false;
        }

        /// <summary>
        /// 当字段值为空值时返回默认值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private float ReturnDefaultValue(object obj)
        {
            // Converts a sheet cell to float by delegating to SqlLib.GetFloat; the result is
            // placed directly in the INSERT text.
            return SqlLib.GetFloat(obj);
        }


        /// <summary>
        /// 按页获取分日销售情况列表
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="beginDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <param name="currentPage"></param>
        /// <param name="pageSzie"></param>
        /// <returns></returns>
        public static List<MSalesSituationByDay> GetSalesSituationByDayByPage(string title, DateTime beginDate, DateTime endDate, int currentPage, int pageSzie)
        {
            StringBuilder sb = new StringBuilder();

            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@title",SqlDbType.NVarChar,100),
                new SqlParameter("@beginDate",SqlDbType.DateTime),
                new SqlParameter("@endDate",SqlDbType.DateTime),
                new SqlParameter("@currentPage",SqlDbType.Int),
                new SqlParameter("@pageSize",SqlDbType.Int)
            };
            param[0].Value = title;
            param[1].Value = beginDate;
            param[2].Value = endDate;
            param[3].Value = currentPage;
            param[4].Value = pageSzie;

            // Wraps the filtered rows in a subquery numbered by row_number() over id descending,
            // so newest rows get pos 1, 2, ….
            sb.Append("SELECT * FROM ");
            sb.Append("( ");
            sb.Append("     SELECT\t* , row_number() OVER(ORDER BY id DESC) pos ");
            sb.Append("     FROM\tProjectExpand_SalesSituationByDay ");
            sb.Append("     WHERE\t1\t=\t1\t ");
            // The title filter is applied only when a title is given; otherwise all titles match.
            if (!string.IsNullOrEmpty(title))
            {
                sb.Append("     AND title = @title ");
            }
            // Style 120 turns both sides into 'yyyy-mm-dd' text, dropping the time of day, so the
            // range covers whole days inclusive of endDate's day, and the fixed-width format makes
            // text order equal date order.
            sb.Append("     AND     (CONVERT(VARCHAR(10) ,[belongDate],120)\tBETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");
            sb.Append(") tempTable ");
            // Selects positions in ((page-1)*size, page*size]; e.g. currentPage 3, pageSize 10
            // gives pos 21 through 30.
            sb.Append("WHERE\tpos > (@currentPage - 1) * @pageSize ");
            sb.Append("AND\t\tpos <= @currentPage * @pageSize ");

            // The open reader is handed to MSalesSituationByDay.Init, which builds the returned
            // list from it.
            SqlDataReader dr = SqlHelper.ExecuteReader(PubConnStr, CommandType.Text, sb.ToString(), param);
            return MSalesSituationByDay.Init(dr);
        }


        /// <summary>
        /// 获取分日销售记录总数
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="beginDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <returns></returns>
        public static int GetSalesSituationByDayByCount(string title, DateTime beginDate, DateTime endDate)
        {
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@title",SqlDbType.NVarChar,100),
                new SqlParameter("@beginDate",SqlDbType.DateTime),
                new SqlParameter("@endDate",SqlDbType.DateTime)
            };
            param[0].Value = title;
            param[1].Value = beginDate;
            param[2].Value = endDate;

            // Uses the same optional title filter and day-range condition as the paged query
            // above, so the count matches the rows that paging walks through.
            strSql = "SELECT COUNT(*) FROM ProjectExpand_SalesSituationByDay WHERE 1 = 1 ";
            if (!string.IsNullOrEmpty(title))
            {
                strSql += " AND title = @title ";
            }
            strSql += " AND (CONVERT(VARCHAR(10) ,[belongDate],120)\tBETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) ";
            // ExecuteScalar's COUNT(*) result is turned into an int by going through its string
            // form.
            return int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strSql.ToString(), param).ToString());
        }

        /// <summary>
        /// 删除的销售情况列表
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteSalesSituationByDay(string ids)
        {
            StringBuilder sb = new StringBuilder();

            List<SqlParameter> param = new List<SqlParameter>();

            // ids is a comma-separated list; a null string throws here on Length, and an empty one
            // does nothing.
            if (ids.Length > 0)
            {
                string[] idList = ids.Split(',');
                foreach (string _id in idList)
                {
                    if (_id.Trim().Length > 0)
                    {
                        // Numbering by param.Count instead of the loop position means only
                        // non-blank ids use a number, giving @id0, @id1, … without gaps.
                        string paramName = "@id" + param.Count;
                        sb.Append("DELETE FROM [ProjectExpand_SalesSituationByDay] WHERE id = " + paramName + " ");
                        param.Add(new SqlParameter(paramName, _id.Trim()));
                    }
                }
                // Runs every DELETE in one command, and only when at least one id survived the
                // blank check.
                if (sb.Length > 0)
                    SqlHelper.ExecuteNonQuery(PubConnStr, CommandType.Text, sb.ToString(), param.ToArray());
            }

        }


        /// <summary>
        /// 根据项目名称查询楼盘表ID
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        private int GetProjectHouseIDByProjectName(string projectName)
        {
            int projectHouseID = 0;
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@projectName",SqlDbType.NVarChar,100)
            };
            param[0].Value = projectName;


            // When several products share the name, the one with the highest ID wins.
            strSql = "SELECT TOP 1 [ProjectHouseID] FROM [Knowledge_ProjectProduct] WHERE [ProjectName] = @projectName	ORDER BY ID DESC ";
            DataTable dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql, param).Tables[0];
            // Returns 0 when no product matches; rows stored with 0 are later left out by the
            // projectHouseID > 0 filters and the join in GetSalesSituationByDay.
            if (dt != null && dt.Rows.Count > 0)
            {
                projectHouseID = int.Parse(dt.Rows[0]["ProjectHouseID"].ToString());
            }

            return projectHouseID;
        }


        /// <summary>
        /// 获取分日销售数据
        /// </summary>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endTime">结束日期</param>
        /// <returns></returns>
        public static DataTable GetSalesSituationByDay(DateTime beginDate, DateTime endTime)
        {
            DataTable dt = new DataTable();
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@beginDate",SqlDbType.DateTime),
                new SqlParameter("@endDate",SqlDbType.DateTime)
            };
            param[0].Value = beginDate;
            param[1].Value = endTime;


            // The inner join keeps only rows whose projectHouseID matches a product, adds that
            // product's CityName, and sorts newest belongDate first; the day-range test works as
            // in the paged query.
            strSql = @"SELECT	Knowledge_ProjectProduct.CityName  ,ProjectExpand_SalesSituationByDay.* 
                        FROM	ProjectExpand_SalesSituationByDay ,Knowledge_ProjectProduct 
                        WHERE	ProjectExpand_SalesSituationByDay.projectHouseID = Knowledge_ProjectProduct.ProjectHouseID
                        AND     (CONVERT(VARCHAR(10) ,[belongDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))
                        ORDER	BY	belongDate	DESC";

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql, param).Tables[0];
            return dt;
        }


        /// <summary>
        /// 按页获取分日销售情况列表
        /// </summary>
        /// <param name="beginDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <param name="currentPage"></param>
        /// <param name="pageSzie"></param>
        /// <returns></returns>
        public static DataTable GetSalesSituationByDayByPage(DateTime beginDate, DateTime endDate, int currentPage, int pageSzie)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@beginDate",SqlDbType.DateTime),
                new SqlParameter("@endDate",SqlDbType.DateTime),
                new SqlParameter("@currentPage",SqlDbType.Int),
                new SqlParameter("@pageSize",SqlDbType.Int)
            };
            param[0].Value = beginDate;
            param[1].Value = endDate;
            param[2].Value = currentPage;
            param[3].Value = pageSzie;

            sb.Append("SELECT * FROM ");
            sb.Append("( ");
            sb.Append("     SELECT\t* , row_number() OVER(ORDER BY id DESC) pos ");
            sb.Append("     FROM\tProjectExpand_SalesSituationByDay ");
            sb.Append("     WHERE\t1\t=\t1\t ");
            // Unlike the title-based overload, this paging query drops rows whose project name
            // found no product (stored as 0).
            sb.Append("     AND     projectHouseID  >   0 ");
            sb.Append("     AND     (CONVERT(VARCHAR(10) ,[belongDate],120)\tBETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120))  ");
            sb.Append(") tempTable ");
            sb.Append("WHERE\tpos > (@currentPage - 1) * @pageSize ");
            sb.Append("AND\t\tpos <= @currentPage * @pageSize ");


            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, sb.ToString(), param).Tables[0];
            
            return dt;
        }


        /// <summary>
        /// 获取分日销售记录总数
        /// </summary>
        /// <param name="beginDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <returns></returns>
        public static int GetSalesSituationByDayByCount(DateTime beginDate, DateTime endDate)
        {
            int totalCount = 0;
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]
            {
                new SqlParameter("@beginDate",SqlDbType.DateTime),
                new SqlParameter("@endDate",SqlDbType.DateTime)
            };
            param[0].Value = beginDate;
            param[1].Value = endDate;

            strSql = "SELECT COUNT(*) FROM ProjectExpand_SalesSituationByDay WHERE 1 = 1 ";
            // Mirrors the projectHouseID > 0 and day-range filters of the DataTable paging
            // overload, so the two are used together.
            strSql += " AND projectHouseID  >   0 ";
            strSql += " AND (CONVERT(VARCHAR(10) ,[belongDate],120)	BETWEEN CONVERT(CHAR(10), @beginDate ,120) AND CONVERT(CHAR(10), @endDate ,120)) ";
            totalCount = int.Parse(SqlHelper.ExecuteScalar(PubConnStr, CommandType.Text, strSql, param).ToString());
            return totalCount;
        }



        /// <summary>
        /// 根据項目Id周边楼盘数量
        /// </summary>
        /// <param name="ProjectHouseID"></param>
        /// <returns></returns>
        public static DataTable GetProjectProductArea(int ProjectHouseID)
        {
            DataTable dt = new DataTable();
            string strSql = "";

            SqlParameter[] param = new SqlParameter[]{
                new SqlParameter("@ProjectHouseID",SqlDbType.Int,4)
            };
            param[0].Value = ProjectHouseID;

            // Finds the city of the newest product with the given ProjectHouseID and counts all
            // products in that city; the table is empty if the ID is unknown.
            strSql = @"SELECT CityName ,COUNT(ID) AS total FROM Knowledge_ProjectProduct WHERE CityName =
                        (
	                        SELECT TOP 1 CityName FROM Knowledge_ProjectProduct WHERE ProjectHouseID = @ProjectHouseID ORDER BY ID DESC
                        )
                        GROUP	BY	CityName";

            dt = SqlHelper.ExecuteDataset(PubConnStr, CommandType.Text, strSql, param).Tables[0];
            return dt;
        }
    }
}
