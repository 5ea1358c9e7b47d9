/*
 * Fetches the budget analysis detail for one year, department and index-type value by running the
 * BI_BudgetDetail_Search stored procedure on the data warehouse connection. The rows come back in
 * a new DataTable.
 */
using System.Data;
using System.Data.SqlClient;

namespace ObteLix.BI.Ado.FinancialIndex
{
    /// <summary>
    /// 预算分析明细
    /// </summary>
    public class BudgetDetail
    {
        /// <summary>
        /// 根据条件获取预算分析明细
        /// </summary>
        /// <param name="budgetYear">年份</param>
        /// <param name="deptId">部门</param>
        /// <param name="indexTypeValues">指标类型</param>
        /// <returns></returns>
        public DataTable GetBudgetDetail(int budgetYear,string deptId,string indexTypeValues) 
        {
            // The parameter names must match those declared by BI_BudgetDetail_Search.
            // indexTypeValues is passed as a single VarChar(50) string.
            COSystemLib.Base.ParameterList op = new COSystemLib.Base.ParameterList(); //执行参数
            op.addParameter("@BudgetYear", SqlDbType.Int, 0, budgetYear);
            op.addParameter("@DepartmentID", SqlDbType.VarChar, 100, deptId);
            op.addParameter("@IndexTypeValues", SqlDbType.VarChar, 50, indexTypeValues);
            DataTable dt = new DataTable(); //数据源表

            //首先从Datawarehouse中查出
            SqlConnection datawarehouseConn = new SqlConnection(COSystemLib.Base.SysConfig.DwConnectionString);
            // RunProc is given the connection object, the procedure name and the parameters, and
            // it fills dt with the result.
            COSystemLib.DataSource.RunProc(datawarehouseConn, "BI_BudgetDetail_Search", op, dt);

            return dt;
        }
    }
}
