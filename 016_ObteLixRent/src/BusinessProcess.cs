/*
 * Searches business-process records by turning a §/∝-delimited condition into
 * Rent_BusinessProcess_Search parameters and returning the rows RunProc loads into a new
 * DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Rent
{
    /// <summary>
    /// 业务流程
    /// </summary>
    public class BusinessProcess:RentBase
    {
        public DataTable Query(string condition)
        {
            // All six keys must be present in condition, or the indexer throws
            // KeyNotFoundException. Only the two name filters are trimmed, and the dates go
            // through as text of at most ten characters.
            Dictionary<string, string> dt = ConditionToDict(condition);
            ParameterList param = new ParameterList();
            param.addParameter("@MainTitle", SqlDbType.VarChar, 200, dt["MainTitle"].Trim());
            param.addParameter("@OpUserName", SqlDbType.NVarChar, 50, dt["OpUserName"].Trim());
            param.addParameter("@BeginOpDate", SqlDbType.VarChar, 10, dt["BeginOpDate"]);
            param.addParameter("@EndOpDate", SqlDbType.VarChar, 10, dt["EndOpDate"]);
            param.addParameter("@IsSubmitCheck", SqlDbType.NVarChar, 50, dt["IsSubmitCheck"]);
            param.addParameter("@IsCanceled", SqlDbType.NVarChar, 50, dt["IsCanceled"]);
            DataTable resultDt = new DataTable();
            ReturnCode code = DataSource.RunProc("Rent_BusinessProcess_Search", param, resultDt);
            return resultDt;
        }
    }
}
