/*
 * Keeps stock bills and material balances in step: deleting or rejecting bills releases the frozen
 * amount they hold on SH_MaterialBalance, approving them deducts stock, and transfer bills are
 * saved and approved. Each balance change first sums detail MinUnitAmount per FromDetailID into a
 * table variable and joins it to balance rows by RKDetailId, so several detail lines that draw on
 * one stock line count once. Comma-separated id and BusType strings pass through EnsureNumberList
 * before being spliced into IN lists, and most multi-statement batches are wrapped in SET
 * XACT_ABORT ON plus a transaction. The approval methods that take no AssetStatus look up an
 * inventory type, choose a status and delegate to their overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using COSystemLib.Base;
using System.Data.SqlClient;
using System.Data.Common;
using COSystemLib;
using WyglClass.Entity;
using System.Security.Cryptography.X509Certificates;
using COSystemLib.Ado;
using WyglClass.HouseResource.Entity;
using WyglClass.StoreHouseNew.Entity;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {
        #region 方法
        /// <summary>
        /// 删除出库单
        /// </summary>
        /// <param name="ids">删除的出库单ID</param>
        /// <param name="Operator">操作人ID</param>
        /// <returns></returns>
        public DataTable DeleteOutBill(string ids,long Operator)
        {
            // Throws ArgumentException before any SQL runs unless ids is digits separated by
            // commas, e.g. "12,'34'" passes while "" or "12," throws.
            EnsureNumberList(ids, "ids");
            // The totals are taken before the bills are soft-deleted because the first SELECT only
            // reads bills with IsDel 0; in the other order nothing would be released. Example:
            // lines of 2 and 3 on one FromDetailID give one row of 5, so a FreezeAmount of 10
            // drops to 5. Only CheckStatus 0 or 3 bills are touched, and the final SELECT returns
            // @@ROWCOUNT of the bill update, i.e. how many bills were marked deleted.
            string strSql = @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
                INSERT INTO @tempTable(FromDetailID, Amount)
                SELECT FromDetailID, SUM(MinUnitAmount)from SH_AssetInOutStockBillDetail A
                INNER JOIN SH_AssetInOutStockBill B on B.ID = A.BillID
                WHERE B.ID IN(" + ids + @") AND B.CheckStatus IN(0, 3) AND ISNULL(B.IsDel, 0) = 0
                GROUP BY FromDetailID

                UPDATE SH_MaterialBalance
                SET FreezeAmount = FreezeAmount - B.Amount,UpdateDate = GETDATE(),AssetStatus = (CASE WHEN OldAssetStatus=3 THEN 3 ELSE 2 END)
                FROM SH_MaterialBalance A
                INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID

                UPDATE SH_AssetInOutStockBill SET IsDel=1, UpdateUserID=" + Operator + @", UpdateDate = GETDATE() WHERE CheckStatus IN(0,3) AND ID IN(" + ids + @")

                SELECT @@ROWCOUNT AS RowNum";

            // With XACT_ABORT on, a runtime error in any statement rolls back the whole batch, so
            // the freeze release and the soft delete land together or not at all.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            DataTable dt = new DataTable();
            // Query rather than Execute is used so the RowNum result set comes back in the
            // returned table.
            DataSource.Query(strSql.ToString(), null, dt);

            return dt;
        }

        /// <summary>
        /// 删除出库单时解冻冻结量
        /// </summary>
        /// <param name="ids">删除的单据ID</param>
        public void StockFreezeAmountBack(string ids)
        {
            // Same per-FromDetailID release as DeleteOutBill, but with no IsDel filter, no
            // AssetStatus change, no bill deletion and no transaction wrapper; it only lowers
            // FreezeAmount for bills still in CheckStatus 0 or 3.
            EnsureNumberList(ids, "ids");
            string strSql = @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.ID in(" + ids + @") AND B.CheckStatus IN(0,3)
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            DataSource.Execute(strSql, null);
        }

        /// <summary>
        /// 删除入出库单时接触冻结量
        /// </summary>
        /// <param name="BPMIncident"></param>
        public void StockFreezeAmountBackByBPMIncident(string BPMIncident, string BusType, SqlConnection sqlConn = null)
        {
            EnsureNumberList(BusType, "BusType");
            // Only BusType is validated here because BPMIncident is bound as a parameter. Unlike
            // StockFreezeAmountBack there is no CheckStatus filter, and AssetStatus is set to 2 on
            // every matched balance row.
            string strSql = @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.BPMIncident=@BPMIncident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE(),AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@BPMIncident", BPMIncident);

            // A supplied connection lets the statement run on the caller's connection alongside
            // its other work; otherwise DataSource uses its own.
            if (sqlConn != null)
            {
                DataSource.Execute(sqlConn, strSql, pl);
            }
            else
            {
                DataSource.Execute(strSql, pl);
            }
        }

        /// <summary>
        /// 资产出库申请单出库审批
        /// <param name="CheckStatus">审批状态</param>
        /// <param name="BPMIncident">BMP流程流水号</param>
        /// <param name="BusType">业务类型</param>
        /// </summary>
        public ReturnCode OutBillCheck(int CheckStatus, string BPMIncident, string BusType, SqlConnection WyglConn)
        {
            EnsureNumberList(BusType, "BusType");
            // The status starts at 1 and only changes when a bill of BusType 9209 for this
            // incident has an inventory plan type: type 6 gives 8, any other positive type gives
            // 7. Because the query requires both BusType '9209' and the BusType list, a list
            // without 9209 always keeps 1.
            int AssetStatus = 1;
            DataTable dt = new DataTable();
            //BusType='9209'为备品备件资产类型
            string outBillSql = @"
SELECT P.InventoryType FROM SH_AssetInOutStockBill B WITH (NOLOCK)
LEFT JOIN InventoryPlanDetail D WITH (NOLOCK) ON B.InventoryPlanDetailId=D.ID
LEFT JOIN InventoryPlan P WITH (NOLOCK) ON D.PlanID=P.ID
WHERE B.BusType='9209' AND B.BPMIncident=@BPMIncident AND B.BusType IN (" + BusType + ")";
            // @BPMIncident is added without an explicit type, whereas the overload binds @Incident
            // as VarChar(50).
            ParameterList outBillPl = new ParameterList();
            outBillPl.addParameter("@BPMIncident", BPMIncident);
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, outBillSql, outBillPl, dt);
            }
            else
            {
                DataSource.Query(outBillSql, outBillPl, dt);
            }
            // Only the first returned row is consulted; a type that converts to 0 or less, or no
            // row at all, leaves AssetStatus at 1.
            if (dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 6)
                {
                    AssetStatus = 8;
                }
                else
                {
                    AssetStatus = 7;
                }
            }
            return OutBillCheck(CheckStatus, BPMIncident, AssetStatus, BusType, WyglConn);
        }
        /// <summary>
        /// 资产出库申请单出库审批
        /// <param name="CheckStatus">审批状态</param>
        /// <param name="BPMIncident">BMP流程流水号</param>
        /// <param name="AssetStatus">领用后资产物料的设置状态</param>
        /// <param name="BusType">业务类型</param>
        /// </summary>
        public ReturnCode OutBillCheck(int CheckStatus, string BPMIncident, int AssetStatus, string BusType, SqlConnection WyglConn)
        {
            EnsureNumberList(BusType, "BusType");
            // CheckStatus is always written; at most one of the following blocks is appended,
            // which is why each can declare @tempTable itself, and any CheckStatus other than 1 or
            // 4 only changes the status.
            string strSql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,UpdateDate=GETDATE() where BPMIncident=@Incident and BusType IN (" + BusType + ")\n";
            //入出库类型审核后占用库存量
            if (CheckStatus == 1 && BusType != "9401")
            {
                // "9401" is compared as an exact string, so a list such as "9401,9209" takes this
                // deduction branch. Remark is set before the balance update because it reads
                // Amount before deduction, naming only lines whose total exceeds stock. Example:
                // Amount 10, FreezeAmount 4, Price 2.5 and a total of 4 give Amount 6,
                // FreezeAmount 0, Balance 15; Amount 3 with a total of 4 clamps Amount,
                // FreezeAmount and Balance to 0.
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.BPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_AssetInOutStockBill
SET Remark = 
(SELECT STUFF((SELECT CASE WHEN A.Amount-B.Amount<0 THEN CONVERT(VARCHAR,C.MaterialName) + '领用数量为:' + CONVERT(VARCHAR,B.Amount) + '调整出库:' + CONVERT(VARCHAR,A.Amount)   ELSE '' END
FROM SH_MaterialBalance A
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
LEFT JOIN SH_Material C ON A.MaterialID = C.ID
for xml path('')),1,1,'')
)
,InOutStockDate=GETDATE()
WHERE BPMIncident=@Incident and BusType IN (" + BusType + @")

UPDATE SH_MaterialBalance
SET Amount=CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.Amount-B.Amount END,FreezeAmount=CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.FreezeAmount-B.Amount END,Balance=(CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.Amount-B.Amount END)*A.Price,AssetStatus=@AssetStatus, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
";
            }
            // For 9401 only AssetStatus is set on the matched balance rows; Amount, FreezeAmount
            // and Balance stay as they are.
            if (CheckStatus == 1 && BusType == "9401")//盘点抽单生成库存流水后审批时处理
            {
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.BPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_MaterialBalance
SET AssetStatus=@AssetStatus, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
";
            }
            //处理驳回单据冻结量清零
            if (CheckStatus == 4)
            {
                // CheckStatus 4 releases the frozen totals and sets AssetStatus to 2, like
                // StockFreezeAmountBackByBPMIncident but inside this method's transaction.
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.BPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE(),AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            }
            // Wrapping after all branches are appended puts the status update and the balance
            // changes in one transaction under XACT_ABORT.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            ParameterList pl = new ParameterList();
            // CheckStatus is sent as text and converted by SQL Server when assigned to the column.
            pl.addParameter("@CheckStatus", CheckStatus.ToString());
            pl.addParameter("@Incident", SqlDbType.VarChar, 50, BPMIncident);
            // @AssetStatus is only referenced by the CheckStatus 1 branches but is bound on every
            // call.
            pl.addParameter("@AssetStatus", SqlDbType.Int, 32, AssetStatus);
            ReturnCode rtc = new ReturnCode();
            // Database errors become Code -100 with the exception message, so callers must check
            // rtc.Code; the ArgumentException from EnsureNumberList is raised before this try and
            // still propagates.
            try
            {
                if (WyglConn != null)
                {
                    rtc = DataSource.Execute(WyglConn, strSql, pl);
                }
                else
                {
                    rtc = DataSource.Execute(strSql, pl);
                }
            }
            catch (Exception e)
            {
                rtc.Code = -100;
                rtc.Summary = e.Message;
            }
            return rtc;
        }

        /// <summary>
        /// 三方系统资产出库申请单出库审批
        /// <param name="CheckStatus">审批状态</param>
        /// <param name="BPMIncident">BMP流程流水号</param>
        /// <param name="BusType">业务类型</param>
        /// </summary>
        public ReturnCode ThirdOutBillCheck(int CheckStatus, string BPMIncident, string BusType, SqlConnection WyglConn)
        {
            EnsureNumberList(BusType, "BusType");
            // Chooses AssetStatus the same way as the matching OutBillCheck overload, except that
            // bills are found by LanLingBPMIncident instead of BPMIncident.
            int AssetStatus = 1;
            DataTable dt = new DataTable();
            //BusType='9209'为备品备件资产类型
            string outBillSql = @"
SELECT P.InventoryType FROM SH_AssetInOutStockBill B WITH (NOLOCK)
LEFT JOIN InventoryPlanDetail D WITH (NOLOCK) ON B.InventoryPlanDetailId=D.ID
LEFT JOIN InventoryPlan P WITH (NOLOCK) ON D.PlanID=P.ID
WHERE B.BusType='9209' AND B.LanLingBPMIncident=@BPMIncident AND B.BusType IN (" + BusType + ")";
            ParameterList outBillPl = new ParameterList();
            outBillPl.addParameter("@BPMIncident", BPMIncident);
            if (WyglConn != null)
            {
                DataSource.Query(WyglConn, outBillSql, outBillPl, dt);
            }
            else
            {
                DataSource.Query(outBillSql, outBillPl, dt);
            }
            if (dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
            {
                if (PublicFuction.CNullToInt(dt.Rows[0][0]) == 6)
                {
                    AssetStatus = 8;
                }
                else
                {
                    AssetStatus = 7;
                }
            }
            return ThirdOutBillCheck(CheckStatus, BPMIncident, AssetStatus, BusType, WyglConn);
        }

        /// <summary>
        /// 三方系统资产出库申请单出库审批
        /// <param name="CheckStatus">审批状态</param>
        /// <param name="BPMIncident">BMP流程流水号</param>
        /// <param name="AssetStatus">领用后资产物料的设置状态</param>
        /// <param name="BusType">业务类型</param>
        /// </summary>
        public ReturnCode ThirdOutBillCheck(int CheckStatus, string BPMIncident, int AssetStatus, string BusType, SqlConnection WyglConn)
        {
            EnsureNumberList(BusType, "BusType");
            // Mirrors OutBillCheck step for step; the SQL differs only in filtering on
            // LanLingBPMIncident.
            string strSql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,UpdateDate=GETDATE() where LanLingBPMIncident=@Incident and BusType IN (" + BusType + ")\n";
            //入出库类型审核后占用库存量
            if (CheckStatus == 1 && BusType != "9401")
            {
                // Same deduction and clamping as OutBillCheck: a stock line whose amount is below
                // the requested total ends at 0 and is named in Remark.
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.LanLingBPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_AssetInOutStockBill
SET Remark = 
(SELECT STUFF((SELECT CASE WHEN A.Amount-B.Amount<0 THEN CONVERT(VARCHAR,C.MaterialName) + '领用数量为:' + CONVERT(VARCHAR,B.Amount) + '调整出库:' + CONVERT(VARCHAR,A.Amount)   ELSE '' END
FROM SH_MaterialBalance A
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
LEFT JOIN SH_Material C ON A.MaterialID = C.ID
for xml path('')),1,1,'')
)
,InOutStockDate=GETDATE()
WHERE LanLingBPMIncident=@Incident and BusType IN (" + BusType + @")

UPDATE SH_MaterialBalance
SET Amount=CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.Amount-B.Amount END,FreezeAmount=CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.FreezeAmount-B.Amount END,Balance=(CASE WHEN A.Amount-B.Amount<0 THEN 0 ELSE A.Amount-B.Amount END)*A.Price,AssetStatus=@AssetStatus, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
";
            }
            if (CheckStatus == 1 && BusType == "9401")//盘点抽单生成库存流水后审批时处理
            {
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.LanLingBPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_MaterialBalance
SET AssetStatus=@AssetStatus, UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID
";
            }
            //处理驳回单据冻结量清零
            if (CheckStatus == 4)
            {
                strSql += @"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetInOutStockBillDetail A 
	INNER JOIN SH_AssetInOutStockBill B on B.ID =A.BillID
where B.LanLingBPMIncident=@Incident and B.BusType IN (" + BusType + @")
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE(),AssetStatus=2
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID";
            }
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckStatus", CheckStatus.ToString());
            pl.addParameter("@Incident", SqlDbType.VarChar, 50, BPMIncident);
            pl.addParameter("@AssetStatus", SqlDbType.Int, 32, AssetStatus);
            ReturnCode rtc = new ReturnCode();
            try
            {
                if (WyglConn != null)
                {
                    rtc = DataSource.Execute(WyglConn, strSql, pl);
                }
                else
                {
                    rtc = DataSource.Execute(strSql, pl);
                }
            }
            catch (Exception e)
            {
                // Same error mapping as OutBillCheck: Code -100 and the message instead of an
                // exception.
                rtc.Code = -100;
                rtc.Summary = e.Message;
            }
            return rtc;
        }

        /// <summary>
        /// 区域间库存调拨入库审批
        /// </summary>
        /// <param name="CID">ID</param>
        public ReturnCode AllotInApproval(int CID)
        {
            // The status update, detail rebuild and balance insert are collected into one batch
            // and run together at the end; only the reads and the asset-code check happen before
            // it.
            string strSql = "update SH_AssetInOutStockBill set CheckStatus=@CheckStatus,SubmitDate=GETDATE(),InOutStockDate=GETDATE(),UpdateDate=GETDATE() where ID = @CID \n";
            // Loads the detail rows of bill CID; BillID is read from the first row, so the bill is
            // expected to have at least one detail line, otherwise Rows[0] throws.
            string SqlAppend1 = @"DECLARE @BillID varchar(50)
                          SELECT @BillID=ID FROM SH_AssetInOutStockBill with (nolock) where  ID='" + CID + @"' 
                          SELECT * FROM SH_AssetInOutStockBillDetail WITH (NOLOCK) WHERE BillID=@BillID";
            DataTable dtDetails = new DataTable();
            DataSource.Query(SqlAppend1, null, dtDetails);
            long BillID = PublicFuction.CNullToInt64(dtDetails.Rows[0]["BillID"]);
            // Round-tripping through JSON turns each DataTable row into an
            // AssetInOutStockBillDetailE by matching column names to property names.
            List<AssetInOutStockBillDetailE> lst = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AssetInOutStockBillDetailE>>(Newtonsoft.Json.JsonConvert.SerializeObject(dtDetails));
            strSql += " DELETE SH_AssetInOutStockBillDetail WHERE BillID=" + BillID + " \n"; ;
            
            // The ResID passed to BuyInStockListConvert comes from the bill's HouseId; a missing
            // house row makes Rows[0] throw.
            SqlAppend1 = @"SELECT ResID FROM CRM_HouseInfo WHERE ID IN(SELECT HouseId FROM SH_AssetInOutStockBill with (nolock) where ID='" + CID + "')";
            DataTable dtResId = new DataTable();
            DataSource.Query(SqlAppend1, null, dtResId);
            string resIdStrUp = PublicFuction.CNullToStr(dtResId.Rows[0][0]);
            lst = new InOutStock().BuyInStockListConvert(lst, resIdStrUp, null);

            // This SQL follows the DELETE in the batch, and the balance insert after it reads the
            // detail rows present at that point, adding one balance row per detail row with
            // AssetStatus 2 and RKDetailId set to the detail ID, the key the freeze and deduction
            // updates join on.
            strSql+=new InOutStock().BuyBillInStockListSql(BillID.ToString(), lst);

            //生成实物流水
            strSql += @"insert into SH_MaterialBalance(MaterialID,StoreHouseID,BatchNo,Amount,Price,Balance,UpdateDate,UpdateUserID,CreateDate,AssetCode,AssetStatus,RKDetailId,MaterialType,NCCode)
                    select d.MaterialID,b.StoreHouseId,b.BillNo,d.MinUnitAmount,d.StockPrice,d.TotalMoney,GETDATE(),b.CreateUserID,GETDATE(),d.AssetCode,2,d.ID,d.AssetClass,d.NCCode from SH_AssetInOutStockBillDetail d
                    left join SH_AssetInOutStockBill b on d.BillID=b.ID
                    where b.ID=@CID";

            ParameterList pl = new ParameterList();
            pl.addParameter("@CheckStatus", "1");
            // @CID is passed as a string and converted by SQL Server when compared with ID.
            pl.addParameter("@CID", CID.ToString());
            ReturnCode rtc = new ReturnCode();
            string codes = "";
            // Only AssetClass 2 or 3 lines contribute codes; e.g. codes A1 and A2 become 'A1','A2'
            // once the trailing comma is cut.
            foreach (AssetInOutStockBillDetailE li in lst)
            {
                if (li.AssetClass == 2 || li.AssetClass == 3)
                {
                    codes += "'" + li.AssetCode + "',";
                }
            }
            if (codes.Length > 0) codes = codes.Substring(0, codes.Length - 1);
            // If any of these codes already exists the method returns -100 before anything is
            // written, so the detail delete and rebuild never run.
            if (CheckIsExistAssetCode(codes) && codes.Length > 0)
            {
                rtc.Code = -100;
                rtc.Summary = "资产编号生成失败，存在生成了重复的资产编码，请联系管理员！";
                return rtc;
            }
            // This batch is wrapped in SET XACT_ABORT / BEGIN TRANSACTION like the other
            // approvals.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            // Unlike the approval methods, this call is not inside a try, so an exception from
            // Execute reaches the caller.
            rtc = DataSource.Execute(strSql, pl);

            return rtc;
        }

        //获取设备考核物料及常用报修材料信息
        public DataTable QueryOftenUseMaterial(System.Collections.Hashtable ht)
        {
            DataSet ds = new DataSet();
            // The Hashtable is converted to the parameter list for Proc_OftenUseMaterial_Query,
            // and only the first result set is returned.
            ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            DataSource.RunProc("Proc_OftenUseMaterial_Query", pl, ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// 获取入出库申请单详情
        /// </summary>
        /// <param name="CID">入出库申请单ID</param>
        /// <returns></returns>
        public DataTable QueryBillInfo(long CID)
        {
            // The out side and the in side of the bill each get house, company, department and
            // storehouse names through LEFT JOINs, so missing references yield nulls instead of
            // dropping the row; an unknown CID gives an empty table.
            string sql = "select B.*,h.ResName HouseName,d.DepartmentName CompanyName,d2.DepartmentName DeptName,sh.StoreHouseName,sh2.StoreHouseName InStoreHouseName,\r\n" +
                "Inh.ResName InHouseName,Ind.DepartmentName InCompanyName,Ind2.DepartmentName InDeptName,Insh.StoreHouseName InStoreHouseName\r\nfrom SH_AssetInOutStockBill B with (nolock)\r\n" +
                "LEFT JOIN CRM_HouseInfo h WITH(NOLOCK) ON  B.HouseId = h.ID " +
                "LEFT JOIN System_Department d with (nolock) ON  B.CompanyId = d.DepartmentID" +
                "  LEFT JOIN System_Department d2 WITH(NOLOCK) ON  B.OutDeptId = d2.DepartmentID" +
                "  LEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON B.StoreHouseId=sh.ID"+
                "   LEFT JOIN SH_StoreHouse sh2 WITH(NOLOCK) ON B.InStoreHouseId=sh2.ID" +
                " LEFT JOIN CRM_HouseInfo Inh WITH(NOLOCK) ON  B.InHouseId = Inh.ID " +
                "LEFT JOIN System_Department Ind with (nolock) ON  B.InCompanyId = Ind.DepartmentID" +
                "  LEFT JOIN System_Department Ind2 WITH(NOLOCK) ON  B.InDeptId = Ind2.DepartmentID" +
                "  LEFT JOIN SH_StoreHouse Insh WITH(NOLOCK) ON B.InStoreHouseId=Insh.ID" +
                " where B.ID=@CID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@CID", SqlDbType.BigInt, 64,CID);
            DataTable dt = new DataTable();
            DataSource.Query(sql,pl,dt);

            return dt;
        }

        /// <summary>
        /// 校验逗号分隔的编号列表（每项为数字，可带单引号）
        /// </summary>
        private static void EnsureNumberList(string values, string paramName)
        {
            // null is treated as empty and throws like "", since splitting gives one empty part.
            // Each part is trimmed and may lose one pair of surrounding single quotes: "9301,
            // '9302'" passes, while "9301,", "-1", "''" or "1.5" throw.
            foreach (string part in (values ?? string.Empty).Split(','))
            {
                string item = part.Trim();
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Trim();
                }
                if (item.Length == 0 || !item.All(c => c >= '0' && c <= '9'))
                {
                    throw new ArgumentException("参数格式不正确", paramName);
                }
            }
        }
        #endregion
        #region 3.5.0优化

        /// <summary>
        /// 保存入出库单和一系列入库领用明细
        /// </summary>
        /// <param name="e">入出库申请单实体</param>
        /// <param name="lst">领用入库明细列表</param>
        public ReturnCode SaveDBBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            // A UserID of 0 returns -100 without touching the database; otherwise an ID above 0
            // edits the existing bill and anything else adds a new one.
            if (SystemUsers.UserID == 0)
            {
                return new ReturnCode() { Code = -100, Summary = "登录状态失效，请退出系统重新登录!" };
            }
            if (e.ID > 0)
            {

                return EditDBBillStock(e, lst);
            }
            else
            {
                return AddDBBillStock(e, lst);
            }
        }

        /// <summary>
        /// 保存调拨申请单
        /// </summary>
        public ReturnCode AddDBBillStock(AssetInOutStockBillE e, List<AssetInOutStockBillDetailE> lst)
        {
            ReturnCode rtc = new ReturnCode();
            try
            {
                string strSql = "";

                string ResIdStr = GetHouseResIDs(e.HouseId, null);
                // The house resource string must contain at least one '-'; its first segment plus
                // "-ZCDB" is the prefix for the generated bill number.
                if (string.IsNullOrEmpty(ResIdStr) || ResIdStr.Split('-').Length < 2)
                {
                    rtc.Code = -1;
                    rtc.Summary = "请先联系管理员维护项目代码!";
                    return rtc;
                }
                string[] ResArr = ResIdStr.Split('-');
                #region 存储生成资产流水单号
                string longNowTime = AssetBuy.GetSHBillNoCode(ResArr[0] + "-ZCDB", 5, null);
                if (string.IsNullOrEmpty(longNowTime))
                {
                    rtc.Code = -1;
                    rtc.Summary = "调拨单号生成失败，请重试!";
                    return rtc;
                }
                #region 判断是否为跨区调拨
                // Out and in houses are compared by GetDbIdByHouseID: different values mark a
                // cross-area transfer, which selects BusType 9302 and stores the in-side value in
                // CrossAreaRelationDBID; equal values give 9301 and "0".
                int oldDBId = GetDbIdByHouseID(PublicFuction.CNullToInt64(e.HouseId));
                int newDBId = GetDbIdByHouseID(PublicFuction.CNullToInt64(e.InHouseId));
                bool isCrossTransfer = oldDBId != newDBId;
                #endregion
                e.BillNo = longNowTime;
                // The insert runs only if no bill has this BillNo; the new ID is then read back by
                // BillNo into @BillID, which the detail SQL from OutListSqlFormat references.
                strSql +=
                  @"IF NOT EXISTS(SELECT 1 FROM SH_AssetInOutStockBill WHERE BillNo=@BillNo)
BEGIN
  INSERT INTO SH_AssetInOutStockBill(
                    Title,
			        BillNo,
                    BusType,
                    HouseId,
                    HouseType,
                    StoreHouseId,
                    IsContainFixedAsset,
                    InOutStockDate,
                    CompanyId,
                    ApplyUserAccount,
                    ApplyUserName,
                    Remark,
                    InStoreHouseId,
                    InCompanyId,
                    InHouseId,
                    InReason,
                    MoveArea,
                    OutDeptId,
                    InDeptId,
                    AssetManageName,
                    AssetManageAccount,
                    OutDeptCheckName,
                    OutDeptCheckAccount,
                    InDeptCheckName,
                    InDeptCheckAccount,
                    FinancialName,
                    FinancialAccount,
                    InDeptAssetManager,
                    InDeptAssetManagerAccount,
                    CheckStatus,
                    CreateUserID,
                    CreateDate,
                    UpdateUserID,
                    UpdateDate,
                    CrossAreaRelationDBID
                    )
                    VALUES(
                    @Title,
                    @BillNo,
                    @BusType,
                    @HouseId,
                    @HouseType,
                    @StoreHouseId,
                    @IsContainFixedAsset,
                    @InOutStockDate,
                    @CompanyId,
                    @ApplyUserAccount,
                    @ApplyUserName,
                    @Remark,
                    @InStoreHouseId,
                    @InCompanyId,
                    @InHouseId,
                    @InReason,
                    @MoveArea,
                    @OutDeptId,
                    @InDeptId,
                    @AssetManageName,
                    @AssetManageAccount,
                    @OutDeptCheckName,
                    @OutDeptCheckAccount,
                    @InDeptCheckName,
                    @InDeptCheckAccount, 
                    @FinancialName,
                    @FinancialAccount,
                    @InDeptAssetManager,
                    @InDeptAssetManagerAccount,
                    @CheckStatus,                   
                    @CurrentUserID,
                    GETDATE(),
                    @CurrentUserID,
                    GETDATE(),
                    @CrossAreaRelationDBID
                    )";
                strSql += @"
 DECLARE @BillID varchar(50) 
 SELECT @BillID=ID FROM SH_AssetInOutStockBill WITH (NOLOCK) where BillNo=@BillNo 
";
                #endregion


                #region 3.0.7修改
                #region 操作领用明细
                string assetCode = "";
                // OutBillListDeal reports problems through assetCode; a non-empty value is thrown
                // and the catch returns it as Code -1 before any SQL runs.
                lst = OutBillListDeal(lst, e.StoreHouseId, 0, out assetCode, 0);
                if (!(string.IsNullOrEmpty(assetCode))) throw new Exception(assetCode);
                strSql += OutListSqlFormat(lst, "@BillID", 5);
                #endregion

                // END closes the IF block after the detail SQL, so details are written only
                // together with the new bill; a duplicate BillNo instead rolls back and raises a
                // severity 16 error.
                strSql += @"END
ELSE
     BEGIN
        rollback TRANSACTION
	    RAISERROR('调拨单号生成失败，请重试!',16,1)
     END
";
                #endregion

                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", e.Title);
                pl.addParameter("@BillNo", e.BillNo);
                pl.addParameter("@BusType", isCrossTransfer ? "9302" : "9301");
                pl.addParameter("@HouseId", e.HouseId);
                pl.addParameter("@HouseType", SqlDbType.Int, 32, e.HouseType);
                pl.addParameter("@StoreHouseId", SqlDbType.BigInt, 64, e.StoreHouseId);
                pl.addParameter("@IsContainFixedAsset", SqlDbType.Int, 32, e.IsContainFixedAsset);
                pl.addParameter("@InOutStockDate", e.InOutStockDate);
                pl.addParameter("@CompanyId", e.CompanyId);
                pl.addParameter("@ApplyUserAccount", e.ApplyUserAccount);
                pl.addParameter("@ApplyUserName", e.ApplyUserName);
                pl.addParameter("@Remark", e.Remark);
                pl.addParameter("@InStoreHouseId", SqlDbType.BigInt, 64, e.InStoreHouseId);
                pl.addParameter("@InCompanyId", e.InCompanyId);
                pl.addParameter("@InHouseId", e.InHouseId);
                pl.addParameter("@InReason", e.InReason);
                pl.addParameter("@MoveArea", SqlDbType.Int, 32, e.MoveArea);
                pl.addParameter("@OutDeptId", e.OutDeptId);
                pl.addParameter("@InDeptId", e.InDeptId);
                pl.addParameter("@AssetManageName", e.AssetManageName);
                pl.addParameter("@AssetManageAccount", e.AssetManageAccount);
                pl.addParameter("@OutDeptCheckName", e.OutDeptCheckName);
                pl.addParameter("@OutDeptCheckAccount", e.OutDeptCheckAccount);
                pl.addParameter("@InDeptCheckName", e.InDeptCheckName);
                pl.addParameter("@InDeptCheckAccount", e.InDeptCheckAccount);
                pl.addParameter("@FinancialName", e.FinancialName);
                pl.addParameter("@FinancialAccount", e.FinancialAccount);
                pl.addParameter("@InDeptAssetManager", e.InDeptAssetManager);
                pl.addParameter("@InDeptAssetManagerAccount", e.InDeptAssetManagerAccount);
                // New bills start at CheckStatus 0, one of the states DeleteOutBill and
                // StockFreezeAmountBack act on.
                pl.addParameter("@CheckStatus", "0");
                pl.addParameter("@CurrentUserID", SqlDbType.BigInt, 64, SystemUsers.UserID);
                pl.addParameter("@CrossAreaRelationDBID", isCrossTransfer ? newDBId.ToString() : "0");
                // The IF/ELSE batch is wrapped last so the rollback in its ELSE branch applies to
                // this transaction.
                strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
                rtc = DataSource.Execute(strSql, pl);
                return rtc;
            }
            catch (Exception ex)
            {
                // Errors, including the rethrown OutBillListDeal message, come back as Code -1
                // rather than as an exception.
                rtc.Code = -1;
                rtc.Summary = ex.Message;
                return rtc;
            }
        }
        #endregion
    }
}
