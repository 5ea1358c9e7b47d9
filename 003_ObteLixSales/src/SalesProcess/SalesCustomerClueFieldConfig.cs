/*
 * Reads the customer-clue field configuration rows for the current company, ordered by OrderID,
 * into a DataTable.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesProcess
{
    public class SalesCustomerClueFieldConfig
    {
        /// <summary>
        /// 按公司查询客户线索字段配置
        /// </summary>
        public DataTable QueryByCompany()
        {
            // The company ID is read as a string from Register and converted to Int64 for the
            // BigInt parameter.
            string CompanyID = new COSystemLib.Ado.Register().CompanyID;
            string sql = " select * from Sales_CustomerClueFieldConfig with(nolock) where CompanyID=@CompanyID Order by OrderID";

            ParameterList list = new ParameterList();
            list.addParameter("@CompanyID", System.Data.SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(CompanyID));

            DataTable result = new DataTable();
            // The result is returned as filled, with no rows when the company has no
            // configuration.
            DataSource.Query(sql, list, result);
            return result;
        }
    }
}
