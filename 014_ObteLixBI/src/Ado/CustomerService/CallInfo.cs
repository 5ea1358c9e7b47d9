/*
 * Builds MDX queries over the CustomerService cube for call volumes, satisfaction and duration
 * measures and per-province complaint counts, and reads one province table from the data warehouse
 * with plain SQL. Each cube method formats a text query from the summary date and runs it through
 * DataSource.Query into a new DataTable. It then passes that table to an NSList of CallInfoEntity
 * or CallIndexEntity. The methods share no state, so they can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using COSystemLib.Base;
using ObteLix.BI.Base;
using ObteLix.BI.Entity;

namespace ObteLix.BI.Ado.CustomerService
{
    /// <summary>
    /// 客诉信息类
    /// </summary>
    public class CallInfo
    {
        /// <summary>
        /// 根据年月查询当年年初至当月的客诉情况
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CallInfoEntity> QueryCallInfo(DateTime summaryDate) 
        {
          // Formatting as yyyy-MM-dd lets the year and month be taken back out as Split('-')[0]
          // and [1]; the day is dropped, so any day within a month selects the same cube members.
          string smday= summaryDate.ToString("yyyy-MM-dd");

          StringBuilder  strsql = new StringBuilder();
            strsql.Append("SELECT NON EMPTY\r\n");
            strsql.Append( "{ \r\n");
            strsql.Append( "[Measures].[CallInNum],\r\n");
            strsql.Append( "[Measures].[CallOutNum],\r\n");
            strsql.Append( "[Measures].[TotalNum]\r\n");
            strsql.Append( "} ON COLUMNS,\r\n");
            // The row set is a range from the year's January member to the summary month's member,
            // so for a date in May it covers January through May of that year; doubled braces in
            // the format strings print as single braces.
            strsql.Append( "{(\r\n");
            strsql.AppendFormat( "[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00] \r\n", smday.Split('-')[0] );
            strsql.AppendFormat(":[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])}} \r\n",smday.Split('-')[0],smday.Split('-')[1]  );
            strsql.Append( "on rows FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallInfoEntity> callList = new NSList<CallInfoEntity>(dt);
            return callList;
        }

        /// <summary>
        /// Returns the same three call measures as QueryCallInfo, but the range starts at null,
        /// which in MDX means the first member of the level, so totals run from the earliest month
        /// in the cube through the summary month.
        /// </summary>
        public NSList<CallInfoEntity> QueryTotalCallInfo(DateTime summaryDate)
        {
            string smday = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder strsql = new StringBuilder();
            strsql.Append("SELECT NON EMPTY\r\n");
            strsql.Append("{ \r\n");
            strsql.Append("[Measures].[CallInNum],\r\n");
            strsql.Append("[Measures].[CallOutNum],\r\n");
            strsql.Append("[Measures].[TotalNum]\r\n");
            strsql.Append("} ON COLUMNS,\r\n");
            strsql.AppendFormat("{{(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])}} on rows \r\n", smday.Split('-')[0],smday.Split('-')[1]);
            strsql.Append("FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallInfoEntity> callList = new NSList<CallInfoEntity>(dt);
            return callList;
        }

        /// <summary>
        /// Uses the Year level instead of SummaryDate, ranging from the first year through the
        /// summary date's year, so the whole of that year is included whatever the month.
        /// </summary>
        public NSList<CallInfoEntity> QueryHistoryCallInfo(DateTime summaryDate)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.Append("SELECT NON EMPTY\r\n");
            strsql.Append("{ \r\n");
            strsql.Append("[Measures].[CallInNum],\r\n");
            strsql.Append("[Measures].[CallOutNum],\r\n");
            strsql.Append("[Measures].[TotalNum]\r\n");
            strsql.Append("} ON COLUMNS,\r\n");
            // summaryDate.Year is written as a plain integer into the member key, which names the
            // year member keyed on January 1 at midnight.
            strsql.AppendFormat("{{(null:[Dim_Global_DateTime].[Year].&[{0}-01-01T00:00:00])}} on rows \r\n", summaryDate.Year);
            strsql.Append("FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallInfoEntity> callList = new NSList<CallInfoEntity>(dt);
            return callList;
        }
        /// <summary>
        /// 查询服务指标
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CallInfoEntity> QueryCallIndex(DateTime summaryDate) 
        {
            string smday = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder strsql = new StringBuilder();
            strsql.Append("SELECT NON EMPTY{ \r\n");
            strsql.Append( "[Measures].[SatisfyRate],\r\n");
            strsql.Append("[Measures].[CallDuration]\r\n");
            strsql.Append("} ON COLUMNS,\r\n");
            // There is no range here: the single tuple selects only the summary month, so
            // SatisfyRate and CallDuration describe that month alone.
            strsql.AppendFormat("{{([Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])}} on rows \r\n", smday.Split('-')[0],smday.Split('-')[1] );

            strsql.Append( "FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallInfoEntity> callList = new NSList<CallInfoEntity>(dt);
            return callList;
        }


        /// <summary>
        /// Reads every row and column of Dim_CS_Province from the data warehouse with plain SQL
        /// rather than MDX, using DwConnectionString and no parameters, and returns the table as it
        /// comes back.
        /// </summary>
        public DataTable GetProvinceBoundary() 
        {
            string strsql = "SELECT  * FROM dbo.Dim_CS_Province";
            DataTable dt = new DataTable();
            SqlConnection sqlConn = new SqlConnection(COSystemLib.Base.SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(sqlConn, strsql, null, dt);
            return dt;
        }




        /// <summary>
        /// 查询各省市投诉指标
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CallInfoEntity> QueryProvinceCall(DateTime summaryDate) 
        { 
        
          string smday= summaryDate.ToString("yyyy-MM-dd");
            StringBuilder strsql = new StringBuilder();
            strsql.Append("WITH\r\n");
            // TotalCount is a calculated measure that sums CallDetailCount over the months from
            // the first member through the summary month, so each province row shows a cumulative
            // count.
            strsql.Append("MEMBER [Measures].[TotalCount] AS\r\n");
            strsql.Append("SUM(\r\n");


            strsql.AppendFormat("null:[Dim_Global_DateTime].[SummaryDate] .&[{0}-{1}-01T00:00:00]\r\n", smday.Split('-')[0], smday.Split('-')[1]);
            strsql.Append(",[Measures].[CallDetailCount]\r\n");
            strsql.Append(")\r\n");
            strsql.Append("SELECT NON EMPTY\r\n");
            strsql.Append("{ \r\n");
            strsql.Append("[Measures].[TotalCount]\r\n");
            strsql.Append("} \r\n");
            strsql.Append("ON COLUMNS,\r\n");
            strsql.Append("{(\r\n");
            // Provinces are sorted in descending order by CallDetailCount evaluated in the query's
            // default date context, not by the cumulative TotalCount shown in the column.
            strsql.Append("ORDER(\r\n");
            strsql.Append("[Dim_CS_Province].[ProvinceName].[ProvinceName].MEMBERS,\r\n");
            strsql.Append( "[Measures].[CallDetailCount],\r\n");
            strsql.Append( "DESC\r\n");
            strsql.Append( "),\r\n");
            // Crossing provinces with the Lat and Lng attributes of the same dimension keeps only
            // combinations that exist together, so each row carries one province with its own
            // coordinates.
            strsql.Append("[Dim_CS_Province].[Lat].[Lat].MEMBERS,\r\n");
            strsql.Append("[Dim_CS_Province].[Lng].[Lng].MEMBERS\r\n");
            strsql.Append( ")}\r\n");
            strsql.Append( "on rows FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallInfoEntity> callList = new NSList<CallInfoEntity>(dt);
            return callList;
        }
        /// <summary>
        /// 满意度指标
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CallIndexEntity> QuerySatisfyIndex(DateTime summaryDate) 
        {
            string smday= summaryDate.ToString("yyyy-MM-dd");
        StringBuilder strsql=new StringBuilder();
        strsql.Append("SELECT NON EMPTY{ \r\n");
        strsql.Append( "[Measures].[TotalSatisfyNum],\r\n");
        strsql.Append("[Measures].[Satisfy0Num],\r\n");
        strsql.Append("[Measures].[Satisfy1Num],\r\n");
        strsql.Append("[Measures].[Satisfy2Num],\r\n");
        strsql.Append("[Measures].[Satisfy3Num]} ON COLUMNS,{\r\n");
        // Satisfaction counts are summed from the first month through the summary month, and the
        // rows are read into CallIndexEntity rather than CallInfoEntity.
        strsql.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]) \r\n", smday.Split('-')[0], smday.Split('-')[1] );
        strsql.Append("} on rows\r\n");
        strsql.Append("FROM [CustomerService]\r\n");
        DataTable dt = new DataTable();
           DataSource.Query(strsql.ToString(), dt);
           NSList<CallIndexEntity >  indexInfo =new NSList<CallIndexEntity>(dt);
           return indexInfo;
        }
        /// <summary>
        /// 客户通话时长
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CallIndexEntity> QueryDuration(DateTime summaryDate) 
        {
            string smday = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder strsql = new StringBuilder();
            strsql.Append("SELECT NON EMPTY{\r\n");
            strsql.Append( "[Measures].[TotalDuration],\r\n");
            strsql.Append("[Measures].[TotalSummaryNum]} ON COLUMNS,{\r\n");
            // Both duration measures cover the same range, from the first month through the
            // summary month, and come back as CallIndexEntity rows.
            strsql.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]) \r\n", smday.Split('-')[0], smday.Split('-')[1]);
            strsql.Append( "} on rows\r\n");
            strsql.Append( "FROM [CustomerService]\r\n");
            DataTable dt = new DataTable();
            DataSource.Query(strsql.ToString(), dt);
            NSList<CallIndexEntity> indexInfo = new NSList<CallIndexEntity>(dt);
            return indexInfo;
        
        }
    

    }
}
