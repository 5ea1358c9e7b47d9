/*
 * Reads quality indicators (complaint rate per ten thousand, warranty completion rate, owner
 * satisfaction, excellent project counts and supervision completion rate) from Fact_PZ_Info. Every
 * query joins BPM_Decision_DataFillIn on TaskID, keeps only fill-ins with ItemStatus 2, and limits
 * DepartmentID to the list held in the inherited DepartmentRight string. Each method builds its
 * SQL, runs it through COSystemLib.DataSource.Query into a new DataTable, and maps the rows onto
 * PZInfoEntity objects or onto a BlockIndexEntity holding a current-year and a previous-year
 * value. Rates are multiplied by 100 on the way out, while project counts pass through unscaled.
 * Apart from DepartmentRight, the only link between methods is that GetTenThousandComplaintRateYoY
 * and GetPDACompletionRateYoY each call their single-year query twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using COSystemLib.Base;
using ObteLix.BI.NewBI.Entity;

namespace ObteLix.BI.NewBI.Dao
{
    /// <summary>
    /// 品质指数Sql语句
    /// </summary>
    public class PZIndexDao : BaseDao
    {
        #region 万元投诉率

        /// <summary>
        /// 万元投诉率
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public PZInfoEntity GetTenThousandComplaintRateNew(int year)
        { 
            // For each SummaryDate, the inner query finds the latest SummaryMonthDate among
            // fill-ins with ItemStatus 2. The outer query keeps only rows at that month, so each
            // period is represented by its last monthly snapshot rather than by every month. The
            // inner MAX is taken across all departments and report types, so a department with no
            // row at that month adds nothing to the period. Zero rates, TaskID 0, report types 3
            // and 4, and departments outside DepartmentRight are filtered out before averaging.
            string sql = @"SELECT AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_PZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TaskID <> 0
                            AND c.ItemStatus = 2
                            AND a.TenThousandComplaintRate <> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            // The table is created here and filled in place by Query, so it is never null when
            // checked below.
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // Only the year is bound as a parameter. DepartmentRight is already part of the SQL
            // text.
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            // Remains null when the year has no qualifying rows. GetTenThousandComplaintRateYoY
            // turns that null into 0.
            PZInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new PZInfoEntity();
                // Only the first returned row is read. The stored average is scaled by 100, so an
                // average of 0.035 is returned as 3.5.
                entity.TenThousandComplaintRate = PublicFuction.CNullToDec(dt.Rows[0]["TenThousandComplaintRate"]) * 100;
                // The period date is kept so callers can tell which SummaryDate the value came
                // from.
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        #endregion

        #region 工程保修完成率

        /// <summary>
        /// 工程保修完成率
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public PZInfoEntity GetPDACompletionRateNew(int year)
        {
            // Uses the same latest-month snapshot and filters as GetTenThousandComplaintRateNew,
            // applied to PDACompletionRate. Rows whose PDACompletionRate is zero are excluded, so
            // they do not pull the average down.
            string sql = @"SELECT AVG(a.PDACompletionRate) AS PDACompletionRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_PZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TaskID <> 0
                            AND c.ItemStatus = 2
                            AND a.PDACompletionRate<> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            // Null signals that no row qualified for the year. GetPDACompletionRateYoY maps it to
            // 0.
            PZInfoEntity entity = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                entity = new PZInfoEntity();
                // Scaled by 100 like the other rates, e.g. 0.92 becomes 92.
                entity.PDACompletionRate = PublicFuction.CNullToDec(dt.Rows[0]["PDACompletionRate"]) * 100;
                entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        #endregion

        #region 工程保修完成率
        /// <summary>
        /// 万元投诉率同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetTenThousandComplaintRateYoY(int year)
        {
            // Only the requested year and the one directly before it are compared.
            int cYear = year;
            int sYear = year - 1;

            decimal curYear = 0;
            decimal preYear = 0;

            // Two separate database round trips, one per year. Either result may be null, which is
            // why each is checked before its rate is read.
            PZInfoEntity curPZEntity = GetTenThousandComplaintRateNew(cYear);
            PZInfoEntity prePZEntity = GetTenThousandComplaintRateNew(sYear);
            // A missing year becomes 0, so this method always returns an object, even when neither
            // year has data.
            curYear = curPZEntity == null ? 0 : curPZEntity.TenThousandComplaintRate;
            preYear = prePZEntity == null ? 0 : prePZEntity.TenThousandComplaintRate;

            return new BlockIndexEntity { CurYearValue = curYear, PreYearValue = preYear };
        }

        /// <summary>
        /// 工程保修率同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetPDACompletionRateYoY(int year)
        {
            // Same two-year layout as GetTenThousandComplaintRateYoY, for the warranty completion
            // rate.
            int cYear = year;
            int sYear = year - 1;

            decimal curYear = 0;
            decimal preYear = 0;

            // Each call runs the latest-month snapshot query for one year. A null result for a
            // year is mapped to 0 two lines down.
            PZInfoEntity curPZEntity = GetPDACompletionRateNew(cYear);
            PZInfoEntity prePZEntity = GetPDACompletionRateNew(sYear);
            curYear = curPZEntity == null ? 0 : curPZEntity.PDACompletionRate;
            preYear = prePZEntity == null ? 0 : prePZEntity.PDACompletionRate;

            // Both values are already scaled by 100 by GetPDACompletionRateNew, so no further
            // scaling happens here.
            return new BlockIndexEntity { CurYearValue = curYear, PreYearValue = preYear };
        }
        #endregion

        #region 业主满意度
        /// <summary>
        /// 业主满意度同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetOwnerRateYoY(int year)
        {
            // Returns at most two yearly averages for BusinessSystemsType 10 across the year and
            // the year before, newest SummaryDate first. The filter is OwnerRate >= 0, so zero
            // scores count toward the average and only negative values are dropped. There is no
            // latest-month snapshot here: every qualifying row of a period is averaged.
            string sql = @"SELECT TOP 2 AVG(a.OwnerRate) AS OwnerRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE BusinessSystemsType = 10
                            AND b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND a.OwnerRate >= 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // The lower bound is the year before, giving the two-year window that TOP 2 then trims
            // to the newest two periods.
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            COSystemLib.DataSource.Query(sql, pl, dt);

            // Stays null when no rows qualify, so unlike the non-_Bak rate comparisons a caller
            // can receive null.
            BlockIndexEntity entity = null;
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                // With a single row, its SummaryDate year decides the slot. For year Y, a row
                // dated in Y fills CurYearValue and leaves PreYearValue 0. A row dated in Y-1
                // fills PreYearValue and leaves CurYearValue 0.
                if (dt.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["OwnerRate"]) * 100;
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["OwnerRate"]) * 100;
                    }
                }
                else
                {
                    // With two rows, the DESC ordering puts the later period first, so row 0 is
                    // taken as the current year and row 1 as the previous one.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["OwnerRate"]) * 100;
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["OwnerRate"]) * 100;
                } 
            }
            return entity;
        }

        /// <summary>
        /// 业主满意度对比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetOwnerRate(int type, int year)
        {
            // Averages OwnerRate for the requested year per business-system label. The label is
            // taken from the System_ParamValue rows selected in the LEFT JOIN and matched on
            // BusinessSystemsType. Because it is a LEFT JOIN, types without a matching label are
            // still counted, grouped together under a null name.
            string sql = @"SELECT 
                            p1.ParamValueName AS BusinessSystemsTypeName,
                            AVG(a.OwnerRate) as OwnerRate
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE b.ItemStatus = 2
                            AND YEAR(SummaryDate) = @Year
                            AND a.ReportType NOT IN(3,4)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            AND a.OwnerRate >= 0";
            // type 0 selects business system types 1, 2 and 11, and any other value selects 3 and
            // 4. Both filters are fixed literals, so the type value itself never enters the SQL.
            if (type == 0)
            {
                sql += " AND a.BusinessSystemsType in(1,2,11)";
            }
            else
            {
                sql += " AND a.BusinessSystemsType in(3,4)";
            }
            // GROUP BY and ORDER BY are appended after the type filter so the WHERE clause is
            // complete first. Results follow the label table's OrderId, and OrderId is grouped as
            // well so it can be used for ordering.
            sql += " GROUP BY p1.ParamValueName,p1.OrderId ORDER BY p1.OrderId";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            // An empty result yields an empty list, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    entity.OwnerRate = PublicFuction.CNullToDec(dt.Rows[i]["OwnerRate"]) * 100;
                    // The label is read as a string, so an unmatched type's null name goes through
                    // CNullToStr.
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(dt.Rows[i]["BusinessSystemsTypeName"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }
        #endregion

        #region 优良优质工程

        /// <summary>
        /// 优良优质工程
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetExcellenceProjectCountYoY(int year)
        {
            // Sums project counts rather than averaging them, over the year and the year before,
            // newest period first, capped at two rows by TOP 2. Zero counts are excluded, so a
            // period with no excellent projects produces no row at all.
            string sql = @"SELECT TOP 2 SUM(a.ExcellenceProjectCount) AS ExcellenceProjectCount,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND a.ExcellenceProjectCount <> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            COSystemLib.DataSource.Query(sql, pl, dt);

            BlockIndexEntity entity = null;
            // TOP 2 keeps the count at two or fewer. Zero rows leave the result null.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                // A single row is placed by its SummaryDate year. Year Y goes to CurYearValue and
                // year Y-1 goes to PreYearValue, and the other slot stays 0.
                if (dt.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        // Counts are stored as they are, without the ×100 scaling used for rates.
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ExcellenceProjectCount"]);
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ExcellenceProjectCount"]);
                    }
                }
                else
                {
                    // Two rows arrive newest first, so row 0 is the current year and row 1 the
                    // previous one.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["ExcellenceProjectCount"]);
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["ExcellenceProjectCount"]);
                }
            }
            return entity;
        }

        /// <summary>
        /// 优良优质工程比较
        /// </summary>
        /// <param name="excellenceType"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GettExcellenceProjectCount(int excellenceType, int year)
        {
            // For the single ExcellenceType passed in, sums counts per SummaryDate within the
            // requested year, newest first. The CASE gives types 1, 2 and 3 fixed labels and any
            // other value an empty string. Because ExcellenceType is also a WHERE filter, all rows
            // of one call carry the same label.
            string sql = @"SELECT 
                            a.SummaryDate,
                            CASE a.ExcellenceType
	                            WHEN 1 THEN '国优'
	                            WHEN 2 THEN '省优'
	                            WHEN 3 THEN '市优'
	                            ELSE '' END AS ExcellenceTypeName,
                            SUM(a.ExcellenceProjectCount) AS ExcellenceProjectCount
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND YEAR(SummaryDate) = @Year
                            AND a.ExcellenceProjectCount <> 0
                            AND a.ExcellenceType = @ExcellenceType
                            AND a.ReportType NOT IN(3,4)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate,a.ExcellenceType
                            ORDER BY SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // Both the type and the year are bound as int parameters rather than spliced into the
            // text.
            pl.addParameter("@ExcellenceType", SqlDbType.Int, 0, excellenceType);
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    // Counts are unscaled. Each row becomes one entity with its count and period
                    // date.
                    entity.ExcellenceProjectCount = PublicFuction.CNullToDec(dt.Rows[i]["ExcellenceProjectCount"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }
        #endregion

        #region 万元投诉率

        /// <summary>
        /// 万元投诉率同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetTenThousandComplaintRateYoY_Bak(int year)
        {
            // Averages every qualifying row of a period directly, instead of using the
            // latest-month snapshot that GetTenThousandComplaintRateYoY relies on. The two methods
            // can therefore return different numbers for the same year. Zero rates, TaskID 0 and
            // report types 3 and 4 are excluded.
            string sql = @"SELECT TOP 2 AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND a.TenThousandComplaintRate <> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            COSystemLib.DataSource.Query(sql, pl, dt);

            // Null when neither year has data, whereas GetTenThousandComplaintRateYoY returns an
            // object with zeros in that case.
            BlockIndexEntity entity = null;
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                // One row: its SummaryDate year chooses whether it is the current or the previous
                // value, and the other slot stays 0.
                if (dt.Rows.Count == 1)
                {
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["TenThousandComplaintRate"]) * 100;
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["TenThousandComplaintRate"]) * 100;
                    }
                }
                else
                {
                    // Two rows: DESC order makes row 0 the later period. Both values are scaled by
                    // 100, e.g. 0.012 and 0.015 become 1.2 and 1.5.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["TenThousandComplaintRate"]) * 100;
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["TenThousandComplaintRate"]) * 100;
                }
            }
            return entity;
        }

        /// <summary>
        /// 万元投诉
        /// </summary>
        /// <param name="type"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetTenThousandComplaintRate(int type, int year)
        {
            // type chooses the shape of the series. 0 gives one point per SummaryDate across
            // years, and any other value gives one point per month of a single year.
            string sql = "";
            if (type == 0)
            {
                // Yearly series: for every SummaryDate up to and including the year, averages the
                // complaint rate at that period's latest SummaryMonthDate, newest first. Report
                // types 3, 4 and 5 are excluded, one more than in the two-year comparison queries.
                sql = @"SELECT 
                            a.SummaryDate,
                            AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate
                            FROM Fact_PZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_PZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TenThousandComplaintRate <> 0
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(3,4,5)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY SummaryDate DESC";
            }
            else
            {
                // Monthly series: averages per SummaryMonthDate for rows whose SummaryDate falls
                // in the year, oldest month first. This branch has no latest-month snapshot, since
                // each month is its own point.
                sql = @"SELECT 
                            a.SummaryMonthDate,
                            AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                           AND YEAR(a.SummaryDate) = @Year
                            AND a.TenThousandComplaintRate <> 0
                            AND a.ReportType NOT IN(3,4,5)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate
                            ORDER BY a.SummaryMonthDate";
            }
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The same @Year parameter serves both branches, as an upper bound in one and an exact
            // match in the other.
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    entity.TenThousandComplaintRate = PublicFuction.CNullToDec(dt.Rows[i]["TenThousandComplaintRate"]) * 100;
                    // Only the date column that the chosen query selects is read. The other date
                    // property keeps its default value.
                    if (type == 0)
                    {
                        entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    }
                    else
                    {
                        entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    }
                    listResult.Add(entity);
                }
            }
            return listResult;
        }

        /// <summary>
        /// 万元投诉
        /// </summary>
        /// <param name="type"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetTenThousandComplaintRateByAvg(int type, int year)
        {
            // Same two shapes as GetTenThousandComplaintRate, but restricted to report type 4
            // alone.
            string sql = "";
            if (type == 0)
            {
                // Yearly branch: the latest-month snapshot per SummaryDate, limited to the
                // requested year only rather than every year up to it, newest first.
                sql = @"SELECT 
                            a.SummaryDate,
                            AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate
                            FROM Fact_PZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_PZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TenThousandComplaintRate <> 0
                            AND c.ItemStatus = 2
                            AND a.ReportType IN(4)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY SummaryDate DESC";
            }
            else
            {
                // Monthly branch: filters on the year of SummaryMonthDate itself rather than
                // SummaryDate, so the months returned are those dated in the requested year.
                sql = @"SELECT 
                            a.SummaryMonthDate,
                            AVG(a.TenThousandComplaintRate) AS TenThousandComplaintRate
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND YEAR(SummaryMonthDate) = @Year
                            AND a.TenThousandComplaintRate <> 0
                            AND a.ReportType IN(4)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate
                            ORDER BY a.SummaryMonthDate";
            }
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    entity.TenThousandComplaintRate = PublicFuction.CNullToDec(dt.Rows[i]["TenThousandComplaintRate"]) * 100;
                    // type 0 rows carry SummaryDate and other rows carry SummaryMonthDate,
                    // matching the column each query returns.
                    if (type == 0)
                    {
                        entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    }
                    else
                    {
                        entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                    }
                    listResult.Add(entity);
                }
            }
            return listResult;
        }

        #endregion

        #region 监管完成率

        #region  监管完成率

        /// <summary>
        /// 监管完成率同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetSuperviseCompletionRateYoY(int year)
        {
            // Two-row comparison for the supervision completion rate over the year and the year
            // before, newest period first. Every qualifying row of a period is averaged, and zero
            // rates, TaskID 0 and report types 3 and 4 are excluded.
            string sql = @"SELECT TOP 2 AVG(a.SuperviseCompletionRate) AS SuperviseCompletionRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND a.SuperviseCompletionRate <> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            COSystemLib.DataSource.Query(sql, pl, dt);

            BlockIndexEntity entity = null;
            // Null when no period qualifies. TOP 2 keeps the count at two or fewer.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                if (dt.Rows.Count == 1)
                {
                    // For year Y, a lone row dated in Y becomes CurYearValue and a lone row dated
                    // in Y-1 becomes PreYearValue. The unused slot stays 0.
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["SuperviseCompletionRate"]) * 100;
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["SuperviseCompletionRate"]) * 100;
                    }
                }
                else
                {
                    // Row 0 is the later period because of the DESC ordering.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["SuperviseCompletionRate"]) * 100;
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["SuperviseCompletionRate"]) * 100;
                }
            }
            return entity;
        }

        /// <summary>
        /// 监管完成率
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetSuperviseCompletionRate(int year)
        {
            // Returns one average per SummaryDate for every period up to the year, oldest first,
            // with no lower year bound. Unlike the comparison query there is no TaskID <> 0
            // condition, and zero rates are still excluded.
            string sql = @"SELECT 
                            a.SummaryDate,
                            AVG(a.SuperviseCompletionRate) AS SuperviseCompletionRate
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.SuperviseCompletionRate <> 0
                            AND a.ReportType NOT IN(3,4)
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            AND YEAR(a.SummaryDate) <= @Year
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    // Scaled by 100, so 0.875 is stored as 87.5.
                    entity.SuperviseCompletionRate = PublicFuction.CNullToDec(dt.Rows[i]["SuperviseCompletionRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }

        #endregion

        #endregion

        #region 工程保修完成率

        #region 工程保修完成率
        /// <summary>
        /// 工程保修率同比
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public BlockIndexEntity GetPDACompletionRateYoY_Bak(int year)
        {
            // Two-row warranty completion comparison that averages every qualifying row of a
            // period. GetPDACompletionRateYoY uses the latest-month snapshot instead, so the two
            // can differ for the same year.
            string sql = @"SELECT TOP 2 AVG(a.PDACompletionRate) AS PDACompletionRate,a.SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND a.PDACompletionRate<> 0
                            AND a.ReportType NOT IN(3,4)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND YEAR(a.SummaryDate) >= @sYear
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate DESC";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            pl.addParameter("@SYear", SqlDbType.Int, 0, year - 1);
            COSystemLib.DataSource.Query(sql, pl, dt);

            BlockIndexEntity entity = null;
            // Zero rows give null. One or two rows give an object.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows.Count <= 2)
            {
                entity = new BlockIndexEntity();
                if (dt.Rows.Count == 1)
                {
                    // A single row goes to the slot matching its SummaryDate year, and the other
                    // slot is left at 0.
                    if (PublicFuction.CNullToDate(dt.Rows[0]["SummaryDate"]).Year == year)
                    {
                        entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["PDACompletionRate"]) * 100;
                        entity.PreYearValue = 0;
                    }
                    else
                    {
                        entity.CurYearValue = 0;
                        entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[0]["PDACompletionRate"]) * 100;
                    }
                }
                else
                {
                    // Row 0 is the newer period because of the DESC ordering, and both values are
                    // scaled by 100.
                    entity.CurYearValue = PublicFuction.CNullToDec(dt.Rows[0]["PDACompletionRate"]) * 100;
                    entity.PreYearValue = PublicFuction.CNullToDec(dt.Rows[1]["PDACompletionRate"]) * 100;
                }
            }
            return entity;
        }

        /// <summary>
        /// 工程保修完成率
        /// </summary>
        /// <param name="type"></param>
        /// <param name="year"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetPDACompletionRate(int type, int year, int reportType)
        {
            string sql = "";
            string reportTypeStr = "";
            // reportType 0 keeps the default exclusion of types 3 and 4. Any other value restricts
            // the query to exactly that type, e.g. 4 produces " AND a.ReportType IN (4) ".
            if (reportType == 0)
            {
                reportTypeStr = " AND a.ReportType NOT IN(3,4) ";
            }
            else
            {
                reportTypeStr = " AND a.ReportType IN (" + reportType + ") ";
            }

            // type 0 builds one point per SummaryDate, and any other value builds one point per
            // month.
            if (type == 0)
            {
                // Yearly branch: uses the latest-month snapshot per SummaryDate, but filters on
                // the year of SummaryMonthDate. A period is therefore kept when its latest month
                // is dated in the requested year. Results are oldest first.
                sql = @"SELECT 
                        a.SummaryDate,
                        AVG(a.PDACompletionRate) AS PDACompletionRate
                        FROM Fact_PZ_Info a
                        INNER JOIN (
	                        SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                        FROM Fact_PZ_Info a
	                        INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                        WHERE b.ItemStatus = 2
	                        GROUP BY a.SummaryDate
                        ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                        INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                        WHERE a.PDACompletionRate <> 0
                        AND c.ItemStatus = 2
                        AND YEAR(a.SummaryMonthDate) = " + year + @"
                        " + reportTypeStr + @"
                        AND a.DepartmentID in(" + DepartmentRight + @")
                        GROUP BY a.SummaryDate
                        ORDER BY a.SummaryDate";
            }
            else
            {
                // Monthly branch: averages per SummaryMonthDate within the year, oldest month
                // first. The report-type fragment is inserted after the rate filter.
                sql = @"SELECT 
                        a.SummaryMonthDate,
                        AVG(a.PDACompletionRate) AS PDACompletionRate
                        FROM Fact_PZ_Info a
                        INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                        WHERE b.ItemStatus = 2
                        AND YEAR(a.SummaryMonthDate) = " + year + @"
                        AND a.PDACompletionRate <> 0
                        " + reportTypeStr + @"
                        AND a.DepartmentID in(" + DepartmentRight + @")
                        GROUP BY a.SummaryMonthDate
                        ORDER BY a.SummaryMonthDate";
            }
            DataTable dt = new DataTable();
            // year and reportType are already written into the SQL text as integer literals, so
            // Query receives no parameter list.
            COSystemLib.DataSource.Query(sql, null, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                // The loop is split by type so each branch reads only the date column its query
                // selected.
                if (type == 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        entity = new PZInfoEntity();
                        // Scaled by 100 in both branches, so 0.9 becomes 90.
                        entity.PDACompletionRate = PublicFuction.CNullToDec(dt.Rows[i]["PDACompletionRate"]) * 100;
                        entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                        listResult.Add(entity);
                    }
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        entity = new PZInfoEntity();
                        entity.PDACompletionRate = PublicFuction.CNullToDec(dt.Rows[i]["PDACompletionRate"]) * 100;
                        entity.SummaryMonthDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryMonthDate"]);
                        listResult.Add(entity);
                    }
                }
            }
            return listResult;
        }
        #endregion

        #endregion

        #region 业主满意度

        /// <summary>
        /// 业主满意度
        /// </summary>
        /// <param name="reportType"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetOwnerRateByYear(int reportType, int year)
        {
            // reportType 0 means the default exclusion of types 3 and 4. Any other value keeps
            // only that single type, the same rule GetPDACompletionRate applies.
            string reportTypeStr = "";
            if (reportType == 0)
            {
                reportTypeStr = " AND a.ReportType NOT IN(3,4) ";
            }
            else
            {
                reportTypeStr = " AND a.ReportType IN(" + reportType + ") ";
            }
            // One owner-satisfaction average per SummaryDate for BusinessSystemsType 10, covering
            // every period up to the year. Zero scores count and negative values are dropped.
            // TaskID 0 rows are excluded.
            string sql = @"SELECT AVG(OwnerRate) AS OwnerRate,SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE BusinessSystemsType = 10
                            AND a.TaskID <> 0
                            AND b.ItemStatus = 2
                            AND a.OwnerRate >= 0
                            AND YEAR(a.SummaryDate) <= @Year
                            " + reportTypeStr + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryDate";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            // The report-type filter is in the text, and only the year is bound as a parameter.
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    // Scaled by 100, so an average of 0.8 becomes 80.
                    entity.OwnerRate = PublicFuction.CNullToDec(dt.Rows[i]["OwnerRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }
        #endregion

        #region 优良优质工程

        /// <summary>
        /// 优良优质工程
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetExcellenceProjectCountByYear(int year)
        {
            // Sums counts per SummaryDate for every period up to the year. Zero counts, TaskID 0
            // and report types 3, 4 and 5 are excluded.
            string sql = @"SELECT SUM(ExcellenceProjectCount) AS ExcellenceProjectCount,SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.ExcellenceProjectCount <> 0
                            AND a.TaskID <> 0
                            AND a.ReportType NOT IN(3,4,5)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryDate";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    // Counts are not scaled, unlike every rate in this class.
                    entity.ExcellenceProjectCount = PublicFuction.CNullToDec(dt.Rows[i]["ExcellenceProjectCount"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }
        #endregion

        #region 监管完成率

        #region  监管完成率

        /// <summary>
        /// 监管完成率
        /// </summary>
        /// <param name="reportType"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public List<PZInfoEntity> GetSuperviseCompletionRateByYear(int reportType, int year)
        {
            // reportType 0 excludes types 3 and 4. Any other value filters to that one type, e.g.
            // 3 yields " AND a.ReportType IN(3) ".
            string reportTypeStr = "";
            if (reportType == 0)
            {
                reportTypeStr = " AND a.ReportType NOT IN(3,4) ";
            }
            else
            {
                reportTypeStr = " AND a.ReportType IN(" + reportType + ") ";
            }
            // One supervision completion average per SummaryDate up to the year, with zero rates
            // and TaskID 0 excluded and the report-type fragment inserted after the year filter.
            string sql = @"SELECT AVG(SuperviseCompletionRate) AS SuperviseCompletionRate,SummaryDate 
                            FROM Fact_PZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE b.ItemStatus = 2
                            AND a.SuperviseCompletionRate <> 0
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryDate) <= @Year
                            " + reportTypeStr + @"
                            AND a.DepartmentID in(" + DepartmentRight + @")
                            GROUP BY SummaryDate";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Year", SqlDbType.Int, 0, year);
            // Only the year is bound. The report-type fragment is fixed text built from an int.
            COSystemLib.DataSource.Query(sql, pl, dt);

            List<PZInfoEntity> listResult = new List<PZInfoEntity>();
            if (dt != null && dt.Rows.Count > 0)
            {
                PZInfoEntity entity = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    entity = new PZInfoEntity();
                    // Scaled by 100 like the other rates, and the result is an empty list rather
                    // than null when nothing matches.
                    entity.SuperviseCompletionRate = PublicFuction.CNullToDec(dt.Rows[i]["SuperviseCompletionRate"]) * 100;
                    entity.SummaryDate = PublicFuction.CNullToDate(dt.Rows[i]["SummaryDate"]);
                    listResult.Add(entity);
                }
            }
            return listResult;
        }

        #endregion

        #endregion
    }
}
