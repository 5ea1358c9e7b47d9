/*
 * Reads customer-side data from the data warehouse with SQL: the precinct rows for one month, and
 * a customer detail search run as a stored procedure. Both methods build their own SqlConnection
 * from SysConfig.DwConnectionString and fill a new DataTable through COSystemLib.DataSource.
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
    public class CustomerDetail : BIBase
    {
        /// <summary>
        /// 获取服务中心列表
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public DataTable GetPrecinct(string summaryDate)
        {
            StringBuilder sb = new StringBuilder();
            // CONVERT style 120 gives yyyy-mm-dd hh:mi:ss, and VARCHAR(7) keeps only yyyy-mm.
            // summaryDate must be a year-month string in that shape to match. HasChildren is a
            // constant 0 column added to every row.
            sb.Append("SELECT  *,0 as HasChildren FROM dbo.Fact_BS_PrecinctInfo WHERE CONVERT(VARCHAR(7),SummaryDate,120) = @SummaryDate\r\n");
            ParameterList paramList = new ParameterList();
            // A null summaryDate is sent as an empty string, which no converted date equals, so
            // the table comes back empty.
            paramList.addParameter("@SummaryDate", SqlDbType.NVarChar, 200, summaryDate ?? string.Empty);
            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conn, sb.ToString(), paramList, dt);
            return dt;
        }

        /// <summary>
        /// 获取客户明细
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetCustomerDetail(string condition)
        {
            // The Dictionary indexer throws KeyNotFoundException if the parsed condition lacks any
            // of the four keys read below.
            Dictionary<string, string> conditionDict = ConditionToDict(condition);

            string curPrecinctName = conditionDict["PrecinctName"].CNullToStr().Trim();
            string curCustomerName = conditionDict["CustomerName"].CNullToStr().Trim();
            string curCustomerType = conditionDict["CustomerType"].CNullToStr().Trim();
            DateTime calDate = conditionDict["CalDate"].CNullToDate();

            ParameterList paramList = new ParameterList();
            paramList.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, curPrecinctName);
            paramList.addParameter("@CustomerName", SqlDbType.NVarChar, 200, curCustomerName);
            paramList.addParameter("@CustomerType", SqlDbType.NVarChar, 50, curCustomerType);
            // Only the year and month are passed, which fits the seven-character VarChar size.
            paramList.addParameter("@CalDate", SqlDbType.VarChar, 7, calDate.ToString("yyyy-MM"));

            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.RunProc(conn, "BI_CustomerDetail_Search", paramList, dt);
            return dt;
        }
    }
}
