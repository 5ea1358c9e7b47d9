/*
 * Serves the mobile stock count. It lists the plan details a store keeper must count, and starts a
 * count by recording each material's storehouse stock as its book amount. It also lists the
 * counted lines and records each counted amount with its result. Both list queries extend a fixed
 * SQL head with the caller's condition and share Page, which cuts the rows by row number.
 * CreateInventoryScheme must run on a plan detail in status 1 before there are lines to list or
 * update.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 物料盘点(移动端): the plan details (InventoryPlanDetail a, InventoryPlan b, SH_StoreHouse ssh) a store
    /// keeper counts, and the counted lines of a plan detail (SH_MaterialCheckScheme smcs, SH_Material sm,
    /// SH_MaterialClass smc). The conditions come from the caller in these aliases. A plan detail's
    /// SchemeStatus: 1 issued (no lines yet), 2 being counted.
    /// </summary>
    public class MaterialInventory
    {
        private const string PlanDetailSql = @"SELECT ROW_NUMBER() OVER (ORDER BY b.PlanBeginDate DESC, a.ID DESC) AS RowIndex,
a.ID, a.PlanID, b.PlanName, b.InventoryType, b.InventoryGrade, b.PlanBeginDate, b.PlanEndDate, a.SchemeStatus, a.StoreHouseID, ssh.StoreHouseName
FROM InventoryPlanDetail a WITH(NOLOCK)
LEFT JOIN InventoryPlan b WITH(NOLOCK) ON a.PlanID = b.ID
LEFT JOIN SH_StoreHouse ssh WITH(NOLOCK) ON a.StoreHouseID = ssh.ID
WHERE ',' + ISNULL(a.SHManageUserID, '') + ',' LIKE '%,' + CAST(@UserID AS VARCHAR(20)) + ',%' ";

        /// <summary>
        /// Lines are numbered by material code and then by line ID, which keeps the order fixed
        /// from page to page.
        /// </summary>
        private const string CheckSchemeSql = @"SELECT ROW_NUMBER() OVER (ORDER BY sm.MaterialCode, smcs.ID) AS RowIndex,
smcs.ID, smcs.PlanDetailID, smcs.MaterialID, sm.MaterialCode, sm.MaterialName, sm.MaterialClassID, smcs.AccountAmount, smcs.ActualAmount, smcs.InventoryResult, smcs.Remark
FROM SH_MaterialCheckScheme smcs WITH(NOLOCK)
LEFT JOIN SH_Material sm WITH(NOLOCK) ON smcs.MaterialID = sm.ID
LEFT JOIN SH_MaterialClass smc WITH(NOLOCK) ON sm.MaterialClassID = smc.ID
WHERE 1=1 ";

        /// <summary>
        /// 盘点计划明细(第pageIndex至pageCount行)：库管员为UserID的
        /// </summary>
        public DataTable QueryPlanDetail(string condition, long UserID, int pageIndex, int pageCount)
        {
            // condition follows the LIKE test, so it must start with AND.
            return Page(PlanDetailSql + condition, UserID, pageIndex, pageCount);
        }

        /// <summary>
        /// 盘点计划明细(全部)
        /// </summary>
        public DataTable QueryPlanDetail(string condition, long UserID)
        {
            // A pageCount of -1 makes Page return every row.
            return Page(PlanDetailSql + condition, UserID, 0, -1);
        }

        /// <summary>
        /// 盘点计划明细(planDetailID)或盘点明细(schemeID)所在计划明细的状态；查不到时为0
        /// </summary>
        public int GetCheckSchemeStatus(long planDetailID, long schemeID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, planDetailID);
            pl.addParameter("@SchemeID", SqlDbType.BigInt, 8, schemeID);
            DataTable dt = new DataTable();
            // Give one of the two IDs and 0 for the other. If both find rows, the first row
            // returned is used, since no order is set.
            DataSource.Query(@"SELECT SchemeStatus FROM InventoryPlanDetail WITH(NOLOCK)
WHERE ID = @PlanDetailID OR ID = (SELECT PlanDetailID FROM SH_MaterialCheckScheme WITH(NOLOCK) WHERE ID = @SchemeID)", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 开始盘点：计划明细仓库的每种物料记一条盘点明细(账面数为当前库存，未盘)，计划明细转为盘点中(2)
        /// </summary>
        public ReturnCode CreateInventoryScheme(long planDetailID, long UserID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@PlanDetailID", SqlDbType.BigInt, 8, planDetailID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            // The SchemeStatus = 1 test makes a repeat call do nothing once the detail is in
            // status 2, so lines are not created twice. Balance rows are summed per material: two
            // rows of one material holding 3 and 4 give one line with AccountAmount 7 and result 5
            // (not counted). A material with no balance row in the storehouse gets no line.
            return DataSource.Execute(@"BEGIN TRANSACTION
IF EXISTS (SELECT 1 FROM InventoryPlanDetail WHERE ID = @PlanDetailID AND SchemeStatus = 1)
BEGIN
    INSERT INTO SH_MaterialCheckScheme(PlanDetailID, MaterialID, AccountAmount, InventoryResult, UpdateUserID, UpdateDate)
    SELECT @PlanDetailID, b.MaterialID, SUM(b.Amount), 5, @UserID, GETDATE()
    FROM SH_MaterialBalance b INNER JOIN InventoryPlanDetail a ON a.StoreHouseID = b.StoreHouseID
    WHERE a.ID = @PlanDetailID GROUP BY b.MaterialID
    UPDATE InventoryPlanDetail SET SchemeStatus = 2 WHERE ID = @PlanDetailID
END
COMMIT TRANSACTION", pl);
        }

        /// <summary>
        /// 盘点明细(第pageIndex至pageCount行)
        /// </summary>
        public DataTable QueryMaterialCheckScheme(string condition, int pageIndex, int pageCount)
        {
            // UserID 0 is passed only to fill @UserID, which CheckSchemeSql does not read.
            return Page(CheckSchemeSql + condition, 0, pageIndex, pageCount);
        }

        /// <summary>
        /// 盘点明细(全部)
        /// </summary>
        public DataTable QueryMaterialCheckScheme(string condition)
        {
            return Page(CheckSchemeSql + condition, 0, 0, -1);
        }

        /// <summary>
        /// 记录一条盘点明细的实盘数，盘点结果按实盘数与账面数定：多为盘盈(3)，少为盘亏(2)，相等为盘实(4)
        /// </summary>
        public ReturnCode UpdateCheckSchemeInfoApp(Sh_MaterialCheckScheme model)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, model.ID);
            pl.addParameter("@ActualAmount", SqlDbType.Decimal, 0, model.ActualAmount);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, model.Remark ?? "");
            pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 8, model.UpdateUserID);
            // A null AccountAmount counts as 0. With a book amount of 10, counting 12 gives result
            // 3, counting 8 gives 2, and counting 10 gives 4.
            return DataSource.Execute(@"UPDATE SH_MaterialCheckScheme SET ActualAmount = @ActualAmount,
InventoryResult = CASE WHEN @ActualAmount > ISNULL(AccountAmount, 0) THEN 3 WHEN @ActualAmount < ISNULL(AccountAmount, 0) THEN 2 ELSE 4 END,
Remark = @Remark, UpdateUserID = @UpdateUserID, UpdateDate = GETDATE()
WHERE ID = @ID", pl);
        }

        /// <summary>
        /// 行号在pageIndex至pageCount之间的行；pageCount小于0时全部
        /// </summary>
        private static DataTable Page(string sql, long UserID, int pageIndex, int pageCount)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@PageIndex", SqlDbType.Int, 0, pageIndex);
            pl.addParameter("@PageCount", SqlDbType.Int, 0, pageCount);
            DataTable dt = new DataTable();
            // pageIndex and pageCount are the 1-based first and last row numbers, both included,
            // not a page number and size. For example, 11 and 20 return rows 11 to 20. Any
            // negative pageCount returns all rows.
            DataSource.Query("SELECT * FROM (" + sql + ") t WHERE @PageCount < 0 OR RowIndex BETWEEN @PageIndex AND @PageCount ORDER BY RowIndex", pl, dt);
            return dt;
        }
    }
}
