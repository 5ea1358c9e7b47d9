/*
 * Builds MDX queries against the CustomerService cube for the CustomerCount measure, broken down
 * by customer type, precinct or period, and returns each result as an NSList of CustomerEntity.
 * Each method renders its date as yyyy-MM-dd and splits it on '-' to get the year and month for
 * first-of-month SummaryDate keys. The methods differ in how they treat the period.
 * QueryCustomerInfo covers January to the given month. QueryTotalCustomerInfo and
 * QueryTopPrecinctCustomer cover everything up to that month. QueryHistorycCustomerCount puts the
 * period range on rows, giving one row per member.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using ObteLix.BI.Base;
using ObteLix.BI.Entity;

using COSystemLib.Base;

namespace ObteLix.BI.Ado.CustomerService
{
    public class CustomerInfo
    {
        public CustomerInfo()
        {
        }


        //----------------------------客户信息------------------------------------

        /// <summary>
        ///  查询 历史客户基础信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CustomerEntity> QueryCustomerInfo(DateTime summaryDate)
        {
            //  转换日期
            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("select {\r\n");
            sb.Append("[Measures].[CustomerCount]\r\n");
            sb.Append("} on columns,\r\n");
            // non empty drops customer types that have no count in the sliced period.
            sb.Append("non empty{(\r\n");
            sb.Append("[Dim_CS_CustomerTypeRelation].[FactCustomerTypeID].[FactCustomerTypeID]\r\n");
            sb.Append(")} on rows \r\n");
            sb.Append("from [CustomerService]\r\n");
            sb.Append("where\r\n");
            // The slicer runs from January 1st of the year to the first of the given month, so
            // counts are year to date. A date in month three covers the January, February and
            // March members.
            sb.AppendFormat("([Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n", date.Split('-')[0]);
            sb.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);

            //OLAP数据查询
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<CustomerEntity> list = new NSList<CustomerEntity>(dt);
            return list;
        }


        /// <summary>
        /// 查询  客户基础信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CustomerEntity> QueryTotalCustomerInfo(DateTime summaryDate)
        {
            //  转换日期
            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("select {[Measures].[CustomerCount]} on columns,\r\n");
            sb.Append("non empty{(\r\n");
            sb.Append("[Dim_CS_CustomerTypeRelation].[FactCustomerTypeID].[FactCustomerTypeID]\r\n");
            sb.Append(")} on rows\r\n");
            sb.Append("from [CustomerService]\r\n");
            // A null range start means the first SummaryDate member, so counts cover every period
            // up to the given month.
            sb.AppendFormat("where (null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);

            //OLAP数据查询
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<CustomerEntity> list = new NSList<CustomerEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 每月客户总数信息
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CustomerEntity> QueryHistorycCustomerCount(DateTime summaryDate)
        {

            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句
            StringBuilder sb = new StringBuilder();
            sb.Append("select {\r\n");
            sb.Append("[Measures].[CustomerCount]} on columns,\r\n");
            sb.Append("{\r\n");
            // The range is on rows with no NON EMPTY, giving one row per SummaryDate member up to
            // the month, including members with no count.
            sb.AppendFormat("(null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);
            sb.Append("} on rows \r\n");
            sb.Append("from [CustomerService]\r\n");

            //OLAP数据查询
            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<CustomerEntity> list = new NSList<CustomerEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询 客户类型top10 
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<CustomerEntity> QueryTopPrecinctCustomer(DateTime summaryDate)
        {

            string date = summaryDate.ToString("yyyy-MM-dd");

            //  获取 查询语句  
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT\r\n");
            sb.Append("NON EMPTY \r\n");
            // Parentheses around two sets form their cross join, so each row is one precinct name
            // paired with one customer type. NON EMPTY keeps only pairs that have a count. The
            // query applies no ranking or limit, so every such pair is returned.
            sb.Append("{(\r\n");               
            sb.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName]\r\n");   
            sb.Append(",[Dim_CS_CustomerTypeRelation].[FactCustomerTypeID].[FactCustomerTypeID].Members");
            sb.Append(")} ON ROWS,\r\n");
            sb.Append("{ \r\n");
            sb.Append("[Measures].[CustomerCount]\r\n");     //页面显示 表格的 客户数量
            sb.Append("}\r\n");
            sb.Append("ON COLUMNS\r\n");
            sb.Append("FROM [CustomerService]\r\n");
            // Sliced from the first SummaryDate member up to the given month, the same period
            // QueryTotalCustomerInfo uses.
            sb.AppendFormat("WHERE (null:[Dim_Global_DateTime].[SummaryDate] .& [{0}-{1}-01T00:00:00])\r\n", date.Split('-')[0], date.Split('-')[1]);

            DataTable dt = new System.Data.DataTable();
            DataSource.Query(sb.ToString(), dt);
            NSList<CustomerEntity> list = new NSList<CustomerEntity>(dt);
            return list;
        }



    }
}
