/*
 * Reads region and project-list data from the warehouse SQL database. GetProjectCity returns one
 * level of the region tree under a given parent, with a flag for nodes that have children.
 * GetProjectDetail unpacks an encoded filter string with the inherited ConditionToDict. It then
 * fetches a year-to-date average employee figure through FinancialInfo and runs a stored procedure
 * with the parsed filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using ObteLix.BI.Ado.FinancialIndex;
using ObteLix.BI.Base;

namespace ObteLix.BI.Ado.BusinessScale
{
    public class PrecinctDetail : BIBase
    {
        /// <summary>
        /// 获取项目区域分布树
        /// </summary>
        /// <param name="pId">父级Id</param>
        /// <returns></returns>
        public DataTable GetProjectCity(int pId)
        {
            StringBuilder sbr = new StringBuilder();
            sbr.Append("SELECT distinct a.*,\r\n");
            // The self left join gives one row per child, and HasChildren is 1 when any child
            // matched. DISTINCT then folds the repeated parent rows back into a single row.
            sbr.Append("case when isnull(child.RegionID,0)>0 then 1 else 0 end HasChildren\r\n");
            sbr.Append("FROM Dim_BS_ProjectCity a\r\n");
            sbr.Append("left join Dim_BS_ProjectCity child on a.RegionID=child.ParentID\r\n");
            // pId is an int, so it is formatted straight into the text, and only direct children
            // of that parent come back.
            sbr.AppendFormat("where a.ParentID= {0}\r\n", pId);
            sbr.Append("order by a.OrderID\r\n");
            DataTable dt = new DataTable();
            
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conn, sbr.ToString(), null,dt);
            
            return dt;
        }

        /// <summary>
        /// 获取项目清单总览
        /// </summary>
        /// <returns></returns>
        public DataTable GetProjectDetail(string condition, out int totalEmployees)
        {
            // condition must hold all four keys read below, as key∝value pieces joined by §. A
            // missing key makes the indexer throw KeyNotFoundException, and an empty condition
            // makes ConditionToDict return null.
            Dictionary<string, string> dictCondition = ConditionToDict(condition);
            int regionID = PublicFuction.CNullToInt(dictCondition["RegionID"]);
            string manageState = PublicFuction.CNullToStr(dictCondition["ManageState"]).Trim();
            DateTime summaryDate = PublicFuction.CNullToDate(dictCondition["SummaryDate"]);
            string precinctName = PublicFuction.CNullToStr(dictCondition["PrecinctName"]).Trim();

            // The range runs from 1 January of summaryDate's year up to summaryDate itself, so the
            // out value covers the year so far.
            totalEmployees = new FinancialInfo().QueryAvgEmployee(
                DateTime.Parse(summaryDate.Year + "-01-01"), summaryDate);

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@RegionID", SqlDbType.Int, 0, regionID);
            parameters.addParameter("@ManageState", SqlDbType.VarChar, 50, manageState);
            parameters.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, precinctName);
            // Only the year and month reach the procedure, as seven-character yyyy-MM text. The
            // day of summaryDate is dropped.
            parameters.addParameter("@SummaryDate", SqlDbType.VarChar, 7, summaryDate.ToString("yyyy-MM"));

            DataTable dt = new DataTable();
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.RunProc(conn, "BI_PrecinctDetail_Search", parameters, dt);

            return dt;
        }

    }
}
