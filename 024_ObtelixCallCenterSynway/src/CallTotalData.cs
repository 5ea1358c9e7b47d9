/*
 * Produces call-centre statistics by building T-SQL text and running it through
 * COSystemLib.DataSource.Query into DataTables: satisfaction rates, call counts and durations,
 * agent state times, per-day and per-period volumes, and first sign-in and last sign-out times.
 * The constructor sets the shared connection string before any query runs. Caller strings pass
 * through EscapeSql, QuoteSql or ToSqlInList before they are spliced in, and dates are formatted
 * with the invariant culture. The report methods cover whole days up to the end date's 23:59:59.
 * The BI_ extracts treat their end time as exclusive. The scalar methods return 0 when the query
 * fails or finds nothing.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;


namespace Obtelix.CallCenter.Synway
{
    public class CallTotalData
    {
        /// <summary>
        /// Each instance ensures the process-wide connection string exists, so the queries can rely
        /// on it.
        /// </summary>
        public CallTotalData()
        {
            InitConnectionString();
        }

        private void InitConnectionString()
        {
            // A value already set elsewhere is kept. The web.config AppSettings key
            // ConnectionString is read only while the setting is still null. If that key is
            // absent, the indexer yields null and ToString throws.
            if (COSystemLib.Base.SysConfig.ConnectionString == null)
            {
                COSystemLib.Base.SysConfig.ConnectionString = System.Web.Configuration.WebConfigurationManager.AppSettings["ConnectionString"].ToString();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL string literal. For
        /// example, O'Hara becomes O''Hara. Null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        private static string QuoteSql(string value)
        {
            // Wraps the escaped text in quotes, so ab'c becomes 'ab''c' and null becomes ''.
            return "'" + EscapeSql(value) + "'";
        }

        private static string ToSqlInList(string list)
        {
            // Splits a comma list, removes surrounding spaces and quotes from each item, then
            // quotes each item again. For example, 1, '2' becomes '1','2'. Null or an empty input
            // yields the single item ''.
            string[] items = (list ?? "").Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = QuoteSql(items[i].Trim().Trim('\''));
            return string.Join(",", items);
        }

        #region BI系统数据提取
        /// <summary>
        ///  Method1 BI_ExtractSatisfySummary 提取日坐席满意度统计表
        ///  input
        ///     st,et date  
        ///  output
        ///      DataTable
        /// </summary>
        public DataTable BI_ExtractSatisfySummary(DateTime st, DateTime et)
        {
            // The DateTime values are formatted as ISO 8601 with the invariant culture, so the
            // literal does not depend on the server's regional settings. The end bound is exclusive.
            string sql = string.Format("SELECT * FROM AgentSatisfySummary WHERE StartTime >= '{0}' and StartTime < '{1}'", st.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture), et.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture));
            DataTable dt = new DataTable();
            // The ReturnCode is ignored, so the caller gets whatever rows Query put into dt.
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        ///  Method1 BI_ExtractCallSummary 提取日座席呼叫统计表
        ///  input
        ///     st,et date  
        ///  output
        ///      DataTable
        /// </summary>
        public DataTable BI_ExtractCallSummary (DateTime st, DateTime et)
        {
            // Uses the same ISO formatting and half-open range as the satisfaction extract. An et
            // at midnight therefore leaves out that day's rows.
            string sql = string.Format("SELECT * FROM WgCallSummary WHERE StartTime >= '{0}' and StartTime < '{1}'", st.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture), et.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dt);
            return dt;
        }
        #endregion
        /// <summary>
        /// 总满意度
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="strWGId"></param>
        public double TotalSatisfyRate(DateTime BeginDate, DateTime EndDate, string strWGId)
        {

            // decimal keeps the ratio fractional; integer division of two counts would floor it to
            // 0 or 1.
            decimal TotalRate = 0;
            decimal TotalBackNum = 0, TotalSatisfyNum=0;
            string strsql;
            DataTable dt;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // The end date's time of day is dropped and 23:59:59 is appended, so the whole end
                // day counts. The denominator excludes Satisfy0Num rows, and the numerator counts
                // only levels 1 and 2.
                strsql = "select  Sum(TotalNum) -Sum(Satisfy0Num) as TotalBackNum,\r\n" +
                          " Sum(Satisfy1Num) +Sum(Satisfy2Num) as TotalSatisfyNum \r\n" +
                           " from AgentSatisfySummary where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59'";
                // Empty means every work group. Any other text, null included, becomes an IN list
                // built by ToSqlInList.
                if (strWGId != "")
                {
                    strsql = strsql + "and WGId in (" + ToSqlInList(strWGId) + ") \r\n";
                }

                dt = new DataTable();
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);

                // A negative code leaves both sums at 0, so the method returns 0.
                if (rc.Code >= 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        //总回访数
                        TotalBackNum = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["TotalBackNum"].ToString());
                        //总满意数
                        TotalSatisfyNum = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["TotalSatisfyNum"].ToString());
                        
                    }

                }

            }
            // This guards against division by zero. For example, 80 satisfied out of 100 gives
            // 0.8.
            if (TotalBackNum > 0)
                TotalRate = TotalSatisfyNum  / TotalBackNum;

            // Math.Round on a decimal defaults to banker's rounding, so 0.12345 becomes 0.1234 and
            // 0.12355 becomes 0.1236.
            return (double)Math.Round(TotalRate, 4);
        }
        /// <summary>
        /// 按座席满意度
        /// </summary>
        /// <param name="AgentID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        public DataTable TotalSatisfyRateByAgentID(string AgentID, DateTime BeginDate, DateTime EndDate)
        {
            DataTable dt = new DataTable();
            string strsql;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {

                // Per agent, TotalBackRate is (TotalNum − Satisfy0Num) / TotalNum.
                // TotalSatisfyRate divides levels 1 and 2 by levels 1 to 3, unlike
                // TotalSatisfyRate(), which divides by the back count. The *1.00 forces decimal
                // division in SQL, and each CASE returns 0 when its denominator is 0. For example,
                // Satisfy1=6, Satisfy2=2 and Satisfy3=2 give 0.80.
                strsql = "select agentid, round(case when Sum(TotalNum) > 0  then (Sum(TotalNum) -Sum(Satisfy0Num)) / (Sum(TotalNum)*1.00) else 0 end ,2) TotalBackRate, \r\n" +
                         " round(case when Sum(Satisfy1Num) +Sum(Satisfy2Num)+Sum(Satisfy3Num) > 0  then (Sum(Satisfy1Num) +Sum(Satisfy2Num)) / ( (Sum(Satisfy1Num) +Sum(Satisfy2Num)+Sum(Satisfy3Num))*1.00 ) else 0  end ,2) TotalSatisfyRate \r\n" +
                         "  from AgentSatisfySummary where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59'";
                // A null AgentID is not equal to "", so QuoteSql turns it into '' and the filter
                // matches only agents whose ID is empty.
                if (AgentID != "")
                    strsql = strsql + " and AgentID =" + QuoteSql(AgentID);

                // The grouping is appended after the optional filter, so the WHERE clause stays
                // complete. Each agent yields one row, ordered by agent ID.
                strsql = strsql + " \r\n group by agentid  order by agentid \r\n";

                // rc is not checked, so the table is returned as Query left it.
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);

            }
            return dt;
        }
        /// <summary>
        /// 平均通话时长
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="strWGId"></param>
        public int CallDuration(DateTime BeginDate, DateTime EndDate, string strWGId)
        {

            // The average is integer division, so a total duration of 125 over 2 calls gives 62.
            // When there are no calls, the result is 0.
            int CallDuration = 0;
            int intCallNum = 0;
            int intCallDura = 0;
            string strsql;
            DataTable dt;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // Sums calls and durations across the selected work groups over whole days. The
                // WGId clause follows the closing date quote directly.
                strsql = "select Sum(TotalNum) as TotalNum,Sum(TotalDuration) as TotalDuration \r\n" +
                         "  from WgCallSummary where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59'";
                if (strWGId != "")
                {
                    strsql = strsql + "and WGId in (" + ToSqlInList(strWGId) + ") \r\n";
                }

                dt = new DataTable();
                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);

                if (rc.Code >= 0)
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        //总呼叫数
                        intCallNum = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["TotalNum"].ToString());
                        //总通话时长
                        intCallDura = COSystemLib.Base.PublicFuction.CNullToInt(dt.Rows[0]["TotalDuration"].ToString());

                    }

                }

            }
            // This guards against division by zero when the range or group filter matches no
            // calls.
            if (intCallNum > 0)
                CallDuration = intCallDura / intCallNum;

            return CallDuration;
        }

        /// <summary>
        /// 各时段呼入量
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="strWGId"></param>
        public DataTable CallPeriodNum(DateTime BeginDate, DateTime EndDate, string strWGId)
        {

            DataTable dt = new DataTable();
            string strsql;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // TotalNum here is computed as inbound plus outbound per period, not read from the
                // table's TotalNum column.
                strsql = "select period,sum(callinnum) CallInNum ,sum( CallOutNum ) CallOutNum,sum(callinnum + calloutnum ) TotalNum \r\n" +
                         "from WgCallSummary \r\n" +
                         "where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59' \r\n";
                if (strWGId != "")
                {
                    strsql = strsql + " and WGId in (" + ToSqlInList(strWGId) + ") \r\n";
                }

                // Each period value yields one row in ascending order. A period with no rows in
                // the range is absent, not zero.
                strsql = strsql + " group by period \r\n order by period \r\n";



                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);


            }


            return dt;

        }
        /// <summary>
        /// 按座席登录的呼入和呼出量统计
        /// </summary>
        /// <param name="AgentID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        public DataTable CallAgentIDNum(string AgentID, DateTime BeginDate, DateTime EndDate) {


            DataTable dt = new DataTable();
            string strsql;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // Per agent, sums inbound and outbound counts and durations from AgentCallSummary
                // over whole days.
                strsql = "select AgentID,sum(callinnum) CallInNum ,sum( CallOutNum ) CallOutNum,sum(callinnum + calloutnum ) TotalNum,sum(CallinDuration) as CallinDuration,sum(CallOutDuration) as CallOutDuration,sum(TotalDuration) as  TotalDuration \r\n" +
                         "from AgentCallSummary \r\n" +
                         "where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59' \r\n";
                if (AgentID != "")
                    strsql = strsql + " and AgentID =" + QuoteSql(AgentID);

               // Agent filtering happens before grouping, so a single-agent request returns at
               // most one row.
               strsql = strsql + " group by AgentID \r\n order by AgentID \r\n";



                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);


            }


            return dt;
        }
        /// <summary>
        /// 按座席的时长统计
        /// </summary>
        /// <param name="AgentID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable CallAgentIDStatus(string AgentID, DateTime BeginDate, DateTime EndDate)
        {
            DataTable dt = new DataTable();
            string strsql;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // Sums the idle, busy, talk, leave, after-call work and other durations per agent
                // from agentstatussummary.
                strsql = "select agentid,sum(idleduration)idleduration,sum(busyduration)busyduration,sum(talkduration)talkduration, \r\n" +
                         " sum(leaveduration) leaveduration ,sum(callworkduration) callworkduration ,sum(otherduration) otherduration \r\n" +
                         " from agentstatussummary  \r\n" +
                          "where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59' \r\n";
                if (AgentID != "")
                    strsql = strsql + " and AgentID =" + QuoteSql(AgentID);

                // Each agent yields one row in agent ID order. If Query fails, dt may have no
                // rows.
                strsql = strsql + " group by AgentID \r\n order by AgentID \r\n";

               COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);


            }
            return dt;


        }

        /// <summary>
        /// 按座席的待漫缓怠统计
        /// </summary>
        /// <param name="AgentID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable CallAgentIDTime(string AgentID, DateTime BeginDate, DateTime EndDate)
        {
            DataTable dt = new DataTable();

            return dt;
        }

        /// <summary>
        /// 呼叫量按天统计
        /// </summary>
        /// <param name="strWGId"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable CallEveryDayNum(DateTime BeginDate, DateTime EndDate, string strWGId)
        {

            DataTable dt = new DataTable();
            string strsql;

            //sql脚本
            if (BeginDate.GetType() == typeof(DateTime) && EndDate.GetType() == typeof(DateTime))
            {


                // Groups WgCallSummary by ID_Day, so days with no rows are missing rather than
                // reported as zero.
                strsql = "select ID_Day,sum(callinnum) CallInNum ,sum( CallOutNum ) CallOutNum,sum(callinnum + calloutnum ) TotalNum \r\n" +
                         "from WgCallSummary \r\n" +
                         "where StartTime >= '" + BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' and StartTime <= '" + EndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 23:59:59' \r\n";
                if (strWGId != "")
                {
                    strsql = strsql + " and WGId in (" + ToSqlInList(strWGId) + ") \r\n";
                }

                // The ordering by ID_Day gives a chronological series only as far as ID_Day sorts
                // in date order.
                strsql = strsql + " group by ID_Day \r\n order by ID_Day \r\n";



                COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);


            }


            return dt;
        }

        /// <summary>
        /// CallQC应用，查询坐席呼入明细列表
        /// </summary>
        /// <param name="st"></param>
        /// <param name="et"></param>
        /// <returns></returns>
        public DataTable AgentCallInDetail(DateTime st, DateTime et)
        {
            DataTable dt = new DataTable();
            if (st.GetType() != typeof(DateTime) || et.GetType() != typeof(DateTime)) { return dt; }

            // Style 120 turns StartTime into yyyy-mm-dd text. Because that text is fixed width,
            // comparing it as strings matches date order and includes both end days in full.
            string sql = string.Format("SELECT CallerNum,StartTime,EndTime FROM AgentCallinDetailView where convert(varchar(10),StartTime,120) >= '{0}' and convert(varchar(10),StartTime,120) <= '{1}'", st.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), et.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            COSystemLib.DataSource.Query(sql, null, dt);

            return dt;
        }

        /// <summary>
        /// 考勤系统数据提取
        /// 坐席操作日志
        /// 2013.9.3 
        /// </summary>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="AgentID"></param>
        public DataTable AgentOpAttendCheck(string BeginDate, string EndDate, string AgentID)
        {
            DataTable dt = new DataTable();
            string strsql;

            // The dates arrive as text and are spliced in directly, so they must be in a form SQL
            // Server's DATEDIFF accepts. A null value escapes to an empty string.
            BeginDate = EscapeSql(BeginDate);
            EndDate = EscapeSql(EndDate);
            AgentID = EscapeSql(AgentID);

            //sql脚本
            strsql = "     select a.AgentId,'' as UserName,CONVERT(DATETIME, convert(VARCHAR(20), a.ID_Day)) TheDay,'当天首次签入时间' OpType,a.StartTime as OpDateTime \r\n" +
                     "     from AgentStatus a where (DATEDIFF(day,'" + BeginDate + "',  a.StartTime)>=0 or '" + BeginDate + "'='') \r\n" +
                     "     and (DATEDIFF(day,'" + EndDate + "',  a.StartTime)<=0 or '" + EndDate + "'='') and a.State ='1101' \r\n" +
                     "     and not exists(select 1 from AgentStatus b where a.ID_Day=b.ID_Day and a.State= b.State and a.AgentId = b.AgentId and a.StartTime>b.StartTime) \r\n" +
                     "     and (a.AgentID = '" + AgentID + "' or '" + AgentID + "'='') \r\n" +
                     " union all \r\n" +
                     "     select a.AgentId,'' as UserName,CONVERT(DATETIME, convert(VARCHAR(20), a.ID_Day)) TheDay,'当天末次签出时间' OpType,a.StartTime as OpDateTime \r\n" +
                     "     from AgentStatus a where (DATEDIFF(day,'" + BeginDate + "',  a.StartTime)>=0 or '" + BeginDate + "'='') \r\n" +
                     "     and (DATEDIFF(day,'" + EndDate + "',  a.StartTime)<=0 or '" + EndDate + "'='') and a.State ='1102' \r\n" +
                     "     and not exists(select 1 from AgentStatus b where a.ID_Day=b.ID_Day and a.State= b.State and a.AgentId = b.AgentId and a.StartTime<b.StartTime) \r\n" +
                     "     and (a.AgentID = '" + AgentID + "' or '" + AgentID + "'='') \r\n order by TheDay,OpType desc \r\n";

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strsql, null, dt);

            return dt;
        }
    }
}
