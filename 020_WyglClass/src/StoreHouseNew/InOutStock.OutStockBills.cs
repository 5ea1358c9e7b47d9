/*
 * Builds and runs the SQL for warehouse stock-out bills and a few related bill edits, as part of
 * the partial class InOutStock. SaveBillOutStock sends a bill to AddBillOutStock or
 * EditBillOutStock depending on whether it already has an ID. For most business types,
 * OutBillListDeal first splits each requested line across the inbound stock batches that can cover
 * it. OutListSqlFormat then turns the split lines into detail inserts, freeze-amount increments on
 * SH_MaterialBalance, and an over-freeze check. Each script is wrapped in a SET XACT_ABORT ON
 * transaction and executed through DataSource, with SystemUsers.UserID recorded as the acting
 * user.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

using System.Web.UI.WebControls;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib.Ort;
using COSystemLib.HtmlControls;
using WyglClass.StoreHouseNew;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    /// <summary>
    /// 仓库--出入库
    /// </summary>
    public partial class InOutStock
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal; for
            // example a'b becomes a''b. A null value becomes an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 数值字段写入SQL前校验其为数字
        /// </summary>
        private static string SqlNumber(object value)
        {
            // Null and empty input both reach the parse as "", which fails, so a missing number
            // throws instead of leaving a gap in the VALUES list.
            string text = value == null ? "" : value.ToString();
            decimal number;
            // Only an optional leading sign and a decimal point are accepted in the invariant
            // culture. "-1.5" passes, while "1,000", "1e3" or text with surrounding spaces throws
            // a FormatException to the caller.
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                throw new FormatException("数值格式错误:" + text);
            // The original text is returned rather than the parsed decimal, so "007" is written to
            // the SQL as 007.
            return text;
        }

        /// <summary>
        /// Returns one multi-row INSERT statement for SH_AssetInOutStockBillDetail without
        /// executing it. An empty list yields "", so the caller can append the result
        /// unconditionally.
        /// </summary>
        public string UnBuyBillInStockListSql(string BillID, List<AssetInOutStockBillDetailE> list)
        {
            string Result = "";
            if (list.Count == 0)
                return "";
            Result = @"insert into SH_AssetInOutStockBillDetail( 
                                BillID,
                                MaterialID,
                                MaterialCode,
                                AssetClass,
                                Brand,
                                Spec,
                                Model,
                                AssetCode,
                                Amount,
                                Unit,
                                MinUnitAmount,
                                Price,
                                StockPrice,
                                UnitConvertRate,
                                TotalMoney,
                                Warranty,
                                WarrantyPeriod,
                                ProductionDate,
                                PicFileID,
                                Remark,
                                FromDetailID
                        ) values ";
            foreach (AssetInOutStockBillDetailE item in list)
            {
                // Text fields are quoted through SqlText and AssetClass is checked by SqlNumber,
                // whose FormatException is not caught here. The other numeric fields and BillID
                // are written through their default string form.
                Result += "\n (" + BillID + @"," + item.MaterialID + @",'" + SqlText(item.MaterialCode) + @"'," + SqlNumber(item.AssetClass) + @",'" + SqlText(item.Brand) + @"','"
                        + SqlText(item.Spec) + @"','" + SqlText(item.Model) + @"','" + SqlText(item.AssetCode) + @"'," + item.Amount + @",'"
                        + SqlText(item.Unit) + @"'," + item.MinUnitAmount + @"," + item.Price + @"," + item.StockPrice + @","
                        + item.UnitConvertRate + @"," + item.TotalMoney + @",'" + SqlText(item.Warranty) + @"','"
                        + SqlText(item.WarrantyPeriod) + @"','" + SqlText(item.ProductionDate) + @"'," + item.PicFileID + @",'"
                        + SqlText(item.Remark) + @"'," + item.FromDetailID + @"),";
            }
            // Each row is appended with a trailing comma, so only the last one is trimmed; for
            // example "(a),\n (b)," becomes "(a),\n (b) \n".
            Result = Result.TrimEnd(',') + " \n";
            return Result;
        }

        /// <summary>
        /// 删除非购领单据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable DeleteUnBuyInBill(string ids, long Operator)
        {
            StringBuilder Sb = new StringBuilder();
            // Marks bills as deleted without removing them, and only while CheckStatus is 0, so
            // bills that are already checked in the id list are left untouched.
            Sb.AppendFormat("update SH_AssetInOutStockBill set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where CheckStatus = 0 and ID in ({1})", Operator, SafeIdList(ids));
            // @@ROWCOUNT reports how many bills were actually marked. For example, if three ids
            // are passed but one bill is already checked, the result is 2.
            Sb.AppendLine(" select @@ROWCOUNT as RowNum");

            DataTable ResultDT = new DataTable();
            // The returned table holds the single RowNum row from the script.
            DataSource.Query(Sb.ToString(), (ParameterList)null, ResultDT);
            return ResultDT;
        }


        /// <summary>
        /// 编辑盘盈单
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public ReturnCode UpdateInventoryProfit(AssetInOutStockBillE e)
        {
            ReturnCode rc = new ReturnCode();

            // Both guards return Code -100 before any SQL is built.
            if (SystemUsers.UserID == 0)
            {
                rc.Code = -100;
                rc.Summary = "登录状态失效，请退出系统重新登录!";
                return rc;
            }

            if (!(e.ID > 0))
            {
                rc.Code = -100;
                rc.Summary = "单据信息取值错误，请退出系统重新登录!";
                return rc;
            }

            try
            {
                string sql = "";
                // Only the bill ID is concatenated into the statement; the edited header fields
                // travel as parameters. Some of those parameters are passed as strings via
                // ToString.
                sql += @"
                UPDATE SH_AssetInOutStockBill SET
                  Title=@Title,
                  CompanyId=@CompanyId,
                  StoreHouseId=@StoreHouseId,
                  HouseType=@HouseType,
                  FileID=@FileID,
                  UpdateUserID=@CurrentUserID,
                  UpdateDate=GETDATE(),
                  PropertyManagement=@PropertyManagement,
                  PropertyManagementName=@PropertyManagementName,
                  PropertyManagementLeader=@PropertyManagementLeader,
                  PropertyManagementLeaderName=@PropertyManagementLeaderName
                  WHERE ID=" + e.ID;
                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", e.Title);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                pl.addParameter("@HouseType", e.HouseType.ToString());
                pl.addParameter("@FileID", e.FileID.ToString());
                pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                pl.addParameter("@PropertyManagement", e.PropertyManagement);
                pl.addParameter("@PropertyManagementName", e.PropertyManagementName);
                pl.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                pl.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);

                // With XACT_ABORT ON, a runtime error in the update rolls the whole transaction
                // back instead of leaving it open.
                sql = "SET XACT_ABORT ON \r\n" +
                "BEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";

                rc = DataSource.Execute(sql, pl);
                return rc;
            }
            catch (Exception ey)
            {
                // Any exception, including one thrown by DataSource.Execute, is returned as Code
                // -1 with the exception message, so callers must check the code rather than catch.
                rc.Code = -1;
                rc.Summary = ey.Message;
                return rc;
            }
        }


        /// <summary>
        /// 保存出库单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode SaveBillOutStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A zero user ID means the session is not usable, so nothing is saved. Otherwise a
            // positive bill ID selects the edit path, and zero or a negative ID selects the insert
            // path.
            if (SystemUsers.UserID == 0)
            {
                return new ReturnCode()
                {
                    Code = -100,
                    Summary = "登录状态失效，请退出系统重新登录!"
                };
            }
            else if (e.ID > 0)
            {
                return EditBillOutStock(e, lst);
            }
            else
            {
                return AddBillOutStock(e, lst);
            }
        }

        /// <summary>
        /// 新增出库单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode AddBillOutStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // Overload for callers that do not need the generated bill number; it discards the
            // number.
            string BillNoOut = "";
            return AddBillOutStock(e, lst, ref BillNoOut);
        }

        /// <summary>
        /// 新增出库单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode AddBillOutStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst, ref string BillNo, SqlConnection WyglConn = null)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                string sql = "";
                // The house lookup must return a dash-separated value with at least two parts.
                // Only the first part is used below, as the prefix of the bill number.
                string HouseResIDS = GetHouseResIDs(e.HouseId, WyglConn);
                if (string.IsNullOrEmpty(HouseResIDS) || HouseResIDS.Split('-').Length < 2)
                {
                    rc.Code = -1;
                    rc.Summary = "请先联系管理员维护项目代码!";
                    return rc;
                }
                string[] HouseIDArr = HouseResIDS.Split('-');
                //自动生成单号 
                BillNo = AssetBuy.GetSHBillNoCode(HouseIDArr[0] + "-ZCCK", 5, WyglConn);
                

                // An empty number stops the save before any SQL runs. Note that BillNo is already
                // assigned through ref at this point, so a caller can see a number even when a
                // later step fails.
                if (string.IsNullOrEmpty(BillNo))
                {
                    rc.Code = -1;
                    rc.Summary = "出库单号生成失败，请重试!";
                    return rc;
                }
                // Copied onto the entity because the @BillNo parameter is read from e.BillNo.
                e.BillNo = BillNo;

                // The existence check guards against another bill taking the same number between
                // its generation and this insert. In that case the ELSE branch at the end rolls
                // back and raises an error.
                sql += @"IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetInOutStockBill(
                    Title,
			        BillNo,
                    BusType,
                    HouseId,
                    HouseType,
                    RepairNo,
                    StoreHouseId,
                    StockManager,
                    StockManagerUserID,
                    StockManagerContact,
                    IsContainFixedAsset,
                    InOutStockDate,
                    ReturnDate,
                    CompanyId,
                    ApplyUserAccount,
                    ApplyUserName,
                    ApplyDeptId,
                    OutDeptCheckName,
                    OutDeptCheckAccount,
                    AssetManageName,
                    AssetManageAccount,
                    CompanyLeader,
                    CompanyLeaderAccount,
                    InDeptCheckName,
                    InDeptCheckAccount,
                    CheckStatus,
                    InventoryPlanDetailId,
                    FileID,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate,
                    PropertyManagementName,
                    PropertyManagement,
                    Terminal
                    )
                    VALUES(
                    @Title,
                    @BillNo,
                    @BusType,
                    @HouseId,
                    @HouseType,
                    @RepairNo,
                    @StoreHouseId,
                    @StockManager,
                    @StockManagerUserID,
                    @StockManagerContact,
                    @IsContainFixedAsset,
                    @InOutStockDate,
                    @ReturnDate,
                    @CompanyId,
                    @ApplyUserAccount,
                    @ApplyUserName,
                    @ApplyDeptId,
                    @OutDeptCheckName,
                    @OutDeptCheckAccount,
                    @AssetManageName,
                    @AssetManageAccount,
                    @CompanyLeader,
                    @CompanyLeaderAccount,
                    @InDeptCheckName,
                    @InDeptCheckAccount,
                    @CheckStatus,
                    @InventoryPlanDetailId,
                    @FileID,
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE(),
                    @PropertyManagementName,
                    @PropertyManagement,
                    @Terminal
                    )";

                // The new bill's ID is read back by its number into @BillID, and the detail SQL
                // refers to it by that variable name instead of a literal ID.
                sql += "\n DECLARE @BillID varchar(50) \n";
                sql += " SELECT @BillID=ID FROM SH_AssetInOutStockBill WITH (NOLOCK) where BillNo=@BillNo \n";
                // 领用出库单据 所有、自用、赠送、其他出库 直接扣减库存
                string DealMsg = "";
                // Bills with BusType "9209" skip batch allocation, so their lines are inserted as
                // given, with whatever FromDetailID they carry, and with asset status 9 instead of
                // 2.
                if (e.BusType != "9209")
                {
                    // A new bill has no existing detail rows, so 0 is passed as the bill ID. A
                    // shortage or zero-stock message is rethrown and ends in the catch as Code -1.
                    lst = OutBillListDeal(lst, e.StoreHouseId, 0, out DealMsg, 0);// 由于是新单，这里不需要传单据ID
                    if (!string.IsNullOrEmpty(DealMsg))
                        throw new Exception(DealMsg);
                }
                sql += OutListSqlFormat(lst, "@BillID", e.BusType != "9209" ? 2 : 9);

                // Closes the IF NOT EXISTS block opened above, so the header insert, the @BillID
                // lookup and all detail SQL run only when the number was free.
                sql += @"END
ELSE
     BEGIN
        rollback TRANSACTION
	    RAISERROR('出库单号生成失败，请重试!',16,1)
     END";

                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", e.Title);
                pl.addParameter("@BillNo", e.BillNo);
                pl.addParameter("@BusType", e.BusType);
                pl.addParameter("@HouseId", e.HouseId);
                pl.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                pl.addParameter("@RepairNo", e.RepairNo);
                pl.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                pl.addParameter("@StockManager", e.StockManager);
                pl.addParameter("@StockManagerUserID", e.StockManagerUserID);
                pl.addParameter("@StockManagerContact", e.StockManagerContact);
                pl.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                // A new bill is stored without an in/out date, and with CheckStatus 0 below. That
                // unchecked status is what DeleteUnBuyInBill requires before it will delete a
                // bill.
                pl.addParameter("@InOutStockDate", (string)null);
                pl.addParameter("@ReturnDate", e.ReturnDate);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                pl.addParameter("@ApplyUserName", e.ApplyUserName);
                pl.addParameter("@ApplyDeptId", e.ApplyDeptId);
                pl.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                pl.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                pl.addParameter("@AssetManageName", e.AssetManageName);
                pl.addParameter("@AssetManageAccount", e.AssetManageAccount);
                pl.addParameter("@CompanyLeader", e.CompanyLeader);
                pl.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                pl.addParameter("@InDeptCheckName", e.InDeptCheckName);
                pl.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                pl.addParameter("@CheckStatus", "0");
                pl.addParameter("@InventoryPlanDetailId", e.InventoryPlanDetailId.ToString());
                pl.addParameter("@FileID", e.FileID.ToString());
                pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                pl.addParameter("@PropertyManagementName", e.PropertyManagementName);
                pl.addParameter("@PropertyManagement", e.PropertyManagement);
                pl.addParameter("@Terminal", e.Terminal);

                sql = "SET XACT_ABORT ON \r\n" +
                "BEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";

                // A supplied connection is also used for the house lookup and the number
                // generation above, so all three run on the same connection. Otherwise DataSource
                // uses its default connection.
                if (WyglConn != null)
                {
                    rc = DataSource.Execute(WyglConn, sql, pl);
                }
                else{
                    rc = DataSource.Execute(sql, pl);
                }
                return rc;
            }
            catch (Exception ey)
            {
                rc.Code = -1;
                rc.Summary = ey.Message;
                return rc;
            }
        }


        /// <summary>
        /// 编辑出库单
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param>
        /// <returns></returns>
        public ReturnCode EditBillOutStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode rc = new ReturnCode();

            try
            {
                string sql = "";
                // Rewrites the header by @BillID. BillNo is added as a parameter but is not among
                // the updated columns, so the number never changes on edit.
                sql += @" UPDATE SH_AssetInOutStockBill SET 
                    BusType=@BusType,
                    HouseId=@HouseId,
                    HouseType=@HouseType,
                    RepairNo=@RepairNo,
                    StoreHouseId=@StoreHouseId,
                    StockManager=@StockManager,
                    StockManagerUserID=@StockManagerUserID,
                    StockManagerContact=@StockManagerContact,
                    IsContainFixedAsset=@IsContainFixedAsset,
                    InOutStockDate=@InOutStockDate,
                    ReturnDate=@ReturnDate,
                    CompanyId=@CompanyId,
                    Title=@Title,
                    FileID=@FileID,
                    ApplyUserAccount=@ApplyUserAccount,
                    ApplyUserName=@ApplyUserName,
                    ApplyDeptId=@ApplyDeptId,
                    OutDeptCheckName=@OutDeptCheckName,
                    OutDeptCheckAccount=@OutDeptCheckAccount,
                    AssetManageName=@AssetManageName,
                    AssetManageAccount=@AssetManageAccount,
                    CompanyLeader=@CompanyLeader,
                    CompanyLeaderAccount=@CompanyLeaderAccount,
                    InDeptCheckName=@InDeptCheckName,
                    InDeptCheckAccount=@InDeptCheckAccount,
                    UpdateUserID=@CurrentUserID,
                    UpdateDate=GETDATE(),
                    PropertyManagementName = @PropertyManagementName,
                    PropertyManagement = @PropertyManagement
                    WHERE ID=@BillID";
                // This if has no braces, so it guards only the appended block. That block releases
                // the freeze this bill placed earlier: it sums the bill's existing detail
                // MinUnitAmount per source batch and subtracts the sum from FreezeAmount. For
                // example, rows of 3 and 2 from batch 17 free 5 on batch 17.
                if (e.BusType != "9209")
                sql += @"
DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.ID=@BillID 
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                
                // 当传入的FileID不为空时，删除拥有该FileID的附件
                if (!string.IsNullOrEmpty(e.DeleteFileID))
                {
                    // Attachments listed in DeleteFileID are removed by id in the same transaction
                    // as the bill update.
                    sql = sql + @"
 DELETE System_File WHERE id in (" + SafeIdList(e.DeleteFileID) + ");\n";
                }

                // 领用出库单据 所有、自用、赠送、其他出库 直接扣减库存
                if (e.BusType != "9209")
                {
                    // The old detail rows are deleted only after the freeze-release block has read
                    // them. Reversing the two steps would leave their freeze in place permanently.
                    sql += @"
 DELETE SH_AssetInOutStockBillDetail WHERE BillID=@BillID;
";
                    string DealMsg = "";
                    // Unlike the new-bill path, the current bill ID is passed to the stock query.
                    // The lines are then re-split, so the new detail rows and freezes fully
                    // replace the old ones.
                    lst = OutBillListDeal(lst, e.StoreHouseId, e.ID, out DealMsg, 0);
                    if (!string.IsNullOrEmpty(DealMsg))
                        throw new Exception(DealMsg);
                    // The ID is embedded as a literal here, whereas AddBillOutStock passes the
                    // @BillID variable name. Bills of type "9209" skip this block, so their detail
                    // rows are left as they were.
                    sql += OutListSqlFormat(lst, e.ID.ToString(), 2);
                }


                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", e.Title);
                pl.addParameter("@BillID", SqlDbType.BigInt, 64, e.ID);
                pl.addParameter("@BillNo", e.BillNo);
                pl.addParameter("@BusType", e.BusType);
                pl.addParameter("@HouseId", e.HouseId);
                pl.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                pl.addParameter("@RepairNo", e.RepairNo);
                pl.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                pl.addParameter("@StockManager", e.StockManager);
                pl.addParameter("@StockManagerUserID", e.StockManagerUserID);
                pl.addParameter("@StockManagerContact", e.StockManagerContact);
                pl.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                pl.addParameter("@InOutStockDate", e.InOutStockDate);
                pl.addParameter("@ReturnDate", e.ReturnDate);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                pl.addParameter("@ApplyUserName", e.ApplyUserName);
                pl.addParameter("@ApplyDeptId", e.ApplyDeptId);
                pl.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                pl.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                pl.addParameter("@AssetManageName", e.AssetManageName);
                pl.addParameter("@AssetManageAccount", e.AssetManageAccount);
                pl.addParameter("@CompanyLeader", e.CompanyLeader);
                pl.addParameter("@CompanyLeaderAccount", e.CompanyLeaderAccount);
                pl.addParameter("@InDeptCheckName", e.InDeptCheckName);
                pl.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                pl.addParameter("@FileID", e.FileID.ToString());
                pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                pl.addParameter("@PropertyManagementName", e.PropertyManagementName);
                pl.addParameter("@PropertyManagement", e.PropertyManagement);


                // This is the same transaction wrapper as in the other methods. The SQL from
                // OutListSqlFormat may roll back and RETURN inside it before reaching COMMIT.
                sql = "SET XACT_ABORT ON \r\n" +
                "BEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";

                rc = DataSource.Execute(sql, pl);
                return rc;
            }
            catch (Exception ey)
            {
                rc.Code = -1;
                rc.Summary = ey.Message;
                return rc;
            }
        }


        /// <summary>
        /// 出库单列表处理
        /// </summary>
        /// <param name="list">需处理集合</param>
        /// <param name="StoreHouseId">库房ID</param>
        /// <param name="BillID">单据ID，如果是编辑单据，需传入单据ID，以减掉原来已冻结的库存数量</param>
        /// <returns>处理结果</returns>
        public List<AssetInOutStockBillDetailE> OutBillListDeal(List<AssetInOutStockBillDetailE> list, long StoreHouseId, long BillID, out string DealResult,int HasPic)
        {
            // DealResult stays empty on success. On failure the method stops at the first problem
            // line and returns only the lines split so far, so callers must test DealResult before
            // using the list.
            DealResult = "";
            List<AssetInOutStockBillDetailE> NewList = new List<AssetInOutStockBillDetailE>();
            decimal freezeAmount, diffAmount, dealAmount;
            DataTable dt;
            AssetInOutStockBillDetailE newItem;
            foreach (AssetInOutStockBillDetailE row in list)
            {
                freezeAmount=0;//冻结数量
                diffAmount = row.MinUnitAmount;//差值数量
                // Returns candidate inbound batches for the line, each with Amount, RKDetailId,
                // Invoice, InvoiceType, InOutStockDate and PicFileID. Batches are consumed in the
                // order the query returns them.
                dt = QueryOneMaterialInStock(StoreHouseId, row.MaterialID, BillID,
                                    row.Brand, row.Spec, row.Model, row.StockPrice, row.AssetClass,
                                    row.AssetCode, row.FromBillNo);
                if (dt.Rows.Count == 0)
                {
                    DealResult = row.MaterialName + "【" + row.MaterialCode + "," + row.Brand + "," + row.Spec + "," + row.Model + "," + row.StockPrice + "】库存为0";
                    return NewList;
                }
                // Adds up what earlier requested lines with the same material, brand, spec, model,
                // price, asset code and source bill already took. This stops two identical request
                // lines from counting the same stock twice.
                foreach (AssetInOutStockBillDetailE t in NewList)
                {
                    if (t.MaterialID == row.MaterialID && t.Brand == row.Brand && t.Spec == row.Spec && t.Model == row.Model && t.StockPrice == row.StockPrice && t.AssetCode == row.AssetCode && row.FromBillNo == t.FromBillNo)
                    {
                        freezeAmount += t.MinUnitAmount;
                    }
                }
                decimal DT_Amount = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Each batch gets its own copy of the requested line, so the split lines do
                    // not share one object.
                    newItem = DeepCopy<AssetInOutStockBillDetailE>(row);
                    if (diffAmount == 0)
                    {
                        break;
                    }
                    // DT_Amount is the running total of batch amounts. Subtracting what is already
                    // allocated gives what is still free up to and including this batch. Traced
                    // example: batches 4 and 6 with a need of 7 give dealAmount 4, taken whole;
                    // the next batch then gives 10-4=6, which covers the remaining 3.
                    DT_Amount += dr["Amount"].CNullToDec();
                    dealAmount = DT_Amount - freezeAmount;
                    // A non-positive dealAmount means earlier lines have used everything up to
                    // this batch, so the batch is skipped.
                    if (dealAmount > 0)
                    {
                        // This batch covers the rest of the request, so the line takes exactly the
                        // remaining amount and the loop stops.
                        if (dealAmount >= diffAmount)
                        {
                            newItem.MinUnitAmount = diffAmount;
                            // The money is recomputed from the split quantity times the stock
                            // price, so the split lines add up to the original quantity times
                            // price.
                            newItem.TotalMoney = diffAmount * newItem.StockPrice;
                            newItem.FromDetailID = dr["RKDetailId"].CNullToInt64();
                            newItem.Invoice = dr["Invoice"].CNullToStr();
                            newItem.InvoiceType = dr["InvoiceType"].CNullToInt();
                            newItem.RKDate = dr["InOutStockDate"].CNullToDateString();
                            // With HasPic 0 the picture comes from the inbound batch; any other
                            // value keeps the picture already on the requested line.
                            if(HasPic == 0){
                                newItem.PicFileID = dr["PicFileID"].CNullToInt64();
                            }
                            NewList.Add(newItem);//添加到列表
                            diffAmount = 0;
                            freezeAmount += diffAmount;
                            break;
                        }
                        else
                        {
                            // This batch cannot cover the rest, so the line takes all that is free
                            // in it. The remainder moves on to the next batch.
                            newItem.MinUnitAmount = dealAmount;
                            newItem.TotalMoney = dealAmount * newItem.StockPrice;
                            newItem.FromDetailID = dr["RKDetailId"].CNullToInt64();
                            newItem.Invoice = dr["Invoice"].CNullToStr();
                            newItem.InvoiceType = dr["InvoiceType"].CNullToInt();
                            newItem.RKDate = dr["InOutStockDate"].CNullToDateString(); 
                            if (HasPic == 0)
                            {
                                newItem.PicFileID = dr["PicFileID"].CNullToInt64();
                            }
                            NewList.Add(newItem);//添加到列表
                            diffAmount -= dealAmount;
                            freezeAmount += dealAmount;
                        }
                    }
                }
                // If a remainder is left after the last batch, there is not enough stock. For
                // example, if an identical earlier line took 5 from batches of 4 and 6, a new
                // request of 7 finds only 5 free and reports a shortage.
                if (diffAmount > 0)
                {
                    DealResult = row.MaterialName + "【" + row.MaterialCode + "," +
                            row.Brand + "," + row.Spec + "," + row.Model + "," + row.StockPrice + "】的库存不足";
                    return NewList;
                }
            }

            return NewList;

        }

        /// <summary>
        /// 出库单列表拼接SQL
        /// </summary>
        /// <param name="list">需处理集合</param>
        /// <param name="BillID">单据ID</param>
        /// <param name="AssetStatus">资产状态:2,出库；3,报废</param>
        /// <returns>SQL</returns>
        public string OutListSqlFormat(List<AssetInOutStockBillDetailE> list, string BillID, int AssetStatus)
        {
            // The detail inserts and the balance updates are collected separately and emitted
            // inserts first, followed by one over-freeze check for every batch touched.
            StringBuilder str = new StringBuilder();
            StringBuilder insert = new StringBuilder();
            StringBuilder update = new StringBuilder();
            string RKDetailIDs = "";
            // An empty list produces no SQL at all, including no check block.
            if (list.Count == 0)
                return "";
            insert.AppendLine(@"insert into SH_AssetInOutStockBillDetail(BillID,MaterialCode,MaterialID,AssetClass,AssetCode,NCCode,Brand,Spec,Model,MinUnitAmount,StockPrice,StockAmount,TotalMoney,FromDetailID,Remark,UsedTo,UsePlace,Invoice,InvoiceType,RKDate,FromBillNo,UseTime,HasUseTime,ProductionDate,Warranty,BFReason,PicFileID,HandleMony,HandleType) values");
            int index = 0;
            foreach (AssetInOutStockBillDetailE row in list)
            {
                // The first row has no leading comma and starts the ID list; later rows add a
                // comma before both. The ID list feeds the IN clauses of the check below.
                if (index == 0)
                {
                    RKDetailIDs += row.FromDetailID;
                    insert.AppendLine(@"(" + BillID + @",'" + SqlText(row.MaterialCode) + @"'," + row.MaterialID + @"," + SqlNumber(row.AssetClass) + @",'" + SqlText(row.AssetCode) + @"','" + SqlText(row.NCCode) + @"'," + "'" + SqlText(row.Brand) + @"'," +
                                          "'" + SqlText(row.Spec) + @"'," + "'" + SqlText(row.Model) + @"'," + row.MinUnitAmount + @"," + row.StockPrice + @"," + row.StockAmount + @"," + row.TotalMoney + @"," + row.FromDetailID + @",'" + SqlText(row.Remark) + @"','" + SqlText(row.UsedTo) + @"','" + SqlText(row.UsePlace) + @"','" + SqlText(row.Invoice) + @"','" + SqlText(row.InvoiceType) + @"','" + SqlText(row.RKDate.CNullToStr()) + @"','" + SqlText(row.FromBillNo) + @"','" + SqlText(row.UseTime) + @"','" + SqlText(row.HasUseTime) + @"','" + SqlText(row.ProductionDate) + @"','" + SqlText(row.Warranty) + @"','" + SqlText(row.BFReason) + @"'," + row.PicFileID + @",'" + SqlText(row.HandleMony) + @"'," + SqlNumber(row.HandleType) + @")");
                }
                else
                {
                    RKDetailIDs += "," + row.FromDetailID;
                    insert.AppendLine(@",(" + BillID + @",'" + SqlText(row.MaterialCode) + @"'," + row.MaterialID + @"," + SqlNumber(row.AssetClass) + @",'" + SqlText(row.AssetCode) + @"','" + SqlText(row.NCCode) + @"'," + "'" + SqlText(row.Brand) + @"'," +
                                          "'" + SqlText(row.Spec) + @"'," + "'" + SqlText(row.Model) + @"'," + row.MinUnitAmount + @"," + row.StockPrice + @"," + row.StockAmount + @"," + row.TotalMoney + @"," + row.FromDetailID + @",'" + SqlText(row.Remark) + @"','" + SqlText(row.UsedTo) + @"','" + SqlText(row.UsePlace) + @"','" + SqlText(row.Invoice) + @"','" + SqlText(row.InvoiceType) + @"','" + SqlText(row.RKDate.CNullToStr()) + @"','" + SqlText(row.FromBillNo) + @"','" + SqlText(row.UseTime) + @"','" + SqlText(row.HasUseTime) + @"','" + SqlText(row.ProductionDate) + @"','" + SqlText(row.Warranty) + @"','" + SqlText(row.BFReason) + @"'," + row.PicFileID + @",'" + SqlText(row.HandleMony) + @"'," + SqlNumber(row.HandleType) + @")");
                }
                // With status 3 the current AssetStatus is first saved to OldAssetStatus. With any
                // status, the batch's FreezeAmount grows by the line's MinUnitAmount.
                if (AssetStatus == 3)
                {
                    update.AppendLine(@"update SH_MaterialBalance set OldAssetStatus=AssetStatus, AssetStatus=" + AssetStatus + @",FreezeAmount=FreezeAmount+" + row.MinUnitAmount + @",UpdateDate=GETDATE() where RKDetailId=" + row.FromDetailID);
                }
                else
                    update.AppendLine(@"update SH_MaterialBalance set AssetStatus=" + AssetStatus + @",FreezeAmount=FreezeAmount+" + row.MinUnitAmount + @",UpdateDate=GETDATE() where RKDetailId=" + row.FromDetailID);

                index++;
            }

            str.AppendLine(insert.ToString());
            str.AppendLine(update.ToString());
            // This runs after all the increments, so it catches both a single large line and
            // several lines that together freeze more than the batch holds.
            str.AppendLine("IF Exists(SELECT 1 FROM SH_MaterialBalance where (Amount<FreezeAmount) and RKDetailId in (" + RKDetailIDs + "))");
            str.AppendLine("BEGIN");
            str.AppendLine("	DECLARE @MaterialName VARCHAR(200)");
            str.AppendLine("	DECLARE @Msg VARCHAR(200)");
            // TOP 1 means the message names only one short material, even if several batches fail.
            str.AppendLine("	SELECT TOP 1 @MaterialName=M.MaterialName FROM SH_MaterialBalance B ");
            str.AppendLine("	LEFT JOIN SH_Material M ON B.MaterialID=M.ID");
            str.AppendLine("	WHERE (B.Amount<B.FreezeAmount) and B.RKDetailId in (" + RKDetailIDs + ")");
            str.AppendLine("	SET @Msg='出库失败:【'+@MaterialName+'】库存不足';");
            // RAISERROR alone does not end the batch, so the explicit ROLLBACK and RETURN stop the
            // caller's trailing COMMIT from running.
            str.AppendLine("	RAISERROR(@Msg,16,1)");
            str.AppendLine("	ROLLBACK TRANSACTION");
            str.AppendLine("	RETURN");
            str.AppendLine("END ");

            return str.ToString();
        }
    }
}
