/*
 * Manages asset compensation bills against warehouse stock. It lists and reads bills, saves them
 * as a new bill or an edited one, soft-deletes them, and moves them through workflow status. Each
 * detail row reserves a quantity on a source record picked by FromTypeID: 1 and 4 use
 * SH_AssetInOutStockBillDetail.CompensationAmount, 2 uses SH_MaterialBalance.FreezeAmount, and 9
 * uses InventoryDetail.CompensationAmount. ListSqlFormat builds the detail inserts, the
 * reservation updates and the over-reservation checks, and both AddBill and EditBill embed that
 * text in one transactional batch. Editing, deleting and rejecting subtract the same reservations
 * again, and approval takes the quantities out of SH_MaterialBalance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// Holds no instance state, so every method works only from its arguments, the database and the
    /// static COSystemLib.Ado.SystemUsers.UserID.
    /// </summary>
    public class Compensation
    {
        /// <summary>
        /// Runs the stored procedure Proc_CompensationList_Query, which is expected to return two
        /// result sets: a single count and then the rows of the requested page. totalCount is read
        /// from the first cell of the first set, and the second set is returned.
        /// </summary>
        public DataTable QueryCompensationList(Hashtable ht, out long totalCount)
        {
            DataSet ds = new DataSet();
            // Every Hashtable entry becomes a procedure parameter, so paging and filter keys must
            // match the procedure's parameter names.
            ParameterList pl = PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_CompensationList_Query", pl, ds);
            // Reads row 0, column 0 of the first result set as the total row count, converted
            // through CNullToInt.
            totalCount = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
            return ds.Tables[1]; 
        }

        /// <summary>
        /// 赔偿信息
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public DataTable QueryCompensationInfo(Int64 CID, SqlConnection WyglConn = null)
        {
            // Returns the bill header columns (b.*) plus display names taken from the house,
            // company, applicant, applicant department, storehouse and compensator joins. The LEFT
            // JOINs keep the bill row when a referenced record is missing, and the name column is
            // then NULL. An unknown ID gives an empty table.
            string sql = @"SELECT b.*,sd.DepartmentName AS CompanyName,h.ResName AS HouseName,asd.DepartmentName AS ApplyDeptName,su.UserName AS ApplyUserName,
                                sh.StoreHouseName,csu.UserName AS CompensatorUserName,csd.DepartmentName AS CompensatorDeptName
                                FROM SH_AssetCompensationBill b WITH(NOLOCK)
                                LEFT JOIN dbo.CRM_HouseInfo h WITH(NOLOCK) ON  b.HouseId = h.ID     
                                LEFT JOIN System_Department sd WITH (NOLOCK) ON  b.CompanyId = sd.DepartmentID  
                                LEFT JOIN System_Users su WITH(NOLOCK) ON  b.ApplyUserID = su.UserID 
                                LEFT JOIN System_Department asd WITH(NOLOCK) ON su.DepartmentID = asd.DepartmentID
                                LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON b.StoreHouseId=sh.ID
                                LEFT JOIN System_Users csu WITH(NOLOCK) ON  b.CompensatorUserID = csu.UserID
                                LEFT JOIN System_Department csd WITH(NOLOCK) ON b.CompensatorDeptID = csd.DepartmentID
                            WHERE b.ID=@CID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            // A caller inside another database context can pass its own connection. Without one,
            // the query runs on DataSource's default connection.
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, sql, pl, dt);
            }
            else
            {
                DataSource.Query(sql, pl, dt);
            }

            return dt;
        }
        /// <summary>
        /// 赔偿明细
        /// </summary>
        /// <param name="CID"></param>
        /// <param name="WyglConn"></param>
        /// <returns></returns>
        public DataTable QueryCompensationDetailInfo(Int64 CID, SqlConnection WyglConn = null)
        {
            // Three branches are joined with UNION ALL, one per source kind, because each
            // FromTypeID points InventoryDetailID at a different table: 9 at InventoryDetail, 1
            // and 4 at SH_AssetInOutStockBillDetail, and 2 at SH_MaterialBalance. Detail rows with
            // any other FromTypeID are not returned. LeftAmount adds this bill's own de.Amount
            // back onto the free quantity, so the edit form shows how much this bill may claim.
            // For example, with AdjustAmount -5, CompensationAmount 3 (2 of which belong to this
            // bill) and de.Amount 2, the result is 5 - 3 + 2 = 4.
            string sql = @"
                SELECT de.*,id.MaterialCode,sm.ID AS MaterialID,sm.MaterialName,id.Brand,id.Spec,id.Model,p.ParamValueName AS MinUnitName,id.MaterialType AS AssetClass,p1.ParamValueName AS AssetClassName,
                id.AssetCode,inbd.NCCode,CASE WHEN ISNULL(inb.Invoice,'')='' THEN inbd.Invoice ELSE inb.Invoice END AS Invoice,b.CheckStatus,sa.ApplyDate AS BuyDate,su.UserName AS DrawUserName,
                de.Amount * de.Price AS TotalMoney,ABS(id.AdjustAmount) - id.CompensationAmount + de.Amount AS LeftAmount
                    FROM SH_AssetCompensationBillDetail de WITH(NOLOCK)
                    LEFT JOIN SH_AssetCompensationBill b WITH(NOLOCK) ON b.ID = de.BillID
                    LEFT JOIN SH_AssetInOutStockBillDetail inbd WITH(NOLOCK) ON de.RKDetailID = inbd.ID
                    LEFT JOIN SH_AssetInOutStockBill inb WITH(NOLOCK) ON inbd.BillID = inb.ID
                    LEFT JOIN SH_AssetBuyBillDetail sad WITH(NOLOCK) ON sad.ID = inbd.FromDetailID
                    LEFT join SH_AssetBuyBill sa WITH(NOLOCK) ON sad.BuyBillID = sa.ID
                    LEFT JOIN InventoryDetail id WITH(NOLOCK) ON de.InventoryDetailID = id.ID
                    LEFT JOIN SH_Material sm WITH(NOLOCK) ON sm.ID = id.MaterialID
                    LEFT JOIN System_Users su WITH(NOLOCK) ON su.UserID = de.DrawUserID
                    LEFT JOIN System_ParamValue p with (nolock) on sm.Unit=p.ParamValue and p.ParamTypeID='1060'
                    LEFT JOIN System_ParamValue p1 with (nolock) on id.MaterialType=p1.ParamValue and p1.ParamTypeID='30501510'
                WHERE de.BillID=@CID AND de.FromTypeID=9
UNION ALL             
SELECT de.*,id.MaterialCode,sm.ID AS MaterialID,sm.MaterialName,id.Brand,id.Spec,id.Model,p.ParamValueName AS MinUnitName,id.AssetClass,p1.ParamValueName AS AssetClassName,
                id.AssetCode,inbd.NCCode,CASE WHEN ISNULL(inb.Invoice,'')='' THEN inbd.Invoice ELSE inb.Invoice END AS Invoice,b.CheckStatus,sa.ApplyDate AS BuyDate,su.UserName AS DrawUserName,
                de.Amount * de.Price AS TotalMoney,ABS(id.MinUnitAmount) - id.CompensationAmount + de.Amount AS LeftAmount
                    FROM SH_AssetCompensationBillDetail de WITH(NOLOCK)
                    LEFT JOIN SH_AssetCompensationBill b WITH(NOLOCK) ON b.ID = de.BillID
                    LEFT JOIN SH_AssetInOutStockBillDetail inbd WITH(NOLOCK) ON de.RKDetailID = inbd.ID
                    LEFT JOIN SH_AssetInOutStockBill inb WITH(NOLOCK) ON inbd.BillID = inb.ID
                    LEFT JOIN SH_AssetBuyBillDetail sad WITH(NOLOCK) ON sad.ID = inbd.FromDetailID
                    LEFT join SH_AssetBuyBill sa WITH(NOLOCK) ON sad.BuyBillID = sa.ID
                    LEFT JOIN SH_AssetInOutStockBillDetail id WITH(NOLOCK) ON de.InventoryDetailID = id.ID
                    LEFT JOIN SH_AssetInOutStockBill f WITH(NOLOCK) ON id.BillID = f.ID
                    LEFT JOIN SH_Material sm WITH(NOLOCK) ON sm.ID = id.MaterialID
                    LEFT JOIN System_Users su WITH(NOLOCK) ON su.UserID = de.DrawUserID
                    LEFT JOIN System_ParamValue p with (nolock) on sm.Unit=p.ParamValue and p.ParamTypeID='1060'
                    LEFT JOIN System_ParamValue p1 with (nolock) on id.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
                WHERE de.BillID=@CID AND de.FromTypeID IN (1,4)
UNION ALL             
SELECT de.*,inbd.MaterialCode,sm.ID AS MaterialID,sm.MaterialName,inbd.Brand,inbd.Spec,inbd.Model,p.ParamValueName AS MinUnitName,id.MaterialType AS AssetClass,p1.ParamValueName AS AssetClassName,
                id.AssetCode,inbd.NCCode,CASE WHEN ISNULL(inb.Invoice,'')='' THEN inbd.Invoice ELSE inb.Invoice END AS Invoice,b.CheckStatus,sa.ApplyDate AS BuyDate,su.UserName AS DrawUserName,
                de.Amount * de.Price AS TotalMoney,id.Amount - id.FreezeAmount + de.Amount AS LeftAmount
                    FROM SH_AssetCompensationBillDetail de WITH(NOLOCK)
                    LEFT JOIN SH_AssetCompensationBill b WITH(NOLOCK) ON b.ID = de.BillID
                    LEFT JOIN SH_AssetInOutStockBillDetail inbd WITH(NOLOCK) ON de.RKDetailID = inbd.ID
                    LEFT JOIN SH_AssetInOutStockBill inb WITH(NOLOCK) ON inbd.BillID = inb.ID
                    LEFT JOIN SH_AssetBuyBillDetail sad WITH(NOLOCK) ON sad.ID = inbd.FromDetailID
                    LEFT join SH_AssetBuyBill sa WITH(NOLOCK) ON sad.BuyBillID = sa.ID
                    LEFT JOIN SH_MaterialBalance id WITH(NOLOCK) ON de.InventoryDetailID = id.ID
                    LEFT JOIN SH_Material sm WITH(NOLOCK) ON sm.ID = id.MaterialID
                    LEFT JOIN System_Users su WITH(NOLOCK) ON su.UserID = de.DrawUserID
                    LEFT JOIN System_ParamValue p with (nolock) on sm.Unit=p.ParamValue and p.ParamTypeID='1060'
                    LEFT JOIN System_ParamValue p1 with (nolock) on id.MaterialType=p1.ParamValue and p1.ParamTypeID='30501510'
                WHERE de.BillID=@CID AND de.FromTypeID=2
                ";
            // CID is bound as a BigInt parameter and referenced three times, once in each UNION
            // branch.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, sql, pl, dt);
            }
            else
            {
                DataSource.Query(sql, pl, dt);
            }

            return dt;
        }

        /// <summary>
        /// 保存赔偿单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode SaveBill(WyglClass.StoreHouseNew.Entity.AssetCompensationBillE e, List<WyglClass.StoreHouseNew.Entity.AssetCompensationBillDetailE> lst)
        {
            // A UserID of 0 means no logged-in user. The save stops with code -100 before any SQL
            // runs, because CreateUserID and UpdateUserID would otherwise be written as 0.
            if (COSystemLib.Ado.SystemUsers.UserID == 0)
            {
                ReturnCode Rc = new ReturnCode();
                Rc.Code = -100;
                Rc.Summary = "登录状态失效，请退出系统重新登录!";
                return Rc;
            }

            // A positive ID means the bill already exists. It is first checked against its
            // optimistic lock and then rewritten by EditBill. An ID of 0 or less creates a new
            // bill through AddBill on the default connection.
            if (e.ID > 0)
            {
                //编辑状态  验证单据锁
                if (!CheckAssetInOutStockBillKeyLockIsOK(e))
                {
                    ReturnCode Rc = new ReturnCode();
                    Rc.Code = -100;
                    Rc.Summary = "单据已被更新，请刷新页面!";
                    return Rc;
                }
                // EditBill increments KeyLock, so a second save that still carries the old KeyLock
                // value fails this check.
                return EditBill(e, lst);
            }
            else
            {
                return AddBill(e,lst);
            }
        }
        /// <summary>
        /// 是否能过单据锁验证
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool CheckAssetInOutStockBillKeyLockIsOK(WyglClass.StoreHouseNew.Entity.AssetCompensationBillE e)
        {
            // Compares the KeyLock value sent by the client with the stored one. A missing
            // KeyLock, or one of zero or less, skips the comparison and passes. A match on both ID
            // and KeyLock passes. No matching row means the bill was changed since it was loaded
            // and returns false. If the query throws, the method returns true and the save goes
            // ahead.
            if (PublicFuction.CNullToInt(e.KeyLock) <= 0)
            {
                return true;
            }
            try
            {
                DataTable dt = new DataTable();
                // The row exists only while the stored KeyLock still equals the client's value.
                // Every status change and every edit increments the stored KeyLock.
                string sql = " SELECT 1 FROM SH_AssetCompensationBill WITH(NOLOCK) WHERE ID=@ID AND KeyLock=@KeyLock";
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", SqlDbType.BigInt, 64, e.ID);
                pl.addParameter("@KeyLock", SqlDbType.Int, 32, e.KeyLock);
                DataSource.Query(sql, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return true;
            }


        }
        /// <summary>
        /// 新增赔偿单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode AddBill(WyglClass.StoreHouseNew.Entity.AssetCompensationBillE e, List<WyglClass.StoreHouseNew.Entity.AssetCompensationBillDetailE> lst, SqlConnection WyglConn = null)
        {
            // Returns code -1 with a message when the project code or the bill number cannot be
            // obtained. Otherwise it returns whatever DataSource.Execute reports for the single
            // transactional batch that inserts the header and the details.
            ReturnCode ReturnC = new ReturnCode();

            #region 生成单号
            try
            {
                string sql = "";//sql拼接

                //单号
                string HouseResIDs = InOutStock.GetHouseResIDs(e.HouseId, WyglConn);
                // The house's resource IDs come back as text joined by '-'. At least two parts are
                // required, and the first part becomes the bill-number prefix. For example,
                // "A01-xyz" gives the prefix "A01-ZCPC".
                if (string.IsNullOrEmpty(HouseResIDs) || HouseResIDs.Split('-').Length < 2)
                {
                    ReturnC.Code = -1;
                    ReturnC.Summary = "请先联系管理员维护项目代码!";
                    return ReturnC;
                }

                string[] HouseResIDss = HouseResIDs.Split('-');
                // The number generator is called with the prefix and 5. An empty result aborts the
                // save before any SQL runs.
                string BillNo = AssetBuy.GetSHBillNoCode(HouseResIDss[0] + "-ZCPC", 5, WyglConn);
                if (string.IsNullOrEmpty(BillNo))
                {
                    ReturnC.Code = -1;
                    ReturnC.Summary = "赔偿单号生成失败，请重试!";
                    return ReturnC;
                }
                // The generated number is written back into the entity, so the caller can read it
                // after a successful save.
                e.BillNo = BillNo;

                // The IF NOT EXISTS guard inserts the header only when no bill already has this
                // number. If the number is already taken, the ELSE branch rolls back and raises an
                // error instead of creating a duplicate.
                sql += @"IF NOT EXISTS(SELECT 1 FROM SH_AssetCompensationBill WHERE BillNo=@BillNo)
                BEGIN
                  INSERT INTO SH_AssetCompensationBill
                    ( BillNo,Title,CompanyId,HouseId,StoreHouseId,ApplyUserID,ApplyDeptID,IsContainFixedAsset,IsContainFinanceAccountAsset,InvoiceType,
                        CompensatorUserID,HasEMSAccount,CompensatorDeptID,CompensatorDeptManagerName,CompensatorDeptManagerAccount,CompensationWay,
                        SalarySpecialistName,SalarySpecialistAccount,FinanceDeptAssetACCTName,FinanceDeptAssetACCTAccount,HouseType,ServiceCenterManagerName,
                        ServiceCenterManagerAccount,AreaMaintainerName,AreaMaintainerAccount,AreaLeaderName,AreaLeaderAccount,GroupLeaderName,GroupLeaderAccount,
                        FileID,CreateUserID,CreateDate,UpdateUserID,UpdateDate,Remark
                    )
                    VALUES
                    (
                        @BillNo,@Title,@CompanyId,@HouseId,@StoreHouseId,@ApplyUserID,@ApplyDeptID,@IsContainFixedAsset,@IsContainFinanceAccountAsset,@InvoiceType,
                        @CompensatorUserID,@HasEMSAccount,@CompensatorDeptID,@CompensatorDeptManagerName,@CompensatorDeptManagerAccount,@CompensationWay,
                        @SalarySpecialistName,@SalarySpecialistAccount,@FinanceDeptAssetACCTName,@FinanceDeptAssetACCTAccount,@HouseType,@ServiceCenterManagerName,
                        @ServiceCenterManagerAccount,@AreaMaintainerName,@AreaMaintainerAccount,@AreaLeaderName,@AreaLeaderAccount,@GroupLeaderName,@GroupLeaderAccount,
                        @FileID,@CreateUserID,GETDATE(),@UpdateUserID,GETDATE(),@Remark
                    ) ";

                // The new header's ID is looked up again by BillNo into the T-SQL variable
                // @BillID. The literal name "@BillID" is then passed to ListSqlFormat, so every
                // detail insert and check in the same batch refers to this variable rather than to
                // a C# value.
                sql += " DECLARE @BillID varchar(50) \n";
                sql += " SELECT @BillID=ID FROM SH_AssetCompensationBill WITH (NOLOCK) where BillNo=@BillNo \n";

                //明细
                sql += ListSqlFormat(lst, "@BillID");

                // This closes the BEGIN opened by IF NOT EXISTS, so the detail SQL and its
                // quantity checks run only when the header insert happened.
                sql += @"END
                    ELSE
                        BEGIN
                        rollback TRANSACTION
	                    RAISERROR('出库单号生成失败，请重试!',16,1)
                        END";

                // Header fields are bound as parameters. The detail values, in contrast, are
                // written into the SQL text by ListSqlFormat.
                ParameterList pl = new ParameterList();
                pl.addParameter("@BillNo", e.BillNo);
                pl.addParameter("@Title", e.Title);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@HouseId", e.HouseId);
                pl.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                pl.addParameter("@ApplyUserID", SqlDbType.BigInt, 64, e.ApplyUserID);
                pl.addParameter("@ApplyDeptID", SqlDbType.BigInt, 64, e.ApplyDeptID);
                pl.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                pl.addParameter("@IsContainFinanceAccountAsset", SqlDbType.Int, 32, e.IsContainFinanceAccountAsset);
                pl.addParameter("@InvoiceType", SqlDbType.Int, 32, e.InvoiceType);
                pl.addParameter("@CompensatorUserID", SqlDbType.BigInt, 64, e.CompensatorUserID);
                pl.addParameter("@HasEMSAccount", SqlDbType.Int, 32, e.HasEMSAccount);
                pl.addParameter("@CompensatorDeptID", SqlDbType.BigInt, 64, e.CompensatorDeptID);
                pl.addParameter("@CompensatorDeptManagerName", e.CompensatorDeptManagerName);
                pl.addParameter("@CompensatorDeptManagerAccount", e.CompensatorDeptManagerAccount);
                pl.addParameter("@CompensationWay", SqlDbType.Int, 32, e.CompensationWay);
                pl.addParameter("@SalarySpecialistName", e.SalarySpecialistName);
                pl.addParameter("@SalarySpecialistAccount", e.SalarySpecialistAccount);
                pl.addParameter("@FinanceDeptAssetACCTName", e.FinanceDeptAssetACCTName);
                pl.addParameter("@FinanceDeptAssetACCTAccount", e.FinanceDeptAssetACCTAccount);
                pl.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                pl.addParameter("@ServiceCenterManagerName", e.ServiceCenterManagerName);
                pl.addParameter("@ServiceCenterManagerAccount", e.ServiceCenterManagerAccount);
                pl.addParameter("@AreaMaintainerName", e.AreaMaintainerName);
                pl.addParameter("@AreaMaintainerAccount", e.AreaMaintainerAccount);
                pl.addParameter("@AreaLeaderName", e.AreaLeaderName);
                pl.addParameter("@AreaLeaderAccount", e.AreaLeaderAccount);
                pl.addParameter("@GroupLeaderName", e.GroupLeaderName);
                pl.addParameter("@GroupLeaderAccount", e.GroupLeaderAccount);
                pl.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);//附件
                pl.addParameter("@CreateUserID", SqlDbType.BigInt, 64, COSystemLib.Ado.SystemUsers.UserID);
                pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 64, COSystemLib.Ado.SystemUsers.UserID);
                pl.addParameter("@Remark", e.Remark);

                // With XACT_ABORT ON, a runtime error rolls back the whole batch, so the header,
                // the detail rows and the reservation updates are saved or discarded together.
                // ListSqlFormat's checks roll back explicitly and RETURN, which skips the COMMIT
                // appended here.
                sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                // A caller-supplied connection lets the insert run against another database.
                // Bill-number generation above was given the same connection.
                if (WyglConn != null)
                {
                    ReturnC = DataSource.Execute(WyglConn, sql, pl);
                }
                else
                {
                    ReturnC = DataSource.Execute(sql, pl);
                }

                return ReturnC;
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions thrown while building or executing the batch are turned into code -1
                // with the exception message, so callers always receive a ReturnCode.
                ReturnC.Code = -1;
                ReturnC.Summary = ex.Message;
                return ReturnC;
            }
        }
        /// <summary>
        /// 编辑赔偿单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode EditBill(WyglClass.StoreHouseNew.Entity.AssetCompensationBillE e, List<WyglClass.StoreHouseNew.Entity.AssetCompensationBillDetailE> lst)
        {
            // Rewrites an existing bill in one transaction. The batch updates the header and
            // increments KeyLock, releases every reservation held by the old detail rows, restores
            // AssetStatus, deletes the old details, and then inserts and re-validates the new list
            // through ListSqlFormat. The order matters because the release statements read the old
            // detail rows: deleting them first would leave the old quantities reserved for good.
            ReturnCode ReturnC = new ReturnCode();

            #region 更新单据
            try
            {
                string sql = "";//sql拼接
                //赔偿单

                sql += @" UPDATE SH_AssetCompensationBill SET 
                    Title=@Title,
                    CompanyId=@CompanyId,
                    HouseId=@HouseId,
                    StoreHouseId=@StoreHouseId,
                    ApplyUserID=@ApplyUserID,
                    ApplyDeptID=@ApplyDeptID,
                    IsContainFixedAsset=@IsContainFixedAsset,
                    IsContainFinanceAccountAsset=@IsContainFinanceAccountAsset,
                    InvoiceType=@InvoiceType,
                    CompensatorUserID=@CompensatorUserID,
                    HasEMSAccount=@HasEMSAccount,
                    CompensatorDeptID=@CompensatorDeptID,
                    CompensatorDeptManagerName=@CompensatorDeptManagerName,
                    CompensatorDeptManagerAccount=@CompensatorDeptManagerAccount,
                    CompensationWay=@CompensationWay,
                    SalarySpecialistName=@SalarySpecialistName,
                    SalarySpecialistAccount=@SalarySpecialistAccount,
                    FinanceDeptAssetACCTName=@FinanceDeptAssetACCTName,
                    FinanceDeptAssetACCTAccount=@FinanceDeptAssetACCTAccount,
                    HouseType=@HouseType,
                    ServiceCenterManagerName=@ServiceCenterManagerName,
                    ServiceCenterManagerAccount=@ServiceCenterManagerAccount,
                    AreaMaintainerName=@AreaMaintainerName,
                    AreaMaintainerAccount=@AreaMaintainerAccount,
                    AreaLeaderName=@AreaLeaderName,
                    AreaLeaderAccount=@AreaLeaderAccount,
                    GroupLeaderName=@GroupLeaderName,
                    GroupLeaderAccount=@GroupLeaderAccount,
                    FileID=@FileID,
                    UpdateUserID=@UpdateUserID,
                    UpdateDate=GETDATE(),
                    Remark=@Remark,
                    KeyLock = KeyLock+1
                    WHERE ID=@BillID";

                //回退原明细占用数量
                sql += @"
                    UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM SH_AssetInOutStockBillDetail a WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=1 GROUP BY BillID,InventoryDetailID) sabd ON a.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@BillID";

                // FromTypeID 2 details reserve stock through SH_MaterialBalance.FreezeAmount, not
                // through CompensationAmount, so they are released here. The amounts are summed
                // per InventoryDetailID so that several detail lines on one source row subtract
                // their combined total.
                sql += @"
                    UPDATE smb SET smb.FreezeAmount = smb.FreezeAmount-ISNULL(sabd.Amount,0)
                    FROM SH_MaterialBalance smb WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=2 GROUP BY BillID,InventoryDetailID) sabd ON smb.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@BillID";

                // FromTypeID 4 uses the same table and column as type 1, and is released in its
                // own statement with its own filter.
                sql += @"
                    UPDATE id SET id.CompensationAmount = id.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM SH_AssetInOutStockBillDetail id WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=4 GROUP BY BillID,InventoryDetailID) sabd ON id.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@BillID";

                // FromTypeID 9 reservations live in InventoryDetail.CompensationAmount.
                sql += @"
                    UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM InventoryDetail a WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=9 GROUP BY BillID,InventoryDetailID) sabd ON a.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@BillID";

                // Balance rows with MaterialType 2 or 3 that match an old detail by RKDetailId get
                // their AssetStatus set back to that detail's FromTypeID, undoing the status 11
                // that ListSqlFormat sets. A new list that keeps the same RKDetailID sets 11 again
                // afterwards.
                sql += @"
                    UPDATE a SET a.AssetStatus = b.FromTypeID 
                    FROM SH_MaterialBalance a WITH(NOLOCK)
                    INNER JOIN SH_AssetCompensationBillDetail b  WITH(NOLOCK) ON a.RKDetailId = b.RKDetailId
                    WHERE a.MaterialType IN (2,3) AND b.BillID=@BillID";

                // The old detail rows are deleted only after all the releases above have read
                // them.
                sql += @"
 DELETE SH_AssetCompensationBillDetail WHERE BillID=@BillID;
";
                //拼接明细
                sql += ListSqlFormat(lst, "@BillID");

                ParameterList pl = new ParameterList();

                pl.addParameter("@Title", e.Title);
                pl.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@HouseId", e.HouseId);
                pl.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                pl.addParameter("@ApplyUserID", SqlDbType.BigInt, 64, e.ApplyUserID);
                pl.addParameter("@ApplyDeptID", SqlDbType.BigInt, 64, e.ApplyDeptID);
                pl.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                pl.addParameter("@IsContainFinanceAccountAsset", SqlDbType.Int, 32, e.IsContainFinanceAccountAsset);
                pl.addParameter("@InvoiceType", SqlDbType.Int, 32, e.InvoiceType);
                pl.addParameter("@CompensatorUserID", SqlDbType.BigInt, 64, e.CompensatorUserID);
                pl.addParameter("@HasEMSAccount", SqlDbType.Int, 32, e.HasEMSAccount);
                pl.addParameter("@CompensatorDeptID", SqlDbType.BigInt, 64, e.CompensatorDeptID);
                pl.addParameter("@CompensatorDeptManagerName", e.CompensatorDeptManagerName);
                pl.addParameter("@CompensatorDeptManagerAccount", e.CompensatorDeptManagerAccount);
                pl.addParameter("@CompensationWay", SqlDbType.Int, 32, e.CompensationWay);
                pl.addParameter("@SalarySpecialistName", e.SalarySpecialistName);
                pl.addParameter("@SalarySpecialistAccount", e.SalarySpecialistAccount);
                pl.addParameter("@FinanceDeptAssetACCTName", e.FinanceDeptAssetACCTName);
                pl.addParameter("@FinanceDeptAssetACCTAccount", e.FinanceDeptAssetACCTAccount);
                pl.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                pl.addParameter("@ServiceCenterManagerName", e.ServiceCenterManagerName);
                pl.addParameter("@ServiceCenterManagerAccount", e.ServiceCenterManagerAccount);
                pl.addParameter("@AreaMaintainerName", e.AreaMaintainerName);
                pl.addParameter("@AreaMaintainerAccount", e.AreaMaintainerAccount);
                pl.addParameter("@AreaLeaderName", e.AreaLeaderName);
                pl.addParameter("@AreaLeaderAccount", e.AreaLeaderAccount);
                pl.addParameter("@GroupLeaderName", e.GroupLeaderName);
                pl.addParameter("@GroupLeaderAccount", e.GroupLeaderAccount);
                pl.addParameter("@UpdateUserID", SqlDbType.BigInt, 64, COSystemLib.Ado.SystemUsers.UserID);
                pl.addParameter("@Remark", e.Remark);
                pl.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);//附件

                // This uses the same transaction wrapper as AddBill. A failed quantity check rolls
                // back the header update and the releases along with the new details.
                sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";

                // Unlike AddBill, edits always run on the default connection.
                ReturnC = DataSource.Execute(sql, pl);

                return ReturnC;
                #endregion
            }
            catch (Exception ex)
            {
                ReturnC.Code = -1;
                ReturnC.Summary = ex.Message;
                return ReturnC;
            }
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(object value)
        {
            // Doubles each single quote so that text can sit between quotes in a SQL literal. For
            // example, O'Neil becomes O''Neil. Null becomes an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 过滤ID列表，只保留数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // An empty or null input is returned unchanged.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> idList = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long id;
                // Each comma-separated part is trimmed of spaces and surrounding quotes and kept
                // only if it parses as a long. Parsing and printing also normalizes the value. For
                // example, "'12', 7,abc,007" becomes "12,7,7".
                if (long.TryParse(part.Trim().Trim('\''), out id))
                {
                    idList.Add(id.ToString());
                }
            }
            return string.Join(",", idList.ToArray());
        }

        /// <summary>
        /// 拼接列表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public string ListSqlFormat(List<WyglClass.StoreHouseNew.Entity.AssetCompensationBillDetailE> list, String BillID)
        {
            // Builds one SQL text for a detail list. It contains a multi-row INSERT, per-row
            // reservation and status updates, and then one over-reservation check per source kind
            // present. BillID is written into the SQL as given, which is the variable name
            // "@BillID" in both callers, so the text only works inside a batch that declares and
            // sets that variable. An empty list returns an empty string, and the bill is then
            // saved with no details and no checks.
            StringBuilder sbList = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbStatus = new StringBuilder();

            string YZInventoryDetailID = "";
            string FZInventoryDetailID = "";
            string SBInventoryDetailID = "";
            string InventoryDetailID = "";
            if (list.Count == 0)
            {
                return "";
            }
            else
            {
                // sb holds the INSERT statement. sbStatus collects the per-row UPDATE statements
                // that run after the insert. The four ID strings collect the InventoryDetailIDs of
                // each FromTypeID for the checks.
                sb.AppendLine("INSERT INTO SH_AssetCompensationBillDetail(BillID,RKDetailID,DrawUserID,FromTypeID,InventoryDetailID,StockAmount,Amount,Price,CompensatorGap,PunishBalance,UseAgeLimit,UsedAge,DepreciatedWorth,HasInsuranceClaims,InsuranceClaimsBalance,CompensatorReason,Remark) values");

                int i = 0;
                foreach (WyglClass.StoreHouseNew.Entity.AssetCompensationBillDetailE e in list)
                {
                    // The first VALUES tuple has no leading comma and later ones do, so the rows
                    // form a single INSERT. The numeric fields are written as their C# string
                    // forms, most of them between quotes, and only the two free-text fields go
                    // through EscapeSqlText.
                    if (i == 0)
                    {
                        sb.AppendLine("(" + BillID + ",'" + e.RKDetailID + "','" + e.DrawUserID + "','" + e.FromTypeID + "'," + e.InventoryDetailID + "," + e.StockAmount + ",'" + e.Amount + "','" + e.Price + "','" + e.CompensatorGap + "','" + e.PunishBalance + "','" + e.UseAgeLimit + "','" + e.UsedAge + "','" + e.DepreciatedWorth + "','" + e.HasInsuranceClaims + "','" + e.InsuranceClaimsBalance + "','" + EscapeSqlText(e.CompensatorReason) + "','" + EscapeSqlText(e.Remark) + "')");

                    }
                    else
                    {
                        sb.AppendLine(",(" + BillID + ",'" + e.RKDetailID + "','" + e.DrawUserID + "','" + e.FromTypeID + "'," + e.InventoryDetailID + "," + e.StockAmount + ",'" + e.Amount + "','" + e.Price + "','" + e.CompensatorGap + "','" + e.PunishBalance + "','" + e.UseAgeLimit + "','" + e.UsedAge + "','" + e.DepreciatedWorth + "','" + e.HasInsuranceClaims + "','" + e.InsuranceClaimsBalance + "','" + EscapeSqlText(e.CompensatorReason) + "','" + EscapeSqlText(e.Remark) + "')");
                    }

                    // Every detail row marks balance rows with MaterialType 2 or 3 that share its
                    // RKDetailID as AssetStatus 11. Editing, rejecting or deleting sets it back to
                    // the FromTypeID, and approval sets it to 10.
                    sbStatus.AppendLine("update SH_MaterialBalance set AssetStatus=11  where MaterialType IN (2,3) AND RKDetailId=" + e.RKDetailID);

                    // FromTypeID picks which counter the row's Amount is added to. A FromTypeID
                    // other than 1, 2, 4 or 9 inserts the detail row but reserves nothing and is
                    // not checked.
                    if (e.FromTypeID == 1)
                    {
                        YZInventoryDetailID += e.InventoryDetailID + ",";
                        sbStatus.AppendLine("update SH_AssetInOutStockBillDetail set CompensationAmount=CompensationAmount + " + e.Amount + "  where ID=" + e.InventoryDetailID);
                    }
                    else if (e.FromTypeID == 2)
                    {
                        FZInventoryDetailID += e.InventoryDetailID + ",";
                        sbStatus.AppendLine("update SH_MaterialBalance set FreezeAmount=FreezeAmount + " + e.Amount + "  where ID=" + e.InventoryDetailID);
                    }
                    else if (e.FromTypeID == 4)
                    {
                        SBInventoryDetailID += e.InventoryDetailID + ",";
                        sbStatus.AppendLine("update SH_AssetInOutStockBillDetail set CompensationAmount=CompensationAmount + " + e.Amount + "  where ID=" + e.InventoryDetailID);
                    }
                    else if (e.FromTypeID == 9)
                    {
                        InventoryDetailID += e.InventoryDetailID + ",";
                        sbStatus.AppendLine("update InventoryDetail set CompensationAmount=CompensationAmount + " + e.Amount + "  where ID=" + e.InventoryDetailID);
                    }

                    i++;
                }
                // The INSERT must come before the checks, because each check's subquery sums this
                // bill's newly inserted details to work out how much it could still claim.
                sbList.AppendLine(sb.ToString());
                sbList.AppendLine(sbStatus.ToString());

                // The variables are declared once and shared by all the check blocks that follow.
                sbList.AppendLine("DECLARE @MaterialName VARCHAR(200),@CanCompensationAmount decimal(18,4)");
                sbList.AppendLine("DECLARE @Msg VARCHAR(200)");
                #region 校验数量
                if (YZInventoryDetailID.Length > 0)
                {
                    // Removes the trailing comma left by the accumulation loop. For example,
                    // "5,8," becomes "5,8", ready for an IN list.
                    YZInventoryDetailID = YZInventoryDetailID.Substring(0, YZInventoryDetailID.Length - 1);
                    // The updates have already added this bill's amounts, so a source row is
                    // over-reserved when returned plus reserved quantity exceeds MinUnitAmount.
                    // For example, with MinUnitAmount 10, BackAmount 6, an existing reservation of
                    // 2 and this bill asking 3, CompensationAmount becomes 5 and 10 < 6 + 5 fails.
                    sbList.AppendLine("IF Exists(SELECT 1 FROM SH_AssetInOutStockBillDetail where (MinUnitAmount<BackAmount + CompensationAmount) and ID in (" + YZInventoryDetailID + "))");
                    sbList.AppendLine("BEGIN");
                    // The quantity reported as still claimable adds this bill's own amount back.
                    // In the example above it is 10 - 6 - 5 + 3 = 2.
                    sbList.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName,@CanCompensationAmount=B.MinUnitAmount - B.BackAmount - B.CompensationAmount + ISNULL(sabd.Amount,0) FROM SH_AssetInOutStockBillDetail B ");
                    sbList.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
                    sbList.AppendLine("	LEFT JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WHERE BillID=" + BillID + " AND FromTypeID=1 GROUP BY BillID,InventoryDetailID) sabd ON B.ID = sabd.InventoryDetailID ");
                    sbList.AppendLine("	WHERE B.MinUnitAmount<B.BackAmount + B.CompensationAmount and B.ID in (" + YZInventoryDetailID + ")");
                    sbList.AppendLine("	SET @Msg='赔偿失败:【'+@MaterialName+'】在用可赔偿数【'+CAST(ISNULL(@CanCompensationAmount,0) AS VARCHAR(100))+'】数量不足';");
                    sbList.AppendLine("	RAISERROR(@Msg,16,1)");
                    // RAISERROR at severity 16 does not by itself abort the batch under
                    // XACT_ABORT, so the explicit ROLLBACK and RETURN stop all further statements,
                    // the caller's COMMIT included.
                    sbList.AppendLine("	ROLLBACK TRANSACTION");
                    sbList.AppendLine("	RETURN");
                    sbList.AppendLine("END ");
                }
                if (FZInventoryDetailID.Length > 0)
                {
                    FZInventoryDetailID = FZInventoryDetailID.Substring(0, FZInventoryDetailID.Length - 1);
                    // For FromTypeID 2 the reservation is FreezeAmount, and it may not exceed the
                    // balance Amount. For example, Amount 4 with a prior freeze of 1 plus this
                    // bill's 5 gives FreezeAmount 6 and fails, and the reported claimable quantity
                    // is 4 - 6 + 5 = 3.
                    sbList.AppendLine("IF Exists(SELECT 1 FROM SH_MaterialBalance where Amount<FreezeAmount and ID in (" + FZInventoryDetailID + "))");
                    sbList.AppendLine("BEGIN");
                    sbList.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName,@CanCompensationAmount=B.Amount-B.FreezeAmount+ISNULL(sabd.Amount,0) FROM SH_MaterialBalance B ");
                    sbList.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
                    sbList.AppendLine("	LEFT JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WHERE BillID=" + BillID + " AND FromTypeID=2 GROUP BY BillID,InventoryDetailID) sabd ON B.ID = sabd.InventoryDetailID ");
                    sbList.AppendLine("	WHERE B.Amount-B.FreezeAmount < 0 and B.ID in (" + FZInventoryDetailID + ")");
                    sbList.AppendLine("	SET @Msg='赔偿失败:【'+@MaterialName+'】闲置可赔偿数【'+CAST(ISNULL(@CanCompensationAmount,0) AS VARCHAR(100))+'】数量不足';");
                    sbList.AppendLine("	RAISERROR(@Msg,16,1)");
                    sbList.AppendLine("	ROLLBACK TRANSACTION");
                    sbList.AppendLine("	RETURN");
                    sbList.AppendLine("END ");
                }
                // FromTypeID 4 repeats the type 1 check on SH_AssetInOutStockBillDetail,
                // separately and with its own message.
                if (SBInventoryDetailID.Length > 0)
                {
                    SBInventoryDetailID = SBInventoryDetailID.Substring(0, SBInventoryDetailID.Length - 1);
                    sbList.AppendLine("IF Exists(SELECT 1 FROM SH_AssetInOutStockBillDetail where (MinUnitAmount<BackAmount + CompensationAmount) and ID in (" + SBInventoryDetailID + "))");
                    sbList.AppendLine("BEGIN");
                    sbList.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName,@CanCompensationAmount=MinUnitAmount - BackAmount - CompensationAmount + ISNULL(sabd.Amount,0) FROM SH_AssetInOutStockBillDetail B ");
                    sbList.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
                    sbList.AppendLine("	LEFT JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WHERE BillID=" + BillID + " AND FromTypeID=4 GROUP BY BillID,InventoryDetailID) sabd ON B.ID = sabd.InventoryDetailID ");
                    sbList.AppendLine("	WHERE B.MinUnitAmount<B.BackAmount + B.CompensationAmount and B.ID in (" + SBInventoryDetailID + ")");
                    sbList.AppendLine("	SET @Msg='赔偿失败:【'+@MaterialName+'】报废待处理可赔偿数【'+CAST(ISNULL(@CanCompensationAmount,0) AS VARCHAR(100))+'】数量不足';");
                    sbList.AppendLine("	RAISERROR(@Msg,16,1)");
                    sbList.AppendLine("	ROLLBACK TRANSACTION");
                    sbList.AppendLine("	RETURN");
                    sbList.AppendLine("END ");
                }
                if (InventoryDetailID.Length > 0)
                {
                    InventoryDetailID = InventoryDetailID.Substring(0, InventoryDetailID.Length - 1);
                    // InventoryDetail rows can only be claimed up to the size of a negative
                    // AdjustAmount. For example, AdjustAmount -5 with a prior 3 reserved plus this
                    // bill's 4 gives CompensationAmount 7 > 5 and fails, and the reported
                    // claimable quantity is 5 - 7 + 4 = 2. Rows with AdjustAmount of 0 or more
                    // never trigger this check.
                    sbList.AppendLine("IF Exists(SELECT 1 FROM InventoryDetail where AdjustAmount < 0 AND AdjustAmount * -1 < CompensationAmount and ID in (" + InventoryDetailID + "))");
                    sbList.AppendLine("BEGIN");
                    sbList.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName,@CanCompensationAmount=(B.AdjustAmount * -1) - B.CompensationAmount + ISNULL(sabd.Amount,0)  FROM InventoryDetail B ");
                    sbList.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
                    sbList.AppendLine("	LEFT JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WHERE BillID=" + BillID + " AND FromTypeID=9 GROUP BY BillID,InventoryDetailID) sabd ON B.ID = sabd.InventoryDetailID ");
                    sbList.AppendLine("	WHERE B.AdjustAmount < 0 AND B.AdjustAmount * -1 < B.CompensationAmount and B.ID in (" + InventoryDetailID + ")");
                    sbList.AppendLine("	SET @Msg='赔偿失败:【'+@MaterialName+'】盘亏待处理可赔偿数【'+CAST(ISNULL(@CanCompensationAmount,0) AS VARCHAR(100))+'】数量不足';");
                    sbList.AppendLine("	RAISERROR(@Msg,16,1)");
                    sbList.AppendLine("	ROLLBACK TRANSACTION");
                    sbList.AppendLine("	RETURN");
                    sbList.AppendLine("END ");
                }
                #endregion

                return sbList.ToString();
            }
        }

        /// <summary>
        /// Soft-deletes bills that are in CheckStatus 0 or 3 and not already deleted. Their
        /// reservations are released and AssetStatus is restored before IsDel is set. The release
        /// subqueries filter on IsDel = 0, so flagging the bills first would make them skip every
        /// row, and bills in other statuses keep their reservations. Returns a single-row table
        /// with RowNum, the number of headers the final UPDATE marked deleted.
        /// </summary>
        public DataTable DelBill(string ids, Int64 UserID)
        {
            // The ID list is written into the SQL text, so it is reduced to numeric IDs first.
            ids = SafeIdList(ids);
            StringBuilder sbList = new StringBuilder();
            // The four release statements match those in EditBill, with two extra filters: the
            // bill status must be 0 or 3, and IsDel must be 0. These keep a bill that was already
            // deleted from being released twice when it is passed again.
            sbList.AppendLine(@"UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)");
            sbList.AppendLine(@"FROM SH_AssetInOutStockBillDetail a WITH(NOLOCK)");
            sbList.AppendLine(@"INNER JOIN (SELECT a.BillID,b.CheckStatus,a.InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail a WITH(NOLOCK) LEFT JOIN SH_AssetCompensationBill b ON a.BillID = b.ID WHERE a.FromTypeID=1 AND ISNULL(b.IsDel,0)=0 GROUP BY a.BillID,a.InventoryDetailID,b.CheckStatus) sabd ON a.ID = sabd.InventoryDetailID");
            sbList.AppendLine(@"WHERE sabd.BillID in (" + ids + ") AND sabd.CheckStatus in (0,3)");

            sbList.AppendLine(@"UPDATE smb SET smb.FreezeAmount = smb.FreezeAmount-ISNULL(sabd.Amount,0)");
            sbList.AppendLine(@"FROM SH_MaterialBalance smb WITH(NOLOCK)");
            sbList.AppendLine(@"INNER JOIN (SELECT a.BillID,b.CheckStatus,a.InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail a WITH(NOLOCK) LEFT JOIN SH_AssetCompensationBill b ON a.BillID = b.ID WHERE a.FromTypeID=2 AND ISNULL(b.IsDel,0)=0 GROUP BY a.BillID,a.InventoryDetailID,b.CheckStatus) sabd ON smb.ID = sabd.InventoryDetailID");
            sbList.AppendLine(@"WHERE sabd.BillID in (" + ids + ") AND sabd.CheckStatus in (0,3)");

            sbList.AppendLine(@"UPDATE id SET id.CompensationAmount = id.CompensationAmount-ISNULL(sabd.Amount,0)");
            sbList.AppendLine(@"FROM SH_AssetInOutStockBillDetail id WITH(NOLOCK)");
            sbList.AppendLine(@"INNER JOIN (SELECT a.BillID,b.CheckStatus,a.InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail a WITH(NOLOCK) LEFT JOIN SH_AssetCompensationBill b ON a.BillID = b.ID WHERE a.FromTypeID=4 AND ISNULL(b.IsDel,0)=0 GROUP BY a.BillID,a.InventoryDetailID,b.CheckStatus) sabd ON id.ID = sabd.InventoryDetailID");
            sbList.AppendLine(@"WHERE sabd.BillID in (" + ids + ") AND sabd.CheckStatus in (0,3)");

            sbList.AppendLine(@"UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)");
            sbList.AppendLine(@"FROM InventoryDetail a WITH(NOLOCK)");
            sbList.AppendLine(@"INNER JOIN (SELECT a.BillID,b.CheckStatus,a.InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail a WITH(NOLOCK) LEFT JOIN SH_AssetCompensationBill b ON a.BillID = b.ID WHERE a.FromTypeID=9 AND ISNULL(b.IsDel,0)=0 GROUP BY a.BillID,a.InventoryDetailID,b.CheckStatus) sabd ON a.ID = sabd.InventoryDetailID");
            sbList.AppendLine(@"WHERE sabd.BillID in (" + ids + ") AND sabd.CheckStatus in (0,3)");

            // Balance rows have their AssetStatus restored only for bills that are still deletable
            // (status 0 or 3 and not deleted).
            sbList.AppendLine(@"UPDATE a SET a.AssetStatus = b.FromTypeID ");
            sbList.AppendLine(@"FROM SH_MaterialBalance a WITH(NOLOCK)");
            sbList.AppendLine(@"INNER JOIN SH_AssetCompensationBillDetail b  WITH(NOLOCK) ON a.RKDetailId = b.RKDetailId");
            sbList.AppendLine(@"LEFT JOIN SH_AssetCompensationBill c  WITH(NOLOCK) ON b.BillID = c.ID");
            sbList.AppendLine(@"WHERE a.MaterialType IN (2,3) AND c.CheckStatus in (0,3) AND ISNULL(c.IsDel,0)=0 AND b.BillID in (" + ids + ")");

            // This UPDATE is the last statement before the SELECT, so @@ROWCOUNT reports how many
            // bills it flagged. IDs that were skipped because of their status are not counted.
            sbList.AppendFormat("update SH_AssetCompensationBill set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus in (0,3) and ID in ({1})", UserID, ids);
            sbList.AppendLine(" select @@ROWCOUNT as RowNum");
            string sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sbList.ToString() + " \nCOMMIT TRANSACTION";

            DataTable dt = new DataTable();
            // Everything runs as one transaction through a Query call, so that the RowNum result
            // set comes back to the caller.
            DataSource.Query(sql, null, dt);
            return dt;
        }

        /// <summary>
        /// 判断是否已提交工作流
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int CheckTaskSubmitted(Int64 ID)
        {
            // Returns 1 when the bill is in CheckStatus 2 and already has an ErpProcessTaskID, and
            // 0 otherwise, including when the ID does not exist.
            DataTable dt = new DataTable();
            string sql = " SELECT 1 FROM SH_AssetCompensationBill  WITH (NOLOCK) WHERE CheckStatus =2 AND ErpProcessTaskID IS NOT NULL AND  ID=@ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 64, ID);
            DataSource.Query(sql, pl, dt);

            if (dt.Rows.Count > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 更新工作流审批状态及任务ID
        /// </summary>
        /// <param name="CheckStatus"></param>
        /// <param name="TaskID"></param>
        /// <param name="CompensationID"></param>
        /// <param name="DBID"></param>
        /// <returns></returns>
        public ReturnCode UpdatePlanTaskStatus(int CheckStatus, string TaskID, string CompensationID, string DBID)
        {
            // Applies a workflow status change on the database chosen by DBID. Its stored
            // connection string is decrypted before use. CheckStatus 2 records the submission and
            // its task ID, and 1 approves the bill and deducts stock. Any other value only sets
            // the status, and 4 or 5 also release the reservations. Each path increments KeyLock,
            // which invalidates pages still holding the old lock value.
            string connStr = (new WyglClass.StoreHouseNew.Inventory()).QuerySubHouseConnStr(DBID);
            ReturnCode Rc = new ReturnCode();
            SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(connStr));

            string sql = "";
            //提交
            if (CheckStatus == 2)
            {
                // 赔偿提交工作流时，判断工作流ID是否有值，且和新值不一样时则判定该流程不能重复提交
                string proc_id_sql = "SELECT ErpProcessTaskID FROM SH_AssetCompensationBill WITH(NOLOCK) WHERE ISNULL(ErpProcessTaskID,0) > 1 AND ErpProcessTaskID != @TaskID AND ID = @CompensationID";
                // A bill that already has a task ID greater than 1 that differs from the incoming
                // one is rejected as a duplicate submission. Submitting again with the same TaskID
                // passes, because the query excludes equal IDs.
                ParameterList param_proc = new ParameterList();
                param_proc.addParameter("@CompensationID", CompensationID);
                param_proc.addParameter("@TaskID", TaskID);
                DataTable dt_proc_check = new DataTable();
                DataSource.Query(conn, proc_id_sql, param_proc, dt_proc_check);
                if (dt_proc_check != null && dt_proc_check.Rows.Count > 0)
                {
                    Rc.Code = -100;
                    Rc.Summary = "赔偿流程已提交，请勿重复提交，TaskID:"+PublicFuction.CNullToStr(dt_proc_check.Rows[0]["ErpProcessTaskID"]);
                    return Rc;
                }

                // The submission writes the status, the task ID and the submit time in one update.
                sql = " UPDATE SH_AssetCompensationBill SET CheckStatus = @CheckStatus,ErpProcessTaskID = @TaskID,SubmitDate=GETDATE(),KeyLock=KeyLock + 1 WHERE ID = @CompensationID";
            }
            //审核通过
            else if (CheckStatus == 1)
            {
                sql = " UPDATE SH_AssetCompensationBill SET CheckStatus = @CheckStatus,CheckDate=GETDATE(),KeyLock=KeyLock + 1 WHERE ID = @CompensationID";

                #region 扣减仓库物资数量
                // On approval, this bill's summed amounts for FromTypeID 2, 4 and 9, grouped by
                // RKDetailID, are subtracted from both Amount and FreezeAmount of the matching
                // balance rows. Each result is clamped at 0. For example, Amount 3 minus a claim
                // of 5 gives 0, not -2. FromTypeID 1 lines are not summed here.
                sql += @"
                    UPDATE smb SET smb.Amount = CASE WHEN smb.Amount-ISNULL(sabd.Amount,0) > 0 THEN smb.Amount-ISNULL(sabd.Amount,0) ELSE 0 END,
                    smb.FreezeAmount = CASE WHEN smb.FreezeAmount-ISNULL(sabd.Amount,0) > 0 THEN smb.FreezeAmount-ISNULL(sabd.Amount,0) ELSE 0 END
                    FROM SH_MaterialBalance smb WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,RKDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID IN(2,4,9) GROUP BY BillID,RKDetailID) sabd ON smb.RKDetailID = sabd.RKDetailID
                    WHERE sabd.BillID=@CompensationID";

                //更新资产为已赔偿
                sql += @"
                    UPDATE a SET a.AssetStatus = 10 
                    FROM SH_MaterialBalance a WITH(NOLOCK)
                    INNER JOIN SH_AssetCompensationBillDetail b  WITH(NOLOCK) ON a.RKDetailId = b.RKDetailId
                    WHERE a.MaterialType IN (2,3) AND b.BillID=@CompensationID";
                #endregion
            }
            //其他情况
            else
            {
                // Statuses other than 1 and 2 take this path, and 4 and 5 add the release
                // statements below to it.
                sql = " UPDATE SH_AssetCompensationBill SET CheckStatus = @CheckStatus,KeyLock=KeyLock + 1 WHERE ID = @CompensationID";
            }

            //驳回
            if (CheckStatus == 4 || CheckStatus == 5)
            {
                // Rejection releases the same four kinds of reservation that EditBill releases and
                // restores AssetStatus. The detail rows stay, so a later save through EditBill
                // releases from them again before re-reserving.
                sql += @"
                    UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM SH_AssetInOutStockBillDetail a WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=1 GROUP BY BillID,InventoryDetailID) sabd ON a.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@CompensationID";

                sql += @"
                    UPDATE smb SET smb.FreezeAmount = smb.FreezeAmount-ISNULL(sabd.Amount,0)
                    FROM SH_MaterialBalance smb WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=2 GROUP BY BillID,InventoryDetailID) sabd ON smb.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@CompensationID";

                sql += @"
                    UPDATE id SET id.CompensationAmount = id.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM SH_AssetInOutStockBillDetail id WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=4 GROUP BY BillID,InventoryDetailID) sabd ON id.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@CompensationID";

                sql += @"
                    UPDATE a SET a.CompensationAmount = a.CompensationAmount-ISNULL(sabd.Amount,0)
                    FROM InventoryDetail a WITH(NOLOCK)
                    INNER JOIN (SELECT BillID,InventoryDetailID,SUM(Amount) AS Amount FROM SH_AssetCompensationBillDetail  WITH(NOLOCK) WHERE FromTypeID=9 GROUP BY BillID,InventoryDetailID) sabd ON a.ID = sabd.InventoryDetailID
                    WHERE sabd.BillID=@CompensationID";

                sql += @"
                    UPDATE a SET a.AssetStatus = b.FromTypeID 
	                FROM SH_MaterialBalance a WITH(NOLOCK)
	                INNER JOIN SH_AssetCompensationBillDetail b  WITH(NOLOCK) ON a.RKDetailId = b.RKDetailId
	                WHERE a.MaterialType IN (2,3) AND b.BillID=@CompensationID";
            }

            // CheckStatus is bound as text, and CompensationID and TaskID are bound as the strings
            // received. The same parameter list serves whichever statements were assembled above.
            ParameterList param = new ParameterList();
            param.addParameter("@CheckStatus", CheckStatus.ToString());
            param.addParameter("@TaskID", TaskID);
            param.addParameter("@CompensationID", CompensationID);
            // Unlike AddBill and EditBill, these statements are not wrapped in an explicit
            // transaction here.
            Rc = DataSource.Execute(conn, sql, param);

            return Rc;
        }
    }
}
