/*
 * Sums development indicators (managed area by kind, house counts, project counts and delivery
 * area) from Fact_FZ_Info for the departments in DepartmentRight. Every query joins
 * BPM_Decision_DataFillIn, so only rows whose task has ItemStatus 2 are counted. The yearly
 * queries keep, for each SummaryDate, only the rows of its latest SummaryMonthDate; the ByMonth
 * queries group every month separately. The single-value *New methods return one FZInfoEntity or
 * null, and the *YoY methods call them for a year and the year before, turning null into 0. The
 * list methods map each result row to a new entity.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.BI.NewBI.BLL;
using ObteLix.BI.NewBI.Entity;

namespace ObteLix.BI.NewBI.Dao
{
    public class FZIndexDao : BaseDao
    {
        //总管理面积
        public FZInfoEntity GetTotalAreaNew(int year)
        {
            // Total managed area is the four area sums added together over SheetID 1 rows. The
            // derived table b finds, per SummaryDate, the largest SummaryMonthDate among rows with
            // ItemStatus 2, and the join keeps only rows from that month. A SummaryDate reported
            // in months A and B (A earlier) is therefore counted once, from B only. In SQL a NULL
            // sum makes the whole addition NULL.
            string funcSql = @"SELECT (
                                sum(a.ServiceArea) + 
                                sum(a.AssumeControlArea) + 
                                sum(a.ConsultingArea) + 
                                sum(a.HostingArea)) AS TotalArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.SheetID = 1
                            AND c.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate";

            // A fresh table per call, which DataSource.Query fills with the result set; nothing
            // carries over from earlier calls.
            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            // The year is compared with YEAR(a.SummaryDate), so every SummaryDate within that
            // calendar year matches.
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            // Only @Year travels as a bound parameter. DepartmentRight was concatenated into
            // funcSql above, so its text becomes part of the statement and has to form a valid
            // comma-separated IN list.
            DataSource.Query(funcSql, param, funcDt);
            FZInfoEntity entity = null;
            // Rows.Count > 0 guards the Rows[0] access below. With no matching rows the method
            // returns null, and callers such as GetTotalAreaYoY substitute 0.
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                entity = new FZInfoEntity();
                // Only Rows[0] is read. GROUP BY SummaryDate gives one row per SummaryDate in the
                // year, so if the year holds two SummaryDate values the second is ignored. With no
                // ORDER BY, which row comes first is left to the database.
                entity.TotalArea = PublicFuction.CNullToDec(funcDt.Rows[0]["TotalArea"]);
                entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        //总户数
        public FZInfoEntity GetHouseCountNew(int year)
        {
            // Sums HouseNumber over rows with ItemType 1, BusinessSystemsType 99 and ReportType
            // other than 2 or 3, restricted to each SummaryDate's latest month. The latest-month
            // subquery has no department, ItemType or type filter, so the month is chosen across
            // the whole table. Rows of the selected departments that exist only in an earlier
            // month of that SummaryDate are not counted.
            string funcSql = @"SELECT sum(a.HouseNumber) as HouseNumber,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TaskID <> 0 AND a.ItemType = 1
                            AND c.ItemStatus = 2
                            AND a.BusinessSystemsType = 99
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            FZInfoEntity entity = null;
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                entity = new FZInfoEntity();
                // The column lookup must match the SQL alias HouseNumber, not the property name.
                // DataRow throws when indexed by a column name the result set does not contain.
                entity.HouseCount = PublicFuction.CNullToInt(funcDt.Rows[0]["HouseNumber"]);
                entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        //总项目个数
        public FZInfoEntity GetProjectCountNew(int year)
        {
            // Uses the same filters as GetHouseCountNew but sums ItemNumber, so a year's project
            // and house counts come from exactly the same set of rows.
            string funcSql = @"SELECT sum(a.ItemNumber) AS ProjectCount,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TaskID <> 0 AND a.ItemType = 1
                            AND c.ItemStatus = 2
                            AND a.BusinessSystemsType = 99
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            FZInfoEntity entity = null;
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                entity = new FZInfoEntity();
                // Reads the ProjectCount alias from the first SummaryDate row only, as
                // GetTotalAreaNew does.
                entity.ProjectCount = PublicFuction.CNullToInt(funcDt.Rows[0]["ProjectCount"]);
                entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }
        //权益管控面积
        public FZInfoEntity GetXQAreaNew(int year)
        {
            // Sums AssumeControlArea over ItemType 2 rows with BusinessSystemsType 99 from the
            // latest month of each SummaryDate. Unlike the count queries, there is no ReportType
            // condition here.
            string funcSql = @"SELECT sum(AssumeControlArea) as AssumeControlArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND BusinessSystemsType = 99
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate";
            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            FZInfoEntity entity = null;
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                entity = new FZInfoEntity();
                // The result lands in AssumeControlArea; TotalArea and the other area properties
                // keep their default of 0.
                entity.AssumeControlArea = PublicFuction.CNullToDec(funcDt.Rows[0]["AssumeControlArea"]);
                entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }



        //交付面积
        public FZInfoEntity GetJFAreaNew(int year)
        {
            // Sums DeliveryArea over ItemType 3 rows with BusinessSystemsType 99. There is no
            // a.TaskID <> 0 condition, but the inner join to c still requires a
            // BPM_Decision_DataFillIn row with ItemStatus 2 for the task.
            string funcSql = @"SELECT sum(a.DeliveryArea) as DeliveryArea,A.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE ItemType = 3
                            AND c.ItemStatus = 2
                            AND BusinessSystemsType = 99
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            FZInfoEntity entity = null;
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                entity = new FZInfoEntity();
                // As in the other single-value methods, only the first row's delivery area and
                // SummaryDate are taken.
                entity.DeliveryArea = PublicFuction.CNullToInt(funcDt.Rows[0]["DeliveryArea"]);
                entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[0]["SummaryDate"]);
            }
            return entity;
        }

        //总管理面积
        public BlockIndexEntity GetTotalAreaYoY(int year)
        {
            // For year N, this runs GetTotalAreaNew(N) and GetTotalAreaNew(N - 1) as two separate
            // queries; each uses its own year's first SummaryDate row.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;

            FZInfoEntity curYearEntity = GetTotalAreaNew(curYear);
            FZInfoEntity preYearEntity = GetTotalAreaNew(preYear);

            // A year without rows yields a null entity and is reported as 0. For example, no data
            // for N and TotalArea 500 for N - 1 gives CurYearValue 0 and PreYearValue 500; a
            // missing year and a real zero look the same here.
            curYearValue = (curYearEntity == null ? 0 : curYearEntity.TotalArea);
            preYearValue = (preYearEntity == null ? 0 : preYearEntity.TotalArea);

            // No difference or ratio is computed; BlockIndexEntity receives only the two raw
            // values.
            return new BlockIndexEntity()
            {
                CurYearValue = curYearValue,
                PreYearValue = preYearValue
            };
        }

        //总户数
        public BlockIndexEntity GetHouseCountYoY(int year)
        {
            // Follows the same two-query pattern as GetTotalAreaYoY, with int house counts from
            // GetHouseCountNew; a null entity for either year becomes 0.
            int curYear = year;
            int preYear = year - 1;
            int curYearValue = 0;
            int preYearValue = 0;

            FZInfoEntity curYearEntity = GetHouseCountNew(curYear);
            FZInfoEntity preYearEntity = GetHouseCountNew(preYear);

            curYearValue = (curYearEntity == null ? 0 : curYearEntity.HouseCount);
            preYearValue = (preYearEntity == null ? 0 : preYearEntity.HouseCount);

            return new BlockIndexEntity()
            {
                CurYearValue = curYearValue,
                PreYearValue = preYearValue
            };
        }

        //总项目个数
        public BlockIndexEntity GetProjectCountYoY(int year)
        {
            // Project counts for N and N - 1 via GetProjectCountNew. Both years use identical
            // filters, so the two values compare like for like.
            int curYear = year;
            int preYear = year - 1;
            int curYearValue = 0;
            int preYearValue = 0;

            FZInfoEntity curYearEntity = GetProjectCountNew(curYear);
            FZInfoEntity preYearEntity = GetProjectCountNew(preYear);

            curYearValue = (curYearEntity == null ? 0 : curYearEntity.ProjectCount);
            preYearValue = (preYearEntity == null ? 0 : preYearEntity.ProjectCount);

            return new BlockIndexEntity()
            {
                CurYearValue = curYearValue,
                PreYearValue = preYearValue
            };
        }
        //权益管控面积
        public BlockIndexEntity GetXQAreaYoY(int year)
        {
            // AssumeControlArea for N and N - 1 via GetXQAreaNew; a year with no ItemType 2 rows
            // reports 0.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;

            FZInfoEntity curYearEntity = GetXQAreaNew(curYear);
            FZInfoEntity preYearEntity = GetXQAreaNew(preYear);

            curYearValue = (curYearEntity == null ? 0 : curYearEntity.AssumeControlArea);
            preYearValue = (preYearEntity == null ? 0 : preYearEntity.AssumeControlArea);

            return new BlockIndexEntity()
            {
                CurYearValue = curYearValue,
                PreYearValue = preYearValue
            };
        }

        //交付面积
        public BlockIndexEntity GetJFAreaYoY(int year)
        {
            // Delivery area for N and N - 1 via GetJFAreaNew, with null mapped to 0 as in the
            // other YoY methods.
            int curYear = year;
            int preYear = year - 1;
            decimal curYearValue = 0;
            decimal preYearValue = 0;

            FZInfoEntity curYearEntity = GetJFAreaNew(curYear);
            FZInfoEntity preYearEntity = GetJFAreaNew(preYear);

            curYearValue = (curYearEntity == null ? 0 : curYearEntity.DeliveryArea);
            preYearValue = (preYearEntity == null ? 0 : preYearEntity.DeliveryArea);

            return new BlockIndexEntity()
            {
                CurYearValue = curYearValue,
                PreYearValue = preYearValue
            };
        }

        //根据年度查询总管理面积
        public List<FZInfoEntity> GetTotalAreaByYear(int year)
        {
            // Uses the same total as GetTotalAreaNew, but YEAR(SummaryDate) <= @Year returns one
            // row per SummaryDate from the earliest in the table through the requested year. ORDER
            // BY SummaryDate ascending makes the list a time series, oldest first.
            string funcSql = @"SELECT
                                (sum(a.ServiceArea) + 
                                sum(a.AssumeControlArea) + 
                                sum(a.ConsultingArea) + 
                                sum(a.HostingArea)) AS TotalArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.SheetID = 1
                            AND c.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate
                            ORDER BY a.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                // The loop keeps the database's SummaryDate order, so list index 0 is the oldest
                // period.
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // The summed total is stored in ServiceArea rather than TotalArea, so code
                    // reading this list must take the value from ServiceArea.
                    entity.ServiceArea = PublicFuction.CNullToInt(funcDt.Rows[i]["TotalArea"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Monthly total area for one year. There is no latest-month subquery, so every
        /// SummaryMonthDate in the year with ItemStatus 2 rows gives its own row of the four area
        /// sums added together. Filtering is on YEAR(SummaryMonthDate), not SummaryDate, and with
        /// no ORDER BY the rows come back in database order.
        /// </summary>
        public List<FZInfoEntity> GetTotalAreaByMonth(int year)
        {
            string funcSql = @"SELECT
                            SUM(a.ServiceArea) + 
                            SUM(a.AssumeControlArea) + 
                            SUM(a.ConsultingArea) + 
                            SUM(a.HostingArea) AS TotalArea,a.SummaryMonthDate
                        FROM Fact_FZ_Info a
                        INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                        WHERE a.SheetID = 1
                        AND a.TaskID <> 0
                        AND b.ItemStatus = 2
                        AND YEAR(a.SummaryMonthDate) = @Year
                        AND a.DepartmentID in(" + this.DepartmentRight + @")
                        GROUP BY a.SummaryMonthDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // As in GetTotalAreaByYear, the sum goes into ServiceArea. The period is
                    // carried by SummaryMonthDate, while SummaryDate stays at default(DateTime).
                    entity.ServiceArea = PublicFuction.CNullToInt(funcDt.Rows[i]["TotalArea"]);
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //权益管控面积
        public List<FZInfoEntity> GetAssumeControlAreaByYear(int year)
        {
            // AssumeControlArea history for ItemType 2 and BusinessSystemsType 99 up to and
            // including the requested year. It gives one row per SummaryDate, taken from its
            // latest month, ordered oldest first.
            string funcSql = @"SELECT sum(a.AssumeControlArea) as AssumeControlArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND BusinessSystemsType = 99
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate
                            ORDER BY a.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // Each row becomes its own entity, paired with its SummaryDate so callers can
                    // place it on a timeline.
                    entity.AssumeControlArea =PublicFuction.CNullToInt(funcDt.Rows[i]["AssumeControlArea"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Per-month AssumeControlArea for the given year, one row per SummaryMonthDate, with the
        /// same ItemType and BusinessSystemsType filters as GetAssumeControlAreaByYear. Every month
        /// is summed on its own rather than being reduced to a latest snapshot.
        /// </summary>
        public List<FZInfoEntity> GetAssumeControlAreaByMonth(int year)
        {
            string funcSql = @"SELECT SUM(AssumeControlArea) AS AssumeControlArea,SummaryMonthDate
                            FROM Fact_FZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE a.ItemType = 2
                            AND BusinessSystemsType = 99
                            AND b.ItemStatus = 2
                            AND a.TaskID <> 0
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    entity.AssumeControlArea = PublicFuction.CNullToInt(funcDt.Rows[i]["AssumeControlArea"]);
                    // Only SummaryMonthDate identifies the period here; SummaryDate is left unset.
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //交付面积
        public List<FZInfoEntity> GetDeliveryAreaByYear(int year)
        {
            // Delivery area history up to the requested year, oldest first, taken from the latest
            // month of each SummaryDate. Like GetJFAreaNew, it has no TaskID <> 0 condition.
            string funcSql = @"SELECT sum(a.DeliveryArea) as DeliveryArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE ItemType = 3
                            AND c.ItemStatus = 2
                            AND BusinessSystemsType = 99
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY A.SummaryDate
                            ORDER BY a.SummaryDate";
            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    entity.DeliveryArea = PublicFuction.CNullToInt(funcDt.Rows[i]["DeliveryArea"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Per-month delivery area for one year with ItemType 3 and BusinessSystemsType 99. Each
        /// SummaryMonthDate is summed separately, and with no ORDER BY the rows arrive in database
        /// order.
        /// </summary>
        public List<FZInfoEntity> GetDeliveryAreaByMonth(int year)
        {
            string funcSql = @"SELECT SUM(DeliveryArea) AS DeliveryArea,SummaryMonthDate
                            FROM Fact_FZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE ItemType = 3
                            AND b.ItemStatus = 2
                            AND BusinessSystemsType = 99
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    entity.DeliveryArea = PublicFuction.CNullToInt(funcDt.Rows[i]["DeliveryArea"]);
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //各类管理面积
        public List<FZInfoEntity> GetTotalArea(int year)
        {
            // Returns the four area kinds separately instead of their sum, for SheetID 1 rows from
            // the latest month of each SummaryDate in the year. With the same filters as
            // GetTotalAreaNew, the four SQL sums for one SummaryDate add up to that method's
            // TotalArea.
            string funcSql = @"SELECT
                            sum(a.ServiceArea) as ServiceArea,
                            sum(a.AssumeControlArea) as AssumeControlArea, 
                            sum(a.ConsultingArea) as ConsultingArea, 
                            sum(a.HostingArea) as HostingArea,a.SummaryDate
                        FROM Fact_FZ_Info a
                        INNER JOIN (
	                        SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                        FROM Fact_FZ_Info a
	                        INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                        WHERE b.ItemStatus = 2
	                        GROUP BY a.SummaryDate
                        ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                        INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                        WHERE a.SheetID = 1
                        AND c.ItemStatus = 2
                        AND a.TaskID <> 0
                        AND YEAR(a.SummaryDate) = @Year
                        AND a.DepartmentID in(" + this.DepartmentRight + @")
                        GROUP BY A.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // Each area column is read under its own alias; a year with two SummaryDate
                    // values yields two entities.
                    entity.ServiceArea = PublicFuction.CNullToInt(funcDt.Rows[i]["ServiceArea"]);
                    entity.AssumeControlArea = PublicFuction.CNullToInt(funcDt.Rows[i]["AssumeControlArea"]);
                    entity.ConsultingArea = PublicFuction.CNullToInt(funcDt.Rows[i]["ConsultingArea"]);
                    entity.HostingArea = PublicFuction.CNullToInt(funcDt.Rows[i]["HostingArea"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //项目个数(projectCount)
        public List<FZInfoEntity> GetProjectCount(int year)
        {
            // Project counts split by business type. BusinessSystemsType is matched against
            // System_ParamValue rows of a fixed ParamTypeID to get a display name and a sort key.
            // The LEFT JOIN keeps types without a match; their name and OrderId are NULL, so they
            // fall into one shared group per SummaryDate. There is no BusinessSystemsType = 99 or
            // TaskID <> 0 condition, so each type gets its own row, sorted by p1.OrderId.
            string funcSql = @"SELECT 
                            p1.ParamValueName AS BusinessSystemsTypeName,
                            sum(a.ItemNumber) AS ProjectCount,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE  a.ItemType = 1
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryDate, p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                // With several SummaryDate values in the year, the same type name appears once per
                // SummaryDate; the list keeps them as separate entries.
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    entity.ProjectCount = PublicFuction.CNullToInt(funcDt.Rows[i]["ProjectCount"]);
                    // The name comes from the LEFT JOIN and is NULL for types without a
                    // System_ParamValue entry.
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(funcDt.Rows[i]["BusinessSystemsTypeName"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //房屋数(houseCount)
        public List<FZInfoEntity> GetHouseCount(int year)
        {
            // Uses the same joins, filters, grouping and ordering as GetProjectCount but sums
            // HouseNumber into the HouseCount alias. For the same data, the two lists therefore
            // line up type by type.
            string funcSql = @"SELECT 
                            p1.ParamValueName AS BusinessSystemsTypeName,
                            sum(a.HouseNumber) AS HouseCount,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE  a.ItemType = 1
                            AND c.ItemStatus = 2
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryDate, p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";


            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // Reads the HouseCount alias; this query renames HouseNumber, unlike
                    // GetHouseCountNew, which keeps the original name.
                    entity.HouseCount = PublicFuction.CNullToInt(funcDt.Rows[i]["HouseCount"]);
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(funcDt.Rows[i]["BusinessSystemsTypeName"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        public List<FZInfoEntity> GetXQArea(int year) //权益管控面积
        {
            // AssumeControlArea per business type for ItemType 2 rows from the latest month of
            // each SummaryDate. BusinessSystemsType 0 and ReportType 2 and 3 are left out, and
            // unmatched types share a NULL name group as in GetProjectCount.
            string funcSql = @"SELECT 
                            p1.ParamValueName AS BusinessSystemsTypeName,
                            sum(AssumeControlArea) AS AssumeControlArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType
                            WHERE a.ItemType = 2
                            AND c.ItemStatus = 2
                            AND a.BusinessSystemsType <> 0
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryDate,p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // Each type's area is stored with its name and SummaryDate, keeping the
                    // OrderId order of the query.
                    entity.AssumeControlArea = PublicFuction.CNullToInt(funcDt.Rows[i]["AssumeControlArea"]);
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(funcDt.Rows[i]["BusinessSystemsTypeName"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //交付面积
        public List<FZInfoEntity> GetJFArea(int year)
        {
            // Delivery area per business type for ItemType 3 rows. It has the same type-name join,
            // exclusions and OrderId ordering as GetXQArea.
            string funcSql = @"SELECT 
                            p1.ParamValueName AS BusinessSystemsTypeName,
                            sum(DeliveryArea) AS DeliveryArea,a.SummaryDate
                            FROM Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            LEFT JOIN System_ParamValue p1 ON p1.ParamTypeID = 90000515 AND p1.ParamValue = a.BusinessSystemsType 
                            WHERE a.ItemType = 3
                            AND c.ItemStatus = 2
                            AND a.BusinessSystemsType <> 0
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryDate,p1.ParamValueName,p1.OrderId
                            ORDER BY p1.OrderId";
            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // One entity per type and SummaryDate. A type with no ItemType 3 rows in the
                    // year gets no entry at all rather than a zero.
                    entity.DeliveryArea = PublicFuction.CNullToInt(funcDt.Rows[i]["DeliveryArea"]);
                    entity.BusinessSystemsTypeName = PublicFuction.CNullToStr(funcDt.Rows[i]["BusinessSystemsTypeName"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        //查询项目个数和房屋数
        public List<FZInfoEntity> GetProjectAndHouseByYear(int year)
        {
            // Project and house counts side by side per SummaryDate up to the requested year,
            // oldest first. The filters match GetProjectCountNew and GetHouseCountNew, so each row
            // agrees with those methods for its SummaryDate.
            string funcSql = @"SELECT sum(a.ItemNumber) as ItemNumber,
                            sum(a.HouseNumber) as HouseNumber,
                            a.SummaryDate
                            FROM dbo.Fact_FZ_Info a
                            INNER JOIN (
	                            SELECT a.SummaryDate,MAX(a.SummaryMonthDate) AS SummaryMonthDate
	                            FROM Fact_FZ_Info a
	                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID 
	                            WHERE b.ItemStatus = 2
	                            GROUP BY a.SummaryDate
                            ) b ON a.SummaryDate = b.SummaryDate AND a.SummaryMonthDate = b.SummaryMonthDate
                            INNER JOIN BPM_Decision_DataFillIn c ON a.TaskID = c.TaskID
                            WHERE a.TaskID <> 0 AND a.ItemType = 1
                            AND c.ItemStatus = 2
                            AND a.BusinessSystemsType = 99
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryDate) <= @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryDate
                            ORDER BY a.SummaryDate";

            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();

            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // The SQL aliases ItemNumber and HouseNumber map onto ProjectCount and
                    // HouseCount; renaming either alias means changing these lookups too.
                    entity.ProjectCount = PublicFuction.CNullToInt(funcDt.Rows[i]["ItemNumber"]);
                    entity.HouseCount = PublicFuction.CNullToInt(funcDt.Rows[i]["HouseNumber"]);
                    entity.SummaryDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Monthly project and house counts within one year, one row per SummaryMonthDate. There is
        /// no latest-month reduction and no ORDER BY; the other filters match
        /// GetProjectAndHouseByYear.
        /// </summary>
        public List<FZInfoEntity> GetProjectAndHouseByMonth(int year)
        {
            string funcSql = @"SELECT SUM(a.ItemNumber) AS ItemNumber,
                            SUM(a.HouseNumber) AS HouseNumber,
                            a.SummaryMonthDate
                            FROM dbo.Fact_FZ_Info a
                            INNER JOIN BPM_Decision_DataFillIn b ON a.TaskID = b.TaskID
                            WHERE a.TaskID <> 0 AND a.ItemType = 1
                            AND a.BusinessSystemsType = 99
                            AND b.ItemStatus = 2
                            AND a.ReportType NOT IN(2,3)
                            AND YEAR(a.SummaryMonthDate) = @Year
                            AND a.DepartmentID in(" + this.DepartmentRight + @")
                            GROUP BY a.SummaryMonthDate";
            DataTable funcDt = new DataTable();
            ParameterList param = new ParameterList();
            param.addParameter("@Year", SqlDbType.Int, 0, year);
            DataSource.Query(funcSql, param, funcDt);
            List<FZInfoEntity> list = new List<FZInfoEntity>();
            if (funcDt != null && funcDt.Rows.Count > 0)
            {
                FZInfoEntity entity = null;
                for (int i = 0; i < funcDt.Rows.Count; i++)
                {
                    entity = new FZInfoEntity();
                    // Both counts come from the same row, so a month's project and house figures
                    // always share one SummaryMonthDate.
                    entity.ProjectCount = PublicFuction.CNullToInt(funcDt.Rows[i]["ItemNumber"]);
                    entity.HouseCount = PublicFuction.CNullToInt(funcDt.Rows[i]["HouseNumber"]);
                    entity.SummaryMonthDate = PublicFuction.CNullToDate(funcDt.Rows[i]["SummaryMonthDate"]);
                    list.Add(entity);
                }
            }
            return list;
        }       
    }
}
