/*
 * Reads department hierarchy and process detail rows from the data warehouse database.
 * GetDepartment returns the direct children of one department, each with a flag for whether it has
 * children of its own, so a tree can be expanded one level at a time. GetBPMDetail turns a
 * condition string into search parameters for a stored procedure. Each call builds its own
 * SqlConnection from SysConfig.DwConnectionString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ObteLix.BI.Base;
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Web;

namespace ObteLix.BI.Ado.InternalProcesses
{
    public class BPMDetail: BIBase
    {
        /// <summary>
        /// The left join yields one row per child, and distinct folds these back to one row per
        /// department. HasChildren is 1 when a matched child has a DepartmentID above 0, and 0 when
        /// isnull maps a missing child to 0. Rows are sorted by OrderStr.
        /// </summary>
        public DataTable GetDepartment(string pId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT distinct a.*,\r\n");
            sb.Append("case when isnull(child.DepartmentID,0)>0 then 1 else 0 end HasChildren\r\n");
            sb.Append("FROM Dim_Global_Department a\r\n");
            sb.Append("left join Dim_Global_Department child on a.DepartmentID=child.FatherDepartmentID\r\n");
            sb.Append("where a.FatherDepartmentID= @FatherDepartmentID\r\n");
            sb.Append("order by a.OrderStr\r\n");

            ParameterList parameter = new ParameterList();
            parameter.addParameter("@FatherDepartmentID", SqlDbType.VarChar, 50, pId);
            DataTable dd = new DataTable();
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.Query(conn, sb.ToString(), parameter, dd);
            return dd;
        }

        public DataTable GetBPMDetail(string condition)
        {
            Dictionary<string, string> dict = ConditionToDict(condition);
            string departmentId = PublicFuction.CNullToStr(dict["DepartmentID"]);
            string ownerName = PublicFuction.CNullToStr(dict["OwnerName"]);
            DateTime dt = PublicFuction.CNullToDate(dict["SummaryDate"]);
            string BPMName = PublicFuction.CNullToStr(dict["BPMName"]);
            string BPMState = PublicFuction.CNullToStr(dict["BPMState"]);
            DataTable dataTable = new DataTable();
            ParameterList parameter = new ParameterList();
            parameter.addParameter("@ProcessName", SqlDbType.NVarChar, 200, BPMName);
            parameter.addParameter("@OwnerName", SqlDbType.NVarChar, 200, ownerName);
            parameter.addParameter("@BPMState", SqlDbType.NVarChar, 50, BPMState);
            parameter.addParameter("@CalDate", SqlDbType.VarChar, 7, dt.ToString("yyyy-MM"));
            parameter.addParameter("@DepartmentID", SqlDbType.VarChar, 20, departmentId);
            SqlConnection conn = new SqlConnection(SysConfig.DwConnectionString);
            COSystemLib.DataSource.RunProc(conn, "BI_BPMDetail_Search", parameter, dataTable);
            return dataTable;
        }
    }
}
