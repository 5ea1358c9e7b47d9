/*
 * Builds MDX queries against the CustomerSRServices cube and wraps the returned rows in lists of
 * ServicesEntity for after-sales service reporting. GetServicesInfo takes the year and month of
 * the given date and of the same date one year earlier. It defines calculated members over three
 * date windows: T_ runs from the start of the date dimension, C_ covers the current year to date,
 * and P_ covers the same span one year earlier. It then selects counts and rates for each style
 * catalog. GetHistoryServiceInfo returns service counts per year, sliced to dates up to the given
 * month. The two methods share no state; each builds its own query text, fills a new DataTable
 * through BI.Base.DataSource.Query and hands that table to the NSList constructor.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace ObteLix.BI.Ado.CustomerService
{
    /// <summary>
    /// 售后服务情况统计
    /// </summary>
    public class ServicesInfo
    {
        /// <summary>
        /// 根据当月日期，返回售后服务情况统计数据（包含同期同比数据）
        /// </summary>
        /// <param name="summaryDate">汇总月份</param>
        /// <returns></returns>
        public COSystemLib.Base.NSList<ObteLix.BI.Entity.ServicesEntity> GetServicesInfo(DateTime summaryDate)
        {
            // The fixed "yyyy-MM-dd" pattern lets the year and the two-digit month be read back by
            // position after splitting on '-'. The day part is never used, so any day of the month
            // gives the same query.
            string thisDay = summaryDate.ToString("yyyy-MM-dd"); //传入日
            // AddYears(-1) clamps Feb 29 to Feb 28, so the month stays 02. For example, 2024-03-15
            // gives thisYear 2024, thisMonth 03, preYear 2023, preMonth 03.
            string preDay = summaryDate.AddYears(-1).ToString("yyyy-MM-dd"); //1年前的当天
            string thisYear = thisDay.Split('-')[0];
            string thisMonth = thisDay.Split('-')[1];
            string preYear = preDay.Split('-')[0];
            string preMonth = preDay.Split('-')[1];

            //汇总报表SQL
            StringBuilder st = new StringBuilder();
            // Every calculated member below is declared in this single WITH block, so later
            // members such as the rates can refer to earlier ones by name.
            st.Append("with \r\n");
            st.Append("member [Measures].[T_SRServicesCount] as \r\n");
            st.Append("Aggregate(\r\n");
            // The open-ended range "null:" starts at the first member of SummaryDate. T_ members
            // therefore accumulate everything up to and including the member keyed to the first of
            // the selected month.
            st.Append("(null: \r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",thisYear,thisMonth);
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[C_SRServicesCount] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            // C_ members range from January 1 of the selected year to the selected month's key.
            // With 2024-03 that is 2024-01-01 through 2024-03-01.
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",thisYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",thisYear,thisMonth);
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[P_SRServicesCount] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            // P_ members repeat the C_ window with preYear and preMonth, giving the prior-year
            // comparison. With 2024-03 that is 2023-01-01 through 2023-03-01.
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",preYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",preYear,preMonth);
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            //应受理 = 总数量-的服务状态为"终止服务（取消）"
            st.Append("member [Measures].[T_InseThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(null: \r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            // The leading minus turns the one-member set into its complement within the
            // ServiceState hierarchy. The tuple therefore aggregates every state except &[4] over
            // the date range.
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]}\r\n"); //终止服务（取消）
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[C_InseThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",thisYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]}\r\n"); //终止服务（取消）
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[P_InseThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",preYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",preYear,preMonth);
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]}\r\n"); //终止服务（取消）
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            //已完成=服务状态为终止服务（服务完成）

            st.Append("member [Measures].[T_DoThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(null: \r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            // Completed counts are limited twice: by the service date window and by an
            // AccomplishTime window ending at the same month key. The state must also be &[3].
            st.Append("null:\r\n");
            st.AppendFormat("[Dim_Global_AccomplishTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",thisYear,thisMonth);
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[3]\r\n"); //服务完成
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[C_DoThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",thisYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            // For C_ and P_ the AccomplishTime range also starts on January 1 of the same year, so
            // a service completed in an earlier year is not counted.
            st.AppendFormat("[Dim_Global_AccomplishTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n",thisYear);
            st.AppendFormat("[Dim_Global_AccomplishTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",thisYear,thisMonth);
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[3]\r\n"); //服务完成
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[P_DoThis] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",preYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",preYear,preMonth);
            st.AppendFormat("[Dim_Global_AccomplishTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n",preYear);
            st.AppendFormat("[Dim_Global_AccomplishTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",preYear,preMonth);
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[3]\r\n"); //服务完成
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            //延期=是否延期为"是"
            st.Append("member [Measures].[T_Delay] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(null: \r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]},\r\n"); //终止服务（取消）
            // Delayed counts use the same state exclusion as the accepted counts and add the
            // IsDelay &[1] filter. They are therefore always a subset of the matching InseThis
            // value.
            st.Append("[Dim_CS_IsDelay].[IsDelay].[IsDelay].&[1]\r\n"); //是延期
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[C_Delay] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",thisYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",thisYear,thisMonth);
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]},\r\n"); //终止服务（取消）
            st.Append("[Dim_CS_IsDelay].[IsDelay].[IsDelay].&[1]\r\n"); //是延期
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[P_Delay] as \r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]: \r\n",preYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00], \r\n",preYear,preMonth);
            st.Append("-{[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[4]},\r\n"); //终止服务（取消）
            st.Append("[Dim_CS_IsDelay].[IsDelay].[IsDelay].&[1]\r\n"); //是延期
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");

            //未完成 = 服务状态为"处理中" or "服务分析中"or "已暂停"
            st.Append("member [Measures].[T_Undo] as\r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.Append("null:\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",thisYear,thisMonth);
            // The three states are combined as one set, so Aggregate sums their counts into a
            // single value for each window.
            st.Append("{\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[1],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[2],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[5]\r\n");
            st.Append("}\r\n");
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[C_Undo] as\r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n",thisYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",thisYear,thisMonth);
            st.Append("{\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[1],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[2],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[5]\r\n");
            st.Append("}\r\n");
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");
            st.Append("member [Measures].[P_Undo] as\r\n");
            st.Append("Aggregate(\r\n");
            st.Append("(\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-01-01T00:00:00]:\r\n",preYear);
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",preYear,preMonth);
            st.Append("{\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[1],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[2],\r\n");
            st.Append("[Dim_CS_ServiceState].[ServiceState].[ServiceState].&[5]\r\n");
            st.Append("}\r\n");
            st.Append("),\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            st.Append(")\r\n");

            //计算度量值
            st.Append("member [Measures].[T_CompleteRate] as\r\n");
            // The completion rate divides completed by accepted in the same window. With 150
            // completed out of 200 accepted, the result is 0.75, shown as 75.00% under the
            // "Percent" format.
            st.Append("[Measures].[T_DoThis]/[Measures].[T_InseThis],FORMAT_STRING=\"Percent\"\r\n");
            st.Append("member [Measures].[C_CompleteRate] as\r\n");
            st.Append("[Measures].[C_DoThis]/[Measures].[C_InseThis],FORMAT_STRING=\"Percent\"\r\n");
            st.Append("member [Measures].[P_CompleteRate] as\r\n");
            st.Append("[Measures].[P_DoThis]/[Measures].[P_InseThis],FORMAT_STRING=\"Percent\"\r\n");
            st.Append("member [Measures].[T_DelayRate] as\r\n");
            // This rate is the share of accepted services that are not delayed. With 200 accepted
            // and 20 delayed, it is (200-20)/200 = 0.90, shown as 90.00%.
            st.Append("([Measures].[T_InseThis]-[Measures].[T_Delay])/[Measures].[T_InseThis],FORMAT_STRING=\"Percent\"\r\n");
            st.Append("member [Measures].[C_DelayRate] as\r\n");
            st.Append("([Measures].[C_InseThis]-[Measures].[C_Delay])/[Measures].[C_InseThis],FORMAT_STRING=\"Percent\"\r\n");
            st.Append("member [Measures].[P_DelayRate] as\r\n");
            st.Append("([Measures].[P_InseThis]-[Measures].[P_Delay])/[Measures].[P_InseThis],FORMAT_STRING=\"Percent\"\r\n");

            // The column order here sets the order of the columns in the DataTable that the entity
            // list is built from.
            st.Append("select {\r\n");
            st.Append("[Measures].[T_SRServicesCount],\r\n");
            st.Append("[Measures].[C_SRServicesCount],\r\n");
            st.Append("[Measures].[P_SRServicesCount],\r\n");
            // Lines beginning with "--" are MDX comments. The InseThis, DoThis and Delay members
            // are still evaluated as inputs to the rates, but they are not returned as columns.
            // The trailing comma left before these lines stays valid because the next live line
            // begins another member.
            st.Append("--[Measures].[T_InseThis],\r\n");
            st.Append("--[Measures].[C_InseThis],\r\n");
            st.Append("--[Measures].[P_InseThis],\r\n");
            st.Append("--[Measures].[T_DoThis],\r\n");
            st.Append("--[Measures].[C_DoThis],\r\n");
            st.Append("--[Measures].[P_DoThis],\r\n");
            st.Append("[Measures].[T_Undo],\r\n");
            st.Append("[Measures].[C_Undo],\r\n");
            st.Append("[Measures].[P_Undo],\r\n");
            st.Append("--[Measures].[T_Delay],\r\n");
            st.Append("--[Measures].[C_Delay],\r\n");
            st.Append("--[Measures].[P_Delay],\r\n");
            st.Append("[Measures].[T_CompleteRate],\r\n");
            st.Append("[Measures].[C_CompleteRate],\r\n");
            st.Append("[Measures].[P_CompleteRate],\r\n");
            st.Append("[Measures].[T_DelayRate],\r\n");
            st.Append("[Measures].[C_DelayRate],\r\n");
            st.Append("[Measures].[P_DelayRate]\r\n");
            st.Append("} on columns,{\r\n");
            // Each member of the StyleCatalogName level becomes one row, so the result holds one
            // row per style catalog. The Precinct alternative on the next line is commented out in
            // the MDX.
            st.Append("[Dim_CS_StyleCatalog].[StyleCatalogName].[StyleCatalogName].MEMBERS\r\n");
            st.Append("--[Dim_Global_Precinct].[PrecinctName].MEMBERS\r\n");
            st.Append("} on rows\r\n");
            st.Append("from [CustomerSRServices]\r\n");
            DataTable dt = new DataTable();
            // The query text is sent in one call, and the results are written into dt, which was
            // created empty just above.
            BI.Base.DataSource.Query(st.ToString(), dt); //查询各风格各指标

            //加载到实体
            COSystemLib.Base.NSList<ObteLix.BI.Entity.ServicesEntity> serveslist = new COSystemLib.Base.NSList<Entity.ServicesEntity>(dt);
            // The list is returned as built from the table, without further filtering or sorting.
            return serveslist;
        }

        /// <summary>
        /// 根据传入的汇总月份，返回历年此月的服务记录总数
        /// </summary>
        /// <param name="summaryDate">汇总月份</param>
        /// <returns></returns>
        public COSystemLib.Base.NSList<ObteLix.BI.Entity.ServicesEntity> GetHistoryServiceInfo(DateTime summaryDate)
        {
            //创建字符串
            string thisDay = summaryDate.ToString("yyyy-MM-dd"); //传入日
            // Only the year and month are taken from the date, in the same way as in
            // GetServicesInfo.
            string thisYear = thisDay.Split('-')[0];
            string thisMonth = thisDay.Split('-')[1];

            //MDX
            StringBuilder st = new StringBuilder();
            st.Append("select {\r\n");
            st.Append("[Measures].[SRServicesCount]\r\n");
            // NON EMPTY removes years whose SRServicesCount is empty, so only years with service
            // records become rows.
            st.Append("} on columns,non empty{(\r\n");
            st.Append("[Dim_Global_DateTime].[Year].[Year].MEMBERS\r\n");
            st.Append(")} on rows\r\n");
            st.Append("from [CustomerSRServices]\r\n");
            // The WHERE slicer limits every year's count to SummaryDate members from the start of
            // the dimension up to the selected month's first-day key. Years after the selected one
            // fall outside that range.
            st.Append("where (\r\n");
            st.Append("null:\r\n");
            st.AppendFormat("[Dim_Global_DateTime].[SummaryDate].&[{0}-{1}-01T00:00:00]\r\n",thisYear,thisMonth);
            st.Append(")\r\n");

            //数据加载
            DataTable dt = new DataTable();
            // The results are loaded into a fresh table for each call, so repeated calls do not
            // mix their rows.
            BI.Base.DataSource.Query(st.ToString(), dt);

            //加载到实体
            COSystemLib.Base.NSList<ObteLix.BI.Entity.ServicesEntity> serveslist = new COSystemLib.Base.NSList<Entity.ServicesEntity>(dt);
            return serveslist;
        }
    }
}
