/*
 * Reads headcount, resignation-rate, satisfaction, income and wage figures from Fact_BT_Info for
 * BI charts. It counts only rows whose task in BPM_Decision_DataFillIn has ItemStatus 2 and whose
 * DepartmentID is in the DepartmentRight list that the class inherits from BaseDao. Each query
 * method builds a SQL string, binds the year (and sometimes a department or report type) through
 * ParameterList, fills a DataTable via DataSource.Query and maps the rows into BTInfoEntity
 * objects. The year-over-year methods return a BlockIndexEntity with current and previous values,
 * either from two calls to a single-year method or from one TOP 2 query split by position. Many
 * queries join a subquery that finds the latest SummaryMonthDate per SummaryDate, so the sums
 * cover one monthly snapshot rather than every month. Rates are multiplied by 100 before they are
 * returned, and caller-supplied report-type lists pass through SafeIdList before they go into the
 * SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Pages.NewBI;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Design;
using ObteLix.BI.NewBI.Entity;

namespace ObteLix.BI.NewBI.Dao
{
    /// <summary>
    /// Declares no fields of its own. Every method creates its own ParameterList and DataTable, so
    /// the methods can be called in any order. All of them read DepartmentRight and DataSource from
    /// BaseDao, and DepartmentRight is concatenated into each query as the body of an IN list.
    /// </summary>
    public class BTIndexDao : BaseDao
    {
        /// <summary>
        /// 人员流失率
        /// </summary>
        /// <returns></returns>
        public BTInfoEntity GetResignationRateNew(int year)
        {
            // Averages ResignationRate per SummaryDate in the given year for report types 1 and 3
            // and skips rows with a zero rate. The inner subquery picks, for each SummaryDate, the
            // newest SummaryMonthDate among approved rows across all departments and report types.
            // The join back then keeps only the rows of that month: if a SummaryDate has March and
            // June snapshots, only the June rows are averaged.
            string strSql = @"SELECT AVG(a.ResignationRate) AS ResignationRate,a.SummaryDate
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN (
                                SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
                                FROM Fact_BT_Info a
                                INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                                WHERE b.ItemStatus = 2
                                GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ResignationRate <> 0 
                            AND c.ItemStatus = 2
                            AND a.ReportType in(1,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            // DataSource.Query fills this DataTable in place. The year is bound as an Int
            // parameter with size 0, while the department list is already part of the SQL text.
            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year",SqlDbType.Int,0,year);
            DataSource.Query(strSql,pl, dtTemp);

            BTInfoEntity btInfo = null;
            // Returns null, not an empty entity, when no row matches. GetResignationRateYoY turns
            // that null into 0.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                btInfo = new BTInfoEntity();
                // Only the first row is read. The query has no ORDER BY, so if the year holds
                // several SummaryDate values, the row used is whichever one the database returns
                // first. The rate is multiplied by 100, so an average of 0.042 becomes 4.2.
                btInfo.ResignationRate = PublicFuction.CNullToDec(dtTemp.Rows[0]["ResignationRate"]) * 100;
                btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]);
            }
            return btInfo;
        }

        /// <summary>
        /// 人数
        /// </summary>
        /// <returns></returns>
        public BTInfoEntity GetStaffCountNew(int year)
        {
            // Uses the same latest-snapshot pattern as GetResignationRateNew, but the subquery
            // also groups by ReportType, so report types 1 and 3 each keep their own latest month
            // before StaffCount is summed. For example, type 1 with a latest month of June and 300
            // staff, plus type 3 with a latest month of May and 200 staff, gives 500. The three
            // type columns must equal 0, which leaves out the breakdown rows with nonzero types
            // that GetAdministrationType, GetPostType and GetStructureType read instead.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,a.SummaryDate 
                            FROM Fact_BT_Info a
                            INNER JOIN (
                                SELECT a.SummaryDate,a.ReportType,MAX(a.SummaryMonthDate) AS SummaryMonthDate
                                FROM Fact_BT_Info a
                                INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                                WHERE b.ItemStatus = 2
                                GROUP BY a.SummaryDate,a.ReportType
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate and a.ReportType = b.ReportType
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE c.ItemStatus = 2
                            AND a.ReportType IN(1,3)
                            AND a.AdministrationType = 0 
                            AND a.PostType = 0 
                            AND a.StructureType = 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year",SqlDbType.Int,0,year);
            // Only @Year is bound. The department list is already in the SQL string.
            DataSource.Query(strSql,pl, dtTemp);

            BTInfoEntity btInfo = null;
            // As in GetResignationRateNew, returns null when there are no rows and otherwise reads
            // only the first row.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                btInfo = new BTInfoEntity();
                btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[0]["StaffCount"]);
                btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]);
            }
            return btInfo;
        }
        /// <summary>
        /// 人员流失率当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetResignationRateYoY(int year)
        {
            // Queries the given year and the year before with two separate calls. For year N it
            // reads N and N-1.
            int currYear = year;
            int preYear = year - 1;

            decimal currYearValue = 0;
            decimal preYearValue = 0;

            BTInfoEntity btInfo = GetResignationRateNew(currYear);
            BTInfoEntity btInfoPreYear = GetResignationRateNew(preYear);

            // A year with no rows becomes 0, so the returned entity is never null. Because the
            // query drops zero rates, a year without data and a year whose rates are all zero both
            // show 0.
            currYearValue = btInfo == null ? 0 : btInfo.ResignationRate;
            preYearValue = btInfoPreYear == null ? 0 : btInfoPreYear.ResignationRate;

            return new BlockIndexEntity()
            {
                CurYearValue = currYearValue,
                PreYearValue = preYearValue
            };
        }
        /// <summary>
        /// 人数当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetStaffCountYoY(int year)
        {
            // Same shape as GetResignationRateYoY, but based on GetStaffCountNew. The int
            // StaffCount widens to decimal when it is stored in these locals.
            int currYear = year;
            int preYear = year - 1;

            decimal currYearValue = 0;
            decimal preYearValue = 0;

            BTInfoEntity btInfo = GetStaffCountNew(currYear);
            BTInfoEntity btInfoPreYear = GetStaffCountNew(preYear);

            currYearValue = btInfo == null ? 0 : btInfo.StaffCount;
            preYearValue = btInfoPreYear == null ? 0 : btInfoPreYear.StaffCount;

            return new BlockIndexEntity()
            {
                CurYearValue = currYearValue,
                PreYearValue = preYearValue
            };
        }
        /// <summary>
        /// 人数(1集团本部汇总、专业子公司汇总)
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BTInfoEntity GetStaffCount(int year, int reportType)
        {
            // Returns the single newest approved row for one ReportType in the year, ordered by
            // SummaryMonthDate descending. There is no SUM, so when DepartmentRight lists several
            // departments, only one department's row from the newest month is read.
            string strSql = @"SELECT TOP 1 a.StaffCount,a.SummaryDate,a.SummaryMonthDate 
                            FROM Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType = @ReportType
                            AND a.AdministrationType = 0 
                            AND a.PostType = 0 
                            AND a.StructureType = 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            ORDER BY a.SummaryMonthDate DESC";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // ReportType is bound here as an Int parameter. The string-list methods below splice
            // their report types through SafeIdList instead.
            pl.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            DataSource.Query(strSql, pl, dtTemp);

            BTInfoEntity btInfo = null;
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                btInfo = new BTInfoEntity();
                btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[0]["StaffCount"]);
                // SummaryMonthDate is selected but not copied into the entity. Only StaffCount and
                // SummaryDate are set.
                btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]);
            }
            return btInfo;
        }

        /// <summary>
        /// 人数
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<BTInfoEntity> GetStaffCountByYear(int year)
        {
            // Works like GetStaffCountNew but filters on YEAR <= @Year. It returns one summed row
            // per SummaryDate for every year up to and including the given one. There is no ORDER
            // BY, so the list order is whatever the database returns.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,a.SummaryDate 
                            FROM Fact_BT_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,a.ReportType,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_BT_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate,a.ReportType
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate AND a.ReportType = b.ReportType
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ReportType IN(1,3)
                            AND a.AdministrationType = 0 
                            AND a.PostType = 0 
                            AND a.StructureType = 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND c.ItemStatus = 2
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            // Always returns a list, which is empty when no rows came back and never null.
            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // Each DataRow becomes its own BTInfoEntity. The variable declared before the
                    // loop is reassigned to a new instance every time, so no entity is shared
                    // between list entries.
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 人数
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<BTInfoEntity> GetStaffCountByMonth(int year)
        {
            // Sums StaffCount per SummaryMonthDate within the year, with no latest-snapshot
            // subquery. Each month's total therefore covers every approved row of that month for
            // report types 1 and 3. The filter uses the year of SummaryMonthDate, not of
            // SummaryDate.
            string strSql = @"SELECT SUM(StaffCount) AS StaffCount,SummaryMonthDate
                            FROM Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType IN(1,3 )
                            AND a.AdministrationType = 0 
                            AND a.PostType = 0 
                            AND a.StructureType = 0
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            // These entities carry SummaryMonthDate instead of SummaryDate, so callers key them by
            // month.
            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.SummaryMonthDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryMonthDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 人数当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetStaffCountYoY_Bak(int year)
        {
            // Adds the newest StaffCount of report type 1 to that of report type 3 for each year,
            // using four GetStaffCount calls, one per type and year.
            int currYear = year;
            int preYear = year - 1;

            int currYearValue = 0;
            int preYearValue = 0;

            BTInfoEntity btInfoCurrYear = GetStaffCount(currYear, 1);
            BTInfoEntity btInfoCurrYear3 = GetStaffCount(currYear, 3);
            BTInfoEntity btInfoPreYear = GetStaffCount(preYear, 1);
            BTInfoEntity btInfoPreYear3 = GetStaffCount(preYear, 3);

            // A null result counts as 0 on its side. If the current year gives 120 for type 1 and
            // null for type 3, CurYearValue becomes 120 + 0 = 120.
            currYearValue = (btInfoCurrYear == null ? 0 : btInfoCurrYear.StaffCount) + (btInfoCurrYear3 == null ? 0 : btInfoCurrYear3.StaffCount);
            preYearValue = (btInfoPreYear == null ? 0 : btInfoPreYear.StaffCount) + (btInfoPreYear3 == null ? 0 : btInfoPreYear3.StaffCount);

            return new BlockIndexEntity()
            {
                CurYearValue = currYearValue,
                PreYearValue = preYearValue
            };
        }

        /// <summary>
        /// 人数当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetStaffCountYoY_Bak1(int year)
        {
            // A single query covers both years. It averages StaffCount per SummaryDate for report
            // type 3 between year-1 and year, newest first, and keeps at most two groups.
            string strSql = @"SELECT TOP 2 AVG(a.StaffCount) AS StaffCount,a.SummaryDate 
                            FROM Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType = 3 
                            AND a.AdministrationType = 0 
                            AND a.PostType = 0 
                            AND a.StructureType = 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @SYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // @SYear is year - 1, the lower bound of the two-year window.
            pl.addParameter("@SYear", SqlDbType.Int, 0, (year - 1));
            DataSource.Query(strSql, pl, dtTemp);

            BlockIndexEntity block = null;

            // TOP 2 already caps the row count. This test mainly leaves block null when no rows
            // came back, so callers must handle a null result.
            if (dtTemp != null && dtTemp.Rows.Count > 0 && dtTemp.Rows.Count <= 2)
            {
                block = new BlockIndexEntity();
                // With a single row, its SummaryDate year decides which slot it fills and the
                // other slot stays 0. For example, one row dated in year-1 sets PreYearValue and
                // leaves CurYearValue at 0.
                if (dtTemp.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]).Year == year)
                    {
                        block.CurYearValue = PublicFuction.CNullToInt(dtTemp.Rows[0]["StaffCount"]);
                        block.PreYearValue = 0;
                    }
                    else
                    {
                        block.CurYearValue = 0;
                        block.PreYearValue = PublicFuction.CNullToInt(dtTemp.Rows[0]["StaffCount"]);
                    }
                }
                else
                {
                    // With two rows, row 0 (the newest) goes to the current year and row 1 to the
                    // previous year by position; their years are not checked. Two SummaryDate
                    // values inside the same year would therefore fill both slots from that one
                    // year.
                    block.CurYearValue = PublicFuction.CNullToInt(dtTemp.Rows[0]["StaffCount"]);
                    block.PreYearValue = PublicFuction.CNullToInt(dtTemp.Rows[1]["StaffCount"]);
                }
            }

            return block;
        }
        /// <summary>
        /// 人员流失率
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public List<BTInfoEntity> GetResignationRateByYear(string reportType, int year)
        {
            // Builds a yearly resignation-rate series up to @Year for the given report types,
            // limited to BusinessSystemsType 0, using the latest-month-per-SummaryDate join from
            // GetResignationRateNew. Zero rates are excluded before averaging: rates 0.05, 0 and
            // 0.03 average to 0.04, not about 0.0267. reportType is passed through SafeIdList
            // before it is spliced in, so "1, 3" becomes "1,3".
            string strSql = @"SELECT AVG(a.ResignationRate) AS ResignationRate,a.SummaryDate
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN (
                                SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
                                FROM Fact_BT_Info a
                                INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                                WHERE b.ItemStatus = 2
                                GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate 
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE c.ItemStatus = 2 
                            AND a.ResignationRate <> 0 
                            AND a.BusinessSystemsType = 0
                            AND a.ReportType in(" + SafeIdList(reportType) + @")
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year",SqlDbType.Int,0,year);
            DataSource.Query(strSql,pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // Scaled by 100 like the other rate values in this class.
                    btInfo.ResignationRate = PublicFuction.CNullToDec(dtTemp.Rows[i]["ResignationRate"]) * 100;
                    btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        /// <summary>
        /// The monthly counterpart of GetResignationRateByYear. It averages nonzero rates per
        /// SummaryMonthDate within a single year, without the latest-snapshot join, and returns
        /// entities keyed by SummaryMonthDate.
        /// </summary>
        public List<BTInfoEntity> GetResignationRateByMonth(string reportType, int year)
        {
            string strSql = @"SELECT AVG(a.ResignationRate) AS ResignationRate,a.SummaryMonthDate
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2 
                            AND a.ResignationRate <> 0 
                            AND a.BusinessSystemsType = 0
                            AND a.ReportType in(" + SafeIdList(reportType) + @")
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    btInfo.ResignationRate = PublicFuction.CNullToDec(dtTemp.Rows[i]["ResignationRate"]) * 100;
                    btInfo.SummaryMonthDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryMonthDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        /// <summary>
        /// 人员流失率当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetResignationRateYoY_Bak(int year)
        {
            // Year-over-year resignation rate for report types 1 and 3 from one query. It uses the
            // same TOP 2 window and positional split as GetStaffCountYoY_Bak1, but averages
            // nonzero ResignationRate and scales by 100. It returns null when neither year has
            // data, whereas GetResignationRateYoY returns zeros.
            string strSql = @"SELECT TOP 2 AVG(a.ResignationRate) AS ResignationRate,a.SummaryDate
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2 
                            AND a.ResignationRate <> 0 
                            AND a.ReportType in(1,3)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            DataSource.Query(strSql, pl, dtTemp);

            BlockIndexEntity block = null;
            if (dtTemp != null && dtTemp.Rows.Count > 0 && dtTemp.Rows.Count <= 2)
            {
                block = new BlockIndexEntity();

                if (dtTemp.Rows.Count == 1)
                {
                    // A lone row is placed by the year of its SummaryDate. A row from year-1 fills
                    // PreYearValue and leaves CurYearValue at 0.
                    if (PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]).Year == year)
                    {
                        block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["ResignationRate"]) * 100;
                        block.PreYearValue = 0;
                    }
                    else
                    {
                        block.CurYearValue = 0;
                        block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["ResignationRate"]) * 100;
                    }
                }
                else
                {
                    // Row 0 is the newer SummaryDate because of the DESC ordering, so it becomes
                    // the current-year value.
                    block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["ResignationRate"]) * 100;
                    block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[1]["ResignationRate"]) * 100;
                }
            }
            return block;
        }

        /// <summary>
        /// Monthly average of nonzero ResignationRate for report types 1 and 3 in the year. It has
        /// no BusinessSystemsType filter, unlike GetResignationRateByMonth, which fixes that column
        /// to 0 and takes its report types from the caller.
        /// </summary>
        public List<BTInfoEntity> GetResignationRate(int year)
        {
            string strSql = @"SELECT AVG(a.ResignationRate) AS ResignationRate,a.SummaryMonthDate
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2 
                            AND a.ResignationRate <> 0 
                            AND a.ReportType in(1,3)
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // The average is multiplied by 100. For example, 0.018 becomes 1.8.
                    btInfo.ResignationRate = PublicFuction.CNullToDec(dtTemp.Rows[i]["ResignationRate"]) * 100;
                    btInfo.SummaryMonthDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryMonthDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        public void GetResignationRateTarget()
        {
            
        }
        /// <summary>
        /// 质量评价满意度
        /// </summary>
        /// <returns></returns>
        public List<BTInfoEntity> GetSatisfactionRateByYear(string reportType,int year)
        {
            // Yearly satisfaction series up to @Year. It averages nonzero SatisfactionRate per
            // SummaryDate for the given report types and for one BusinessSystemsType chosen below.
            // There is no latest-snapshot join, so every approved month within a SummaryDate
            // contributes to the average.
            string strSql = @"SELECT AVG(a.SatisfactionRate) AS SatisfactionRate,a.SummaryDate 
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2 
                            AND a.SatisfactionRate <> 0 
                            AND a.ReportType in(" + SafeIdList(reportType) + @")
                            AND a.BusinessSystemsType = @BusinessSystemsType
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            // This branch compares the raw reportType string before SafeIdList cleans it, so only
            // exact matches count. "4", "6" and "2,4" select 10. "5" and any other value, such as
            // "1" or "2, 4" with a space, keep 0.
            int businessSystemsType = 0;
            if (reportType == "4" || reportType == "6")
            {
                businessSystemsType = 10;
            }
            else if (reportType == "5")
            {
                businessSystemsType = 0;
            }
            else if (reportType == "2,4")
            {
                businessSystemsType = 10;
            }
            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int,0,year);
            // The chosen type is bound as a parameter, while the report-type list itself was
            // spliced into the SQL text.
            pl.addParameter("@BusinessSystemsType", SqlDbType.Int, 0, businessSystemsType);
            DataSource.Query(strSql,pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // Scaled by 100. For example, 0.93 becomes 93.
                    btInfo.SatisfactionRate = PublicFuction.CNullToDec(dtTemp.Rows[i]["SatisfactionRate"]) * 100;
                    btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 质量评价满意度当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetSatisfactionRateYoY(int year)
        {
            // Year-over-year satisfaction for report types 2 and 4 with BusinessSystemsType 10,
            // which matches what GetSatisfactionRateByYear selects for "2,4". It uses the same TOP
            // 2 window and positional split as the other single-query year-over-year methods.
            string strSql = @"SELECT TOP 2 AVG(a.SatisfactionRate) AS SatisfactionRate,a.SummaryDate 
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2 
                            AND a.SatisfactionRate <> 0 
                            AND a.ReportType in(2,4)
                            AND a.BusinessSystemsType = 10
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            DataSource.Query(strSql, pl, dtTemp);

            BlockIndexEntity block = null;
            // Null when neither year has rows. Otherwise one or two rows are split into current
            // and previous values.
            if (dtTemp != null && dtTemp.Rows.Count > 0 && dtTemp.Rows.Count <= 2)
            {
                block = new BlockIndexEntity();

                if (dtTemp.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]).Year == year)
                    {
                        block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["SatisfactionRate"]) * 100;
                        block.PreYearValue = 0;
                    }
                    else
                    {
                        block.CurYearValue = 0;
                        block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["SatisfactionRate"]) * 100;
                    }
                }
                else
                {
                    block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["SatisfactionRate"]) * 100;
                    block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[1]["SatisfactionRate"]) * 100;
                }
            }

            return block;
        }

        /// <summary>
        /// 质量评价满意度
        /// </summary>
        /// <returns></returns>
        public List<BTInfoEntity> GetSatisfactionRate(int year)
        {
            // Satisfaction per business system for one year. It averages nonzero rates grouped by
            // the name looked up in System_ParamValue for ParamTypeID 90000515, and leaves out the
            // BusinessSystemsType 10 rows that GetSatisfactionRateYoY uses. OrderId is also in the
            // GROUP BY so that the ORDER BY can use it. Because of the LEFT JOIN, rows with no
            // matching parameter end up in one group with a null name.
            string strSql = @"SELECT AVG(a.SatisfactionRate) AS SatisfactionRate,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE b.ItemStatus = 2 
                            AND a.SatisfactionRate <> 0 
                            AND a.ReportType IN(2,4) 
                            AND a.BusinessSystemsType <> 10
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // No date is mapped. Each entity carries only the scaled rate and the
                    // business-system name.
                    btInfo.SatisfactionRate = PublicFuction.CNullToDec(dtTemp.Rows[i]["SatisfactionRate"]) * 100;
                    btInfo.BusinessSystemsTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["BusinessSystemsTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 平均月度收入
        /// </summary>
        /// <returns></returns>
        public List<BTInfoEntity> GetAvgMonthIncomeByYear(int year)
        {
            // Yearly series of average monthly income up to @Year, for report types 2 and 4 with
            // BusinessSystemsType 10, skipping zero values. The values are kept as stored, without
            // the multiplication by 100 applied to rates.
            string strSql = @"SELECT AVG(a.AvgMonthIncome) AS AvgMonthIncome,a.SummaryDate 
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType IN(2, 4) 
                            AND a.AvgMonthIncome <> 0 
                            AND a.BusinessSystemsType = 10
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    btInfo.AvgMonthIncome = PublicFuction.CNullToDec(dtTemp.Rows[i]["AvgMonthIncome"]);
                    btInfo.SummaryDate = PublicFuction.CNullToDate(dtTemp.Rows[i]["SummaryDate"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 平均月度收入当年与去年比较
        /// </summary>
        /// <returns></returns>
        public BlockIndexEntity GetAvgMonthIncomeYoY(int year)
        {
            // Year-over-year income using the same two-year TOP 2 window and split as
            // GetSatisfactionRateYoY, with the same type filters as GetAvgMonthIncomeByYear.
            string strSql = @"SELECT TOP 2 AVG(a.AvgMonthIncome) AS AvgMonthIncome,a.SummaryDate 
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType in(2,4) 
                            AND a.AvgMonthIncome <> 0 
                            AND a.BusinessSystemsType = 10
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year",SqlDbType.Int,0,year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            DataSource.Query(strSql, pl, dtTemp);

            BlockIndexEntity block = null;
            // Returns null when neither year has data. Callers must check for that before reading
            // the values.
            if (dtTemp != null && dtTemp.Rows.Count > 0 && dtTemp.Rows.Count <= 2)
            {
                block = new BlockIndexEntity();

                if (dtTemp.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dtTemp.Rows[0]["SummaryDate"]).Year == year)
                    {
                        // The income average is stored unscaled, unlike the rate methods.
                        block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["AvgMonthIncome"]);
                        block.PreYearValue = 0;
                    }
                    else
                    {
                        block.CurYearValue = 0;
                        block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["AvgMonthIncome"]);
                    }
                }
                else
                {
                    block.CurYearValue = PublicFuction.CNullToDec(dtTemp.Rows[0]["AvgMonthIncome"]);
                    block.PreYearValue = PublicFuction.CNullToDec(dtTemp.Rows[1]["AvgMonthIncome"]);
                }
            }
            return block;
        }
        /// <summary>
        /// 平均月度收入
        /// </summary>
        /// <returns></returns>
        public List<BTInfoEntity> GetAvgMonthIncome(int year)
        {
            // Income per business system for one year. It leaves out BusinessSystemsType 10 and 0,
            // groups by the System_ParamValue name, and orders by that parameter's OrderId.
            string strSql = @"SELECT AVG(a.AvgMonthIncome) AS AvgMonthIncome,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType IN(2,4) 
                            AND a.AvgMonthIncome <> 0
                            AND a.BusinessSystemsType <> 10 
                            AND a.BusinessSystemsType <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // This method converts with CNullToInt, whereas GetAvgMonthIncomeByYear uses
                    // CNullToDec. The AVG result here therefore goes through an integer conversion
                    // before it is stored in AvgMonthIncome.
                    btInfo.AvgMonthIncome = PublicFuction.CNullToInt(dtTemp.Rows[i]["AvgMonthIncome"]);
                    btInfo.BusinessSystemsTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["BusinessSystemsTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }
        /// <summary>
        /// 平均月度工资待遇
        /// </summary>
        /// <returns></returns>
        public List<BTInfoEntity> GetAvgMonthWage(int year)
        {
            // Same query shape as GetAvgMonthIncome, applied to AvgMonthWage: types 10 and 0 are
            // excluded, and results are grouped and ordered by the parameter name and its OrderId.
            string strSql = @"SELECT AVG(a.AvgMonthWage) AS AvgMonthWage,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM dbo.Fact_BT_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE b.ItemStatus = 2
                            AND a.ReportType in(2, 4) 
                            AND a.AvgMonthWage <> 0
                            AND a.BusinessSystemsType <> 10 
                            AND a.BusinessSystemsType <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dtTemp = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // As in GetAvgMonthIncome, the average goes through CNullToInt before it is
                    // stored.
                    btInfo.AvgMonthWage = PublicFuction.CNullToInt(dtTemp.Rows[i]["AvgMonthWage"]);
                    btInfo.BusinessSystemsTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["BusinessSystemsTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        public List<BTInfoEntity> GetAdministrationType(int year, string departmentId)
        {
            // The department filter is optional. A null or empty departmentId leaves condition
            // blank and binds only @Year. Otherwise an equality test on @DepartmentID (VarChar,
            // size 100) is added on top of the DepartmentRight list, not in place of it, so a
            // department outside that list yields no rows.
            string condition = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year",SqlDbType.Int,0,year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                condition = " AND a.DepartmentID = @DepartmentID ";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, departmentId);
            }

            // Headcount split by AdministrationType for report type 3 in the year, summed over the
            // latest snapshot month. Here the subquery picks that month only from rows with a
            // nonzero AdministrationType. The CASE maps codes 1 to 3 to their Chinese labels and
            // any other code to an empty string.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,
                            CASE a.AdministrationType
                                WHEN 1 THEN '集团本部'
                                WHEN 2 THEN '分子公司'
                                WHEN 3 THEN '专业公司'
                            ELSE '' END AS AdministrationTypeName
                            FROM Fact_BT_Info a
                            INNER JOIN (
                                SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
                                FROM Fact_BT_Info a
                                INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
                                WHERE b.ItemStatus = 2
                                and a.AdministrationType <> 0
                                GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE c.ItemStatus = 2
                            AND a.ReportType = 3 
                            AND a.AdministrationType <> 0 
                            AND a.StructureType = 0
                            AND a.PostType = 0
                            AND YEAR(a.SummaryDate) = @Year
                            " + condition + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.AdministrationType";

            DataTable dtTemp = new DataTable();
            // pl already holds @DepartmentID exactly when condition refers to it, because both are
            // set in the same branch above.
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    // One entity per AdministrationType group, carrying the summed count and the
                    // label text.
                    btInfo = new BTInfoEntity();
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.AdministrationTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["AdministrationTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        public List<BTInfoEntity> GetPostType(int year, string departmentId)
        {
            // Same optional department filter as GetAdministrationType: the extra condition and
            // its parameter are added together.
            string condition = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                condition = " AND a.DepartmentID = @DepartmentID ";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, departmentId);
            }

            // Headcount by PostType for report types 1 and 3, using rows with AdministrationType
            // and StructureType 0 and a nonzero PostType, summed over the latest month per
            // SummaryDate. Codes 1 to 12 map to labels and any other code maps to an empty string.
            // There is no ORDER BY, so the order of the labels follows the database.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,
                            CASE a.PostType
	                            WHEN 1 THEN '总经理助理及以上'
	                            WHEN 2 THEN '高级经理'
	                            WHEN 3 THEN '经理'
	                            WHEN 4 THEN '副经理'
	                            WHEN 5 THEN '经理助理'
	                            WHEN 6 THEN '主管'
	                            WHEN 7 THEN '管理员'
	                            WHEN 8 THEN '工程人员'
	                            WHEN 9 THEN '副队长级及以上'
	                            WHEN 10 THEN '秩序维护系统'
	                            WHEN 11 THEN '保洁绿化系统'
	                            WHEN 12 THEN '其他服务员、高配工'
                            ELSE '' END AS PostTypeName
                            FROM Fact_BT_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_BT_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ReportType in(1,3)
                            AND c.ItemStatus = 2
                            AND a.AdministrationType = 0 
                            AND a.StructureType = 0
                            AND a.PostType <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            " + condition + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.PostType";

            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // Copies the summed count and the CASE label into a fresh entity for each
                    // PostType group.
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.PostTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["PostTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        public List<BTInfoEntity> GetStructureType(int year, string departmentId)
        {
            // Same optional department filter as in the other breakdown methods.
            string condition = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                condition = " AND a.DepartmentID = @DepartmentID ";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, departmentId);
            }
            // Headcount by StructureType, limited to ItemType 3 and BusinessSystemsType 0, using
            // the latest-month join. ORDER BY StructureType returns codes 1, 2 and 3 in ascending
            // order, and any other nonzero code gets an empty label.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,
                            CASE a.StructureType
	                            WHEN 1 THEN '管理层'
	                            WHEN 2 THEN '职能系统'
	                            WHEN 3 THEN '业务系统'
                            ELSE '' END AS StructureTypeName
                            FROM Fact_BT_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_BT_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID 
                            WHERE a.ReportType in(1,3) 
                            AND a.StructureType <> 0
                            AND a.BusinessSystemsType = 0
                            AND a.ItemType = 3
                            AND c.ItemStatus = 2
                            AND YEAR(a.SummaryDate) = @Year
                            " + condition + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.StructureType
                            ORDER BY a.StructureType";

            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // Copies the summed count and the StructureType label into a fresh entity for
                    // each group.
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.StructureTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["StructureTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        public List<BTInfoEntity> GetBusinessSystemsType(int year, string departmentId)
        {
            // Same optional department filter as in the other breakdown methods.
            string condition = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            if (!string.IsNullOrEmpty(departmentId))
            {
                condition = " AND a.DepartmentID = @DepartmentID ";
                pl.addParameter("@DepartmentID", SqlDbType.VarChar, 100, departmentId);
            }
            // Headcount per business system for StructureType 3 rows with PostType 0 and a nonzero
            // BusinessSystemsType. Names come from System_ParamValue, as in GetSatisfactionRate,
            // and rows are ordered by the parameter's OrderId. The LEFT JOIN keeps rows with no
            // parameter entry, and these group under a null name.
            string strSql = @"SELECT SUM(a.StaffCount) AS StaffCount,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_BT_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_BT_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID 
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE a.ReportType in(1,3)
                            AND a.BusinessSystemsType <> 0 
                            AND a.StructureType = 3
                            AND a.PostType = 0
                            AND c.ItemStatus = 2
                            AND YEAR(a.SummaryDate) = @Year
                            " + condition + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dtTemp = new DataTable();
            DataSource.Query(strSql, pl, dtTemp);

            List<BTInfoEntity> btInfoList = new List<BTInfoEntity>();
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                BTInfoEntity btInfo = null;
                for (int i = 0; i < dtTemp.Rows.Count; i++)
                {
                    btInfo = new BTInfoEntity();
                    // The name is read through CNullToStr, so a group without a matching parameter
                    // is still mapped rather than skipped.
                    btInfo.StaffCount = PublicFuction.CNullToInt(dtTemp.Rows[i]["StaffCount"]);
                    btInfo.BusinessSystemsTypeName = PublicFuction.CNullToStr(dtTemp.Rows[i]["BusinessSystemsTypeName"]);
                    btInfoList.Add(btInfo);
                }
            }
            return btInfoList;
        }

        /// <summary>
        /// 只保留数字和逗号
        /// </summary>
        private static string SafeIdList(string ids)
        {
            // Removes every character other than digits and commas, and treats null as an empty
            // string. For example, "2, 4" becomes "2,4" and "1;3" becomes "13". An input with no
            // digits or commas comes back as an empty string.
            return Regex.Replace(ids ?? "", @"[^0-9,]", "");
        }
    }
}
