/*
 * Creates an asset return with a single detail line and moves it through check statuses. Save
 * unpacks the detail from a comma-packed string and inserts header and detail in one transaction.
 * The four check methods share SetCheckStatus, which also stamps the updating user and time. Only
 * CheckPass2 goes on to rewrite the returned assets. SetCheckStatus sets the new status whatever
 * the current one is, so the order Save, SubmitCheck2, then a check is kept by callers.
 */
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 资产归还单(SH_AssetsReturn)与其明细(SH_AssetsReturnDetail)：保存和审核。
    /// CheckStatus：1 保存未提交，2 已提交，3 审核通过(资产归还，转为闲置)，4 退回，5 终止。
    /// </summary>
    public class AssetsReturn
    {
        /// <summary>
        /// 新增归还单及一条明细。returnRec：明细ID,归还单ID,资产ID,使用人ID,保管人ID,'部门ID','存放地点','备注'
        /// </summary>
        public ReturnCode Save(ReturnAssets model, string returnRec)
        {
            // The limit of 6 keeps everything after the fifth comma in head[5], so commas inside
            // the quoted texts survive. returnRec needs at least five commas, or reading head[5]
            // throws IndexOutOfRangeException.
            string[] head = returnRec.Split(new char[] { ',' }, 6);
            // Example: "12,0,345,7,9,'D01','Room 2','ok'" leaves head[5] as "'D01','Room 2','ok'".
            // Trimming the outer quotes and splitting on "','" gives D01, Room 2 and ok. The limit
            // of 3 keeps any further "','" inside the remark.
            List<string> texts = new List<string>(head[5].Trim().Trim('\'').Split(new string[] { "','" }, 3, System.StringSplitOptions.None));
            // Missing texts are padded with empty strings, so texts[0] to texts[2] can always be
            // read.
            while (texts.Count < 3)
            {
                texts.Add("");
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@AdminID", SqlDbType.Int, 0, model.AdminID);
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, model.Remark ?? "");
            pl.addParameter("@StartUserID", SqlDbType.Int, 0, model.StartUserID);
            pl.addParameter("@DepartmentID", SqlDbType.VarChar, 50, model.DepartmentID ?? "");
            pl.addParameter("@StartDate", SqlDbType.DateTime, 0, model.StartDate);
            pl.addParameter("@FileID", SqlDbType.Int, 0, model.FileID);
            pl.addParameter("@FromAssertsApplyUseID", SqlDbType.VarChar, 50, model.FromAssertsApplyUseID ?? "");
            // The detail IDs come from head[2] to head[4]; in the example above that is asset 345,
            // user 7 and keeper 9.
            pl.addParameter("@AssetsID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(head[2]));
            pl.addParameter("@UseUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(head[3]));
            pl.addParameter("@StorageUserID", SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(head[4]));
            pl.addParameter("@DetailDepartmentID", SqlDbType.VarChar, 50, texts[0]);
            pl.addParameter("@Location", SqlDbType.NVarChar, 200, texts[1]);
            pl.addParameter("@DetailRemark", SqlDbType.NVarChar, 500, texts[2]);
            // SCOPE_IDENTITY takes the ID the header insert has just made, linking the detail to
            // it, and both inserts sit in one transaction. The header starts at CheckStatus 1.
            return DataSource.Execute(@"BEGIN TRANSACTION
DECLARE @ReturnID BIGINT
INSERT INTO SH_AssetsReturn(AdminID, Remark, StartUserID, DepartmentID, StartDate, FileID, FromAssertsApplyUseID, CheckStatus)
VALUES(@AdminID, @Remark, @StartUserID, @DepartmentID, @StartDate, @FileID, @FromAssertsApplyUseID, 1)
SELECT @ReturnID = SCOPE_IDENTITY()
INSERT INTO SH_AssetsReturnDetail(ReturnID, AssetsID, UseUserID, StorageUserID, DepartmentID, Location, Remark)
VALUES(@ReturnID, @AssetsID, @UseUserID, @StorageUserID, @DetailDepartmentID, @Location, @DetailRemark)
COMMIT TRANSACTION", pl);
        }

        /// <summary>
        /// 审核通过：归还单的资产转为闲置(1)，不再有使用人
        /// </summary>
        public ReturnCode CheckPass2(long ID, long UserID)
        {
            // The asset update is appended after the status change, so it runs in the same batch
            // for every asset on this return's detail lines.
            return SetCheckStatus(ID, UserID, 3, @"
UPDATE s SET s.AssetsStatus = 1, s.UseUserID = 0 FROM SH_Assets s INNER JOIN SH_AssetsReturnDetail d ON d.AssetsID = s.ID WHERE d.ReturnID = @ID");
        }

        /// <summary>
        /// 退回
        /// </summary>
        public ReturnCode CheckReturn2(long ID, long UserID)
        {
            return SetCheckStatus(ID, UserID, 4, "");
        }

        /// <summary>
        /// 终止
        /// </summary>
        public ReturnCode CheckRefuse2(long ID, long UserID)
        {
            return SetCheckStatus(ID, UserID, 5, "");
        }

        /// <summary>
        /// 提交
        /// </summary>
        public ReturnCode SubmitCheck2(long ID, long UserID)
        {
            return SetCheckStatus(ID, UserID, 2, "");
        }

        /// <summary>
        /// 改审核状态，再执行then；Code为改动的行数(找不到归还单时为0)，数据库失败时为其失败码
        /// </summary>
        private static ReturnCode SetCheckStatus(long ID, long UserID, int checkStatus, string then)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            pl.addParameter("@CheckStatus", SqlDbType.Int, 0, checkStatus);
            DataTable dt = new DataTable();
            // Only SELECT @@ROWCOUNT returns rows, and it runs right after the status UPDATE, so
            // dt holds that count even when then adds another statement.
            ReturnCode rc = DataSource.Query("UPDATE SH_AssetsReturn SET CheckStatus = @CheckStatus, UpdateUserID = @UserID, UpdateDate = GETDATE() WHERE ID = @ID SELECT @@ROWCOUNT" + then, pl, dt);
            // A negative Code from the query is passed on unchanged. Otherwise Code becomes the
            // row count, e.g. 1 when one return has this ID and 0 when none does.
            return rc.Code < 0 ? rc : new ReturnCode(PublicFuction.CNullToInt(dt.Rows.Count > 0 ? dt.Rows[0][0] : null), rc.Summary);
        }
    }
}
