/*
 * Maps the storage API models onto calls to WyglClass StoreHouseBill and ApplyUser, and turns
 * their integer results into ResponseData. Save methods flatten each detail line into an
 * "&"-separated string. Before doing so they look up the material code, and when editing, the
 * stored bill number. Audit and reverse-audit for every bill kind go through CheckBills, which
 * calls one delegate per ID. Every outcome passes through Result, where a positive code means
 * success and other codes choose an error message. The mall receiver deserializes a fetched bill
 * and hands it to SaveInBill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json;
using SydeBex.Entity.StorageEntity;
using WyglClass.StoreHouse;
using WyglClass.StoreHouse.Model;

namespace SydeBex.BLL.StorageBll
{
    /// <summary>
    /// 物料入库单、出库单与申领单：保存、审核/反审核、删除和查询
    /// </summary>
    public class StoreHouseBillBll
    {
        #region 入库单

        /// <summary>
        /// 保存物料入库单(ID大于0时修改)
        /// </summary>
        public ResponseData SaveInBill(StoreHouseBillE_Save model, long UserID)
        {
            // Each detail string has fifteen positional fields in the order of the comment below.
            // The tax-rate slot is sent empty, which is the "&&", so later fields keep their
            // positions.
            List<string> details = new List<string>();
            foreach (StoreHouseBillDetailE d in model.MaterialDetail)
            {
                //明细ID&物料编码&批次&单价&数量&金额&备注&厂家&供应商ID&厂家电话&生产日期&失效日期&未税金额&税率&未税单价
                details.Add(d.BuyBillDetailID + "&" + GetMaterialCode(d.MaterialID) + "&" + d.BatchNo + "&" + d.Price + "&" + d.Amount + "&" + d.Balance
                    + "&" + d.Remark + "&" + d.Purvey + "&" + d.PurveyID + "&" + d.PurveyPhone + "&" + DateText(d.ProductDate) + "&" + DateText(d.ValidDate)
                    + "&" + d.NoTaxAmount + "&&" + d.NoTaxPrice);
            }

            StoreHouseBill bill = new StoreHouseBill();
            int ret;
            // A positive ID edits the existing bill. Its stored bill number is re-read by
            // GetBillNo, UserID fills both user slots, and DateTime.Now is passed as the edit
            // time.
            if (model.ID > 0)
            {
                ret = bill.update(model.ID.ToString(), GetBillNo(model.ID), model.BuyBillID.ToString(), model.InOutOpdate.ToString(), model.StoreHouseID.ToString(),
                    model.PurveyID.ToString(), model.PurveyCompanyName, model.IsEstimated.ToString(), model.InvoiceNo, UserID.ToString(), UserID.ToString(),
                    DateTime.Now.ToString(), model.Remark, details.ToArray(), model.ManuBillNo);
            }
            else
            {
                // 无购物单时按入库规则(30502020)取号，引用购物单时按30502015取号，与StoreHouseBill.addBill的确认规则一致
                string billCode = PublicFuction.GetRoleCode(model.BuyBillID > 0 ? "30502015" : "30502020");
                ret = bill.add(billCode, false, model.BuyBillID.ToString(), model.InOutOpdate.ToString(), model.BusinessFlag, model.StoreHouseID.ToString(),
                    model.PurveyID.ToString(), model.PurveyCompanyName, model.IsEstimated.ToString(), UserID.ToString(), UserID.ToString(), UserID.ToString(),
                    model.Remark, model.InvoiceNo, details.ToArray(), model.ManuBillNo, model.FileID);
            }
            // Saving an inbound bill never yields a summary, so the message comes only from the
            // code mapping in Result.
            return Result(ret, null);
        }

        /// <summary>
        /// 删除物料入库单
        /// </summary>
        public ResponseData DeleteMaterialInBill(long ID)
        {
            // The integer returned by delete goes straight to Result: positive is success, any
            // other value picks an error message.
            return Result(new StoreHouseBill().delete(ID.ToString()), null);
        }

        /// <summary>
        /// 物料入库单
        /// </summary>
        public List<StoreHouseInBill> GetMaterialInBill(long ID)
        {
            return ConvertHelper<StoreHouseInBill>.FillModel(new StoreHouseBill().QueryInBillMain(ID));
        }

        /// <summary>
        /// 审核(CheckType=1)/反审核(CheckType=2)多张入库单
        /// </summary>
        public ResponseData CheckMaterialInBill(string IDs, int CheckType, long UserID)
        {
            StoreHouseBill bill = new StoreHouseBill();
            // Both delegates share one StoreHouseBill instance and capture UserID. CheckBills
            // calls exactly one of them per ID, depending on CheckType.
            return CheckBills(IDs, CheckType,
                id => bill.InBillCheck(id, UserID.ToString(), UserID.ToString()),
                id => bill.InBillUnCheck(id, UserID.ToString()));
        }

        /// <summary>
        /// 审核(CheckType=1)/反审核(CheckType=2)一张入库单
        /// </summary>
        public ResponseData CheckMaterialInBillCheck(long ID, int CheckType, long UserID)
        {
            // A single ID becomes a one-item list. CheckBills therefore returns that call's own
            // code and message rather than a success/failure tally.
            return CheckMaterialInBill(ID.ToString(), CheckType, UserID);
        }

        #endregion

        #region 出库单

        /// <summary>
        /// 保存物料出库单(ID大于0时修改)
        /// </summary>
        public ResponseData SaveOutBill(StoreHouseBillE_Save model, long UserID)
        {
            // The detail format differs between the two paths. An edit sends ten fields with an
            // empty usage-department slot. A new bill sends twelve fields, adding the no-tax
            // amount, the no-tax price and the drawer name.
            List<string> details = new List<string>();
            StoreHouseBill bill = new StoreHouseBill();
            int ret;
            // Only addDrawOut fills summary. An edit passes null, so Result falls back to its
            // code-based message.
            string summary = null;
            if (model.ID > 0)
            {
                foreach (StoreHouseBillDetailE d in model.MaterialDetail)
                {
                    //物料ID&物料编码&批次&单价&数量&金额&使用部门&备注&成本科目&来源明细ID
                    details.Add(d.MaterialID + "&" + GetMaterialCode(d.MaterialID) + "&" + d.BatchNo + "&" + d.Price + "&" + d.Amount + "&" + d.Balance
                        + "&&" + d.Remark + "&" + d.CostCheckItemID + "&" + d.FromDetialID);
                }
                ret = bill.updateDrawOut(model.ID.ToString(), GetBillNo(model.ID), model.InOutOpdate.ToString(), model.BusinessFlag, model.StoreHouseID.ToString(),
                    model.IsRed.ToString(), UserID.ToString(), model.DrawUserID.ToString(), model.DrawDepartmentID, UserID.ToString(), DateTime.Now.ToString(),
                    model.Remark, details.ToArray(), model.MaterialUsage, model.ManuBillNo);
            }
            else
            {
                foreach (StoreHouseBillDetailE d in model.MaterialDetail)
                {
                    //物料ID&物料编码&批次&单价&数量&金额&未税金额&备注&成本科目&来源明细ID&未税单价&领用人
                    details.Add(d.MaterialID + "&" + GetMaterialCode(d.MaterialID) + "&" + d.BatchNo + "&" + d.Price + "&" + d.Amount + "&" + d.Balance
                        + "&" + d.NoTaxAmount + "&" + d.Remark + "&" + d.CostCheckItemID + "&" + d.FromDetialID + "&" + d.NoTaxPrice + "&" + d.DrawUserName);
                }
                // New outbound bills take their number from rule 30502025. The summary this call
                // writes out replaces Result's error message whenever it is non-empty.
                ret = bill.addDrawOut(PublicFuction.GetRoleCode("30502025"), false, model.InOutOpdate.ToString(), model.BusinessFlag, model.StoreHouseID.ToString(),
                    model.IsRed.ToString(), UserID.ToString(), model.DrawUserID.ToString(), model.DrawDepartmentID, UserID.ToString(), UserID.ToString(),
                    model.Remark, details.ToArray(), model.TableName, model.BusinessID, model.MaterialUsage, model.ManuBillNo, model.DrawUName, "",
                    model.CostDepartmentID, model.MaterialApllyBillID, out summary);
            }
            return Result(ret, summary);
        }

        /// <summary>
        /// 删除物料出库单
        /// </summary>
        public ResponseData DeleteMaterialOutBill(long ID)
        {
            return Result(new StoreHouseBill().deleteDrawOut(ID.ToString()), null);
        }

        /// <summary>
        /// 物料出库单
        /// </summary>
        public List<StoreHouseOutBill> GetMaterialOutBill(long ID)
        {
            return ConvertHelper<StoreHouseOutBill>.FillModel(new StoreHouseBill().QueryOutBillMain(ID));
        }

        /// <summary>
        /// 审核(CheckType=1)/反审核(CheckType=2)多张出库单
        /// </summary>
        public ResponseData CheckMaterialOutBill(string IDs, int CheckType, long UserID)
        {
            StoreHouseBill bill = new StoreHouseBill();
            // Same batch pattern as inbound bills, but using the outbound audit and unaudit calls.
            return CheckBills(IDs, CheckType,
                id => bill.OutBillCheck(id, UserID.ToString(), UserID.ToString()),
                id => bill.OutBillUnCheck(id, UserID.ToString()));
        }

        /// <summary>
        /// 审核(CheckType=1)/反审核(CheckType=2)一张出库单
        /// </summary>
        public ResponseData CheckMaterialOutBill(long ID, int CheckType, long UserID)
        {
            // Wraps the single ID as a one-item list so CheckBills returns that bill's raw result
            // code.
            return CheckMaterialOutBill(ID.ToString(), CheckType, UserID);
        }

        #endregion

        #region 申领单(9015)

        /// <summary>
        /// 物料申领单列表
        /// </summary>
        public List<StoreHouseSLBill> GetStoreHouseSLBill(StoreHouseSLBill model, long UserID, out int TotalRecordCount)
        {
            // The list is always limited to BusinessFlag 9015. Each optional filter appends its
            // clause and adds its matching parameter together, so the two stay paired.
            string strWhere = " AND a.BusinessFlag='9015'";
            ParameterList pl = new ParameterList();
            if (model.StoreHouseID > 0)
            {
                strWhere += " AND a.StoreHouseID=@StoreHouseID";
                pl.addParameter("@StoreHouseID", SqlDbType.BigInt, 8, model.StoreHouseID);
            }
            if (!string.IsNullOrEmpty(model.IsCheck))
            {
                strWhere += " AND ISNULL(a.IsCheck,0)=@IsCheck";
                // IsCheck arrives as a string and is converted to an int. ISNULL makes rows with
                // no audit value match 0.
                pl.addParameter("@IsCheck", SqlDbType.Int, 0, PublicFuction.CNullToInt(model.IsCheck));
            }
            if (!string.IsNullOrEmpty(model.BeginDate))
            {
                strWhere += " AND a.InOutOpdate>=@BeginDate";
                pl.addParameter("@BeginDate", SqlDbType.NVarChar, 50, model.BeginDate);
            }
            if (!string.IsNullOrEmpty(model.EndDate))
            {
                strWhere += " AND a.InOutOpdate<=@EndDate";
                pl.addParameter("@EndDate", SqlDbType.NVarChar, 50, model.EndDate);
            }
            if (!string.IsNullOrEmpty(model.KeyWord))
            {
                strWhere += " AND (a.BillNo LIKE @KeyWord OR g.UserName LIKE @KeyWord OR m.MaterialName LIKE @KeyWord)";
                // The keyword is wrapped in % for a substring match on bill number, user name or
                // material name.
                pl.addParameter("@KeyWord", SqlDbType.NVarChar, 200, "%" + model.KeyWord + "%");
            }
            // A PageIndex below 1 is treated as page 1. For example, PageIndex 3 with PageSize 20
            // asks for rows 41 to 60.
            int pageIndex = model.PageIndex > 0 ? model.PageIndex : 1;
            DataSet ds = new StoreHouseBill().QueryApplyBillList(strWhere, (pageIndex - 1) * model.PageSize + 1, pageIndex * model.PageSize, pl);
            // The total count is read from the first cell of the second result table, and is 0
            // when that table or row is absent.
            TotalRecordCount = ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0 ? PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) : 0;
            return ConvertHelper<StoreHouseSLBill>.FillModel(ds.Tables.Count > 0 ? ds.Tables[0] : null);
        }

        /// <summary>
        /// 物料申领单明细
        /// </summary>
        public List<StoreHouseSLBillDetail> GetStoreHouseSLBillDetail(long ID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            return ConvertHelper<StoreHouseSLBillDetail>.FillModel(new StoreHouseBill().QueryDetail(" AND a.StoreHouseBillID=@ID", pl));
        }

        /// <summary>
        /// 新增/修改物料申领单
        /// </summary>
        public ResponseData SaveStoreHouseSLBill(StoreHouseSLBill model, long UserID)
        {
            // Only the header fields listed here are copied into the entity. Note that the target
            // property is spelled CostDeparmetID.
            ApplyUser.SH_StoreHouseBillEntity main = new ApplyUser.SH_StoreHouseBillEntity();
            main.ID = model.ID;
            main.BillNo = model.BillNo;
            main.DrawUserID = model.DrawUserID;
            main.InOutOpdate = model.InOutOpdate;
            main.DrawDepartmentID = model.DrawDepartmentID;
            main.CostDeparmetID = model.CostDepartmentID;
            main.StoreHouseID = model.StoreHouseID;
            main.Usage = model.Usage;
            main.MaterialApplyClassify = model.MaterialApplyClassify;
            main.Remark = model.Remark;

            List<StoreHouseBillDetailEntity> list = new List<StoreHouseBillDetailEntity>();
            // Each request line keeps its FromDetialID, so the saved detail stays linked to its
            // source row.
            foreach (StoreHouseSLBillDetail d in model.MaterialDetail)
            {
                StoreHouseBillDetailEntity e = new StoreHouseBillDetailEntity();
                e.MaterialID = d.MaterialID;
                e.MaterialCode = d.MaterialCode;
                e.Amount = d.Amount;
                e.Price = d.Price;
                e.Balance = d.Balance;
                e.FromDetialID = d.FromDetialID;
                e.Remark = d.Remark;
                list.Add(e);
            }
            ReturnCode rc = new ApplyUser().SaveApplyUserList(model.ID, main, list);
            // The ReturnCode's Summary replaces the error text on failure. On success Result
            // returns before reading it.
            return Result(rc.Code, rc.Summary);
        }

        /// <summary>
        /// 审核(CheckType=1)/反审核(CheckType=2)物料申领单
        /// </summary>
        public ResponseData CheckStoreHouseSLBill(string IDs, int CheckType, long UserID)
        {
            StoreHouseBill bill = new StoreHouseBill();
            // Both calls return a ReturnCode, and only its Code is handed to CheckBills, which
            // treats positive values as success.
            return CheckBills(IDs, CheckType,
                id => bill.CheckApplyBill(id, UserID.ToString(), 1).Code,
                id => bill.UnCheckApplyBill(id).Code);
        }

        /// <summary>
        /// 删除物料申领单
        /// </summary>
        public ResponseData DeleteStoreHouseSLBill(string ID, int ServiceType)
        {
            ReturnCode rc = new StoreHouseBill().DelDrawBill(ID, ServiceType);
            // Codes -1 and -2 get fixed messages: approval already started, and already issued.
            // Since a non-empty summary overrides everything in Result, these texts take
            // precedence over the code mapping.
            return Result(rc.Code, rc.Code == -1 ? "申领单已发起审批，无法删除！" : rc.Code == -2 ? "申领单已出库，无法删除！" : rc.Summary);
        }

        #endregion

        #region 控股商城入库单

        /// <summary>
        /// 控股商城入库单消息：按消息的Id和单据编码向商城取入库单，保存为物料入库单
        /// </summary>
        public ResponseData ReceiveThirdBillMessage(StoreHouseBillMsgBody body)
        {
            try
            {
                // The bill is fetched by the message's Id and DataCode, and the raw JSON is logged
                // under the message's sGuid before parsing. The log therefore keeps the reply even
                // when deserialization fails.
                string json = new HoldingMall.MallClient().GetStoreHouseBill(body.Id, body.DataCode);
                Common.InsertMsgInterfaceLog(body.sGuid, "控股商城入库单", "获得控股商城入库单：" + json);
                // The deserialized bill is saved with user ID 0. Its ID decides between insert and
                // update, exactly as for an API call.
                return SaveInBill(JsonConvert.DeserializeObject<StoreHouseBillE_Save>(json), 0);
            }
            catch (Exception ex)
            {
                // Any exception from fetching, logging, parsing or saving becomes code -100 with
                // the exception message as the error text.
                return Result(-100, ex.Message);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 逐张审核/反审核，成功数与失败数写入返回信息
        /// </summary>
        private static ResponseData CheckBills(string IDs, int CheckType, Func<string, int> check, Func<string, int> uncheck)
        {
            // A CheckType other than 1 or 2 is rejected before any bill is touched.
            if (CheckType != 1 && CheckType != 2)
            {
                return Result(-1000, "请检查CheckType！");
            }
            int okCount = 0;
            int failCount = 0;
            int ret = 0;
            // Blank entries are skipped and IDs are trimmed. For example, "5, ,7," makes two
            // calls, for "5" and "7".
            foreach (string id in IDs.Split(','))
            {
                if (id.Trim().Length == 0)
                {
                    continue;
                }
                ret = CheckType == 1 ? check(id.Trim()) : uncheck(id.Trim());
                // Only a positive return counts as a success. Zero and negative values count as
                // failures.
                if (ret > 0)
                {
                    okCount++;
                }
                else
                {
                    failCount++;
                }
            }
            // When exactly one ID was processed, that call's own code is returned, so its specific
            // error message reaches the caller.
            if (okCount + failCount == 1)
            {
                return Result(ret, null);
            }
            // With several IDs, any success gives code 100 and all failures give -1000. An empty
            // or all-blank IDs string also lands here, as "操作失败了0条单据号！". For example, "5,6,7" with
            // 6 failing yields 100, RecordCount 2, and a message saying 2 succeeded and 1 failed.
            ResponseData response = Result(okCount > 0 ? 100 : -1000, okCount > 0 ? null : "操作失败了" + failCount + "条单据号！");
            if (okCount > 0)
            {
                response.RecordCount = okCount;
                response.NWErrMsg = "操作成功" + okCount + "条单据号，" + failCount + "条单据号失败！";
            }
            return response;
        }

        /// <summary>
        /// 返回码转应答：大于0为成功
        /// </summary>
        private static ResponseData Result(int ret, string summary)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            // Record is always an empty list. A positive code maps to "0000", and any other value,
            // including 0, is sent as its own number.
            response.NWRespCode = ret > 0 ? "0000" : ret.ToString();
            response.NWErrMsg = ret > 0 ? "处理成功！" : "处理失败";
            if (ret > 0)
            {
                return response;
            }
            // The message is resolved in layers. MaterialBuyBillBll.BillErrMsg refines the default
            // text first. Then -9100, -9030 and -5 override it. Finally, a non-empty summary
            // overrides all of these.
            response.NWErrMsg = MaterialBuyBillBll.BillErrMsg(ret, response.NWErrMsg);
            switch (ret)
            {
                case -9100:
                    response.NWErrMsg = "红冲对冲单不能审核、修改、删除";
                    break;
                case -9030:
                    response.NWErrMsg = "已经存在退货情况请删除退货单后再进行反审核操作";
                    break;
                case -5:
                    response.NWErrMsg = "库存数量不足";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(summary))
            {
                response.NWErrMsg = summary;
            }
            return response;
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        private static string GetMaterialCode(long materialID)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.BigInt, 8, materialID);
            DataTable dt = new DataTable();
            // One query per detail line. A material ID that is not found yields an empty code.
            DataSource.Query("SELECT MaterialCode FROM SH_Material WITH(NOLOCK) WHERE ID=@ID", plist, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 已有单据的单据号
        /// </summary>
        private static string GetBillNo(long billID)
        {
            ParameterList plist = new ParameterList();
            plist.addParameter("@ID", SqlDbType.BigInt, 8, billID);
            DataTable dt = new DataTable();
            DataSource.Query("SELECT BillNo FROM SH_StoreHouseBill WITH(NOLOCK) WHERE ID=@ID", plist, dt);
            // An ID with no matching bill yields an empty bill number.
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "";
        }

        /// <summary>
        /// 未填日期按1900-01-01传
        /// </summary>
        private static string DateText(DateTime date)
        {
            // Any date on or before 1900-01-01, including an unset DateTime.MinValue, is sent as
            // "1900-01-01". Other dates are sent as yyyy-MM-dd with no time part.
            return date > new DateTime(1900, 1, 1) ? date.ToString("yyyy-MM-dd") : "1900-01-01";
        }

        #endregion
    }
}
