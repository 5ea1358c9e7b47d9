/*
 * Changes an asset-use application's check status, deletes applications together with their detail
 * lines, and reads one application or a page of detail lines. The three check methods share
 * SetCheckStatus. Each call runs its own statement through DataSource, and nothing is held between
 * calls.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产领用申请(SH_AssetsApplyUse)与其明细(SH_AssetsApplyUseDetail)：审核、删除和查询。
    /// CheckStatus：1 保存未提交，2 已提交，3 审核通过，4 退回，5 终止。
    /// </summary>
    public class AssetsApply
    {
        /// <summary>
        /// 审核通过
        /// </summary>
        public ReturnCode CheckPass(long id)
        {
            return SetCheckStatus(id, 3);
        }

        /// <summary>
        /// 退回
        /// </summary>
        public ReturnCode CheckReturn(long id)
        {
            return SetCheckStatus(id, 4);
        }

        /// <summary>
        /// 终止
        /// </summary>
        public ReturnCode CheckRefuse(long id)
        {
            return SetCheckStatus(id, 5);
        }

        /// <summary>
        /// 删除领用申请及其明细(ID以逗号分隔)
        /// </summary>
        public ReturnCode Delete(string ID)
        {
            ParameterList pl = new ParameterList();
            // The IDs travel as one comma list, which the SQL reads as rows through the F1 column
            // of dbo.f_splitstr.
            pl.addParameter("@IDs", SqlDbType.VarChar, 0, ID);
            // Detail rows are deleted before their applications in the same batch, so no detail
            // row is left referring to a removed application.
            return DataSource.Execute(@"DELETE FROM SH_AssetsApplyUseDetail WHERE ApplyUseID IN (SELECT F1 FROM dbo.f_splitstr(@IDs, ','))
DELETE FROM SH_AssetsApplyUse WHERE ID IN (SELECT F1 FROM dbo.f_splitstr(@IDs, ','))", pl);
        }

        /// <summary>
        /// 领用申请
        /// </summary>
        public DataTable GetApplyByID(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT * FROM SH_AssetsApplyUse WITH(NOLOCK) WHERE ID = @ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 领用明细(a)及资产的保管人，第pageIndex页(从0起，每页pageSize条)；totalCount为条件下的总条数
        /// </summary>
        public DataTable GetDetailByQuery(int pageSize, int pageIndex, string condition, string orderBy, ref int totalCount)
        {
            // condition is appended after WHERE 1=1, so it must start with AND. An empty orderBy
            // falls back to a.ID, and whatever is used also fixes the row numbers the paging
            // relies on.
            string sql = @"SELECT ROW_NUMBER() OVER (ORDER BY " + (string.IsNullOrEmpty(orderBy) ? "a.ID" : orderBy) + @") AS RowIndex,
a.ID, a.ApplyUseID, a.AssetsID, a.ApplyUserID, a.Location, a.Remark, s.StorageUserID
FROM SH_AssetsApplyUseDetail a WITH(NOLOCK)
LEFT JOIN SH_Assets s WITH(NOLOCK) ON a.AssetsID = s.ID
WHERE 1=1 " + condition;
            ParameterList pl = new ParameterList();
            // pageIndex counts from 0. For example, pageSize 20 and pageIndex 2 give @Start 40 and
            // @End 60, so rows 41 to 60 come back.
            pl.addParameter("@Start", SqlDbType.Int, 0, pageIndex * pageSize);
            pl.addParameter("@End", SqlDbType.Int, 0, (pageIndex + 1) * pageSize);
            DataSet ds = new DataSet();
            // One batch returns two result sets: the page first, then COUNT(1) over the same
            // unpaged query.
            DataSource.Query("SELECT * FROM (" + sql + ") t WHERE RowIndex > @Start AND RowIndex <= @End ORDER BY RowIndex SELECT COUNT(1) FROM (" + sql + ") c", pl, ds);
            // If the second result set is missing, totalCount becomes 0. If the first is missing,
            // an empty table comes back instead of an exception.
            totalCount = ds.Tables.Count > 1 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Writes only CheckStatus, with no user or time stamp, whatever the current status is; the
        /// result is DataSource.Execute's own.
        /// </summary>
        private static ReturnCode SetCheckStatus(long id, int checkStatus)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
            pl.addParameter("@CheckStatus", SqlDbType.Int, 0, checkStatus);
            return DataSource.Execute("UPDATE SH_AssetsApplyUse SET CheckStatus = @CheckStatus WHERE ID = @ID", pl);
        }
    }
}
