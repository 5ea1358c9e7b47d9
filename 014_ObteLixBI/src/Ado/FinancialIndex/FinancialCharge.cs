/*
 * Builds MDX query text against the FinancialCharge and BusinessScale cubes to get charge
 * statistics for one reporting month, and loads each result table into NSList collections of
 * entity objects. Six methods first resolve a charge item class name to its ID with
 * GetChargeItemClassID, a plain SQL lookup on Dim_FI_ChargeItemClass, and return null when that ID
 * is 0; otherwise the ID becomes the cube slicer. Each cube query derives its month member from
 * summaryDate by splitting its yyyy-MM-dd text, and then aggregates over one of three windows: all
 * months up to that month, January through that month, or the same span one year earlier.
 * GetAvgPrice combines two queries by dividing its per-precinct totals by the single area from
 * GetChargeArea.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using COSystemLib.Base;

using ObteLix.BI.Entity;
using ObteLix.BI.Base;

namespace ObteLix.BI.Ado.FinancialIndex
{
    /// <summary>
    /// Declares no fields of its own; each call builds its own query string and DataTable, so
    /// methods can be called in any order.
    /// </summary>
    public class FinancialCharge : BIBase
    {
        /// <summary>
        /// 获取收费项目类型Id
        /// </summary>
        /// <param name="itemClassName"></param>
        /// <returns></returns>
        public Int32 GetChargeItemClassID(String itemClassName)
        {
            // Stays 0 when no row matches, and every caller in this class treats 0 as "class not
            // found".
            Int32 classId = 0;
            // Single quotes in the name are doubled and a null name becomes an empty string, so a
            // name such as a'b is sent as 'a''b' inside the literal instead of ending it early.
            String query = String.Format("SELECT * FROM Dim_FI_ChargeItemClass WHERE ChargeItemClassName = '{0}'",
                (itemClassName ?? String.Empty).Replace("'", "''"));
            DataTable dtClass = new DataTable();
            // Unlike the cube queries below, this lookup goes to the relational store named by
            // SysConfig.DwConnectionString, through the COSystemLib overload that takes a
            // connection.
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conn, query, null, dtClass);

            if (dtClass != null && dtClass.Rows.Count > 0)
            {
                // Only the first matching row is read, so if several rows share the name the
                // result depends on the order the database returns them.
                classId = PublicFuction.CNullToInt(dtClass.Rows[0]["ChargeItemClassID"]);
            }

            return classId;
        }

        /// <summary>
        /// 获取业主收费数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<FinancialChargeEntity> GetFinancialChargeInfo(DateTime summaryDate)
        {
            // Both dates are formatted as yyyy-MM-dd so that Split('-')[0] yields the four-digit
            // year and Split('-')[1] the two-digit month; the day is never used. For any day in
            // month 07 the month key becomes &[yyyy-07-01T00:00:00].
            string dataDate = summaryDate.ToString("yyyy-MM-dd");
            // Only the year of comDate is used below; the month of the prior-year members comes
            // from dataDate, which is the same month because AddYears keeps the month.
            string comDate = summaryDate.AddYears(-1).ToString("yyyy-MM-dd");

            StringBuilder query = new StringBuilder();
            // Defines nine calculated measures, one T, C and P window for each of ActualChargeSum,
            // ChargePaid and Discount.
            query.Append("with \r\n");
            query.Append("member [Measures].[T_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            // A range starting at null runs from the first member of the SummaryDate level, so the
            // T_ measures are cumulative totals for all months up to and including the summary
            // month.
            query.Append("null: \r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[C_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            // The C_ measures run from January of the summary year through the summary month, that
            // is, year to date.
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[P_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            // The P_ measures cover the same January-to-month span one year earlier, giving the
            // prior-year figure to set beside each C_ value.
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", comDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                comDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.Append("null: \r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[C_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[P_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", comDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                comDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_Discount] as \r\n");
            query.Append("Aggregate(\r\n");
            query.Append("null: \r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[Discount]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[C_Discount] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[Discount]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[P_Discount] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", comDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                comDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[Discount]\r\n");
            query.Append(")\r\n");
            // NON EMPTY on columns drops only measures that are empty in every row; the rows axis
            // is not filtered this way.
            query.Append("select NON EMPTY { \r\n");
            query.Append("[Measures].[T_ChargeSum], \r\n");
            query.Append("[Measures].[C_ChargeSum],\r\n");
            query.Append("[Measures].[P_ChargeSum],\r\n");
            query.Append("[Measures].[T_ChargePaid], \r\n");
            query.Append("[Measures].[C_ChargePaid],\r\n");
            query.Append("[Measures].[P_ChargePaid],\r\n");
            query.Append("[Measures].[T_Discount],\r\n");
            query.Append("[Measures].[C_Discount],\r\n");
            query.Append("[Measures].[P_Discount]\r\n");
            query.Append("} ON COLUMNS,{(\r\n");
            // Rows are tuples of class ID and class name from the same dimension, so each class
            // comes back with both its ID and its name as row columns.
            query.Append("[Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].MEMBERS\r\n");
            query.Append(",[Dim_FI_ChargeItemClass].[ChargeItemClassName].[ChargeItemClassName].MEMBERS\r\n");
            query.Append(")} ON ROWS \r\n");
            query.Append("FROM [FinancialCharge]\r\n");

            DataTable dt = new DataTable();
            // The MDX text and dt go to the two-argument DataSource.Query, and the filled table is
            // then handed to the NSList constructor to build the entities.
            DataSource.Query(query.ToString(), dt);
            NSList<FinancialChargeEntity> list = new NSList<FinancialChargeEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取收费统计数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetCollectionRate(DateTime summaryDate)
        {
            // The class name is looked up on every call, one SQL round trip before the cube query;
            // a missing class makes the method return null rather than an empty list, so callers
            // must check for null.
            Int32 classId= GetChargeItemClassID("物业费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            // Here T_ means January of the summary year through the summary month, not the
            // all-time range that T_ means in GetFinancialChargeInfo.
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[CollectionRate] as\r\n");
            // IIF gives 0 when the charged sum is 0, so no division by zero happens; otherwise
            // paid 80 over charged 100 gives 0.8, which FORMAT_STRING Percent shows as a
            // percentage.
            query.Append("IIF([Measures].[T_ChargeSum] = 0,0,[Measures].[T_ChargePaid]/[Measures].[T_ChargeSum]),\r\n");
            query.Append("FORMAT_STRING=\"Percent\"\r\n");
            query.Append("select NON EMPTY { \r\n");
            query.Append("[Measures].[CollectionRate]\r\n");
            query.Append("} ON COLUMNS,{(\r\n");
            // ORDER with DESC sorts the precincts by collection rate, highest first.
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            query.Append("[Measures].[CollectionRate],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} ON ROWS \r\n");
            query.Append("FROM [FinancialCharge]\r\n");
            query.Append("where (\r\n");
            // The slicer limits every cell to the resolved class ID, so only that class's charges
            // enter the rate.
            query.AppendFormat("[Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n", classId);
            query.Append(")\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取欠缴统计数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetArrearage(DateTime summaryDate)
        {
            // Same null-on-missing-class behavior as GetCollectionRate.
            Int32 classId= GetChargeItemClassID("物业费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            // Both windows run from January through the summary month, as in GetCollectionRate, so
            // the two results describe the same period.
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[Arrearage] as\r\n");
            // Arrearage is charged minus paid over that window; charged 100 and paid 80 give
            // 20.00, and overpayment gives a negative value.
            query.Append("([Measures].[T_ChargeSum]-[Measures].[T_ChargePaid]),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("select NON EMPTY { \r\n");
            query.Append("[Measures].[Arrearage]\r\n");
            query.Append("} ON COLUMNS,{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            // Precincts are sorted by arrearage, largest first.
            query.Append("[Measures].[Arrearage],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} ON ROWS \r\n");
            query.Append("FROM [FinancialCharge]\r\n");
            query.Append("where (\r\n");
            query.AppendFormat("[Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n", classId);
            query.Append(")\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取欠缴统计数据（同期比较）
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetArrearageCompare(DateTime summaryDate)
        {
            Int32 classId= GetChargeItemClassID("物业费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            // Unlike GetFinancialChargeInfo, both the year and the month of the comparison cut-off
            // are taken from comDate.
            String comDate = summaryDate.AddYears(-1).ToString("yyyy-MM-dd");

            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            // Both current and prior measures start at null, so they are cumulative balances up to
            // each cut-off rather than year-to-date figures.
            query.Append("null:\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            query.Append("null:\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[T_Arrearage] as\r\n");
            // T_Arrearage is the balance as of the summary month: all charges up to it minus all
            // payments up to it.
            query.Append("([Measures].[T_ChargeSum]-[Measures].[T_ChargePaid]),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("member [Measures].[P_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.Append("null:\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                comDate.Split('-')[0], comDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[P_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            query.Append("null:\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                comDate.Split('-')[0], comDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("member [Measures].[P_Arrearage] as\r\n");
            // P_Arrearage is the same balance as of the same month one year earlier.
            query.Append("([Measures].[P_ChargeSum]-[Measures].[P_ChargePaid]),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("select NON EMPTY {\r\n");
            query.Append("[Measures].[T_Arrearage],\r\n");
            query.Append("[Measures].[P_Arrearage]\r\n");
            query.Append("} ON COLUMNS,{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            // Only the current balance drives the sort; the prior balance is returned beside it
            // for comparison.
            query.Append("[Measures].[T_Arrearage],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} ON ROWS \r\n");
            query.Append("FROM [FinancialCharge]\r\n");
            query.Append("where \r\n");
            query.Append("(\r\n");
            query.AppendFormat("[Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n", classId);
            query.Append(")\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取各片区总管理面积
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetPrecinctChargeArea(DateTime summaryDate)
        {
            // No class lookup happens here, so this method never returns null for a missing class.
            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("select {\r\n");
            query.Append("[Measures].[ChargeArea]\r\n");
            // non empty on rows drops precincts whose area is empty for that month.
            query.Append("} on columns,non empty{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            query.Append("[Measures].[ChargeArea],\r\n");
            query.Append("DESC\r\n");
            query.Append("),\r\n");
            // Each row tuple pairs a precinct with ManageStateID member 1, so only area under that
            // member is counted.
            query.Append("[ManageState].[ManageStateID].[ManageStateID].&[1]\r\n");
            query.Append(")} on rows\r\n");
            // This query reads the BusinessScale cube, whose date dimension is addressed as
            // [SummaryDate].[SummaryDate] rather than [Dim_Global_DateTime].
            query.Append("from [BusinessScale]\r\n");
            // The slicer is the single month member, not a range, so the area is the value for
            // that month alone.
            query.AppendFormat("where [SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取公共区域收费统计数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetPublicArea(DateTime summaryDate)
        {
            // The query has the same shape as GetOtherCharge; only the class name looked up
            // differs.
            Int32 classId = GetChargeItemClassID("公共区域收费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            // Year to date: January of the summary year through the summary month.
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("select {\r\n");
            query.Append("[Measures].[T_ChargePaid]\r\n");
            // non empty on rows drops precincts with no paid amount for this class in that span.
            query.Append("} on columns,non empty{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            query.Append("[Measures].[T_ChargePaid],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} on rows\r\n");
            query.Append("from [FinancialCharge]\r\n");
            query.AppendFormat("where [Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n",
                classId);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取其他业务收费统计数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetOtherCharge(DateTime summaryDate)
        {
            // Identical to GetPublicArea except for the class name, so a change to one query
            // usually needs the same change here.
            Int32 classId = GetChargeItemClassID("其他业务收费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append(")\r\n");
            query.Append("select {\r\n");
            query.Append("[Measures].[T_ChargePaid]\r\n");
            query.Append("} on columns,non empty{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            // Sorted by year-to-date paid amount, largest first.
            query.Append("[Measures].[T_ChargePaid],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} on rows\r\n");
            query.Append("from [FinancialCharge]\r\n");
            query.AppendFormat("where [Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n",
                classId);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取物业费平均单价
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetAvgPrice(DateTime summaryDate)
        {
            Int32 classId = GetChargeItemClassID("物业费");
            if (classId == 0)
            {
                return null;
            }

            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            query.Append("member [Measures].[T_ChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            // Year-to-date charged amount per precinct, January through the summary month.
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n", dataDate.Split('-')[0]);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append(")\r\n");
            query.Append("select {\r\n");
            query.Append("[Measures].[T_ChargeSum]\r\n");
            query.Append("} on columns,non empty{(\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            query.Append("[Measures].[T_ChargeSum],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append(")} on rows\r\n");
            query.Append("from [FinancialCharge]\r\n");
            query.AppendFormat("where [Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].&[{0}]\r\n",
                classId);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            // A second cube query fetches one total area, and each precinct's T_ChargeSum is
            // divided by that same total rather than by the precinct's own area.
            decimal chargeArea = GetChargeArea(summaryDate);
            // A zero area gives AvgAmount 0 instead of a DivideByZeroException from decimal
            // division; T_ChargeSum 5000 over area 2500 gives 2.
            list.ForEach(d => d.AvgAmount = chargeArea == 0 ? 0 : d.T_ChargeSum / chargeArea);

            return list;
        }

        /// <summary>
        /// 获取管理片区的总管理面积
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public decimal GetChargeArea(DateTime summaryDate)
        {
            // Returns 0 when the query yields no rows, and GetAvgPrice relies on that 0 to skip
            // the division.
            decimal area = 0;
            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("select {\r\n");
            query.Append("[Measures].[ChargeArea]\r\n");
            // Rows hold only ManageStateID member 1 with no precinct breakdown, so the result has
            // at most one row holding the overall area.
            query.Append("} on columns,non empty{(\r\n");
            query.Append("[ManageState].[ManageStateID].[ManageStateID].&[1]\r\n");
            query.Append(")} on rows\r\n");
            query.Append("from [BusinessScale]\r\n");
            // As in GetPrecinctChargeArea, the slicer is the single summary-month member.
            query.AppendFormat("where [SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);

            NSList<RateEntity> info = new NSList<RateEntity>(dt);
            if (info != null && info.Count > 0)
            {
                // Only the first row is read.
                area = info[0].ChargeArea;
            }

            return area;
        }

        /// <summary>
        /// 按项目统计收费合计并排序
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetChargeSumByPrecinct(DateTime summaryDate)
        {
            // There is no class filter, so the sum covers every charge item class.
            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("select {\r\n");
            query.Append("[Measures].[ActualChargeSum]\r\n");
            // The rows axis has no non empty, so precincts without any charges still appear, with
            // empty cells.
            query.Append("} on columns,{\r\n");
            query.Append("ORDER(\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS,\r\n");
            query.Append("[Measures].[ActualChargeSum],\r\n");
            query.Append("DESC\r\n");
            query.Append(")\r\n");
            query.Append("} on rows\r\n");
            query.Append("from [FinancialCharge]\r\n");
            query.Append("where (\r\n");
            // The slicer is a range from the first date member to the summary month, which makes
            // ActualChargeSum cumulative up to that month.
            query.Append("null:\r\n");
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",
               dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append(")\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取应收已收统计数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetChargeCompare(DateTime summaryDate)
        {
            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            StringBuilder query = new StringBuilder();
            query.Append("select {\r\n");
            query.Append("[Measures].[ActualChargeSum],\r\n");
            // Charged and paid amounts come back side by side per precinct, unsorted and not
            // filtered by class.
            query.Append("[Measures].[ChargePaid]} on columns,{\r\n");
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS\r\n");
            query.Append("} on rows\r\n");
            query.Append("from [FinancialCharge]\r\n");
            // Uses the same cumulative null-to-month slicer as GetChargeSumByPrecinct, so the two
            // methods cover the same span.
            query.AppendFormat("where (null:[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00])\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }

        /// <summary>
        /// 获取缴费统计明细数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public NSList<RateEntity> GetChargeDetail(DateTime summaryDate, String dataType)
        {
            String dataDate = summaryDate.ToString("yyyy-MM-dd");
            String comDate = summaryDate.AddYears(-1).ToString("yyyy-MM-dd");
            // dateFilter holds the start of each aggregation range and is chosen by dataType
            // below.
            String dateFilter = String.Empty;

            // String.Equals is case-sensitive and ordinal, so only lower-case "t", "c" or "p"
            // match, and a null dataType throws NullReferenceException. Any other value leaves
            // dateFilter empty, and the range is then written with nothing before the colon.
            if (dataType.Equals("t"))
            {
                // "t" starts the range at null: cumulative up to the summary month.
                dateFilter = "null";
            }
            else if (dataType.Equals("c"))
            {
                // "c" starts at January of the summary year: year to date.
                dateFilter = String.Format("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]",
                    dataDate.Split('-')[0]);
            }
            else if (dataType.Equals("p"))
            {
                dateFilter = String.Format("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]",
                    comDate.Split('-')[0]);
                // "p" also moves the end to one year earlier, so the range is the prior year's
                // January through the same month; every later use of dataDate sees this replaced
                // value.
                dataDate = comDate;
            }

            StringBuilder query = new StringBuilder();
            query.Append("with\r\n");
            // The T_ measures here hold whichever window dataType picked, so they mean cumulative,
            // year to date or prior year depending on the call.
            query.Append("member [Measures].[T_ActualChargeSum] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("{0}:\r\n", dateFilter);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ActualChargeSum]\r\n");
            query.Append("),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("member [Measures].[T_ChargePaid] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("{0}:\r\n", dateFilter);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[ChargePaid]\r\n");
            query.Append("),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("member [Measures].[Arrearage] as\r\n");
            // Arrearage uses the same window, charged minus paid; charged 100 and paid 80 give
            // 20.00.
            query.Append("([Measures].[T_ActualChargeSum]-[Measures].[T_ChargePaid]),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("member [Measures].[T_Discount] as \r\n");
            query.Append("Aggregate(\r\n");
            query.AppendFormat("{0}:\r\n", dateFilter);
            query.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                dataDate.Split('-')[0], dataDate.Split('-')[1]);
            query.Append("[Measures].[Discount]\r\n");
            query.Append("),\r\n");
            query.Append("FORMAT_STRING=\"0.00\"\r\n");
            query.Append("select NON EMPTY {\r\n");
            query.Append("[Measures].[T_ActualChargeSum],\r\n");
            query.Append("[Measures].[T_ChargePaid],\r\n");
            query.Append("[Measures].[Arrearage],\r\n");
            query.Append("[Measures].[T_Discount]\r\n");
            // non empty on both axes drops measures and rows without data, so only precinct, class
            // and item combinations that have values are returned.
            query.Append("} ON COLUMNS,non empty{(\r\n");
            // Rows crossjoin precinct, class ID, class name and item name, giving one row per
            // charge item within each class and precinct, with no ORDER applied.
            query.Append("[Dim_Global_Precinct].[PrecinctName].[PrecinctName].MEMBERS\r\n");
            query.Append(",[Dim_FI_ChargeItemClass].[ChargeItemClassID].[ChargeItemClassID].MEMBERS\r\n");
            query.Append(",[Dim_FI_ChargeItemClass].[ChargeItemClassName].[ChargeItemClassName].MEMBERS\r\n");
            query.Append(",[Dim_FI_ChargeItem].[ChargeItemName].[ChargeItemName].MEMBERS\r\n");
            query.Append(")} ON ROWS \r\n");
            query.Append("FROM [FinancialCharge]\r\n");

            DataTable dt = new DataTable();
            DataSource.Query(query.ToString(), dt);
            NSList<RateEntity> list = new NSList<RateEntity>(dt);

            return list;
        }
    }
}
