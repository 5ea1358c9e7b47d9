/*
 * Builds MDX queries against the CustomerService cube and returns complaint counts, satisfaction,
 * processing time and compensation amounts. It also runs one SQL query against the complaint-type
 * dimension table. Each cube method formats its date as yyyy-MM-dd and splits out the year and
 * month. That period is applied to the SummaryDate level in one of two ways: a January-to-month
 * range, which gives year to date, or a null-to-month range, which covers all history up to that
 * month. DataSource.Query fills a DataTable, which becomes an NSList or a hand-built collection.
 * Constructing with a date fills the static dictComplaintsCount, so the newest such instance
 * replaces the dictionary for all code in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using ObteLix.BI.Base;
using ObteLix.BI.Entity;

using COSystemLib.Base;
using COSystemLib.DataModel;

namespace ObteLix.BI.Ado.CustomerService
{
    public class ComplaintsInfo
    {
        /// <summary>
        /// Shared by every instance and null until the date constructor runs. It then holds the
        /// complaint count for each FatherID row returned by GetComplaintsTypeCount.
        /// </summary>
        public static Dictionary<string, int> dictComplaintsCount = null;

        public ComplaintsInfo()
        {
        }

        public ComplaintsInfo(DateTime summaryDate)
        {
            // Runs a cube query during construction. The dictionary it builds replaces the static
            // one, including for instances created earlier.
            dictComplaintsCount = GetComplaintsTypeCount(summaryDate);
        }

        /// <summary>
        ///  查询 历史投诉信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsEntity> QueryHistoryComplaintsInfo(DateTime summaryDate)
        {
            // The year and month are recovered by splitting this string on '-': index 0 is the
            // year and index 1 the month. The day is dropped, and the member keys below always use
            // day 01.
            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            // NON EMPTY removes BPM state rows where every listed measure is empty for the sliced
            // period.
            sb.Append("SELECT NON EMPTY\r\n");
            sb.Append("{ \r\n");
            sb.Append("[Measures].[SatisfactionCount], \r\n");
            sb.Append("[Measures].[UnSatisfactionCount], \r\n");
            sb.Append("[Measures].[CompletedCount], \r\n");
            sb.Append("[Measures].[ComplaintsCount],\r\n");// 图表一的[12个月]
            sb.Append("[Measures].[ProcessingTime]\r\n");
            sb.Append("} ON COLUMNS,{\r\n");
            // One row per StateID member, so each returned entity describes one processing state.
            sb.Append("[Dim_CS_BPMState].[StateID].[StateID]\r\n");   
            sb.Append("} ON ROWS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            // The slicer runs from January 1st of the given year to the first of the given month,
            // so the measures are aggregated year to date. For a date in month five, the January
            // through May members are included.
            sb.Append("where{(\r\n");
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]\r\n", date.Split('-')[0]);
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", date.Split('-')[0], date.Split('-')[1] );
            sb.Append(")}\r\n");


            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            // DataSource.Query fills dt in place, and NSList then builds the entity list from the
            // filled table.
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsEntity> list = new NSList<ComplaintsEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 每月投诉 
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsEntity> QueryTotalComplaintsInfo(DateTime summaryDate)
        {

            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT NON EMPTY{ \r\n");
            sb.Append("[Measures].[SatisfactionCount], \r\n");
            sb.Append("[Measures].[UnSatisfactionCount], \r\n");
            sb.Append("[Measures].[CompletedCount], \r\n");
            sb.Append("[Measures].[ComplaintsCount],\r\n");// 图表一的[12个月]
            sb.Append("[Measures].[ProcessingTime]} ON COLUMNS,{\r\n");
            sb.Append("[Dim_CS_BPMState].[StateID].[StateID]\r\n");
            sb.Append("} ON ROWS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            // A null range start means the first member of the SummaryDate level. This query
            // therefore slices every period up to the given month, unlike the year-to-date range
            // in QueryHistoryComplaintsInfo.
            sb.AppendFormat("where ( null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);


            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsEntity> list = new NSList<ComplaintsEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 投诉明细
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsEntity> QueryComplaintsType(DateTime summaryDate)
        {
            //  获取 查询语句  
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT NON EMPTY{\r\n");
            // Each complaint type name becomes one row, with its complaint count in the single
            // column.
            sb.Append("[Dim_CS_ComplaintsType].[ServiceTypeName].[ServiceTypeName]\r\n");//表格一 投诉类型对应的投诉数量 
            sb.Append("} ON ROWS,\r\n");
            sb.Append("{ [Measures].[ComplaintsCount]\r\n");      
            sb.Append("}ON COLUMNS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            // Unlike the other queries, this range is bounded on PK_DateTime using the full date,
            // day included. Complaints up to that exact day are counted, not just up to the first
            // of the month.
            sb.AppendFormat( "WHERE (null:[Dim_Global_DateTime].[PK_DateTime] .& [{0}T00:00:00])\r\n", summaryDate.ToString("yyyy-MM-dd"));
            
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsEntity> list = new NSList<ComplaintsEntity>(dt);
            return list;
        }


        /// <summary>
        /// 查询 历史投诉信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsEntity> QueryHistorycComplaintsCount(DateTime summaryDate)
        {

            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            // There is no NON EMPTY here, so periods without complaints still come back as rows.
            sb.Append("select {\r\n");
            sb.Append("[Measures].[ComplaintsCount]} on columns,\r\n");    
            sb.Append("{\r\n");
            // The date range sits on the row axis rather than in a WHERE clause. The result is one
            // row per SummaryDate member, from the first one up to the given month, instead of a
            // single aggregate.
            sb.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);  
            sb.Append("} on rows \r\n");
            sb.Append("from [CustomerService]\r\n");

            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsEntity> list = new NSList<ComplaintsEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 历史投诉赔付信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsFeeEntity> QueryHistoryComplaintsFee(DateTime summaryDate)
        {
            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            // Same period handling as QueryHistoryComplaintsInfo, but for the compensation amount
            // measures. NON EMPTY drops periods where all nine are empty.
            sb.Append("select NON EMPTY\r\n");
            sb.Append("{\r\n");
            sb.Append("[Measures].[FCBCAmount],\r\n");
            sb.Append("[Measures].[FCOtherAmount],\r\n");
            sb.Append("[Measures].[FCWXAmount],\r\n");
            sb.Append("[Measures].[FCZSAmount],\r\n");
            sb.Append("[Measures].[OwnerAmount],\r\n");
            sb.Append("[Measures].[SGBCAmount],\r\n");
            sb.Append("[Measures].[SGOtherAmount],\r\n");
            sb.Append("[Measures].[SGWXAmount],\r\n");
            sb.Append("[Measures].[SGZSAmount]\r\n");
            sb.Append("} on columns,\r\n");
            // The range is placed on rows, giving one row for each SummaryDate member from January
            // of the year through the given month.
            sb.Append("{(\r\n");
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]\r\n", date.Split('-')[0]);
            sb.AppendFormat(":[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n", date.Split('-')[0], date.Split('-')[1]);
            sb.Append(")}\r\n");
            sb.Append("on rows FROM [CustomerService]\r\n");


            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsFeeEntity> list = new NSList<ComplaintsFeeEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 月度投诉赔付信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<ComplaintsFeeEntity> QueryTotalComplaintsFee(DateTime summaryDate)
        {

            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("select NON EMPTY\r\n");
            sb.Append("{\r\n");
            sb.Append("[Measures].[FCBCAmount],\r\n");
            sb.Append("[Measures].[FCOtherAmount],\r\n");
            sb.Append("[Measures].[FCWXAmount],\r\n");
            sb.Append("[Measures].[FCZSAmount],\r\n");
            sb.Append("[Measures].[OwnerAmount],\r\n");
            sb.Append("[Measures].[SGBCAmount],\r\n");
            sb.Append("[Measures].[SGOtherAmount],\r\n");
            sb.Append("[Measures].[SGWXAmount],\r\n");
            sb.Append("[Measures].[SGZSAmount]\r\n");
            sb.Append("} on columns,\r\n");
            // The doubled braces are AppendFormat escapes that emit a single { and }. A single
            // brace here would be read as a placeholder and make AppendFormat throw
            // FormatException.
            sb.AppendFormat("{{(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])}} on rows FROM [CustomerService]\r\n", date.Split('-')[0], date.Split('-')[1]);


            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsFeeEntity> list = new NSList<ComplaintsFeeEntity>(dt);
            return list;
        }

        /// <summary>
        /// 获取投诉类型的字典
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetComplaintsTypeCount(DateTime summaryDate)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            string date = summaryDate.ToString("yyyy-MM-dd");
            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT {\r\n");
            // Every FatherID member becomes a row, and ComplaintsCount is summed over all periods
            // up to the given month.
            sb.Append("[Dim_CS_ComplaintsType].[FatherID].Members\r\n");   
            sb.Append("} ON ROWS,\r\n");
            sb.Append("{ \r\n");
            sb.Append("[Measures].[ComplaintsCount]\r\n");      
            sb.Append("}ON COLUMNS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            sb.Append("WHERE \r\n");      
            sb.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate] .& [{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);

            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            // When nothing is returned, the method yields an empty dictionary, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The key is the first column's value as a string, and the value is the
                    // ComplaintsCount column. The indexer overwrites, so a repeated key keeps the
                    // last row's count instead of throwing as Add would.
                    dict[dt.Rows[i][0].CNullToStr()] = dt.Rows[i]["ComplaintsCount"].CNullToInt();
                }
            }
            return dict;
        }

        /// <summary>
        /// 根据父stateid获取子state
        /// </summary>
        /// <returns></returns>
        public List<ComplaintsEntity> GetComplaintsByParentID(int fatherId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT c.ServiceTypeID,c.ServiceTypeName,c.FatherID,\r\n");
            // Isleaf is 1 when no row in the table names this child as its FatherID. It is 0 when
            // the child has children of its own.
            sb.Append("case when exists(select 1 from Dim_CS_ComplaintsType a where a.FatherID= c.ServiceTypeID) \r\n");
            sb.Append("then 0 else 1 End As Isleaf\r\n");
            sb.Append("FROM Dim_CS_ComplaintsType f\r\n");
            // The WHERE condition on c.FatherID discards rows where the join found no child. A
            // fatherId with no children therefore returns an empty list.
            sb.Append("LEFT JOIN Dim_CS_ComplaintsType c ON c.FatherID = f.ServiceTypeID\r\n");
            // fatherId is an int, so the formatted text is always a number. Children whose
            // ServiceTypeID is 0 are left out.
            sb.AppendFormat("WHERE c.FatherID = {0} AND c.ServiceTypeID != 0\r\n", fatherId);

            DataTable dt = new DataTable();
            List<ComplaintsEntity> list = new List<ComplaintsEntity>();
            // This method uses plain SQL over an explicit connection built from
            // DwConnectionString, not the two-argument cube DataSource.Query used by the other
            // methods.
            SqlConnection connection = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(connection, sb.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    list.Add(new ComplaintsEntity()
                    {
                        Isleaf = dt.Rows[i]["Isleaf"].CNullToInt(),
                        ServiceTypeID = dt.Rows[i]["ServiceTypeID"].CNullToInt(),
                        FatherID = dt.Rows[i]["FatherID"].CNullToInt(),
                        ServiceTypeName = dt.Rows[i]["ServiceTypeName"].CNullToStr(),
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// 获取业务类型分布 【【FM工单，前期管理】，【回访处理，服务质量】】 
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public List<NameValueCountEntity> GetComplaintsBusinessTypeCount(DateTime summaryDate)
        {
            string date = summaryDate.ToString("yyyy-MM-dd");
            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT {\r\n");
            // Two levels of the H_BusinessType hierarchy share one set, so the result holds all
            // BusinessTypeID rows followed by all BusinessTypeName rows. The pairing loop below
            // relies on that order.
            sb.Append("[Dim_CS_ComplaintsBusinessType].[H_BusinessType].[BusinessTypeID],\r\n");
            sb.Append("[Dim_CS_ComplaintsBusinessType].[H_BusinessType].[BusinessTypeName]\r\n");
            sb.Append("} ON ROWS,\r\n");
            sb.Append("{\r\n");
            sb.Append("[Measures].[ComplaintsCount]\r\n");
            sb.Append("}ON COLUMNS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            sb.Append("WHERE \r\n");
            sb.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate] .& [{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);

            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<ComplaintsEntity> list = new NSList<ComplaintsEntity>(dt);

            // Stays null when the cube returns no rows, so callers receive null rather than an
            // empty list.
            List<NameValueCountEntity> dict = null;

            if (list != null && list.Count > 0)
            {
                dict = new List<NameValueCountEntity>();
                int count = list.Count;
                // Pairs row i of the first half with row i + count/2: with 6 rows, rows 0, 1 and 2
                // pair with rows 3, 4 and 5. Name comes from the second-half row, while Value and
                // Count come from the first-half row. With an odd count the last row is never
                // read, e.g. 5 rows give 2 pairs and row 4 is skipped.
                for (int i = 0; i < count / 2; i++)
                {
                    dict.Add(new NameValueCountEntity() { Name = list[i + count / 2].BusinessTypeID, Value = list[i].BusinessTypeID, Count = list[i].ComplaintsCount });
                }
            }
            return dict;
        }
    }
}
