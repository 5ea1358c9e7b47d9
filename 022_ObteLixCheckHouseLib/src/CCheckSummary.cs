/*
 * Produces check-status statistics for a check plan by calling stored procedures through the
 * inherited DataSource and turning each result row into a CCheckSummaryBase. Each method builds a
 * ParameterList of typed SqlParameters and runs one procedure into a DataTable. Rows are read only
 * when the returned code is 0, so a non-zero code gives the same result as an empty table.
 * ListSummary, ListClassSummary and ListProblemSummary append a final total row marked with -9,
 * whose count is the sum of the other rows, so that row is present even when nothing was read.
 * ListHistorySummary and ListCheckStatusClassSummary return only the procedure rows.
 */
namespace ObteLix.CheckHouseLib
{
    using COSystemLib;
    using COSystemLib.Base;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public class CCheckSummary : CBase
    {
        /// <summary>
        /// Lists counts per check result for the plan, followed by a total row.
        /// </summary>
        public List<CCheckSummaryBase> ListSummary(long checkPlanID)
        {
            ParameterList parameterList = new ParameterList();
            SqlParameter parameter = new SqlParameter("@CheckPlanID", SqlDbType.BigInt) {
                Value = checkPlanID
            };
            parameterList.addParameter(parameter);
            // Running sum of ICount over all read rows, used for the total row.
            long num = 0L;
            CCheckSummaryBase item = null;
            DataTable table = new DataTable();
            List<CCheckSummaryBase> list = new List<CCheckSummaryBase>();
            // On a non-zero code the loop is skipped, and the list ends up holding only the total
            // row with count 0.
            ReturnCode code = DataSource.RunProc("CheckStatusSummary", parameterList, table);
            if (code.Code == 0)
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        item = new CCheckSummaryBase();
                        item.Result = row["Result"].ToString();
                        // ICount must parse as a whole number; a DBNull or non-numeric value makes
                        // long.Parse throw, and the whole call fails.
                        item.ICount = long.Parse(row["ICount"].ToString());
                        item.ResultText = row["ResultText"].ToString();
                        num += item.ICount;
                        list.Add(item);
                    }
                }
            }
            // The total row carries Result "-9" and ResultText "总计" ("total"). For example, rows
            // with counts 3 and 5 give a total row with ICount 8.
            item = new CCheckSummaryBase();
            item.Result = "-9";
            item.ICount = num;
            item.ResultText = "总计";
            item.ICount = num;
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Counts per check class for the plan within the date range, followed by a total row with
        /// CheckClassID -9.
        /// </summary>
        public List<CCheckSummaryBase> ListClassSummary(long checkPlanID, DateTime beginDate, DateTime endDate)
        {
            ParameterList parameterList = new ParameterList();
            SqlParameter parameter = new SqlParameter("@CheckPlanID", SqlDbType.BigInt) {
                Value = checkPlanID
            };
            SqlParameter parameter2 = new SqlParameter("@BeginDate", SqlDbType.DateTime) {
                Value = beginDate
            };
            SqlParameter parameter3 = new SqlParameter("@EndDate", SqlDbType.DateTime) {
                Value = endDate
            };
            parameterList.addParameter(parameter);
            parameterList.addParameter(parameter2);
            parameterList.addParameter(parameter3);
            long num = 0L;
            CCheckSummaryBase item = null;
            DataTable table = new DataTable();
            List<CCheckSummaryBase> list = new List<CCheckSummaryBase>();
            ReturnCode code = DataSource.RunProc("CheckStatusSummaryByClassItem", parameterList, table);
            if (code.Code == 0)
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        item = new CCheckSummaryBase();
                        // The CheckClassId column must be numeric, since it is parsed as a long.
                        item.CheckClassID = long.Parse(row["CheckClassId"].ToString());
                        item.ICount = long.Parse(row["ICount"].ToString());
                        item.ClassName = row["ClassName"].ToString();
                        num += item.ICount;
                        list.Add(item);
                    }
                }
            }
            item = new CCheckSummaryBase();
            item.CheckClassID = -9L;
            item.ICount = num;
            item.ClassName = "总计";
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Counts grouped by DoResult for the plan, the date range and the class-type filter,
        /// followed by a total row.
        /// </summary>
        public List<CCheckSummaryBase> ListProblemSummary(long checkPlanID, DateTime beginDate, DateTime endDate, string classType)
        {
            ParameterList parameterList = new ParameterList();
            SqlParameter parameter = new SqlParameter("@CheckPlanID", SqlDbType.BigInt) {
                Value = checkPlanID
            };
            SqlParameter parameter2 = new SqlParameter("@BeginDate", SqlDbType.DateTime) {
                Value = beginDate
            };
            SqlParameter parameter3 = new SqlParameter("@EndDate", SqlDbType.DateTime) {
                Value = endDate
            };
            // classType is sent as a varchar parameter declared with size 800.
            SqlParameter parameter4 = new SqlParameter("@ClassType", SqlDbType.VarChar, 800) {
                Value = classType
            };
            parameterList.addParameter(parameter);
            parameterList.addParameter(parameter2);
            parameterList.addParameter(parameter3);
            parameterList.addParameter(parameter4);
            long num = 0L;
            CCheckSummaryBase item = null;
            DataTable table = new DataTable();
            List<CCheckSummaryBase> list = new List<CCheckSummaryBase>();
            ReturnCode code = DataSource.RunProc("CheckStatusProblemSummary", parameterList, table);
            if (code.Code == 0)
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        item = new CCheckSummaryBase();
                        item.Result = row["DoResult"].ToString();
                        // ResultText is left empty on these rows, so only Result identifies them.
                        item.ResultText = "";
                        item.ICount = long.Parse(row["ICount"].ToString());
                        num += item.ICount;
                        list.Add(item);
                    }
                }
            }
            // This total row fills ClassName rather than ResultText, so ResultText stays null on
            // it.
            item = new CCheckSummaryBase();
            item.Result = "-9";
            item.ClassName = "总计";
            item.ICount = num;
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Returns a series of result counts for the plan, with the columns read chosen by
        /// optionType. No total row is added here.
        /// </summary>
        public List<CCheckSummaryBase> ListHistorySummary(long checkPlanID, DateTime beginDate, DateTime endDate, EnumCheckStatusHistoryOptions optionType)
        {
            ParameterList parameterList = new ParameterList();
            SqlParameter parameter = new SqlParameter("@CheckPlanID", SqlDbType.BigInt) {
                Value = checkPlanID
            };
            SqlParameter parameter2 = new SqlParameter("@BeginDate", SqlDbType.DateTime) {
                Value = beginDate
            };
            SqlParameter parameter3 = new SqlParameter("@EndDate", SqlDbType.DateTime) {
                Value = endDate
            };
            // optionType is sent as @Type, and the same value chooses below which columns are read
            // from the result.
            SqlParameter parameter4 = new SqlParameter("@Type", SqlDbType.TinyInt, 8) {
                Value = optionType
            };
            parameterList.addParameter(parameter);
            parameterList.addParameter(parameter2);
            parameterList.addParameter(parameter3);
            parameterList.addParameter(parameter4);
            CCheckSummaryBase item = null;
            DataTable table = new DataTable();
            List<CCheckSummaryBase> list = new List<CCheckSummaryBase>();
            ReturnCode code = DataSource.RunProc("CheckStatusHistorySummary", parameterList, table);
            if (code.Code == 0)
            {
                if (table.Rows.Count > 0)
                {
                    // Each case reads a different set of columns. An option not listed here leaves
                    // the list empty even when rows came back.
                    switch (optionType)
                    {
                        // By-day rows carry every date, week and month column, and X_Name is the
                        // date in the current culture's short date format.
                        case EnumCheckStatusHistoryOptions.按日查询:
                            foreach (DataRow row in table.Rows)
                            {
                                item = new CCheckSummaryBase();
                                item.SpecDate = DateTime.Parse(row["SpecDate"].ToString());
                                item.WeekName = row["WeekName"].ToString();
                                item.WeekNo = int.Parse(row["WeekNo"].ToString());
                                item.Year = int.Parse(row["Year"].ToString());
                                item.Month = int.Parse(row["Month"].ToString());
                                item.BeginDate = DateTime.Parse(row["BeginDate"].ToString());
                                item.EndDate = DateTime.Parse(row["EndDate"].ToString());
                                item.Result9 = row["Result9"].ToString();
                                item.Result0 = row["Result0"].ToString();
                                item.Result1 = row["Result1"].ToString();
                                item.Result2 = row["Result2"].ToString();
                                // Result is the sum of the four text counts, stored again as text:
                                // "1", "2", "0" and "4" give "7". Each count must parse as a long
                                // or the call throws.
                                item.Result = ((((long.Parse(item.Result9) + long.Parse(item.Result0)) + long.Parse(item.Result1)) + long.Parse(item.Result2))).ToString();
                                item.X_Name = item.SpecDate.ToShortDateString();
                                list.Add(item);
                            }
                            break;

                        // By-week rows read only the week number and range, and X_Name is the week
                        // number alone.
                        case EnumCheckStatusHistoryOptions.按周查询:
                            foreach (DataRow row in table.Rows)
                            {
                                item = new CCheckSummaryBase();
                                item.WeekNo = int.Parse(row["WeekNo"].ToString());
                                item.BeginDate = DateTime.Parse(row["BeginDate"].ToString());
                                item.EndDate = DateTime.Parse(row["EndDate"].ToString());
                                item.Result9 = row["Result9"].ToString();
                                item.Result0 = row["Result0"].ToString();
                                item.Result1 = row["Result1"].ToString();
                                item.Result2 = row["Result2"].ToString();
                                item.Result = ((((long.Parse(item.Result9) + long.Parse(item.Result0)) + long.Parse(item.Result1)) + long.Parse(item.Result2))).ToString();
                                item.X_Name = item.WeekNo.ToString();
                                list.Add(item);
                            }
                            break;

                        // By-month rows read year and month, and X_Name joins them with a dash
                        // without zero padding, so month 5 appears as "-5" rather than "-05".
                        case EnumCheckStatusHistoryOptions.按月查询:
                            foreach (DataRow row in table.Rows)
                            {
                                item = new CCheckSummaryBase();
                                item.Year = int.Parse(row["Year"].ToString());
                                item.Month = int.Parse(row["Month"].ToString());
                                item.Result9 = row["Result9"].ToString();
                                item.Result0 = row["Result0"].ToString();
                                item.Result1 = row["Result1"].ToString();
                                item.Result2 = row["Result2"].ToString();
                                item.Result = ((((long.Parse(item.Result9) + long.Parse(item.Result0)) + long.Parse(item.Result1)) + long.Parse(item.Result2))).ToString();
                                item.X_Name = item.Year.ToString() + "-" + item.Month.ToString();
                                list.Add(item);
                            }
                            break;

                        // By-year rows read only Year and the counts, and X_Name is the year.
                        case EnumCheckStatusHistoryOptions.按年查询:
                            foreach (DataRow row in table.Rows)
                            {
                                item = new CCheckSummaryBase();
                                item.Year = int.Parse(row["Year"].ToString());
                                item.Result9 = row["Result9"].ToString();
                                item.Result0 = row["Result0"].ToString();
                                item.Result1 = row["Result1"].ToString();
                                item.Result2 = row["Result2"].ToString();
                                item.Result = ((((long.Parse(item.Result9) + long.Parse(item.Result0)) + long.Parse(item.Result1)) + long.Parse(item.Result2))).ToString();
                                item.X_Name = item.Year.ToString();
                                list.Add(item);
                            }
                            break;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Counts per company type for the plan and date range. CompanyType goes into ResultText
        /// and Count into ICount, and no total row is added.
        /// </summary>
        public List<CCheckSummaryBase> ListCheckStatusClassSummary(long checkPlanID, DateTime beginDate, DateTime endDate)
        {
            ParameterList parameterList = new ParameterList();
            SqlParameter parameter = new SqlParameter("@CheckPlanID", SqlDbType.BigInt) {
                Value = checkPlanID
            };
            SqlParameter parameter2 = new SqlParameter("@BeginDate", SqlDbType.DateTime) {
                Value = beginDate
            };
            SqlParameter parameter3 = new SqlParameter("@EndDate", SqlDbType.DateTime) {
                Value = endDate
            };
            parameterList.addParameter(parameter);
            parameterList.addParameter(parameter2);
            parameterList.addParameter(parameter3);
            CCheckSummaryBase item = null;
            DataTable table = new DataTable();
            List<CCheckSummaryBase> list = new List<CCheckSummaryBase>();
            ReturnCode code = DataSource.RunProc("CheckStatusClassSummary", parameterList, table);
            if (code.Code == 0)
            {
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        item = new CCheckSummaryBase();
                        item.ResultText = row["CompanyType"].ToString();
                        item.ICount = long.Parse(row["Count"].ToString());
                        list.Add(item);
                    }
                }
            }
            return list;
        }
    }
}
