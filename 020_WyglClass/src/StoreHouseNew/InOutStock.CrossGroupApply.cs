/*
 * Creates, edits and reads cross-group asset transfer bills, kept as a header in
 * SH_AssetCrossGroupStockBill with detail rows in SH_AssetCrossGroupStockBillDetail. Add and edit
 * both pass the requested lines through OutCrossGroupBillListDeal, which splits each line across
 * the inbound stock batches returned by CrossGroupQueryOneMaterialInStock.
 * OutCrossGroupListSqlFormat then turns the split lines into a detail insert, FreezeAmount
 * increases on SH_MaterialBalance, and a check that aborts when frozen stock exceeds stock on
 * hand. The whole script is wrapped in SET XACT_ABORT ON / BEGIN TRANSACTION … COMMIT and sent in
 * a single DataSource.Execute call, so header, details and balance changes succeed or fail
 * together. Edit first releases the freeze held by the bill's old details and deletes them before
 * freezing again, and failures come back as a ReturnCode with Code -1 rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Ado;
using COSystemUI;
using COSystemLib.Base;
using Teld.Framework.WinFormControl;
using System.Security.Cryptography;
using WyglClass.StoreHouseNew.Entity;
using WyglClass.RealtyChargeNew.Entity;
using System.Data.Sql;
using WyglClass.RealtyChargeNew;
using WyglClass.StoreHouse;


namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        /// <summary>
        /// 添加跨集团单（申领单）
        /// </summary>
        public ReturnCode AddCrossGroupBillStock(AssetCrossGroupBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // On success the ReturnCode produced by DataSource.Execute replaces this one; every
            // early exit and every caught exception sets Code to -1 with a message in Summary.
            ReturnCode reCode = new ReturnCode();
            try
            {
                StringBuilder sbSql = new StringBuilder("");
                // The house code string must contain at least two dash-separated segments, but
                // only the first segment is used below, as the prefix of the bill number. For
                // example, "AB-CD" gives the prefix "AB-ZCDB".
                string CodeResult = GetHouseResIDs(e.HouseId);
                if (string.IsNullOrEmpty(CodeResult)||CodeResult.Split('-').Length<2)
                {
                    reCode.Code = -1;
                    reCode.Summary = "请先联系管理员维护项目代码!";
                    return reCode;
                }
                string[] HouseResCode = CodeResult.Split('-');
                // An empty result from the number generator stops the method before any SQL is
                // built, so nothing reaches the database.
                string _BillNo = AssetBuy.GetSHBillNoCode(HouseResCode[0] + "-ZCDB", 5);
                if (string.IsNullOrEmpty(_BillNo))
                {
                    reCode.Code = -1;
                    reCode.Summary = "调拨单号生成失败，请重试!";
                    return reCode;
                }
                // The caller's entity is changed in place, so it keeps the generated number even
                // if the later execute fails.
                e.BillNo = _BillNo;

                // The insert runs only when no bill with this number exists yet; otherwise the
                // ELSE branch appended further down rolls back and raises an error. CreateUserID
                // and UpdateUserID both come from @CurrentUserID, and both dates come from
                // GETDATE().
                sbSql.Append(@"IF NOT EXISTS(SELECT 1 FROM SH_AssetCrossGroupStockBill WHERE BillNo=@BillNo)   
            BEGIN
            INSERT INTO SH_AssetCrossGroupStockBill(
                    Title,
			        BillNo,
                    HouseId,
                    StoreHouseId,
                    IsContainFixedAsset,
                    IsContainFinancialAccountAsset,
                    CompanyId,
                    ApplyUserAccount,
                    ApplyUserName,
                    Remark,
                    InCompanyName,
                    InGroupName,
                    InHouseName,
                    InReason,
                    MoveOutHouse,
                    InvoiceBelongHouse,
                    OutDeptId,
                    InDeptName,
                    OutDeptCheckName,
                    OutDeptCheckAccount,
                    InDeptCheckName,
                    InDeptCheckAccount,
                    InDeptChargePersonName,
                    InDeptChargePerson,
                    OutDeptChargePersonName,
                    OutDeptChargePerson,
                    InDeptFixManageName,
                    InDeptFixManage,
                    OutDeptFixManageName,
                    OutDeptFixManage,
                    InDeptHeadPersonName,
                    InDeptHeadPerson,
                    OutDeptHeadPersonName,
                    OutDeptHeadPerson,
                    FinancialName,
                    FinancialAccount,
                    InDeptAssetManager,
                    InDeptAssetManagerAccount,
                    CheckStatus,
                    FileID,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate
                    )
                    VALUES(
                    @Title,
                    @BillNo,
                    @HouseId,
                    @StoreHouseId,
                    @IsContainFixedAsset,
                    @IsContainFinancialAccountAsset,
                    @CompanyId,
                    @ApplyUserAccount,
                    @ApplyUserName,
                    @Remark,
                    @InCompanyName,
                    @InGroupName,
                    @InHouseName,
                    @InReason,
                    @MoveOutHouse,
                    @InvoiceBelongHouse,
                    @OutDeptId,
                    @InDeptName,
                    @OutDeptCheckName,
                    @OutDeptCheckAccount,
                    @InDeptCheckName,
                    @InDeptCheckAccount,
                    @InDeptChargePersonName,
                    @InDeptChargePerson,
                    @OutDeptChargePersonName,
                    @OutDeptChargePerson,
                    @InDeptFixManageName,
                    @InDeptFixManage,
                    @OutDeptFixManageName,
                    @OutDeptFixManage,
                    @InDeptHeadPersonName,
                    @InDeptHeadPerson,
                    @OutDeptHeadPersonName,
                    @OutDeptHeadPerson,
                    @FinancialName,
                    @FinancialAccount,
                    @InDeptAssetManager,
                    @InDeptAssetManagerAccount,
                    @CheckStatus, 
                    @FileID,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE()
                    )");

                // The new header's ID is read back by BillNo into the script variable @BillID. The
                // literal text "@BillID" is then handed to OutCrossGroupListSqlFormat, so the
                // detail inserts refer to the new header inside the same batch without a round
                // trip.
                sbSql.Append("\n DECLARE @BillID varchar(50) \n");
                sbSql.Append(" SELECT @BillID=ID FROM SH_AssetCrossGroupStockBill WITH (NOLOCK) where BillNo=@BillNo \n");
                string DelListResult = "";
                // BillID 0 is passed because the bill does not exist yet, and HasPic 0 copies
                // picture IDs from the stock batches. A shortage message is thrown here and caught
                // below, so nothing is executed.
                lst = OutCrossGroupBillListDeal(lst, e.StoreHouseId, 0, out DelListResult, 0);
                if (!string.IsNullOrEmpty(DelListResult))
                {
                    throw new Exception(DelListResult);
                }
                // Balance rows touched by this bill get AssetStatus 5. An empty list yields an
                // empty string, so only the header is inserted.
                sbSql.Append(OutCrossGroupListSqlFormat(lst, "@BillID", 5));

                // This branch is reached only when the bill number already exists. It rolls back
                // the transaction opened at the top of the script and raises a severity-16 error
                // with the same text the C# check uses.
                sbSql.Append("END " +
                "ELSE " +
                "     BEGIN " +
                        "rollback TRANSACTION " +
                        " RAISERROR('调拨单号生成失败，请重试!',16,1) " +
                    "END");
                // CheckStatus is always "0" for a new bill, and the current user comes from
                // SystemUsers.UserID, not from the entity.
                ParameterList p = new ParameterList();
                p.addParameter("@Title", e.Title);
                p.addParameter("@BillNo", e.BillNo);
                p.addParameter("@HouseId", e.HouseId);
                p.addParameter("@StoreHouseId", SqlDbType.BigInt, 64,e.StoreHouseId);
                p.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32,e.IsContainFixedAsset);
                p.addParameter("@IsContainFinancialAccountAsset", SqlDbType.Int, 32,e.IsContainFinancialAccountAsset);
                p.addParameter("@CompanyId", e.CompanyId);
                p.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                p.addParameter("@ApplyUserName", e.ApplyUserName);
                p.addParameter("@Remark", e.Remark);
                p.addParameter("@InCompanyName", e.InCompanyName);
                p.addParameter("@InGroupName", e.InGroupName);
                p.addParameter("@InHouseName", e.InHouseName);
                p.addParameter("@InReason", e.InReason);
                p.addParameter("@MoveOutHouse", SqlDbType.Int, 32, e.MoveOutHouse);
                p.addParameter("@InvoiceBelongHouse", SqlDbType.Int, 32, e.InvoiceBelongHouse);
                p.addParameter("@OutDeptId", e.OutDeptId);
                p.addParameter("@InDeptName", e.InDeptName);
                p.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                p.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                p.addParameter("@InDeptCheckName", e.InDeptCheckName);
                p.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                p.addParameter("@FinancialName", e.FinancialName);
                p.addParameter("@FinancialAccount", e.FinancialAccount);
                p.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                p.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                p.addParameter("@CheckStatus", "0");
                p.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                p.addParameter("@InDeptChargePersonName", e.InDeptChargePersonName);
                p.addParameter("@InDeptChargePerson", e.InDeptChargePerson);
                p.addParameter("@OutDeptChargePersonName", e.OutDeptChargePersonName);
                p.addParameter("@OutDeptChargePerson", e.OutDeptChargePerson);
                p.addParameter("@InDeptFixManageName", e.InDeptFixManageName);
                p.addParameter("@InDeptFixManage", e.InDeptFixManage);
                p.addParameter("@OutDeptFixManageName", e.OutDeptFixManageName);
                p.addParameter("@OutDeptFixManage", e.OutDeptFixManage);
                p.addParameter("@InDeptHeadPersonName", e.InDeptHeadPersonName);
                p.addParameter("@InDeptHeadPerson", e.InDeptHeadPerson);
                p.addParameter("@OutDeptHeadPersonName", e.OutDeptHeadPersonName);
                p.addParameter("@OutDeptHeadPerson", e.OutDeptHeadPerson);
                // FileID is sent as its string form.
                p.addParameter("@FileID", e.FileID.ToString());
                // The transaction header is prepended only after the body is complete. With
                // XACT_ABORT ON, a run-time error in any statement rolls back the whole
                // transaction, including the header insert.
                sbSql.Insert(0, @"SET XACT_ABORT ON
BEGIN TRANSACTION ");
                sbSql.Append(@" 
COMMIT TRANSACTION");
                // The script goes to the database as one batch, and its ReturnCode is returned
                // unchanged.
                reCode = DataSource.Execute(sbSql.ToString(), p  );
                return reCode;
            }
            catch (Exception ex)
            {
                // This also catches the stock-shortage exception thrown above, so callers always
                // get a ReturnCode and never an exception.
                reCode.Code = -1;
                reCode.Summary = ex.Message;
                return reCode;
            }
        }

        /// <summary>
        /// 修改跨集团单（申领单）
        /// </summary>
        public ReturnCode EditCrossGroupBillStock(AssetCrossGroupBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // On success the ReturnCode from DataSource.Execute is returned; failures set Code -1
            // with the message.
            ReturnCode reCode = new ReturnCode();
            try
            {
                StringBuilder sbSql = new StringBuilder("");

                // The header is located by ID through @BillID (e.ID). BillNo, CheckStatus, FileID
                // and the creation columns are not part of this SET list, so an edit keeps their
                // stored values.
                sbSql.Append(@"
                UPDATE SH_AssetCrossGroupStockBill SET 
                    Title=@Title,
                    HouseId=@HouseId,
                    StoreHouseId=@StoreHouseId,
                    IsContainFixedAsset=@IsContainFixedAsset,
                    IsContainFinancialAccountAsset=@IsContainFinancialAccountAsset,
                    CompanyId=@CompanyId,
                    ApplyUserAccount=@ApplyUserAccount,
                    ApplyUserName=@ApplyUserName,
                    Remark=@Remark,
                    InGroupName=@InGroupName,
                    InCompanyName=@InCompanyName,
                    InHouseName=@InHouseName,
                    InReason=@InReason,
                    MoveOutHouse=@MoveOutHouse,
                    InvoiceBelongHouse=@InvoiceBelongHouse,
                    OutDeptId=@OutDeptId,
                    InDeptName=@InDeptName,
                    OutDeptCheckName=@OutDeptCheckName,
                    OutDeptCheckAccount=@OutDeptCheckAccount,
                    InDeptCheckName=@InDeptCheckName,
                    InDeptCheckAccount=@InDeptCheckAccount,
                    InDeptChargePersonName=@InDeptChargePersonName,
                    InDeptChargePerson=@InDeptChargePerson,
                    OutDeptChargePersonName=@OutDeptChargePersonName,
                    OutDeptChargePerson=@OutDeptChargePerson,
                    InDeptFixManageName=@InDeptFixManageName,
                    InDeptFixManage=@InDeptFixManage,
                    OutDeptFixManageName=@OutDeptFixManageName,
                    OutDeptFixManage=@OutDeptFixManage,
                    InDeptHeadPersonName=@InDeptHeadPersonName,
                    InDeptHeadPerson=@InDeptHeadPerson,
                    OutDeptHeadPersonName=@OutDeptHeadPersonName,
                    OutDeptHeadPerson=@OutDeptHeadPerson,
                    FinancialName=@FinancialName,
                    FinancialAccount=@FinancialAccount,
                    InDeptAssetManager=@InDeptAssetManager,
                    InDeptAssetManagerAccount=@InDeptAssetManagerAccount,
                    UpdateUserID=@CurrentUserID,
                    UpdateDate=GETDATE()
                    WHERE ID=@BillID");

                // This releases the freeze the bill currently holds. Old detail amounts are summed
                // per source inbound detail, the sum is subtracted from FreezeAmount, and
                // AssetStatus is set to 2. For example, two old rows from inbound detail 10 with 3
                // and 2 lower its FreezeAmount by 5. It must run before the DELETE that follows,
                // because it reads the rows being removed.
                sbSql.Append(@"
DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetCrossGroupStockBillDetail A 
INNER JOIN SH_AssetCrossGroupStockBill B on B.ID =A.BillID
where B.ID=@BillID 
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ");
                // The old details are removed, and the replacement rows come from the SQL appended
                // after the list is re-split.
                sbSql.Append(@" DELETE SH_AssetCrossGroupStockBillDetail WHERE BillID=@BillID;");
                ParameterList p = new ParameterList();
                string DelListResult = "";
                // Unlike Add, the existing bill ID is passed to the stock query here; a shortage
                // message aborts before any SQL runs.
                lst = OutCrossGroupBillListDeal(lst, e.StoreHouseId, e.ID, out DelListResult,0);
                if (!string.IsNullOrEmpty(DelListResult))
                {
                    throw new Exception(DelListResult);
                }
                // Here the bill ID is inlined as numeric text instead of a script variable, and
                // the new details freeze stock again with AssetStatus 5.
                sbSql.Append(OutCrossGroupListSqlFormat(lst,e.ID.ToString(), 5));

                p.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                p.addParameter("@Title", e.Title);
                p.addParameter("@BillNo", e.BillNo);
                p.addParameter("@HouseId", e.HouseId);
                p.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                p.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                p.addParameter("@IsContainFinancialAccountAsset", SqlDbType.Int, 32, e.IsContainFinancialAccountAsset);
                p.addParameter("@CompanyId", e.CompanyId);
                p.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                p.addParameter("@ApplyUserName", e.ApplyUserName);
                p.addParameter("@Remark", e.Remark);
                p.addParameter("@InCompanyName", e.InCompanyName);
                p.addParameter("@InGroupName", e.InGroupName);
                p.addParameter("@InHouseName", e.InHouseName);
                p.addParameter("@InReason", e.InReason);
                p.addParameter("@MoveOutHouse", SqlDbType.Int, 32, e.MoveOutHouse);
                p.addParameter("@InvoiceBelongHouse", SqlDbType.Int, 32, e.InvoiceBelongHouse);
                p.addParameter("@OutDeptId", e.OutDeptId);
                p.addParameter("@InDeptName", e.InDeptName);
                p.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                p.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                p.addParameter("@InDeptCheckName", e.InDeptCheckName);
                p.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                p.addParameter("@FinancialName", e.FinancialName);
                p.addParameter("@FinancialAccount", e.FinancialAccount);
                p.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                p.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                p.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                p.addParameter("@InDeptChargePersonName", e.InDeptChargePersonName);
                p.addParameter("@InDeptChargePerson", e.InDeptChargePerson);
                p.addParameter("@OutDeptChargePersonName", e.OutDeptChargePersonName);
                p.addParameter("@OutDeptChargePerson", e.OutDeptChargePerson);
                p.addParameter("@InDeptFixManageName", e.InDeptFixManageName);
                p.addParameter("@InDeptFixManage", e.InDeptFixManage);
                p.addParameter("@OutDeptFixManageName", e.OutDeptFixManageName);
                p.addParameter("@OutDeptFixManage", e.OutDeptFixManage);
                p.addParameter("@InDeptHeadPersonName", e.InDeptHeadPersonName);
                p.addParameter("@InDeptHeadPerson", e.InDeptHeadPerson);
                p.addParameter("@OutDeptHeadPersonName", e.OutDeptHeadPersonName);
                p.addParameter("@OutDeptHeadPerson", e.OutDeptHeadPerson);
                // The release, delete, re-insert and re-freeze all sit in one transaction, so a
                // failed stock check also undoes the header update and the release.
                sbSql.Insert(0, @"SET XACT_ABORT ON
BEGIN TRANSACTION ");
                sbSql.Append(@" 
COMMIT TRANSACTION");

                // One round trip; the result of DataSource.Execute is returned as is.
                reCode = DataSource.Execute(sbSql.ToString(), p);
                return reCode;
            }
            catch (Exception ex)
            {
                reCode.Code = -1;
                reCode.Summary = ex.Message;
                return reCode;
            }
        }

        /// <summary>
        /// 跨集团出库跨单领取出库或出库修改时，对预出库列表进行重新分批次处理
        /// </summary>
        /// <param name="HasPic">是否获取图片（0为获取，1为不获取）</param>
        public List<AssetInOutStockBillDetailE> OutCrossGroupBillListDeal(List<AssetInOutStockBillDetailE> list, long StoreHouseId, long BillID, out string DealResult, int HasPic)
        {
            // An empty DealResult means success. On the first line that cannot be met, the method
            // returns the pieces built so far with DealResult set, so callers must check
            // DealResult and not rely on the list alone.
            DealResult = "";
            List<AssetInOutStockBillDetailE> lstresult = new List<AssetInOutStockBillDetailE>();
            foreach (AssetInOutStockBillDetailE AIOSBDE in list)
            {
                // RepetAmount is the quantity already allocated in lstresult to earlier lines with
                // the same material, brand, spec, model, price, asset code and source bill number.
                // Those earlier pieces used the first batches, so this line skips that much stock.
                decimal RepetAmount = 0;
                decimal OutAmout = AIOSBDE.MinUnitAmount;
                // Each row is one inbound batch carrying Amount, RKDetailId, Invoice, InvoiceType,
                // InOutStockDate and PicFileID, and batches are used in the order the query
                // returns them.
                DataTable dtSurplus = CrossGroupQueryOneMaterialInStock(StoreHouseId, AIOSBDE.MaterialID, BillID, AIOSBDE.Brand, AIOSBDE.Spec, AIOSBDE.Model, AIOSBDE.StockPrice, AIOSBDE.AssetClass, AIOSBDE.AssetCode, AIOSBDE.FromBillNo);
                // If there are no batches at all, the method stops with a zero-stock message and
                // the remaining lines are not processed.
                if (dtSurplus.Rows.Count == 0)
                {
                    DealResult = AIOSBDE.MaterialName + "【" + AIOSBDE.MaterialCode + "," + AIOSBDE.Brand + "," + AIOSBDE.Spec + "," + AIOSBDE.Model + "," + AIOSBDE.StockPrice + "】库存为0";
                    return lstresult;
                }
                foreach (AssetInOutStockBillDetailE AIOSBDE1 in lstresult)
                {
                    if (AIOSBDE1.MaterialID == AIOSBDE.MaterialID && AIOSBDE1.Brand == AIOSBDE.Brand && AIOSBDE1.Spec == AIOSBDE.Spec && AIOSBDE1.Model == AIOSBDE.Model && AIOSBDE1.StockPrice == AIOSBDE.StockPrice && AIOSBDE1.AssetCode == AIOSBDE.AssetCode && AIOSBDE.FromBillNo == AIOSBDE1.FromBillNo)
                    {
                        RepetAmount += AIOSBDE1.MinUnitAmount;
                    }
                }
                // simJE is the running total of batch amounts seen so far for this line.
                decimal simJE = 0;
                foreach (DataRow dr in dtSurplus.Rows)
                {
                    // Each piece is a deep copy of the requested line, so it keeps that line's
                    // other fields and only quantity, money and batch fields are overwritten.
                    AssetInOutStockBillDetailE AIOSBDEnew = DeepCopy<AssetInOutStockBillDetailE>(AIOSBDE);
                    // The line is filled, so the remaining batches are not needed.
                    if (OutAmout == 0)
                    {
                        break;
                    }
                    simJE += COSystemLib.Base.PublicFuction.CNullToDec(dr["Amount"]);
                    // Surplus is the cumulative stock minus what earlier pieces already took, and
                    // a positive value means this batch still has room. Example: batches of 5 and
                    // 8, RepetAmount 3, request 7. Batch one gives 5-3=2, a piece of 2, leaving 5
                    // to place. Batch two gives 13-5=8, which is at least 5, so a piece of 5
                    // completes the line.
                    decimal Surplus = simJE- RepetAmount;
                    if (Surplus > 0)
                    {
                        if (Surplus >= OutAmout)
                        {

                            // The rest of the request fits in this batch; TotalMoney is quantity
                            // times StockPrice, and the batch's inbound detail ID becomes
                            // FromDetailID.
                            AIOSBDEnew.MinUnitAmount = OutAmout;
                            AIOSBDEnew.TotalMoney = OutAmout * AIOSBDEnew.StockPrice;
                            AIOSBDEnew.FromDetailID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["RKDetailId"]);
                            AIOSBDEnew.Invoice = COSystemLib.Base.PublicFuction.CNullToStr(dr["Invoice"]);
                            AIOSBDEnew.InvoiceType = COSystemLib.Base.PublicFuction.CNullToInt(dr["InvoiceType"]);
                            AIOSBDEnew.RKDate = COSystemLib.Base.PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                            // With HasPic 0 the batch's picture ID is taken; with any other value
                            // the copied line keeps its own PicFileID.
                            if (HasPic==0)
                            {
                                AIOSBDEnew.PicFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PicFileID"]);
                            }
                            lstresult.Add(AIOSBDEnew);
                            OutAmout = 0;
                            RepetAmount += OutAmout;
                            break;
                        }
                        else
                        {
                            // The batch covers only part of the request, so its whole free amount
                            // is taken. The remaining request shrinks and RepetAmount grows so the
                            // next batch's surplus is computed correctly.
                            AIOSBDEnew.MinUnitAmount = Surplus;
                            AIOSBDEnew.TotalMoney = Surplus * AIOSBDEnew.StockPrice;
                            AIOSBDEnew.FromDetailID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["RKDetailId"]);
                            AIOSBDEnew.Invoice = COSystemLib.Base.PublicFuction.CNullToStr(dr["Invoice"]);
                            AIOSBDEnew.InvoiceType = COSystemLib.Base.PublicFuction.CNullToInt(dr["InvoiceType"]);
                            AIOSBDEnew.RKDate = COSystemLib.Base.PublicFuction.CNullToDateString(dr["InOutStockDate"]);
                            if (HasPic == 0)
                            {
                                AIOSBDEnew.PicFileID = COSystemLib.Base.PublicFuction.CNullToInt64(dr["PicFileID"]);
                            }
                            lstresult.Add(AIOSBDEnew);
                            OutAmout -= Surplus;
                            RepetAmount += Surplus;
                        }
                    }

                }
                // All batches are used and some quantity is still unplaced, so the line fails with
                // a shortage message.
                if (OutAmout > 0)
                {
                    DealResult = AIOSBDE.MaterialName + "【" + AIOSBDE.MaterialCode + "," + AIOSBDE.Brand + "," + AIOSBDE.Spec + "," + AIOSBDE.Model + "," + AIOSBDE.StockPrice + "】的库存不足";
                    return lstresult;
                }

            }
            return lstresult;
        }


        /// <summary>
        /// 根据电子清单，对出库明细列表的入库明细ID、入库单价等进行赋值,并返回出库明细的Sql语句
        /// </summary>
        public string OutCrossGroupListSqlFormat(List<AssetInOutStockBillDetailE> list, string BillID, int AssetStatus)
        {
            // Three parts are built: one multi-row INSERT of detail rows, one balance UPDATE per
            // row, and a final over-freeze check.
            StringBuilder SqlResult = new StringBuilder();
            StringBuilder SqlResultDetail = new StringBuilder();
            StringBuilder SqlResultBalance = new StringBuilder();
            string FromIds = "";
            // For an empty list no SQL is produced, so callers append nothing and no balance rows
            // change.
            if (list.Count == 0)
            {
                return "";
            }
            else
            {
                SqlResultDetail.AppendLine(@"insert into SH_AssetCrossGroupStockBillDetail(BillID,MaterialCode,MaterialID,AssetClass,AssetCode,NCCode,Brand,Spec,Model,MinUnitAmount,StockPrice,StockAmount,TotalMoney,FromDetailID,Remark,
                            UsedTo,UsePlace,Invoice,InvoiceType,RKDate,FromBillNo,UseTime,HasUseTime,ProductionDate,Warranty,BFReason,PicFileID) values");
                // num decides whether a leading comma is needed, both for the VALUES tuples and
                // for the FromIds list used by the IN clauses.
                int num = 0;
                foreach (AssetInOutStockBillDetailE AIOSBDE in list)
                {
                    if (num == 0)
                    {
                        FromIds += AIOSBDE.FromDetailID;
                        // Values are inlined as literals. Text fields go through EscapeSqlText,
                        // numbers are concatenated directly, InvoiceType is quoted as text, and
                        // BillID is inserted raw, either as a script variable name or as a number.
                        SqlResultDetail.AppendLine("(" + BillID + ",'" + EscapeSqlText(AIOSBDE.MaterialCode) + "'," + AIOSBDE.MaterialID + "," + AIOSBDE.AssetClass + ",'"
                            + EscapeSqlText(AIOSBDE.AssetCode) + "','" + EscapeSqlText(AIOSBDE.NCCode) + "','" + EscapeSqlText(AIOSBDE.Brand) + "','" + EscapeSqlText(AIOSBDE.Spec) + "','" + EscapeSqlText(AIOSBDE.Model) + "'," + AIOSBDE.MinUnitAmount + ","
                            + AIOSBDE.StockPrice + "," + AIOSBDE.StockAmount + "," + AIOSBDE.TotalMoney + "," + AIOSBDE.FromDetailID + ",'" + EscapeSqlText(AIOSBDE.Remark) + "','"
                            + EscapeSqlText(AIOSBDE.UsedTo) + "','" + EscapeSqlText(AIOSBDE.UsePlace) + "','" + EscapeSqlText(AIOSBDE.Invoice) + "','" + AIOSBDE.InvoiceType + "','" + EscapeSqlText(PublicFuction.CNullToStr(AIOSBDE.RKDate))+ "','" 
                            + EscapeSqlText(AIOSBDE.FromBillNo) + "','" + EscapeSqlText(AIOSBDE.UseTime) + "','" + EscapeSqlText(AIOSBDE.HasUseTime) + "','" + EscapeSqlText(AIOSBDE.ProductionDate) + "','" + EscapeSqlText(AIOSBDE.Warranty) + "','" + EscapeSqlText(AIOSBDE.BFReason) + "',"
                            + AIOSBDE.PicFileID + ")");
                    }
                    else
                    {
                        FromIds += "," + AIOSBDE.FromDetailID;
                        // This branch is the same tuple as the first row, with a leading comma so
                        // it continues the same VALUES list.
                        SqlResultDetail.AppendLine(",(" + BillID + ",'" + EscapeSqlText(AIOSBDE.MaterialCode) + "'," + AIOSBDE.MaterialID + "," + AIOSBDE.AssetClass + ",'"
                           + EscapeSqlText(AIOSBDE.AssetCode) + "','" + EscapeSqlText(AIOSBDE.NCCode) + "','" + EscapeSqlText(AIOSBDE.Brand) + "','" + EscapeSqlText(AIOSBDE.Spec) + "','" + EscapeSqlText(AIOSBDE.Model) + "'," + AIOSBDE.MinUnitAmount + ","
                           + AIOSBDE.StockPrice + "," + AIOSBDE.StockAmount + "," + AIOSBDE.TotalMoney + "," + AIOSBDE.FromDetailID + ",'" + EscapeSqlText(AIOSBDE.Remark) + "','"
                           + EscapeSqlText(AIOSBDE.UsedTo) + "','" + EscapeSqlText(AIOSBDE.UsePlace) + "','" + EscapeSqlText(AIOSBDE.Invoice) + "','" + AIOSBDE.InvoiceType + "','" + EscapeSqlText(PublicFuction.CNullToStr(AIOSBDE.RKDate)) + "','"
                           + EscapeSqlText(AIOSBDE.FromBillNo) + "','" + EscapeSqlText(AIOSBDE.UseTime) + "','" + EscapeSqlText(AIOSBDE.HasUseTime) + "','" + EscapeSqlText(AIOSBDE.ProductionDate) + "','" + EscapeSqlText(AIOSBDE.Warranty) + "','" + EscapeSqlText(AIOSBDE.BFReason) + "',"
                            + AIOSBDE.PicFileID + ")");
                    }
                    // Both branches add this row's quantity to FreezeAmount of the balance row
                    // whose RKDetailId equals FromDetailID. Status 3 also saves the previous
                    // AssetStatus into OldAssetStatus first; the add and edit paths pass 5 and
                    // take the else branch.
                    if (AssetStatus == 3)
                    {
                        SqlResultBalance.AppendLine("update SH_MaterialBalance set OldAssetStatus=AssetStatus, AssetStatus=" + AssetStatus + ",FreezeAmount=FreezeAmount+" + AIOSBDE.MinUnitAmount + ",UpdateDate=GETDATE() where RKDetailId=" + AIOSBDE.FromDetailID);
                    }
                    else
                    {
                        SqlResultBalance.AppendLine("update SH_MaterialBalance set AssetStatus=" + AssetStatus + ",FreezeAmount=FreezeAmount+" + AIOSBDE.MinUnitAmount + ",UpdateDate=GETDATE() where RKDetailId=" + AIOSBDE.FromDetailID);
                    }
                    num++;
                }
                SqlResult.AppendLine(SqlResultDetail.ToString());
                SqlResult.AppendLine(SqlResultBalance.ToString());
                // The check runs after all increments, so several pieces from one batch are judged
                // together. For example, Amount 10 with FreezeAmount 8 plus a new 3 gives 11 > 10,
                // and the bill fails. Duplicate IDs in FromIds are harmless in IN.
                SqlResult.AppendLine("IF Exists(SELECT 1 FROM SH_MaterialBalance where (Amount<FreezeAmount) and RKDetailId in (" + FromIds + "))");
                SqlResult.AppendLine("BEGIN");
                SqlResult.AppendLine("	DECLARE @MaterialName VARCHAR(200)");
                SqlResult.AppendLine("	DECLARE @Msg VARCHAR(200)");
                // Only one offending material is named in the message, even when several balance
                // rows exceed their stock.
                SqlResult.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName FROM SH_MaterialBalance B ");
                SqlResult.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
                SqlResult.AppendLine("	WHERE (B.Amount<B.FreezeAmount) and B.RKDetailId in (" + FromIds + ")");
                SqlResult.AppendLine("	SET @Msg='出库失败:【'+@MaterialName+'】库存不足';");
                // RAISERROR does not trigger XACT_ABORT, so the explicit ROLLBACK is needed.
                // RETURN ends the batch so the COMMIT appended by the caller never runs without an
                // open transaction.
                SqlResult.AppendLine("	RAISERROR(@Msg,16,1)");
                SqlResult.AppendLine("	ROLLBACK TRANSACTION");
                SqlResult.AppendLine("	RETURN");
                SqlResult.AppendLine("END ");
                return SqlResult.ToString();
            }
        }


        /// <summary>
        /// 集团跨集团单据查询
        /// </summary>
        public DataTable CrossGroupQueryBillInfo(Int64 CID)
        {
            // Left joins keep the bill row even when its house, company, department or storehouse
            // is missing, with those name columns left null. An unknown ID returns an empty table.
            string strSql = @"select B.*,h.ResName HouseName,d.DepartmentName CompanyName,d2.DepartmentName DeptName,sh.StoreHouseName
from SH_AssetCrossGroupStockBill B with (nolock)
LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID     
LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID  
LEFT JOIN System_Department d2 WITH(NOLOCK) ON  B.OutDeptId = d2.DepartmentID
LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON B.StoreHouseId=sh.ID
where B.ID=@CID";
            ParameterList p = new ParameterList();
            p.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, p,dt);
            return dt;
        }

        /// <summary>
        /// 集团跨集团申领单据查询
        /// </summary>
        public DataTable CrossGroupQueryBuyOutStockBillInfo(Int64 CID,SqlConnection WyglConn=null)
        {
            // Compared with the plain bill query, this adds the storehouse type, the applicant's
            // user ID matched by account, and TotalBalance as the sum of detail TotalMoney, which
            // is null when the bill has no details.
            string strSql = @"select B.*,h.ResName HouseName,d.DepartmentName CompanyName,sh.StoreHouseName,sh.StoreHouseTypeId,C.TotalBalance,su.UserID ApplyUserID
from SH_AssetCrossGroupStockBill B with (nolock)
LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID     
LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID  
LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON B.StoreHouseId=sh.ID
left join System_Users su WITH(NOLOCK) ON  B.ApplyUserAccount = su.Account 
LEFT JOIN (SELECT BillID,SUM(TotalMoney) AS TotalBalance FROM SH_AssetCrossGroupStockBillDetail WITH(NOLOCK) GROUP BY BillID) C on C.BillID = B.ID 
where B.ID=@CID";
            ParameterList p = new ParameterList();
            p.addParameter("@CID", SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            // A supplied connection lets the caller run this query on its own connection;
            // otherwise DataSource's default is used.
            if (WyglConn!=null)
            {
                DataSource.Query(WyglConn,strSql, p, dt);
            }
            else
            {
                DataSource.Query(strSql, p, dt);
            }
            return dt;
        }
    }
}
