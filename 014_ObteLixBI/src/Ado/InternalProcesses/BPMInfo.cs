/*
 * Builds MDX queries against the InternalProcesses cube for a chosen month and returns the results
 * as entity lists. Each method formats the date as yyyy-MM-dd and splits it on '-' to get the year
 * and month keys of Dim_Global_DateTime members. It appends the query text into a StringBuilder,
 * runs it through DataSource.Query into a fresh DataTable, and wraps that table in an NSList of
 * BPMEntity or BPMIndexEntity. The methods share no state and can be called in any order, and each
 * call opens and closes its own cube connection.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using ObteLix.BI.Base;
using ObteLix.BI.Entity;

namespace ObteLix.BI.Ado.InternalProcesses
{
    /// <summary>
    /// 内部流程
    /// </summary>
    public class BPMInfo
    {
        /// <summary>
        /// 按月统计流程数量
        /// </summary>
        /// <returns></returns>
        public NSList<BPMEntity> QueryHistoryBPMCount(DateTime summaryDate)
        {
            // Returns the BPMCount measure per year, one row for each Year member up to
            // summaryDate's year, sliced by the SummaryDate months up to that month. For
            // 2024-03-15, curDate is "2024-03-15" and Split gives "2024", "03" and "15", so the
            // row range ends at key 2024-01-01T00:00:00 and the slicer at 2024-03-01T00:00:00.
            string curDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder sc = new StringBuilder();
            sc.Append("select {\r\n");
            sc.Append("[Measures].[BPMCount]\r\n");
            sc.Append("} on columns,{\r\n");
            // A null start in an MDX range means the range begins at the first member of the
            // level, so every earlier year is included.
            sc.AppendFormat("null:[Dim_Global_DateTime].[Year].&[{0}-01-01T00:00:00]\r\n", curDate.Split('-')[0]);
            sc.Append("} on rows\r\n");
            sc.Append("from [InternalProcesses]\r\n");
            // The slicer range also starts at null, so only months after the selected month are
            // cut off, and earlier years keep all their months.
            sc.AppendFormat("where null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            DataTable dt = new DataTable();
            // The ReturnCode is not checked here; when Query reports a failure, dt holds no rows
            // and the list is built from that empty table.
            DataSource.Query(sc.ToString(), dt);
            return new NSList<BPMEntity>(dt);
        }
        /// <summary>
        /// 内部流程办理指标
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<BPMIndexEntity> QueryBPMIndex(DateTime summaryDate)
        {
            // curDate anchors the Total and Cur ranges and preDate the Pre range. AddYears(-1)
            // keeps the month, and 2024-02-29 becomes 2023-02-28, so the Pre month key is still
            // month 02.
            string curDate = summaryDate.ToString("yyyy-MM-dd");
            string preDate = summaryDate.AddYears(-1).ToString("yyyy-MM-dd");

            StringBuilder sc = new StringBuilder();
            // The rate and average members defined later in this WITH block are built from the
            // nine sum members defined first.
            sc.Append("WITH\r\n");

            //流程办埋数/总流程办理数
            sc.Append("MEMBER [Measures].[TotalBPMCount] AS \r\n");
            sc.Append("sum(\r\n");
            // Total members sum a measure over every SummaryDate month from the first one up to
            // the selected month.
            sc.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]),\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("[Measures].[BPMCount]\r\n");
            sc.Append(")\r\n");

            //当年流程办埋数/历年流程办理数
            sc.Append("MEMBER [Measures].[CurBPMCount] AS \r\n");
            sc.Append("sum((\r\n");
            // Cur members sum from January of the selected year to the selected month; for 2024-03
            // the range runs from key 2024-01-01 to key 2024-03-01.
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", curDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[BPMCount]\r\n");
            sc.Append(")\r\n");

            //去年流程办埋数/前年流程办理数
            sc.Append("MEMBER [Measures].[PreBPMCount] AS \r\n");
            sc.Append("sum((\r\n");
            // Pre members use the same January-to-month span moved back one year, for example
            // 2023-01 to 2023-03 for a 2024-03 date, so Cur and Pre compare periods of equal
            // length.
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", preDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", preDate.Split('-')[0], preDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[BPMCount]\r\n");
            sc.Append(")\r\n");

            //超时流程办理数/总流程办理数
            sc.Append("MEMBER [Measures].[TotalTimeoutCount] AS \r\n");
            // The TimeoutCount sums reuse the Total, Cur and Pre ranges exactly, so each timeout
            // rate below divides counts taken over the same months.
            sc.Append("sum(\r\n");
            sc.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]),\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("[Measures].[TimeoutCount]\r\n");
            sc.Append(")\r\n");

            //当年超时流程办理数/历年流程办理数
            sc.Append("MEMBER [Measures].[CurTimeoutCount] AS \r\n");
            sc.Append("sum((\r\n");
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", curDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[TimeoutCount]\r\n");
            sc.Append(")\r\n");

            //去年超时流程办理数/前年流程办理数
            sc.Append("MEMBER [Measures].[PreTimeoutCount] AS \r\n");
            sc.Append("sum((\r\n");
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", preDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", preDate.Split('-')[0], preDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[TimeoutCount]\r\n");
            sc.Append(")\r\n");

            //总办结时长/总流程办理数
            sc.Append("MEMBER [Measures].[TotalHandleTime] AS \r\n");
            // HandleTime is summed over the same three ranges to feed the average handling time
            // members.
            sc.Append("sum(\r\n");
            sc.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]),\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("[Measures].[HandleTime]\r\n");
            sc.Append(")\r\n");

            //当年办结时长/历年流程办理数
            sc.Append("MEMBER [Measures].[CurHandleTime] AS \r\n");
            sc.Append("sum((\r\n");
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", curDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[HandleTime]\r\n");
            sc.Append(")\r\n");

            //去年办结时长/历年流程办理数
            sc.Append("MEMBER [Measures].[PreHandleTime] AS \r\n");
            sc.Append("sum((\r\n");
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", preDate.Split('-')[0]);
            sc.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", preDate.Split('-')[0], preDate.Split('-')[1]);
            sc.Append("),\r\n");
            sc.Append("[Measures].[HandleTime]\r\n");
            sc.Append(")\r\n");

            //超时率
            sc.Append("MEMBER [Measures].[TotalTimeoutRate] AS\r\n");
            // Each rate divides the timeout sum by the process-count sum of the same range and is
            // shown to four decimals as a fraction; 3 timeouts in 40 processes give 0.0750.
            sc.Append("[Measures].[TotalTimeoutCount]/[Measures].[TotalBPMCount],FORMAT_STRING=\"0.0000\"\r\n");
            sc.Append("MEMBER [Measures].[CurTimeoutRate] AS\r\n");
            sc.Append("[Measures].[CurTimeoutCount]/[Measures].[CurBPMCount],FORMAT_STRING=\"0.0000\"\r\n");
            sc.Append("MEMBER [Measures].[PreTimeoutRate] AS\r\n");
            sc.Append("[Measures].[PreTimeoutCount]/[Measures].[PreBPMCount],FORMAT_STRING=\"0.0000\"\r\n");

            //按时办理率
            sc.Append("MEMBER [Measures].[TotalTimelyRate] AS\r\n");
            // The timely rate is the complement of the timeout rate, so 0.0750 becomes 0.9250.
            sc.Append("1-[Measures].[TotalTimeoutRate],FORMAT_STRING=\"0.0000\"\r\n");
            sc.Append("MEMBER [Measures].[CurTimelyRate] AS\r\n");
            sc.Append("1-[Measures].[CurTimeoutRate],FORMAT_STRING=\"0.0000\"\r\n");
            sc.Append("MEMBER [Measures].[PreTimelyRate] AS\r\n");
            sc.Append("1-[Measures].[PreTimeoutRate],FORMAT_STRING=\"0.0000\"\r\n");

            //平均办理时长
            sc.Append("MEMBER [Measures].[TotalAvgHandleTime] AS\r\n");
            // The average divides total HandleTime by the process count and then by 24, shown with
            // no decimals; 960 over 10 processes gives 96, then 4.
            sc.Append("([Measures].[TotalHandleTime]/[Measures].[TotalBPMCount])/24,FORMAT_STRING=\"0\"\r\n");
            sc.Append("MEMBER [Measures].[CurAvgHandleTime] AS\r\n");
            sc.Append("([Measures].[CurHandleTime]/[Measures].[CurBPMCount])/24,FORMAT_STRING=\"0\"\r\n");
            sc.Append("MEMBER [Measures].[PreAvgHandleTime] AS\r\n");
            sc.Append("([Measures].[PreHandleTime]/[Measures].[PreBPMCount])/24,FORMAT_STRING=\"0\"\r\n");

            // Only a column axis is requested, so FillToDataTable produces exactly one row with
            // one column per selected measure, named from the member captions.
            sc.Append("select {\r\n");
            sc.Append("[Measures].[TotalBPMCount],\r\n");
            sc.Append("[Measures].[CurBPMCount],\r\n");
            sc.Append("[Measures].[PreBPMCount],\r\n");
            // Lines starting with -- are MDX comments, so the six timeout and handle-time sums are
            // defined but not returned; the select yields twelve columns, matching the twelve
            // properties of BPMIndexEntity.
            sc.Append("--[Measures].[TotalTimeoutCount],\r\n");
            sc.Append("--[Measures].[CurTimeoutCount],\r\n");
            sc.Append("--[Measures].[PreTimeoutCount],\r\n");
            sc.Append("--[Measures].[TotalHandleTime],\r\n");
            sc.Append("--[Measures].[CurHandleTime],\r\n");
            sc.Append("--[Measures].[PreHandleTime],\r\n");
            sc.Append("[Measures].[TotalTimeoutRate],\r\n");
            sc.Append("[Measures].[CurTimeoutRate],\r\n");
            sc.Append("[Measures].[PreTimeoutRate],\r\n");
            sc.Append("[Measures].[TotalTimelyRate],\r\n");
            sc.Append("[Measures].[CurTimelyRate],\r\n");
            sc.Append("[Measures].[PreTimelyRate],\r\n");
            sc.Append("[Measures].[TotalAvgHandleTime],\r\n");
            sc.Append("[Measures].[CurAvgHandleTime],\r\n");
            sc.Append("[Measures].[PreAvgHandleTime]\r\n");
            sc.Append("} on columns\r\n");
            sc.Append("from [InternalProcesses]\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(sc.ToString(), dt);
            return new NSList<BPMIndexEntity>(dt);
        }
        /// <summary>
        /// 前5个超时率最高流程及超时率
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<BPMEntity> QueryTimeoutRate(DateTime summaryDate)
        {
            // Returns up to five process names with the highest timeout rate over all months up to
            // summaryDate's month, each with its timely and timeout rates as percentages.
            string curDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder sc = new StringBuilder();
            sc.Append("with\r\n");
            sc.Append("member [TimelyRateN] as\r\n");
            // Both members are scaled to 0–100 and shown to two decimals, so 3 timeouts in 12
            // processes give TimeoutRateN 25.00 and TimelyRateN 75.00.
            sc.Append("(1-[Measures].[TimeoutCount]/[Measures].[BPMCount])*100,FORMAT_STRING=\"0.00\"\r\n");
            sc.Append("member [TimeoutRateN] as\r\n");
            sc.Append("([Measures].[TimeoutCount]/[Measures].[BPMCount])*100,FORMAT_STRING=\"0.00\"\r\n");
            // NON EMPTY drops process rows whose cells are all empty, so fewer than five rows can
            // come back.
            sc.Append("SELECT NON EMPTY {\r\n");
            // TOPCOUNT orders ProcessName members by TimeoutRateN from highest to lowest and keeps
            // the first five.
            sc.Append("TOPCOUNT([Dim_CS_BPMName].[ProcessName].[ProcessName],5,[TimeoutRateN])\r\n");
            sc.Append("} ON ROWS,{ \r\n");
            sc.Append("[TimelyRateN],\r\n");
            sc.Append("[TimeoutRateN]\r\n");
            sc.Append("}ON COLUMNS\r\n");
            sc.Append("FROM [InternalProcesses]\r\n");
            // With two axes, FillToDataTable adds a leading column named after the row member's
            // level, holding each process caption, before the TimelyRateN and TimeoutRateN
            // columns.
            sc.AppendFormat("WHERE (null:[Dim_Global_DateTime].[SummaryDate] .&[{0}-{1}-01T00:00:00])\r\n", curDate.Split('-')[0], curDate.Split('-')[1]);

            DataTable dt = new DataTable();
            DataSource.Query(sc.ToString(), dt);
            return new NSList<BPMEntity>(dt);
        }
    }
}
