/*
 * Handles transfer-out bills between units of the same group: it reads a bill's details with
 * remaining purchase quantity and available stock, lists bills through a stored procedure,
 * soft-deletes unapproved bills, changes approval status, and copies a bill into the general
 * in/out stock tables. Stock lives in SH_MaterialBalance rows keyed by RKDetailId, which bill
 * details point to through FromDetailID. Deleting a bill and rejecting it both subtract each
 * source row's summed MinUnitAmount from FreezeAmount; approving subtracts it from both Amount and
 * FreezeAmount. Methods that take a DBID run against a sub-house database whose connection string
 * is looked up by that DBID and decrypted.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace WyglClass.StoreHouseNew
{
    public partial class InOutStock
    {

        #region 同集团跨单位调拨出库

        /// <summary>
        /// 同集团跨单位调拨出库获取出库单明细
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public DataTable CrossGroupQueryBuyInStockDetailInfo(long CID, SqlConnection WyglConn = null)
        {
            //跨集团调拨到出库单的FromDetailID要关联到入库单，获取盘点可用库存
            StringBuilder strSql = new StringBuilder(@"
select d.*,m.MaterialName,p.ParamValueName MinUnitName,p1.ParamValueName AssetClassName,p2.ParamValueName HandleTypeName,SA.InOutStockDate,m.CreateDate,g.StoreHouseName,f.BillNo,ISNULL(ad.Amount-ad.InStockAmount,0) RemainAmount,ISNULL(StockLeftAmount,0) AS StockLeftAmount
,(case when SA.InvoiceBelongHouse=0 then '物业' else '地产' end) as InvoiceName
from SH_AssetCrossGroupStockBillDetail d with(nolock)
left join SH_AssetCrossGroupStockBill SA with (nolock) on SA.ID=d.BillID
left join SH_AssetCrossGroupStockBillDetail e  with(nolock) on d.FromDetailID = e.ID
left JOIN SH_AssetCrossGroupStockBill f with(nolock) on e.BillID = f.id
left JOIN SH_StoreHouse g with(nolock) on f.StoreHouseId = g.ID
left join SH_Material m with (nolock) on d.MaterialID=m.ID
left join System_ParamValue p with (nolock) on m.Unit=p.ParamValue and p.ParamTypeID='1060'
left join System_ParamValue p1 with (nolock) on d.AssetClass=p1.ParamValue and p1.ParamTypeID='30501510'
left join System_ParamValue p2 with (nolock) on d.HandleType=p2.ParamValue and p2.ParamTypeID='30502036'
left join SH_AssetBuyBillDetail ad with (nolock) on d.FromDetailID=ad.ID
left join (SELECT b.StoreHouseID,b.MaterialID,d.StockPrice,b.MaterialType,b.AssetCode,d.Brand,d.Spec,d.Model,SUM(b.Amount-b.FreezeAmount) StockLeftAmount
                From SH_MaterialBalance b with (nolock)
                inner join SH_AssetCrossGroupStockBillDetail d with (nolock) on b.RKDetailId=d.ID
                WHERE b.Amount-b.FreezeAmount > 0
                GROUP BY b.MaterialID,d.StockPrice,b.MaterialType,b.AssetCode,d.Brand,d.Spec,d.Model,b.StoreHouseID) ss 
                ON ss.StoreHouseID=sa.StoreHouseId AND ss.MaterialID=d.MaterialID AND ss.StockPrice=d.StockPrice AND ss.MaterialType=d.AssetClass AND ss.AssetCode=d.AssetCode AND ss.Brand = d.Brand AND ss.Spec = d.Spec AND ss.Model = d.Model
where d.BillID=@CID");
            // The query above adds RemainAmount, the source purchase detail's Amount minus
            // InStockAmount, and StockLeftAmount, the sum of Amount-FreezeAmount over balance rows
            // with stock left whose inbound detail matches store house, material, price, asset
            // class, code, brand, spec and model. For example, matching rows of 10/3 and 5/5 give
            // 7, because the second row is filtered out. ISNULL turns a missing match into 0. A
            // NULL brand, spec or model never satisfies the equality join, so such a line also
            // shows 0. The bill ID is bound as a BigInt parameter.
            COSystemLib.Base.ParameterList _pl = new COSystemLib.Base.ParameterList();
            _pl.addParameter("@CID", SqlDbType.BigInt, 64, CID);

            DataTable _dt = new DataTable();
            // A caller-supplied connection is used when given; otherwise the query runs on the
            // default data source.
            if (WyglConn != null)
            {
                COSystemLib.DataSource.Query(WyglConn, strSql.ToString(), _pl, _dt);
            }
            else
            {
                COSystemLib.DataSource.Query(strSql.ToString(), _pl, _dt);
            }

            return _dt;
        }

        /// <summary>
        /// 同集团跨单位调拨出库--出入单列表
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public DataTable CrossGroupQueryInOutBillList(Hashtable ht, out long totalCount)
        {
            DataSet _ds = new DataSet();
            // Each key/value in the hashtable becomes a procedure parameter, so the keys must
            // match the procedure's parameter names.
            COSystemLib.Base.ParameterList pl = COSystemLib.Base.PublicFunction.Hashtable2PlNoTrans(ht);
            COSystemLib.DataSource.RunProc(@"Proc_AssetCrossGroupStockBill_Get", pl, _ds);

            // The procedure must return at least two result sets: the first holds the total row
            // count in its first cell, the second holds the page of bills.
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(_ds.Tables[0].Rows[0][0]);

            return _ds.Tables[1];
        }

        /// <summary>
        /// 删除同集团调拨出库单(仅限未审核的单据)
        /// </summary>
        /// <param name="ids">出入库单ID</param>
        /// <returns></returns>
        public DataTable DeleteCrossGroupOutBill(string ids, Int64 Operator)
        {
            // The IDs are spliced into the SQL text below, so they are first reduced to a list of
            // numeric values.
            string safeIds = ToSafeIdList(ids);
            //解冻库存
            StringBuilder strSql = new StringBuilder();
            // Asset status is restored on the balance rows the bill lines draw from: 3 stays 3 if
            // it was 3 before, anything else becomes 2. Only bills in status 0 or 3 are affected.
            strSql.AppendFormat(@"update SH_MaterialBalance set AssetStatus=(case when OldAssetStatus=3 then 3 else 2 end) where RKDetailId in  (select ss.FromDetailID from SH_AssetCrossGroupStockBill s inner join SH_AssetCrossGroupStockBillDetail ss on s.ID=ss.BillID where (s.CheckStatus = 0 or s.CheckStatus = 3) and s.ID in ({0})) ", safeIds);
            // Soft delete: only bills in status 0 or 3 that are not already flagged are marked,
            // together with the operator and the time.
            strSql.AppendFormat("update SH_AssetCrossGroupStockBill set IsDel=1,UpdateUserID={0},UpdateDate=GETDATE() where (CheckStatus = 0 or CheckStatus = 3) and ISNULL(IsDel,0) = 0 and ID in ({1})", Operator, safeIds);
            // @@ROWCOUNT here counts the bills flagged by the preceding update, which is the value
            // the caller receives as RowNum.
            strSql.AppendLine(" select @@ROWCOUNT as RowNum");

            DataTable _dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, _dt);

            // Frozen quantities are released only when at least one bill was actually flagged.
            if (_dt.Rows[0][0].ToString() != "0")
            {
                strSql = new StringBuilder();
                //解冻掉服务器端库存冻结量
                strSql.AppendFormat(@" set XACT_ABORT ON  begin tran ");

                // Lines are summed per FromDetailID so that several lines drawing on one inbound
                // row release their total at once. For example, lines of 2 and 3 from detail 88
                // lower that row's FreezeAmount by 5.
                strSql.AppendFormat(@"DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
INSERT INTO @tempTable (FromDetailID,Amount)
SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetCrossGroupStockBillDetail A 
	INNER JOIN SH_AssetCrossGroupStockBill B on B.ID =A.BillID
where B.ID in(" + safeIds + @") AND B.CheckStatus IN(0,3)
group by FromDetailID

UPDATE SH_MaterialBalance
SET FreezeAmount=FreezeAmount-B.Amount,UpdateDate=GETDATE()
FROM SH_MaterialBalance A 
INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID");

                strSql.AppendFormat(@" commit tran");

                //执行
                COSystemLib.DataSource.Execute(strSql.ToString(), null);
            }

            // The caller gets the single-row RowNum table; "0" means nothing was deleted and no
            // stock was released.
            return _dt;
        }

        /// <summary>
        /// 将逗号分隔的单据ID整理为仅含数字的列表
        /// </summary>
        /// <param name="ids">逗号分隔的ID</param>
        /// <returns></returns>
        private static string ToSafeIdList(string ids)
        {
            // An empty or null input yields "0" so that the IN (...) clause is still valid SQL.
            if (string.IsNullOrEmpty(ids))
            {
                return "0";
            }
            // Each comma-separated part is trimmed and kept only if it parses as a long. For
            // example, " 12, abc,7" becomes "12,7".
            IEnumerable<string> parts = ids.Split(',')
                .Select(s => s.Trim())
                .Where(s => { long v; return long.TryParse(s, out v); });
            string result = string.Join(",", parts);
            // If no part survives, "0" is returned, for the same reason as above.
            return result == "" ? "0" : result;
        }

        /// <summary>
        /// 修改同集团跨单位调拨出库单审核状态(含审核通过冻结扣库存，审核退回和二级不通过解冻库存)
        /// </summary>
        /// <param name="CheckStatus">单据状态  1-审核通过,2-审核中,4、5-审核退回及二级不通过</param>
        /// <param name="TaskID">工作流ID</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode UpdateCrossGroupMoveStatus(int CheckStatus, string TaskID, string PlanDetailID, string DBID = "")
        {
            COSystemLib.Base.ReturnCode rc = new COSystemLib.Base.ReturnCode();
            try
            {
                //审核中(审核中需要判断单据是否已提交)
                if (CheckStatus == 2)
                {
                    // The bill counts as already submitted when it carries a ProcessTaskID greater
                    // than 1 that differs from the incoming TaskID.
                    string strsql = @"SELECT ProcessTaskID FROM SH_AssetCrossGroupStockBill WITH(NOLOCK) WHERE ISNULL(ProcessTaskID,0) > 1 AND ProcessTaskID != @TaskID AND ID = @DetailID";
                    COSystemLib.Base.ParameterList res = new COSystemLib.Base.ParameterList();
                    res.addParameter("@DetailID", PlanDetailID);
                    res.addParameter("@TaskID", TaskID);
                    DataTable dt = new DataTable();
                    // An empty DBID means the default database; otherwise the sub-house connection
                    // string is fetched by DBID and decrypted.
                    if (DBID == "")
                    {
                        COSystemLib.DataSource.Query(strsql, res, dt);
                    }
                    else
                    {
                        string tempSql = new Inventory().QuerySubHouseConnStr(DBID);
                        SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(tempSql));
                        COSystemLib.DataSource.Query(conn, strsql, res, dt);
                    }

                    //返回结果及提示信息
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Code -100 stops a duplicate submission before any status or stock
                        // change.
                        rc.Code = -100;
                        rc.Summary = "流程已提交，请勿重复提交，TaskID:" + PublicFuction.CNullToStr(dt.Rows[0]["ProcessTaskID"]);
                        return rc;
                    }

                }

                // Every status writes CheckStatus and ProcessTaskID. Only statuses 1, 4 and 5
                // append stock statements; any other status, such as 2, changes the status alone.
                string strSql = @"UPDATE SH_AssetCrossGroupStockBill SET CheckStatus = @SchemeStatus,ProcessTaskID = @TaskID WHERE ID = @DetailID";
                //审核通过(扣库存)
                if (CheckStatus == 1)
                {
                    // Approval consumes the frozen stock. For example, Amount 10 and FreezeAmount
                    // 4 with a bill total of 4 become 6 and 0, and AssetStatus is set to 12.
                    strSql += @" DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 

                            INSERT INTO @tempTable (FromDetailID,Amount)
                            SELECT FromDetailID,SUM(MinUnitAmount) from SH_AssetCrossGroupStockBillDetail A 
	                        INNER JOIN SH_AssetCrossGroupStockBill B on B.ID =A.BillID
                            WHERE B.ID=@DetailID
                            GROUP BY A.FromDetailID

                            UPDATE A SET A.Amount=A.Amount-B.Amount,A.FreezeAmount=A.FreezeAmount-B.Amount,A.UpdateDate=GETDATE(),A.AssetStatus=12
                            FROM SH_MaterialBalance A 
                            INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                }
                //审核退回和二级不通过(解冻库存)
                else if (CheckStatus == 4 || CheckStatus == 5)
                {
                    // Return or second-level rejection only releases the freeze, leaving Amount
                    // unchanged, and sets AssetStatus back to 2.
                    strSql += @" DECLARE  @tempTable table ( FromDetailID bigint,Amount decimal(18,4)) 
                        
                            INSERT INTO @tempTable (FromDetailID,Amount)
                            SELECT FromDetailID,SUM(MinUnitAmount) 
                            FROM SH_AssetCrossGroupStockBillDetail A 
	                        INNER JOIN SH_AssetCrossGroupStockBill B on B.ID =A.BillID
                            WHERE B.ID=@DetailID
                            GROUP BY A.FromDetailID

                            UPDATE A SET A.FreezeAmount=A.FreezeAmount-B.Amount,A.UpdateDate=GETDATE(),A.AssetStatus=2
                            FROM SH_MaterialBalance A 
                            INNER JOIN @tempTable B ON A.RKDetailId = B.FromDetailID ";
                }

                // These parameters are shared by every variant of the SQL; the status is passed as
                // its string form.
                COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
                pl.addParameter("@SchemeStatus", CheckStatus.ToString());
                pl.addParameter("@TaskID", TaskID);
                pl.addParameter("@DetailID", PlanDetailID);

                // The status update and any stock statements run in one transaction under
                // XACT_ABORT, so a failed stock update also undoes the status change. The
                // duplicate check above runs outside this transaction.
                strSql = @"SET XACT_ABORT ON 
BEGIN TRANSACTION 
" + strSql + @" 
COMMIT TRANSACTION";

                if (DBID == "")
                {
                    rc = DataSource.Execute(strSql, pl);
                }
                else
                {
                    string tempSql = new Inventory().QuerySubHouseConnStr(DBID);
                    SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(tempSql));
                    rc = DataSource.Execute(conn, strSql, pl);
                }

            }
            catch (Exception exp)
            {
                // Exceptions are not rethrown; they come back as code -100 with the exception
                // message, so callers must inspect the ReturnCode.
                rc.Code = -100;
                rc.Summary = exp.Message;
            }
            return rc;
        }

        /// <summary>
        /// 记录同集团调拨单据
        /// </summary>
        /// <param name="id">出入库单编号</param>
        public void RecordCrossGroupOutBill(string id, string DBID)
        {
            // This method writes only to the sub-house database resolved from DBID.
            string tempSql = new Inventory().QuerySubHouseConnStr(DBID);
            SqlConnection conn = new SqlConnection(PublicFuction.Decrypt(tempSql));
            StringBuilder strSql = new StringBuilder();
            DataTable _dt = new DataTable();

            strSql.AppendFormat(@" set XACT_ABORT ON  begin tran ");
            // The header is copied into the general in/out table with BusType '9304', CheckStatus
            // 1 and the current time as create and submit dates. MoveOutHouse also fills
            // HouseType, OutDeptId fills ApplyDeptId, and the bill's CreateDate becomes
            // InOutStockDate. @@IDENTITY is read immediately after that insert to get the new
            // header ID for the detail rows. Each copied detail stores its source detail's ID in
            // LinkCrossGroupID.
            strSql.AppendFormat(@"insert into SH_AssetInOutStockBill (BillNo,CompanyId,HouseId,InOutStockDate,ApplyUserAccount,ApplyUserName,ApplyDeptId,Invoice,InvoiceType,BusType,StoreHouseId,CheckStatus,CreateUserID,CreateDate,SubmitDate,
                              HouseType,FileID,OutDeptCheckAccount,OutDeptCheckName,InDeptAssetManager,InDeptAssetManagerAccount,InDeptCheckAccount,InDeptCheckName,Title,IsContainFinancialAccountAsset,MoveOutHouse,InvoiceBelongHouse,
                              InDeptChargePerson,InDeptChargePersonName,OutDeptChargePerson,OutDeptChargePersonName,InDeptFixManage,InDeptFixManageName,OutDeptFixManage,OutDeptFixManageName,InDeptHeadPerson,InDeptHeadPersonName,
                              OutDeptHeadPerson,OutDeptHeadPersonName)
                              select BillNo,CompanyId,HouseId,CreateDate,ApplyUserAccount,ApplyUserName,OutDeptId,   Invoice,InvoiceType,'9304', StoreHouseId,1,CreateUserID,getdate(),getdate(), MoveOutHouse,FileID,OutDeptCheckAccount,OutDeptCheckName,
                              InDeptAssetManager,InDeptAssetManagerAccount,InDeptCheckAccount,InDeptCheckName,Title,IsContainFinancialAccountAsset,MoveOutHouse,InvoiceBelongHouse,InDeptChargePerson,InDeptChargePersonName,OutDeptChargePerson,
                              OutDeptChargePersonName,InDeptFixManage,InDeptFixManageName,OutDeptFixManage,OutDeptFixManageName,InDeptHeadPerson,InDeptHeadPersonName,OutDeptHeadPerson,OutDeptHeadPersonName
                              from SH_AssetCrossGroupStockBill where ID=@ID

                              declare @hisId bigint;
                              set @hisId=@@IDENTITY;

                              insert into SH_AssetInOutStockBillDetail(Amount,AssetClass,AssetCode,BackAmount,BFReason,BillID,Brand,BuyUnInStockAmount,FromBillNo,FromDetailID,HandleType,HasUseTime,Invoice,
                              InvoiceType,MaterialCode,MaterialID,MinUnitAmount,Model,NCCode,PicFileID,Price,ProductionDate,Remark,RKDate,Spec,StockAmount,StockPrice,Supplier,SupplierContact,TotalMoney,Unit,UnitConvertRate,
                              UsedTo,UsePlace,UseTime,Warranty,WarrantyPeriod,LinkCrossGroupID) 
                              select Amount,AssetClass,AssetCode,BackAmount,BFReason,@hisId,Brand,BuyUnInStockAmount,FromBillNo,FromDetailID,HandleType,HasUseTime,Invoice,
                              InvoiceType,MaterialCode,MaterialID,MinUnitAmount,Model,NCCode,PicFileID,Price,ProductionDate,Remark,RKDate,Spec,StockAmount,StockPrice,Supplier,SupplierContact,TotalMoney,Unit,UnitConvertRate,
                              UsedTo,UsePlace,UseTime,Warranty,WarrantyPeriod,ID from SH_AssetCrossGroupStockBillDetail where BillID = @ID");
            // The header and detail inserts commit together; under XACT_ABORT an error in either
            // rolls back both.
            strSql.AppendFormat(@" commit tran");

            COSystemLib.Base.ParameterList pl = new COSystemLib.Base.ParameterList();
            // The bill ID is bound as a parameter and used for both the header and the detail
            // selects.
            pl.addParameter("@ID", id);

            //执行
            DataSource.Execute(conn, strSql.ToString(), pl);
        }

        #endregion
    }
}
