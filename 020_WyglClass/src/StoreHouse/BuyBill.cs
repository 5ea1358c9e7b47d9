/*
 * Handles purchase bills: saving a header with its detail lines, approving, reversing approval and
 * deleting through stored procedures, setting bill state, and read queries that return entities or
 * raw DataTables. Save chooses Add or Update by ID, after an optional check (CheckInput) that
 * compares requested quantities with what each purchase-request line still has open. Add either
 * calls a stored procedure and then saves lines through BuyBillDetail, or, when the entity carries
 * both a material list and an asset list, AddSplit builds one SQL batch that inserts two headers
 * with their lines using GetAddBuyBillParam and GetBuyBillDetailSQL. Add and Update first apply
 * the month-closing rule when its system parameter is "1". Methods that take a condition string
 * append it after a "1=1" or similar prefix, so conditions must begin with " and ".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;
using WyglClass.StoreHouse.Common;
using WyglClass.StoreHouse.Model;

namespace WyglClass.StoreHouse
{
    /// <summary>
    /// 采购单
    /// </summary>
    public class BuyBill : NSDAOBase
    {
        public BuyBill()
            : base()
        {
            // Every instance is bound to the SH_MaterialBuyBill header table, the same table that
            // the hand-written SQL further down inserts into, updates and reads.
            TableName = "SH_MaterialBuyBill";
        }

        #region Save/Query/Delete/Check
        /// <summary>
        /// 保存采购单
        /// </summary>
        /// <returns></returns>
        public ReturnCode Save(BuyBillEntity BuyBill)
        {
            ReturnCode RC = new ReturnCode();
            // Reads system parameter 39 of type 30502020 as a string. When it is "1", the quantity
            // check is skipped and a positive code is forced, so the save always proceeds. Any
            // other value, including an empty one, sends the bill through CheckInput.
            string useSplit = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("30502020", "39"));
            if (useSplit == "1")
            {
                RC.Code = 1;
            }
            else
            {
                RC = CheckInput(BuyBill);
            }
            // CheckInput only produces 100 or -999, so this return happens only when some request
            // line would be over-bought; nothing has been written at that point.
            if (RC.Code < 0)
                return RC;
            // A positive ID means the bill already exists, so the edit path runs. Zero or a
            // negative ID creates a new bill, and Add may then split it into two bills.
            if (BuyBill.ID > 0)
            {
                return Update(BuyBill);
            }
            else
            {
                return Add(BuyBill);
            }
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="BuyBill"></param>
        /// <returns></returns>
        private ReturnCode CheckInput(BuyBillEntity BuyBill)
        {
            ReturnCode RC = new ReturnCode();
            // Starts as success (100); only an over-quantity line changes it. A null or empty
            // DetailList passes without any database query.
            RC.Code = 100;
            if (BuyBill.DetailList != null && BuyBill.DetailList.Count > 0)
            {
                // dc totals the requested BuyMount per purchase-request detail ID, so several
                // lines drawing on the same request line are checked together: lines of 3 and 4 on
                // request detail 55 become one entry 55 → 7.
                Dictionary<long, decimal> dc = new Dictionary<long, decimal>();
                // Filled below with, per request detail ID, the quantity that may still be bought;
                // it is what dc is compared against.
                Dictionary<long, decimal> NotInBuyBillApplayDetail = new Dictionary<long, decimal>();
                string ApplayBuyDetailIds = "";
                int i = 0;
                BuyBillDetailEntity Entity;
                for (; i < BuyBill.DetailList.Count; i++)
                {
                    Entity = BuyBill.DetailList[i];
                    // Builds a comma-separated ID list such as "11,12,11" for the IN clause below.
                    // A repeated ID stays in the list, and IN matches it once.
                    ApplayBuyDetailIds += Entity.MaterialApplyBuyBillDetailID;
                    if (i < BuyBill.DetailList.Count - 1)
                    {
                        ApplayBuyDetailIds += ",";
                    }

                    if (dc.ContainsKey(Entity.MaterialApplyBuyBillDetailID))
                    {
                        dc[Entity.MaterialApplyBuyBillDetailID] += Entity.BuyMount;
                    }
                    else
                    {
                        dc.Add(Entity.MaterialApplyBuyBillDetailID, Entity.BuyMount);
                    }
                }


                ApplyBuyBill Apply = new ApplyBuyBill();
                // Each returned row carries the request detail ID, its requested Mount and
                // CountInBuyBill, the quantity already placed on purchase bills.
                DataTable dt = Apply.QueryDetail(" and a.ID in(" + ApplayBuyDetailIds + ")");

                #region 获取未采购数据
                //如果是编辑 需要在计算编辑数据不计算在内
                if (BuyBill.ID > 0)
                {
                    // On an edit, the lines this bill already holds are loaded so their amounts
                    // can be taken out of CountInBuyBill; without this the bill would be counted
                    // against its own earlier quantities.
                    List<BuyBillDetailEntity> BuyBillDetailList = new BuyBillDetail().QueryByBuyBillID(BuyBill.ID);
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        long ApplyDetailID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        // Only the first row per request detail ID is used, so a duplicate row in
                        // the result cannot make Add throw.
                        if (!NotInBuyBillApplayDetail.ContainsKey(ApplyDetailID))
                        {

                            decimal inbuyBillCount = PublicFuction.CNullToDec(dt.Rows[i]["CountInBuyBill"]);
                            List<BuyBillDetailEntity> BuyBillDetail = BuyBillDetailList.FindAll(e => e.MaterialApplyBuyBillDetailID == ApplyDetailID);
                            if (BuyBillDetail != null && BuyBillDetail.Count > 0)
                            {
                                decimal EntityBuyCount = 0;
                                foreach (BuyBillDetailEntity Detail in BuyBillDetail)
                                {
                                    EntityBuyCount += Detail.BuyMount;
                                }
                                // Example: CountInBuyBill 6, of which this bill already holds 4,
                                // leaves 2 used by other bills.
                                inbuyBillCount -= EntityBuyCount;
                            }
                            decimal Mount = PublicFuction.CNullToDec(dt.Rows[i]["Mount"]);
                            // Continuing the example, Mount 10 minus 2 leaves 8 that this bill may
                            // take.
                            NotInBuyBillApplayDetail.Add(ApplyDetailID, Mount - inbuyBillCount);
                        }
                    }
                }
                else
                {
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        long ApplyDetailID = PublicFuction.CNullToInt64(dt.Rows[i]["ID"]);
                        decimal Mount = PublicFuction.CNullToDec(dt.Rows[i]["Mount"]);
                        // For a new bill nothing is subtracted: Mount 10 with CountInBuyBill 6
                        // leaves 4 to buy.
                        decimal inbuyBillCount = PublicFuction.CNullToDec(dt.Rows[i]["CountInBuyBill"]);
                        if (!NotInBuyBillApplayDetail.ContainsKey(ApplyDetailID))
                        {
                            NotInBuyBillApplayDetail.Add(ApplyDetailID, Mount - inbuyBillCount);
                        }
                    }
                }
                #endregion
                // Each summed request is compared with its open quantity. An ID with no row in the
                // query result is not checked. The first over-quantity line ends the method.
                foreach (KeyValuePair<long, decimal> item in dc)
                {

                    if (NotInBuyBillApplayDetail.ContainsKey(item.Key))
                    {
                        if (NotInBuyBillApplayDetail[item.Key] < item.Value)
                        {
                            // A second lookup of the single request detail supplies the material
                            // name and original Mount for the message.
                            DataTable MaterialApplyBuyd = Apply.QueryDetail(" and a.ID=" + item.Key);
                            if (MaterialApplyBuyd != null)
                            {
                                RC.Code = -999;
                                // The message gives the material, the original requested quantity
                                // and the open quantity, formatted with "0.####", so 8.5000 prints
                                // as 8.5 and 8.0000 as 8.
                                RC.Summary = "不能保存采购明细,原因:物资[" + MaterialApplyBuyd.Rows[0]["MaterialName"]
                                    + "]本次采购数量大于可采购数量。初始申购数量为"
                                    + PublicFuction.CNullToDec(MaterialApplyBuyd.Rows[0]["Mount"]).ToString("0.####") 
                                    + ",当前可采购数量为" + NotInBuyBillApplayDetail[item.Key].ToString("0.####");
                                return RC;
                            }

                        }
                    }
                }

            }

            // Reached with 100 when every summed request fits, or when there were no detail lines
            // at all.
            return RC;

        }

        /// <summary>
        /// 审核采购单
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <param name="ApproverID"></param>
        /// <param name="ApproveDate"></param>
        /// <param name="ApproveResult"></param>
        /// <param name="ApproveRemark"></param>
        /// <returns></returns>
        public ReturnCode Check(long BuyBillID, long ApproverID,
            DateTime ApproveDate, int ApproveResult, string ApproveRemark)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@ApproverID", SqlDbType.BigInt, 0, ApproverID);
            param.addParameter("@ApproveDate", SqlDbType.DateTime, 0, ApproveDate.ToSqlDateTime());
            param.addParameter("@ApproveResult", SqlDbType.Int, 0, ApproveResult);
            param.addParameter("@ApproveRemark", SqlDbType.VarChar, 250, ApproveRemark);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Sends the approver, approval date, result and remark plus the current session user
            // as OpUserID. The procedure's ReturnCode replaces RC, so its code decides the
            // outcome.
            RC = DataSource.RunProc("SH_MaterialBuyBill_Check", param);
            if (RC.Code < 0)
            {
                // Known negative codes get user-facing text: -1 bill missing or deleted, -2
                // already approved, -3 failure carrying the database message. Other negative codes
                // are returned without a summary being set here.
                switch (RC.Code)
                {
                    case -1:
                        RC.Summary = "采购单不存在或已删除";
                        break;
                    case -2:
                        RC.Summary = "该采购单已做过审核";
                        break;
                    case -3:
                        RC.Summary = "审核失败，原因：" + RC.Message;
                        break;
                }
            }
            return RC;
        }

        /// <summary>
        /// 反审核采购单
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <returns></returns>
        public ReturnCode UnCheck(long BuyBillID)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // Only the bill ID and the current user are sent; the procedure itself decides whether
            // the approval can be reversed.
            RC = DataSource.RunProc("SH_MaterialBuyBill_UnCheck", param);
            if (RC.Code < 0)
            {
                // -1 bill missing or deleted, -2 bill not approved so nothing to reverse, -3 the
                // bill already has later business attached, -4 database failure with its message.
                switch (RC.Code)
                {
                    case -1:
                        RC.Summary = "采购单不存在或已删除";
                        break;
                    case -2:
                        RC.Summary = "该采购单未审核，不能进行反审核";
                        break;
                    case -3:
                        RC.Summary = "不能对该采购单进行反审核，原因：该采购单已做过其他后续业务。";
                        break;
                    case -4:
                        RC.Summary = "反审核失败，原因：" + RC.Message;
                        break;
                }
            }
            return RC;
        }

        /// <summary>
        /// 删除采购单
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long BuyBillID)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.BigInt, 0, BuyBillID);
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // The procedure removes the bill and its lines and also adjusts purchased quantities,
            // as the codes show: -4 fails while deleting lines, -5 while deleting the header, -6
            // while updating purchase counts.
            RC = DataSource.RunProc("SH_MaterialBuyBill_Delete", param);
            if (RC.Code < 0)
            {
                // -1 missing bill and -2 already approved come before any deletion; -3 blocks
                // bills that already have later business attached.
                switch (RC.Code)
                {
                    case -1:
                        RC.Summary = "采购单不存在或已删除";
                        break;
                    case -2:
                        RC.Summary = "该采购单已经审核，不能删除";
                        break;
                    case -3:
                        RC.Summary = "不能对该采购单进行删除，原因：该采购单已做过其他后续业务。";
                        break;
                    case -4:
                        RC.Summary = "删除采购明细时失败，原因：" + RC.Message;
                        break;
                    case -5:
                        RC.Summary = "删除采购单时失败，原因：" + RC.Message;
                        break;
                    case -6:
                        RC.Summary = "删除失败，原因：更新采购数量时出错," + RC.Message;
                        break;
                }
            }
            return RC;
        }

        /// <summary>
        /// 指定字段更新
        /// </summary>
        /// <param name="BuyBillID"></param>
        /// <param name="dc"></param>
        /// <returns></returns>
        public ReturnCode UpdateByField(long BuyBillID, Dictionary<string, string> dc)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            // With an empty dictionary or a non-positive ID nothing is executed and the initial
            // 100 is returned.
            if (dc.Count > 0 && BuyBillID > 0)
            {

                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE SH_MaterialBuyBill SET ");
                bool first = true;
                foreach (KeyValuePair<string, string> k in dc)
                {
                    if (!first)
                    {
                        sb.Append(",");
                    }
                    // Keys and values are joined as raw SQL text, so each value must already be a
                    // SQL literal: entries {"Remark","'x'"} and {"BillState","2"} give SET
                    // Remark='x',BillState=2 in the dictionary's enumeration order.
                    sb.Append(k.Key + "=" + k.Value);
                    first = false;
                }
                sb.Append(" WHERE ID=" + BuyBillID);
                // Runs without parameters; the bill ID is part of the text.
                RC = DataSource.Execute(sb.ToString(), null);
            }
            return RC;
        }

        /// <summary>
        /// 查询采购单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BuyBillEntity Query(long ID)
        {
            ParameterList Param = new ParameterList();
            Param.addParameter("@ID", SqlDbType.BigInt, 0, ID);
            // The ID is bound as a parameter. Returns the first match or null; a bill with no
            // detail lines also gives null, because QueryByCondition's CROSS APPLY leaves such
            // bills out.
            NSList<BuyBillEntity> InspectBillList = QueryByCondition(" and a.ID=@ID", Param);
            if (InspectBillList != null && InspectBillList.Count > 0)
            {
                return InspectBillList[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 查询采购单
        /// </summary>
        /// <param name="BillNo"></param>
        /// <returns></returns>
        public BuyBillEntity Query(string BillNo)
        {
            ParameterList Param = new ParameterList();
            Param.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            // Same lookup by bill number. Halves of a split bill have different numbers (the
            // second ends in "_1"), so each is found on its own; if several bills share a number,
            // the first returned row is used.
            NSList<BuyBillEntity> InspectBillList = QueryByCondition(" and a.BillNo=@BillNo", Param);
            if (InspectBillList != null && InspectBillList.Count > 0)
            {
                return InspectBillList[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 采购管理 ：采购单分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public NSList<BuyBillEntity> Query(
            int pageSize,
            int currentPage,
            string BillNo,
            DateTime BuyDateBegin,
            DateTime BuyDateEnd,
            int ApproveResult,
            int IsCheck,
            long DepartmentID,
            long OperatorID,
            long PurveyID,
            int BillState,
            decimal MinBuyPrice,
            decimal MaxBuyPrice,
            long StoreHouseID
            )
        {
            // Delegates with PrintReportStatus -1, MaterialName and ApplyBuyBillNo empty, and
            // every later optional argument at its default.
            return Query(pageSize, currentPage, BillNo,
                BuyDateBegin, BuyDateEnd, ApproveResult, IsCheck, DepartmentID, OperatorID,
                PurveyID, BillState, MinBuyPrice, MaxBuyPrice, StoreHouseID, -1, "", "");
        }

        /// <summary>
        /// 采购管理 ：采购单分页查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public NSList<BuyBillEntity> Query(
            int pageSize,
            int currentPage,
            string BillNo,
            DateTime BuyDateBegin,
            DateTime BuyDateEnd,
            int ApproveResult,
            int IsCheck,
            long DepartmentID,
            long OperatorID,
            long PurveyID,
            int BillState,
            decimal MinBuyPrice,
            decimal MaxBuyPrice,
            long StoreHouseID,
            int PrintReportStatus,
            string MaterialName,
            string ApplyBuyBillNo,
            string ApplyBuyDepartmentID = "",
            int GetApplyBuyDepartment = 0,
            int GetDataType = 0,
            int DeliveryState = -1,
            int IsShowPrinted = 0
            
            )
        {
            if (pageSize == 0)
            {
                // A page size of 0 falls back to 20 rows per page.
                pageSize = 20;
            }
            // currentPage is zero-based and the procedure gets an inclusive row range: pageSize 20
            // and currentPage 2 give BeginIndex 41 and EndIndex 60; page 0 gives 1 to 20.
            int startIndex = pageSize * currentPage + 1;
            int endIndex = pageSize * (currentPage + 1);

            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, OperatorID);
            // Both ends of the date range go to the procedure as date strings from
            // ToSqlDateString, not as DateTime values.
            param.addParameter("@BuyDateBegin", SqlDbType.VarChar, 20, BuyDateBegin.ToSqlDateString());
            param.addParameter("@BuyDateEnd", SqlDbType.VarChar, 20, BuyDateEnd.ToSqlDateString());
            param.addParameter("@ApproveResult", SqlDbType.Int, 0, ApproveResult);
            param.addParameter("@IsCheck", SqlDbType.Int, 0, IsCheck);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, PurveyID);
            param.addParameter("@BillState", SqlDbType.Int, 0, BillState);
            param.addParameter("@MinBuyPrice", SqlDbType.Money, 0, MinBuyPrice);
            param.addParameter("@MaxBuyPrice", SqlDbType.Money, 0, MaxBuyPrice);
            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, StoreHouseID);
            param.addParameter("@BeginIndex", SqlDbType.Int, 0, startIndex);
            param.addParameter("@EndIndex", SqlDbType.Int, 0, endIndex);
            // This method always sends 0 for @OrderBy and @For.
            param.addParameter("@OrderBy", SqlDbType.Int, 0, 0);
            param.addParameter("@For", SqlDbType.Int, 0, 0);
            param.addParameter("@PrintReportStatus", SqlDbType.Int, 0, PrintReportStatus);
            // The current session user is passed so the procedure can apply its own per-user
            // filtering.
            param.addParameter("@OpUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@MaterialName", SqlDbType.VarChar, 100, MaterialName);
            param.addParameter("@ApplyBuyBillNo", SqlDbType.VarChar, 100, ApplyBuyBillNo);
            param.addParameter("@ApplyBuyDepartmentID", SqlDbType.VarChar, 100, ApplyBuyDepartmentID);
            param.addParameter("@GetApplyBuyDepartment", SqlDbType.Int, 0, GetApplyBuyDepartment);
            param.addParameter("@GetDataType", SqlDbType.Int, 0, GetDataType);
            param.addParameter("@DeliveryState", SqlDbType.Int, 2, DeliveryState);
            param.addParameter("@IsShowPrinted", SqlDbType.Int, 2, IsShowPrinted);
            

            DataSet ds = new DataSet();
            // The ReturnCode is not inspected; the method relies on the procedure returning two
            // result sets.
            ReturnCode RC = DataSource.RunProc("SH_MaterialBuyBill_Search", param, ds);
            // The first table holds the rows of the requested page, which become the entities.
            DataTable dt = ds.Tables[0];
            NSList<BuyBillEntity> list = new NSList<BuyBillEntity>(dt);
            // The first cell of the second table is the total count of matching bills, stored in
            // RecodeCount for paging.
            list.RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return list;
        }

        /// <summary>
        /// 物资入库选择时，在采购申请中自动获取已审批且未发货的采购单、标记状态为已提交（№31687 采购生成入库单后状态无变化）
        /// </summary>
        /// <param name="buyBillID"></param>
        /// <returns></returns>
        public ReturnCode ChangeStateArrival(long buyBillID)
        {
            // State becomes 2 (marked in the SQL as in delivery) when any arrival-bill detail
            // references this purchase bill, otherwise 1 (submitted). The update runs in both
            // cases, so it can also move a bill back to 1.
            string sql = @"
DECLARE @State INT = 1
IF EXISTS (	SELECT 1 FROM SH_MaterialArrivalBillDetail WHERE MaterialBuyBillID = @BuyBillID )
	SET @State = 2	 --发货中
ELSE
	SET @State = 1	 --已提交

UPDATE SH_MaterialBuyBill SET BillState = @State WHERE ID = @BuyBillID";

            ParameterList param = new ParameterList();
            param.addParameter("@BuyBillID", SqlDbType.BigInt, 0, buyBillID);
            // Executes as one batch with only @BuyBillID bound; the procedure's ReturnCode is
            // passed back unchanged.
            ReturnCode RC = DataSource.Execute(sql, param);


            return RC;
        }

        /// <summary>
        /// 物资验收选择时，在采购申请中自动获取已添加过收货、标记状态为待验收（物资入库时，采购申请从【待验收】自动变为【验收中】）
        /// </summary>
        /// <param name="billID"></param>
        /// <returns></returns>
        public ReturnCode ChangeCheckState(long billID)
        {
            // Takes a storehouse bill ID, not a purchase bill ID: the purchase bill is found
            // through SH_MaterialArrivalBill.MaterialBuyBillID and
            // SH_StoreHouseBill.ArrivalBillID. The result is 4 only when some storehouse bill
            // linked through this purchase bill's arrival bills has IsCheck 1 and none has IsCheck
            // 0; otherwise 3. Example: linked bills with IsCheck 1 and 0 give 3, both 1 give 4.
            // With no link, @BuyBillID stays 0 and the update targets ID 0.
            string sql = @"
DECLARE @State INT = 3  --验收中

DECLARE @BuyBillID BIGINT = 0
SELECT @BuyBillID = a.ID FROM SH_MaterialBuyBill a
	   JOIN	SH_MaterialArrivalBill b ON a.ID = b.MaterialBuyBillID
	   JOIN SH_StoreHouseBill c ON b.ID = c.ArrivalBillID AND c.ID = @BillID

--存在验收记录
IF EXISTS 
(
	SELECT 1 FROM SH_MaterialArrivalBill a 
	JOIN SH_StoreHouseBill b ON a.ID = b.ArrivalBillID AND b.IsCheck = 1
	WHERE a.MaterialBuyBillID = @BuyBillID
)
BEGIN	  		
	IF NOT EXISTS --全部验收
	(   
		SELECT 1 FROM SH_MaterialArrivalBill a 
		JOIN SH_StoreHouseBill b ON a.ID = b.ArrivalBillID  AND b.IsCheck = 0 
		WHERE a.MaterialBuyBillID = @BuyBillID 
	)
		SET @State = 4	  --已验收
	ELSE
		SET @State = 3    --验收中
END

IF(@State <> 0)
BEGIN
    UPDATE SH_MaterialBuyBill SET BillState = @State WHERE ID = @BuyBillID
END";

            ParameterList param = new ParameterList();
            param.addParameter("@BillID", SqlDbType.BigInt, 0, billID);
            // Executes with only @BillID bound and returns the execution's ReturnCode.
            ReturnCode RC = DataSource.Execute(sql, param);


            return RC;
        }

        /// <summary>
        /// 查询采购单
        /// </summary>
        /// <param name="Condition"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public NSList<BuyBillEntity> QueryByCondition(string Condition, ParameterList param)
        {
            // Header columns plus looked-up names: department, operator, approver, creator and
            // storehouse, and the applicant and applicant department taken from the purchase
            // request of a single detail line chosen by TOP 1 in the CROSS APPLY. CROSS APPLY
            // drops any bill that has no detail row.
            string strSQL = @" select a.ID,a.BillNo,a.DepartmentID,a.BuyDate,a.OperatorID,a.ApproverID,a.ApproveDate,a.ApproveResult,a.ApproveRemark,a.IsCheck,a.ContractNumber,a.ContractFileID,a.BuyPrice,a.BuyCount,a.PurveyID,a.PurveyName,a.OrgBuyBillID,
				a.PurveyUserName,a.PurveyPhone,a.PurveyAddress,a.PurveyFax,a.BillState,a.Remark,a.CreateDateTime,a.CreateUserID,a.UpdateDateTime,a.UpdateUserID,a.PurveyTerm,a.StoreHouseID,a.TaskID,a.InvoiceType,a.InvoiceName,
				a.MaterialReceiveUserName,a.MaterialReceiveUserID,a.MaterialReceiveUserPhone,a.MaterialReceiveAddress,a.PaymentWay,a.DeliveryDate,a.PrintReportStatus,a.CompanyAddress,a.IdentificationNumber,a.OpeningBank,a.OpeningBankAccount,a.CompanyLinkPhone,a.States,a.HaveFollowUp,a.ProcInstID,a.ProcInstUrl,a.IsOverProof,a.OperatorPhone,
				 sh.StoreHouseName,d.DepartmentName,uOperator.UserName as OperatorName,uCreater.UserName AS CreateUserName,uAppler.UserName AS MaterialApplyerName,
                 uApprover.UserName as ApproverName,d2.DepartmentName AS MaterialApplyDepartmentName 
                 from SH_MaterialBuyBill a  with (nolock) 
                 left join System_Department d   with (nolock) on a.DepartmentID = d.DepartmentID
                 left join System_Users uOperator   with (nolock) on uOperator.UserID = a.OperatorID
                 left join System_Users uApprover   with (nolock) on uApprover.UserID = a.ApproverID 
                 left join System_Users uCreater   with (nolock) on uCreater.UserID = a.CreateUserID 
                 CROSS APPLY (SELECT TOP 1 * FROM SH_MaterialBuyBillDetail smbbd WITH (nolock) WHERE a.ID = smbbd.MaterialBuyBillID) detail
                 LEFT JOIN SH_MaterialApplyBuyBill smabb with (nolock) ON detail.MaterialApplyBuyBillID = smabb.ID
                 LEFT JOIN System_Department d2   with (nolock) on smabb.DepartmentID = d2.DepartmentID
                 LEFT JOIN System_Users uAppler with (nolock) ON uAppler.UserID = smabb.OperatorID
                 LEFT JOIN SH_StoreHouse sh  with (nolock) on a.StoreHouseID = sh.ID
                where 1=1 ";

            if (!string.IsNullOrEmpty(Condition))
            {
                // The condition is appended after "where 1=1", so it must begin with " and " and
                // may use @ placeholders bound from param, as the two Query overloads do.
                strSQL += Condition;
            }
            DataTable dt = new DataTable();
            // The DataTable is filled from the built SQL with the caller's parameter list and then
            // wrapped as entities.
            DataSource.Query(strSQL, param, dt);
            NSList<BuyBillEntity> list = new NSList<BuyBillEntity>(dt);
            return list;
        }
        #endregion

        #region 更新
        /// <summary>
        /// 新增采购单
        /// </summary>
        /// <param name="entity">采购单</param>
        /// <returns></returns>
        private ReturnCode Add(BuyBillEntity entity)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            String statu = new SystemParamValue().getParamValue("30502020", "4");//参数是否结账,1:要结账0：不用结账
            // With closing enabled, a buy date in a month that is already closed gives -1. A month
            // whose previous month is not closed gives -2. Both return before any bill number is
            // generated or row written.
            if (statu == "1")
            {
                //该采购单的购买月份不能小于等于已结账的最后一个月份
                if (MonthClosing.IsThisMonthClosing(entity.BuyDate.ToString(), entity.StoreHouseID.ToString(), "0"))
                {
                    RC.Code = -1;
                    RC.Summary = "本月已经结账,不能操作";
                    return RC;
                }
                else
                {
                    if (!MonthClosing.IsLastMonthClosing(entity.BuyDate.ToString(), entity.StoreHouseID.ToString(), "0"))
                    {
                        RC.Code = -2;
                        RC.Summary = "上月没有结账,不能操作";
                        return RC;
                    }
                }
            }
            //单号生成规则：指定公司调用独立入库单号的单号配置
            if (new SystemCompany().CompanyID == 172)
            {
                // For company ID 172 the number comes from the storehouse bill numbering, with
                // rule code "305020502" and the bill's storehouse ID.
                entity.BillNo = new StoreHouseBill().CreateStoreHouseBillNo("305020502", entity.StoreHouseID.ToString());
            }
            else
            {
                //获取采购单号
                if (!StoreHouseBill.IsStoreHouseBillNoEditable() )
                {
                    // For all other companies, when bill numbers are not editable, the number
                    // comes from rule "30502050" with every "&" removed. When they are editable,
                    // the BillNo entered on the entity is kept.
                    entity.BillNo = PublicFuction.GetRoleCode(null, "30502050").Replace("&", ""); 
                }
            }
            //是否拆分采购单
            if (entity.DetailListMaterial != null && entity.DetailListAssets != null
                && entity.DetailListMaterial.Count > 0 && entity.DetailListAssets.Count > 0)
            {
                RC = AddSplit(entity);
                return RC;
            }
            else
            {
                // Totals are derived only when BuyPrice arrives as 0: lines of 30 and 10 give
                // BuyPrice 40, and BuyCount grows by the lines' BuyMount sum on top of whatever it
                // already held.
                if (entity.BuyPrice == 0 && entity.DetailList != null && entity.DetailList.Count > 0)
                {
                    foreach (BuyBillDetailEntity Model in entity.DetailList)
                    {
                        entity.BuyPrice += Model.BuyTotalMoney;
                        entity.BuyCount += Model.BuyMount;
                    }
                }
                ParameterList param = new ParameterList();
                param = GetAddBuyBillParam(entity);
                DataTable dt = new DataTable();
                // On success the procedure returns the new header ID in the first row of dt.
                RC = DataSource.RunProc("SH_MaterialBuyBill_Add", param, dt);


                if (RC.Code > 0)
                {
                    if (dt.Rows.Count > 0)
                    {
                        entity.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                        foreach (BuyBillDetailEntity Model in entity.DetailList)
                        {
                            // Each line is stamped with the new header ID before the batch save so
                            // it attaches to this bill.
                            Model.MaterialBuyBillID = entity.ID;
                        }
                        // RC becomes BatchSave's result, so the caller sees the outcome of saving
                        // the lines. ReturnData is then set to the new ID whatever that outcome
                        // was.
                        RC = new BuyBillDetail().BatchSave(entity.ID, entity.DetailList);
                        RC.ReturnData = entity.ID;
                    }
                }
                else
                {
                    // -1 is a failure to generate the bill number, with a prompt to retry; -2 is a
                    // creation failure carrying the database message.
                    switch (RC.Code)
                    {
                        case -1:
                            RC.Summary = "生成采购单号出错，请重试";
                            break;
                        case -2:
                            RC.Summary = "创建采购单失败，原因：" + RC.Message;
                            break;
                    }
                }

                return RC;
            }
        }

        /// <summary>
        /// 新增拆分采购单
        /// </summary>
        /// <param name="entity">采购单</param>
        /// <returns></returns>
        private ReturnCode AddSplit(BuyBillEntity entity)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            //拆分采购单 不更新采购数量
            if (entity.BuyPrice == 0 && entity.DetailList != null && entity.DetailList.Count > 0)
            {
                foreach (BuyBillDetailEntity Model in entity.DetailList)
                {
                    entity.BuyPrice += Model.BuyTotalMoney;
                    entity.BuyCount += Model.BuyMount;
                }
            }
            ParameterList param = new ParameterList();
            param = GetAddBuyBillParam(entity);
            // This insert text is used once for each half of the split with the same parameters,
            // so both headers start with the same BillNo and header fields. Creation and update
            // times come from GETDATE(), and CreateUserID fills both user columns.
            string sql = @" insert into SH_MaterialBuyBill(
			                    BillNo,				DepartmentID,		BuyDate,		OperatorID,		
			                    ContractNumber,		ContractFileID,		BuyPrice,		BuyCount,		
			                    PurveyID,			PurveyName,			PurveyUserName,	PurveyPhone,		
			                    PurveyAddress,		PurveyFax,			BillState,		Remark,			
			                    CreateDateTime,		CreateUserID,		UpdateDateTime,	UpdateUserID,
			                    PurveyTerm	,StoreHouseID,StoreHouseName,InvoiceName,InvoiceType,
			                    MaterialReceiveUserName,MaterialReceiveUserID,MaterialReceiveUserPhone,
			                    MaterialReceiveAddress,PaymentWay,DeliveryDate,
			                    CompanyAddress,IdentificationNumber,OpeningBank,OpeningBankAccount,CompanyLinkPhone,HaveFollowUp,IsOverProof,OperatorPhone			
			
		                    )values(
			                    @BillNo,			@DepartmentID,		@BuyDate,		@OperatorID,		
			                    @ContractNumber,	@ContractFileID,	@BuyPrice,		@BuyCount,		
			                    @PurveyID,			@PurveyName,		@PurveyUserName,@PurveyPhone,		
			                    @PurveyAddress,		@PurveyFax,			@BillState,		@Remark,			
			                    GETDATE(),			@CreateUserID,		GETDATE(),		@CreateUserID,
			                    @PurveyTerm	,@StoreHouseID,@StoreHouseName,@InvoiceName,@InvoiceType,
			                    @MaterialReceiveUserName,@MaterialReceiveUserID,@MaterialReceiveUserPhone,
			                    @MaterialReceiveAddress,@PaymentWay,@DeliveryDate,
			                    @CompanyAddress,@IdentificationNumber,@OpeningBank,@OpeningBankAccount,@CompanyLinkPhone,@HaveFollowUp,@IsOverProof,@OperatorPhone
		                    )";
            // The batch declares the variables the line fragments depend on: @BuyBillID for the
            // current header, @tbDetail for the request detail IDs touched, and @tb for the
            // recomputed counts. These declarations must come before the fragments.
            string BillNo = "DECLARE @BuyBillID BIGINT \r\n";
            BillNo += "declare   @tbDetail Table(\r\n                            ID bigint\r\n                            ) ";
            BillNo += "declare   @tb Table(\r\n                            MaterialApplyBuyBillDetailID bigint,\r\n                            MaterialCount	money\r\n                        ) ";
            BillNo += sql;
            // SCOPE_IDENTITY() right after each insert captures that header's ID, so the following
            // line block attaches to it. The second insert reassigns @BuyBillID.
            BillNo += " select @BuyBillID = SCOPE_IDENTITY()";
            BillNo += GetBuyBillDetailSQL(entity.DetailListMaterial);
            BillNo += sql;
            BillNo += " select @BuyBillID = SCOPE_IDENTITY()";
            // The asset lines are generated after the second header insert and attach to that
            // header.
            BillNo += GetBuyBillDetailSQL(entity.DetailListAssets);
            // Only the second (asset) bill is renamed: with BillNo "CG100" the material bill keeps
            // "CG100" and the asset bill becomes "CG100_1".
            BillNo += " UPDATE SH_MaterialBuyBill SET BillNo = @BillNo + '_1'  WHERE ID=@BuyBillID ";
            // The selected ID, and so RC.ReturnData, is the asset bill's.
            BillNo += " SELECT @BuyBillID  AS ID";

            DataTable dt = new DataTable();
            // The whole batch runs through DataSource.Query with the header parameters bound; line
            // values are literal text inside the batch.
            RC = DataSource.Query(BillNo, param, dt);


            if (RC.Code > 0)
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the asset bill's ID is handed back; the material bill's ID is not
                    // returned.
                    RC.ReturnData = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
                }
            }
            else
            {
                // Same code meanings as in Add: -1 numbering failure, -2 creation failure with the
                // database message.
                switch (RC.Code)
                {
                    case -1:
                        RC.Summary = "生成采购单号出错，请重试";
                        break;
                    case -2:
                        RC.Summary = "创建采购单失败，原因：" + RC.Message;
                        break;
                }
            }

            return RC;
        }
        /// <summary>
        /// 生成添加采购单的参数
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private ParameterList GetAddBuyBillParam(BuyBillEntity entity)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, entity.DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, entity.OperatorID);
            // Size 0 is passed for the operator phone, unlike the fixed sizes of the other text
            // fields.
            param.addParameter("@OperatorPhone", SqlDbType.VarChar, 0, entity.OperatorPhone);
            param.addParameter("@BuyDate", SqlDbType.VarChar, 20, entity.BuyDate.ToSqlDateString());
            param.addParameter("@ContractNumber", SqlDbType.VarChar, 100, entity.ContractNumber);
            param.addParameter("@ContractFileID", SqlDbType.BigInt, 0, entity.ContractFileID);
            param.addParameter("@BuyPrice", SqlDbType.Decimal, 0, entity.BuyPrice);
            param.addParameter("@BuyCount", SqlDbType.Decimal, 0, entity.BuyCount);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, entity.PurveyID);
            param.addParameter("@PurveyName", SqlDbType.VarChar, 100, entity.PurveyName);
            param.addParameter("@PurveyUserName", SqlDbType.VarChar, 100, entity.PurveyUserName);
            param.addParameter("@PurveyPhone", SqlDbType.VarChar, 100, entity.PurveyPhone);
            param.addParameter("@PurveyFax", SqlDbType.VarChar, 100, entity.PurveyFax);
            param.addParameter("@PurveyAddress", SqlDbType.NVarChar, 500, entity.PurveyAddress);

            //物资采购 设置 物资采购确认单必须经过审核 （采购生成的草稿状态为待提交）
            if (new SystemParamValue().getParamValue("30502020", "18") == "1")
            {
                // Parameter 18 of type 30502020 set to "1" makes a new bill start in the
                // pending-submission state; any other value starts it as already submitted.
                param.addParameter("@BillState", SqlDbType.Int, 0, Common.Enums.EBillState.待提交);
            }
            else
            {
                param.addParameter("@BillState", SqlDbType.Int, 0, Common.Enums.EBillState.已提交);
            }
            // The Remark's declared size is its own length, 0 when it is null.
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            // The creator is the current session user, not a value taken from the entity.
            param.addParameter("@CreateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@PurveyTerm", SqlDbType.Int, 0, entity.PurveyTerm);

            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@StoreHouseName", SqlDbType.VarChar, 500, entity.StoreHouseName);
            param.addParameter("@InvoiceName", SqlDbType.VarChar, 500, entity.InvoiceName);
            param.addParameter("@InvoiceType", SqlDbType.VarChar, 500, entity.InvoiceType);

            param.addParameter("@MaterialReceiveUserName", SqlDbType.NVarChar, 100, entity.MaterialReceiveUserName);
            param.addParameter("@MaterialReceiveUserID", SqlDbType.BigInt, 0, entity.MaterialReceiveUserID);
            param.addParameter("@MaterialReceiveUserPhone", SqlDbType.VarChar, 100, entity.MaterialReceiveUserPhone);
            param.addParameter("@MaterialReceiveAddress", SqlDbType.NVarChar, 512, entity.MaterialReceiveAddress);
            param.addParameter("@PaymentWay", SqlDbType.VarChar, 100, entity.PaymentWay);
            // Both dates go to SQL as date strings, not DateTime values.
            param.addParameter("@DeliveryDate", SqlDbType.VarChar, 20, entity.DeliveryDate.ToSqlDateString());

            param.addParameter("@CompanyAddress", SqlDbType.VarChar, 100, entity.CompanyAddress);
            param.addParameter("@IdentificationNumber", SqlDbType.VarChar, 100, entity.IdentificationNumber);
            param.addParameter("@OpeningBank", SqlDbType.VarChar, 100, entity.OpeningBank);
            param.addParameter("@OpeningBankAccount", SqlDbType.VarChar, 100, entity.OpeningBankAccount);
            param.addParameter("@CompanyLinkPhone", SqlDbType.VarChar, 100, entity.CompanyLinkPhone);
            param.addParameter("@HaveFollowUp", SqlDbType.Int, 0, entity.HaveFollowUp);
            param.addParameter("@IsOverProof", SqlDbType.Int, 0, entity.IsOverProof);
            return param;
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles single quotes so a value can sit inside '...' in generated SQL: it's becomes
            // it''s. Null becomes an empty string.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 生成采购单明细sql
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string GetBuyBillDetailSQL(List<BuyBillDetailEntity> list)
        {
            StringBuilder plSql = new StringBuilder();
            StringBuilder values = new StringBuilder();

            // A null or empty list produces an empty string, so the batch then gets no line
            // statements for that header.
            if (list != null && list.Count > 0)
            {
                string ApplyBuyBillID = "";

                // Totals of this list only, written to the current header after its lines are
                // inserted.
                decimal BuyPrice = 0;
                decimal BuyCount = 0;
                //通过申购明细的ID（MaterialApplyBuyBillDetailId) 得到对应的采购明细--> 编辑时需要先把 对应的之前申购明细采购数累计数重置为0
                for (int i = 0; i < list.Count; i++)
                {
                    BuyBillDetailEntity entity = list[i];
                    BuyPrice += entity.BuyTotalMoney;
                    BuyCount += entity.BuyMount;

                    // One VALUES tuple per line. {0} is the literal T-SQL variable @BuyBillID, {8}
                    // (the current user) fills both CreateUserID and UpdateUserID, and the quoted
                    // text fields go through SqlText. Numbers and MaterialDeliveryDate are written
                    // in their default string form.
                    values.AppendLine(string.Format(" ({0},{1},{2},{3},{4},{5},{6},'{7}',{8},{8},'{9}','{10}',{11},'{12}','{13}','{14}','{15}','{16}','{17}','{18}')",
                        "@BuyBillID", entity.MaterialApplyBuyBillID, entity.MaterialApplyBuyBillDetailID, entity.MaterialID,
                        entity.BuyPrice, entity.BuyMount, entity.BuyTotalMoney, entity.MaterialDeliveryDate,
                        SystemUsers.UserID, SqlText(entity.Remark), SqlText(entity.TaxRate), entity.NoTaxPrice, entity.NoTaxAmount,
                        entity.PurveyID, SqlText(entity.PurveyChangeExplain), SqlText(entity.PriceChangeExplain), SqlText(entity.Usage),
                        SqlText(entity.MaterialCategory),entity.StockAmount));
                    // A comma follows every tuple except the last, so the INSERT's VALUES list
                    // stays valid.
                    if (i < list.Count - 1)
                    {
                        values.Append(",");
                    }
                    ApplyBuyBillID += entity.MaterialApplyBuyBillID + ",";
                }

                //去除最后一个","
                ApplyBuyBillID = ApplyBuyBillID.TrimEnd(',');

                // Before inserting, the block takes back this header's existing lines: it records
                // their request detail IDs, subtracts their BuyMount from CountInBuyBill and
                // deletes them. For a header that was just inserted these statements find no rows.
                plSql.AppendLine(@"
                begin
		                DELETE FROM @tbDetail
                        insert into @tbDetail
                        select MaterialApplyBuyBillDetailID from SH_MaterialBuyBillDetail 
                        where MaterialBuyBillID = @BuyBillID
                        UPDATE a SET a.CountInBuyBill=a.CountInBuyBill-b.BuyMount FROM SH_MaterialApplyBuyBillDetail a LEFT JOIN SH_MaterialBuyBillDetail b ON b.MaterialApplyBuyBillDetailID = a.ID
                        WHERE b.MaterialBuyBillID = @BuyBillID
                        delete SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        insert into SH_MaterialBuyBillDetail(MaterialBuyBillID,MaterialApplyBuyBillID,MaterialApplyBuyBillDetailID,MaterialID,BuyPrice,BuyMount,BuyTotalMoney,MaterialDeliveryDate,CreateUserID,UpdateUserID,Remark,TaxRate,NoTaxPrice,NoTaxAmount,PurveyID,PurveyChangeExplain,PriceChangeExplain,Usage,MaterialCategory,StockAmount)
                        values ");
                // The tuples built above complete the INSERT opened in the text before them.
                plSql.Append(values);
                plSql.Append(" UPDATE SH_MaterialBuyBill SET BuyPrice=" + BuyPrice + ", BuyCount=" + BuyCount + " WHERE ID=@BuyBillID ");
                // CountInBuyBill is then rebuilt for every request detail touched before or now,
                // as the sum of BuyMount over all purchase lines whose bill's ApproveResult is not
                // 2. A request line with no such lines left keeps the value from the earlier
                // subtraction. Each @@ERROR check rolls back and returns on failure.
                plSql.Append(@" 
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                        insert into @tbDetail
                        select MaterialApplyBuyBillDetailID 
                        from SH_MaterialBuyBillDetail where MaterialBuyBillID=@BuyBillID
                        
                        DELETE FROM @tb
                        insert into @tb
                        select MaterialApplyBuyBillDetailID, Sum(BuyMount) as CountInBuyBill 
                        from SH_MaterialBuyBillDetail bd,SH_MaterialBuyBill b
                        where bd.MaterialBuyBillID = b.ID
                        and ApproveResult<>2
                        and bd.MaterialApplyBuyBillDetailID in (
                            select ID from @tbDetail
                        )
                        Group by MaterialApplyBuyBillDetailID
                    	
                        update  a set a.CountInBuyBill=b.MaterialCount
                        from SH_MaterialApplyBuyBillDetail a,@tb b
                        where a.ID = b.MaterialApplyBuyBillDetailID
                        IF @@ERROR<>0 BEGIN ROLLBACK Return end
                end ");
            }
            // The returned text relies on @BuyBillID, @tbDetail and @tb already being declared in
            // the batch it is placed into.
            return plSql.ToString();
        }
        /// <summary>
        /// 更新采购单
        /// </summary>
        /// <param name="entity">采购单</param>
        /// <returns></returns>
        private ReturnCode Update(BuyBillEntity entity)
        {
            ReturnCode RC = new ReturnCode();
            RC.Code = 100;
            String statu = new SystemParamValue().getParamValue("30502020", "4");//参数是否结账,1:要结账0：不用结账
            // Same closing rule as Add: -1 when the buy month is closed, -2 when the month before
            // it is not.
            if (statu == "1")
            {
                //该采购单的购买月份不能小于等于已结账的最后一个月份
                if (MonthClosing.IsThisMonthClosing(entity.BuyDate.ToString(), entity.StoreHouseID.ToString(), "0"))
                {
                    RC.Code = -1;
                    RC.Summary = "本月已经结账,不能操作";
                    return RC;
                }
                else
                {
                    if (!MonthClosing.IsLastMonthClosing(entity.BuyDate.ToString(), entity.StoreHouseID.ToString(), "0"))
                    {
                        RC.Code = -2;
                        RC.Summary = "上月没有结账,不能操作";
                        return RC;
                    }
                }
            }
            // Same rule as Add: totals are summed from the lines only when BuyPrice arrives as 0,
            // and BuyCount is added onto its current value.
            if (entity.BuyPrice == 0 && entity.DetailList != null && entity.DetailList.Count > 0)
            {
                foreach (BuyBillDetailEntity Model in entity.DetailList)
                {
                    entity.BuyPrice += Model.BuyTotalMoney;
                    entity.BuyCount += Model.BuyMount;
                }
            }
            ParameterList param = new ParameterList();
            // Same fields as GetAddBuyBillParam except BillState and CreateUserID, plus the ID and
            // the current user as UpdateUserID; bill state is not changed by an update.
            param.addParameter("@ID", SqlDbType.BigInt, 0, entity.ID);
            param.addParameter("@BillNo", SqlDbType.VarChar, 100, entity.BillNo);
            param.addParameter("@DepartmentID", SqlDbType.BigInt, 0, entity.DepartmentID);
            param.addParameter("@OperatorID", SqlDbType.BigInt, 0, entity.OperatorID);
            param.addParameter("@OperatorPhone", SqlDbType.VarChar, 0, entity.OperatorPhone);
            param.addParameter("@BuyDate", SqlDbType.VarChar, 20, entity.BuyDate.ToSqlDateString());
            param.addParameter("@ContractNumber", SqlDbType.VarChar, 100, entity.ContractNumber);
            param.addParameter("@ContractFileID", SqlDbType.BigInt, 0, entity.ContractFileID);
            param.addParameter("@BuyPrice", SqlDbType.Decimal, 0, entity.BuyPrice);
            param.addParameter("@BuyCount", SqlDbType.Decimal, 0, entity.BuyCount);
            param.addParameter("@PurveyID", SqlDbType.BigInt, 0, entity.PurveyID);
            param.addParameter("@PurveyName", SqlDbType.VarChar, 100, entity.PurveyName);
            param.addParameter("@PurveyUserName", SqlDbType.VarChar, 100, entity.PurveyUserName);
            param.addParameter("@PurveyPhone", SqlDbType.VarChar, 100, entity.PurveyPhone);
            param.addParameter("@PurveyFax", SqlDbType.VarChar, 100, entity.PurveyFax);
            param.addParameter("@PurveyAddress", SqlDbType.NVarChar, 500, entity.PurveyAddress);
            param.addParameter("@Remark", SqlDbType.NVarChar, entity.Remark == null ? 0 : entity.Remark.Length, entity.Remark);
            param.addParameter("@UpdateUserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            param.addParameter("@PurveyTerm", SqlDbType.Int, 0, entity.PurveyTerm);

            param.addParameter("@StoreHouseID", SqlDbType.BigInt, 0, entity.StoreHouseID);
            param.addParameter("@StoreHouseName", SqlDbType.VarChar, 500, entity.StoreHouseName);
            param.addParameter("@InvoiceName", SqlDbType.VarChar, 500, entity.InvoiceName);
            param.addParameter("@InvoiceType", SqlDbType.VarChar, 500, entity.InvoiceType);

            param.addParameter("@MaterialReceiveUserName", SqlDbType.NVarChar, 100, entity.MaterialReceiveUserName);
            param.addParameter("@MaterialReceiveUserID", SqlDbType.BigInt, 0, entity.MaterialReceiveUserID);
            param.addParameter("@MaterialReceiveUserPhone", SqlDbType.VarChar, 100, entity.MaterialReceiveUserPhone);
            param.addParameter("@MaterialReceiveAddress", SqlDbType.NVarChar, 512, entity.MaterialReceiveAddress);
            param.addParameter("@PaymentWay", SqlDbType.VarChar, 100, entity.PaymentWay);
            param.addParameter("@DeliveryDate", SqlDbType.VarChar, 20, entity.DeliveryDate.ToSqlDateString());

            param.addParameter("@CompanyAddress", SqlDbType.VarChar, 100, entity.CompanyAddress);
            param.addParameter("@IdentificationNumber", SqlDbType.VarChar, 100, entity.IdentificationNumber);
            param.addParameter("@OpeningBank", SqlDbType.VarChar, 100, entity.OpeningBank);
            param.addParameter("@OpeningBankAccount", SqlDbType.VarChar, 100, entity.OpeningBankAccount);
            param.addParameter("@CompanyLinkPhone", SqlDbType.VarChar, 100, entity.CompanyLinkPhone);
            param.addParameter("@HaveFollowUp", SqlDbType.Int, 0, entity.HaveFollowUp);

            param.addParameter("@IsOverProof", SqlDbType.Int, 0, entity.IsOverProof);
            // The header is updated first; the lines are handled only after a positive result.
            RC = DataSource.RunProc("SH_MaterialBuyBill_Update", param);


            if (RC.Code > 0)
            {
                //只有未 采购确认单时，才进行操作采购单详情
                var ent = this.Query<BuyBillEntity>(entity.ID);
                // Lines are replaced only when the bill read back has IsCheck 0. For a checked
                // bill, or when nothing is read back, the procedure's success code is returned
                // without touching the lines and without ReturnData.
                if (ent != null && ent.IsCheck == 0)
                {
                    //更改采购明细
                    RC = new BuyBillDetail().BatchSave(entity.ID, entity.DetailList);
                    // BatchSave's result becomes the returned code, carrying the bill ID.
                    RC.ReturnData = entity.ID;
                }
            }
            else
            {
                // -1 bill missing or deleted, -2 already approved so not editable, -3 bill number
                // conflict, -4 failure with the database message.
                switch (RC.Code)
                {
                    case -1:
                        RC.Summary = "采购单不存在或已删除。";
                        break;
                    case -2:
                        RC.Summary = "采购单已审核，不能修改。";
                        break;
                    case -3:
                        RC.Summary = "修改采购单失败，原因：单据号有冲突。";
                        break;
                    case -4:
                        RC.Summary = "修改采购单失败，原因：" + RC.Message;
                        break;
                }
            }

            return RC;

        }

        /// <summary>
        /// 查询采购单（入库单新增时使用）
        /// </summary>
        /// <returns></returns>
        public DataTable QueryForInHouse(string strWhere, string ApplyWhere)
        {
            // Adds readable labels for ApproveResult and IsCheck, department and user names, and
            // DeliveryState from the dispatcher table, shown as 0 when no dispatcher row exists.
            string strSQL = @"SELECT  a.* ,
                            CASE WHEN a.ApproveResult = '0' THEN '不同意'
                                    WHEN a.ApproveResult = '1' THEN '同意'
                                    ELSE '未审批'
                            END ApproveResultDes ,
                            CASE WHEN a.IsCheck = '0' THEN '未审核'
                                    WHEN a.IsCheck = '1' THEN '已审核'
                                    WHEN a.IsCheck = '2' THEN '审核中'
                                    ELSE '未审核'
                            END IsCheckDes ,
                            b.DepartmentName ,
                            c.UserName AS OperatorName ,
                            d.UserName AS ApproverName,ISNULL(e.DeliveryState,0) DeliveryState
                    FROM    SH_MaterialBuyBill a WITH ( NOLOCK )
                            LEFT JOIN SH_StoreHouse sh with(nolock) on sh.ID = a.StoreHouseID
                            LEFT JOIN System_Department b WITH ( NOLOCK ) ON a.DepartmentID = b.DepartmentID
                            LEFT JOIN System_Users c WITH ( NOLOCK ) ON a.OperatorID = c.UserID
                            LEFT JOIN System_Users d WITH ( NOLOCK ) ON a.ApproverID = d.UserID
                            LEFT JOIN SH_MaterialDispatcher e WITH(NOLOCK) ON a.Id = e.MaterialBuyBillId";
            string UserDepartmentIDStr = "";
            // Session user "1" sees every bill. Any other user is limited to bills whose own
            // department or storehouse department is among the departments that user manages.
            if (!HttpContext.Current.Session["UserID"].ToString().Equals("1"))
            {
                var sUserId = HttpContext.Current.Session["UserID"].ToString();
                UserDepartmentIDStr = new ApplyBuyBill().QueryUserManageDepartmentsID(sUserId);
            }
            if (!string.IsNullOrEmpty(UserDepartmentIDStr))
            {
                // The ID string is spliced into both IN lists, so it must be a comma-separated
                // number list.
                strSQL += " WHERE (A.DepartmentID IN(" + UserDepartmentIDStr + ") OR  sh.DepartmentID  in (" + UserDepartmentIDStr + ") )";
            }
            else
            {
                // An empty department list applies no department filter, and "1=1" keeps the later
                // " AND" text valid.
                strSQL += " Where 1=1 ";
            }

            // Keeps only bills with at least one line still open for stock-in: BuyMount minus the
            // summed SH_StoreHouseBill_BuyDetail amounts must be above 0. Example: 10 bought and 7
            // stored leaves 3, so the bill stays; 10 stored removes it. ApplyWhere goes inside
            // this subquery, where a is the detail table.
            strSQL += @" AND a.ID IN (
                            SELECT  [MaterialBuyBillID]
                            FROM    [SH_MaterialBuyBillDetail] a WITH ( NOLOCK )
                                    LEFT JOIN ( SELECT  MaterialBuyDetailID ,
                                                        SUM(Amount) AS amount
                                                FROM    SH_StoreHouseBill_BuyDetail WITH ( NOLOCK )
                                                GROUP BY MaterialBuyDetailID
                                                ) b ON a.ID = b.MaterialBuyDetailID
                            WHERE   BuyMount - ISNULL(amount, 0) > 0 " + ApplyWhere + " )";

            if (strWhere != null)
            {
                // strWhere applies to the outer query, where a is the header table, and must start
                // with " and ".
                strSQL += strWhere;
            }

            //指定公司按发货状态过滤采购单
            if (new SystemCompany().CompanyID == 319)
            {
                // For company ID 319, only bills whose dispatcher DeliveryState is 2 are listed; a
                // bill with no dispatcher row counts as 0 and is left out.
                strSQL += " and ISNULL(e.DeliveryState,0) =2 ";
            }
            
            // Newest bills first, by header ID.
            strSQL += " Order By A.ID DESC ";

            DataTable dt = new DataTable();
            // Runs without parameters; every condition is already part of the text.
            DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        /// 查询采购单明细
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public DataTable QueryDetail(string strWhere)
        {
            // An empty order string selects QueryDetailAndOrder's default: material first, then
            // line ID.
            return QueryDetailAndOrder(strWhere, "");
        }

        /// <summary>
        /// 物资采购确认单打印-拆分领料单
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable SplitPrintQueryDetail(string strWhere)
        {
            // One print row per purchase line, numbered by line ID in RowIndex, combining purchase
            // header, request header and line, material, category and tax-rate names. Unit shows
            // the big-unit name when parameter 38 of type 30502020 is "1", otherwise the base unit
            // name. Request and demand dates not after 2000-01-01 print as empty text.
            string strSQL = "SELECT ROW_NUMBER() OVER (ORDER BY smbbd.ID) AS RowIndex,sd2.DepartmentName,smabb.MaterialReceiveUserName\r\n,smabb.BillNo ApplyBuyBillNo,su.UserName,smabb.MaterialReceiveUserPhone as MaterialReceiveUserPhone,CONVERT(varchar(100),smbb.BuyDate,23),smbb.BillNo,smbb.InvoiceName,smbb.InvoiceType,\r\nsd1.DepartmentName ApplyBuyDepartmentName,smc.ClassName MaterialClassName,sm.MaterialCode,sm.MaterialName,sm.Brand,sm.Spec,\r\nCASE (SELECT ISNULL(ParamValue,'') FROM System_ParamValue WITH(NOLOCK) WHERE ParamTypeID='30502020' AND ParamValueID=38) WHEN '1' THEN spb1.ParamValueName ELSE sp1.ParamValueName END Unit,\r\nsmbbd.BuyMount Amount,smbbd.BuyPrice Price,smbbd.BuyTotalMoney Balance,smbbd.NoTaxPrice,smbbd.NoTaxAmount,sp2.ParamValueName TaxRate,CASE WHEN  smabb.ApplyBuyDate > '2000-01-01' THEN  CONVERT(varchar(100),smabb.ApplyBuyDate, 23) ELSE '' END as ApplyBuyDate,\r\n\r\nsmabbd.Purvey as PurveyName,CASE WHEN  smabbd.DemandInDate > '2000-01-01' THEN  CONVERT(varchar(100),smabbd.DemandInDate, 23) ELSE '' END,smabbd.Remark,\r\nsh.StoreHouseName,smabb.MaterialReceiveAddress\r\nFROM SH_MaterialBuyBillDetail smbbd WITH(NOLOCK)\r\nLEFT JOIN SH_MaterialBuyBill smbb WITH(NOLOCK) ON smbbd.MaterialBuyBillID = smbb.ID\r\nLEFT JOIN SH_MaterialApplyBuyBillDetail smabbd WITH(NOLOCK) ON smbbd.MaterialApplyBuyBillDetailID = smabbd.ID\r\nLEFT JOIN SH_MaterialApplyBuyBill smabb WITH(NOLOCK) ON smabb.ID = smabbd.MaterialApplyBuyBillID\r\nLEFT JOIN system_users su WITH(NOLOCK) ON smabb.OperatorID = su.UserID\r\nLEFT JOIN System_Department sd1 WITH(NOLOCK) ON smabb.DepartmentID = sd1.DepartmentID\r\nLEFT JOIN System_Department sd2 WITH(NOLOCK) ON smbb.DepartmentID = sd2.DepartmentID\r\nLEFT JOIN SH_Material sm WITH(NOLOCK) ON smbbd.MaterialID = sm.ID\r\nLEFT JOIN SH_MaterialClass smc WITH(NOLOCK) ON sm.MaterialClassID = smc.ID\r\nLEFT JOIN System_ParamValue sp1 WITH(NOLOCK) ON sp1.ParamValue = sm.Unit AND sp1.ParamTypeID='1060'\r\nLEFT JOIN System_ParamValue spb1 WITH(NOLOCK) ON spb1.ParamValue = sm.BigUnit AND spb1.ParamTypeID='1060'\r\nLEFT JOIN System_ParamValue sp2 WITH(NOLOCK) ON sp2.ParamValue = smbbd.TaxRate AND sp2.ParamTypeID='30506235' \r\nLEFT JOIN SH_StoreHouse sh WITH(NOLOCK) ON smbb.StoreHouseID=sh.ID";
            strSQL += " Where 1=1 ";
            if (strWhere != null)
            {
                strSQL += strWhere;
            }
            DataTable dt = new DataTable();
            // strWhere is appended after "Where 1=1" and must start with " and ".
            DataSource.Query(strSQL, null, dt);
            return dt;

        }

        /// <summary>
        /// 查询采购单明细
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <param name="orderby">排序规则</param>
        /// <returns></returns>
        public DataTable QueryDetailAndOrder(string strWhere, string orderby)
        {
            // Selects every purchase line column with material, unit, request, department,
            // supplier and stock-in data. ReBigfPrice scales the material's RefPrice by the
            // request line's UnitExchangeRatio, 1 when missing: RefPrice 2.5 with ratio 12 gives
            // 30. TotalInAmount is the quantity already stocked in for the line, null when none.
            // The three FromBuyBillDetail columns use the purchase line's own supplier.
            string strSQL = @"
                    SELECT DISTINCT a.*,b.MaterialCode,b.MaterialName,b.Spec,b.RefPrice,b.RefPrice * ISNULL(mabbd.UnitExchangeRatio,1) as ReBigfPrice ,b.Unit,b.FileID,c.ParamValueName As UnitName,cb.ParamValueName As BigUnitName
                    ,d.BillNo,e.ProjectName,b.RefPrice as MaterialPrice,d.DepartmentID,f.DepartmentName,f.AncestorName as BuyDepartmentFullName ,b.Brand,
                    /*h.CompanyName As PurveyCompanyName,h.ID As PurveyID,h.LinkMan  --原先用供应商名称匹配，有误，改成ID，为不影响历史数据，顾用case when*/
                    CASE WHEN h2.ID IS NULL THEN  h.CompanyName ELSE h2.CompanyName END As PurveyCompanyName,
                    CASE WHEN h2.ID IS NULL THEN  h.ID ELSE h2.ID END As PurveyCompanyID,
                    CASE WHEN h2.ID IS NULL THEN  h.LinkMan ELSE h2.LinkMan END As LinkMan
                    ,d.MaterialReceiveUserName, d.MaterialReceiveUserPhone,b.MinOrder,cast(b.AmountHigh as float) AmountHighNoDec,mabbd.PurveyPhone
                    ,mabb.BillNo AS ApplyBuyBillNo, mabbd.Mount AS ApplyBuyMount,ISNULL(c1.ParamValueName,'0%') AS TaxRateP,a.NoTaxPrice,a.NoTaxAmount
                    ,applyDepart.DepartmentID AS ApplyBuyDepartmentID,applyDepart.DepartmentName AS ApplyBuyDepartmentName,mabb.MaterialReceiveUserName AS ApplyBuyUserName, mabb.MaterialReceiveUserPhone AS ApplyBuyUserPhone,su.UserName AS OperatorUserName
                    ,d.BuyDate,d.PurveyName,d.PurveyUserName,d.PurveyPhone,d.PurveyAddress,d.StoreHouseName,d.MaterialReceiveAddress
                    ,a.PurveyID as PurveyIDFromBuyBillDetail,hh.CompanyName as PurveyCompanyNameFromBuyBillDetail,hh.Phone as PurveyPhoneFromBuyBillDetail
                    ,d.OperatorPhone,d.DeliveryDate,p3.ParamValueName AS MaterialCategoryName,BI.TotalInAmount,b.MaterialCategory AS SMMaterialCategory
                    FROM SH_MaterialBuyBillDetail a  with (nolock) 
                    JOIN dbo.SH_MaterialBuyBill d   with (nolock) ON a.MaterialBuyBillID=d.ID
                    LEFT JOIN dbo.SH_MaterialApplyBuyBill mabb ON mabb.ID=a.MaterialApplyBuyBillID
                    LEFT JOIN dbo.SH_MaterialApplyBuyBillDetail mabbd ON mabbd.ID=a.MaterialApplyBuyBillDetailID
                    LEFT JOIN dbo.System_Department f   with (nolock) ON d.DepartmentID=f.DepartmentID
                    LEFT JOIN Sh_Material b   with (nolock) ON a.MaterialID=b.ID
                    LEFT JOIN System_ParamValue c   with (nolock) ON c.ParamTypeID='1060' and c.ParamValueID=b.Unit 
                    LEFT JOIN System_ParamValue cb   with (nolock) ON cb.ParamTypeID='1060' and cb.ParamValueID=mabbd.BigUnit 
                    LEFT JOIN dbo.Project_ProjectInfo e   with (nolock) ON mabb.ProjectID=e.ID
                    LEFT JOIN CRM_PurveyCompany h   with (nolock) on h.CompanyName = mabbd.Purvey
                    LEFT JOIN CRM_PurveyCompany h2 with (nolock) on h2.id = mabbd.PurveyID
                    LEFT JOIN System_ParamValue c1 WITH (NOLOCK) ON c1.ParamTypeID='30506235' AND c1.ParamValueID=a.TaxRate
                    LEFT JOIN System_ParamValue p3 WITH(NOLOCK) ON a.MaterialCategory = p3.ParamValue AND p3.ParamTypeID = '3050200525'
                    LEFT JOIN System_ParamValue p4 WITH(NOLOCK) ON p4.ParamTypeID = '30502020' AND p4.ParamValueID=38
                    LEFT JOIN System_Department applyDepart   with (nolock) ON applyDepart.DepartmentID = mabb.DepartmentID
                    LEFT JOIN dbo.System_Users su ON su.UserID=d.OperatorID
                    LEFT JOIN CRM_PurveyCompany hh   with (nolock) on hh.ID = a.PurveyID
                    LEFT JOIN (SELECT MaterialBuyDetailID,SUM(Amount) AS TotalInAmount FROM SH_StoreHouseBill_BuyDetail with (nolock) GROUP BY MaterialBuyDetailID) BI ON A.ID = BI.MaterialBuyDetailID
                    ";

            // The condition text follows "Where 1=1", so a caller's strWhere must start with " and
            // ".
            strSQL += " Where 1=1 ";
            if (strWhere != null)
            {
                strSQL += strWhere;
            }
            if (string.IsNullOrEmpty(orderby))
            {
                // A null or empty order falls back to material then line ID.
                orderby = "A.MaterialID,A.ID";
            }

            
            // The order text is appended as given, so it must be valid ORDER BY text that uses the
            // query's aliases, such as A for the purchase line.
            strSQL += " Order By " + orderby;

            DataTable dt = new DataTable();
            DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        /// 可开票明细
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        /// <returns></returns>
        public DataTable QueryStoreHouseBuyBillDetail(string strWhere)
        {
            // Lists storehouse bill lines with the number of the purchase bill they came from.
            // NoTaxPrice falls back to Price when the line has no tax rate or its no-tax price is
            // zero, negative or null. TaxAmount is 0 without a tax rate and otherwise Balance
            // minus NoTaxAmount, e.g. 113 − 100 = 13. Both are rounded to two decimals.
            string strSQL = @"
                    SELECT DISTINCT shb.id,shbd.id as DetailID,mbb.BillNo AS BuyBillNo,m.MaterialCode,m.MaterialName,m.Spec,shbd.Amount,Convert(decimal(18,2),shbd.NoTaxAmount) AS NoTaxAmount,shbd.Price,shbd.Balance,
                    shb.BillNo AS StoreHouseBillNo, shb.UpdateDate AS StoreHouseBillDate,
                    Convert(decimal(18,2),CASE when (ISNULL(shbd.TaxRate,'')='' OR shbd.TaxRate='' OR shbd.NoTaxPrice <= 0 OR ISNULL(shbd.NoTaxPrice, 0)=0) THEN shbd.Price ELSE shbd.NoTaxPrice END) AS NoTaxPrice,
                    Convert(decimal(18,2),CASE when (ISNULL(shbd.TaxRate,'')='' OR shbd.TaxRate='') THEN 0 ELSE (shbd.Balance-shbd.NoTaxAmount) END) AS TaxAmount
                    FROM dbo.SH_StoreHouseBill shb
                    LEFT JOIN dbo.SH_StoreHouseBillDetail shbd ON shb.ID=shbd.StoreHouseBillID
                    LEFT JOIN dbo.SH_StoreHouseBill_BuyDetail shbbd ON shbbd.StoreHouseBillID=shb.ID
                    LEFT JOIN dbo.SH_MaterialBuyBillDetail mbbd ON mbbd.ID=shbbd.MaterialBuyDetailID
                    LEFT JOIN dbo.SH_MaterialBuyBill mbb ON mbb.ID=mbbd.MaterialBuyBillID
                    LEFT JOIN dbo.SH_Material m ON m.ID=shbd.MaterialID
                    ";
            strSQL += " Where 1=1 ";
            if (strWhere != null)
            {
                // strWhere follows "Where 1=1" and must begin with " and ".
                strSQL += strWhere;
            }
            // Newest storehouse bills first.
            strSQL += " ORDER BY shb.id DESC ";
            DataTable dt = new DataTable();
            // Runs without parameters and returns the raw table.
            DataSource.Query(strSQL, null, dt);
            return dt;
        }
        #endregion
    }
}
