/*
 * Charge-order and charge-info queries for the ChargeBll partial class, plus order cancellation
 * and saving a file ID against an order. Each method starts from a ResponseData set to code
 * "0000", fills Record, and switches to "4000" with the exception text if anything throws. The
 * three _QW methods call the same stored procedure, Charge_API_GetChargeInfo_QW, and differ only
 * in the CalcType they pass and how they read the rows. Methods share no state: each builds its
 * own DAO, DataTable or parameter list, so they can be called in any order.
 */
using COSystemLib;
using COSystemLib.Base;
using SydeBex.Entity.Charge;
using System;
using System.Collections.Generic;
using System.Data;
using WyglClass.Charge;

namespace SydeBex.BLL.Charge
{
    public partial class ChargeBll
    {
        /// <summary>
        /// Passes the request's filters to ChargeDao.ChargeOrderList and turns each returned row
        /// into a ResultChargeOrderDetailEntity, in the row order the DAO returns.
        /// </summary>
        public ResponseData ChargeOrderList(ChargeOrderListEntity c)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                ChargeDao dao = new ChargeDao();
                // Arguments are positional, so their order must match the DAO method's parameter
                // list. Only the date, precinct, keyword and house short-name fields go through
                // CNullToStr; the rest pass through unchanged.
                DataTable dt = dao.ChargeOrderList(c.RoomID, c.HouseID, c.CustomerID, PublicFuction.CNullToStr(c.StartDate), PublicFuction.CNullToStr(c.EndDate), c.OrderStatus, c.UsingDBAccess, PublicFuction.CNullToStr(c.PrecinctShortName), PublicFuction.CNullToStr(c.KeyWord), PublicFuction.CNullToStr(c.HouseShortName), c.DeviceType, c.PageIndex, c.PageSize, c.ChargeCustomerID, c.ChargeCustomerPhone,c.IsRelatedFamily,c.SquareTypeID);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        ResultChargeOrderDetailEntity cod = new ResultChargeOrderDetailEntity();
                        cod.HouseID = PublicFuction.CNullToInt64(dt.Rows[i]["HouseID"]);
                        cod.HouseName = PublicFuction.CNullToStr(dt.Rows[i]["HouseName"]);
                        cod.CustomerID = PublicFuction.CNullToInt64(dt.Rows[i]["CustomerID"]);
                        cod.CustomerName = PublicFuction.CNullToStr(dt.Rows[i]["CustomerName"]);
                        cod.ChargeItemID = PublicFuction.CNullToInt64(dt.Rows[i]["ChargeItemID"]);
                        cod.ChargeItemName = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                        cod.OrderNo = PublicFuction.CNullToStr(dt.Rows[i]["OrderNo"]);
                        cod.OrderAmount = PublicFuction.CNullToDec(dt.Rows[i]["OrderAmount"]);
                        // An empty calc date stays an empty string rather than being parsed;
                        // otherwise it becomes eight digits, year then month then day. The end
                        // date below follows the same rule.
                        cod.CalcStartDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcStartDate"]) == "" ? "" : PublicFuction.CNullToDate(dt.Rows[i]["CalcStartDate"]).ToString("yyyyMMdd");
                        cod.CalcEndDate = PublicFuction.CNullToStr(dt.Rows[i]["CalcEndDate"]) == "" ? "" : PublicFuction.CNullToDate(dt.Rows[i]["CalcEndDate"]).ToString("yyyyMMdd");
                        // Unlike the calc dates, order time and pay time have no empty check, so
                        // whatever CNullToDate yields for an empty cell is formatted as a
                        // timestamp.
                        cod.OrderTime = PublicFuction.CNullToDate(dt.Rows[i]["OrderTime"]).ToString("yyyy.MM.dd HH:mm:ss");
                        cod.OrderPayTime = PublicFuction.CNullToDate(dt.Rows[i]["OrderPayTime"]).ToString("yyyy.MM.dd HH:mm:ss");
                        cod.PayTypeName = PublicFuction.CNullToStr(dt.Rows[i]["PayTypeName"]);
                        cod.OrderStatus = PublicFuction.CNullToInt(dt.Rows[i]["OrderStatus"]);
                        cod.TransSerial = PublicFuction.CNullToStr(dt.Rows[i]["TransSerial"]);
                        cod.DBID = PublicFuction.CNullToInt(dt.Rows[i]["DBID"]);
                        cod.IsBill = PublicFuction.CNullToInt(dt.Rows[i]["IsBill"]);
                        response.Record.Add(cod);
                    }
                    // RecordCount here is the number of rows the DAO returned, not a total across
                    // pages. When there are no rows it is never assigned.
                    response.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                // Rows added before the exception stay in Record, so a failed response can still
                // carry some records.
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        //获取最新费用传[全维工具]
        public ResponseData GetChargePaidList_QW(ChargeDetail_QW qw)
        {
            // Returns the latest fees for a set of houses by calling the shared procedure with
            // CalcType 1. It reads the total row count from the result and works out the page
            // count from it.
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            DataTable dt = new DataTable();
            try
            {
                // A page size of zero or below falls back to 20. The same size is later used as
                // the divisor for TotalPage, so it must never be zero.
                int psize = 0;
                if (qw.PageSize > 0)
                {
                    psize = qw.PageSize;
                }
                else
                {
                    psize = 20;
                }
                int record = 0;
                ParameterList list = new ParameterList();
                // The house IDs go to the procedure as a single varchar string; this method does
                // not split or check them.
                list.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(qw.HouseArray));//房屋id数组
                list.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(qw.PageIndex));
                list.addParameter("@PageSize", SqlDbType.Int, 0, psize);
                list.addParameter("@CalcType", SqlDbType.Int, 0, 1);//计算费用方式   1 最新费用 2明细 3统计
                DataSource.RunProc("Charge_API_GetChargeInfo_QW", list, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // TotalCount is read only from the first row, which relies on the
                        // procedure repeating the overall count on every row.
                        if (i == 0)
                        {
                            record = PublicFuction.CNullToInt(dt.Rows[i]["TotalCount"]);
                        }
                        ChargeDetailResponse_QW detail = new ChargeDetailResponse_QW();
                        detail.chargeItem = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                        detail.chargePaid = PublicFuction.CNullToDec(dt.Rows[i]["ChargePaid"]);
                        // The bill cycle is the start and end dates, each as eight digits, joined
                        // by a hyphen, giving a 17-character string.
                        detail.billCycle = PublicFuction.CNullToDate(dt.Rows[i]["CalcStartDate"]).ToString("yyyyMMdd")
                            + "-" + PublicFuction.CNullToDate(dt.Rows[i]["CalcEndDate"]).ToString("yyyyMMdd");
                        detail.updateTime = PublicFuction.CNullToStr(dt.Rows[i]["UpdateTime"]);
                        detail.houseName = PublicFuction.CNullToStr(dt.Rows[i]["houseName"]);
                        detail.houseID = PublicFuction.CNullToInt64(dt.Rows[i]["houseID"]);
                        detail.customeName = PublicFuction.CNullToStr(dt.Rows[i]["customeName"]);
                        detail.customeID = PublicFuction.CNullToInt64(dt.Rows[i]["customeID"]);
                        response.Record.Add(detail);
                    }
                    response.RecordCount = record;
                    // Page count rounds up. For example, 45 records with a page size of 20 gives
                    // 45 / 20 = 2.25, which becomes 3 pages. A TotalCount of 0 gives 0 pages.
                    response.TotalPage = (int)Math.Ceiling((double)record / psize);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }
        
        //获取账单标题
        public ResponseData GetBillTitle_QW(BillTitle_QW qw)
        {
            // Looks up the bill title for a charge item at the precinct that the given house
            // belongs to, and always returns exactly one record.
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            DataTable dtBillTitle = new DataTable();
            try
            {
                // The first statement turns the house ID into its precinct ID. The tax table is
                // then matched on HouseID = @PrecinctID, so the title is stored per precinct, not
                // per house. If the house is not found, @PrecinctID stays NULL, nothing matches,
                // and the title ends up as an empty string.
                string billTitleSql = @"
declare @PrecinctID bigint
select @PrecinctID=PrecinctID from Crm_HouseInfo with(nolock) where ID=@HouseID
select isnull(BillTitle,'') BillTitle from Wygl_ChargeItem_Tax_House with(nolock)
where HouseID=@PrecinctID and ChargeItemID=@ChargeItemID";
                ParameterList billTitleParams = new ParameterList();
                billTitleParams.addParameter("@HouseID", SqlDbType.BigInt, 0, qw.HouseID);
                billTitleParams.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, qw.ChargeItemID);
                DataSource.Query(billTitleSql, billTitleParams, dtBillTitle);
                string billTitle = "";
                if (dtBillTitle != null && dtBillTitle.Rows.Count > 0)
                {
                    // Only the first column of the first row is used; any further matching rows
                    // are ignored.
                    billTitle = PublicFuction.CNullToStr(dtBillTitle.Rows[0][0]);
                }
                BillTitleResponse_QW resonse_Obj = new BillTitleResponse_QW();
                resonse_Obj.BillTitle = billTitle;
                response.Record.Add(resonse_Obj);
                // One record and one page are reported even when no title was found, so callers
                // see an empty BillTitle rather than an empty list.
                response.RecordCount = 1;
                response.TotalPage = 1;
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        //获取收费明细传[全维工具]
        public ResponseData GetChargeDetailList_QW(ChargeDetail_QW qw)
        {
            // Same flow and row mapping as GetChargePaidList_QW, but CalcType 2 asks the procedure
            // for fee details instead of the latest fees.
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            DataTable dt = new DataTable();
            try
            {
                int psize = 0;
                if (qw.PageSize > 0)
                {
                    psize = qw.PageSize;
                }
                else
                {
                    psize = 20;
                }
                int record = 0;
                ParameterList list = new ParameterList();
                list.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(qw.HouseArray));//房屋id数组
                list.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(qw.PageIndex));
                list.addParameter("@PageSize", SqlDbType.Int, 0, psize);
                list.addParameter("@CalcType", SqlDbType.Int, 0, 2);//计算费用方式   1 最新费用 2明细 3统计
                DataSource.RunProc("Charge_API_GetChargeInfo_QW", list, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // As in the latest-fee query, the total for paging comes only from the
                        // first row's TotalCount.
                        if (i == 0)
                        {
                            record = PublicFuction.CNullToInt(dt.Rows[i]["TotalCount"]);
                        }
                        ChargeDetailResponse_QW detail = new ChargeDetailResponse_QW();
                        detail.chargeItem = PublicFuction.CNullToStr(dt.Rows[i]["ChargeItemName"]);
                        detail.chargePaid = PublicFuction.CNullToDec(dt.Rows[i]["ChargePaid"]);
                        detail.billCycle = PublicFuction.CNullToDate(dt.Rows[i]["CalcStartDate"]).ToString("yyyyMMdd")
                            + "-" + PublicFuction.CNullToDate(dt.Rows[i]["CalcEndDate"]).ToString("yyyyMMdd");
                        detail.updateTime = PublicFuction.CNullToStr(dt.Rows[i]["UpdateTime"]);
                        detail.houseName = PublicFuction.CNullToStr(dt.Rows[i]["houseName"]);
                        detail.houseID = PublicFuction.CNullToInt64(dt.Rows[i]["houseID"]);
                        detail.customeName = PublicFuction.CNullToStr(dt.Rows[i]["customeName"]);
                        detail.customeID = PublicFuction.CNullToInt64(dt.Rows[i]["customeID"]);
                        response.Record.Add(detail);
                    }
                    response.RecordCount = record;
                    // The same rounding-up page count applies. For example, 41 records with a page
                    // size of 20 gives 3 pages.
                    response.TotalPage = (int)Math.Ceiling((double)record / psize);
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        //获取收费统计传[全维工具]
        public ResponseData GetChargeStatistics_QW(ChargeDetail_QW qw)
        {
            // Returns arrears totals through CalcType 3. Paging arguments are still sent, but
            // TotalCount is not read and TotalPage is never set.
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";
            DataTable dt = new DataTable();
            try
            {
                int psize = 0;
                if (qw.PageSize > 0)
                {
                    psize = qw.PageSize;
                }
                else
                {
                    psize = 20;
                }
                ParameterList list = new ParameterList();
                list.addParameter("@HouseArray", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(qw.HouseArray));//房屋id数组
                list.addParameter("@PageIndex", SqlDbType.Int, 0, PublicFuction.CNullToInt(qw.PageIndex));
                list.addParameter("@PageSize", SqlDbType.Int, 0, psize);
                list.addParameter("@CalcType", SqlDbType.Int, 0, 3);//计算费用方式   1 最新费用 2明细 3统计
                DataSource.RunProc("Charge_API_GetChargeInfo_QW", list, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row carries three arrears amounts: the total, the current year and
                        // earlier years. CNullToDec reads each of them.
                        ChargeStatisticsResponse_QW detail = new ChargeStatisticsResponse_QW();
                        detail.totalArrearage = PublicFuction.CNullToDec(dt.Rows[i]["totalArrearage"]);
                        detail.thatYearArrearage = PublicFuction.CNullToDec(dt.Rows[i]["thatYearArrearage"]);
                        detail.formerYearsArrearage = PublicFuction.CNullToDec(dt.Rows[i]["formerYearsArrearage"]);
                        response.Record.Add(detail);
                    }
                    // RecordCount is the number of rows returned, because this result set is not
                    // read for a TotalCount column.
                    response.RecordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Cancels the order identified by OrderNo on the database given by DBID, passing
        /// UsingDBAccess to the DAO unchanged.
        /// </summary>
        public ResponseData ChargeOrderCancel(ChargeOrderDetailEntity queryEneity)
        {
            ResponseData response = new ResponseData();
            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                ChargeDao dao = new ChargeDao();
                ReturnCode returnCode = dao.ChargeOrderCancel(queryEneity.OrderNo, queryEneity.DBID, queryEneity.UsingDBAccess);

                // A negative Code from the DAO counts as failure. Zero and positive codes are
                // treated as success.
                if (returnCode.Code < 0)
                {
                    response.NWRespCode = "4000";
                    response.NWErrMsg = "处理失败：" + returnCode.Summary;

                }
                // RecordCount is set to 1 whether or not the cancel succeeded, so callers must
                // check NWRespCode, not the count.
                response.RecordCount = 1;
            }
            catch (Exception ex)
            {
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Stores a file ID against an order number through the DAO. Unlike cancel, a DAO failure
        /// passes the DAO's own code and message straight through.
        /// </summary>
        public ResponseData SaveOrderFileID(SaveOrderFileIDEntity saveOrderFileIDEntity)
        {
            ResponseData response = new ResponseData();

            response.Record = new List<object>();
            response.NWRespCode = "0000";
            response.NWErrMsg = "处理成功！";

            try
            {
                ChargeDao dao = new ChargeDao();
                ReturnCode returnCode = dao.SaveOrderFileID(saveOrderFileIDEntity.OrderNo, saveOrderFileIDEntity.FileID);

                if (returnCode.Code < 0)
                {
                    // The negative code itself becomes the response code as text, so a Code of -2
                    // gives "-2". The message has no "处理失败" prefix, and the early return skips the
                    // success message below.
                    response.NWRespCode = returnCode.Code.ToString();
                    response.NWErrMsg = returnCode.Summary;
                    return response;
                }

                // The success message is only reached when the DAO's code is zero or positive.
                response.NWRespCode = "0000";
                response.NWErrMsg = "保存附件ID成功！";

            }
            catch (Exception ex)
            {
                // Only exceptions are mapped to "4000"; DAO-reported failures keep their own
                // negative code from above.
                response.NWRespCode = "4000";
                response.NWErrMsg = "处理失败：" + ex.Message;
            }
            return response;
        }
    }
}
