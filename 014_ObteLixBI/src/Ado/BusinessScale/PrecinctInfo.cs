/*
 * Reports precinct counts, areas and per-city or per-region lists for a chosen month, using MDX
 * against the BusinessScale cube and plain SQL against the warehouse database. The cube queries
 * select a SummaryDate member keyed to the first of the month. Several of them drop the
 * ManageState filter when All is passed. Each runs through DataSource.Query and loads the
 * resulting DataTable into an NSList of entities. The Query overloads only build a WHERE tuple and
 * hand it to QueryByCondition, which splits the rows into a PrecinctInfoData by manage state. The
 * two-argument constructor fills the thread-static dictCityCount through GetProjectCityCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using ObteLix.BI.Global.BusinessScale;
using COSystemLib.Base;
using ObteLix.BI.Base;
using ObteLix.BI.Entity;
using System.Data.SqlClient;

namespace ObteLix.BI.Ado.BusinessScale
{
    /// <summary>
    /// Apart from the thread-static dictionary, no state is kept between calls; each method builds
    /// and runs its own query.
    /// </summary>
    public class PrecinctInfo
    {
        /// <summary>
        /// Leaves dictCityCount unchanged for the calling thread. A thread that only ever uses this
        /// constructor reads null there.
        /// </summary>
        public PrecinctInfo()
        {
        }
        /// <summary>
        /// Static field kept per thread; each call to the two-argument constructor replaces
        /// the previous counts of the calling thread.
        /// </summary>
        [ThreadStatic]
        public static Dictionary<string, int> dictCityCount = null;


        public PrecinctInfo(DateTime summaryDate, EPrecinctManageState manageState)
        {
            // Runs a cube query during construction. A later construction on the same thread with
            // another date or state overwrites these counts.
            dictCityCount = GetProjectCityCount(summaryDate, manageState);
        }

        /// <summary>
        /// 获取小区数量 前面全小区，又加了物业类型区分各个区域小区数量
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<PrecinctEntity> GetPrecinctCount(DateTime summaryDate, EPrecinctManageState manageState)
        {
            // yyyy-MM-dd lets the Split('-') calls below take the year at index 0 and the month at
            // index 1. The day is discarded, so the member key always points at the first of the
            // month.
            string cuurMonthStr = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("WITH \r\n");
            // TPrecinctCount aggregates PrecinctCount over the three listed ResKind members only.
            // Precincts under any other ResKind member are left out of the figure.
            sbSql.Append("MEMBER [Measures].[TPrecinctCount] as\r\n");
            sbSql.Append("AGGREGATE(\r\n");
            sbSql.Append("{\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[5],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[6],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[7]\r\n");
            sbSql.Append("},\r\n");
            sbSql.Append("[Measures].[PrecinctCount]\r\n");
            sbSql.Append(")\r\n");
            sbSql.Append("SELECT {\r\n");
            sbSql.Append("[Measures].[TPrecinctCount]\r\n");
            // NON EMPTY drops row tuples without a value, so project kinds with no precincts for
            // that month and state give no row.
            sbSql.Append("} on columns,non empty{(\r\n");
            sbSql.AppendFormat(
                "[SummaryDate].[SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                cuurMonthStr.Split('-')[0],
                cuurMonthStr.Split('-')[1]);
            sbSql.AppendFormat(
                "[ManageState].[ManageStateID].[ManageStateID].&[{0}],\r\n",
                (int)manageState);
            // Crossing with every ProjectKind member gives one row per project kind for the chosen
            // month and state.
            sbSql.Append("[Dim_BS_ProjectKind].[ProjectKind].[ProjectKind].MEMBERS\r\n");
            sbSql.Append(")} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");

            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);
            NSList<PrecinctEntity> lstResult = new NSList<PrecinctEntity>(dtResult);

            return lstResult;
        }

        /// <summary>
        /// 获取小区数量 
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<PrecinctEntity> GetPrecinctInfo(DateTime summaryDate, EPrecinctManageState manageState)
        {
            string cuurMonthStr = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("WITH \r\n");
            // TChargeArea and TRoomCount aggregate ChargeArea and RoomCount over the same three
            // ResKind members used in GetPrecinctCount.
            sbSql.Append("MEMBER [Measures].[TChargeArea] as\r\n");
            sbSql.Append("AGGREGATE(\r\n");
            sbSql.Append("{\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[5],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[6],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[7]\r\n");
            sbSql.Append("},\r\n");
            sbSql.Append("[Measures].[ChargeArea]\r\n");
            sbSql.Append(")\r\n");

            sbSql.Append("MEMBER [Measures].[TRoomCount] as\r\n");
            sbSql.Append("AGGREGATE(\r\n");
            sbSql.Append("{\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[5],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[6],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[7]\r\n");
            sbSql.Append("},\r\n");
            sbSql.Append("[Measures].[RoomCount]\r\n");
            sbSql.Append(")\r\n");

            // TParkingCount reuses the RoomCount measure but aggregates it over ResKind member 9
            // alone.
            sbSql.Append("MEMBER [Measures].[TParkingCount] as\r\n");
            sbSql.Append("AGGREGATE(\r\n");
            sbSql.Append("{\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[9]\r\n");
            sbSql.Append("},\r\n");
            sbSql.Append("[Measures].[RoomCount]\r\n");
            sbSql.Append(")\r\n");

            sbSql.Append("SELECT {\r\n");
            sbSql.Append("[Measures].[TChargeArea],\r\n");
            sbSql.Append("[Measures].[TRoomCount],\r\n");
            sbSql.Append("[Measures].[TParkingCount]\r\n");
            sbSql.Append("} on columns,non empty{(\r\n");
            // The null:member range takes every SummaryDate member from the start of the hierarchy
            // up to the first of the given month. Rows therefore cover all earlier months as well,
            // not only the one month.
            sbSql.AppendFormat(
                "(null:[SummaryDate].[SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00]),\r\n",
                cuurMonthStr.Split('-')[0],
                cuurMonthStr.Split('-')[1]);
            sbSql.AppendFormat(
                "[ManageState].[ManageStateID].[ManageStateID].&[{0}],\r\n",
                (int)manageState);
            sbSql.Append("[Dim_BS_ProjectKind].[ProjectKind].[ProjectKind].MEMBERS\r\n");
            sbSql.Append(")} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");

            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);
            NSList<PrecinctEntity> lstResult = new NSList<PrecinctEntity>(dtResult);

            return lstResult;

        }

        /// <summary>
        /// 获取小区数量 包含全部
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<PrecinctEntity> GetPrecinctInfo(DateTime summaryDate)
        {
            string cuurMonthStr = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder sbSql = new StringBuilder();
            // With no ProjectKind axis, the rows are a single date and state tuple. PrecinctCount
            // and ChargeArea here are the plain measures, not limited to any ResKind set.
            sbSql.Append("SELECT {\r\n");
            sbSql.Append("[Measures].[PrecinctCount],\r\n");
            sbSql.Append("[Measures].[ChargeArea]\r\n");
            sbSql.Append("} on columns,non empty{(\r\n");
            sbSql.AppendFormat(
                "[SummaryDate].[SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                cuurMonthStr.Split('-')[0],
                cuurMonthStr.Split('-')[1]);
            // The state key is fixed to 1 in the text, so this overload cannot be pointed at
            // another manage state.
            sbSql.AppendFormat(
                "[ManageState].[ManageStateID].[ManageStateID].&[1]\r\n");
            sbSql.Append(")} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");

            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);
            NSList<PrecinctEntity> lstResult = new NSList<PrecinctEntity>(dtResult);

            return lstResult;
        }

        /// <summary>
        /// Like GetPrecinctCount, but returns one row per project kind for one month and state.
        /// Each row holds the plain PrecinctCount over all ResKind members beside a charge area
        /// limited to ResKind members 5, 6 and 7.
        /// </summary>
        public NSList<PrecinctEntity> GetPrecinctArea(DateTime summaryDate, EPrecinctManageState manageState)
        {
            string cuurMonthStr = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("WITH\r\n");
            sbSql.Append("MEMBER [Measures].[TChargeArea] as\r\n");
            sbSql.Append("AGGREGATE(\r\n");
            sbSql.Append("{\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[5],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[6],\r\n");
            sbSql.Append("[Dim_BS_ResKind].[ResKind].[ResKind].&[7]\r\n");
            sbSql.Append("},\r\n");
            sbSql.Append("[Measures].[ChargeArea]\r\n");
            sbSql.Append(")\r\n");

            sbSql.Append("SELECT {\r\n");
            sbSql.Append("[Measures].[PrecinctCount],\r\n");
            sbSql.Append("[Measures].[TChargeArea]\r\n");
            sbSql.Append("} on columns,non empty{(\r\n");
            sbSql.AppendFormat(
                "[SummaryDate].[SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                cuurMonthStr.Split('-')[0],
                cuurMonthStr.Split('-')[1]);
            sbSql.AppendFormat(
                "[ManageState].[ManageStateID].[ManageStateID].&[{0}],\r\n",
                (int)manageState);
            sbSql.Append("[Dim_BS_ProjectKind].[ProjectKind].[ProjectKind].MEMBERS\r\n");
            sbSql.Append(")} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");

            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);
            NSList<PrecinctEntity> lstResult = new NSList<PrecinctEntity>(dtResult);

            return lstResult;
        }


        /// <summary>
        /// 获取小区数量 前面全小区，又加了物业类型区分各个区域小区数量
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public NSList<PrecinctEntity> GetProjectKindCount(DateTime summaryDate, EPrecinctManageState manageState)
        {
            string cuurMonthStr = summaryDate.ToString("yyyy-MM-dd");

            StringBuilder sbSql = new StringBuilder();
 
            sbSql.Append("SELECT {\r\n");
            sbSql.Append("[Measures].[PrecinctCount]\r\n");
            sbSql.Append("} on columns,non empty{(\r\n");
            sbSql.AppendFormat(
                "[SummaryDate].[SummaryDate].[SummaryDate].&[{0}-{1}-01T00:00:00],\r\n",
                cuurMonthStr.Split('-')[0],
                cuurMonthStr.Split('-')[1]);
            // Both ProjectKind attributes are crossed, so each row carries the kind key together
            // with its name.
            sbSql.Append("[Dim_BS_ProjectKind].[ProjectKind].[ProjectKind].MEMBERS,\r\n");
            sbSql.Append("[Dim_BS_ProjectKind].[ProjectKindName].[ProjectKindName].MEMBERS\r\n");
            sbSql.Append(")} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");
            // The state goes in the WHERE slicer rather than on rows, so it filters the cells
            // without adding a state column to the result.
            sbSql.AppendFormat(
                "where [ManageState].[ManageStateID].[ManageStateID].&[{0}]\r\n",
                (int)manageState);

            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);
            NSList<PrecinctEntity> lstResult = new NSList<PrecinctEntity>(dtResult);

            return lstResult;
        }

        /// <summary>
        /// 获取经营小区和未获取经营小区
        /// </summary>
        /// <returns></returns>
        public PrecinctInfoData Query()
        {
            // Uses the local clock, so the month queried is the current month on the machine
            // running this code.
            return Query(DateTime.Now);
        }

        /// <summary>
        /// 获取指定日期的经营小区和未获取经营小区
        /// </summary>
        /// <param name="summaryDate">具体的某个日期</param>
        /// <returns></returns>
        public PrecinctInfoData Query(DateTime summaryDate)
        {
            string cuurMonthStr = GetSummaryDateStr(summaryDate);
            // The tuple is wrapped in set braces, and QueryByCondition uses this text unchanged as
            // the WHERE slicer.
            string condition = "{([SummaryDate].[SummaryDate].&[" + cuurMonthStr + "])}";
            return QueryByCondition(condition);
        }

        /// <summary>
        /// 获取某日新增小区数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="isCurrYearAdd"></param>
        /// <returns></returns>
        public PrecinctInfoData Query(DateTime summaryDate, EPrecinctIsCurrYearAdd isCurrYearAdd)
        {
            string cuurMonthStr = GetSummaryDateStr(summaryDate);
            // Slices by the month and one IsCurrYearAdd member, whose key is the enum's integer
            // value.
            string condition = "([SummaryDate].[SummaryDate].&[" + cuurMonthStr + "]" +
                        ",[IsCurrYearAdd].[ID].&[" + (int)isCurrYearAdd + "])";
            return QueryByCondition(condition);
        }

        /// <summary>
        /// 获取某日退出小区数据
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="isCurrYearExit"></param>
        /// <returns></returns>
        public PrecinctInfoData Query(DateTime summaryDate, EPrecinctIsCurrYearExit isCurrYearExit)
        {
            string cuurMonthStr = GetSummaryDateStr(summaryDate);
            // Same as the IsCurrYearAdd overload, but the second tuple member is an IsCurrYearExit
            // key.
            string condition = "([SummaryDate].[SummaryDate].&[" + cuurMonthStr + "]" +
                        ",[IsCurrYearExit].[ID].&[" + (int)isCurrYearExit + "])";
            return QueryByCondition(condition);
        }

        /// <summary>
        /// 根据条件查询数据
        /// </summary>
        /// <returns></returns>
        private PrecinctInfoData QueryByCondition(string condition)
        {
            // Rows are the ManageState members, and the columns are five measures for each state.
            string mdx = "select [ManageState].[ManageStateID].[ManageStateID] on rows" +
                        ",{[Measures].[PrecinctCount],[ContractArea],[TheoryCharges],[SumPopulation],[TotalEmployees]} " +
                        "on columns from [BusinessScale] ";
            // A null or empty condition leaves out the WHERE clause, so the figures are not sliced
            // by any date.
            if (!string.IsNullOrEmpty(condition))
            {
                mdx += " where " + condition;
            }

            DataTable dtResult = new DataTable();
            DataSource.Query(mdx, dtResult);
            NSList<PrecinctInfoEntity> lstResult = new NSList<PrecinctInfoEntity>(dtResult);

            PrecinctInfoData result = new PrecinctInfoData();
            // Each row goes to the slot for its EManageState. A state other than Exit, Manage or
            // WaitForManage is ignored, a second row with the same state overwrites the first, and
            // a state with no row leaves its slot null.
            for (int i = 0; i < lstResult.Count; i++)
            {
                switch (lstResult[i].EManageState)
                {
                    case EPrecinctManageState.Exit:
                        result.ExitPrecinctInfoEntity = lstResult[i];
                        break;
                    case EPrecinctManageState.Manage:
                        result.ManagePrecinctInfoEntity = lstResult[i];
                        break;
                    case EPrecinctManageState.WaitForManage:
                        result.WaitForManagePrecinctInfoEntity = lstResult[i];
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取历史5年当月小区数量
        /// </summary>
        /// <param name="cuurDateTime">具体的某个日期</param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryHistoryPrecinctCount(DateTime cuurDateTime, EPrecinctManageState manageState)
        {
            // Key of the given month, which becomes the last row of the axis.
            string cuurMonthStr = GetSummaryDateStr(cuurDateTime);
            string condition = "{";

            // The loop steps back five years, then forward one year four times. For a date in year
            // Y, the rows are December of Y-4 through Y-1, then the given month of Y: five rows in
            // all.
            cuurDateTime = cuurDateTime.AddYears(-5);

            for (int i = 0; i < 4; i++)
            {
                cuurDateTime = cuurDateTime.AddYears(1);
                // The literal 12 and 01 in the format pin each earlier point to 1 December of that
                // year, whatever the month of cuurDateTime.
                condition += "[SummaryDate].[SummaryDate].&[" + cuurDateTime.ToString("yyyy-12-01") + "T00:00:00],";
            }
            condition += "[SummaryDate].[SummaryDate].&[" + cuurMonthStr + "]} on rows";

            // The ManageState member is always added to the slicer here, with no branch that drops
            // it.
            string mdx = "select {[Measures].[PrecinctCount]} on columns," + condition + " from [BusinessScale] where ([ManageState].[ManageStateID].&[" + (int)manageState + "])";

            DataTable dtResult = new DataTable();
            DataSource.Query(mdx, dtResult);
            NSList<PrecinctInfoEntity> lstResult = new NSList<PrecinctInfoEntity>(dtResult);

            return lstResult;
        }

        /// <summary>
        /// 获取历史5年当月签约面积
        /// </summary>
        /// <param name="cuurDateTime">具体的某个日期</param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryHistoryContractArea(DateTime cuurDateTime, EPrecinctManageState manageState)
        {
            string cuurMonthStr = GetSummaryDateStr(cuurDateTime);
            string condition = "{";

            cuurDateTime = cuurDateTime.AddYears(-5);

            for (int i = 0; i < 4; i++)
            {
                cuurDateTime = cuurDateTime.AddYears(1);
                condition += "[SummaryDate].[SummaryDate].&[" + cuurDateTime.ToString("yyyy-12-01") + "T00:00:00],";
            }
            condition += "[SummaryDate].[SummaryDate].&[" + cuurMonthStr + "]} on rows";

            // Same five-point date axis as QueryHistoryPrecinctCount, with ContractArea as the
            // only measure.
            string mdx = "select {[Measures].[ContractArea]} on columns," + condition + " from [BusinessScale] where ([ManageState].[ManageStateID].&[" + (int)manageState + "])";

            DataTable dtResult = new DataTable();
            DataSource.Query(mdx, dtResult);
            NSList<PrecinctInfoEntity> lstResult = new NSList<PrecinctInfoEntity>(dtResult);

            return lstResult;
        }

        /// <summary>
        /// 通过日期和管理状态查询城市小区个数
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="manageState"></param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryCityPreicnctCount(DateTime summaryDate, EPrecinctManageState manageState)
        {
            string cuurMonthStr = GetSummaryDateStr(summaryDate);
            // Rows pair each city ID with its name for the given month. The WHERE tuple is left
            // open so the branch below can close it.
            string mdx = "select [Measures].[PrecinctCount] on columns, " +
                "([ProjectCity].[ProjectCityID].[ProjectCityID],[ProjectCity].[ProjectCityName].[ProjectCityName]) on rows from [BusinessScale] " +
                "where ([SummaryDate].[SummaryDate].&[" + cuurMonthStr + "]";
            // All closes the tuple with only the date, so counts span every state. Any other state
            // appends its ManageState key; for example, a state whose integer value is n gives
            // ...&[n]).
            if (manageState == EPrecinctManageState.All)
            {
                mdx += ")";
            }
            else
            {
                mdx += ",[ManageState].[ManageStateID].&[" + (int)manageState + "])";
            }
            DataTable dt = new DataTable();
            DataSource.Query(mdx, dt);
            NSList<PrecinctInfoEntity> list = new NSList<PrecinctInfoEntity>(dt);
            return list;
        }

        /// <summary>
        /// 查询区域小区个数
        /// </summary>
        /// <param name="projectCityID"></param>
        /// <param name="summaryDate"></param>
        /// <param name="manageState"></param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryRegionPreicnctCount(long projectCityID, DateTime summaryDate, EPrecinctManageState manageState)
        {
            string cuurMonthStr = GetSummaryDateStr(summaryDate);
            // Rows are the regions inside the given city, keyed by region ID and name, with the
            // city fixed in the slicer.
            string mdx = "select [Measures].[PrecinctCount] on columns, " +
                "([ProjectCity].[ProjectRegionID].[ProjectRegionID],[ProjectCity].[ProjectRegionName].[ProjectRegionName]) " +
                "on rows from [BusinessScale] where ([SummaryDate].[SummaryDate].&[" + cuurMonthStr + "], " +
                "[ProjectCity].[ProjectCityID].[ProjectCityID].&[" + projectCityID + "]";
            // Same All handling as QueryCityPreicnctCount: All leaves the state out, and any other
            // value adds its key.
            if (manageState == EPrecinctManageState.All)
            {
                mdx += ")";
            }
            else
            {
                mdx += ",[ManageState].[ManageStateID].&[" + (int)manageState + "])";
            }
            DataTable dt = new DataTable();
            DataSource.Query(mdx, dt);
            NSList<PrecinctInfoEntity> list = new NSList<PrecinctInfoEntity>(dt);
            return list;
        }

        /// <summary>
        /// 获取城市区域ID
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<PrecinctInfoEntity> GetProjectByParentID(int parentId)
        {
            // Only direct children of parentId are read. parentId is an int, so it is formatted
            // into the text.
            string strSql = string.Format("SELECT * FROM Dim_BS_ProjectCity WHERE ParentID = {0}", parentId);
            DataTable dt = new DataTable();
            List<PrecinctInfoEntity> list = new List<PrecinctInfoEntity>();
            SqlConnection conndw = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conndw, strSql, null, dt);
            // No rows leaves the list empty, not null.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // RegionID maps to ProjectRegionID and the row's ParentID to ProjectCityID.
                    // Because of the WHERE filter, every entity carries the parentId that was
                    // asked for.
                    list.Add(new PrecinctInfoEntity()
                    {
                        ProjectRegionID = PublicFuction.CNullToInt64(dt.Rows[i]["RegionID"]),
                        ProjectCityID = PublicFuction.CNullToInt64(dt.Rows[i]["ParentID"]),
                        ProjectCityName = PublicFuction.CNullToStr(dt.Rows[i]["CityName"])
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// 获取城市小区数量指标
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <returns></returns>
        public Dictionary<string, int> GetProjectCityCount(DateTime summaryDate, EPrecinctManageState manageState)
        {
            // Stays empty, not null, when the query returns no rows.
            Dictionary<string, int> dictResult = new Dictionary<string, int>();
            string cuurMonthStr = GetSummaryDateStr(summaryDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select {\r\n");
            sbSql.Append("[Measures].[PrecinctCount]\r\n");
            sbSql.Append("} on columns\r\n");
            sbSql.Append(",{\r\n");
            // One row per ProjectCityID member. The dictionary key is taken from the first column
            // of each row, as text.
            sbSql.Append("[ProjectCity].[ProjectCityID].Members\r\n");
            sbSql.Append("} on rows\r\n");
            sbSql.Append("from [BusinessScale]\r\n");
            sbSql.Append("where \r\n");
            // The tuple is left open so the branch below can close it, with or without a
            // ManageState key.
            sbSql.AppendFormat("([SummaryDate].[SummaryDate].&[{0}]\r\n", cuurMonthStr);
            if (manageState == EPrecinctManageState.All)
            {
                sbSql.Append(")");
            }
            else
            {
                sbSql.AppendFormat(",[ManageState].[ManageStateID].&[{0}])", (int)manageState);
            }
            
            DataTable dtResult = new DataTable();
            DataSource.Query(sbSql.ToString(), dtResult);

            if (dtResult != null && dtResult.Rows.Count > 0)
            {
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    // Keys come from column 0 and values from the PrecinctCount column. If two
                    // rows give the same key text, the later row wins.
                    dictResult[PublicFuction.CNullToStr(dtResult.Rows[i][0])] = PublicFuction.CNullToInt(dtResult.Rows[i]["PrecinctCount"]);
                }
            }
            return dictResult;
        }

        /// <summary>
        /// 按年月日和城市ID和项目状态查询小区数据列表
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="cityID"></param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryPrecinctDetailListByCityID(long cityID, DateTime summaryDate, EPrecinctManageState manageState)
        {
            // The join maps each fact row's ProjectRegionID to its city. Rows match when
            // SummaryDate has the same year and month as summaryDate. A cityID of 0 drops the city
            // filter, and the state filter is dropped when the passed state's integer value equals
            // the literal 4.
            string strSql = "SELECT ID,ResName,Lat,Lng,SumPopulation,TheoryCharges FROM [Fact_BS_PrecinctInfo] cpi ,dbo.Dim_BS_ProjectCity dpc WHERE cpi.ProjectRegionID = dpc.RegionID AND (dpc.CityID=@ProjectCityID or @ProjectCityID=0) AND DATEDIFF(YEAR,SummaryDate,@SummaryDate)=0 AND DATEDIFF(month,SummaryDate,@SummaryDate)=0 AND (ManageState =@ManageState or @ManageState=" + 4 + ")";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ProjectCityID", SqlDbType.BigInt, 0, cityID);
            parameterList.addParameter("@SummaryDate", SqlDbType.DateTime, 0, summaryDate);
            parameterList.addParameter("@ManageState", SqlDbType.Int, 0, (int)manageState);
            SqlConnection conndw = new SqlConnection(SysConfig.DwConnectionString);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(conndw, strSql,parameterList,dt);
            return new NSList<PrecinctInfoEntity>(dt);
        }

        /// <summary>
        /// 按年月日和区域ID和项目状态查询小区数据列表
        /// </summary>
        /// <param name="summaryDate"></param>
        /// <param name="regionID"></param>
        /// <returns></returns>
        public NSList<PrecinctInfoEntity> QueryPrecinctDetailListByRegionID(long regionID, DateTime summaryDate, EPrecinctManageState manageState)
        {
            // Same month and state rules as the city version, but filtered on ProjectRegionID with
            // no join and no zero shortcut. A regionID of 0 matches only rows whose region ID is
            // 0.
            string strSql = "SELECT ID,ResName,Lat,Lng,SumPopulation,TheoryCharges FROM [Fact_BS_PrecinctInfo] cpi WHERE cpi.ProjectRegionID = @ProjectRegionID AND DATEDIFF(YEAR,SummaryDate,@SummaryDate)=0 AND DATEDIFF(month,SummaryDate,@SummaryDate)=0 AND (ManageState =@ManageState or @ManageState=" + 4 + ")";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@ProjectRegionID", SqlDbType.BigInt, 0, regionID);
            parameterList.addParameter("@SummaryDate", SqlDbType.DateTime, 0, summaryDate);
            parameterList.addParameter("@ManageState", SqlDbType.Int, 0, (int)manageState);
            SqlConnection conndw = new SqlConnection(SysConfig.DwConnectionString);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(conndw, strSql, parameterList, dt);
            return new NSList<PrecinctInfoEntity>(dt);
        }

        #region private methods
        /// <summary>
        /// Returns the first of the month as yyyy-MM-01T00:00:00, the SummaryDate key form the cube
        /// queries expect. The day and time of summaryDate are discarded.
        /// </summary>
        private string GetSummaryDateStr(DateTime summaryDate)
        {
            return summaryDate.ToString("yyyy-MM-01") + "T00:00:00";
        }
        #endregion
    }
}
