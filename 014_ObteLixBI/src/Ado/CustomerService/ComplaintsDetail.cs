/*
 * Looks up complaint ledger rows for a set of filters. It parses a condition string into a
 * dictionary with ConditionToDict, converts each entry to a typed value, and calls the
 * BI_ComplaintsDetail_Search stored procedure on the data warehouse connection.
 */
using System;
using System.Collections.Generic;

using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Data.SqlClient;
using ObteLix.BI.Base;
using ObteLix.BI.Entity;

namespace ObteLix.BI.Ado.CustomerService
{
    /// <summary>
    /// 客诉台账
    /// </summary>
    public class ComplaintsDetail:BIBase  
    {
        /// <summary>
        /// 附加查询条件
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetComplaintsDetail(string condition)
        { 
        // The Dictionary indexer throws KeyNotFoundException for an absent key, so the condition
        // must contain all eight keys read below, even when a filter is empty.
        Dictionary<string,string> conditionDic=ConditionToDict(condition);
            int PrecinctID=PublicFuction.CNullToInt(conditionDic["PrecinctID"]);
            // String filters are trimmed, so surrounding spaces in the condition do not reach the
            // procedure's parameters.
            string PrecinctName = PublicFuction.CNullToStr(conditionDic["PrecinctName"]).Trim();
            string CustomerName = PublicFuction.CNullToStr(conditionDic["CustomerName"]).Trim();
            string ServicesID = PublicFuction.CNullToStr(conditionDic["ServicesID"]).Trim();
            string ServiceLevel = PublicFuction.CNullToStr(conditionDic["ServiceLevel"]).Trim();
            string BPMState = PublicFuction.CNullToStr(conditionDic["BPMState"]).Trim();
            int ServiceTypeID=PublicFuction.CNullToInt(conditionDic["ServiceTypeID"]);
            DateTime summaryDate = PublicFuction.CNullToDate(conditionDic["SummaryDate"]);

        ParameterList plist =new ParameterList();
        plist.addParameter("@PrecinctID", SqlDbType.Int, 0, PrecinctID);
        plist.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, PrecinctName);
        plist.addParameter("@CustomerName", SqlDbType.NVarChar, 50, CustomerName);
        plist.addParameter("@ServicesID", SqlDbType.VarChar, 50, ServicesID);
        plist.addParameter("@ServiceLevel", SqlDbType.VarChar, 50, ServiceLevel);
        plist.addParameter("@BPMState", SqlDbType.VarChar, 50, BPMState);
        plist.addParameter("@ServiceTypeID", SqlDbType.Int, 0, ServiceTypeID);
        // Only the year and month reach the procedure, as a seven-character yyyy-MM string, so any
        // day in a month selects the same ledger period.
        plist.addParameter("@SummaryDate", SqlDbType.VarChar, 7, summaryDate.ToString("yyyy-MM")); 

        DataTable dtResult=new DataTable();
        SqlConnection sqlconn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.RunProc(sqlconn, "BI_ComplaintsDetail_Search", plist, dtResult);
            return dtResult;
        }

    }
}
