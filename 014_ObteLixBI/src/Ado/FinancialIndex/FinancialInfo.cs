/*
 * Builds MDX query text against the FinancialIndex cube for the PreAmount and RealAmount measures,
 * broken down by index type, subject, period and optionally department. It also runs monthly
 * average headcount lookups against SQL Server. Each MDX method assembles its statement in a
 * StringBuilder from the summary date's year and month. It passes the text with a new DataTable to
 * ObteLix.BI.Base.DataSource.Query and wraps the filled table in an NSList of BudgetEntity or
 * FinancialEntity. The headcount methods call a stored procedure or run a SQL aggregate instead,
 * and reduce the first result row to an int. No method reads or writes fields, so each call
 * depends only on its arguments.
 */
using System;
using System.Text;
using COSystemLib.Base;
using ObteLix.BI.Base;
using ObteLix.BI.Entity;
using System.Data;
using System.Data.SqlClient;

namespace ObteLix.BI.Ado.FinancialIndex
{
    public class FinancialInfo :BIBase
    {
        /// <summary>
        /// Returns rows for the index types kept by the filtered set, each with six calculated
        /// measures: cumulative, current-year and prior-year totals of RealAmount up to the summary
        /// month, and cumulative, current-year and prior-year totals of PreAmount through December.
        /// For summaryDate 2024-03-15, T_RealAmount spans all periods to 2024-03, C_RealAmount
        /// 2024-01 to 2024-03 and P_RealAmount 2023-01 to 2023-03. T_PreAmount spans all periods to
        /// 2024-12, C_PreAmount 2024-01 to 2024-12 and P_PreAmount 2023-01 to 2023-12.
        /// </summary>
        public COSystemLib.Base.NSList <ObteLix.BI.Entity.BudgetEntity> QueryFinancialInfo(DateTime summaryDate, string departmentId, int indexType)
        {
            // Only the year and month of this string are used below: splitting on '-' gives the
            // year at [0] and the two-digit month at [1], e.g. 2024-03-15 gives "2024" and "03".
            string strSummaryDate = summaryDate.ToString("yyyy-MM-dd");
            // Supplies only the year for the P_ measures; AddYears(-1) on 29 February lands on 28
            // February, and the day is dropped anyway.
            string strSummaryDate_pre = summaryDate.AddYears(-1).ToString("yyyy-MM-dd");
            StringBuilder sb = new StringBuilder();
            sb.Append("WITH \r\n");

            #region  构建SET集合
            // Named set used as the rows axis: it filters the IndexType level members with a VBA
            // InStr test, through the vbamdx library, on each member name against the decimal text
            // of indexType.
            sb.Append("SET [IndexType] AS\r\n");
            sb.Append("FILTER(\r\n");
            sb.Append("     [Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.AppendFormat("     vbamdx!INSTR([Dim_FI_SubjectName].[IndexType].CURRENTMEMBER.Name,'{0}',1 >= 1 )\r\n",indexType);
            sb.Append(")\r\n");
            #endregion

            #region 累计实际金额 创建计算成员[真6]: T_RealAmount
            sb.Append("member [Measures].[T_RealAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            sb.Append("(null: \r\n");
            // SummaryDate keys are first-of-month timestamps, so the summary date is reduced to
            // day 01 of its month. The null lower bound starts the range at the first member.
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00] \r\n", strSummaryDate.Split('-')[0], strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                // The department member goes inside the same parenthesised expression as the date
                // range, narrowing the aggregate. Any ] in the id is doubled because ] ends an MDX
                // bracketed key.
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            #region 当年实际金额 创建计算成员[真1]: C_RealAmount
            sb.Append("member [Measures].[C_RealAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            // The range starts in January of the summary year and ends at the summary month,
            // giving year-to-date actuals.
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", DateTime.Parse(strSummaryDate).Year);
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00] \r\n", strSummaryDate.Split('-')[0], strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            #region 上年实际金额 创建计算成员[真2]: P_RealAmount
            sb.Append("member [Measures].[P_RealAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", DateTime.Parse(strSummaryDate_pre).Year);
            // The year comes from the prior-year string but the month from the current one, so the
            // window covers the same months one year back, e.g. 2023-01 to 2023-03 for a 2024-03
            // summary.
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00] \r\n", strSummaryDate_pre.Split('-')[0], strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            #region 累计预算金额 创建计算成员‘’[洗真6]‘’: T_PreAmount 
            sb.Append("member [Measures].[T_PreAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            sb.Append("(null: \r\n");
            // PreAmount totals run through December of the summary year whatever the summary month
            // is.
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-12-01T00:00:00] \r\n", DateTime.Parse(strSummaryDate).Year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[PreAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            #region  当年预算金额 创建‘’[洗真1]‘’: C_PreAmount
            // Full-year PreAmount for the summary year, January through December.
            sb.Append("member [Measures].[C_PreAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",DateTime.Parse(strSummaryDate).Year); //begin
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-12-01T00:00:00] \r\n",DateTime.Parse(strSummaryDate).Year); //end
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[PreAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            #region 上年预算金额 创建计算成员‘’[洗真2]‘’: P_PreAmount
            sb.Append("member [Measures].[P_PreAmount] as \r\n");
            sb.Append("Aggregate(\r\n");
            // The same full-year window, shifted back one year.
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", DateTime.Parse(strSummaryDate_pre).Year);
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-12-01T00:00:00] \r\n",DateTime.Parse(strSummaryDate_pre).Year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }
            sb.Append("),\r\n");
            sb.Append("[Measures].[PreAmount]\r\n");
            sb.Append(")\r\n");
            #endregion

            // All six calculated members form the columns. The rows are the filtered IndexType
            // set, and non empty drops index types whose cells are all empty.
            sb.Append("select {\r\n");
            sb.Append("[Measures].[T_RealAmount],\r\n");
            sb.Append("[Measures].[C_RealAmount],\r\n");
            sb.Append("[Measures].[P_RealAmount],\r\n");

            sb.Append("[Measures].[T_PreAmount],\r\n");
            sb.Append("[Measures].[C_PreAmount],\r\n");
            sb.Append("[Measures].[P_PreAmount]\r\n");

            sb.Append("} on columns,non empty{(\r\n");
            sb.Append("[IndexType]\r\n");
            sb.Append(")} on rows\r\n");
            sb.Append("from [FinancialIndex]\r\n");
            // In MDX, unary minus on a set gives its complement, so the slicer keeps every
            // ValidDateTime month except the 1990-01-01 member. Every MDX query in this class uses
            // the same slicer.
            sb.Append("where -{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}\r\n");
            
           
            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            // The filled table is handed whole to the NSList constructor, whose result is
            // returned; no rows are inspected here.
            NSList<BudgetEntity> entitys = new NSList<BudgetEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 财务指标
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryFinancialInfo(DateTime summaryDate, string departmentId)
        {
            // Returns PreAmount and RealAmount per index type, subject code, subject name,
            // PK_DateTime member and SummaryDate month, from the earliest period through the
            // summary month (everything up to 2024-03 for 2024-03-15). The levels are cross-joined
            // inside one tuple, and non empty removes combinations with no value in either
            // measure.
            string strSummaryDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder sb = new StringBuilder();
            sb.Append("select{\r\n");
            sb.Append("[Measures].[PreAmount],\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append("} on columns,\r\n");
            sb.Append("non empty{(\r\n");
            sb.Append("[Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectCode].[SubjectCode],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectName].[SubjectName],\r\n");
            sb.Append("[Dim_Global_DateTime].[PK_DateTime].[PK_DateTime],\r\n");
            sb.Append("(null\r\n");
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate] .&[{0}-{1}-01T00:00:00])\r\n",strSummaryDate.Split('-')[0],strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                // The department tuple joins the cross-join as one more element and narrows the
                // rows to that department. Any ] in the id is doubled for the MDX key.
                sb.AppendFormat(",([Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}])\r\n",departmentId.Replace("]", "]]"));
            }
            sb.Append(")}on rows\r\n");
            sb.Append("from [FinancialIndex] \r\n");
            sb.Append("where\r\n");
            sb.Append("-{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}");

            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 财务指标
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryFinancialInfo(DateTime summaryDate, string departmentId,string indexType)
        {
            // Same row layout as the two-argument overload, but the IndexType level is replaced by
            // a named set filtered on the indexType text.
            string strSummaryDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder sb = new StringBuilder();

            sb.Append("with\r\n");
            #region  构建SET集合
            sb.Append("SET [IndexType] AS\r\n");
            sb.Append("FILTER(\r\n");
            sb.Append("    [Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            // A null indexType is treated as empty text, and single quotes are doubled so the
            // value stays inside the quoted MDX string literal.
            sb.AppendFormat("vbamdx!INSTR([Dim_FI_SubjectName].[IndexType].CURRENTMEMBER.Name,'{0}',1 >= 1 )\r\n", (indexType ?? string.Empty).Replace("'", "''"));
            sb.Append(")\r\n");
            #endregion

            sb.Append("select{\r\n");
            sb.Append("[Measures].[PreAmount],\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append("} on columns,\r\n");
            sb.Append("non empty{(\r\n");
            sb.Append("[IndexType],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectCode].[SubjectCode],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectName].[SubjectName],\r\n");
            sb.Append("[Dim_Global_DateTime].[PK_DateTime].[PK_DateTime],\r\n");
            sb.Append("(null\r\n");
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate] .&[{0}-{1}-01T00:00:00])\r\n", strSummaryDate.Split('-')[0], strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",([Dim_Global_Department].[DepartmentID].[DepartmentID].&[{0}])\r\n",departmentId.Replace("]", "]]"));
            }
            sb.Append(")}on rows\r\n");
            sb.Append("from [FinancialIndex] \r\n");
            sb.Append("where\r\n");
            sb.Append("-{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}\r\n");

            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 当年预测成本
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryCurYearPreMoney(DateTime summaryDate)
        {
            // Returns PreAmount per index type, subject and SummaryDate month for January to
            // December of the summary year. Only summaryDate.Year is read, so 2024-03-15 and
            // 2024-11-30 produce identical queries. No department filter is applied.
            StringBuilder sb = new  StringBuilder();
            sb.Append("select{\r\n");
            sb.Append("[Measures].[PreAmount]\r\n");
            sb.Append("} on columns,\r\n");
            sb.Append("non empty{(\r\n");
            sb.Append("[Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectCode].[SubjectCode],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectName].[SubjectName],\r\n");
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate] .&[{0}-01-01T00:00:00]\r\n",summaryDate.Year);
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate] .&[{0}-12-01T00:00:00])\r\n",summaryDate.Year);
            sb.Append(")}on rows\r\n");
            sb.Append("from [FinancialIndex] \r\n");
            sb.Append("where\r\n");
            sb.Append("-{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}\r\n");

            DataTable dataTable =new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 年度预测成本
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryTotalPreMoney(DateTime summaryDate)
        {
            // Like QueryCurYearPreMoney, but the range starts at null, so it covers every
            // SummaryDate member up to December of the summary year, e.g. all periods through
            // 2024-12 for any date in 2024.
            StringBuilder sb = new StringBuilder();
            sb.Append("select{\r\n");
            sb.Append("[Measures].[PreAmount]\r\n");
            sb.Append("} on columns,\r\n");
            sb.Append("non empty{(\r\n");
            sb.Append("[Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectCode].[SubjectCode],\r\n");
            sb.Append("[Dim_FI_SubjectName].[SubjectName].[SubjectName],\r\n");
            sb.AppendFormat("(null\r\n", summaryDate.Year);
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate] .&[{0}-12-01T00:00:00])\r\n", summaryDate.Year);
            sb.Append(")}on rows\r\n");
            sb.Append("from [FinancialIndex] \r\n");
            sb.Append("where\r\n");
            sb.Append("-{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}\r\n");

            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 历史总累计实际
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryHistoryTotalReal(DateTime summaryDate, string departmentId)
        {
            // Returns RealAmount per SummaryDate month up to the summary month, crossed with every
            // index type and every calendar Year member. NON EMPTY sits on the columns axis only,
            // so the rows set is not pruned of empty combinations.
            string strSummaryDate = summaryDate.ToString("yyyy-MM-dd");
            DateTime begin = summaryDate.AddYears(-5);
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT NON EMPTY\r\n");
            sb.Append("{\r\n");
            sb.Append("[Measures].[RealAmount]\r\n");
            sb.Append("} ON COLUMNS,\r\n");
            sb.Append("{(\r\n");
            // For 2024-03-15 the range ends at the 2024-03-01 member and is cross-joined with the
            // index type and year levels that follow.
            sb.AppendFormat("null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n", strSummaryDate.Split('-')[0],strSummaryDate.Split('-')[1]);
            sb.Append("[Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.Append("[Dim_Global_DateTime].[Year].[Year]\r\n");
            if (!string.IsNullOrEmpty(departmentId))
            {
                // The department member is written as DepartmentID.&[id] and appended to the same
                // cross-join tuple, with any ] doubled.
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].&[{0}]",departmentId.Replace("]", "]]"));
            }
            sb.Append(")} ON ROWS\r\n");
            sb.Append("FROM [FinancialIndex]\r\n");
            sb.Append("where\r\n");
            sb.Append("-{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}");
            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 指定年度金额
        /// </summary>
        public COSystemLib.Base.NSList<FinancialEntity> QueryHistoryTotalReal(DateTime summaryDate, int indexType, string departmentId)
        {
            // Returns RealAmount by SummaryDate month and filtered index type, from January five
            // years before the summary year up to the summary month. The index type filter uses
            // the decimal text of indexType, as in the int overload of QueryFinancialInfo.
            string strSummaryDate = summaryDate.ToString("yyyy-MM-dd");
            DateTime begin = summaryDate.AddYears(-5);//查询5年
            StringBuilder sb = new StringBuilder();
            sb.Append("WITH \r\n");

            #region  构建SET集合
            sb.Append("SET [IndexType] AS\r\n");
            sb.Append("FILTER(\r\n");
            sb.Append("     [Dim_FI_SubjectName].[IndexType].[IndexType],\r\n");
            sb.AppendFormat("     vbamdx!INSTR([Dim_FI_SubjectName].[IndexType].CURRENTMEMBER.Name,'{0}',1 >= 1 )\r\n", indexType);
            sb.Append(")\r\n");
            #endregion


            sb.Append("SELECT non empty{\r\n");
            sb.Append("[Measures].[RealAmount]} ON COLUMNS,{(\r\n");
            // The window starts in January of begin's year. For 2024-03-15, begin is 2019-03-15,
            // so the months run from 2019-01 to 2024-03.
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n",begin.Year);
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],[IndexType]\r\n",strSummaryDate.Split('-')[0], strSummaryDate.Split('-')[1]);
            if (!string.IsNullOrEmpty(departmentId))
            {
                sb.AppendFormat(",[Dim_Global_Department].[DepartmentID].&[{0}]", departmentId.Replace("]", "]]"));
            }

            sb.Append(")} ON ROWS\r\n");
            sb.Append("FROM [FinancialIndex]\r\n");
            sb.Append("where -{([Dim_Global_ValidDateTime].[DateMonth].&[1990-01-01T00:00:00])}\r\n");
            DataTable dataTable = new DataTable();
            ObteLix.BI.Base.DataSource.Query(sb.ToString(), dataTable);
            NSList<FinancialEntity> entitys = new NSList<FinancialEntity>(dataTable);
            return entitys;
        }

        /// <summary>
        /// 平均人数
        /// </summary>
        public int QueryAvgEmployee(DateTime summaryDate)
        {
            // Passes 1 January of the summary year and the summary date as strings to
            // HR_QueryAvgEmployeeNumber. It returns the first cell of the first row converted with
            // CNullToInt, or 0 when the procedure yields no rows.
            int totalMonth = 0;//总参与月份
            ParameterList parameter = new ParameterList();
            // VarChar size 10 matches the ten characters of a yyyy-MM-dd value such as
            // "2024-01-01".
            parameter.addParameter("@BeginDate", SqlDbType.VarChar, 10, summaryDate.Year + "-01-01");
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 10, summaryDate.ToString("yyyy-MM-dd"));
            DataTable dataTable = new DataTable();
            ReturnCode code = COSystemLib.DataSource.RunProc("HR_QueryAvgEmployeeNumber", parameter, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                totalMonth = PublicFuction.CNullToInt(dataTable.Rows[0][0]);
            }
            return totalMonth;
        }

        /// <summary>
        /// 平均人数
        /// </summary>
        public int QueryAvgEmployee(string beginYear, DateTime summaryDate)
        {
            // Same procedure call with a caller-supplied start year, concatenated as given:
            // beginYear "2020" yields "2020-01-01".
            int totalMonth = 0;//总参与月份
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@BeginDate", SqlDbType.VarChar, 10, beginYear + "-01-01");
            parameter.addParameter("@EndDate", SqlDbType.VarChar, 10, summaryDate.ToString("yyyy-MM-dd"));
            DataTable dataTable = new DataTable();
            ReturnCode code = COSystemLib.DataSource.RunProc("HR_QueryAvgEmployeeNumber", parameter, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                totalMonth = PublicFuction.CNullToInt(dataTable.Rows[0][0]);
            }
            return totalMonth;
        }

        /// <summary>
        /// 平均人数
        /// </summary>
        public int QueryAvgEmployee(DateTime beginDate, DateTime endDate)
        {
            // Averages the monthly AvgMonth values in Cal_Global_AvgEmployeeNumber over the months
            // from beginDate to endDate, both inclusive, by querying the table directly instead of
            // calling the stored procedure.
            int totalMonth = 0;//总参与月份
            decimal sum =0;
            int count = 0;
            // CONVERT style 120 truncated to VARCHAR(7) gives yyyy-mm, so rows are compared by
            // month text and day parts are ignored. The second column counts months inclusively:
            // 2024-01-10 to 2024-06-20 gives DATEDIFF 5, plus 1, which is 6.
            string from = string.Format("SELECT SUM(AvgMonth),(DATEDIFF(month,'{2}','{3}') + 1 ) FROM Cal_Global_AvgEmployeeNumber WHERE CONVERT(VARCHAR(7),SummaryDate,120) >= '{0}' AND CONVERT(VARCHAR(7),SummaryDate,120) <= '{1}'",
                                         beginDate.ToString("yyyy-MM"),endDate.ToString("yyyy-MM"),beginDate.ToString("yyyy-MM-dd"),endDate.ToString("yyyy-MM-dd"));
            DataTable dataTable = new DataTable();
            // A new connection from SysConfig.DwConnectionString is built on each call and passed
            // with no parameter list, because all values are formatted into the SQL text.
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conn, from, null, dataTable);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                sum = PublicFuction.CNullToDec(dataTable.Rows[0][0]);
                count = PublicFuction.CNullToInt(dataTable.Rows[0][1]);
                // The cast applies to sum before the division, so this is integer division after
                // truncation. Sum 600.9 over 6 months gives 600 / 6 = 100, and 605 over 6 also
                // gives 100.
                totalMonth = (int)sum / count;
            }
            return totalMonth;
        }
        
    }
}
