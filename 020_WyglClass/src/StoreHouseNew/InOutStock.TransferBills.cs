/*
 * Handles stock transfer bills between houses. It covers editing a transfer bill, approving or
 * rejecting one by its workflow incident, and creating a matching inbound bill in the destination
 * database when the two houses resolve to different databases. GetDbIdByHouseID maps each house to
 * a database id, and two differing ids mark a transfer as cross-area. Edits and approvals send one
 * SQL batch wrapped in SET XACT_ABORT ON and a transaction, so bill changes and SH_MaterialBalance
 * adjustments commit together. For a cross-area approval, the source side commits first, then
 * CreateCrossAreaUnBuyRKBill writes a 9303 bill and its balance rows on the destination side and
 * links the two bill numbers.
 */
namespace WyglClass.StoreHouseNew
{
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using WyglClass;
    using WyglClass.StoreHouseNew.Entity;
    using WyglClass.StoreHouseNew.Service;

    public partial class InOutStock
    {
        /// <summary>
        /// Rewrites an existing transfer bill in one transaction. It updates the header, releases
        /// the quantities frozen by the old details back into SH_MaterialBalance, deletes the old
        /// details and appends inserts for the new ones. Any exception, including the message
        /// reported by OutBillListDeal, comes back as Code -1 with the message in Summary.
        /// </summary>
        public ReturnCode EditDBBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode code = new ReturnCode();
            try
            {
                // Both houses are resolved to database ids, and differing ids mean cross-area.
                // Example: HouseId maps to 3 and InHouseId maps to 5, so flag is true, BusType
                // becomes "9302" and CrossAreaRelationDBID becomes "5". With equal ids the bill
                // gets "9301" and "0". An unknown house resolves to 0, so it differs from any
                // house that is found.
                int dbIdByHouseID = this.GetDbIdByHouseID(PublicFuction.CNullToInt64(e.HouseId));
                int num2 = this.GetDbIdByHouseID(PublicFuction.CNullToInt64(e.InHouseId));
                bool flag = dbIdByHouseID != num2;
                string sql = "";
                sql = sql + " UPDATE SH_AssetInOutStockBill SET \r\n                    Title=@Title,\r\n                    BusType=@BusType,\r\n                    HouseId=@HouseId,\r\n                    HouseType=@HouseType,\r\n                    RepairNo=@RepairNo,\r\n                    StoreHouseId=@StoreHouseId,\r\n                    IsContainFixedAsset=@IsContainFixedAsset,\r\n                    InOutStockDate=@InOutStockDate,\r\n                    CompanyId=@CompanyId,\r\n                    ApplyUserAccount=@ApplyUserAccount,\r\n                    ApplyUserName=@ApplyUserName,\r\n                    Remark=@Remark,\r\n                    InStoreHouseId=@InStoreHouseId,\r\n                    InCompanyId=@InCompanyId,\r\n                    InHouseId=@InHouseId,\r\n                    InReason=@InReason,\r\n                    MoveArea=@MoveArea,\r\n                    OutDeptId=@OutDeptId,\r\n                    InDeptId=@InDeptId,\r\n                    AssetManageName=@AssetManageName,\r\n                    AssetManageAccount=@AssetManageAccount,\r\n                    OutDeptCheckName=@OutDeptCheckName,\r\n                    OutDeptCheckAccount=@OutDeptCheckAccount,\r\n                    InDeptCheckName=@InDeptCheckName,\r\n                    InDeptCheckAccount=@InDeptCheckAccount,\r\n                    FinancialName=@FinancialName,\r\n                    FinancialAccount=@FinancialAccount,\r\n                    InDeptAssetManager=@InDeptAssetManager,\r\n                    InDeptAssetManagerAccount=@InDeptAssetManagerAccount,\r\n                    UpdateUserID=@CurrentUserID,\r\n                    UpdateDate=GETDATE(),\r\n                    CrossAreaRelationDBID=@CrossAreaRelationDBID\r\n                    WHERE ID=@BillID";
                string str2 = sql;
                // This must come before the DELETE on the next step, because the temp table sums
                // MinUnitAmount per FromDetailID over the details still stored for this bill. Each
                // sum is subtracted from FreezeAmount on the balance row whose RKDetailId matches,
                // and AssetStatus is set to 2. Example: two old details drawn from source detail
                // 77 with 3 and 2 units lower that row's FreezeAmount by 5.
                sql = str2 + "\nDECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) \r\nINSERT INTO @tempTable (FromDetailID,Amount)\r\nSELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A \r\nINNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID\r\nwhere B.ID=@BillID \r\ngroup by FromDetailID\r\n\r\nUPDATE SH_MaterialBalance\r\nSET FreezeAmount=FreezeAmount-B.Amount,AssetStatus=2\r\nFROM SH_MaterialBalance A \r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                sql = sql + "\n DELETE SH_AssetInOutStockBillDetail WHERE BillID=@BillID;\n";
                string str3 = "";
                // OutBillListDeal reworks the incoming details for this storehouse and bill and
                // reports a problem through str3. A non-empty message is thrown before any SQL
                // runs, so the catch below returns it with nothing written.
                lst = this.OutBillListDeal(lst, e.StoreHouseId, e.ID, out str3, 0);
                if (!string.IsNullOrEmpty(str3))
                {
                    throw new Exception(str3);
                }
                // The insert SQL for the reworked list is appended after the DELETE, so once the
                // batch commits the bill holds only the new details.
                sql = sql + this.OutListSqlFormat(lst, e.ID.ToString(), 5);
                ParameterList list2 = new ParameterList();
                list2.addParameter("@BillID", SqlDbType.BigInt, 0x40, e.ID);
                list2.addParameter("@Title", e.Title);
                list2.addParameter("@BillNo", e.BillNo);
                // The bill type is stored from the cross-area test rather than from e.BusType, so
                // editing the houses can switch the bill between 9301 and 9302.
                list2.addParameter("@BusType", flag ? "9302" : "9301");
                list2.addParameter("@HouseId", e.HouseId);
                list2.addParameter("@HouseType", SqlDbType.Int, 0x20, e.HouseType);
                list2.addParameter("@RepairNo", e.RepairNo);
                list2.addParameter("@StoreHouseId", SqlDbType.BigInt, 0x40, e.StoreHouseId);
                list2.addParameter("@IsContainFixedAsset", SqlDbType.Int, 0x20, e.IsContainFixedAsset);
                list2.addParameter("@InOutStockDate", e.InOutStockDate);
                list2.addParameter("@CompanyId", e.CompanyId);
                list2.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                list2.addParameter("@ApplyUserName", e.ApplyUserName);
                list2.addParameter("@Remark", e.Remark);
                list2.addParameter("@InStoreHouseId", SqlDbType.BigInt, 0x40, e.InStoreHouseId);
                list2.addParameter("@InCompanyId", e.InCompanyId);
                list2.addParameter("@InHouseId", e.InHouseId);
                list2.addParameter("@InReason", e.InReason);
                list2.addParameter("@MoveArea", SqlDbType.Int, 0x20, e.MoveArea);
                list2.addParameter("@OutDeptId", e.OutDeptId);
                list2.addParameter("@InDeptId", e.InDeptId);
                list2.addParameter("@AssetManageName", e.AssetManageName);
                list2.addParameter("@AssetManageAccount", e.AssetManageAccount);
                list2.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                list2.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                list2.addParameter("@InDeptCheckName", e.InDeptCheckName);
                list2.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                list2.addParameter("@FinancialName", e.FinancialName);
                list2.addParameter("@FinancialAccount", e.FinancialAccount);
                list2.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                list2.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                // UpdateUserID comes from the logged-in user, not from the entity.
                list2.addParameter("@CurrentUserID", SqlDbType.BigInt, 0x40, COSystemLib.Ado.SystemUsers.UserID);
                list2.addParameter("@CrossAreaRelationDBID", flag ? num2.ToString() : "0");
                // With XACT_ABORT ON, a runtime error in any statement rolls back the whole
                // transaction, so the header update, balance release, detail deletion and
                // reinsertion all apply or none do. The ReturnCode from Execute is passed back
                // unchanged.
                sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
                return COSystemLib.DataSource.Execute(sql, list2);
            }
            catch (Exception exception)
            {
                code.Code = -1;
                code.Summary = exception.Message;
                return code;
            }
        }

