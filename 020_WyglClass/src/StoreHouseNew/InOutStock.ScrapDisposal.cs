/*
 * Builds and runs T-SQL batches that save, edit and approve scrap-disposal bills in
 * SH_AssetInOutStockBill and their detail rows in SH_AssetInOutStockBillDetail. SaveBFCLBillStock
 * sends a bill with an ID to EditBFCLBillStock and one without to AddBFCLBillStock. Both wrap
 * their statements in one XACT_ABORT transaction and use BFCLListSqlFormat to insert the detail
 * rows. That helper also raises BackAmount on each source detail row and aborts when a source row
 * would be over-consumed. BackBillCheck and BFCLBillCheck apply an approval result: rejection
 * subtracts the bill's quantities from the source rows' BackAmount again, and approval changes
 * quantities in SH_MaterialBalance. BackAmount is therefore shared state: saving reserves it, and
 * rejecting or editing releases it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using WyglClass.StoreHouseNew.Entity;
namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 出入库操作
    /// </summary>
    public partial class InOutStock
    {

        #region 单据审核

        /// <summary>
        /// 回退单据的审核
        /// </summary>
        /// <param name="ID">单据ID</param>
        /// <param name="CheckStatus">审核状态</param>
        /// <param name="Operator">操作人</param>
        /// <returns></returns>
        public ReturnCode BackBillCheck(long ID, int CheckStatus, long Operator)
        {
            // Overwritten by DataSource.Query below; this instance is only returned as-is if
            // nothing reassigns it.
            ReturnCode returnCode = new ReturnCode();
            string sql = "";
            // Only approval (1) also stamps InOutStockDate. The CheckStatus=0 condition lets the
            // update hit only a still-pending bill, so a repeated or concurrent review changes no
            // row.
            if (CheckStatus == 1)//审核通过
            {
                sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,UpdateDate=GETDATE(),UpdateUserID=@UpdateUserID,InOutStockDate=GETDATE() where ID=@ID AND CheckStatus=0 \n";
            }
            else
            {
                sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,UpdateDate=GETDATE(),UpdateUserID=@UpdateUserID where ID=@ID AND CheckStatus=0 \n";
            }
            // @@ROWCOUNT refers to the update just above. Zero rows means the bill was missing or
            // no longer pending, and the ELSE branch selects -1, which becomes Code -100 further
            // down.
            sql += "IF @@ROWCOUNT > 0 \n";
            sql += "BEGIN \n";
            if (CheckStatus == 1)
            {
                // C is this bill's detail and B is the row C came from; grouping by B.FromDetailID
                // goes one link further up, to the value matched against
                // SH_MaterialBalance.RKDetailId. Example: two rows of this bill returning 2 and 3,
                // whose source rows both point to detail 10, give one temp row (10, 5). That
                // balance row's Amount grows by 5, Balance is recomputed as the new Amount ×
                // Price, and AssetStatus becomes 2.
                sql += "DECLARE  @tempTable table (FromDetailID bigint,Amount decimal(18,4)) \r\n                          INSERT INTO @tempTable (FromDetailID,Amount)\r\n                          SELECT B.FromDetailID,SUM(C.MinUnitAmount) AS Amount\r\n                          FROM  SH_AssetInOutStockBillDetail B \r\n                          INNER JOIN SH_AssetInOutStockBillDetail C ON B.ID=C.FromDetailID --归还\r\n                          WHERE C.BillID=@ID\r\n                          GROUP BY B.FromDetailID\r\n\r\n                          UPDATE A\r\n                          SET Amount=(A.Amount+temp.Amount),Balance=(A.Amount+temp.Amount)*A.Price, AssetStatus=2,UpdateDate=GETDATE(),UpdateUserID=@UpdateUserID\r\n                          FROM SH_MaterialBalance A\r\n                          INNER JOIN @tempTable temp ON A.RKDetailId=temp.FromDetailID";
                // Runs only on approval: every detail row of this bill has its own MinUnitAmount
                // taken off its BuyUnInStockAmount.
                sql += "\n UPDATE SH_AssetInOutStockBillDetail SET BuyUnInStockAmount=BuyUnInStockAmount-MinUnitAmount WHERE BillID=@ID";
            }
            else if (CheckStatus == 4)//未通过
            {
                // Rejection releases what saving reserved: this bill's MinUnitAmount is summed per
                // FromDetailID and subtracted from that source row's BackAmount. A status other
                // than 1 or 4 only updates the header.
                sql += "UPDATE  B\r\nSET BackAmount=B.BackAmount-A.MinUnitAmount\r\nFROM (SELECT FromDetailID,SUM(MinUnitAmount) AS MinUnitAmount FROM SH_AssetInOutStockBillDetail WHERE BillID=@ID GROUP BY FromDetailID) A \r\nINNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID";
            }
            // SELECT 1 is the success marker read back from dt.
            sql += "   SELECT 1 \n";
            sql += "END \n";
            sql += "ELSE \n";
            sql += "BEGIN \n";
            sql += "   SELECT -1 \n";
            sql += "END \n";
            // With XACT_ABORT ON, any runtime error rolls back the whole transaction, so the
            // header change and the quantity changes are written together or not at all.
            sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
            DataTable dt = new DataTable();
            ParameterList plist = new ParameterList();
            plist.addParameter("@CheckStatus", CheckStatus.ToString());
            plist.addParameter("@ID", SqlDbType.BigInt, 64, ID);
            plist.addParameter("@UpdateUserID", SqlDbType.BigInt, 64, Operator);
            // Query fills dt with the single-value result set produced by SELECT 1 or SELECT -1.
            returnCode = DataSource.Query(sql, plist, dt);
            // The result row is inspected only when the batch itself reported success.
            if (returnCode.Code > 0)
            {
                if (dt.Rows != null && dt.Rows.Count > 0)
                {
                    // -1 means the guarded header update matched nothing; it is reported as a
                    // stale page instead of success.
                    if (PublicFuction.CNullToInt(dt.Rows[0][0]) == -1)
                    {
                        returnCode.Code = -100;
                        returnCode.Message = "单据审核状态已变更，请刷新页面！";
                    }
                }
            }
            return returnCode;
        }

        #endregion

        #region 保存报废处理单信息

        /// <summary>
        /// A UserID of 0 is treated as an expired login and rejected before any database work. A
        /// positive e.ID means the bill already exists and is edited; anything else creates a new
        /// one.
        /// </summary>
        public ReturnCode SaveBFCLBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            if (SystemUsers.UserID == 0)
            {
                return new ReturnCode() { Code = -100, Summary = "登录状态失效，请退出系统重新登录!" };
            }
            if (e.ID > 0)
            {
                return this.EditBFCLBillStock(e, lst);
            }
            else
            {
                return this.AddBFCLBillStock(e, lst);
            }
        }

        /// <summary>
        /// 新增报废处理单
        /// </summary>
        /// <returns></returns>
        public ReturnCode AddBFCLBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                //处理单据
                string sql = "";
                // The house code must split on '-' into at least two parts, and only the first
                // part is used. Example: "X-Y" gives the number prefix "X-BFCL".
                string StructCode = GetHouseResIDs(e.HouseId);
                if (string.IsNullOrEmpty(StructCode) || StructCode.Split('-').Length < 2)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "请先联系管理员维护项目代码!";
                    return returnCode;
                }
                string[] billresarry = StructCode.Split('-');
                //获取单号
                string billCode = AssetBuy.GetSHBillNoCode(billresarry[0] + "-BFCL", 5);
                if (string.IsNullOrEmpty(billCode))
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "报废处理单号生成失败，请重试!";
                    return returnCode;
                }
                e.BillNo = billCode;
                // The IF NOT EXISTS guard keeps a duplicate generated BillNo from producing a
                // second header; that case falls into the ELSE branch, which rolls back and raises
                // an error. The new header is written with CheckStatus from the parameter list and
                // the current user as both creator and updater.
                sql += "IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WHERE BillNo=@BillNo)\r\nBEGIN\r\n  INSERT INTO SH_AssetInOutStockBill(\r\n\t\t\t        Title,\r\n                    BillNo,\r\n                    InOutStockDate,\r\n                    ApplyDeptId,\r\n                    OutDeptCheckName,\r\n                    OutDeptCheckAccount,\r\n                    BuyManager,\r\n                    BuyManagerAccount,\r\n                    FinancialName,\r\n                    FinancialAccount,\r\n                    ReceptionTime,\r\n                    FromBuyBillId,\r\n                    FromBillNo,\r\n                    StoreHouseId,\r\n                    AssetBelong,\r\n                    InDeptCheckName,\r\n                    InDeptCheckAccount,\r\n                    BuyerName,\r\n                    BuyerAccount,\r\n                    AssetManageName,\r\n                    AssetManageAccount,\r\n                    CompanyLeader,\r\n                    CompanyLeaderAccount,\r\n                    CompanyId,\r\n                    HouseId,\r\n                    HouseType,\r\n                    IsContainFixedAsset,\r\n                    IsContainFinancialAccountAsset,\r\n                    InDeptAssetManager,\r\n                    InDeptAssetManagerAccount,\r\n                    TechName,\r\n                    TechAccount,\r\n                    DeptReceiveName,\r\n                    DeptReceiverAccount,\r\n                    ChiefAssetManager,\r\n                    ChiefAssetManagerAccount,\r\n                    PropertyCenterManager,\r\n                    PropertyCenterManagerAccount,\r\n                    BusType,        \r\n                    FileID,\r\n                    CheckStatus,\r\n                    CreateUserID,\r\n                    CreateDate,\r\n                    UpdateUserID,\r\n                    UpdateDate,\r\n                    PropertyManagement,\r\n                    PropertyManagementName,\r\n                    PropertyManagementLeader,\r\n                    PropertyManagementLeaderName\r\n                    )\r\n                    VALUES(\r\n                    @Title,\r\n                    @BillNo,\r\n                    @InOutStockDate,\r\n                    @ApplyDeptId,\r\n                    @OutDeptCheckName,\r\n                    @OutDeptCheckAccount,\r\n                    @BuyManager,\r\n                    @BuyManagerAccount,\r\n                    @FinancialName,\r\n                    @FinancialAccount,\r\n                    @ReceptionTime,\r\n                    @FromBuyBillId,\r\n                    @FromBillNo,\r\n                    @StoreHouseId,\r\n                    @AssetBelong,\r\n                    @InDeptCheckName,\r\n                    @InDeptCheckAccount,\r\n                    @BuyerName,\r\n                    @BuyerAccount,\r\n                    @AssetManageName,\r\n                    @AssetManageAccount,\r\n                    @CompanyLeader,\r\n                    @CompanyLeaderAccount,\r\n                    @CompanyId,\r\n                    @HouseId,\r\n                    @HouseType,\r\n                    @IsContainFixedAsset,\r\n                    @IsContainFinancialAccountAsset,\r\n                    @InDeptAssetManager,\r\n                    @InDeptAssetManagerAccount,\r\n                    @TechName,\r\n                    @TechAccount,\r\n                    @DeptReceiveName,\r\n                    @DeptReceiverAccount,\r\n                    @ChiefAssetManager,\r\n                    @ChiefAssetManagerAccount,\r\n                    @PropertyCenterManager,\r\n                    @PropertyCenterManagerAccount,\r\n                    @BusType,        \r\n                    @FileID,\r\n                    @CheckStatus,\r\n                    @CurrentUserID,\r\n                    GETDATE(),\r\n                    @CurrentUserID,\r\n                    GETDATE(),\r\n                    @PropertyManagement,\r\n                    @PropertyManagementName,\r\n                    @PropertyManagementLeader,\r\n                    @PropertyManagementLeaderName\r\n                    )";
                // The new ID is looked up by the unique BillNo. The variable's name, not its
                // value, is passed to BFCLListSqlFormat, so every generated detail insert
                // references @BillID inside the same batch.
                sql += "\n DECLARE @BillID varchar(50) \n";
                sql += " SELECT @BillID=ID FROM SH_AssetInOutStockBill WITH (NOLOCK) where BillNo=@BillNo \n";
                //明细处理
                sql += this.BFCLListSqlFormat(lst, "@BillID");
                sql += "END\r\nELSE\r\n     BEGIN\r\n        rollback TRANSACTION\r\n\t    RAISERROR('报废处理单号生成失败，请重试!',16,1)\r\n     END";
                ParameterList p = new ParameterList();
                p.addParameter("@Title", e.Title);
                p.addParameter("@BillNo", e.BillNo);
                p.addParameter("@InOutStockDate", e.InOutStockDate);
                p.addParameter("@ApplyDeptId", e.ApplyDeptId);
                p.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                p.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                p.addParameter("@BuyManager", e.BuyManager);
                p.addParameter("@BuyManagerAccount", e.BuyManagerAccount);
                p.addParameter("@FinancialName", e.FinancialName);
                p.addParameter("@FinancialAccount", e.FinancialAccount);
                p.addParameter("@ReceptionTime", e.ReceptionTime);
                p.addParameter("@FromBuyBillId", e.FromBuyBillId);
                p.addParameter("@FromBillNo", e.FromBillNo);
                p.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                p.addParameter("@AssetBelong", e.AssetBelong.ToString());
                p.addParameter("@InDeptCheckName", e.InDeptCheckName);
                p.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                p.addParameter("@BuyerName", e.BuyerName);
                p.addParameter("@BuyerAccount", e.BuyerAccount);
                p.addParameter("@AssetManageName", e.AssetManageName);
                p.addParameter("@AssetManageAccount", e.AssetManageAccount);
                p.addParameter("@CompanyLeader", e.CompanyLeader);
                p.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                p.addParameter("@CompanyId", e.CompanyId);
                p.addParameter("@HouseId", e.HouseId);
                p.addParameter("@HouseType", e.HouseType.ToString());
                p.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                p.addParameter("@IsContainFinancialAccountAsset", e.IsContainFinancialAccountAsset.ToString());
                p.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                p.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                p.addParameter("@TechName", e.TechName);
                p.addParameter("@TechAccount", e.TechAccount);
                p.addParameter("@DeptReceiveName", e.DeptReceiveName);
                p.addParameter("@DeptReceiverAccount", e.DeptReceiverAccount);
                p.addParameter("@ChiefAssetManager", e.ChiefAssetManager);
                p.addParameter("@ChiefAssetManagerAccount", e.ChiefAssetManagerAccount);
                p.addParameter("@PropertyCenterManager",e.PropertyCenterManager);
                p.addParameter("@PropertyCenterManagerAccount",e.PropertyCenterManagerAccount);
                p.addParameter("@BusType", e.BusType);
                p.addParameter("@FileID", e.FileID.ToString());
                // New bills always start as pending (0), which is the state the CheckStatus=0
                // guard in BackBillCheck requires.
                p.addParameter("@CheckStatus", "0");//待审核
                p.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                p.addParameter("@PropertyManagement",e.PropertyManagement);
                p.addParameter("@PropertyManagementName",e.PropertyManagementName);
                p.addParameter("@PropertyManagementLeader",e.PropertyManagementLeader);
                p.addParameter("@PropertyManagementLeaderName",e.PropertyManagementLeaderName);
                // Wrapped in one XACT_ABORT transaction so that the RAISERROR/ROLLBACK paths in
                // this batch and in the detail SQL undo the header insert as well.
                sql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                // Exceptions thrown while building or running the batch are caught below and
                // returned as Code -1 with the exception message.
                returnCode = DataSource.Execute(sql, p);          
                return returnCode;
            }
            catch (Exception ex)
            {
                returnCode.Code = -1;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
        }

        /// <summary>
        /// 修改报废处理单
        /// </summary>
        /// <returns></returns>
        public ReturnCode EditBFCLBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                //处理单据
                string sql = "";
                // Only these header fields change on edit; BillNo, house, storehouse, dates,
                // BusType and CheckStatus keep their stored values.
                sql += @" UPDATE SH_AssetInOutStockBill SET 
                    Title=@Title,
                    OutDeptCheckName=@OutDeptCheckName,
                    OutDeptCheckAccount=@OutDeptCheckAccount,
                    BuyManager=@BuyManager,
                    BuyManagerAccount=@BuyManagerAccount,
                    FinancialName=@FinancialName,
                    FinancialAccount=@FinancialAccount,
                    InDeptCheckName=@InDeptCheckName,
                    InDeptCheckAccount=@InDeptCheckAccount,
                    BuyerName=@BuyerName,
                    BuyerAccount=@BuyerAccount,
                    AssetManageName=@AssetManageName,
                    AssetManageAccount=@AssetManageAccount,
                    CompanyLeader=@CompanyLeader,
                    CompanyLeaderAccount=@CompanyLeaderAccount,
                    IsContainFixedAsset=@IsContainFixedAsset,
                    IsContainFinancialAccountAsset=@IsContainFinancialAccountAsset,
                    InDeptAssetManager=@InDeptAssetManager,
                    InDeptAssetManagerAccount=@InDeptAssetManagerAccount,
                    TechName=@TechName,
                    TechAccount=@TechAccount,
                    DeptReceiveName=@DeptReceiveName,
                    DeptReceiverAccount=@DeptReceiverAccount,
                    ChiefAssetManager=@ChiefAssetManager,
                    ChiefAssetManagerAccount=@ChiefAssetManagerAccount,
                    PropertyCenterManager=@PropertyCenterManager,
                    PropertyCenterManagerAccount=@PropertyCenterManagerAccount,
                    UpdateUserID=@CurrentUserID,
                    UpdateDate=GETDATE(),
                    PropertyManagement = @PropertyManagement,
                    PropertyManagementName = @PropertyManagementName,
                    PropertyManagementLeader = @PropertyManagementLeader,
                    PropertyManagementLeaderName = @PropertyManagementLeaderName
                    WHERE ID=@BillID";
                // Before the details are replaced, the reservations of the current rows are
                // released: their MinUnitAmount is summed per FromDetailID and subtracted from the
                // source rows' BackAmount. This must run before the DELETE, which removes the rows
                // it reads. Example: an old row reserving 3 on source 10, replaced by a new row
                // reserving 5, moves that BackAmount by -3 and then +5, net +2.
                sql += "\n\r\nUPDATE  B\r\nSET BackAmount=B.BackAmount-A.Amount\r\nFROM (SELECT FromDetailID,SUM(MinUnitAmount) AS Amount FROM SH_AssetInOutStockBillDetail WHERE BillID=@BillID GROUP BY FromDetailID) A \r\nINNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID ";
                sql += "\n DELETE SH_AssetInOutStockBillDetail WHERE BillID=@BillID;\n";
                // Here the bill ID goes in as numeric text rather than as a variable name, because
                // the bill already exists.
                sql += this.BFCLListSqlFormat(lst, e.ID.ToString());
                ParameterList p = new ParameterList();
                // @BillID is a bigint parameter here, unlike the varchar variable declared inside
                // the batch in AddBFCLBillStock.
                p.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                p.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                p.addParameter("@Title", e.Title);
                p.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                p.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                p.addParameter("@BuyManager", e.BuyManager);
                p.addParameter("@BuyManagerAccount", e.BuyManagerAccount);
                p.addParameter("@FinancialName", e.FinancialName);
                p.addParameter("@FinancialAccount", e.FinancialAccount);
                p.addParameter("@InDeptCheckName", e.InDeptCheckName);
                p.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                p.addParameter("@BuyerName", e.BuyerName);
                p.addParameter("@BuyerAccount", e.BuyerAccount);
                p.addParameter("@AssetManageName", e.AssetManageName);
                p.addParameter("@AssetManageAccount", e.AssetManageAccount);
                p.addParameter("@CompanyLeader", e.CompanyLeader);
                p.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                p.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                p.addParameter("@IsContainFinancialAccountAsset", e.IsContainFinancialAccountAsset.ToString());
                p.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                p.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                p.addParameter("@TechName", e.TechName);
                p.addParameter("@TechAccount", e.TechAccount);
                p.addParameter("@DeptReceiveName", e.DeptReceiveName);
                p.addParameter("@DeptReceiverAccount", e.DeptReceiverAccount);
                p.addParameter("@ChiefAssetManager", e.ChiefAssetManager);
                p.addParameter("@ChiefAssetManagerAccount", e.ChiefAssetManagerAccount);
                p.addParameter("@PropertyCenterManager",e.PropertyCenterManager);
                p.addParameter("@PropertyCenterManagerAccount",e.PropertyCenterManagerAccount);
                p.addParameter("@PropertyManagement",e.PropertyManagement);
                p.addParameter("@PropertyManagementName",e.PropertyManagementName);
                p.addParameter("@PropertyManagementLeader",e.PropertyManagementLeader);
                p.addParameter("@PropertyManagementLeaderName",e.PropertyManagementLeaderName);
                // Same transaction wrapping as the add path, so a failed over-consumption check
                // also undoes the release, delete and header update above it.
                sql =  @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + sql + @" 
COMMIT TRANSACTION";
                returnCode = DataSource.Execute(sql, p);
                return returnCode;
            }
            catch (Exception ex)
            {
                returnCode.Code = -1;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            // Doubles single quotes so a text value can sit inside '...' literals in the generated
            // SQL. Convert.ToString returns an empty string for null, so a null field is written
            // as ''.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 将报废处理明细格式化
        /// </summary>
        /// <param name="list"></param>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public string BFCLListSqlFormat(List<AssetInOutStockBillDetailE> list, string BillID)
        {
            // Three parts are built and concatenated in order: one multi-row INSERT, one
            // BackAmount update per item, then a check that no source row is over-consumed.
            StringBuilder sql = new StringBuilder();
            StringBuilder detailsql = new StringBuilder();
            StringBuilder updateTableSql = new StringBuilder();
            // Comma-separated FromDetailIDs used in both IN clauses of the check; repeated IDs are
            // harmless there.
            string idlist = "";
            // An empty list yields no SQL at all, so no INSERT without VALUES and no empty IN ()
            // are produced, and no check runs.
            if (list.Count == 0 ) { return ""; }
            // The column order here must match, position by position, the values appended for each
            // row below.
            detailsql.AppendLine("insert into SH_AssetInOutStockBillDetail(BillID,MaterialCode,MaterialID,AssetClass,AssetCode,NCCode,Brand,Spec,Model,MinUnitAmount,StockPrice,StockAmount,TotalMoney,FromDetailID,Remark,UsedTo,UsePlace,Invoice,RKDate,FromBillNo,UseTime,HasUseTime,ProductionDate,Warranty,BFReason,BuyUnInStockAmount,HandleType,HandleMony) values");
            int i = 0;
             foreach (AssetInOutStockBillDetailE f in list)
             {
                // The first row is written without a leading comma and every later row with one,
                // so together they form a single VALUES list.
                if (i == 0)
                {
                    idlist += f.FromDetailID;
                    // BillID is spliced in unquoted, so it must be either a SQL variable name or a
                    // number. Numeric fields go in unquoted and text fields go through
                    // EscapeSqlText.
                    detailsql.AppendLine("(" + BillID + ",'" + EscapeSqlText(f.MaterialCode) + "'," + f.MaterialID + "," + f.AssetClass + ",'" + EscapeSqlText(f.AssetCode) + "','" + EscapeSqlText(f.NCCode) + "','" + EscapeSqlText(f.Brand) + "','" + EscapeSqlText(f.Spec) + "','" + EscapeSqlText(f.Model) + "'," + f.MinUnitAmount + "," + f.StockPrice + "," + f.StockAmount + "," + f.TotalMoney + "," + f.FromDetailID + ",'" + EscapeSqlText(f.Remark) + "','" + EscapeSqlText(f.UsedTo) + "','" + EscapeSqlText(f.UsePlace) + "','" + EscapeSqlText(f.Invoice) + "','" + EscapeSqlText(PublicFuction.CNullToStr(f.RKDate)) + "','" + EscapeSqlText(f.FromBillNo) + "','" + EscapeSqlText(f.UseTime) + "','" + EscapeSqlText(f.HasUseTime) + "','" + EscapeSqlText(f.ProductionDate) + "','" + EscapeSqlText(f.Warranty) + "','" + EscapeSqlText(f.BFReason) + "'," + f.BuyUnInStockAmount + "," + f.HandleType + "," + f.HandleMony + ")");
                }
                else
                {
                    idlist += ","+f.FromDetailID;
                    detailsql.AppendLine(",(" + BillID + ",'" + EscapeSqlText(f.MaterialCode) + "'," + f.MaterialID + "," + f.AssetClass + ",'" + EscapeSqlText(f.AssetCode) + "','" + EscapeSqlText(f.NCCode) + "','" + EscapeSqlText(f.Brand) + "','" + EscapeSqlText(f.Spec) + "','" + EscapeSqlText(f.Model) + "'," + f.MinUnitAmount + "," + f.StockPrice + "," + f.StockAmount + "," + f.TotalMoney + "," + f.FromDetailID + ",'" + EscapeSqlText(f.Remark) + "','" + EscapeSqlText(f.UsedTo) + "','" + EscapeSqlText(f.UsePlace) + "','" + EscapeSqlText(f.Invoice) + "','" + EscapeSqlText(PublicFuction.CNullToStr(f.RKDate)) + "','" + EscapeSqlText(f.FromBillNo) + "','" + EscapeSqlText(f.UseTime) + "','" + EscapeSqlText(f.HasUseTime) + "','" + EscapeSqlText(f.ProductionDate) + "','" + EscapeSqlText(f.Warranty) + "','" + EscapeSqlText(f.BFReason) + "'," + f.BuyUnInStockAmount + "," + f.HandleType + "," + f.HandleMony + ")");
                }
                i += 1;
                // One update per item. Items sharing a FromDetailID each add their own amount, so
                // the source row's BackAmount grows by their total.
                updateTableSql.AppendLine("update SH_AssetInOutStockBillDetail set BackAmount=BackAmount+" + f.MinUnitAmount + " where ID=" + f.FromDetailID);
             }

             sql.AppendLine(detailsql.ToString());
             sql.AppendLine(updateTableSql.ToString());
             // Runs after all inserts and updates, so it sees the new totals. Example: a source
             // row with MinUnitAmount 10, CompensationAmount 2 and BackAmount 6 receives 3 more;
             // since 10 < 9 + 2, the batch fails.
             sql.AppendLine("IF Exists(SELECT 1 FROM SH_AssetInOutStockBillDetail where (MinUnitAmount<BackAmount + CompensationAmount) and ID in (" + idlist + "))");
             sql.AppendLine("BEGIN");
             sql.AppendLine("	DECLARE @MaterialName VARCHAR(200)");
             sql.AppendLine("	DECLARE @Msg VARCHAR(200)");
             // Only the first offending material is named in the message, even when several rows
             // exceed their limit.
             sql.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName FROM SH_AssetInOutStockBillDetail B ");
             sql.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
             sql.AppendLine("	WHERE (B.MinUnitAmount<B.BackAmount+B.CompensationAmount) and B.ID in (" + idlist + ")");
             sql.AppendLine("	SET @Msg='处理失败:【'+@MaterialName+'】报废处理数量大于可报废数量';");
             // The severity-16 error, the ROLLBACK and the RETURN stop the batch, so the caller's
             // trailing COMMIT TRANSACTION is never reached.
             sql.AppendLine("	RAISERROR(@Msg,16,1)");
             sql.AppendLine("	ROLLBACK TRANSACTION");
             sql.AppendLine("	RETURN");
             sql.AppendLine("END");
            return sql.ToString();
        }
        #endregion


        #region   出库 --修改库存余额
        /// <summary>
        /// 报废处理单审核
        /// </summary>
        /// <param name="CheckStatus">审核状态</param>
        /// <param name="BPMIncident">BPM流程ID</param>
        /// <param name="WyglConn">数据库连接</param>
        /// <returns></returns>
        public ReturnCode BFCLBillCheck(int CheckStatus, string BPMIncident, SqlConnection WyglConn)
        {
            // Bills are found by BPM incident and BusType '9601' rather than by ID. There is no
            // pending-status condition, and every matching bill is updated.
            string sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus where BusType='9601' and BPMIncident=@Incident \n";
            if (CheckStatus == 4)//未通过
            {
                // Rejection releases the reserved quantities of all detail rows belonging to the
                // incident's bills, as in BackBillCheck, subtracting per FromDetailID from the
                // source rows' BackAmount.
                sql += "UPDATE  B\r\nSET BackAmount=B.BackAmount-A.MinUnitAmount\r\nFROM (SELECT D.FromDetailID,SUM(D.MinUnitAmount) AS MinUnitAmount FROM SH_AssetInOutStockBillDetail D\r\nLEFT JOIN SH_AssetInOutStockBill C ON D.BillID=C.ID\r\nWHERE C.BusType='9601' and C.BPMIncident=@Incident GROUP BY D.FromDetailID) A \r\nINNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID";
            }
                else if(CheckStatus == 1)//通过
            {
                // Approval sums quantities per source row's FromDetailID, one link further up, to
                // match RKDetailId, and deducts them from SH_MaterialBalance. Amount, FreezeAmount
                // and Balance become 0 when Amount would go negative or MaterialType is 2 or 3;
                // otherwise both amounts drop by the sum. Example: Amount 10, FreezeAmount 4,
                // scrapped 4, type 1 gives Amount 6, FreezeAmount 0 and Balance 6 × Price, with
                // AssetStatus 6.
                sql += @" DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT BFD.FromDetailID,SUM(CLD.MinUnitAmount)
FROM SH_AssetInOutStockBillDetail CLD
INNER JOIN SH_AssetInOutStockBill BFB ON BFB.ID = CLD.BillID
INNER JOIN SH_AssetInOutStockBillDetail BFD ON CLD.FromDetailID = BFD.ID
where BFB.BPMIncident=@Incident and BFB.BusType IN (9601)
group by BFD.FromDetailID

UPDATE A
SET AssetStatus=6,Amount=CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.Amount-B.Amount END,FreezeAmount=CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.FreezeAmount-B.Amount END,Balance=(CASE WHEN A.Amount-B.Amount<0 OR A.MaterialType IN (2,3) THEN 0 ELSE A.Amount-B.Amount END)*A.Price, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            }

            // For a status other than 1 or 4, only the header's CheckStatus is written.
            ParameterList plist = new ParameterList();
            plist.addParameter("@CheckStatus", CheckStatus.ToString());
            plist.addParameter("@Incident", SqlDbType.VarChar, 50, BPMIncident);
            ReturnCode rc = new ReturnCode();
            // A supplied connection runs the batch on it, so it can share the caller's connection;
            // otherwise DataSource uses its default. This batch carries no transaction wrapper of
            // its own.
            if (WyglConn != null)
            {
                rc = DataSource.Execute(WyglConn,sql, plist);
            }
            else
            {
                rc = DataSource.Execute(sql, plist);
            }
            return rc;
        }
        #endregion
    }
}
