/*
 * Loads one material purchase-application bill by its ID, with its lookup codes resolved to
 * display names, and returns the rows as a DataTable. The bill ID becomes a SQL parameter, the
 * joined query runs through the shared data source, and the filled table goes back to the caller.
 */
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib.Database;
using COSystemLib.FrameBase;
namespace WyglClass.StoreHouseNew
{
     public class ApplyBuyBill
     {
        /// <summary>
        /// view
        /// </summary>
        public DataTable QueryApplyBuyBillInfo(long BillId)
        {
            // Left joins keep the bill row even when a department, parameter, user or store house
            // match is missing; that name column then comes back null. Each System_ParamValue join
            // is limited to its own ParamTypeID.
            string strSql = @"select b.*,d.DepartmentName,p.ParamValueName BuyTypeName,p1.ParamValueName SupplyTypeName,p2.ParamValueName BuyClassName,u.UserName OperatorName,sh.StoreHouseName
from SH_MaterialApplyBuyBill b
left join System_Department d on b.DepartmentID=d.DepartmentID
left join System_ParamValue p with (nolock) on b.BuyType=p.ParamValue and p.ParamTypeID='30502001'
left join System_ParamValue p1 with (nolock) on b.SupplyType=p1.ParamValue and p1.ParamTypeID='3050200515'
left join System_ParamValue p2 with (nolock) on b.BuyClass=p2.ParamValue and p2.ParamTypeID='90100655'
left join System_Users u with (nolock) on b.OperatorID=u.UserID 
left join SH_StoreHouse sh with (nolock) on b.StoreHouseID=sh.ID
where b.ID=@CID";
            ParameterList sqlParam = new ParameterList();
            // BillId is bound as a bigint parameter, not pasted into the SQL text.
            sqlParam.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, BillId);

            // A new table is handed to Query to fill, then returned as it stands.
            System.Data.DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(strSql, sqlParam, dt);
            return dt;

        }
         
    }
}
