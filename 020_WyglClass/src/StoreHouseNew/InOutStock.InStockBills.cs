/*
 * Maintains inbound stock bills in SH_AssetInOutStockBill and their detail lines: it soft-deletes
 * bills, saves new or edited bills, splits asset lines into one-unit rows and reads bills and
 * lines for display. Each removal path first subtracts the removed lines' amounts from
 * SH_AssetBuyBillDetail.InStockAmount, matched through FromDetailID. The add and edit paths build
 * one T-SQL batch wrapped in SET XACT_ABORT ON and an explicit transaction, so the header write
 * and the detail rows from BuyBillInStockListSql commit or roll back together. Several query
 * methods take an optional SqlConnection and fall back to the default data source when it is null.
 * Numeric ID lists go through SafeIdList before they are spliced into IN clauses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Data.SqlClient;

using WyglClass.StoreHouseNew.Entity;
using COSystemLib.Base;

using COSystemLib;
using COSystemLib.Ado;
using WyglClass.StoreHouseNew.Dto.Request;
using WyglClass.StoreHouseNew.Dto.Response;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        #region 入库单

        #region 删除入库单

        /// <summary>
        /// 删除入库单
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DataTable DeleteBuyInBill(string ids, long Operator)
        {
            #region 执行删除操作
            // The caller's comma list is reduced to parsed longs before interpolation into both IN
            // clauses. Only bills with CheckStatus 0 qualify: the buy-line restore also skips
            // bills whose IsDel is already 1, and IsDel=1 is a soft delete that leaves the rows in
            // place.
            ids = SafeIdList(ids);
            //若为生成的入库单则还原对应入库单明细的入库数量
            string strsql = $@"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
                    INSERT INTO @tempTable(FromDetailID, Amount)
                    SELECT a.FromDetailID,Sum(a.Amount) from SH_AssetInOutStockBillDetail A 
                    INNER JOIN SH_AssetInOutStockBill B on B.ID = A.BillID 
                    WHERE B.ID IN({ids}) AND b.CheckStatus=0 AND ISNULL(b.IsDel,0)=0 GROUP BY a.FromDetailID

                    UPDATE SH_AssetBuyBillDetail
                    SET InStockAmount = InStockAmount - B.Amount
                    FROM SH_AssetBuyBillDetail A
                    INNER JOIN @tempTable B ON A.ID = B.FromDetailID

                update SH_AssetInOutStockBill set IsDel=1,UpdateUserID={Operator},UpdateDate=GETDATE() where CheckStatus = 0  and ID in ({ids})
                select @@ROWCOUNT as RowNum
                    ";
            // With XACT_ABORT ON, any runtime error in the batch rolls back the whole transaction.
            // The InStockAmount restore and the soft delete therefore apply together or not at
            // all.
            strsql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strsql + $" \r\nCOMMIT TRANSACTION";
            DataTable dt = new DataTable();
            // The returned table holds one row whose RowNum is @@ROWCOUNT of the soft-delete
            // UPDATE. Bills that were skipped because their CheckStatus was not 0 are not counted.
            COSystemLib.DataSource.Query(strsql, null, dt);
            return dt;
            #endregion
        }
        /// <summary>
        /// Restores purchase-line InStockAmount for a single inbound bill with CheckStatus 0 or 3.
        /// The bill's own rows are not touched, and no explicit transaction is opened.
        /// </summary>
        public void DelInStockAmount(string id)
        {
            // DISTINCT applies to the pair (FromDetailID, Amount). Two lines with the same source
            // and the same amount therefore collapse into one temp row, while lines with different
            // amounts stay as separate rows.
            string sql = $@"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT DISTINCT(FromDetailID),Amount from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.ID =@ID AND B.CheckStatus IN(0,3)

UPDATE SH_AssetBuyBillDetail
SET InStockAmount=InStockAmount-B.Amount
FROM SH_AssetBuyBillDetail A 
INNER JOIN @tempTable B ON A.ID = B.FromDetailID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", id);

            COSystemLib.DataSource.Execute(sql, parameters);
        }
        /// <summary>
        /// Restores purchase-line InStockAmount for every inbound bill with this BPMIncident and
        /// BusType '9001'. When the caller supplies a connection, the statement runs on it.
        /// </summary>
        public void DelInStockAmountByBPMIncident(string BPMIncident, SqlConnection WyglConn)
        {
            // GROUP BY FromDetailID makes one temp row per source purchase line with its summed
            // Amount. For example, lines of 2 and 3 against the same source give a single row of
            // 5, so the UPDATE subtracts 5 once.
            string sql = $@"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT DISTINCT(FromDetailID),Sum(Amount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.BPMIncident=@BPMIncident and B.BusType='9001' group by FromDetailID

UPDATE SH_AssetBuyBillDetail
SET InStockAmount=InStockAmount-B.Amount
FROM SH_AssetBuyBillDetail A 
INNER JOIN @tempTable B ON A.ID = B.FromDetailID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BPMIncident", BPMIncident);
            // A non-null WyglConn sends the statement over the caller's connection. Otherwise the
            // library's default connection is used.
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Execute(WyglConn, sql, parameters);
            }
            else
            {
                COSystemLib.DataSource.Execute(sql, parameters);
            }
        }
        /// <summary>
        /// Does the same restore as DelInStockAmountByBPMIncident, but matches bills on the
        /// LanLingBPMIncident column instead of BPMIncident.
        /// </summary>
        public void ThirdDelInStockAmountByBPMIncident(string BPMIncident, SqlConnection WyglConn)
        {
            // Sums Amount per FromDetailID, so each purchase line is reduced once by the total of
            // all its matching inbound lines.
            string sql = $@"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,Sum(Amount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.LanLingBPMIncident=@BPMIncident and B.BusType='9001' group by FromDetailID

UPDATE SH_AssetBuyBillDetail
SET InStockAmount=InStockAmount-B.Amount
FROM SH_AssetBuyBillDetail A 
INNER JOIN @tempTable B ON A.ID = B.FromDetailID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@BPMIncident", BPMIncident);
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Execute(WyglConn, sql, parameters);
            }
            else
            {
                COSystemLib.DataSource.Execute(sql, parameters);
            }
        }

        /// <summary>
        /// 将逗号分隔的ID列表规范为纯数字列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            var idList = new List<string>();
            // A null input is treated as empty. Each piece is trimmed of whitespace and then of
            // single quotes before parsing, so quoted lists from callers are accepted.
            foreach (var item in (ids ?? "").Split(','))
            {
                long value;
                // Pieces that do not parse as long are dropped without an error. Output is the
                // canonical number text; for example, " 12,'34',abc, 007" becomes "12,34,7".
                if (long.TryParse(item.Trim().Trim('\''), out value)) idList.Add(value.ToString());
            }
            // When nothing parses, the result is "0" rather than an empty string, so the IN (...)
            // clause stays syntactically valid.
            return idList.Count > 0 ? string.Join(",", idList) : "0";
        }

        #endregion 删除入库单

        #region 保存入库单
        /// <summary>
        /// 保存入库单 
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param> 
        /// <returns></returns>
        public ReturnCode SaveUnBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A UserID of 0 is treated as an expired session. The method returns code -100 before
            // touching the database.
            if (SystemUsers.UserID == 0)
            {
                return new COSystemLib.Base.ReturnCode() { Code = -100, Summary = "登录状态失效，请退出系统重新登录!" };
            }
            // The entity's ID chooses the path: 0 goes to AddBuyBillInStock, and any other value
            // edits the existing bill in place.
            if (e.ID == 0)
            {
                //新增
                return AddBuyBillInStock(e, lst);
            }
            else
            {
                //编辑
                return UpdateUnBuyBillInStock(e, lst);
            }
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param> 
        /// <returns></returns>
        public ReturnCode AddUnBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                string strSql = "";
                // GetHouseResIDs must return a dash-separated string with at least two parts. Only
                // the first part is used, as the prefix for the bill number.
                string HouseResIDs = GetHouseResIDs(e.HouseId, null);
                if (!string.IsNullOrEmpty(HouseResIDs) && HouseResIDs.Split('-').Length >= 2)
                {
                    string[] strList = HouseResIDs.Split('-');
                    // The bill number prefix is the first house part plus "-ZCRK". For example,
                    // "P01-xyz" gives the prefix "P01-ZCRK".
                    string BillCode = AssetBuy.GetSHBillNoCode(strList[0] + "-ZCRK", 5, null);
                    // An empty generated number stops the save with code -1 before any SQL is
                    // built.
                    if (string.IsNullOrEmpty(BillCode))
                    {
                        rc.Code = -1;
                        rc.Summary = "入库单号生成失败，请重试!";
                        return rc;
                    }
                    // The script that follows inserts the header only if no row already has this
                    // BillNo. UPDLOCK with HOLDLOCK keeps that key range locked until commit, so
                    // two concurrent saves with the same number cannot both insert.
                    e.BillNo = BillCode;
                    //保存入库单头
                    strSql += @"IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WITH (UPDLOCK, HOLDLOCK) WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetInOutStockBill(
                  Title,
			      BillNo,
                  CompanyId,
                  HouseId,
                  InOutStockDate,
                  IsContainFixedAsset,
                  Invoice,
                  BusType,
                  StoreHouseId,
                  FromBuyBillId,
                  FromBillNo,
                  HouseType,
                  FileID,
                  CheckStatus,
                  CreateUserID,
                  CreateDate,
                  UpdateUserID,
                  UpdateDate
                    )
                    VALUES(
                      @Title,
                      @BillNo,
                      @CompanyId,
                      @HouseId,
                      @InOutStockDate,
                      @IsContainFixedAsset,
                      @Invoice,
                      @BusType,
                      @StoreHouseId,
                      @FromBuyBillId,
                      @FromBillNo,
                      @HouseType,
                      @FileID,
                      @CheckStatus,
                      @CurrentUserID,
                      GETDATE(),
                      @CurrentUserID,
                      GETDATE()
                    )";
                    // The new header's ID is read back by BillNo, which is unique at this point
                    // thanks to the locked existence check. It is held in a varchar variable that
                    // the detail SQL references by the name "@BillID".
                    strSql += "declare @BillID varchar(50) \n";
                    strSql += " select @BillID=ID from SH_AssetInOutStockBill where BillNo=@BillNo \n";
                    // The detail inserts are placed inside the same BEGIN block, so they run only
                    // when the header insert ran.
                    strSql += BuyBillInStockListSql("@BillID", lst);
                    // On a duplicate number, RAISERROR severity 16 surfaces as an error to the
                    // caller. ROLLBACK undoes the transaction opened in the wrapper, and RETURN
                    // stops the batch before the trailing COMMIT.
                    strSql += @"END
                    ELSE
                    BEGIN
	                      RAISERROR('入库单号生成失败，请重试!',16,1)
                          ROLLBACK TRANSACTION
                          Return
                    END";

                    // Numeric and flag fields are passed as strings through ToString(), which
                    // leaves the conversion to SQL Server at insert time.
                    COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                    parameters.addParameter("@Title", e.Title);
                    parameters.addParameter("@BillNo", e.BillNo);
                    parameters.addParameter("@CompanyId", e.CompanyId);
                    parameters.addParameter("@HouseId", e.HouseId);
                    parameters.addParameter("@InOutStockDate", e.InOutStockDate);
                    parameters.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                    parameters.addParameter("@Invoice", e.Invoice);
                    parameters.addParameter("@BusType", e.BusType);
                    parameters.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                    parameters.addParameter("@FromBuyBillId", e.FromBuyBillId);
                    parameters.addParameter("@HouseType", e.HouseType.ToString());
                    parameters.addParameter("@FileID", e.FileID.ToString());
                    parameters.addParameter("@FromBillNo", e.FromBillNo);
                    // A new bill is always created with CheckStatus 0, whatever status the entity
                    // carries.
                    parameters.addParameter("@CheckStatus", "0");
                    parameters.addParameter("@CurrentUserID", System.Data.SqlDbType.BigInt, 64, SystemUsers.UserID);
                    //开启事务
                    strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + $" \r\nCOMMIT TRANSACTION";
                    // The library's ReturnCode is returned unchanged. A RAISERROR from the
                    // duplicate-number branch reaches the catch block only if Execute throws.
                    rc = COSystemLib.DataSource.Execute(strSql, parameters);
                    return rc;
                }
                else
                {
                    // This branch is reached when the house lookup gives no value or fewer than
                    // two dash parts. Nothing is written in that case.
                    rc.Code = -1;
                    rc.Summary = "请先联系管理员维护项目代码!";
                    return rc;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the bill number generator, is turned into code
                // -1 with the exception message, so callers check Code rather than catching.
                rc.Code = -1;
                rc.Summary = ex.Message;
                return rc;
            }
        }
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lst"></param> 
        /// <returns></returns>
        public ReturnCode UpdateUnBuyBillInStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                string strSql = "";
                // BillNo, CheckStatus and the creator columns are left out of the SET list, so an
                // edit keeps them. e.ID is concatenated into the WHERE clause as a number.
                strSql += @"
UPDATE SH_AssetInOutStockBill SET
                  Title=@Title,
                  CompanyId=@CompanyId,
                  HouseId=@HouseId,
                  InOutStockDate=@InOutStockDate,
                  IsContainFixedAsset=@IsContainFixedAsset,
                  Invoice=@Invoice,
                  BusType=@BusType,
                  StoreHouseId=@StoreHouseId,
                  FromBuyBillId=@FromBuyBillId,
                  FromBillNo=@FromBillNo,
                  HouseType=@HouseType,
                  FileID=@FileID,
                  UpdateUserID=@CurrentUserID,
                  UpdateDate=GETDATE(),
                  PropertyManagement=@PropertyManagement,
                  PropertyManagementName=@PropertyManagementName,
                  PropertyManagementLeader=@PropertyManagementLeader,
                  PropertyManagementLeaderName=@PropertyManagementLeaderName,
                  SupplierType = @SupplierType
WHERE ID=" + e.ID;
                // All current detail lines are deleted and the list is re-inserted, so the saved
                // lines always equal lst exactly. An empty lst leaves the bill with no lines.
                strSql += " DELETE SH_AssetInOutStockBillDetail WHERE BillID=" + e.ID + " \n";
                strSql += BuyBillInStockListSql(e.ID.ToString(), lst);

                COSystemLib.Base.ParameterList parameters = new COSystemLib.Base.ParameterList();
                parameters.addParameter("@Title", e.Title);
                parameters.addParameter("@CompanyId", e.CompanyId);
                parameters.addParameter("@HouseId", e.HouseId);
                parameters.addParameter("@InOutStockDate", e.InOutStockDate);
                parameters.addParameter("@IsContainFixedAsset", e.IsContainFixedAsset.ToString());
                parameters.addParameter("@Invoice", e.Invoice);
                parameters.addParameter("@BusType", e.BusType);
                parameters.addParameter("@StoreHouseId", e.StoreHouseId.ToString());
                parameters.addParameter("@FromBuyBillId", e.FromBuyBillId);
                parameters.addParameter("@HouseType", e.HouseType.ToString());
                parameters.addParameter("@FileID", e.FileID.ToString());
                parameters.addParameter("@FromBillNo", e.FromBillNo);
                parameters.addParameter("@CurrentUserID", System.Data.SqlDbType.BigInt, 64, SystemUsers.UserID);
                parameters.addParameter("@PropertyManagement", e.PropertyManagement);
                parameters.addParameter("@PropertyManagementName", e.PropertyManagementName);
                parameters.addParameter("@PropertyManagementLeader", e.PropertyManagementLeader);
                parameters.addParameter("@PropertyManagementLeaderName", e.PropertyManagementLeaderName);
                parameters.addParameter("@SupplierType", e.SupplierType);
                //开启事务
                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + $" \r\nCOMMIT TRANSACTION";

                // The header update, the detail delete and the re-insert share one transaction, so
                // a failure in any of them leaves the previous header and lines in place.
                rc = COSystemLib.DataSource.Execute(strSql, parameters);
                return rc;
            }
            catch (Exception ex)
            {
                rc.Code = -1;
                rc.Summary = ex.Message;
                return rc;
            }
        }
        #endregion 保存入库单

        #region 将入库数量的物资拆分成多条

        /// <summary>
        /// Bom物资明细拆分
        /// </summary>
        /// <param name="lst">待转换的明细</param>
        /// <param name="HouseResID">楼盘编码</param>
        /// <param name="WyglConn">数据库连接</param>
        /// <returns></returns>
        public List<AssetInOutStockBillDetailE> HDBuyInStockListConvert(List<AssetInOutStockBillDetailE> lst, string HouseResID, SqlConnection WyglConn)
        {
            var lstResult = new List<AssetInOutStockBillDetailE>();
            // Lines whose AssetClass is 2 or 3 are expanded into one row per unit. Lines of any
            // other class are copied through unchanged, in their original order.
            foreach (var ItemDetailE in lst)
            {
                //只有固定资产和低值易耗品 需要拆分成多条
                if (ItemDetailE.AssetClass != 2 && ItemDetailE.AssetClass != 3)
                {
                    lstResult.Add(ItemDetailE);
                }
                else
                {
                    //根据数量将没生成物资编号的明细拆分为单条记录
                    int Amount = (int)Math.Round(ItemDetailE.MinUnitAmount, 0);
                    // The unit count is MinUnitAmount rounded with Math.Round's default banker's
                    // rounding, so 2.5 gives 2 and 3.5 gives 4. A result of 0, for example from
                    // 0.4, adds no rows and drops the line.
                    string MaterialCode = "";
                    string MaterialCodePrefix = "A";
                    //需要根据转库的数据找到物品的物资编号，根据这个编号生成新的物资编号
                    if (ItemDetailE.FromDetailID > 0)
                    {
                        // The code used to build asset codes comes from the source purchase line:
                        // Code when MaterialType is 0, MaterialCode otherwise. If no row matches,
                        // it stays "".
                        string sql = $@"select case when MaterialType=0 then Code else  MaterialCode end code from SH_AssetBuyBillDetail with (nolock) where ID={ItemDetailE.FromDetailID}";
                        System.Data.DataTable dt = new System.Data.DataTable();
                        if (WyglConn != null)
                        {
                            COSystemLib.DataSource.Query(WyglConn, sql, null, dt);
                        }
                        else
                        {
                            COSystemLib.DataSource.Query(sql, null, dt);
                        }
                        if (dt.Rows.Count > 0) MaterialCode = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0][0]);
                    }
                    else
                    {
                        // Without a source purchase line, the detail's own MaterialCode is used.
                        MaterialCode = ItemDetailE.MaterialCode;
                    }

                    // The prefix is "B" for class 2 and "A" for class 3. Only those two classes
                    // reach this point.
                    MaterialCodePrefix = ItemDetailE.AssetClass == 2 ? "B" : "A";
                    //根据物资数量转换对应条数数据 每一条数量变更为1
                    for (var i = 0; i < Amount; i++)
                    {
                        var ImmediateItemDetailE = new AssetInOutStockBillDetailE();
                        ImmediateItemDetailE = DeepCopy(ItemDetailE);
                        // Price and total are both the line total divided evenly across the units.
                        // For example, TotalMoney 100 over 3 units gives 33.3333… per row in
                        // decimal, so the rows may not add back to exactly 100.
                        ImmediateItemDetailE.StockPrice = ItemDetailE.TotalMoney * 1.0m / Amount;
                        ImmediateItemDetailE.TotalMoney = ItemDetailE.TotalMoney * 1.0m / Amount;
                        ImmediateItemDetailE.MinUnitAmount = 1;
                        ImmediateItemDetailE.Amount = 1;

                        // An existing AssetCode is copied onto every split row. When the line has
                        // none, GetAssetCode is called once per row, which gives each unit its own
                        // code.
                        ImmediateItemDetailE.AssetCode = string.IsNullOrEmpty(ItemDetailE.AssetCode) ? GetAssetCode(HouseResID, MaterialCode, MaterialCodePrefix, WyglConn) : ItemDetailE.AssetCode;
                        lstResult.Add(ImmediateItemDetailE);
                    }
                }
            }

            return lstResult;
        }
        /// <summary>
        /// 二次调剂入库单拆分
        /// </summary>
        /// <param name="BillID"></param>
        /// <returns></returns>
        public ReturnCode SplitUnBuyRK(long BillID)
        {
            // Re-splits the lines of an existing bill. It loads the current lines, converts them
            // with BuyInStockListConvert, and then replaces them in one transaction, unless a
            // generated asset code already exists.
            string strSql = $@"SELECT * FROM SH_AssetInOutStockBillDetail WITH (NOLOCK) WHERE BillID={BillID} " + "\n";

            DataTable tb = new DataTable();
            DataSource.Query(strSql, null, tb);
            // The DataTable is round-tripped through JSON because Json.NET writes it as an array
            // of row objects. Those objects then bind by column name to the detail entity.
            List<AssetInOutStockBillDetailE> lst = JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(JsonConvert.SerializeObject(tb));

            // The script starts with the DELETE, and the regenerated inserts are appended after
            // it. Nothing runs until the whole script is executed at the end.
            string executeSql = " DELETE SH_AssetInOutStockBillDetail WHERE BillID=" + BillID + " \n";
            // The house ResID of the bill's HouseId is passed to the converter, which uses it when
            // it generates asset codes.
            strSql = $@"SELECT ResID FROM CRM_HouseInfo WHERE ID IN(SELECT HouseId FROM SH_AssetInOutStockBill with (nolock) where  ID='{BillID}')";
            DataTable dtResID = new DataTable();
            DataSource.Query(strSql, null, dtResID);
            string ResID = PublicFuction.CNullToStr(dtResID.Rows[0][0]);
            lst = new InOutStock().BuyInStockListConvert(lst, ResID, null);
            executeSql += new InOutStock().BuyBillInStockListSql(BillID.ToString(), lst);
            ParameterList parameters = new ParameterList();
            ReturnCode recode = new ReturnCode();
            string AssetCodeList = "";
            foreach (var ItemE in lst)
            {
                if (ItemE.AssetClass == 2 || ItemE.AssetClass == 3)
                {
                    // Only class 2 and class 3 codes are collected. Each one is single-quoted with
                    // embedded quotes doubled, so the list can be placed straight into an IN
                    // clause; a null code becomes ''.
                    AssetCodeList += "'" + (ItemE.AssetCode ?? "").Replace("'", "''") + "',";
                }
            }
            if (AssetCodeList.Length > 0)
            {
                // Removes the trailing comma left by the loop.
                AssetCodeList = AssetCodeList.Substring(0, AssetCodeList.Length - 1);
            }
            // The check runs before the DELETE is executed, so codes still stored on this same
            // bill's current lines also count as existing. On a hit the script is never run, and
            // code -100 is returned.
            if (AssetCodeList.Length > 0 && CheckIsExistAssetCode(AssetCodeList))
            {
                recode.Code = -100;
                recode.Summary = "资产编号生成失败，存在生成了重复的资产编码，请联系管理员！";
            }
            else
            {
                // The DELETE and the inserts run in one transaction, so a failed insert leaves
                // the bill's lines as they were.
                executeSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + executeSql + " \r\nCOMMIT TRANSACTION";
                recode = COSystemLib.DataSource.Execute(executeSql, null);
            }
            return recode;

        }
        /// <summary>
        /// 检查资产编号是否存在
        /// </summary>
        /// <param name="AssetCodeList"></param>
        /// <returns></returns>
        public bool CheckIsExistAssetCode(string AssetCodeList)
        {
            // AssetCodeList is inserted verbatim, so the caller must pass already quoted and
            // escaped literals, as SplitUnBuyRK builds them.
            string strSql = $@"SELECT COUNT(0) FROM SH_AssetInOutStockBillDetail WITH(NOLOCK) WHERE AssetCode IN ({AssetCodeList})";
            DataTable dt = new DataTable();
            DataSource.Query(strSql, null, dt);
            // Returns true only when at least one detail row in any bill already carries one of
            // the codes.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 将入库数量的物资拆分成多条

        #endregion 入库单

        #region 查询方法
        /// 获取入库单信息
        public DataTable QueryBuyInStockBillInfo(long CID, SqlConnection WyglConn = null)
        {
            // Returns the bill header with display names for house, company, applying department,
            // store house, business type and inventory plan. TotalBalance is the sum of TotalMoney
            // over the bill's lines and is NULL when the bill has no lines.
            string strSql = $@"select B.*,h.ResName HouseName,d.DepartmentName CompanyName,d2.DepartmentName DeptName,sh.StoreHouseName,sh.StoreHouseTypeId,C.TotalBalance,p.ParamValueName BusTypeName,ip.PlanName,su.UserID ApplyUserID
from SH_AssetInOutStockBill B with (nolock)
LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID     
LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID  
LEFT JOIN System_Department d2 WITH(NOLOCK) ON  B.ApplyDeptId = d2.DepartmentID
LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON B.StoreHouseId=sh.ID
left join System_Users su WITH(NOLOCK) ON  B.ApplyUserAccount = su.Account 
LEFT JOIN (SELECT BillID,SUM(TotalMoney) AS TotalBalance FROM SH_AssetInOutStockBillDetail WITH(NOLOCK) GROUP BY BillID) C on C.BillID = B.ID
LEFT JOIN System_ParamValue p WITH(NOLOCK) ON p.ParamTypeID = '3050201807' and b.BusType = p.ParamValue
LEFT JOIN InventoryPlanDetail ipd ON B.InventoryPlanDetailId = ipd.ID
LEFT JOIN InventoryPlan ip ON ipd.PlanID = ip.ID
where B.ID=@CID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);

            DataTable dt = new DataTable();
            // A non-null WyglConn runs the query on the caller's connection. Otherwise the default
            // data source is used.
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, strSql, parameters, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(strSql, parameters, dt);
            }



            return dt;
        }


        /// 获取入库信息
        public DataTable QueryInStockBillInfoByID(long CID, SqlConnection WyglConn = null)
        {

            // Reads the raw header row with no joins or locking hints. The result has zero rows
            // when the ID does not exist.
            string strSql = $@"select * from SH_AssetInOutStockBill where ID=@CID";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, strSql, parameters, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(strSql, parameters, dt);
            }
            return dt;
        }

        /// 获取入库单明细数据 主要用于入库和详情使用
        public DataTable QueryBuyInStockDetailInfo(long CID, SqlConnection WyglConn = null)
        {

            // RemainAmount is the source purchase line's Amount minus InStockAmount, and is 0 when
            // there is no source line. StockLeftAmount sums unfrozen balance (Amount minus
            // FreezeAmount, positive only) for stock with the same store house, material, price,
            // class, asset code, brand, spec and model. Because these are plain equality joins, a
            // NULL in any of those fields makes the value 0.
            string strSql = $@"
select d.*,SA.HouseId,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,p2.ParamValueName HandleTypeName,SA.InOutStockDate,m.CreateDate,g.StoreHouseName,f.BillNo,f.RepairNo,ISNULL(ad.Amount-ad.InStockAmount,0) RemainAmount,ISNULL(StockLeftAmount,0) AS StockLeftAmount,
ad.MaterialType,ad.Price AS BuyPrice
from SH_AssetInOutStockBillDetail d with(nolock)
left join SH_AssetInOutStockBill SA with (nolock) on SA.ID=d.BillID
left join SH_AssetInOutStockBillDetail e  with(nolock) on d.FromDetailID = e.ID
left JOIN SH_AssetInOutStockBill f with(nolock) on e.BillID = f.id
left JOIN SH_StoreHouse g with(nolock) on f.StoreHouseId = g.ID
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
left join System_ParamValue p2 with (nolock) on d.HandleType=p2.ParamValue and p2.ParamTypeID='30502036'
left join SH_AssetBuyBillDetail ad with (nolock) on d.FromDetailID=ad.ID
left join (SELECT b.StoreHouseID,b.MaterialID,d.StockPrice,b.MaterialType,b.AssetCode,d.Brand,d.Spec,d.Model,SUM(b.Amount-b.FreezeAmount) StockLeftAmount
                From SH_MaterialBalance b with (nolock)
                inner join SH_AssetInOutStockBillDetail d with (nolock) on b.RKDetailId=d.ID
                WHERE b.Amount-b.FreezeAmount > 0
                GROUP BY b.MaterialID,d.StockPrice,b.MaterialType,b.AssetCode,d.Brand,d.Spec,d.Model,b.StoreHouseID) ss 
                ON ss.StoreHouseID=sa.StoreHouseId AND ss.MaterialID=d.MaterialID AND ss.StockPrice=d.StockPrice AND ss.MaterialType=d.AssetClass AND ss.AssetCode=d.AssetCode AND ss.Brand = d.Brand AND ss.Spec = d.Spec AND ss.Model = d.Model
where d.BillID=@CID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, strSql, parameters, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(strSql, parameters, dt);
            }
            return dt;
        }

        /// 获取出库单明细数据  主要用于领用出库 第三方小程序
        public DataTable QueryOutAssetDetailInfo(string DetailIds)
        {

            // Detail IDs are reduced by SafeIdList before interpolation, so non-numeric pieces are
            // ignored. Rows come back only for lines whose IDs parse.
            string strSql = $@"
select d.*,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,p2.ParamValueName HandleTypeName,b.HouseId,h.HouseName,b.CompanyID,c.StoreHouseName,b.BillNo,b.RepairNo
from SH_AssetInOutStockBillDetail d with(nolock)
left join SH_AssetInOutStockBill b with (nolock) on b.ID = d.BillID
left JOIN SH_StoreHouse c with(nolock) on b.StoreHouseId = c.ID
left join CRM_HouseInfo h WITH(NOLOCK) ON  b.HouseId = h.ID   
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
left join System_ParamValue p2 with (nolock) on d.HandleType=p2.ParamValue and p2.ParamTypeID='30502036'
where d.ID IN ({SafeIdList(DetailIds)})";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", DetailIds);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, parameters, dt);
            return dt;
        }

        /// 获取入库单明细数据 主要用于入库和详情使用
        public DataTable QueryInoutStockDetail(long CID, SqlConnection WyglConn = null)
        {

            // The NOT EXISTS keeps only the System_File row with the highest ID for each
            // PicFileID, so a line appears once even when several files share that FileID. Lines
            // with no file keep f.ID as NULL: the comparison is then never true, and the line is
            // still returned.
            string strSql = $@"
select d.*,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,f.ID FID,p2.ParamValueName HandleTypeName
from SH_AssetInOutStockBillDetail d with(nolock)
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_File f with (nolock) on d.PicFileID=f.FileID and f.FileID>0
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
left join System_ParamValue p2 with (nolock) on d.HandleType=p2.ParamValue and p2.ParamTypeID='30502036'
where d.BillID=@CID and not exists (select 1 from System_File t with (nolock) where d.PicFileID = t.FileID and ID > f.ID)";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, strSql, parameters, dt);
            }
            else
            {
                COSystemLib.DataSource.Query(strSql, parameters, dt);
            }
            return dt;
        }

        /// 获取入库单明细信息 主要用于出库
        public DataTable QueryInStockDetailInfo(long RKDetailID, string AssetCode)
        {

            // A row matches either by the detail ID or through a balance row whose non-blank
            // AssetCode equals @AssetCode. SurplusAmount is that balance's Amount minus
            // FreezeAmount. A detail with several balance rows returns one row per balance.
            string strSql = $@"select d.*,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,smb.Amount-smb.FreezeAmount SurplusAmount
from SH_AssetInOutStockBillDetail d with(nolock)
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
left join SH_MaterialBalance smb with (nolock) on d.ID = smb.RKDetailId
where d.ID=@CID OR (ISNULL(smb.AssetCode,'') <> '' AND smb.AssetCode = @AssetCode) ";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, RKDetailID);
            parameters.addParameter("@AssetCode", AssetCode);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, parameters, dt);
            return dt;
        }

        /// 获取入库单明细数据 主要用于入库和详情使用
        public DataTable QueryBuyInStockDetailInfoAndFile(long CID)
        {
            // Uses the same keep-the-highest-file-ID rule as QueryInoutStockDetail. It also
            // repeats quantity, price and unit under Chinese column aliases alongside the d.*
            // columns.
            string strSql = $@"select d.*,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,f.ID FID,
 Amount 数量,Price 单价,d.Unit 单位
from SH_AssetInOutStockBillDetail d with (nolock)
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_File f with (nolock) on d.PicFileID=f.FileID and f.FileID>0 
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
where d.BillID=@CID
and  not exists (select 1 from System_File t where d.PicFileID = t.FileID and ID > f.ID)";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@CID", System.Data.SqlDbType.BigInt, 64, CID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql, parameters, dt);
            return dt;

        }
        #endregion 查询方法
    }
}
