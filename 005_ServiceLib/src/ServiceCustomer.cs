/*
 * Fetches one page of customer records by running a stored procedure with paging and filter
 * parameters, returning the rows and giving the total match count through an out parameter.
 */
using System.Data;
using COSystemLib.Base;
using COSystemLib;
   

namespace ServiceLib
{
    public class ServiceCustomer
    {
       /// <summary>
        /// 根据条件获取a表的多条记录
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, long HoseID, long PrecinctID, string Phone,string BeginTime,string EndTime, out int totalCount)
        {
            //存储赋值的参数列表
            ParameterList paras = new ParameterList();

            // Paging happens inside the stored procedure; currentPage and pageSize are passed on
            // unchanged.
            paras.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paras.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);

            paras.addParameter("@HoseID", SqlDbType.BigInt, 8, HoseID);
            paras.addParameter("@PrecinctID", SqlDbType.BigInt, 8, PrecinctID);
            paras.addParameter("@Phone", SqlDbType.VarChar, 50, Phone);
            paras.addParameter("@UserId", SqlDbType.BigInt, 8, COSystemLib.Ado.SystemUsers.UserID);//客服人员
            // Both times are sent as text and are not parsed here.
            paras.addParameter("@BeginTime", SqlDbType.VarChar, 50, BeginTime);
            paras.addParameter("@EndTime", SqlDbType.VarChar, 50, EndTime);

            DataSet ds = new DataSet();

            ReturnCode returnCode = DataSource.RunProc("SR_ServiceCustomerList", paras, ds);

            // The procedure must return two result sets, and the first cell of the second one
            // holds the total count; if that table or row is missing, the indexing throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];

        }
    
    
    }
}
