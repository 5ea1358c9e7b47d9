/*
 * Keeps parking-space agreements in Sales_CarContract. Add and Update stage column values on the
 * inherited Parameters list and hand them to submit, and Delete sets IsDel=1 the same way. Query
 * and QueryByPrecinct read rows back with SQL built in this class. Add runs VerifyContractName
 * first and stops with a message when a live row already has the name. Optional text fields that
 * arrive empty are not staged at all.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.Sales.SalesGroup
{
  public  class SalesCarContract : BusinessBase
    {
        /// <summary>
        /// Gives BusinessBase the table name Sales_CarContract, the same table the hand-written
        /// queries in this class read.
        /// </summary>
        public SalesCarContract(): base("Sales_CarContract")
        {
       
        }

        /// <summary>
        /// 新增车位协议
        /// </summary>
        /// <param name="precinctID">项目ID</param>
        /// <param name="ContractName">合同名称</param>
        /// <param name="PaymentCycle">付款周期</param>
        /// <param name="AveragePrice">车位均价</param>
        /// <param name="ParkingNumber">车位数量</param>
        /// <param name="DiscountRate">折扣率</param>
        /// <param name="FileID">FileID</param>
        /// <param name="UserID">创建人</param>
        /// <returns></returns>
        public string Add(long precinctID, string ContractName, string PaymentCycle, string AveragePrice, int ParkingNumber, string DiscountRate,string FileID,long UserID)
        {
            // The duplicate check ignores soft-deleted rows, so a name freed by Delete can be
            // reused. On a match the method returns this message instead of a submit result, so
            // callers get both kinds of outcome as a string.
            if (VerifyContractName(ContractName))
            {
                return "该合同已经存在，合同名称：" + ContractName; 
            }

            Parameters.addParameter("@precinctID", precinctID.ToString());
            Parameters.addParameter("@ContractName", ContractName);
            if (!string.IsNullOrEmpty(PaymentCycle))
                Parameters.addParameter("@PaymentCycle", PaymentCycle);
            if (!string.IsNullOrEmpty(AveragePrice))
                Parameters.addParameter("@AveragePrice", AveragePrice);
            Parameters.addParameter("@ParkingNumber", ParkingNumber.ToString());
            if (!string.IsNullOrEmpty(DiscountRate))
                Parameters.addParameter("@DiscountRate", DiscountRate);
            // A FileID of "0" is handled like an empty one, so no attachment value is staged for
            // it.
            if (!string.IsNullOrEmpty(FileID) && FileID!="0")
                Parameters.addParameter("@FileID", FileID);
            Parameters.addParameter("@CreateUserID", UserID.ToString());
            Parameters.addParameter("@CreateDate", DateTime.Now.ToString());
           
            // The submit result is turned into text, so a caller tells success from the
            // duplicate-name message only by reading the string.
            return submit(OperatorType.Add).ToString();
        }


        /// <summary>
        /// 修改车位协议
        /// </summary>
        /// <param name="contractID">车位协议ID</param>
        /// <param name="precinctID">项目ID</param>
        /// <param name="ContractName">合同名称</param>
        /// <param name="PaymentCycle">付款周期</param>
        /// <param name="AveragePrice">车位均价</param>
        /// <param name="ParkingNumber">车位数量</param>
        /// <param name="DiscountRate">折扣率</param>
        /// <param name="FileID">合同附件</param>
        /// <param name="UserID">修改人</param>
        /// <returns></returns>
        public string Update(long contractID, long precinctID, string ContractName, string PaymentCycle, string AveragePrice, int ParkingNumber, string DiscountRate, string FileID, long UserID)
        {
            Parameters.addParameter("@precinctID", precinctID.ToString());
            Parameters.addParameter("@ContractName", ContractName);
            if (!string.IsNullOrEmpty(PaymentCycle))
                Parameters.addParameter("@PaymentCycle", PaymentCycle);
            if (!string.IsNullOrEmpty(AveragePrice))
                Parameters.addParameter("@AveragePrice", AveragePrice);
            Parameters.addParameter("@ParkingNumber", ParkingNumber.ToString());
            if (!string.IsNullOrEmpty(DiscountRate))
                Parameters.addParameter("@DiscountRate", DiscountRate);
            if (!string.IsNullOrEmpty(FileID) && FileID != "0")
                Parameters.addParameter("@FileID", FileID);
            Parameters.addParameter("@ModifyUserID", UserID.ToString());
            Parameters.addParameter("@ModifyDate", DateTime.Now.ToString());
          
            // The condition limits the update to the row whose Id is contractID. As in Add, empty
            // optional fields are not staged.
            Parameters.addConditions("AND", "Id=" + contractID.ToString());
            return submit(OperatorType.Update).ToString();
        }

        /// <summary>
        /// 查询车位协议
        /// </summary>
        /// <param name="contractID"></param>
        /// <returns></returns>
        public DataTable Query(long contractID)
        {
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();
            // Reads one agreement by ID. If no row has that ID, the returned table has the columns
            // but no rows. Soft-deleted rows are not filtered out here.
            sb.Append("SELECT precinctID,ContractName,PaymentCycle,AveragePrice,ParkingNumber,DiscountRate,FileID From Sales_CarContract(nolock) Where ID =" + contractID);
            DataSource.Query(sb.ToString(), ds);

            return ds.Tables[0];
    
        }
        /// <summary>
        /// 验证合同名称
        /// </summary>
        /// <param name="ContractName">合同名称</param>
        /// <returns></returns>
        private bool VerifyContractName(string ContractName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT count(1) From Sales_CarContract(nolock) Where IsDel=0 And ContractName =@ContractName");
            ParameterList pl = new ParameterList();
            // A null name is searched as an empty string, and the count skips rows with IsDel set.
            // Example: one live row and one deleted row named "B1" give a count of 1, so the name
            // counts as taken.
            pl.addParameter("@ContractName", SqlDbType.NVarChar, 0, ContractName ?? "");
            DataSource.Query(sb.ToString(), pl, dt);

            int result = int.Parse(dt.Rows[0][0].ToString());
            return result > 0;
        }

        /// <summary>
        /// 删除车位协议
        /// </summary>
        /// <param name="ContractID"></param>
        public ReturnCode Delete(long ContractID)
        {
            ReturnCode rc = new ReturnCode();
            // This is a soft delete: the row stays in the table with IsDel=1, and
            // VerifyContractName and QueryByPrecinct then skip it. The modifier is the current
            // SystemUsers.UserID rather than a passed-in user.
            Parameters.addParameter("@IsDel", "1");
            Parameters.addParameter("@ModifyUserID", SystemUsers.UserID.ToString());
            Parameters.addParameter("@ModifyDate", DateTime.Now.ToString());
            Parameters.addConditions("AND", "Id=" + ContractID.ToString());
            // The raw submit result goes into rc.Code, and nothing else on rc is set here.
            rc.Code= submit(OperatorType.Update);
            return rc;

        }

        /// <summary>
        /// 根据项目查询
        /// </summary>
        /// <param name="ht">查询条件</param>
        /// <returns>DataTable</returns>
        public DataTable QueryByPrecinct(Hashtable ht)
        {
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();

            StringBuilder _select = new StringBuilder();
            _select.Append("SELECT SCC.*,KPP.CityName,ch.ResName  From Sales_CarContract(nolock) SCC   ");
            _select.Append("left join Knowledge_ProjectProduct(nolock) KPP on SCC.PrecinctID = KPP.ProjectHouseID  ");
            _select.Append("left join crm_houseinfo ch on SCC.PrecinctID = ch.id  ");
            // Only live rows are listed. Each further filter is appended with AND when its
            // Hashtable key is present; a missing key reads as null and adds nothing.
            _select.Append("Where IsDel = 0 ");
            // A PrecinctID of "0" means no project filter, so every project is listed.
            if (ht["PrecinctID"] != null && ht["PrecinctID"].ToString() != "0")
            {
                _select.Append("  And  SCC.PrecinctID =@PrecinctID");
                pl.addParameter("@PrecinctID", SqlDbType.VarChar, 50, ht["PrecinctID"].ToString());
            }
            if (ht["ContractName"] != null)
            {
                // Matches the name as a substring. An empty string gives '%%', which keeps every
                // row with a non-null name.
                _select.Append("  And  SCC.ContractName like '%' + @ContractName + '%'");
                pl.addParameter("@ContractName", SqlDbType.NVarChar, 0, ht["ContractName"].ToString());
            }
            if (ht["BeginDate"] != null)
            {
                // Both date bounds are exclusive and compare against CreateDate, which Add fills
                // with the creation time.
                _select.Append("  And  SCC.CreateDate >'" + PublicFuction.CNullToDate(ht["BeginDate"]) + "' ");
            }
            if (ht["EndDate"] != null)
            {
                _select.Append("  And  SCC.CreateDate <'" + PublicFuction.CNullToDate(ht["EndDate"]) + "'");
            }
            // Rows come out by Id, highest first.
            _select.Append(" Order By SCC.Id Desc");

            DataSource.Query(_select.ToString(), pl, dt);

            return dt;

        }
    }
}