        /// <summary>
        /// Reads the DBID column of CRM_HouseInfo for a house id, using a connection string that
        /// comes from decrypting system parameter "90100585" rather than from the default
        /// connection. Only the first column of the first row is used, and 0 is returned when no
        /// row matches. Every cross-area check in this class compares two results of this method.
        /// </summary>
        public int GetDbIdByHouseID(long HouseID)
        {
            int num = 0;
            DataTable table = new DataTable();
            string sql = "select DBID from CRM_HouseInfo where ID = @HouseID ";
            ParameterList list = new ParameterList();
            list.addParameter("@HouseID", HouseID.ToString());
            string paramValue = new SystemParamValue().getParamValue("90100585", "1");
            SqlConnection conn = new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(paramValue));
            COSystemLib.DataSource.Query(conn, sql, list, table);
            if ((table != null) && (table.Rows.Count > 0))
            {
                num = COSystemLib.Base.PublicFuction.CNullToInt(table.Rows[0][0]);
            }
            return num;
        }

        /// <summary>
        /// Finds the bill whose BPMIncident matches and reports its ID, the database ids of its out
        /// house and in house, and whether they differ. It uses WyglConn when one is given and the
        /// default connection otherwise. The outputs start at 0 or false. If no bill matches, both
        /// house ids stay 0 and both lookups use house 0.
        /// </summary>
        public void CheckCrossAreaTransfer(string BPMIncident, SqlConnection WyglConn, out long BillID, out bool IsCrossArea, out int InDBID, out int OutDBID)
        {
            DataTable table = new DataTable();
            long num = 0L;
            long num2 = 0L;
            InDBID = 0;
            BillID = 0L;
            OutDBID = 0;
            IsCrossArea = false;
            string sql = "\r\n                    select ID,HouseId,InHouseId\r\n                    from SH_AssetInOutStockBill\r\n                    where BPMIncident = @BPMIncident";
            ParameterList list = new ParameterList();
            list.addParameter("@BPMIncident", BPMIncident.ToString());
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, sql, list, table);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, list, table);
            }
            // Only the first matching row is read. A null HouseId or InHouseId becomes 0 through
            // CNullToInt64.
            if ((table != null) && (table.Rows.Count > 0))
            {
                BillID = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["ID"]);
                num = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["HouseId"]);
                num2 = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["InHouseId"]);
            }
            // OutDBID comes from HouseId and InDBID from InHouseId. Example: 3 and 5 set
            // IsCrossArea to true.
            OutDBID = this.GetDbIdByHouseID(num);
            InDBID = this.GetDbIdByHouseID(num2);
            IsCrossArea = OutDBID != InDBID;
        }

        /// <summary>
        /// Works like CheckCrossAreaTransfer, but matches the bill on LanLingBPMIncident.
        /// ThirdDBBillCheck relies on it in the same way that DBBillCheck relies on the other.
        /// </summary>
        public void ThirdCheckCrossAreaTransfer(string BPMIncident, SqlConnection WyglConn, out long BillID, out bool IsCrossArea, out int InDBID, out int OutDBID)
        {
            DataTable table = new DataTable();
            long num = 0L;
            long num2 = 0L;
            InDBID = 0;
            BillID = 0L;
            OutDBID = 0;
            IsCrossArea = false;
            string sql = "\r\n                    select ID,HouseId,InHouseId\r\n                    from SH_AssetInOutStockBill\r\n                    where LanLingBPMIncident = @BPMIncident";
            ParameterList list = new ParameterList();
            list.addParameter("@BPMIncident", BPMIncident.ToString());
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, sql, list, table);
            }
            else
            {
                COSystemLib.DataSource.Query(sql, list, table);
            }
            if ((table != null) && (table.Rows.Count > 0))
            {
                BillID = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["ID"]);
                num = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["HouseId"]);
                num2 = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["InHouseId"]);
            }
            OutDBID = this.GetDbIdByHouseID(num);
            InDBID = this.GetDbIdByHouseID(num2);
            IsCrossArea = OutDBID != InDBID;
        }

        /// <summary>
        /// Creates the destination-side counterpart of an approved cross-area transfer. It reads
        /// the source bill's header and details through OutWyglConn and builds a 9303 header that
        /// points back to the source through OutDBID and the source BillNo. It saves the bill
        /// through AddBuyBillInStock on InWyglConn, marks it checked, adds its balance rows and
        /// records the link on the source bill. It returns sResult as AddBuyBillInStock left it, or
        /// an empty string when the source bill has no detail rows.
        /// </summary>
        public string CreateCrossAreaUnBuyRKBill(long BillID, int OutDBID, int InDBID, SqlConnection OutWyglConn = null, SqlConnection InWyglConn = null)
        {
            string sResult = "";
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            DataTable table = new InOutStock().QueryBuyInStockBillInfo(BillID, OutWyglConn);
            DataTable table2 = new InOutStock().QueryBuyInStockDetailInfo(BillID, OutWyglConn);
            if ((table2 != null) && (table2.Rows.Count > 0))
            {
                List<AssetInOutStockBillDetailE> lstDetail = new List<AssetInOutStockBillDetailE>();
                AssetInOutStockBillE e1 = new AssetInOutStockBillE();
                // The new header is placed in the receiving side. CompanyId comes from the source
                // InDeptId, HouseId from InHouseId and StoreHouseId from InStoreHouseId.
                // CreateUserID is carried over from the source bill.
                e1.CompanyId = COSystemLib.Base.PublicFuction.CNullToStr(table.Rows[0]["InDeptId"]);
                e1.HouseId = COSystemLib.Base.PublicFuction.CNullToStr(table.Rows[0]["InHouseId"]);
                e1.IsContainFixedAsset = 0;
                e1.BusType = "9303";
                e1.StoreHouseId = COSystemLib.Base.PublicFuction.CNullToInt64(table.Rows[0]["InStoreHouseId"]);
                e1.HouseType = 1;
                e1.CheckStatus = 1;
                e1.CrossAreaRelationDBID = OutDBID;
                e1.CrossAreaRelationSuccess = 1;
                e1.CrossAreaRelationBillNo = COSystemLib.Base.PublicFuction.CNullToStr(table.Rows[0]["BillNo"]);
                e1.CreateUserID = COSystemLib.Base.PublicFuction.CNullToInt(table.Rows[0]["CreateUserID"]);
                foreach (DataRow row in table2.Rows)
                {
                    AssetInOutStockBillDetailE item = new AssetInOutStockBillDetailE();
                    item.MaterialID = COSystemLib.Base.PublicFuction.CNullToInt64(row["MaterialID"]);
                    item.MaterialCode = COSystemLib.Base.PublicFuction.CNullToStr(row["MaterialCode"]);
                    item.AssetClass = COSystemLib.Base.PublicFuction.CNullToInt(row["AssetClass"]);
                    item.NCCode = COSystemLib.Base.PublicFuction.CNullToStr(row["NCCode"]);
                    item.AssetCode = COSystemLib.Base.PublicFuction.CNullToStr(row["AssetCode"]);
                    item.Brand = COSystemLib.Base.PublicFuction.CNullToStr(row["Brand"]);
                    item.Spec = COSystemLib.Base.PublicFuction.CNullToStr(row["Spec"]);
                    item.Model = COSystemLib.Base.PublicFuction.CNullToStr(row["Model"]);
                    item.Unit = COSystemLib.Base.PublicFuction.CNullToStr(row["Unit"]);
                    item.Amount = COSystemLib.Base.PublicFuction.CNullToDec(row["Amount"]);
                    item.Price = COSystemLib.Base.PublicFuction.CNullToDec(row["Price"]);
                    item.MinUnitAmount = COSystemLib.Base.PublicFuction.CNullToDec(row["MinUnitAmount"]);
                    item.StockPrice = COSystemLib.Base.PublicFuction.CNullToDec(row["StockPrice"]);
                    // UnitConvertRate, PicFileID and FromDetailID are set to 0 instead of being
                    // copied, so no new detail refers to a source-side detail ID.
                    item.UnitConvertRate = 0;
                    item.TotalMoney = COSystemLib.Base.PublicFuction.CNullToDec(row["TotalMoney"]);
                    item.Invoice = COSystemLib.Base.PublicFuction.CNullToStr(row["Invoice"]);
                    item.InvoiceType = COSystemLib.Base.PublicFuction.CNullToInt(row["InvoiceType"]);
                    item.Warranty = COSystemLib.Base.PublicFuction.CNullToStr(row["Warranty"]);
                    item.WarrantyPeriod = COSystemLib.Base.PublicFuction.CNullToStr(row["WarrantyPeriod"]);
                    item.ProductionDate = COSystemLib.Base.PublicFuction.CNullToStr(row["ProductionDate"]);
                    item.PicFileID = 0L;
                    item.Remark = COSystemLib.Base.PublicFuction.CNullToStr(row["Remark"]);
                    item.FromDetailID = 0L;
                    // Any detail with AssetClass 3 sets IsContainFixedAsset to 1 for the whole
                    // header; otherwise it stays at the 0 set above.
                    if (item.AssetClass == 3)
                    {
                        e1.IsContainFixedAsset = 1;
                    }
                    lstDetail.Add(item);
                }
                // AddBuyBillInStock writes the new bill number into sResult through the ref
                // argument. The follow-up steps run only when its Code is positive.
                code = new InOutStock().AddBuyBillInStock(e1, lstDetail, ref sResult, InWyglConn);
                if (code.Code > 0)
                {
                    // On the destination side, the new 9303 bill is found by its number, set to
                    // CheckStatus 1 and stamped with the server time as SubmitDate and
                    // InOutStockDate. Then one SH_MaterialBalance row is inserted per detail, with
                    // AssetStatus 2, the bill number as BatchNo and the detail ID as RKDetailId.
                    // Example: 4 units at StockPrice 10 with TotalMoney 40 give Amount 4, Price 10
                    // and Balance 40.
                    string sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,SubmitDate=GETDATE(),InOutStockDate=GETDATE(),CreateUserID =@CreateUserID where BillNo=@BillNo AND BusType in (9303) \n";
                    sql = sql + "insert into SH_MaterialBalance(MaterialID,StoreHouseID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,CreateDate,AssetCode,AssetStatus,RKDetailId,MaterialType,NCCode)\r\nselect d.MaterialID,b.StoreHouseId,b.BillNo,d.MinUnitAmount,d.StockPrice,d.TotalMoney,GETDATE(),b.CreateUserID,GETDATE(),d.AssetCode,2,d.ID,d.AssetClass,d.NCCode from SH_AssetInOutStockBillDetail d\r\nleft join SH_AssetInOutStockBill b on d.BillID=b.ID\r\nwhere b.BillNo=@BillNo AND b.BusType in (9303)";
                    ParameterList paras = new ParameterList();
                    paras.addParameter("@CheckStatus", "1");
                    paras.addParameter("@BillNo", sResult.ToString());
                    paras.addParameter("@CreateUserID", SqlDbType.BigInt, 0x40, e1.CreateUserID);
                    if (InWyglConn != null)
                    {
                        code = COSystemLib.DataSource.Execute(InWyglConn, sql, paras);
                    }
                    else
                    {
                        code = COSystemLib.DataSource.Execute(sql, paras);
                    }
                    if (code.Code > 0)
                    {
                        paras = new ParameterList();
                        // The source bill is marked CrossAreaRelationSuccess = 1 with the new bill
                        // number only after the destination batch has returned a positive code.
                        sql = "update SH_AssetInOutStockBill set CrossAreaRelationBillNo = @CrossAreaRelationBillNo,CrossAreaRelationSuccess = 1 where ID = @BillID";
                        paras.addParameter("@CrossAreaRelationBillNo", sResult.ToString());
                        paras.addParameter("@BillID", BillID.ToString());
                        if (OutWyglConn != null)
                        {
                            code = COSystemLib.DataSource.Execute(OutWyglConn, sql, paras);
                        }
                        else
                        {
                            code = COSystemLib.DataSource.Execute(sql, paras);
                        }
                    }
                }
            }
            return sResult;
        }

        /// <summary>
        /// Sets CheckStatus on the 9301 and 9302 bills matched by BPMIncident and adjusts
        /// SH_MaterialBalance in the same transaction. Status 1 deducts the transferred quantities
        /// from the source rows. For a same-database transfer it also inserts the destination rows;
        /// for a cross-area transfer those rows are created afterwards in the other database.
        /// Status 4 only releases frozen quantities, and other statuses change only CheckStatus.
        /// The returned code is that of the transactional batch.
        /// </summary>
        public COSystemLib.Base.ReturnCode DBBillCheck(int CheckStatus, string BPMIncident, SqlConnection WyglConn)
        {
            string sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus where BPMIncident=@Incident  AND BusType IN ('9301','9302') \n";
            bool IsCrossArea = false;
            int InDBID = 0;
            int OutDBID = 0;
            long BillID = 0L;
            string str2 = "";
            if (CheckStatus == 1)
            {
                // The cross-area test has to run before the SQL is built, because it decides
                // whether destination rows are inserted in this same batch. It reads the bill as
                // stored before this update.
                this.CheckCrossAreaTransfer(BPMIncident, WyglConn, out BillID, out IsCrossArea, out InDBID, out OutDBID);
            }
            if (CheckStatus == 1)
            {
                // The temp table sums MinUnitAmount per FromDetailID over every detail of the
                // incident. Several details drawing on one source row are therefore deducted as a
                // single amount.
                sql = sql + "DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) \r\nINSERT INTO @tempTable (FromDetailID,Amount)\r\nSELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A \r\n\tINNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID\r\nwhere B.BPMIncident=@Incident and B.BusType IN ('9301','9302')\r\ngroup by FromDetailID\r\n";
                if (IsCrossArea)
                {
                    // For a cross-area transfer, Amount and FreezeAmount both drop by the summed
                    // quantity, Balance is recomputed at the row's Price, and AssetStatus becomes
                    // 12. Example: Amount 10, FreezeAmount 4, Price 2.5 and a sum of 4 give Amount
                    // 6, FreezeAmount 0 and Balance 15.
                    sql = sql + " UPDATE SH_MaterialBalance\r\nSET Amount = A.Amount - B.Amount, FreezeAmount = A.FreezeAmount - B.Amount, Balance = (A.Amount - B.Amount) * A.Price, AssetStatus = 12, UpdateDate = GETDATE()\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                }
                else
                {
                    // For a same-database transfer, the deduction is the same as in the cross-area
                    // case, but AssetStatus becomes 1.
                    sql = sql + " UPDATE SH_MaterialBalance\r\nSET Amount = A.Amount - B.Amount, FreezeAmount = A.FreezeAmount - B.Amount, Balance = (A.Amount - B.Amount) * A.Price, AssetStatus = 1, UpdateDate = GETDATE()\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                    // One new balance row per detail is inserted into the bill's InStoreHouseId,
                    // with the transfer BillNo as batch and the detail ID as RKDetailId. That
                    // RKDetailId is the value a later bill's FromDetailID is joined against.
                    sql = sql + " \r\ninsert into SH_MaterialBalance(MaterialID,StoreHouseID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,CreateDate,AssetCode,AssetStatus,RKDetailId,MaterialType,NCCode)\r\nselect d.MaterialID,b.InStoreHouseId,b.BillNo,d.MinUnitAmount,d.StockPrice,d.TotalMoney,GETDATE(),b.CreateUserID,GETDATE(),d.AssetCode,2,d.ID,d.AssetClass,d.NCCode from SH_AssetInOutStockBillDetail d\r\nleft join SH_AssetInOutStockBill b on d.BillID=b.ID\r\nwhere b.BPMIncident=@Incident and b.BusType IN ('9301','9302') ";
                }
            }
            else if (CheckStatus == 4)
            {
                // For status 4, only FreezeAmount drops by the summed quantity and AssetStatus
                // returns to 2. Amount and Balance are untouched, which matches the release in
                // EditDBBillStock.
                sql = sql + "DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) \r\nINSERT INTO @tempTable(FromDetailID, Amount)\r\nSELECT FromDetailID, SUM(MinUnitAmount)from SH_AssetInOutStockBillDetail A\r\n\r\n    INNER JOIN SH_AssetInOutStockBill B on B.ID = A.BillID\r\nwhere B.BPMIncident = @Incident and B.BusType IN(9301,9302)\r\ngroup by FromDetailID\r\n\r\nUPDATE SH_MaterialBalance\r\nSET FreezeAmount = FreezeAmount - B.Amount, UpdateDate = GETDATE(), AssetStatus = 2\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            }
            ParameterList list = new ParameterList();
            list.addParameter("@CheckStatus", CheckStatus.ToString());
            list.addParameter("@Incident", SqlDbType.VarChar, 50, BPMIncident);
            // Wrapping the batch in XACT_ABORT and a transaction keeps the status change and
            // balance adjustments together.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            if (WyglConn != null)
            {
                code = COSystemLib.DataSource.Execute(WyglConn, sql, list);
            }
            else
            {
                code = COSystemLib.DataSource.Execute(sql, list);
            }
            // The destination step runs only after this batch has succeeded with status 1 on a
            // cross-area bill. The destination connection comes from QuerySubHouseConnStr for
            // InDBID; an empty string passes null, and the returned code does not reflect this
            // step.
            if (((code.Code > 0) && (CheckStatus == 1)) && IsCrossArea)
            {
                string selfConnStr = new Inventory().QuerySubHouseConnStr(InDBID.ToString());
                SqlConnection inWyglConn = (selfConnStr == "") ? null : new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(selfConnStr));
                str2 = this.CreateCrossAreaUnBuyRKBill(BillID, OutDBID, InDBID, WyglConn, inWyglConn);
            }
            return code;
        }

        /// <summary>
        /// Follows the same flow as DBBillCheck, but keys on LanLingBPMIncident and uses
        /// ThirdCheckCrossAreaTransfer. The SQL for statuses 1 and 4 differs only in the column it
        /// matches.
        /// </summary>
        public COSystemLib.Base.ReturnCode ThirdDBBillCheck(int CheckStatus, string BPMIncident, SqlConnection WyglConn)
        {
            string sql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus where LanLingBPMIncident=@Incident  AND BusType IN ('9301','9302') \n";
            bool IsCrossArea = false;
            int InDBID = 0;
            int OutDBID = 0;
            long BillID = 0L;
            string str2 = "";
            if (CheckStatus == 1)
            {
                this.ThirdCheckCrossAreaTransfer(BPMIncident, WyglConn, out BillID, out IsCrossArea, out InDBID, out OutDBID);
            }
            if (CheckStatus == 1)
            {
                // Same per-source aggregation as in DBBillCheck, limited to the 9301 and 9302
                // bills of this LanLingBPMIncident.
                sql = sql + "DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) \r\nINSERT INTO @tempTable (FromDetailID,Amount)\r\nSELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A \r\n\tINNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID\r\nwhere B.LanLingBPMIncident=@Incident and B.BusType IN ('9301','9302')\r\ngroup by FromDetailID\r\n";
                if (IsCrossArea)
                {
                    sql = sql + " UPDATE SH_MaterialBalance\r\nSET Amount = A.Amount - B.Amount, FreezeAmount = A.FreezeAmount - B.Amount, Balance = (A.Amount - B.Amount) * A.Price, AssetStatus = 12, UpdateDate = GETDATE()\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                }
                else
                {
                    sql = sql + " UPDATE SH_MaterialBalance\r\nSET Amount = A.Amount - B.Amount, FreezeAmount = A.FreezeAmount - B.Amount, Balance = (A.Amount - B.Amount) * A.Price, AssetStatus = 1, UpdateDate = GETDATE()\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                    sql = sql + " \r\ninsert into SH_MaterialBalance(MaterialID,StoreHouseID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,CreateDate,AssetCode,AssetStatus,RKDetailId,MaterialType,NCCode)\r\nselect d.MaterialID,b.InStoreHouseId,b.BillNo,d.MinUnitAmount,d.StockPrice,d.TotalMoney,GETDATE(),b.CreateUserID,GETDATE(),d.AssetCode,2,d.ID,d.AssetClass,d.NCCode from SH_AssetInOutStockBillDetail d\r\nleft join SH_AssetInOutStockBill b on d.BillID=b.ID\r\nwhere b.LanLingBPMIncident=@Incident and b.BusType IN ('9301','9302') ";
                }
            }
            else if (CheckStatus == 4)
            {
                sql = sql + "DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) \r\nINSERT INTO @tempTable(FromDetailID, Amount)\r\nSELECT FromDetailID, SUM(MinUnitAmount)from SH_AssetInOutStockBillDetail A\r\n\r\n    INNER JOIN SH_AssetInOutStockBill B on B.ID = A.BillID\r\nwhere B.LanLingBPMIncident = @Incident and B.BusType IN(9301,9302)\r\ngroup by FromDetailID\r\n\r\nUPDATE SH_MaterialBalance\r\nSET FreezeAmount = FreezeAmount - B.Amount, UpdateDate = GETDATE(), AssetStatus = 2\r\nFROM SH_MaterialBalance A\r\nINNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            }
            ParameterList list = new ParameterList();
            list.addParameter("@CheckStatus", CheckStatus.ToString());
            list.addParameter("@Incident", SqlDbType.VarChar, 50, BPMIncident);
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            COSystemLib.Base.ReturnCode code = new COSystemLib.Base.ReturnCode();
            if (WyglConn != null)
            {
                code = COSystemLib.DataSource.Execute(WyglConn, sql, list);
            }
            else
            {
                code = COSystemLib.DataSource.Execute(sql, list);
            }
            // As in DBBillCheck, the destination bill is created only after a successful status-1
            // batch on a cross-area bill, and its outcome does not change the returned code.
            if (((code.Code > 0) && (CheckStatus == 1)) && IsCrossArea)
            {
                string selfConnStr = new Inventory().QuerySubHouseConnStr(InDBID.ToString());
                SqlConnection inWyglConn = (selfConnStr == "") ? null : new SqlConnection(COSystemLib.Base.PublicFuction.Decrypt(selfConnStr));
                str2 = this.CreateCrossAreaUnBuyRKBill(BillID, OutDBID, InDBID, WyglConn, inWyglConn);
            }
            return code;
        }

        /// <summary>
        /// Entry point for saving a bill. When SystemUsers.UserID is 0, it returns Code -100 with a
        /// message asking the user to log in again. Otherwise, an e.ID above zero goes to
        /// EditBFBillStock and any other value to AddBFBillStock.
        /// </summary>
        public ReturnCode SaveBFBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            if (SystemUsers.UserID == 0L)
            {
                return new ReturnCode { 
                    Code = -100,
                    Summary = "登录状态失效，请退出系统重新登录!"
                };
            }
            if (e.ID > 0L)
            {
                return this.EditBFBillStock(e, lst);
            }
            return this.AddBFBillStock(e, lst);
        }
    }
}
