/*
 * Reads financial indicator figures from Fact_CW_Info for dashboard blocks. Each method counts
 * only rows whose TaskID joins a BPM_Decision_DataFillIn record with ItemStatus 2 and whose
 * DepartmentID is in the DepartmentRight list inherited from BaseDao. Each query method builds one
 * SQL statement, binds the year and any codes as integer parameters, and runs it through
 * COSystemLib.DataSource.Query into a DataTable. It then maps the rows to CWInfoEntity objects or
 * a single BlockIndexEntity. Most annual queries join a subquery that keeps only the newest
 * SummaryMonthDate for each SummaryDate, so repeated monthly filings of one period are not added
 * together. The year-over-year methods call the matching single-year method for year and year
 * minus one, and hold no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ObteLix.BI.NewBI.Entity;
using COSystemLib.Base;
using COSystemLib;


namespace ObteLix.BI.NewBI.Dao
{
    /// <summary>
    /// Besides their arguments, the methods read only DepartmentRight from BaseDao, and every query
    /// splices it into an IN(...) list as raw SQL text. It therefore has to be a non-empty,
    /// comma-separated list of values, since IN() with nothing inside is not valid SQL and the
    /// query would fail.
    /// </summary>
    public class CWIndexDao : BaseDao
    {
        /// <summary>
        /// 获得当年的收入（不含物管   整体 月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public CWInfoEntity GetIncomeNew(int year)
        {
            // The inner query finds, for each SummaryDate, the largest SummaryMonthDate among rows
            // with ItemStatus 2, and the join keeps only rows from that month. Example: a period
            // filed in April, May and June keeps only the June rows, so TotalRevenue is summed
            // once rather than three times. The inner query has no department or report-type
            // filter, so the chosen month is the newest one filed by any department for that
            // SummaryDate.
            string sql = @"SELECT SUM(A.TotalRevenue) AS TotalRevenue,A.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE ReportType = 1
                            AND c.ItemStatus = 2
                            AND A.TotalRevenue <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in("+ DepartmentRight + @")
                            GROUP BY A.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // @Year is compared with YEAR(a.SummaryDate), the calendar year of the period date,
            // not of SummaryMonthDate. Only ReportType 1 rows count here, and rows with
            // TotalRevenue 0 are dropped; a year whose matching revenue rows are all zero
            // therefore returns no row and a null entity.
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            // Stays null when the query returns no rows, which is how GetIncomeYoY tells a year
            // with no data from one with data.
            CWInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new CWInfoEntity();
                entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[0]["TotalRevenue"]);
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        /// <summary>
        /// 获得当年的支出（不含物管  总支出  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public CWInfoEntity GetOutlayFeeNew(int year)
        {
            // Uses the same latest-month selection as GetIncomeNew but sums Fee instead of
            // TotalRevenue. It keeps only ItemType 2 rows with CostType 8, excludes ReportType 3
            // and 4, and counts zero fees, so a year with matching rows always yields a row.
            string sql = @"SELECT SUM(a.Fee) AS OutlayFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.CostType IN(8)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            // Null when nothing matches, which GetOutlayFeeYoY turns into 0.
            CWInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new CWInfoEntity();
                entity.OutlayFee = PublicFuction.CNullToDec(dt.Rows[0]["OutlayFee"]);
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        /// <summary>
        /// 获取应收费比例（年度  整体  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public CWInfoEntity GetShouldChargeRateNew(int year)
        {
            // Averages rather than sums, because rates from several departments cannot be added.
            // Rows whose ShouldChargeRate is 0 are removed before averaging: rates 0.9, 0.8 and 0
            // give 0.85, whereas keeping the zero would give about 0.567.
            string sql = @"SELECT AVG(ShouldChargeRate) AS ShouldChargeRate,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ShouldChargeRate <> 0 
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            CWInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new CWInfoEntity();
                // The averaged rate is multiplied by 100, so 0.875 becomes 87.5. The same scaling
                // is applied in every rate method below, so all rates leave this class in the same
                // units.
                entity.ShouldChargeRate = PublicFuction.CNullToDec(dt.Rows[0]["ShouldChargeRate"]) * 100;
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        /// <summary>
        /// 获取物业费收费率（年度  整体  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public CWInfoEntity GetPropertyFeeRateNew(int year)
        {
            // Averages nonzero CurYearPropertyFeeRate for BusinessSystemsType 10 only, from the
            // latest month filing of each SummaryDate, with ReportType 3 and 4 left out. By
            // contrast, GetPropertyFeeRateByYear called with reportType 3 reads only ReportType 3
            // rows.
            string sql = @"SELECT AVG(a.CurYearPropertyFeeRate) AS PropertyFeeRate,a.SummaryDate
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.BusinessSystemsType = 10
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.CurYearPropertyFeeRate <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            // Null when no nonzero type-10 rate exists for the year; the ×100 below then never
            // runs.
            CWInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new CWInfoEntity();
                entity.PropertyFeeRate = PublicFuction.CNullToDec(dt.Rows[0]["PropertyFeeRate"]) * 100;
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        /// <summary>
        /// 获得当年及往年的收入（不含物管   整体   月度报/季度报最新合计汇总   同比）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public BlockIndexEntity GetIncomeYoY(int year)
        {
            // Passing Y queries Y and Y - 1 through GetIncomeNew, two separate database round
            // trips that each apply the full latest-month selection.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;
            CWInfoEntity entityCur = GetIncomeNew(curYear);
            CWInfoEntity entityLast = GetIncomeNew(preYear);

            // A null entity becomes 0, so a year without rows and a year summing to zero give the
            // same value. For example, no rows for Y - 1 gives PreYearValue 0. The returned
            // BlockIndexEntity is never null.
            curYearValue = entityCur == null ? 0 : entityCur.IncomeFee;
            preYearValue = entityLast == null ? 0 : entityLast.IncomeFee;
            return new BlockIndexEntity() { CurYearValue = curYearValue, PreYearValue = preYearValue };
        }

        /// <summary>
        /// 获得当年及往年的支出（不含物管   总支出   月度报/季度报最新合计汇总   同比）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public BlockIndexEntity GetOutlayFeeYoY(int year)
        {
            // Follows GetIncomeYoY step for step, but over GetOutlayFeeNew, so both values are
            // CostType 8 totals.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;
            CWInfoEntity entityCur = GetOutlayFeeNew(curYear);
            CWInfoEntity entityLast = GetOutlayFeeNew(preYear); 

            // A missing year again reads as 0 rather than leaving the block empty.
            curYearValue = entityCur == null ? 0 : entityCur.OutlayFee;
            preYearValue = entityLast == null ? 0 : entityLast.OutlayFee;
            return new BlockIndexEntity() { CurYearValue = curYearValue, PreYearValue = preYearValue };
        }

        /// <summary>
        /// 应收费比例（年度 整体   月度报/季度报最新合计汇总   同比）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public BlockIndexEntity GetShouldChargeRateYoY(int year)
        {
            // Queries Y and Y - 1 through GetShouldChargeRateNew, whose averaged rates arrive
            // already multiplied by 100.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;
            CWInfoEntity entityCur = GetShouldChargeRateNew(curYear);
            CWInfoEntity entityLast = GetShouldChargeRateNew(preYear);

            // Both values are therefore percentages, such as 87.5 and 84.0, or 0 when a year has
            // no nonzero rate.
            curYearValue = entityCur == null ? 0 : entityCur.ShouldChargeRate;
            preYearValue = entityLast == null ? 0 : entityLast.ShouldChargeRate;
            return new BlockIndexEntity() { CurYearValue = curYearValue, PreYearValue = preYearValue };
        }

        /// <summary>
        /// 物业费收费率（年度  月度报/季度报最新合计汇总  同比）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public BlockIndexEntity GetPropertyFeeRateYoY(int year)
        {
            // Queries Y and Y - 1 through GetPropertyFeeRateNew, so both values come from
            // BusinessSystemsType 10 and are already scaled by 100.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;
            CWInfoEntity entityCur = GetPropertyFeeRateNew(curYear);
            CWInfoEntity entityLast = GetPropertyFeeRateNew(preYear);

            // A year with no nonzero rate is reported as 0.
            curYearValue = entityCur == null ? 0 : entityCur.PropertyFeeRate;
            preYearValue = entityLast == null ? 0 : entityLast.PropertyFeeRate;
            return new BlockIndexEntity() { CurYearValue = curYearValue, PreYearValue = preYearValue };
        }

        /// <summary>
        /// 物管盈利（当前年至往年  最近两条  同比）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public BlockIndexEntity GetProfitFeeYoY(int year)
        {
            // Unlike the annual methods above, there is no latest-month join: every row with
            // ItemStatus 2 is summed for each SummaryDate, whatever its SummaryMonthDate. Combined
            // with ReportType = 2, only ReportType 2 rows qualify. The window runs from year - 1
            // to year, and TOP 2 with ORDER BY SummaryDate DESC returns the two newest period
            // dates, newest first.
            string sql = @"SELECT TOP 2 SUM(a.Fee) AS ProfitFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.ItemType = 3 
                            AND a.ReportType NOT IN(3,4)
                            AND a.BusinessSystemsType = 10 
                            AND a.ReportType = 2
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // Supplies year - 1 as the lower bound of the two-year window.
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);

            COSystemLib.DataSource.Query(sql, pl, dt);

            // Stays null when no rows match, unlike the YoY wrappers above, which always return an
            // entity.
            BlockIndexEntity entity = null;
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                // With one row, its year decides the slot. A row dated in year goes to
                // CurYearValue; any other row, which can only be from year - 1, goes to
                // PreYearValue. The other slot is set to 0.
                if (dt.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ProfitFee"]);
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ProfitFee"]);
                    }
                }
                else
                {
                    // With two rows, the DESC order puts the newer SummaryDate first, so row 0
                    // fills CurYearValue and row 1 fills PreYearValue. For example, 120 dated in
                    // year and 100 dated in year - 1 give 120 and 100.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ProfitFee"]);
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["ProfitFee"]);
                }
            }
            return entity;
        }

        /// <summary>
        /// 获得当年及往年的收入（不含物管  整体  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetIncomeFeeByYear(int reportType, int year)
        {
            string sql = string.Empty;
            // ReportType 1 keeps the latest monthly filing for each SummaryDate. Any other type
            // uses the latest approved SummaryDate of that report type within each year, so that
            // branch returns at most one date per year.
            if (reportType == 1)
            {
                // Returns one row per SummaryDate in every year up to year, with no lower bound
                // and no ORDER BY. Each row uses only its latest SummaryMonthDate filing, and
                // TotalRevenue is summed without the nonzero filter used by GetIncomeNew.
                sql = @"SELECT SUM(TotalRevenue) AS IncomeFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE  ReportType = @ReportType
                            AND c.ItemStatus = 2
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            }
            else
            {
                // The inner query takes MAX(SummaryDate) per calendar year among rows of this
                // report type and department list, and the join keeps only rows on those dates.
                // Example: period dates at the end of March, June and September of one year leave
                // only the September date. Because the join is on SummaryDate alone, rows from
                // every SummaryMonthDate filed for that date are summed together.
                sql = @"SELECT SUM(TotalRevenue) AS IncomeFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT max(a.SummaryDate) as SummaryDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            AND a.ReportType = @ReportType
	                            AND a.DepartmentID in(" + DepartmentRight + @")
	                            GROUP BY YEAR(a.SummaryDate)
                            ) b ON a.SummaryDate = b.SummaryDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE  ReportType = @ReportType
                            AND c.ItemStatus = 2
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            }

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // @ReportType is bound for both branches, and both SQL texts use it.
            pl.addParameter("@ReportType", SqlDbType.Int, 0, reportType);

            COSystemLib.DataSource.Query(sql, pl, dt);

            // An empty list, never null, is returned when nothing matches. Rows keep whatever
            // order the database returns, since neither branch has an ORDER BY.
            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 月管理收入（月度报 本年）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetIncomeFeeByMonth(int year)
        {
            // Grouping by SummaryMonthDate gives one total per filing month, so no latest-month
            // join is needed. The year filter is on the month date itself. ReportType 3 and 4 are
            // excluded, and rows of every other report type filed for the same month are added
            // into that month's total.
            string sql = @"SELECT SUM(TotalRevenue) AS IncomeFee,SummaryMonthDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND ReportType NOT IN(3,4)
                            AND YEAR(SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryMonthDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    // Only SummaryMonthDate is set on these entities; SummaryDate is left at its
                    // default.
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得当年及往年的支出（不含物管  总支出）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetOutlayFeeByYear(int year)
        {
            // Has the same filters and latest-month selection as GetOutlayFeeNew. However,
            // YEAR(SummaryDate) <= @Year returns one row per SummaryDate for every earlier year as
            // well, with no lower bound and no ORDER BY. Zero fees are kept.
            string sql = @"SELECT SUM(a.Fee) AS OutlayFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE  a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.CostType IN(8)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.OutlayFee = PublicFuction.CNullToDec(dt.Rows[i]["OutlayFee"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 月管理支出（总支出 月度报 本年）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetOutlayFeeByMonth(int year)
        {
            // Monthly counterpart of GetOutlayFeeByYear. It keeps the ItemType 2 and CostType 8
            // filters and the exclusion of ReportType 3 and 4, and totals fees per
            // SummaryMonthDate within the calendar year.
            string sql = @"SELECT SUM(a.Fee) AS OutlayFee,SummaryMonthDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2 
                            AND a.ItemType = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.CostType IN(8)
                            AND YEAR(SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryMonthDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.OutlayFee = PublicFuction.CNullToDec(dt.Rows[i]["OutlayFee"]);
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得往年物管盈利
        /// </summary>
        /// <param name="reportType">1月度报 2季度报 3年度报</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetProfitFeeByYear(int reportType, int year)
        {
            // No latest-month join: for each SummaryDate up to year, every ItemType 3 row with
            // ItemStatus 2 is added, whatever its SummaryMonthDate. The report type and business
            // type both come from parameters.
            string sql = @"SELECT SUM(a.Fee) AS ProfitFee,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.ItemType = 3 
                            AND a.BusinessSystemsType = @BusinessSystemsType 
                            AND a.ReportType = @ReportType
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            // reportType 3 switches the business type filter to 0; every other reportType uses
            // BusinessSystemsType 10. Example: GetProfitFeeByYear(2, Y) sums ReportType 2 rows of
            // type 10, while GetProfitFeeByYear(3, Y) sums ReportType 3 rows of type 0.
            int businessSystemsType = 10;
            if (reportType == 3)
            {
                businessSystemsType = 0;
            }

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            pl.addParameter("@BusinessSystemsType", SqlDbType.Int, 0, businessSystemsType);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.ProfitFee = PublicFuction.CNullToDec(dt.Rows[i]["ProfitFee"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得往年物业费收费率
        /// </summary>
        /// <param name="reportType">1月度报 2季度报 3年度报</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetPropertyFeeRateByYear(int reportType, int year)
        {
            // The default query averages nonzero CurYearPropertyFeeRate per SummaryDate up to
            // year, taken from the latest month filing and limited to the given report type and
            // business type.
            string sql = @"SELECT AVG(a.CurYearPropertyFeeRate) AS PropertyFeeRate,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.BusinessSystemsType = @BusinessSystemsType
                            AND c.ItemStatus = 2
                            AND a.ReportType = @ReportType
                            AND a.CurYearPropertyFeeRate <> 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";

            // For reportType 3, the join matches on SummaryDate only, so rows from every
            // SummaryMonthDate of that date enter the average, not just the newest month. For
            // example, filings with rates 0.8 and 0.9 average to 0.85, whereas the default query
            // would keep only the later filing's rows.
            if (reportType == 3)
            {
                sql = @"SELECT AVG(a.CurYearPropertyFeeRate) AS PropertyFeeRate,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.BusinessSystemsType = @BusinessSystemsType
                            AND c.ItemStatus = 2
                            AND a.ReportType = @ReportType
                            AND a.CurYearPropertyFeeRate <> 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            }

            // Uses the same switch as GetProfitFeeByYear: 0 for reportType 3, otherwise 10. Both
            // this value and the SQL chosen above key off reportType == 3, so changing one
            // condition without the other mixes filters.
            int businessSystemsType = 10;
            if (reportType == 3)
            {
                businessSystemsType = 0;
            }

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@ReportType", SqlDbType.Int, 0, reportType);
            pl.addParameter("@BusinessSystemsType", SqlDbType.Int, 0, businessSystemsType);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.PropertyFeeRate = PublicFuction.CNullToDec(dt.Rows[i]["PropertyFeeRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得月度物业费收费率（季度 本年） 
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetPropertyFeeRateByMonth(int year)
        {
            // Averages nonzero CurYearPropertyFeeRate of business type 10 per SummaryMonthDate in
            // the calendar year, excluding ReportType 3 and 4. Each month is its own group, so the
            // latest-month join is not used.
            string sql = @"SELECT AVG(a.CurYearPropertyFeeRate) AS PropertyFeeRate,SummaryMonthDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.BusinessSystemsType = 10
                            AND a.ReportType NOT IN(3,4)
                            AND a.CurYearPropertyFeeRate <> 0
                            AND YEAR(SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryMonthDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.PropertyFeeRate = PublicFuction.CNullToDec(dt.Rows[i]["PropertyFeeRate"]) * 100;
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得收入类型（本年 不含物管 月度报/季度报最新合计汇总） 
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetIncomeType(int year)
        {
            // Sums Fee per IncomeType, 1 or 2, over the latest month filing of each SummaryDate in
            // the year. Only rows where NotPropertyFeeType or BusinessSystemsType equals 99 count,
            // so rows carrying other codes in both columns are left out. The CASE adds a display
            // name for each code.
            string sql = @"SELECT SUM(a.Fee) AS IncomeFee,a.IncomeType,
                            CASE a.IncomeType
                                WHEN 1 THEN '物业服务费收入'
                                WHEN 2 THEN '非物业服务费收入'
                            ELSE '' END IncomeTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE YEAR(a.SummaryDate) = @Year
                            AND c.ItemStatus = 2
                            AND a.IncomeType IN(1,2)
                            AND a.ReportType NOT IN(3,4) 
                            AND (a.NotPropertyFeeType = 99 OR a.BusinessSystemsType = 99)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.IncomeType";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    entity.IncomeTypeName = PublicFuction.CNullToStr(dt.Rows[i]["IncomeTypeName"]);
                    // FuncParam carries the IncomeType code as text, such as "1" or "2", alongside
                    // the display name.
                    entity.FuncParam = PublicFuction.CNullToStr(dt.Rows[i]["IncomeType"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 各管理业态构成（本年 物业服务收入  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetBusinessSystemsType(int year)
        {
            // Sums IncomeType 1 fees per business type code among 1, 2, 3, 4, 5 and 11, using the
            // latest month filing per SummaryDate. Names come from System_ParamValue rows with
            // ParamTypeID 90000515 whose ParamValue equals the code. The LEFT JOIN keeps codes
            // with no lookup row, and those merge into one null-named group because grouping is on
            // name and OrderId, not on the code. ORDER BY OrderId sets the list order.
            string sql = @"SELECT SUM(a.Fee) AS IncomeFee,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE a.IncomeType = 1
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.BusinessSystemsType IN(1,2,3,4,5,11)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 非物服务收入（本年 非物业服务收入  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetNotPropertyFeeType(int year)
        {
            // Sums IncomeType 2 fees per NotPropertyFeeType code 1 to 6, counting only rows whose
            // BusinessSystemsType is 0, over the latest month filing of each SummaryDate in the
            // year. The CASE turns each code into its display name, and codes outside 1 to 6 are
            // filtered out before it runs.
            string sql = @"SELECT SUM(a.Fee) AS IncomeFee,a.NotPropertyFeeType,
                            CASE a.NotPropertyFeeType
                                WHEN 1 THEN '园区服务收入'
                                WHEN 2 THEN '补贴收入'
                                WHEN 3 THEN '前期服务收入'
                                WHEN 4 THEN '专业公司收入'
                                WHEN 5 THEN '前期咨询服务收入'
                                WHEN 6 THEN '前期介入服务收入'
                            ELSE '' END NotPropertyFeeTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.IncomeType = 2
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.NotPropertyFeeType IN(1,2,3,4,5,6)
                            AND a.BusinessSystemsType = 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.NotPropertyFeeType";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    entity.NotPropertyFeeTypeName = PublicFuction.CNullToStr(dt.Rows[i]["NotPropertyFeeTypeName"]);
                    // FuncParam holds the NotPropertyFeeType code as text. Passing that code as an
                    // int to GetNotPropertyFeeTypeDetail breaks the same category down by business
                    // type.
                    entity.FuncParam = PublicFuction.CNullToStr(dt.Rows[i]["NotPropertyFeeType"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 非物服务收入-详情（本年 非物业服务收入   月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="notPropertyFeeType">泛物业类型类型</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetNotPropertyFeeTypeDetail(int notPropertyFeeType, int year)
        {
            // Breaks one NotPropertyFeeType down across business types 1, 2, 3, 4, 5 and 11,
            // whereas GetNotPropertyFeeType reads only BusinessSystemsType 0 rows, so the detail
            // rows and the summary row come from different rows of the table. Grouping includes
            // the type code, so types without a lookup name still come back as separate rows, each
            // with a null name.
            string sql = @"SELECT SUM(a.Fee) AS IncomeFee,a.BusinessSystemsType,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE a.IncomeType = 2
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.NotPropertyFeeType = @NotPropertyFeeTypeName
                            AND a.BusinessSystemsType IN(1,2,3,4,5,11)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.BusinessSystemsType,p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // @NotPropertyFeeTypeName carries the integer notPropertyFeeType code, which is
            // compared with the NotPropertyFeeType column.
            pl.addParameter("@NotPropertyFeeTypeName", SqlDbType.Int, 0, notPropertyFeeType);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.IncomeFee = PublicFuction.CNullToDec(dt.Rows[i]["IncomeFee"]);
                    // The business type's name goes into NotPropertyFeeTypeName, so callers read
                    // the breakdown label from that property; BusinessSystemsTypeName is not set
                    // here.
                    entity.NotPropertyFeeTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 支出构成（本年 不含物管  支出明细  总支出  月度报/季度报最新合计汇总）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetCostType(int year)
        {
            // Sums ItemType 2 fees per CostType for codes 1 to 6 and 8, over the latest month
            // filing per SummaryDate in the year, with ReportType 3 and 4 excluded. The CostType 8
            // row is returned next to the others, and it is the only cost type that
            // GetOutlayFeeNew and the other outlay methods read.
            string sql = @"SELECT SUM(a.Fee) AS OutlayFee,
                            CASE a.CostType 
                                WHEN 1 THEN '主营业务成本'
                                WHEN 2 THEN '人均经营成本'
                                WHEN 3 THEN '人力成本'
                                WHEN 4 THEN '管理费'
                                WHEN 5 THEN '人均管理费'
                                WHEN 6 THEN '实际缴纳税费'
                                WHEN 8 THEN '总支出'
                            ELSE '' END OutlayFeeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.ReportType NOT IN(3,4)
                            AND a.CostType IN(1,2,3,4,5,6,8)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY CostType";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.OutlayFee = PublicFuction.CNullToDec(dt.Rows[i]["OutlayFee"]);
                    // Only the CASE label is returned, not the CostType code, so callers tell rows
                    // apart by OutlayFeeName.
                    entity.OutlayFeeName = PublicFuction.CNullToStr(dt.Rows[i]["OutlayFeeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 各管理业态盈利（当年 管理盈利业态  本年  月度报/季度报最新合计汇总） 
        /// </summary>
        /// <param name="businessSystemsTypes">管理盈利业态</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetProfitFee(string businessSystemsTypes, int year)
        {
            // tmp starts empty, so a null, empty or wholly non-numeric businessSystemsTypes adds
            // no business type filter, and every type is summed.
            string tmp = "";
            if (!string.IsNullOrEmpty(businessSystemsTypes))
            {
                List<string> typeIds = new List<string>();
                // Each comma-separated part is trimmed and parsed, and parts that are not integers
                // are skipped. For example, "1, 2,x,5" yields 1, 2 and 5.
                foreach (string part in businessSystemsTypes.Split(','))
                {
                    int typeId;
                    if (int.TryParse(part.Trim(), out typeId))
                    {
                        // The clause is rebuilt from the parsed ints, so only their decimal text
                        // reaches the SQL, not the caller's raw string.
                        typeIds.Add(typeId.ToString());
                    }
                }
                if (typeIds.Count > 0)
                {
                    // For the example above, tmp becomes " AND a.BusinessSystemsType IN(1,2,5) ",
                    // which is spliced into the WHERE clause below.
                    tmp = " AND a.BusinessSystemsType IN(" + string.Join(",", typeIds) + ") ";
                }
            }
            // No latest-month join here: every ItemType 3 row with ItemStatus 2, ReportType 2 and
            // a SummaryDate in the year is summed per business type name, across all its month
            // filings. The lookup and grouping follow GetBusinessSystemsType, so codes without a
            // name merge into one null-named row.
            string sql = @"SELECT SUM(a.Fee) AS ProfitFee,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE b.ItemStatus = 2
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.ItemType = 3 
                            AND a.ReportType NOT IN(3,4)
                            AND a.ReportType = 2
                            " + tmp + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.ProfitFee = PublicFuction.CNullToDec(dt.Rows[i]["ProfitFee"]);
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得往年应收费比例 
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetShouldChargeRateByYear(int year)
        {
            // Yearly series of the averaged nonzero ShouldChargeRate: one row per SummaryDate up
            // to year, each from its latest month filing. ORDER BY SummaryDate puts the oldest
            // period first, unlike GetIncomeFeeByYear, which sets no order.
            string sql = @"SELECT AVG(ShouldChargeRate) AS ShouldChargeRate,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ShouldChargeRate <> 0 
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY A.SummaryDate
                            ORDER BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.ShouldChargeRate = PublicFuction.CNullToDec(dt.Rows[i]["ShouldChargeRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得往年应收费比例-货币资金整体  本部+下属公司
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetShouldChargeRateByAvg(int year)
        {
            // GetShouldChargeRateByYear excludes ReportType 3 and 4, but this query reads only
            // ReportType 4 rows with SheetID 4 and BusinessSystemsType 0. It keeps the same
            // latest-month selection, zero-rate exclusion and oldest-first order.
            string sql = @"SELECT AVG(ShouldChargeRate) AS ShouldChargeRate,a.SummaryDate 
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ShouldChargeRate <> 0 
                            AND c.ItemStatus = 2
                            AND a.ReportType = 4
                            AND a.SheetID = 4
                            AND a.BusinessSystemsType = 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY A.SummaryDate
                            ORDER BY a.SummaryDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.ShouldChargeRate = PublicFuction.CNullToDec(dt.Rows[i]["ShouldChargeRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得月度应收费比例（季度 本年）
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetShouldChargeRate(int year)
        {
            // The year filter is on SummaryDate while rows are grouped by SummaryMonthDate.
            // Membership therefore follows the period date's year, and each returned row is one
            // filing month. Zero rates and ReportType 3 and 4 are excluded before averaging.
            string sql = @"SELECT AVG(ShouldChargeRate) AS ShouldChargeRate,SummaryMonthDate 
                            FROM Fact_CW_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.ShouldChargeRate <> 0 
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryMonthDate";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.ShouldChargeRate = PublicFuction.CNullToDec(dt.Rows[i]["ShouldChargeRate"]) * 100;
                    // Only SummaryMonthDate is set, and each rate is again multiplied by 100
                    // before being stored.
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 各业态物业费收费率 
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetPropertyFeeRate(int year)
        {
            // Averages nonzero CurYearPropertyFeeRate per business type name over the year's
            // latest month filings. There is no business type restriction, so every code that
            // carries a rate appears, and codes without a lookup name merge into one null-named
            // group, ordered by OrderId.
            string sql = @"SELECT AVG(a.CurYearPropertyFeeRate) AS PropertyFeeRate,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE YEAR(a.SummaryDate) = @Year
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.CurYearPropertyFeeRate <> 0
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    entity.PropertyFeeRate = PublicFuction.CNullToDec(dt.Rows[i]["PropertyFeeRate"]) * 100;
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 本年度往年收缴率
        /// </summary>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public List<CWInfoEntity> GetPastYearPropertyFeeRate(int year)
        {
            // Same shape as GetPropertyFeeRate, but averages PastYearPropertyFeeRate, again
            // leaving out rows where that rate is 0 so they do not pull the average down.
            string sql = @"SELECT AVG(a.PastYearPropertyFeeRate) AS PastYearPropertyFeeRate,
                            p1.ParamValueName AS BusinessSystemsTypeName
                            FROM Fact_CW_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_CW_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE YEAR(a.SummaryDate) = @Year
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4)
                            AND a.PastYearPropertyFeeRate <> 0
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);

            COSystemLib.DataSource.Query(sql, pl, dt);

            List<CWInfoEntity> list = new List<CWInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                CWInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new CWInfoEntity();
                    // Scaled by 100 and stored in PastYearPropertyFeeRate; the other rate
                    // properties of these entities stay unset.
                    entity.PastYearPropertyFeeRate = PublicFuction.CNullToDec(dt.Rows[i]["PastYearPropertyFeeRate"]) * 100;
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    list.Add(entity);
                }
            }
            return list;
        }
    }
}
