/*
 * Builds an outgoing stock bill from a material return bill. CreateOutBill first refuses a return
 * that has already been converted. It then loads the return lines, summed per storehouse, material
 * and draw details. For each line it asks GetMaterialBatch for stock batches, and GetMaterialBatch
 * calls GetBatchList to cut the stock list down to the quantity needed. The chosen batches become
 * '&'-joined line strings, and GetFromDetailID fills in a missing source detail ID for each one.
 * All lines are checked before the strings go to addDrawOut in a single call, so a shortage on any
 * line means no bill is written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    public partial class StoreHouseBill : COSystemLib.BusinessBase
    {
        /// <summary>
        /// 根据退库单生成出库单
        /// </summary>
        /// <param name="ReturnBillID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode CreateOutBill(long ReturnBillID)
        {
            COSystemLib.Base.ReturnCode result = new COSystemLib.Base.ReturnCode();
            // Code starts at 100. A refusal or an exception overwrites it with -100, and on the
            // normal path it takes whatever addDrawOut returns.
            result.Code = 100;
            try
            {
                //单据标记
                string BillType = COSystemLib.Base.PublicFuction.GetRoleCode("30502025");

                COSystemLib.Ado.SystemFile sr = new COSystemLib.Ado.SystemFile();
                long idFile = sr.getFileId();
                string now = DateTime.Now.ToString();
                long createUserId = COSystemLib.Ado.SystemUsers.UserID;

                //退货单是否生成出库单
                string bsql_IsUsed = "SELECT BillNo FROM SH_StoreHouseBill WITH(NOLOCK) WHERE ManuBillNo=(SELECT ReturnBillNo FROM SH_Material_Returned WHERE ID=" + ReturnBillID + ")";
                DataTable bdt_IsUsed = new DataTable();
                COSystemLib.DataSource.Query(bsql_IsUsed, null, bdt_IsUsed);
                // Duplicate guard: if any bill has a ManuBillNo equal to this return's
                // ReturnBillNo, the return has already been converted. The first such bill number
                // is reported and nothing is created.
                if (bdt_IsUsed != null && bdt_IsUsed.Rows.Count > 0)
                {
                    result.Code = -100;
                    result.Summary = "退货单已生成出库单，出库单号：" + bdt_IsUsed.Rows[0][0];
                    return result;
                }

                //退货单信息
                string sql = @"SELECT shb.StoreHouseID,shbd.MaterialID,sm.MaterialCode,sm.MaterialName,SUM(a.Amount) AS Amount,shb.DrawUserID,shb.DrawUName,shb.DrawDepartmentID,shb.CostDeparmetID,b.ReturnBillNo
                                    FROM SH_Material_Returned_Detail a WITH(NOLOCK)
                                    LEFT JOIN SH_Material_Returned b WITH(NOLOCK) ON a.ReturnedID = b.ID
                                    LEFT JOIN SH_StoreHouseBillDetail shbd WITH(NOLOCK) ON a.StoreHouseBillDetailID = shbd.ID
                                    LEFT JOIN SH_StoreHouseBill shb WITH(NOLOCK) ON shbd.StoreHouseBillID = shb.ID
                                    LEFT JOIN SH_Material sm WITH(NOLOCK) ON shbd.MaterialID = sm.ID
                                    WHERE b.ID=" + ReturnBillID +
                                @"
                                GROUP BY shb.StoreHouseID,shbd.MaterialID,sm.MaterialCode,sm.MaterialName,shb.DrawUserID,shb.DrawUName,shb.DrawDepartmentID,shb.CostDeparmetID,b.ReturnBillNo
                                ";

                // The query groups by storehouse, material, and the draw and cost fields of the
                // source bill. One material can therefore appear in several rows when its return
                // lines came from different source bills. Amount is the summed return quantity for
                // each group.
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, null, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Header values (draw user, departments, storehouse) are read from the first
                    // row only and are used for the whole new bill, even if later rows carry
                    // different values.
                    string drawID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["DrawUserID"]);
                    string drawName = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["DrawUName"]);
                    string drawDept = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["DrawDepartmentID"]);
                    string costDept = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["CostDeparmetID"]);
                    long storehouseID = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0]["StoreHouseID"]);

                    ArrayList list = new ArrayList();
                    // For each material ID, usedAmounts holds the total quantity already allocated
                    // to earlier rows. This keeps a material that is split over several rows from
                    // taking the same batch stock twice.
                    Dictionary<string, decimal> usedAmounts = new Dictionary<string, decimal>();
                    foreach (DataRow drRow in dt.Rows)
                    {
                        MaterialBatchE e = new MaterialBatchE();
                        e.Amount = COSystemLib.Base.PublicFuction.CNullToDec(drRow["Amount"]);
                        e.MaterialID = COSystemLib.Base.PublicFuction.CNullToStr(drRow["MaterialID"]);
                        decimal skipAmount = 0;
                        usedAmounts.TryGetValue(e.MaterialID, out skipAmount);
                        // The batch request covers the earlier rows plus this one. For example, a
                        // first row of 5 and a second row of 3 for the same material make the
                        // second request 8, and the first 5 of it are skipped below.
                        e.Amount += skipAmount;
                        e.StoreHouseID = storehouseID;
                        // MaterialCode is never set here, so GetMaterialBatch's input check passes
                        // only through MaterialID.
                        e.StoreHouseBillID = 0;

                        //验证库存
                        List<MaterialBatchEQ> models = GetMaterialBatch(e);
                        decimal currAmount = 0;
                        decimal allAmount = 0;
                        // allAmount is the sum of YAmount over the returned batches and is used
                        // only in the summary text.
                        foreach (MaterialBatchEQ model in models)
                        {
                            MaterialBatchEQ model1 = (MaterialBatchEQ)model;
                            allAmount += model1.YAmount;
                        }
                        int i = 0;
                        foreach (MaterialBatchEQ model in models)
                        {
                            MaterialBatchEQ model1 = (MaterialBatchEQ)model;
                            decimal takeAmount = model1.AvailableAmount;
                            // Whole batches are passed over while the earlier rows' quantity still
                            // covers them, and the first batch that is only partly covered gives
                            // just its remainder. Example: skip is 5 and the batches hold 4 and 4,
                            // the second already trimmed by GetBatchList to 8-4. The first batch
                            // is skipped, skip drops to 1, and 3 is taken from the second.
                            if (skipAmount > 0)
                            {
                                if (skipAmount >= takeAmount)
                                {
                                    skipAmount -= takeAmount;
                                    continue;
                                }
                                takeAmount -= skipAmount;
                                skipAmount = 0;
                            }
                            // Each batch taken produces one line string with 15 '&'-separated
                            // fields: material ID, material code, batch, price, quantity, balance,
                            // no-tax amount, an empty field, "0", draw user ID, source detail ID,
                            // draw user name, an empty field, no-tax price and "0".
                            string batch = model1.BatchNO;
                            decimal price = model1.Price;

                            decimal leftAmount = takeAmount;
                            // If the full available quantity is taken, the stored balance is used
                            // as it is. If only part is taken, the balance is Price times the
                            // quantity, e.g. 3 at 2.50 gives 7.50. The no-tax amount follows the
                            // same rule.
                            decimal leftbalance = takeAmount == model1.AvailableAmount ? model1.AvailableBalance : model1.Price * takeAmount;
                            decimal noTaxPrice = model1.NoTaxPrice;
                            decimal noTaxAmount = takeAmount == model1.AvailableAmount ? model1.AvailableNoTaxAmount : model1.NoTaxPrice * takeAmount;
                            //说明
                            string summay = "总余:" + (allAmount - e.Amount).ToString("F2") +
                                           " 本批余:" + (model1.YAmount - model1.AvailableAmount).ToString("F2");

                            // A positive source detail ID on the batch is kept. Otherwise one is
                            // looked up by batch number and material.
                            long FromDetialID = GetFromDetailID(model1.FromDetialID, batch, COSystemLib.Base.PublicFuction.CNullToInt64(drRow["MaterialID"]));

                            //添加
                            list.Add(string.Format("{0}&{1}&{2}&{3}&{4}&{5}&{6}&{7}&{8}&{9}&{10}&{11}&{12}&{13}&{14}",
                                                COSystemLib.Base.PublicFuction.CNullToStr(drRow["MaterialID"]),
                                                COSystemLib.Base.PublicFuction.CNullToStr(drRow["MaterialCode"]),
                                                batch,
                                                price,
                                                leftAmount,
                                                leftbalance,
                                                noTaxAmount,
                                                "",
                                                "0",
                                                drawID,
                                                FromDetialID,
                                                drawName,
                                                string.Empty,
                                                noTaxPrice,
                                                "0"));

                            currAmount += takeAmount;
                            i++;
                        }
                        // The shortage check compares what was taken with this row's own quantity,
                        // not with the cumulative e.Amount. Returning here happens before
                        // addDrawOut, so no bill exists yet. An empty batch list gives currAmount
                        // 0 and fails here for any positive quantity.
                        if (currAmount < COSystemLib.Base.PublicFuction.CNullToDec(drRow["Amount"]))
                        {
                            result.Code = -100;
                            result.Summary = COSystemLib.Base.PublicFuction.CNullToStr(drRow["MaterialName"]) + "库存数量为" + currAmount + ",库存不足";
                            return result;
                        }
                        // Stores the cumulative total (earlier rows plus this row), so the next
                        // row of the same material skips all of it.
                        usedAmounts[e.MaterialID] = e.Amount;
                    }

                    // The ArrayList is flattened into the string array that addDrawOut takes.
                    string[] strList = new string[list.Count];
                    for (int i = 0; i < list.Count; i++)
                    {
                        strList[i] = list[i].ToString();
                    }

                    string billID = "";
                    // One addDrawOut call creates the bill with all the collected lines. The
                    // return's ReturnBillNo is passed along, and that is the value the duplicate
                    // guard above looks for in ManuBillNo.
                    result.Code = new StoreHouseBill().addDrawOut(BillType, false, now, "9005", storehouseID.ToString(), "0", createUserId.ToString(), createUserId.ToString(),
                                                                    drawDept, createUserId.ToString(), createUserId.ToString(), "",
                                                                    strList, "", "0", "", COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["ReturnBillNo"]), "", drawName, "", costDept, "0", idFile, out billID, true);
                    // A positive code counts as success and the out value is returned as
                    // ReturnData. Otherwise the same out value becomes the Summary message.
                    if (result.Code > 0)
                    {
                        result.ReturnData = billID;
                    }
                    else
                    {
                        result.Summary = billID;
                    }
                }
                else
                {
                    // No grouped rows means the return ID matched no return lines.
                    result.Code = -100;
                    result.Summary = "退库单不存在，ID：" + ReturnBillID;
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the queries or from addDrawOut, is turned into code
                // -100 with its message instead of being thrown.
                result.Code = -100;
                result.Summary = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取物品批次信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public List<MaterialBatchEQ> GetMaterialBatch(MaterialBatchE model)
        {
            List<MaterialBatchEQ> Models = new List<MaterialBatchEQ>();

            // Unless there is a positive amount, a material code or ID, and a positive storehouse
            // ID, no query runs and the list stays empty.
            if (model.Amount > 0 && (!string.IsNullOrEmpty(model.MaterialCode) || !string.IsNullOrEmpty(model.MaterialID)) && model.StoreHouseID > 0)
            {
                DataTable dt = GetBatchList(model);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow drRow in dt.Rows)
                    {
                        // Rows are copied in the order GetBatchList produced, and that is the
                        // order CreateOutBill consumes the batches in.
                        MaterialBatchEQ model1 = new MaterialBatchEQ();

                        model1.AvailableAmount = COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableAmount"]);
                        model1.AvailableBalance = COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableBalance"]);
                        model1.BatchNO = COSystemLib.Base.PublicFuction.CNullToStr(drRow["BatchNO"]);
                        model1.FromDetialID = COSystemLib.Base.PublicFuction.CNullToInt64(drRow["FromDetialID"]);
                        model1.Price = COSystemLib.Base.PublicFuction.CNullToDec(drRow["Price"]);
                        model1.NoTaxPrice = COSystemLib.Base.PublicFuction.CNullToDec(drRow["NoTaxPrice"]);
                        model1.AvailableNoTaxAmount = COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableNoTaxAmount"]);
                        model1.YAmount = COSystemLib.Base.PublicFuction.CNullToDec(drRow["YAmount"]);
                        Models.Add(model1);
                    }
                }
            }
            return Models;
        }

        /// <summary>
        /// Walks the batches from QueryMaterialBatch2 in the order returned and keeps only as many
        /// as are needed to cover model.Amount, trimming the last one kept.
        /// </summary>
        private DataTable GetBatchList(MaterialBatchE model)
        {
            StoreHouseBill obj = new StoreHouseBill();
            DataTable dt = obj.QueryMaterialBatch2(model.MaterialCode,
                                        COSystemLib.Base.PublicFuction.CNullToStr(model.StoreHouseID),
                                        model.MaterialID,
                                        model.StoreHouseBillID);  //批次
            decimal stockAmount = model.Amount;

            DataTable dtCurr = new DataTable();
            // Clone copies the schema without rows. Chosen rows are added through ItemArray
            // because a DataRow cannot belong to two tables.
            dtCurr = dt.Clone();

            if (dt != null && dt.Rows.Count > 0)
            {
                decimal allAmount = model.Amount;
                foreach (DataRow drRow in dt.Rows)
                {
                    // Rows with no batch number, or whose InAmount text is "0", are ignored.
                    if (!(drRow["BatchNo"] is DBNull) && drRow["InAmount"].ToString() != "0")
                    {
                        // Example: a request of 10 with batches of 6 and 8 keeps the 6 and leaves
                        // 4 to cover. The 8 is then cut down to 4, with balance Price×4 and no-tax
                        // amount NoTaxPrice×4.
                        if (COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableAmount"]) > allAmount)
                        {
                            drRow["AvailableAmount"] = allAmount;
                            drRow["AvailableBalance"] = COSystemLib.Base.PublicFuction.CNullToDec(drRow["Price"]) * allAmount;
                            drRow["AvailableNoTaxAmount"] = COSystemLib.Base.PublicFuction.CNullToDec(drRow["NoTaxPrice"]) * allAmount;
                            dtCurr.Rows.Add(drRow.ItemArray);
                            break;
                        }
                        else if (COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableAmount"]) == allAmount)
                        {
                            // An exact match is kept unchanged and ends the walk.
                            dtCurr.Rows.Add(drRow.ItemArray);
                            break;
                        }
                        else
                        {
                            dtCurr.Rows.Add(drRow.ItemArray);
                            // This batch only partly covers the need, so it is kept whole and the
                            // remaining need shrinks by its quantity.
                            allAmount -= COSystemLib.Base.PublicFuction.CNullToDec(drRow["AvailableAmount"]);
                        }
                    }
                }
            }
            // If stock runs out before the amount is covered, the table holds all usable batches,
            // and the caller detects the shortage.
            return dtCurr;
        }

        /// <summary>
        /// 获取审核通过的领用申请明细ID
        /// </summary>
        /// <returns></returns>
        public long GetFromDetailID(long FromDetailID, string BatchNo, long MaterialID)
        {
            // A positive ID is returned unchanged. Otherwise the batch number is matched against a
            // bill's BillNo to find the detail line for this material. The first match wins, and
            // if there is none the original value comes back.
            long result = FromDetailID;
            if (result <= 0)
            {
                string sql = @"select d.ID from SH_StoreHouseBillDetail d with (nolock)
                inner join SH_StoreHouseBill b with (nolock) on d.StoreHouseBillID=b.ID
                where b.BillNo=@BillNo and d.MaterialID=@MaterialID";
                COSystemLib.Base.ParameterList list = new COSystemLib.Base.ParameterList();
                list.addParameter("@BillNo", BatchNo);
                list.addParameter("@MaterialID", System.Data.SqlDbType.BigInt, 64, MaterialID);

                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(sql, list, dt);
                if (dt.Rows.Count > 0)
                {
                    result = COSystemLib.Base.PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            return result;
        }
    }
}
