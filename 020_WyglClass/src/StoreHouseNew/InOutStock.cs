/*
 * Saves stock-in bills whose lines can be drawn from purchase bill details, sending each save to
 * the database as one SQL batch inside a transaction. SaveBuyBillInStock first records which
 * purchase bills the lines come from. It then routes to AddBuyBillInStock for a bill with ID 0, or
 * to UpdateBuyBillInStock for an existing one. The add paths look up a house code, draw a bill
 * number and append SQL from BuyDetailInStockAmountAdd, which keeps each purchase detail's
 * InStockAmount in step with the lines received against it, and from BuyBillInStockListSql, which
 * writes the detail rows. AddPYInStock follows the same add path after first updating inventory
 * plan records. BuyInStockListConvert separately splits lines of asset class 2 or 3 into one line
 * per unit, each with its own asset code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using WyglClass.StoreHouseNew.Entity;
using System.Data.SqlClient;
using Newtonsoft.Json;
using COSystemLib.Ado;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        /// <summary>
        /// Entry point for saving a stock-in bill. It fills the bill's FromBuyBillId and FromBillNo
        /// from the purchase bills behind its lines, then inserts or updates the bill depending on
        /// whether it already has an ID.
        /// </summary>
        public ReturnCode SaveBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A user ID of 0 means there is no logged-in user, so the method returns code -100
            // before any query runs.
            if (SystemUsers.UserID == 0L)
            {
                ReturnCode returnCode = new ReturnCode();
                returnCode.Code = -100;
                returnCode.Summary = "登录状态失效，请退出系统重新登录!";
                return returnCode;
            }
            // Collects the positive FromDetailID values as a comma list. For example, lines with
            // FromDetailID 5, 0 and 7 build "5,7,". Lines not drawn from a purchase detail are
            // skipped.
            string text = "";
            foreach (AssetInOutStockBillDetailE current in lst)
            {
                if (PublicFuction.CNullToInt64(current.FromDetailID) > 0L)
                {
                    text = text + PublicFuction.CNullToInt64(current.FromDetailID).ToString() + ",";
                }
            }
            // When no line has a source detail, the lookup is skipped and the bill's own
            // FromBuyBillId and FromBillNo stay as given.
            if (text.Length > 0)
            {
                // Drops the trailing comma, so "5,7," becomes "5,7", which is spliced into the IN
                // list below.
                text = text.Substring(0, text.Length - 1);
                // Finds the distinct purchase bills that own the listed details. The LEFT JOIN
                // keeps a detail whose bill row is absent, giving a null ID and number for it.
                string text2 = "SELECT DISTINCT b.ID,b.BillNo FROM SH_AssetBuyBillDetail a WITH(NOLOCK) LEFT JOIN SH_AssetBuyBill b WITH(NOLOCK) ON a.BuyBillID = b.ID WHERE a.ID IN (" + text + ")";
                // Folds the rows into a single row of two comma lists, using FOR XML PATH('') to
                // concatenate and STUFF to remove the leading comma. For example, bills (3, A1)
                // and (9, B2) give BuyBillIDs "3,9" and BuyBillNos "A1,B2". The inner query text
                // is embedded twice, once for each list.
                text2 = "SELECT STUFF((SELECT ','+ CAST(ID AS VARCHAR(2000)) FROM  ( " + text2 + " ) A FOR xml path('')),1,1,'') AS BuyBillIDs,STUFF((SELECT ','+ CAST(BillNo AS VARCHAR(2000)) FROM  ( " + text2 + " ) A FOR xml path('')),1,1,'') AS BuyBillNos";
                DataTable dataTable = new DataTable();
                DataSource.Query(text2, null, dataTable);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // An empty aggregate leaves the caller's existing values in place instead of
                    // blanking them. The same rule applies to the bill numbers on the next line.
                    e.FromBuyBillId = ((PublicFuction.CNullToStr(dataTable.Rows[0]["BuyBillIDs"]).Length > 0) ? PublicFuction.CNullToStr(dataTable.Rows[0]["BuyBillIDs"]) : e.FromBuyBillId);
                    e.FromBillNo = ((PublicFuction.CNullToStr(dataTable.Rows[0]["BuyBillNos"]).Length > 0) ? PublicFuction.CNullToStr(dataTable.Rows[0]["BuyBillNos"]) : e.FromBillNo);
                }
            }
            // An ID of 0 marks a bill that has not been stored yet.
            if (e.ID == 0L)
            {
                return this.AddBuyBillInStock(e, lst);
            }
            return this.UpdateBuyBillInStock(e, lst);
        }

        /// <summary>
        /// Convenience overload that discards the generated bill number. It passes no connection,
        /// so the work runs on DataSource's default connection.
        /// </summary>
        public ReturnCode AddBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            string str = "";
            return this.AddBuyBillInStock(e, lst, ref str);
        }

        /// <summary>
        /// Builds and runs one transactional batch that inserts the bill header, raises the
        /// received amounts on the source purchase details and inserts the detail lines. BillNo
        /// receives the generated number as soon as it is drawn, even if the batch later fails.
        /// When WyglConn is given, the lookups and the batch all use that connection.
        /// </summary>
        public ReturnCode AddBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst, ref string BillNo, SqlConnection WyglConn = null)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                string str = "";
                // The house code must split on '-' into at least two parts. Only the first part is
                // used, as the prefix of the bill number; for example, "P01-X" yields the prefix
                // "P01-ZCRK".
                string houseResIDs = GetHouseResIDs(e.HouseId, WyglConn);
                if (string.IsNullOrEmpty(houseResIDs) || houseResIDs.Split(new char[] { '-' }).Length < 2)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "请先联系管理员维护项目代码!";
                    return returnCode;
                }
                string[] array = houseResIDs.Split(new char[] { '-' });
                // Draws the next number for that prefix from AssetBuy.GetSHBillNoCode. An empty
                // result stops the method here, before any SQL is sent.
                BillNo = AssetBuy.GetSHBillNoCode(array[0] + "-ZCRK", 5, WyglConn);
                if(string.IsNullOrEmpty(BillNo))
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "入库单号生成失败，请重试!";
                    return returnCode;
                }
                // Writes the number back to the entity so the caller's object and the @BillNo
                // parameter carry the same value.
                e.BillNo = BillNo;
                // The insert runs only if no bill already carries this number. Otherwise the ELSE
                // branch appended below raises an error and rolls back. The check locks the number
                // until the commit, so two saves that draw the same number cannot both create a bill.
                str += "IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WITH (UPDLOCK, HOLDLOCK) WHERE BillNo=@BillNo)\r\nBEGIN\r\n  INSERT INTO SH_AssetInOutStockBill(\r\n                  Title,\r\n\t\t\t      BillNo,\r\n                  CompanyId,\r\n                  HouseId,\r\n                  InOutStockDate,\r\n                  ReceptionTime,\r\n                  ApplyUserAccount,\r\n                  ApplyUserName,\r\n                  ApplyDeptId,\r\n                  IsContainFixedAsset,\r\n                  InvoiceType,\r\n                  Invoice,\r\n                  BusType,\r\n                  StoreHouseId,\r\n                  DeptReceiverAccount,\r\n                  DeptReceiveName,\r\n                  BuyerAccount,\r\n                  BuyerName,\r\n                  FinancialAccount,\r\n                  FinancialName,\r\n                  FromBuyBillId,\r\n                  FromBillNo,\r\n                  FileID,\r\n                  CheckStatus,\r\n                  CreateUserID,\r\n                  CreateDate,\r\n                  UpdateUserID,\r\n                  UpdateDate,\r\n                  PropertyManagement,\r\n                  PropertyManagementName,\r\n                  PropertyCenterManager,\r\n                  PropertyCenterManagerAccount,\r\n                  PropertyManagementLeader,\r\n                  PropertyManagementLeaderName,\r\n                  SupplierType,\r\n                  CrossAreaRelationBillNo,\r\n                  CrossAreaRelationSuccess,\r\n                  CrossAreaRelationDBID,\r\n                  InventoryPlanDetailId\r\n                    )\r\n                    VALUES(\r\n                      @Title,\r\n                      @BillNo,\r\n                      @CompanyId,\r\n                      @HouseId,\r\n                      @InOutStockDate,\r\n                      @ReceptionTime,\r\n                      @ApplyUserAccount,\r\n                      @ApplyUserName,\r\n                      @ApplyDeptId,\r\n                      @IsContainFixedAsset,\r\n                      @InvoiceType,\r\n                      @Invoice,\r\n                      @BusType,\r\n                      @StoreHouseId,\r\n                      @DeptReceiverAccount,\r\n                      @DeptReceiveName,\r\n                      @BuyerAccount,\r\n                      @BuyerName,\r\n                      @FinancialAccount,\r\n                      @FinancialName,\r\n                      @FromBuyBillId,\r\n                      @FromBillNo,\r\n                      @FileID,\r\n                      @CheckStatus,\r\n                      @CurrentUserID,\r\n                      GETDATE(),\r\n                      @CurrentUserID,\r\n                      GETDATE(),\r\n                      @PropertyManagement,\r\n                      @PropertyManagementName,\r\n                      @PropertyCenterManager,\r\n                      @PropertyCenterManagerAccount,\r\n                      @PropertyManagementLeader,\r\n                      @PropertyManagementLeaderName,\r\n                      @SupplierType,\r\n                      @CrossAreaRelationBillNo,\r\n                      @CrossAreaRelationSuccess,\r\n                      @CrossAreaRelationDBID,\r\n                      @InventoryPlanDetailId\r\n                    )";
                // The new row's ID is read back by bill number into @BillID, so the detail inserts
                // in the same batch can refer to it. BuyBillInStockListSql writes the name @BillID
                // unquoted into each VALUES tuple, and the server converts it there.
                str += "declare @BillID varchar(50) \n";
                str += " select @BillID=ID from SH_AssetInOutStockBill where BillNo=@BillNo \n";
                // Passing BillID 0 produces only increments with no reversal, because a new bill
                // has no earlier lines to undo.
                str += this.BuyDetailInStockAmountAdd(lst, 0L);
                // An empty list adds no INSERT, so the header is saved without detail rows.
                str += this.BuyBillInStockListSql("@BillID", lst);
                // Closes the BEGIN block opened by the IF NOT EXISTS check. The ELSE branch raises
                // an error and rolls back when the number is already taken.
                str += "END\r\n                    ELSE\r\n                    BEGIN\r\n\t                      RAISERROR('入库单号生成失败，请重试!',16,1)\r\n                          ROLLBACK TRANSACTION\r\n                          RETURN\r\n                    END";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@Title", e.Title);
                parameterList.addParameter("@BillNo", e.BillNo);
                parameterList.addParameter("@CompanyId", e.CompanyId);
                parameterList.addParameter("@HouseId", e.HouseId);
                parameterList.addParameter("@InOutStockDate", e.InOutStockDate);
                parameterList.addParameter("@ReceptionTime", e.ReceptionTime);
                parameterList.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                parameterList.addParameter("@ApplyUserName", e.ApplyUserName);
                parameterList.addParameter("@ApplyDeptId", e.ApplyDeptId);
                parameterList.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                parameterList.addParameter("@InvoiceType", e.InvoiceType.ToString());
                parameterList.addParameter("@Invoice", e.Invoice);
                parameterList.addParameter("@BusType", e.BusType);
                parameterList.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                parameterList.addParameter("@DeptReceiverAccount", e.DeptReceiverAccount);
                parameterList.addParameter("@DeptReceiveName", e.DeptReceiveName);
                parameterList.addParameter("@BuyerAccount", e.BuyerAccount);
                parameterList.addParameter("@BuyerName", e.BuyerName);
                parameterList.addParameter("@FinancialAccount", e.FinancialAccount);
                parameterList.addParameter("@FinancialName", e.FinancialName);
                parameterList.addParameter("@FromBuyBillId", e.FromBuyBillId);
                parameterList.addParameter("@FromBillNo", e.FromBillNo);
                parameterList.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);
                // A newly added bill always starts with CheckStatus "0".
                parameterList.addParameter("@CheckStatus", "0");
                // For BusType "9102", the creator and updater columns take e.CreateUserID. For
                // every other type they take the logged-in user.
                parameterList.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, (e.BusType == "9102")? e.CreateUserID : SystemUsers.UserID);
                parameterList.addParameter("@PropertyManagement", e.PropertyManagement);
                parameterList.addParameter("@PropertyManagementName", e.PropertyManagementName);
                parameterList.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
                parameterList.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
                parameterList.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                parameterList.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                parameterList.addParameter("@SupplierType", e.SupplierType);
                parameterList.addParameter("@CrossAreaRelationBillNo", e.CrossAreaRelationBillNo);
                parameterList.addParameter("@CrossAreaRelationSuccess", SqlDbType.Int, 2, e.CrossAreaRelationSuccess);
                parameterList.addParameter("@CrossAreaRelationDBID", SqlDbType.Int, 2, e.CrossAreaRelationDBID);
                parameterList.addParameter("@InventoryPlanDetailId", SqlDbType.BigInt, 64, e.InventoryPlanDetailId);
                // The whole batch runs in one transaction with XACT_ABORT ON, so a runtime error
                // in any statement rolls back the header, the amount updates and the detail rows
                // together.
                str = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + str + " \r\nCOMMIT TRANSACTION";
                // Runs on the caller's connection when one is supplied, so this save can share
                // that connection with the caller's other work.
                if (WyglConn != null)
                {
                    returnCode = DataSource.Execute(WyglConn, str, parameterList);
                }
                else
                {
                    returnCode = DataSource.Execute(str, parameterList);
                }
                return returnCode;
            }
            catch (Exception ex)
            {
                returnCode.Code = -1;
                returnCode.Summary = ex.Message;
                return returnCode;
            }
        }

        //根据盘盈缺数量更新和对应台账状态为盘盈
        public ReturnCode AddPYInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst, ref string BillNo, SqlConnection WyglConn = null)
        {
            // Builds the same stock-in batch as AddBuyBillInStock, with the inventory plan and
            // balance updates placed in front of it.
            ReturnCode returnCode = new ReturnCode();
            try
            {
                //盘盈状态更新
                string str = "";
                // These statements come before the IF NOT EXISTS check but inside the same
                // transaction, so the ELSE rollback on a duplicate number also undoes them. The
                // balance update reaches SH_MaterialBalance through RKDetailId, and only for
                // inventory rows of this plan detail whose AdjustAmount is below zero.
                str += "UPDATE InventoryPlanDetail SET SchemeStatus=4 WHERE ID = @InventoryPlanDetailId\r\n                        update b set b.AssetStatus=9\r\n                        FROM InventoryDetail I WITH (NOLOCK)\r\n                        left join SH_MaterialBalance B WITH(NOLOCK) ON I.RKDetailId = B.RKDetailId\r\n                        WHERE I.AdjustAmount < 0 and I.PlanDetailID = @InventoryPlanDetailId ";
                // If the house code or bill number check fails, the method returns before any SQL
                // runs, so the status updates above are not applied either.
                string houseResIDs = GetHouseResIDs(e.HouseId, WyglConn);
                if (string.IsNullOrEmpty(houseResIDs) || houseResIDs.Split(new char[] { '-' }).Length < 2)
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "请先联系管理员维护项目代码!";
                    return returnCode;
                }
                string[] array = houseResIDs.Split(new char[] { '-' });
                BillNo = AssetBuy.GetSHBillNoCode(array[0] + "-ZCRK", 5, WyglConn);
                if (string.IsNullOrEmpty(BillNo))
                {
                    returnCode.Code = -1;
                    returnCode.Summary = "入库单号生成失败，请重试!";
                    return returnCode;
                }
                e.BillNo = BillNo;
                // This header insert is the same as the one in AddBuyBillInStock. A change to the
                // column list has to be made in both places.
                str += "IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WITH (UPDLOCK, HOLDLOCK) WHERE BillNo=@BillNo)\r\nBEGIN\r\n  INSERT INTO SH_AssetInOutStockBill(\r\n                  Title,\r\n\t\t\t      BillNo,\r\n                  CompanyId,\r\n                  HouseId,\r\n                  InOutStockDate,\r\n                  ReceptionTime,\r\n                  ApplyUserAccount,\r\n                  ApplyUserName,\r\n                  ApplyDeptId,\r\n                  IsContainFixedAsset,\r\n                  InvoiceType,\r\n                  Invoice,\r\n                  BusType,\r\n                  StoreHouseId,\r\n                  DeptReceiverAccount,\r\n                  DeptReceiveName,\r\n                  BuyerAccount,\r\n                  BuyerName,\r\n                  FinancialAccount,\r\n                  FinancialName,\r\n                  FromBuyBillId,\r\n                  FromBillNo,\r\n                  FileID,\r\n                  CheckStatus,\r\n                  CreateUserID,\r\n                  CreateDate,\r\n                  UpdateUserID,\r\n                  UpdateDate,\r\n                  PropertyManagement,\r\n                  PropertyManagementName,\r\n                  PropertyCenterManager,\r\n                  PropertyCenterManagerAccount,\r\n                  PropertyManagementLeader,\r\n                  PropertyManagementLeaderName,\r\n                  SupplierType,\r\n                  CrossAreaRelationBillNo,\r\n                  CrossAreaRelationSuccess,\r\n                  CrossAreaRelationDBID,\r\n                  InventoryPlanDetailId\r\n                    )\r\n                    VALUES(\r\n                      @Title,\r\n                      @BillNo,\r\n                      @CompanyId,\r\n                      @HouseId,\r\n                      @InOutStockDate,\r\n                      @ReceptionTime,\r\n                      @ApplyUserAccount,\r\n                      @ApplyUserName,\r\n                      @ApplyDeptId,\r\n                      @IsContainFixedAsset,\r\n                      @InvoiceType,\r\n                      @Invoice,\r\n                      @BusType,\r\n                      @StoreHouseId,\r\n                      @DeptReceiverAccount,\r\n                      @DeptReceiveName,\r\n                      @BuyerAccount,\r\n                      @BuyerName,\r\n                      @FinancialAccount,\r\n                      @FinancialName,\r\n                      @FromBuyBillId,\r\n                      @FromBillNo,\r\n                      @FileID,\r\n                      @CheckStatus,\r\n                      @CurrentUserID,\r\n                      GETDATE(),\r\n                      @CurrentUserID,\r\n                      GETDATE(),\r\n                      @PropertyManagement,\r\n                      @PropertyManagementName,\r\n                      @PropertyCenterManager,\r\n                      @PropertyCenterManagerAccount,\r\n                      @PropertyManagementLeader,\r\n                      @PropertyManagementLeaderName,\r\n                      @SupplierType,\r\n                      @CrossAreaRelationBillNo,\r\n                      @CrossAreaRelationSuccess,\r\n                      @CrossAreaRelationDBID,\r\n                      @InventoryPlanDetailId\r\n                    )";
                str += "declare @BillID varchar(50) \n";
                str += " select @BillID=ID from SH_AssetInOutStockBill where BillNo=@BillNo \n";
                str += this.BuyDetailInStockAmountAdd(lst, 0L);
                str += this.BuyBillInStockListSql("@BillID", lst);
                str += "END\r\n                    ELSE\r\n                    BEGIN\r\n\t                      RAISERROR('入库单号生成失败，请重试!',16,1)\r\n                          ROLLBACK TRANSACTION\r\n                          RETURN\r\n                    END";
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@Title", e.Title);
                parameterList.addParameter("@BillNo", e.BillNo);
                parameterList.addParameter("@CompanyId", e.CompanyId);
                parameterList.addParameter("@HouseId", e.HouseId);
                parameterList.addParameter("@InOutStockDate", e.InOutStockDate);
                parameterList.addParameter("@ReceptionTime", e.ReceptionTime);
                parameterList.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                parameterList.addParameter("@ApplyUserName", e.ApplyUserName);
                parameterList.addParameter("@ApplyDeptId", e.ApplyDeptId);
                parameterList.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                parameterList.addParameter("@InvoiceType", e.InvoiceType.ToString());
                parameterList.addParameter("@Invoice", e.Invoice);
                parameterList.addParameter("@BusType", e.BusType);
                parameterList.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                parameterList.addParameter("@DeptReceiverAccount", e.DeptReceiverAccount);
                parameterList.addParameter("@DeptReceiveName", e.DeptReceiveName);
                parameterList.addParameter("@BuyerAccount", e.BuyerAccount);
                parameterList.addParameter("@BuyerName", e.BuyerName);
                parameterList.addParameter("@FinancialAccount", e.FinancialAccount);
                parameterList.addParameter("@FinancialName", e.FinancialName);
                parameterList.addParameter("@FromBuyBillId", e.FromBuyBillId);
                parameterList.addParameter("@FromBillNo", e.FromBillNo);
                parameterList.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);
                parameterList.addParameter("@CheckStatus", "0");
                parameterList.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, (e.BusType == "9102") ? e.CreateUserID : SystemUsers.UserID);
                parameterList.addParameter("@PropertyManagement", e.PropertyManagement);
                parameterList.addParameter("@PropertyManagementName", e.PropertyManagementName);
                parameterList.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
                parameterList.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
                parameterList.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                parameterList.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                parameterList.addParameter("@SupplierType", e.SupplierType);
                parameterList.addParameter("@CrossAreaRelationBillNo", e.CrossAreaRelationBillNo);
                parameterList.addParameter("@CrossAreaRelationSuccess", SqlDbType.Int, 2, e.CrossAreaRelationSuccess);
                parameterList.addParameter("@CrossAreaRelationDBID", SqlDbType.Int, 2, e.CrossAreaRelationDBID);
                parameterList.addParameter("@InventoryPlanDetailId", SqlDbType.BigInt, 64, e.InventoryPlanDetailId);
                // Same transaction wrapping as the add path, so the status updates, the header,
                // the amount changes and the detail rows commit or roll back as one unit.
                str = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + str + " \r\nCOMMIT TRANSACTION";
                if (WyglConn != null)
                {
                    returnCode = DataSource.Execute(WyglConn, str, parameterList);
                }
                else
                {
                    returnCode = DataSource.Execute(str, parameterList);
                }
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
        /// Rewrites an existing bill in one transaction: it updates the header, reverses and
        /// reapplies the received amounts on the purchase details, and replaces all detail lines.
        /// </summary>
        public ReturnCode UpdateBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode returnCode = new ReturnCode();
            try
            {
                string str = "";
                // BillNo, CheckStatus, the creator columns, the cross-area columns and
                // InventoryPlanDetailId are not in the SET list, so an update keeps their stored
                // values. The ID is a long and is spliced in as a number.
                str += "\r\nUPDATE SH_AssetInOutStockBill SET\r\n                  Title=@Title,\r\n                  CompanyId=@CompanyId,\r\n                  HouseId=@HouseId,\r\n                  InOutStockDate=@InOutStockDate,\r\n                  ReceptionTime=@ReceptionTime,\r\n                  ApplyUserAccount=@ApplyUserAccount,\r\n                  ApplyUserName=@ApplyUserName,\r\n                  ApplyDeptId=@ApplyDeptId,\r\n                  IsContainFixedAsset=@IsContainFixedAsset,\r\n                  InvoiceType=@InvoiceType,\r\n                  Invoice=@Invoice,\r\n                  BusType=@BusType,\r\n                  StoreHouseId=@StoreHouseId,\r\n                  DeptReceiverAccount=@DeptReceiverAccount,\r\n                  DeptReceiveName=@DeptReceiveName,\r\n                  BuyerAccount=@BuyerAccount,\r\n                  BuyerName=@BuyerName,\r\n                  FinancialAccount=@FinancialAccount,\r\n                  FinancialName=@FinancialName,\r\n                  FromBuyBillId=@FromBuyBillId,\r\n                  FromBillNo=@FromBillNo,\r\n                  FileID=@FileID,\r\n                  UpdateUserID=@CurrentUserID,\r\n                  UpdateDate=GETDATE(),\r\n                  PropertyManagement = @PropertyManagement,\r\n                  PropertyManagementName = @PropertyManagementName,\r\n                  PropertyCenterManager=@PropertyCenterManager,\r\n                  PropertyCenterManagerAccount=@PropertyCenterManagerAccount,\r\n                  PropertyManagementLeader = @PropertyManagementLeader,\r\n                  PropertyManagementLeaderName = @PropertyManagementLeaderName,\r\n                  SupplierType = @SupplierType\r\nWHERE ID=" + e.ID;
                // With e.ID above zero, this first subtracts the bill's current line amounts from
                // their purchase details and then adds the new amounts. It must come before the
                // DELETE below, because the reversal reads the lines that the DELETE removes. For
                // example, a purchase detail at 10 that includes 4 from this bill, resaved with 6,
                // ends at 10 - 4 + 6 = 12.
                str += this.BuyDetailInStockAmountAdd(lst, e.ID);
                // The old lines are removed and the full new list is inserted again, so lines
                // missing from lst disappear from the bill.
                str = str + " DELETE SH_AssetInOutStockBillDetail WHERE BillID=" + e.ID + " \n";
                str += this.BuyBillInStockListSql(e.ID.ToString(), lst);
                ParameterList parameterList = new ParameterList();
                parameterList.addParameter("@Title", e.Title);
                parameterList.addParameter("@CompanyId", e.CompanyId);
                parameterList.addParameter("@HouseId", e.HouseId);
                parameterList.addParameter("@InOutStockDate", e.InOutStockDate);
                parameterList.addParameter("@ReceptionTime", e.ReceptionTime);
                parameterList.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                parameterList.addParameter("@ApplyUserName", e.ApplyUserName);
                parameterList.addParameter("@ApplyDeptId", e.ApplyDeptId);
                parameterList.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                parameterList.addParameter("@InvoiceType", e.InvoiceType.ToString());
                parameterList.addParameter("@Invoice", e.Invoice);
                parameterList.addParameter("@BusType", e.BusType);
                parameterList.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                parameterList.addParameter("@DeptReceiverAccount", e.DeptReceiverAccount);
                parameterList.addParameter("@DeptReceiveName", e.DeptReceiveName);
                parameterList.addParameter("@BuyerAccount", e.BuyerAccount);
                parameterList.addParameter("@BuyerName", e.BuyerName);
                parameterList.addParameter("@FinancialAccount", e.FinancialAccount);
                parameterList.addParameter("@FinancialName", e.FinancialName);
                parameterList.addParameter("@FromBuyBillId", e.FromBuyBillId);
                parameterList.addParameter("@FromBillNo", e.FromBillNo);
                parameterList.addParameter("@FileID", SqlDbType.BigInt, 64, e.FileID);
                // Unlike the add path, the updater is always the logged-in user; there is no
                // branch on BusType here.
                parameterList.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                parameterList.addParameter("@PropertyManagement", e.PropertyManagement);
                parameterList.addParameter("@PropertyManagementName", e.PropertyManagementName);
                parameterList.addParameter("@PropertyCenterManager", e.PropertyCenterManager);
                parameterList.addParameter("@PropertyCenterManagerAccount", e.PropertyCenterManagerAccount);
                parameterList.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                parameterList.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                parameterList.addParameter("@SupplierType", e.SupplierType);
                str = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + str + " \r\nCOMMIT TRANSACTION";
                // The update always runs on DataSource's default connection, because this method
                // takes no connection argument.
                returnCode = COSystemLib.DataSource.Execute(str, parameterList);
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
        /// Returns SQL text that adjusts InStockAmount on purchase details, and runs nothing
        /// itself. The callers append the text to their own transactional batches.
        /// </summary>
        public string BuyDetailInStockAmountAdd(List<AssetInOutStockBillDetailE> list, long BillID)
        {
            string result = "";
            // The reversal is produced only for an existing bill. A BillID of 0 gives increments
            // alone.
            if (BillID > 0L)
            {
                string previous = result;
                // The subquery sums this bill's stored lines per FromDetailID, so several lines
                // against one purchase detail are subtracted in a single step. Filtering on
                // B.BillID keeps only details that have a matching line in this bill.
                result = string.Concat(new object[]
                {
                    previous,
                    "UPDATE SH_AssetBuyBillDetail\r\nSET InStockAmount=InStockAmount-B.Amount\r\nFROM SH_AssetBuyBillDetail A \r\nLEFT JOIN (SELECT BillID,FromDetailID,SUM(Amount) AS Amount FROM SH_AssetInOutStockBillDetail WITH(NOLOCK) GROUP BY BillID,FromDetailID) B ON A.ID = B.FromDetailID\r\nWHERE B.BillID=",
                    BillID,
                    " \n"
                });
            }
            // One increment statement per line, built from its Amount and FromDetailID. Two lines
            // that point at the same detail produce two statements, and both amounts are added.
            foreach (AssetInOutStockBillDetailE current in list)
            {
                string[] array = new string[6];
                string previous = result;
                array[0] = previous;
                array[1] = "update SH_AssetBuyBillDetail set InStockAmount=InStockAmount+";
                array[2] = current.Amount.ToString();
                array[3] = " where id=";
                array[4] = current.FromDetailID.ToString();
                array[5] = " \n";
                result = string.Concat(array);
            }
            return result;
        }

        public string BuyBillInStockListSql(string BillID, List<AssetInOutStockBillDetailE> list)
        {
            string text = "";
            // An empty list returns an empty string, because a VALUES clause with no tuples would
            // not be valid SQL.
            if (list.Count == 0)
            {
                return "";
            }
            text = "insert into SH_AssetInOutStockBillDetail( \r\n                                BillID,\r\n                                MaterialID,\r\n                                MaterialCode,\r\n                                AssetClass,\r\n                                Brand,\r\n                                Spec,\r\n                                Model,\r\n                                AssetCode,\r\n                                NCCode,\r\n                                Amount,\r\n                                Unit,\r\n                                MinUnitAmount,\r\n                                Price,\r\n                                StockPrice,\r\n                                UnitConvertRate,\r\n                                TotalMoney,\r\n                                Invoice,\r\n                                InvoiceType,\r\n                                Warranty,\r\n                                WarrantyPeriod,\r\n                                ProductionDate,\r\n                                BuyUnInStockAmount,\r\n                                Supplier,\r\n                                SupplierContact,\r\n                                PicFileID,\r\n                                Remark,\r\n                                FromDetailID\r\n                        ) values ";
            foreach (AssetInOutStockBillDetailE current in list)
            {
                string text2 = text;
                // Text columns are passed through SqlText and wrapped in single quotes. Numeric
                // columns are written with their default ToString form.
                text = string.Concat(new object[]
                {
                    text2,
                    "\n (",
                    BillID,
                    ",",
                    current.MaterialID,
                    ",'",
                    SqlText(current.MaterialCode),
                    "',",
                    current.AssetClass,
                    ",'",
                    SqlText(current.Brand),
                    "','",
                    SqlText(current.Spec),
                    "','",
                    SqlText(current.Model),
                    "','",
                    SqlText(current.AssetCode),
                    "','",
                    SqlText(current.NCCode),
                    "',",
                    current.Amount,
                    ",'",
                    SqlText(current.Unit),
                    "',",
                    current.MinUnitAmount,
                    ",",
                    current.Price,
                    ",",
                    current.StockPrice,
                    ",",
                    current.UnitConvertRate,
                    ",",
                    current.TotalMoney,
                    ",'",
                    SqlText(current.Invoice),
                    "',",
                    current.InvoiceType,
                    ",'",
                    SqlText(current.Warranty),
                    "','",
                    SqlText(current.WarrantyPeriod),
                    "','",
                    SqlText(current.ProductionDate),
                    "','",
                    SqlText(current.BuyUnInStockAmount),
                    "','",
                    SqlText(current.Supplier),
                    "','",
                    SqlText(current.SupplierContact),
                    "',",
                    current.PicFileID,
                    ",'",
                    SqlText(current.Remark),
                    "',",
                    current.FromDetailID,
                    "),"
                });
            }
            // Removes the comma after the last tuple so the statement ends cleanly.
            return text.TrimEnd(new char[]
            {
                ','
            }) + " \n";
        }

        /// <summary>
        /// Returns a new list in which lines of asset class 2 or 3 are split into single-unit
        /// lines, while all other lines are carried over as the same objects.
        /// </summary>
        public List<AssetInOutStockBillDetailE> BuyInStockListConvert(List<AssetInOutStockBillDetailE> lst, string HouseResID, SqlConnection WyglConn)
        {
            List<AssetInOutStockBillDetailE> list = new List<AssetInOutStockBillDetailE>();
            foreach (AssetInOutStockBillDetailE current in lst)
            {
                if (current.AssetClass != 2L && current.AssetClass != 3L)
                {
                    list.Add(current);
                }
                else
                {
                    // The unit count is MinUnitAmount rounded with Math.Round's default to-even
                    // rule, so 2.5 gives 2. A result of 0 runs the loop below zero times, so that
                    // line is left out of the output.
                    int num = (int)Math.Round(current.MinUnitAmount, 0);
                    string text = "";
                    string codeType = "A";
                    // For a line drawn from a purchase detail, the material code comes from that
                    // detail: Code when MaterialType is 0, MaterialCode otherwise. If no row is
                    // found, the code stays empty.
                    if (current.FromDetailID > 0L)
                    {
                        string cmdText = "select case when MaterialType=0 then Code else  MaterialCode end code from SH_AssetBuyBillDetail with (nolock) where ID=" + current.FromDetailID;
                        DataTable dataTable = new DataTable();
                        if (WyglConn != null)
                        {
                            DataSource.Query(WyglConn, cmdText, null, dataTable);
                        }
                        else
                        {
                            DataSource.Query(cmdText, null, dataTable);
                        }
                        if (dataTable.Rows.Count > 0)
                        {
                            text = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                        }
                    }
                    else
                    {
                        text = current.MaterialCode;
                    }
                    // Class 2 gets code type "B" and class 3 gets "A". This assignment replaces
                    // the initial "A".
                    codeType = ((current.AssetClass == 2L) ? "B" : "A");
                    for (int i = 0; i < num; i++)
                    {
                        AssetInOutStockBillDetailE assetInOutStockBillDetailE = new AssetInOutStockBillDetailE();
                        // DeepCopy gives each unit its own object, so changing one copy's fields
                        // does not affect the source line or the other copies. The object created
                        // on the previous line is replaced.
                        assetInOutStockBillDetailE = DeepCopy<AssetInOutStockBillDetailE>(current);
                        // The line total is split evenly across the units. For example, TotalMoney
                        // 100 over 3 units gives each copy 33.333... as both StockPrice and
                        // TotalMoney.
                        assetInOutStockBillDetailE.StockPrice = current.TotalMoney * 1.0m / num;
                        assetInOutStockBillDetailE.TotalMoney = current.TotalMoney * 1.0m / num;
                        assetInOutStockBillDetailE.MinUnitAmount = 1m;
                        assetInOutStockBillDetailE.Amount = 1m;
                        // GetAssetCode is called once per unit with the house code, material code
                        // and code type, so every copy carries its own asset code.
                        assetInOutStockBillDetailE.AssetCode = GetAssetCode(HouseResID, text, codeType, WyglConn);
                        list.Add(assetInOutStockBillDetailE);
                    }
                }
            }
            return list;
        }
    }
}
