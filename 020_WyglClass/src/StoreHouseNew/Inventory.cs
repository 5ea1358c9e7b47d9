/*
 * Lists stock-taking plan details for one store keeper a page at a time, and finds the connection
 * string of a partition database. The filtered query text is built once, then wrapped once for the
 * page and once for the count. Both go to the database as one batch, so the page and the total
 * come back as two tables of one DataSet.
 */
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Stock taking across the store houses of the partitioned databases.
    /// </summary>
    public partial class Inventory
    {
        /// <summary>
        /// The connection string of a partition database (Wygl_System_SubConnConfig), or "" when
        /// the DBID has none.
        /// </summary>
        public string QuerySubHouseConnStr(string DBID)
        {
            return new DBAccessPageUrl().GetServerConnStringByDBID(PublicFuction.CNullToInt(DBID));
        }

        /// <summary>
        /// 盘点计划明细(InventoryPlanDetail)及其计划、仓库，库管员为@SearchUserID的，第@PageNum页(每页@PageSize条)；
        /// 按@PlanName(包含)、@InventoryType、@SchemeStatus、@StoreHouseId(有时)、计划起止日期在@PlanBeginDate至@PlanEndDate内筛选。
        /// totalCount为筛选下的总条数。
        /// </summary>
        public DataTable QueryPlanDetailList(Hashtable ht, out long totalCount)
        {
            // SHManageUserID is a comma list, and wrapping both sides in commas matches whole ids
            // only: user 3 gives ",3," and fails on ",12,34,". An empty or null filter parameter
            // drops its condition.
            string sql = @"SELECT ROW_NUMBER() OVER (ORDER BY ip.PlanBeginDate DESC, ipd.ID DESC) AS RowIndex,
ipd.ID, ip.PlanName, ip.PlanBeginDate, ip.PlanEndDate, ip.InventoryType, ip.MaterialType, ip.InventoryMold, ipd.SchemeStatus, ipd.StoreHouseID,
sh.StoreHouseName, ipd.SHManageUserName, ipd.ErpProcessTaskID, ipd.StepID, ipd.LanLingBPMIncident
FROM InventoryPlanDetail ipd WITH(NOLOCK)
INNER JOIN InventoryPlan ip WITH(NOLOCK) ON ipd.PlanID = ip.ID
LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON ipd.StoreHouseID = sh.ID
WHERE ',' + ISNULL(ipd.SHManageUserID, '') + ',' LIKE '%,' + CAST(@SearchUserID AS VARCHAR(20)) + ',%'
AND (ISNULL(@PlanName, '') = '' OR ip.PlanName LIKE '%' + @PlanName + '%')
AND (ISNULL(@InventoryType, '') = '' OR ip.InventoryType = @InventoryType)
AND (ISNULL(@SchemeStatus, '') = '' OR ipd.SchemeStatus = @SchemeStatus)
AND (ISNULL(@PlanBeginDate, '') = '' OR ip.PlanBeginDate >= @PlanBeginDate)
AND (ISNULL(@PlanEndDate, '') = '' OR ip.PlanEndDate <= @PlanEndDate)";
            // The clause is added only when the key exists, so the text never names an undeclared
            // parameter. It is appended before the text is copied, so both wrapped statements
            // filter alike.
            if (ht.ContainsKey("@StoreHouseId"))
            {
                sql += " AND ipd.StoreHouseID = @StoreHouseId";
            }
            DataSet ds = new DataSet();
            // Rows count from 1, so @PageNum 2 with @PageSize 20 gives rows 21 to 40. The
            // hashtable must hold every parameter the text names.
            DataSource.Query("SELECT * FROM (" + sql + ") t WHERE RowIndex BETWEEN (@PageNum - 1) * @PageSize + 1 AND @PageNum * @PageSize ORDER BY RowIndex SELECT COUNT(1) FROM (" + sql + ") c",
                PublicFunction.Hashtable2PlNoTrans(ht), ds);
            // With no second table the total is 0.
            totalCount = ds.Tables.Count > 1 ? PublicFuction.CNullToInt64(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }
    }
}
