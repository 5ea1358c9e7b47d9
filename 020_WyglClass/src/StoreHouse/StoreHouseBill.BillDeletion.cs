/*
 * Deletes several kinds of storehouse bills and rewrites loss bills. Each method builds a single
 * T-SQL batch and runs it inside SET XACT_ABORT ON / BEGIN TRANSACTION / COMMIT, so a failing
 * statement rolls back the whole batch. Rows are read first with separate queries, and those
 * values are baked into the batch as literals. Each delete method checks every id in turn against
 * month-closing, acceptance and linked-bill rules. Passing ids get their delete statements
 * appended; for failing ids the method only records a status code. The private SqlId, SqlIdList
 * and SqlText helpers normalise every value before it is concatenated into SQL.
 */
using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using COSystemLib.Ado;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 更新损耗出库单
        /// </summary>
        /// <param name="ID">损耗出库的ID</param>
        /// <param name="BillNo">出库单号</param>  
        /// <param name="InOutOpDate">出库的时间</param>
        /// <param name="StoreHouseID">仓库ID</param>
        /// <param name="InOutUserID">出库人ID</param>
        /// <param name="UpdateUserID">本操作人的ID</param>
        /// <param name="UpdateDate">更新时间</param>
        /// <param name="Remark">备注</param>        
        /// <param name="BillDetails">细单列表</param>
        /// <param name="LossCheckUserID">损耗验收人ID</param>
        /// <returns></returns>
        public int updateLoss(string ID, string BillNo, string InOutOpDate, string StoreHouseID, string InOutUserID, string UpdateUserID, string UpdateDate, string Remark, string[] BillDetails, string LossCheckUserID,string ContractNo)
        {
            //判断月结状态“0”代表出库
            if (MonthClosing.IsThisMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                // Returns before any ID is parsed or any SQL is built, so nothing is written to
                // the database.
                return -1;//该时间是月结日期点
            }
            else if (!MonthClosing.IsLastMonthClosing(InOutOpDate, StoreHouseID, "0"))
            {
                return -2;//时间不是上个月月结以后的
            }
            else if (IsExistsBackFlush(ID))
            {
                // Detail rows elsewhere carry a BackflushDetailId that points at this bill's
                // details, so the bill is left untouched.
                return -4;
            }

            // SqlId throws FormatException for non-numeric ids, so malformed input stops here
            // before any SQL is run. The validation checks above still received the raw strings.
            ID = SqlId(ID);
            StoreHouseID = SqlId(StoreHouseID);
            InOutUserID = SqlId(InOutUserID);
            UpdateUserID = SqlId(UpdateUserID);
            LossCheckUserID = SqlId(LossCheckUserID);
            // Text values go through SqlText so that single quotes inside them survive being
            // wrapped in '...' in the statements below.
            BillNo = SqlText(BillNo);
            InOutOpDate = SqlText(InOutOpDate);
            UpdateDate = SqlText(UpdateDate);
            Remark = SqlText(Remark);
            ContractNo = SqlText(ContractNo);

            // Rewrites the header row in place. The trailing line break separates it from the
            // detail statements appended later.
            string strSql = "UPDATE SH_StoreHouseBill SET BillNo='" + BillNo + "',BuyBillID=0,StoreHouseID=" + StoreHouseID + ",InOutOpdate='" + InOutOpDate + "',InOutUserID=" + InOutUserID + ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate + "',Remark='" + Remark + "',LossCheckUserID=" + LossCheckUserID + ",ContractNo='" + ContractNo + "' WHERE ID=" + ID + " \r\n";
            //子项            
            string sql = "declare @MaterialID bigint \r\ndeclare @BillID bigint \r\ndeclare @count int \r\n";
            //原库存解冻
            sql += " DELETE FROM Sh_StoreHouseBillDetail WHERE StoreHouseBillID=" + ID;
            // Stays "0" when the header row cannot be read. In that case the freeze-release
            // updates below match StoreHouseID=0.
            string lastStoreHouse = "0";
            //找到最后一次保存的仓库更新库存冻结
            string strOld = "SELECT * FROM Sh_StoreHouseBill   with (nolock) WHERE ID=" + ID;
            DataTable dtOld = new DataTable();
            // Runs outside the transaction, before the batch executes. The storehouse found here
            // is the one saved last time, which may differ from the new StoreHouseID argument.
            DataSource.Query(strOld, null, dtOld);
            if (dtOld.Rows.Count == 1)
            {
                lastStoreHouse = dtOld.Rows[0]["StoreHouseID"].ToString();
            }

            // Old detail rows are read now, even though the DELETE for them is already in the
            // batch text. Their amounts are copied into the SQL as literals, so the statement
            // order inside the batch does not lose them.
            string strOldDetail = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + ID;
            DataTable dtOldDetail = new DataTable();
            DataSource.Query(strOldDetail, null, dtOldDetail);
            int ofd = 0;
            // Walks every old detail row, from index 0 to Rows.Count - 1. Each row gets one update
            // that removes its amount from FreezeAmount for its material and batch in the last
            // saved storehouse.
            while (!(ofd > (dtOldDetail.Rows.Count - 1)))
            {
                string BatchOld = SqlText(dtOldDetail.Rows[ofd]["BatchNo"].ToString());
                sql += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dtOldDetail.Rows[ofd]["Amount"].ToString() + ") WHERE MaterialID=" + dtOldDetail.Rows[ofd]["MaterialID"].ToString() + " AND StoreHouseID=" + lastStoreHouse + " AND BatchNo='" + BatchOld + "'";
                ofd++;
            }
            //保存细单
            if (BillDetails != null)
            {
                // Doubles as the OrderID of each new detail row, numbered from 1 in the order of
                // BillDetails.
                int i = 0;
                foreach (string st in BillDetails)
                {
                    i++;
                    // Each entry is an '&'-separated record: number, material code, batch, price,
                    // amount, balance, buy date, out date, check result, remark, source detail id.
                    // Two optional no-tax fields may follow. Fewer than 11 fields throws
                    // IndexOutOfRangeException.
                    string Materials = st;
                    string Materialnumber = Materials.Split('&')[0];
                    string MaterialcoDE = Materials.Split('&')[1];
                    string Batch = Materials.Split('&')[2];
                    string Price = Materials.Split('&')[3];
                    string Amount = Materials.Split('&')[4];
                    string Balance = Materials.Split('&')[5];
                    string Buydate = Materials.Split('&')[6];
                    string Out = Materials.Split('&')[7];
                    string Result = Materials.Split('&')[8];
                    string DetailRemark = Materials.Split('&')[9];
                    string DetailID = Materials.Split('&')[10];
                    string NoTaxPrice = "0";
                    string NoTaxAmount = "0";
                    // With 12 fields, index 12 does not exist and throws. The no-tax pair is read
                    // only when both are present; otherwise both stay "0".
                    if (Materials.Split('&').Length > 11)
                    {
                        NoTaxPrice = Materials.Split('&')[11];
                        NoTaxAmount = Materials.Split('&')[12];
                    }
                    // The returned no-tax amount replaces the parsed one before it is checked as a
                    // number.
                    NoTaxAmount = GetResidueNoTaxAmount(Materialnumber, DetailID, Amount, NoTaxAmount);
                    // Round-tripping through decimal rejects non-numeric text, so only digits,
                    // sign and separator reach the SQL. Parsing follows the current culture.
                    Price = decimal.Parse(Price).ToString();
                    Amount = decimal.Parse(Amount).ToString();
                    Balance = decimal.Parse(Balance).ToString();
                    NoTaxPrice = decimal.Parse(NoTaxPrice).ToString();
                    NoTaxAmount = decimal.Parse(NoTaxAmount).ToString();
                    // DetailID is quoted rather than parsed, so it is stored as text in
                    // fromDetialID.
                    MaterialcoDE = SqlText(MaterialcoDE);
                    Batch = SqlText(Batch);
                    Buydate = SqlText(Buydate);
                    Out = SqlText(Out);
                    Result = SqlText(Result);
                    DetailRemark = SqlText(DetailRemark);
                    // @MaterialID is reset to NULL first, so an unknown material code inserts a
                    // NULL MaterialID instead of reusing the previous row's id. @BillID is looked
                    // up by BillNo, not by ID.
                    DetailID = SqlText(DetailID);

                    //保存细单
                    sql += " SELECT @MaterialID=NULL SELECT @MaterialID=ID FROM Sh_Material   with (nolock) WHERE MaterialCode='" + MaterialcoDE + "' SELECT @BillID=ID FROM SH_StoreHouseBill  with (nolock)  where BillNo='" + BillNo + "' INSERT INTO Sh_StoreHouseBillDetail(StoreHouseBillID,OrderID,MaterialID,BatchNo,Price,Amount,Balance,NoTaxPrice,NoTaxAmount,UpdateUserID,LossMaterialBuyDate,LossMaterialOutDate,LossCheckResult,Remark,fromDetialID)Values(@BillID," + i + ",@MaterialID,'" + Batch + "'," + Price + "," + Amount + "," + Balance + "," + NoTaxPrice + "," + NoTaxAmount + "," + UpdateUserID + ",'" + Buydate + "','" + Out + "','" + Result + "','" + DetailRemark + "','" + DetailID + "') ";
                    //更新或保存物料结存
                    sql += " SELECT @count=COUNT(*) FROM SH_MaterialBalance WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + Batch + "' IF @count>0 UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount+" + decimal.Parse(Amount) + ",UpdateUserID=" + UpdateUserID + ",UpdateDate='" + UpdateDate + "' WHERE MaterialID=@MaterialID AND StoreHouseID=" + StoreHouseID + " AND BatchNo='" + Batch + "' ELSE INSERT INTO SH_MaterialBalance(MaterialID,BatchNo,StoreHouseID,Amount,Balance,UpdateUserID) VALUES(@MaterialID,'" + Batch + "'," + StoreHouseID + "," + (decimal.Parse("-1") * decimal.Parse(Amount)) + "," + (decimal.Parse("-1") * decimal.Parse(Price) * decimal.Parse(Amount)) + "," + UpdateUserID + ") \r\n";
                }
            }
            // The batch order is: header update, then the old-detail delete and freeze releases,
            // then the new inserts and freeze increases.
            strSql += sql;
            // With XACT_ABORT on, a runtime error rolls back every statement, including the header
            // update.
            strSql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + strSql + " \r\nCOMMIT TRANSACTION";
            // The caller receives the Code of the execution result unchanged. The -1, -2 and -4
            // codes above come only from the pre-checks.
            int iResult = DataSource.Execute(strSql, null).Code;
            return iResult;
        }

        /// <summary>
        /// 删除入库单
        /// </summary>
        /// <param name="CID">要删除的入库单的ID,多个以逗号隔开</param>
        /// <returns>成功删除的项数</returns>
        public int delete(string CID)
        {
            // Each comma-separated id is normalised by SqlIdList, for example "3, 05" becomes
            // "3,5". The loop below splits this normalised list.
            CID = SqlIdList(CID);
            // 验收启用时是否允许验收后删除
            string deleteAny = new SystemParamValue().getParamValue("30502010", "1");

            // The count query and every per-id statement accumulate in this one string, which runs
            // once after the loop.
            string sql = "declare @storehouseid bigint ";
            string strSql = "";
            int intRsController = 0;
            string storehouseid = "";
            string inStoreHouseID = "";
            string opDate = "";
            int delSuccess = 0;
            int statusFlag = 0;
            sql += " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";
            // When this parameter is "1", the update below covers every id in CID. Ids that are
            // refused later in the loop are included too.
            if (new SystemParamValue().getParamValue("30502020", "48") == "1")
            {
                sql += " UPDATE a SET a.IsEndBusiness = 0 FROM SH_MaterialApplyBuyBill a LEFT JOIN SH_StoreHouseBill b ON a.ID = b.BuyBillID WHERE b.ID IN( " + CID + ")";
            }
            // Each id is checked separately. statusFlag keeps only the most recent refusal code,
            // and delSuccess counts the ids whose delete statements were appended.
            foreach (string id in CID.Split(','))
            {
                strSql = "SELECT * FROM SH_StoreHouseBill WHERE ID=" + id;
                DataTable dtt = new DataTable();
                DataSource.Query(strSql, null, dtt);
                // If no row is found, storehouseid and opDate keep the values from the previous
                // id, or stay empty for the first one. The month-closing checks then use those
                // values.
                if (dtt.Rows.Count > 0)
                {
                    storehouseid = dtt.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseID = dtt.Rows[0]["InStoreHouseID"].ToString();
                    opDate = dtt.Rows[0]["InOutOpDate"].ToString();
                    // Any value other than "0" blocks accepted bills outright. "0" instead calls
                    // InBillUnCheck for every bill, whatever its IsCheck value.
                    if (deleteAny != "0")
                    {
                        if (dtt.Rows[0]["IsCheck"].ToString() == "1")
                        {
                            statusFlag = -3;
                            // Skipping to the next id also skips the month-closing checks, so this
                            // id's -3 is not overwritten.
                            continue; //已验收的不能删
                        }
                    }
                    else
                    {
                        // A negative result ends the method at once. The batch built so far is
                        // never executed, so ids that already passed are not deleted either.
                        intRsController = new StoreHouseBill().InBillUnCheck(id, SystemUsers.UserID.ToString());
                        if (intRsController < 0)
                            return intRsController;
                    }


                }

                //判断月结状态 ，“1”代表入库 “0”代表出库
                if (MonthClosing.IsThisMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -1;//该时间是月结日期点
                }
                else if (!MonthClosing.IsLastMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -2;//时间不是上个月月结以后的
                }
                else if (IsOutFromMoveBill(id))
                {
                    statusFlag = -4;//有相关交接转出单
                }
                else
                {
                    // Removes the bill and its details. Links from apply-buy and buy details and
                    // from check results are reset to 0, and the two link tables are cleared.
                    sql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Delete SH_StoreHouseBill Where  ID IN( " + id + ") \n";
                    sql += " Update SH_MaterialApplyBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " DELETE FROM SH_StoreHouseBill_ApplyBuyDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Update SH_MaterialBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " DELETE FROM SH_StoreHouseBill_BuyDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Update SH_CheckResult SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                   
                    delSuccess++;
                }
            }

            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            DataTable dt = new DataTable();
            // Runs even when no id passed; the batch then holds only the count query and, if
            // enabled, the IsEndBusiness update.
            DataSource.Query(sql, null, dt);
            // Returns the number of deleted bills if at least one passed. Otherwise it returns the
            // last refusal code, or 0 when CID produced no refusal at all.
            if (delSuccess == 0)
            {
                return statusFlag;
            }
            else
                return delSuccess;
        }

        /// <summary>
        /// 删除采购订单生成的入库单和自动生成的报损单(此单生成后不可修改)
        /// </summary>
        /// <param name="CID"></param>
        /// <returns>成功删除的项数</returns>
        public int deleteBuyBill(string CID)
        {
            // Shares its checks and return convention with delete. The extra purchase-order check
            // gives -5, and the cleanup skips the apply-buy tables.
            CID = SqlIdList(CID);
            // 验收启用时是否允许验收后删除
            string deleteAny = new SystemParamValue().getParamValue("30502010", "1");

            // True only when this parameter equals "1". It switches on the purchase-order check
            // inside the loop.
            bool isRevokeEffectBill = new SystemParamValue().getParamValue("30502020", "5") == "1";

            string sql = "declare @storehouseid bigint ";
            string strSql = "";
            string storehouseid = "";
            string inStoreHouseID = "";
            string opDate = "";
            int delSuccess = 0;
            int statusFlag = 0;
            sql += " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";
            foreach (string id in CID.Split(','))
            {
                // This query does not use nolock, unlike the other bill lookups in this class.
                strSql = "SELECT * FROM SH_StoreHouseBill WHERE ID=" + id;
                DataTable dtt = new DataTable();
                DataSource.Query(strSql, null, dtt);
                if (dtt.Rows.Count > 0)
                {
                    storehouseid = dtt.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseID = dtt.Rows[0]["InStoreHouseID"].ToString();
                    opDate = dtt.Rows[0]["InOutOpDate"].ToString();
                    if (deleteAny != "0")
                    {
                        if (dtt.Rows[0]["IsCheck"].ToString() == "1")
                        {
                            statusFlag = -3;
                            continue; //已验收的不能删
                        }
                    }
                    else
                    {
                        // A negative result returns immediately, and nothing collected so far is
                        // executed.
                        int intRsController = new StoreHouseBill().InBillUnCheck(id, SystemUsers.UserID.ToString());
                        if (intRsController < 0)
                            return intRsController;
                    }
                }

                //判断月结状态 ，“1”代表入库 “0”代表出库
                if (MonthClosing.IsThisMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -1;//该时间是月结日期点
                }
                else if (!MonthClosing.IsLastMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -2;//时间不是上个月月结以后的
                }
                else if (IsOutFromMoveBill(id))
                {
                    statusFlag = -4;//有相关交接转出单
                }
                else
                {
                    //验收入库撤销操作影响采购订单
                    if (isRevokeEffectBill)
                    {
                        // Counts buy-bill details linked to this bill whose apply-buy bill has
                        // States=1. COUNT always yields one row, so Rows[0][0] exists.
                        strSql = @"SELECT COUNT(0) FROM SH_StoreHouseBill a with(nolock)
                            LEFT JOIN SH_MaterialBuyBillDetail b with(nolock) ON a.ID = b.StoreHouseBillID
                            LEFT JOIN SH_MaterialApplyBuyBill c with(nolock) ON b.MaterialApplyBuyBillID = c.ID
                            WHERE c.States=1 AND a.ID =" + id;
                        var dt = new DataTable();
                        DataSource.Query(strSql, null, dt);
                        //采购订单入库验收后的仓库单不能删除
                        if (dt != null && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0)
                        {
                            statusFlag = -5;
                            // Skips the delete statements for this id, and the bill stays in
                            // place.
                            continue;
                        }
                    }

                    // Unlike delete, apply-buy detail links and SH_StoreHouseBill_ApplyBuyDetail
                    // are not touched here.
                    sql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Delete SH_StoreHouseBill Where  ID IN( " + id + ") \n";
                    sql += " Update SH_MaterialBuyBillDetail SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " DELETE FROM SH_StoreHouseBill_BuyDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Update SH_CheckResult SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                    delSuccess++;
                }
            }

            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            var dtsql = new DataTable();
            DataSource.Query(sql, null, dtsql);
            if (delSuccess == 0)
            {
                return statusFlag;
            }
            else
                return delSuccess;
        }

        /// <summary>
        /// 删除领用单
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        public int deleteDrawOut(string CID)
        {
            // Unlike the other delete methods, this one returns early for the whole list when any
            // bill is a backflush or red-offset source.
            CID = SqlIdList(CID);
            // 验收启用时是否允许验收后删除
            string deleteAny = new SystemParamValue().getParamValue("30502010", "1");
            //回冲、红冲单删除需先删除关联单，所以屏蔽关联单删除
            if (IsBackflushOrRedOffset(CID))
            {
                // Checked before the loop, so not a single bill of the list is deleted.
                return -9100;//选择的出库单中，含有回冲、红冲来源出库单，无法删除。
            }
            // @isred is filled per bill inside the batch, at execution time, so the freeze-release
            // condition reads the stored flag.
            string sql = " declare @storehouseid bigint \r\n declare @isred tinyint \r\n";
            string strSql = "";
            string storehouseid = "";
            string inStoreHouseID = "";
            string opDate = "";
            int delSuccess = 0;
            int statusFlag = 0;
            int taskStatus = 0;
            sql += " Select Count(*) As Count From SH_StoreHouseBill   with (nolock) Where ID IN( " + CID + ") \n";
            foreach (string id in CID.Split(','))
            {
                strSql = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id;
                DataTable dtt = new DataTable();
                DataSource.Query(strSql, null, dtt);
                if (dtt.Rows.Count > 0)
                {
                    storehouseid = dtt.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseID = dtt.Rows[0]["InStoreHouseID"].ToString();
                    opDate = dtt.Rows[0]["InOutOpDate"].ToString();
                    // A NULL TaskCheckStatus becomes 0 through CNullToInt, which counts as not
                    // under task check.
                    taskStatus = PublicFuction.CNullToInt(dtt.Rows[0]["TaskCheckStatus"]);

                    if (deleteAny != "0")
                    {
                        if (dtt.Rows[0]["IsCheck"].ToString() == "1")
                        {
                            statusFlag = -3;
                            continue; //已验收的不能删
                        }
                    }
                    else
                    {
                        //启用验收且编辑模式为检查，走防护流程
                        if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3050202010", "1")) == 1 && taskStatus != 0)
                        {
                            statusFlag = -3;
                            continue; //已验收的不能删
                        }

                        //验收模块判断
                        int intRsController = new StoreHouseBill().OutBillUnCheck(id, SystemUsers.UserID.ToString());
                        if (intRsController < 0)
                            return intRsController;
                    }
                }

                //判断月结状态 ，“1”代表入库 “0”代表出库
                if (MonthClosing.IsThisMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -1;//该时间是月结日期点
                }
                else if (!MonthClosing.IsLastMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -2;//时间不是上个月月结以后的
                }
                else
                {
                    // The SELECT is placed before this bill's updates so that @storehouseid and
                    // @isred hold its values when they run.
                    sql += " SELECT  @storehouseid=StoreHouseID,@isred=IsRed FROM SH_StoreHouseBill  with (nolock)  WHERE ID=" + id + " \n";
                    strSql = "SELECT * FROM Sh_StoreHouseBillDetail  with (nolock)  WHERE StoreHouseBillID=" + id;
                    DataTable dt = new DataTable();
                    DataSource.Query(strSql, null, dt);
                    for (int i = 0; i <= (dt.Rows.Count - 1); i++)
                    {
                        // Each detail row's amount is removed from FreezeAmount in the bill's own
                        // storehouse. This is skipped for red bills, and also when IsRed is NULL,
                        // because NULL<>1 is not true.
                        sql += " IF @isred<>1  UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-" + dt.Rows[i]["Amount"].ToString() + " WHERE MaterialID=" + dt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + SqlText(dt.Rows[i]["BatchNo"].ToString()) + "' ";
                    }
                    // Check results are unlinked but kept, and no buy or apply-buy tables are
                    // touched.
                    sql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Delete SH_StoreHouseBill Where  ID IN( " + id + ") \n";
                    sql += " Update SH_CheckResult SET StoreHouseBillID=0 WHERE StoreHouseBillID IN( " + id + ") \n";
                    delSuccess++;
                }
            }

            // Same return convention as delete: the count of deleted bills, or else the last
            // refusal code.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            DataTable dttt = new DataTable();
            DataSource.Query(sql, null, dttt);
            if (delSuccess == 0)
            {
                return statusFlag;
            }
            else
                return delSuccess;

        }

        #region 移库单

        /// <summary>
        /// Deletes move bills together with the bill named in their RefID. Freeze is released once
        /// per pair, even when both halves of a pair are in CID.
        /// </summary>
        public int deleteMove(string CID)
        {
            CID = SqlIdList(CID);
            // @lastrefid starts at 0 and carries the RefID of the previously processed bill from
            // one bill's statements to the next.
            string sql = " declare @storehouseid bigint \r\n declare @instorehouseid bigint \r\n declare @flag varchar(20) \r\n declare @refid bigint \r\n declare @lastrefid bigint \r\n set @lastrefid=0 \r\n";
            string strSql = "";
            string storehouseid = "";
            string inStoreHouseID = "";
            string opDate = "";
            int delSuccess = 0;
            int statusFlag = 0;
            var taskStatus = 0;
            // Defaults to "0", so an id without a row is not treated as accepted unless a previous
            // id set it.
            string checkFlag = "0";

            sql += " Select Count(*) As Count From SH_StoreHouseBill  with (nolock)  Where ID IN( " + CID + ") \n";
            foreach (string id in CID.Split(','))
            {
                strSql = "SELECT * FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id;
                DataTable dtt = new DataTable();
                DataSource.Query(strSql, null, dtt);
                if (dtt.Rows.Count > 0)
                {
                    storehouseid = dtt.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseID = dtt.Rows[0]["InStoreHouseID"].ToString();
                    opDate = dtt.Rows[0]["InOutOpDate"].ToString();
                    checkFlag = dtt.Rows[0]["IsCheck"].ToString();
                    taskStatus = PublicFuction.CNullToInt(dtt.Rows[0]["TaskCheckStatus"]);
                }

                //判断月结状态 ，“1”代表入库 “0”代表出库
                if (MonthClosing.IsThisMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -1;//该时间是月结日期点
                }
                else if (!MonthClosing.IsLastMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -2;//时间不是上个月月结以后的
                }
                else if (IsOutFromMoveBill(id))
                {
                    // The codes differ from the other methods: here -3 means a linked move-out
                    // bill and -4 means accepted.
                    statusFlag = -3;//有相关交接转出单
                }
                else if (checkFlag == "1")
                {
                    statusFlag = -4; //已验收的不能删
                }
                else if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3050202010", "2")) == 1 && taskStatus != 0)
                {
                    // -99 is used when parameter 3050202010 (default "2") returns 1 and the
                    // task-check status is non-zero.
                    statusFlag = -99; //已验收的不能删
                }
                else
                {
                    // Returns -5 at once. The accumulated batch is discarded, even for ids that
                    // already passed.
                    if (IsExistsBackFlush(id)) { return -5; }
                    sql += " SELECT @storehouseid=StoreHouseID,@instorehouseid=InStoreHouseID,@flag=BusinessFlag,@refid=RefID FROM SH_StoreHouseBill WHERE ID=" + id + " \n";
                    // Skips the freeze release when this id is the RefID of the previous bill in
                    // the batch. For example, for CID "10,11" where bill 10 has RefID 11, bill
                    // 11's amounts are not subtracted a second time.
                    sql += " IF @lastrefid<>" + id + " BEGIN";
                    strSql = "SELECT * FROM Sh_StoreHouseBillDetail  with (nolock)  WHERE StoreHouseBillID=" + id;
                    DataTable dt = new DataTable();
                    DataSource.Query(strSql, null, dt);
                    for (int i = 0; i <= (dt.Rows.Count - 1); i++)
                    {
                        string bn = SqlText(dt.Rows[i]["BatchNo"].ToString());
                        // When BusinessFlag is '9008', freeze is released from StoreHouseID. For
                        // any other flag it is released from InStoreHouseID.
                        sql += " IF @flag='9008' BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" + dt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + bn + "' END  ELSE  BEGIN UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" + dt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@instorehouseid  AND BatchNo='" + bn + "' END ";
                    }
                    sql += " END";
                    // Remembered so that the next bill in the batch can recognise itself as this
                    // bill's partner.
                    sql += " SET @lastrefid=@refid \r\n";
                    sql += " DELETE SH_StoreHouseBillDetail WHERE StoreHouseBillID=" + id;
                    sql += " DELETE SH_StoreHouseBill WHERE ID=" + id;
                    // The referenced bill and its details are deleted as well. When RefID points
                    // to no row, these deletes affect nothing.
                    sql += " DELETE SH_StoreHouseBillDetail WHERE StoreHouseBillID=@refid";
                    sql += " DELETE SH_StoreHouseBill WHERE ID=@refid";
                    delSuccess++;
                }
            }

            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            DataTable dttt = new DataTable();
            DataSource.Query(sql, null, dttt);
            if (delSuccess == 0)
            {
                return statusFlag;
            }
            else
                return delSuccess;
        }

        #endregion


        #region 损耗单

        /// <summary>
        /// 删除损耗单
        /// </summary>
        /// <param name="CID">损耗单ID</param>
        /// <returns></returns>
        public int deleteLoss(string CID)
        {
            // Uses the same loop and return convention. Accepted bills and bills under task check
            // both give -99.
            CID = SqlIdList(CID);
            string sql = " declare @storehouseid bigint \r\n declare @isred tinyint \r\n";
            string strSql = "";
            string storehouseid = "";
            string inStoreHouseID = "";
            string opDate = "";
            string checkFlag = "0";
            int delSuccess = 0;
            int statusFlag = 0;
            int taskStatus = 0;
            sql += " Select Count(*) As Count From SH_StoreHouseBill  with (nolock)  Where ID IN( " + CID + ") \n";
            foreach (string id in CID.Split(','))
            {
                strSql = "SELECT * FROM SH_StoreHouseBill  with (nolock)  WHERE ID=" + id;
                DataTable dtt = new DataTable();
                DataSource.Query(strSql, null, dtt);
                if (dtt.Rows.Count > 0)
                {
                    storehouseid = dtt.Rows[0]["StoreHouseID"].ToString();
                    inStoreHouseID = dtt.Rows[0]["InStoreHouseID"].ToString();
                    opDate = dtt.Rows[0]["InOutOpDate"].ToString();
                    checkFlag = dtt.Rows[0]["IsCheck"].ToString();
                    // A NULL TaskCheckStatus becomes 0 through CNullToInt, which counts as not
                    // under task check.
                    taskStatus = PublicFuction.CNullToInt(dtt.Rows[0]["TaskCheckStatus"]);
                }

                //判断月结状态 ，“1”代表入库 “0”代表出库
                if (MonthClosing.IsThisMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -1;//该时间是月结日期点
                }
                else if (!MonthClosing.IsLastMonthClosing(opDate, storehouseid, storehouseid))
                {
                    statusFlag = -2;//时间不是上个月月结以后的
                }
                else if (checkFlag == "1")
                {
                    statusFlag = -99; //已验收的不能删
                }
                else if (PublicFuction.CNullToInt(new SystemParamValue().getParamValue("3050202010", "3")) == 1 && taskStatus != 0)
                {
                    // Here the parameter default is "3". The guard fires when the value is 1 and
                    // the task-check status is non-zero.
                    statusFlag = -99; //已验收的不能删
                }
                else
                {
                    // Returns -4 at once, and the batch collected so far is never run.
                    if (IsExistsBackFlush(id)) { return -4; }
                    // This SELECT must precede this bill's balance updates so that @storehouseid
                    // refers to this bill when they run.
                    sql += " SELECT  @storehouseid=StoreHouseID FROM SH_StoreHouseBill   with (nolock) WHERE ID=" + id + " \n";
                    strSql = "SELECT * FROM Sh_StoreHouseBillDetail   with (nolock) WHERE StoreHouseBillID=" + id;
                    DataTable dt = new DataTable();
                    DataSource.Query(strSql, null, dt);
                    // Reads IsCheck from the row fetched at the top of this iteration. IsCheck "1"
                    // was already refused above, so this branch covers values such as 0 and 2.
                    if (PublicFuction.CNullToInt(dtt.Rows[0]["IsCheck"]) <= 2)
                    {
                        for (int i = 0; i <= (dt.Rows.Count - 1); i++)
                        {
                            // Releases each detail row's amount from FreezeAmount for its material
                            // and batch in the bill's storehouse.
                            sql += " UPDATE SH_MaterialBalance SET FreezeAmount=FreezeAmount-(" + dt.Rows[i]["Amount"].ToString() + ") WHERE MaterialID=" + dt.Rows[i]["MaterialID"].ToString() + " AND StoreHouseID=@storehouseid  AND BatchNo='" + SqlText(dt.Rows[i]["BatchNo"].ToString()) + "'";
                        }
                    }

                    // Only the bill and its details are removed; no link tables are reset for loss
                    // bills.
                    sql += " Delete SH_StoreHouseBillDetail WHERE StoreHouseBillID IN( " + id + ") \n";
                    sql += " Delete SH_StoreHouseBill Where  ID IN( " + id + ") \n";
                    delSuccess++;
                }
            }

            // Runs as one transaction, and the returned number counts the bills queued for
            // deletion, not the rows actually affected.
            sql = "SET XACT_ABORT ON \r\nBEGIN TRANSACTION \r\n" + sql + " \r\nCOMMIT TRANSACTION";
            DataTable dttt = new DataTable();
            DataSource.Query(sql, null, dttt);
            if (delSuccess == 0)
            {
                return statusFlag;
            }
            else
                return delSuccess;
        }
        #endregion
        /// <summary>
        /// 判断是否有回冲后产生的冻结数量
        /// </summary>
        /// <param name="ID">出库单号</param>
        /// <returns></returns>
        public bool IsExistsBackFlush(string ID)
        {
            // Looks for any detail row anywhere whose BackflushDetailId equals the ID of a detail
            // belonging to bill ID. Only whether such a row exists matters.
            string strSql = " select 1 from SH_StoreHouseBillDetail   with (nolock) where BackflushDetailId in ( select b.ID from SH_StoreHouseBill a  with (nolock)  left join SH_StoreHouseBillDetail b  with (nolock)  on a.ID = b.StoreHouseBillID  where a.ID = '" + SqlText(ID) + "') ";
            var dtt = new DataTable();
            DataSource.Query(strSql, null,dtt );
            // True when at least one referencing row exists. It is used to refuse changes and
            // deletes for the bill.
            if (dtt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Doubles each single quote, so "O'Neil" becomes "O''Neil" inside a '...' literal. Null is
        /// returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses as a 64-bit integer and prints it back, so "007" becomes "7". Empty or
        /// non-numeric text throws FormatException, and null throws ArgumentNullException.
        /// </summary>
        private static string SqlId(string value)
        {
            return long.Parse(value).ToString();
        }

        /// <summary>
        /// Applies SqlId to every comma-separated part. One bad part, including an empty one from
        /// "1,,2", throws for the whole list.
        /// </summary>
        private static string SqlIdList(string value)
        {
            return string.Join(",", Array.ConvertAll(value.Split(','), SqlId));
        }
    }
}
