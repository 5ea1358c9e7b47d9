/*
 * Builds and runs T-SQL batches that create and edit scrap bills and return bills in
 * SH_AssetInOutStockBill and its detail table, and that soft-delete return bills. Both add methods
 * resolve a project code from the house and request a new bill number with a type suffix. They
 * then build a header insert guarded by a bill-number existence check, append detail SQL from
 * helper methods, and run everything as one XACT_ABORT transaction through a single
 * DataSource.Execute call. Edit methods first undo what the existing detail rows did to other rows
 * (freeze amounts or returned amounts), delete those details, and re-add them from the new list.
 * Exceptions are turned into a ReturnCode with Code -1 and the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using WyglClass.StoreHouseNew.Entity;
using Newtonsoft.Json.Linq;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        #region 资产报废单
        /// <summary>
        /// Inserts a new scrap bill header and its detail rows in one transaction. e.BillNo is
        /// overwritten with a freshly generated number. The result is whatever Execute reports, or
        /// Code -1 with a message when validation, numbering or list processing fails before
        /// execution.
        /// </summary>
        public ReturnCode AddBFBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode Ret = new ReturnCode();
            try
            {
                string strSql = "";

                // The project code must contain at least one '-'. Its first segment becomes the
                // bill-number prefix: for example "P1-X" splits into ["P1","X"], which gives the
                // prefix "P1-ZCBF".
                string projCode = GetHouseResIDs(e.HouseId, null);
                if (string.IsNullOrEmpty(projCode) || projCode.Split('-').Length < 2)
                {
                    Ret.Code = -1;
                    Ret.Summary = "请先联系管理员维护项目代码!";
                    return Ret;
                }
                string[] proCodeArr = projCode.Split('-');
                // If no number comes back, the method returns before any SQL is built, so nothing
                // is written.
                var billNo = AssetBuy.GetSHBillNoCode(proCodeArr[0] + "-ZCBF", 5, null);
                if (string.IsNullOrEmpty(billNo))
                {
                    Ret.Code = -1;
                    Ret.Summary = "报废单号生成失败，请重试!";
                    return Ret;
                }
                // The generated number is written into the caller's entity, so the caller sees it
                // even if the insert later fails.
                e.BillNo = billNo;
                // The IF NOT EXISTS block stays open through the detail SQL appended below and
                // closes at the END added after it. The header and all details are therefore
                // skipped together when the number is already taken, and the ELSE branch rolls
                // back and raises an error instead.
                strSql = @"IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetInOutStockBill(
			        BillNo,
                    Title,
                    CompanyId,
                    AssetBelong,
                    BuyerName,
                    BuyerAccount,
                    CompanyLeader,
                    CompanyLeaderAccount,
                    BusType,
                    StoreHouseId,
                    OutDeptCheckName,
                    OutDeptCheckAccount,
                    BuyManager,
                    BuyManagerAccount,
                    TechName,
                    TechAccount,
                    FinancialName,
                    FinancialAccount,
                    InOutStockDate,
                    HouseId,
                    HouseType,
                    IsContainFixedAsset,
                    IsContainFinancialAccountAsset,
                    ApplyUserAccount,
                    ApplyUserName,
                    ApplyDeptId,
                    FileID,
                    CheckStatus,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate,
                    PropertyManagementLeader,
                    PropertyManagementLeaderName,
                    ChiefAssetManager,
                    ChiefAssetManagerAccount,
                    PropertyCenterManager,
                    PropertyCenterManagerAccount,
                    PropertyManagement,
                    PropertyManagementName,
                    PropertyCompanyManager,
                    PropertyCompanyManagerAccount,
                    PropertyCompanyLeader,
                    PropertyCompanyLeaderAccount,
                    PurchaseInquirer,
                    PurchaseInquirerAccount
                    )
                    VALUES(
                    @BillNo,
                    @Title,
                    @CompanyId,
                    @AssetBelong,
                    @BuyerName,
                    @BuyerAccount,
                    @CompanyLeader,
                    @CompanyLeaderAccount,
                    @BusType,
                    @StoreHouseId,
                    @OutDeptCheckName,
                    @OutDeptCheckAccount,
                    @BuyManager,
                    @BuyManagerAccount,
                    @TechName,
                    @TechAccount,
                    @FinancialName,
                    @FinancialAccount,
                    @InOutStockDate,
                    @HouseId,
                    @HouseType,
                    @IsContainFixedAsset,
                    @IsContainFinancialAccountAsset,
                    @ApplyUserAccount,
                    @ApplyUserName,
                    @ApplyDeptId,
                    @FileID,
                    @CheckStatus,                   
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE(),
                    @PropertyManagementLeader,
                    @PropertyManagementLeaderName,
                    @ChiefAssetManager,
                    @ChiefAssetManagerAccount,
                    @PropertyCenterManager,
                    @PropertyCenterManagerAccount,
                    @PropertyManagement,
                    @PropertyManagementName,
                    @PropertyCompanyManager,
                    @PropertyCompanyManagerAccount,
                    @PropertyCompanyLeader,
                    @PropertyCompanyLeaderAccount,
                    @PurchaseInquirer,
                    @PurchaseInquirerAccount
                    )";
                // The new header's ID is read back by BillNo into a variable named @BillID,
                // because the detail SQL below refers to that exact name.
                strSql += "\n DECLARE @BillID varchar(50) \n";
                strSql += " SELECT @BillID=ID FROM SH_AssetInOutStockBill WITH (NOLOCK) where BillNo=@BillNo \n";
                string msg = "";
                // Passing bill ID 0 marks this as a bill that does not exist yet. The helper may
                // return a replacement list and reports problems through msg. A non-empty msg is
                // thrown so the catch turns it into Code -1 before any SQL runs.
                lst = OutBillListDeal(lst, e.StoreHouseId, 0, out msg, 1);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);
                // The literal text "@BillID" is passed so the generated detail rows use the
                // variable declared above rather than a fixed number.
                strSql += OutListSqlFormat(lst, "@BillID", 3);

                // This closes the IF NOT EXISTS block. The ELSE branch rolls back the transaction
                // opened by the prefix added below and raises the numbering error.
                strSql += @"END
ELSE
     BEGIN
        rollback TRANSACTION
	    RAISERROR('报废单号生成失败，请重试!',16,1)
     END";

                // Every placeholder in the insert needs a matching parameter here. New bills
                // always start with CheckStatus "0", the status that DeleteBackBill and
                // ReturnAmountBack filter on.
                ParameterList m_param = new ParameterList();
                m_param.addParameter("@BillNo", e.BillNo);
                m_param.addParameter("@Title", e.Title);
                m_param.addParameter("@CompanyId", e.CompanyId);
                m_param.addParameter("@AssetBelong", SqlDbType.Int, 32, e.AssetBelong);
                m_param.addParameter("@BuyerName", e.BuyerName);
                m_param.addParameter("@BuyerAccount", e.BuyerAccount);
                m_param.addParameter("@CompanyLeader", e.CompanyLeader);
                m_param.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                m_param.addParameter("@BusType", e.BusType);
                m_param.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                m_param.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                m_param.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                m_param.addParameter("@BuyManager", e.BuyManager);
                m_param.addParameter("@BuyManagerAccount", e.BuyManagerAccount);
                m_param.addParameter("@TechName", e.TechName);
                m_param.addParameter("@TechAccount", e.TechAccount);
                m_param.addParameter("@FinancialName", e.FinancialName);
                m_param.addParameter("@FinancialAccount", e.FinancialAccount);
                m_param.addParameter("@InOutStockDate", e.InOutStockDate);
                m_param.addParameter("@HouseId", e.HouseId);
                m_param.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                m_param.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                m_param.addParameter("@IsContainFinancialAccountAsset", SqlDbType.Int, 32, e.IsContainFinancialAccountAsset);
                m_param.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                m_param.addParameter("@ApplyUserName", e.ApplyUserName);
                m_param.addParameter("@ApplyDeptId", e.ApplyDeptId);
                m_param.addParameter("@CheckStatus", "0");
                m_param.addParameter("@FileID", SqlDbType.Int, 32, e.FileID);
                // The logged-in user ID fills both the creator and updater columns.
                m_param.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);

                m_param.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                m_param.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                m_param.addParameter("@ChiefAssetManager", e.ChiefAssetManager);
                m_param.addParameter("@ChiefAssetManagerAccount", e.ChiefAssetManagerAccount);
                m_param.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
                m_param.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
                m_param.addParameter("@PropertyManagement", e.PropertyManagement);
                m_param.addParameter("@PropertyManagementName", e.PropertyManagementName);
                m_param.addParameter("@PropertyCompanyManager", e.PropertyCompanyManager);
                m_param.addParameter("@PropertyCompanyManagerAccount", e.PropertyCompanyManagerAccount);
                m_param.addParameter("@PropertyCompanyLeader", e.PropertyCompanyLeader);
                m_param.addParameter("@PropertyCompanyLeaderAccount", e.PropertyCompanyLeaderAccount);
                m_param.addParameter("@PurchaseInquirer", e.PurchaseInquirer);
                m_param.addParameter("@PurchaseInquirerAccount", e.PurchaseInquirerAccount);

                // The transaction wrapper is added only after the whole body is built, so the
                // ROLLBACK in the ELSE branch and any ROLLBACK in the detail SQL refer to this
                // transaction. XACT_ABORT makes runtime errors roll back the header and details
                // together.
                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
                // The ReturnCode from Execute is passed back unchanged.
                Ret = COSystemLib.DataSource.Execute(strSql, m_param);
                return Ret;
            }
            catch (Exception ex)
            {
                // Any exception, including the thrown msg from list processing, becomes Code -1
                // with its message as the summary.
                Ret.Code = -1;
                Ret.Summary = ex.Message;
                return Ret;
            }
        }

        /// <summary>
        /// Updates an existing scrap bill identified by e.ID. It first releases the freeze held by
        /// the old detail rows, then deletes them and inserts the new list, all in one transaction.
        /// BillNo and CheckStatus are left as they are.
        /// </summary>
        public ReturnCode EditBFBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode Ret = new ReturnCode();
            try
            {
                string strSql = "";
                // The header update matches on @BillID, which is bound to e.ID as a bigint
                // parameter.
                strSql += @" UPDATE SH_AssetInOutStockBill SET 
                    Title=@Title,
                    CompanyId=@CompanyId,
                    AssetBelong=@AssetBelong,
                    BuyerName=@BuyerName,
                    BuyerAccount=@BuyerAccount,
                    CompanyLeader=@CompanyLeader,
                    CompanyLeaderAccount=@CompanyLeaderAccount,
                    BusType=@BusType,
                    StoreHouseId=@StoreHouseId,
                    OutDeptCheckName=@OutDeptCheckName,
                    OutDeptCheckAccount=@OutDeptCheckAccount,
                    BuyManager=@BuyManager,
                    BuyManagerAccount=@BuyManagerAccount,
                    TechName=@TechName,
                    TechAccount=@TechAccount,
                    FinancialName=@FinancialName,
                    FinancialAccount=@FinancialAccount,
                    InOutStockDate=@InOutStockDate,
                    HouseId=@HouseId,
                    HouseType=@HouseType,
                    IsContainFixedAsset=@IsContainFixedAsset,
                    IsContainFinancialAccountAsset=@IsContainFinancialAccountAsset,
                    ApplyUserAccount=@ApplyUserAccount,
                    ApplyUserName=@ApplyUserName,                    
                    ApplyDeptId=@ApplyDeptId,
                    FileID=@FileID,
                    UpdateUserID=@CurrentUserID,
                    UpdateDate=GETDATE(),
                    PropertyManagementLeader = @PropertyManagementLeader,
                    PropertyManagementLeaderName = @PropertyManagementLeaderName,
                    ChiefAssetManager=@ChiefAssetManager,
                    ChiefAssetManagerAccount=@ChiefAssetManagerAccount,
                    PropertyCenterManager=@PropertyCenterManager,
                    PropertyCenterManagerAccount=@PropertyCenterManagerAccount,
                    PropertyManagement = @PropertyManagement,
                    PropertyManagementName = @PropertyManagementName,
                    PropertyCompanyManager=@PropertyCompanyManager,
                    PropertyCompanyManagerAccount=@PropertyCompanyManagerAccount,
                    PropertyCompanyLeader=@PropertyCompanyLeader,
                    PropertyCompanyLeaderAccount=@PropertyCompanyLeaderAccount,
                    PurchaseInquirer=@PurchaseInquirer,
                    PurchaseInquirerAccount=@PurchaseInquirerAccount
                    WHERE ID=@BillID";

                // Old detail amounts are summed per FromDetailID into a table variable, and that
                // total is subtracted from FreezeAmount of the balance row whose RKDetailId
                // matches; AssetStatus is also set to 2. For example, two old rows of 1 and 2 from
                // source 7 reduce that balance's FreezeAmount by 3. Summing first matters because
                // an UPDATE…FROM join applies only one matching row per target. This must run
                // before the DELETE, which removes the rows it reads.
                strSql +=
                    @"
DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.ID=@BillID 
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                // Old details are removed only after their freeze has been released. The new list
                // is then inserted from scratch.
                strSql += "\n DELETE SH_AssetInOutStockBillDetail WHERE BillID=@BillID;\n";
                string msg = "";
                // Here the real bill ID is passed, unlike the 0 used when adding. A non-empty msg
                // aborts before execution.
                lst = OutBillListDeal(lst, e.StoreHouseId, e.ID, out msg, 1);
                if (!string.IsNullOrEmpty(msg)) throw new Exception(msg);

                // The bill ID is embedded as literal text, because no @BillID varchar variable is
                // declared in this batch.
                strSql += OutListSqlFormat(lst, e.ID.ToString(), 3);
                ParameterList m_param = new ParameterList();
                m_param.addParameter("@Title", e.Title);
                // @BillID is a bigint parameter shared by the header UPDATE, the table-variable
                // insert and the DELETE.
                m_param.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                m_param.addParameter("@BillNo", e.BillNo);
                m_param.addParameter("@CompanyId", e.CompanyId);
                m_param.addParameter("@AssetBelong", SqlDbType.Int, 32, e.AssetBelong);
                m_param.addParameter("@BuyerName", e.BuyerName);
                m_param.addParameter("@BuyerAccount", e.BuyerAccount);
                m_param.addParameter("@CompanyLeader", e.CompanyLeader);
                m_param.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                m_param.addParameter("@BusType", e.BusType);
                m_param.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                m_param.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                m_param.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                m_param.addParameter("@BuyManager", e.BuyManager);
                m_param.addParameter("@BuyManagerAccount", e.BuyManagerAccount);
                m_param.addParameter("@TechName", e.TechName);
                m_param.addParameter("@TechAccount", e.TechAccount);
                m_param.addParameter("@FinancialName", e.FinancialName);
                m_param.addParameter("@FinancialAccount", e.FinancialAccount);
                m_param.addParameter("@InOutStockDate", e.InOutStockDate);
                m_param.addParameter("@HouseId", e.HouseId);
                m_param.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                m_param.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                m_param.addParameter("@IsContainFinancialAccountAsset", SqlDbType.Int, 32, e.IsContainFinancialAccountAsset);
                m_param.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                m_param.addParameter("@ApplyUserName", e.ApplyUserName);
                m_param.addParameter("@ApplyDeptId", e.ApplyDeptId);
                m_param.addParameter("@FileID", SqlDbType.Int, 32, e.FileID);
                // The current user is recorded as the updater.
                m_param.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);

                m_param.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                m_param.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                m_param.addParameter("@ChiefAssetManager", e.ChiefAssetManager);
                m_param.addParameter("@ChiefAssetManagerAccount", e.ChiefAssetManagerAccount);
                m_param.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
                m_param.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
                m_param.addParameter("@PropertyManagement", e.PropertyManagement);
                m_param.addParameter("@PropertyManagementName", e.PropertyManagementName);
                m_param.addParameter("@PropertyCompanyManager", e.PropertyCompanyManager);
                m_param.addParameter("@PropertyCompanyManagerAccount", e.PropertyCompanyManagerAccount);
                m_param.addParameter("@PropertyCompanyLeader", e.PropertyCompanyLeader);
                m_param.addParameter("@PropertyCompanyLeaderAccount", e.PropertyCompanyLeaderAccount);
                m_param.addParameter("@PurchaseInquirer", e.PurchaseInquirer);
                m_param.addParameter("@PurchaseInquirerAccount", e.PurchaseInquirerAccount);

                // As when adding, XACT_ABORT and the transaction wrap the release, delete and
                // re-insert, so they succeed or roll back together.
                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
                Ret = COSystemLib.DataSource.Execute(strSql, m_param);
                return Ret;
            }
            catch (Exception ex)
            {
                Ret.Code = -1;
                Ret.Summary = ex.Message;
                return Ret;
            }
        }
        #endregion

        #region 资产归还单
        /// <summary>
        /// 保存单据
        /// </summary>
        public ReturnCode SaveBackBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A user ID of 0 is treated as an expired login, and the method returns Code -100
            // before any database work.
            if (SystemUsers.UserID == 0)
            {
                return new ReturnCode() { Code = -100, Summary = "登录状态失效，请退出系统重新登录!" };
            }
            // A positive ID means the bill already exists and is edited. Zero or a negative ID
            // means a new bill is created.
            if (e.ID > 0)
            {
                return EditBackBillStock(e, lst);
            }
            else
            {
                return AddBackBillStock(e, lst);
            }
        }
        /// <summary>
        /// 添加归还单
        /// </summary>
        public ReturnCode AddBackBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // Creates a return bill with a smaller header than the scrap bill: SubmitDate is set
            // to the server time, and FromBillNo and FromBuyBillId link it to its source.
            // BackListSqlFormat then adds the details, raises BackAmount on the source detail rows
            // and checks for over-return, all in the same transaction.
            ReturnCode Ret = new ReturnCode();
            try
            {
                string strSql = "";

                // The same project-code rule as for scrap bills applies, with the suffix "-ZCGH":
                // "P1-X" gives the prefix "P1-ZCGH".
                string projCode = GetHouseResIDs(e.HouseId, null);
                if (string.IsNullOrEmpty(projCode) || projCode.Split('-').Length < 2)
                {
                    Ret.Code = -1;
                    Ret.Summary = "请先联系管理员维护项目代码!";
                    return Ret;
                }
                string[] proCodeArr = projCode.Split('-');
                var billNo = AssetBuy.GetSHBillNoCode(proCodeArr[0] + "-ZCGH", 5, null);
                if (string.IsNullOrEmpty(billNo))
                {
                    Ret.Code = -1;
                    Ret.Summary = "归还单号生成失败，请重试!";
                    return Ret;
                }
                // The generated number is stored on the caller's entity before the SQL runs.
                e.BillNo = billNo;
                strSql = @"IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetInOutStockBill(
			        BillNo,
                    BusType,
                    HouseId,
                    StoreHouseId,
                    SubmitDate,
                    InOutStockDate,
                    CompanyId,
                    FromBillNo,
                    FromBuyBillId,
                    ApplyUserAccount,
                    ApplyUserName,
                    ApplyDeptId,
                    CheckStatus,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate,
                    Terminal
                    )
                    VALUES(
                    @BillNo,
                    @BusType,
                    @HouseId,
                    @StoreHouseId,
                    GETDATE(),
                    @InOutStockDate,
                    @CompanyId,
                    @FromBillNo,
                    @FromBuyBillId,
                    @ApplyUserAccount,
                    @ApplyUserName,
                    @ApplyDeptId,
                    @CheckStatus,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE(),
                    @Terminal
                    )";
                // The ID is read back by BillNo so the detail SQL can use @BillID. As with scrap
                // bills, the detail SQL sits inside the IF NOT EXISTS block.
                strSql += "\n DECLARE @BillID varchar(50) \n";
                strSql += " SELECT @BillID=ID FROM SH_AssetInOutStockBill WITH (NOLOCK) where BillNo=@BillNo \n";
                // An empty list yields no detail SQL, which leaves the header inserted with no
                // details.
                strSql += BackListSqlFormat(lst, "@BillID");

                strSql += @"END
ELSE
     BEGIN
        rollback TRANSACTION
	    RAISERROR('归还单号生成失败，请重试!',16,1)
     END";

                ParameterList m_param = new ParameterList();
                m_param.addParameter("@BillNo", e.BillNo);
                m_param.addParameter("@BusType", e.BusType);
                m_param.addParameter("@HouseId", e.HouseId);
                m_param.addParameter("@FromBillNo", e.FromBillNo);
                m_param.addParameter("@FromBuyBillId", e.FromBuyBillId);
                m_param.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                m_param.addParameter("@InOutStockDate", e.InOutStockDate);
                m_param.addParameter("@CompanyId", e.CompanyId);
                m_param.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                m_param.addParameter("@ApplyUserName", e.ApplyUserName);
                m_param.addParameter("@ApplyDeptId", e.ApplyDeptId);
                // Return bills also start in CheckStatus 0, the only status DeleteBackBill will
                // mark as deleted.
                m_param.addParameter("@CheckStatus", "0");
                m_param.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                m_param.addParameter("@Terminal", e.Terminal);

                // A RAISERROR from the over-return check, or from a duplicate number, ends with a
                // rollback, so neither the header nor the details remain.
                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
                Ret = COSystemLib.DataSource.Execute(strSql, m_param);
                return Ret;
            }
            catch (Exception ex)
            {
                Ret.Code = -1;
                Ret.Summary = ex.Message;
                return Ret;
            }
        }
        /// <summary>
        /// 编辑归还单
        /// </summary>
        public ReturnCode EditBackBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode Ret = new ReturnCode();
            try
            {
                string strSql = "";
                strSql += @" UPDATE SH_AssetInOutStockBill SET 
                    UpdateUserID=@CurrentUserID,
                    UpdateDate=GETDATE()
                    WHERE ID=@BillID";
                // Old detail amounts are summed per source row before being subtracted, because an
                // UPDATE…FROM join applies only one matching row per target. This must happen
                // before the DELETE below removes those detail rows.
                strSql += @"
UPDATE  B
SET BackAmount=B.BackAmount-A.MinUnitAmount
FROM (SELECT FromDetailID,SUM(MinUnitAmount) AS MinUnitAmount FROM SH_AssetInOutStockBillDetail WHERE BillID=@BillID GROUP BY FromDetailID) A 
INNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID ";
                strSql += "\n DELETE SH_AssetInOutStockBillDetail WHERE BillID=@BillID;\n";
                // BackListSqlFormat re-adds the new amounts and runs the over-return check against
                // the resulting totals. An empty list skips both steps, so the sources stay
                // reduced and the bill has no details.
                strSql += BackListSqlFormat(lst, e.ID.ToString());
                ParameterList m_param = new ParameterList();
                // @BillID is bound to e.ID as a bigint, and the detail SQL uses the same ID as
                // literal text.
                m_param.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                m_param.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);


                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
                Ret = COSystemLib.DataSource.Execute(strSql, m_param);
                return Ret;
            }
            catch (Exception ex)
            {
                Ret.Code = -1;
                Ret.Summary = ex.Message;
                return Ret;
            }
        }
        /// <summary>
        ///  归还单明细脚本生成
        /// </summary>
        public string BackListSqlFormat(List<AssetInOutStockBillDetailE> list, string BillID)
        {
            StringBuilder str = new StringBuilder();
            StringBuilder strAdd = new StringBuilder();
            StringBuilder strUpdate = new StringBuilder();
            // The ids string collects every FromDetailID as a comma-separated list, which the
            // over-return check uses in its IN clause.
            string ids = "";
            if (list.Count == 0)
                return "";
            strAdd.AppendLine(@"insert into SH_AssetInOutStockBillDetail(BillID,MaterialCode,MaterialID,AssetClass,AssetCode,NCCode,Brand,Spec,Model,MinUnitAmount,StockPrice,TotalMoney,FromDetailID,Remark,FromBillNo,UseTime,HasUseTime,ProductionDate,Warranty,BuyUnInStockAmount) values");
            int index = 0;
            foreach (var item in list)
            {
                // The first row is written without a leading comma and every later row with one,
                // which keeps the VALUES list valid.
                if (index == 0)
                {
                    ids += item.FromDetailID;
                    strAdd.AppendLine("(" + BillID + ",'" + SqlText(item.MaterialCode) + "'," + item.MaterialID + "," + item.AssetClass + ",'" + SqlText(item.AssetCode) + "','" + SqlText(item.NCCode) + "','" + SqlText(item.Brand) + "','" + SqlText(item.Spec) + "','" + SqlText(item.Model) + "'," + item.MinUnitAmount + "," + item.StockPrice + "," + item.TotalMoney + "," + item.FromDetailID + ",'" + SqlText(item.Remark) + "','" + SqlText(item.FromBillNo) + "','" + SqlText(item.UseTime) + "','" + SqlText(item.HasUseTime) + "','" + SqlText(item.ProductionDate) + "','" + SqlText(item.Warranty) + "'," + item.BuyUnInStockAmount + ")");
                }
                else
                {
                    ids += "," + item.FromDetailID;
                    strAdd.AppendLine(",(" + BillID + ",'" + SqlText(item.MaterialCode) + "'," + item.MaterialID + "," + item.AssetClass + ",'" + SqlText(item.AssetCode) + "','" + SqlText(item.NCCode) + "','" + SqlText(item.Brand) + "','" + SqlText(item.Spec) + "','" + SqlText(item.Model) + "'," + item.MinUnitAmount + "," + item.StockPrice + "," + item.TotalMoney + "," + item.FromDetailID + ",'" + SqlText(item.Remark) + "','" + SqlText(item.FromBillNo) + "','" + SqlText(item.UseTime) + "','" + SqlText(item.HasUseTime) + "','" + SqlText(item.ProductionDate) + "','" + SqlText(item.Warranty) + "'," + item.BuyUnInStockAmount + ")");
                }
                index++;
                // There is one UPDATE per item, not per source, so two items of 1 and 2 pointing
                // at source 5 add 3 to its BackAmount in total.
                strUpdate.AppendLine("update SH_AssetInOutStockBillDetail set BackAmount=BackAmount+" + item.MinUnitAmount + " where ID=" + item.FromDetailID);
            }
            str.AppendLine(strAdd.ToString());
            str.AppendLine(strUpdate.ToString());
            // The check runs after all updates, so it compares the combined total. A row fails
            // when BackAmount plus CompensationAmount exceeds MinUnitAmount: with MinUnitAmount 5,
            // BackAmount 4 and CompensationAmount 2, the sum 6 exceeds 5 and fails. Equality is
            // allowed.
            str.AppendLine("IF Exists(SELECT 1 FROM SH_AssetInOutStockBillDetail where (MinUnitAmount<BackAmount+CompensationAmount) and ID in (" + ids + "))");
            str.AppendLine("BEGIN");
            str.AppendLine("	DECLARE @MaterialName VARCHAR(200)");
            str.AppendLine("	DECLARE @Msg VARCHAR(200)");
            // The name of one offending material is picked for the message. The LEFT JOIN keeps
            // detail rows that have no matching material.
            str.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName FROM SH_AssetInOutStockBillDetail B ");
            str.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
            str.AppendLine("	WHERE (B.MinUnitAmount<B.BackAmount+B.CompensationAmount) and B.ID in (" + ids + ")");
            str.AppendLine("	SET @Msg='归还失败:【'+@MaterialName+'】归还数量大于领用数量';");
            // RAISERROR at severity 16 does not abort the batch even under XACT_ABORT. The
            // explicit ROLLBACK and RETURN are therefore what undo the work and stop the caller's
            // COMMIT from being reached.
            str.AppendLine("	RAISERROR(@Msg,16,1)");
            str.AppendLine("	ROLLBACK TRANSACTION");
            str.AppendLine("	RETURN");
            str.AppendLine("END");
            return str.ToString();
        }
        /// <summary>
        /// 归还单删除
        /// </summary>
        public DataTable DeleteBackBill(String ids, long Operator)
        {
            StringBuilder str = new StringBuilder();
            // Operator is a long, so it is formatted as a number. The ID list is reduced by
            // SqlIdList to integers only.
            str.AppendFormat("update SH_AssetInOutStockBill set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus = 0 and ID in ({1})", Operator, SqlIdList(ids));
            // @@ROWCOUNT is read straight after the UPDATE, so bills that are missing or no longer
            // in status 0 are not counted.
            str.AppendLine(" select @@ROWCOUNT as RowNum");
            DataTable dt = new DataTable();
            // This must run before the soft delete, because ReturnAmountBack only considers bills
            // with IsDel still 0. Run afterwards, it would skip the bills being deleted, and their
            // returned amounts would stay on the source rows. Its result is not checked.
            ReturnAmountBack(ids);
            DataSource.Query(str.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 物料归还单被领用单已归还数量
        /// </summary>
        public ReturnCode ReturnAmountBack(String ids)
        {
            string sql = @"
UPDATE  B
SET BackAmount=B.BackAmount-A.MinUnitAmount
FROM (SELECT D.FromDetailID,SUM(D.MinUnitAmount) AS MinUnitAmount FROM SH_AssetInOutStockBillDetail D
LEFT JOIN SH_AssetInOutStockBill C ON D.BillID=C.ID
WHERE D.BillID in (" + SqlIdList(ids) + @") AND C.CheckStatus=0 AND ISNULL(C.IsDel,0)=0 GROUP BY D.FromDetailID) A 
INNER JOIN SH_AssetInOutStockBillDetail B ON B.ID = A.FromDetailID ";
            // Executed on its own, outside any transaction shared with the caller's later
            // statements.
            return DataSource.Execute(sql, null);
        }

        /// <summary>
        /// Turns a comma-separated string into a list of integers by keeping only parts that parse
        /// as long, after trimming, in their normalized form. For example " 12, x,7" becomes
        /// "12,7". Null, empty or wholly unparsable input gives an empty string, so the caller's IN
        /// list is empty.
        /// </summary>
        private static string SqlIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
                return "";
            List<string> parts = new List<string>();
            foreach (var part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                    parts.Add(id.ToString());
            }
            return string.Join(",", parts);
        }
        #endregion
    }
}
