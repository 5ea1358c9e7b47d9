/*
 * Lists the houses a customer holds with TenementStatus 1, each with the name of its top-level
 * house record. It reads from a partition database when one is routed for the short name, and from
 * the default connection otherwise.
 */
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.Tenement
{
    public partial class CustomerInfo
    {
        /// <summary>
        /// 根据客户ID获取房屋信息：客户当前产权的房屋（HouseID, HouseName）及其项目名称（PrecinctName）；
        /// 使用分区库时，在项目简称对应的分区库查询
        /// </summary>
        public DataTable GetHouseForCustomerID(long customerID, string precinctShortName)
        {
            // The left join takes the ParentID 0 record whose ID follows "|0|" in the house's
            // AncestorID, so "|0|15|200|" gives record 15.
            string sSql = @" select b.HouseID,c.HouseName,d.HouseName PrecinctName
 from Wygl_Tenement_Sales b WITH(NOLOCK)
 inner join CRM_HouseInfo c WITH(NOLOCK) on b.HouseID=c.ID
 left join CRM_HouseInfo d WITH(NOLOCK) on d.ParentID=0 and c.AncestorID like '|0|'+convert(varchar(20),d.ID)+'|%'
 where b.CustomerID=@CustomerID and b.TenementStatus=1";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CustomerID", SqlDbType.BigInt, 0, customerID);
            DataTable dt = new DataTable();
            // Without partition use, or with an empty short name or an empty route table, the
            // query runs on the default connection below.
            DataTable route = IsUsingDBAccess == 1 && !string.IsNullOrEmpty(precinctShortName) ? DBAccessPageUrl.CONN_ROUTE.GetPrecinctConnString(precinctShortName) : new DataTable();
            if (route.Rows.Count > 0)
            {
                // Only the first route row is used, and its ConnString passes through Decrypt
                // before the connection is made.
                DataSource.Query(new SqlConnection(PublicFuction.Decrypt(PublicFuction.CNullToStr(route.Rows[0]["ConnString"]))), sSql, pList, dt);
            }
            else
            {
                DataSource.Query(sSql, pList, dt);
            }
            return dt;
        }
    }
}
