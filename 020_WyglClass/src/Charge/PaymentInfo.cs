/*
 * Handles the database side of house and customer charges. It reads receivable and arrears lists,
 * payment history pages and print data. It posts, reverses and corrects payments, writes the
 * prepayment ledger, checks bill numbers and user rights, and looks up payment methods, POS
 * bindings and finance codes. Most methods fill a fresh DataTable or DataSet from one stored
 * procedure through DataSource.RunProc, while the prepayment writes build and run whole T-SQL
 * transactions as text. The class keeps no fields, and the current user comes in as a parameter,
 * from the web session or from SystemUsers.UserID. A successful reversal in PaymentCancel2 goes on
 * to MemPointChange, which may call out over HTTP to sync member points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;  
using System.Data; 
using System.Data.SqlClient; 
using System.Web;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Log;
using WyglClass.Charge;
using WyglClass.Tenement;
using System.Collections;
namespace WyglClass.Charge
{
    /// <summary>
    /// Carries no fields, so an instance holds nothing between calls. Each method builds its own
    /// ParameterList and result table, and PaymentCancel2 creates a second instance only to reach
    /// MemPointChange.
    /// </summary>
    public class PaymentInfo
    {
        public PaymentInfo()
        {            
        }

        #region 收费模块
        /// <summary>
        /// 根据房间ID 获取欠费单
        /// </summary>
        /// <param name="HouseID"></param>
        /// <returns></returns>
        public DataTable BindHouseCharge(long HouseID)
        {
            // Fresh table for the procedure to fill. The ReturnCode from RunProc is discarded in
            // this method, so only exceptions thrown by the call itself reach the caller.
            DataTable Dt = new DataTable();
            try
            {

                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                // Charge_Calc_BindChargeDetailHouse gets only the house ID, as a BIGINT, and
                // decides which unpaid rows come back.
                DataSource.RunProc("Charge_Calc_BindChargeDetailHouse", Pal, Dt);
                // The list is cleared only after a run that did not throw; if RunProc throws, the
                // list is simply dropped.
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                // The rethrow keeps only the message: callers receive a plain Exception, and the
                // original type, inner exception and stack trace are gone.
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 根据客户ID 获取欠费单
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public DataTable BindCustomerCharge(long CustomerID)
        {
            // Same shape as BindHouseCharge, but keyed by customer instead of house.
            DataTable Dt = new DataTable();
            try
            {

                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                // Charge_Calc_BindChargeDetailCustomer receives the customer ID as a BIGINT; its
                // return code is not checked either.
                DataSource.RunProc("Charge_Calc_BindChargeDetailCustomer", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定应收单界面【收费子界面-催费提醒】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="ChargerID">收费员ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CollectType">收费类型</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeList(string CustomerID, string HouseArray, string ChargeItemID, string ChargerID, string StartDate, string EndDate, string CollectType, string LastTable)
        { return BindChargeList(CustomerID, HouseArray, ChargeItemID, StartDate, EndDate, CollectType, LastTable); }


        /// <summary>
        /// 绑定应收单界面【收费子界面-财务收费】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CollectType">收费类型</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeList(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string CollectType, string LastTable)
        {
            // Filled by Charge_Calc_BindChargeDetailList. This overload also serves the
            // eight-parameter overload above, which forwards to it.
            DataTable Dt = new DataTable();
            try
            {
                // Every filter travels as a string, and empty strings reach the procedure
                // unchanged; nothing in C# decides what an empty filter means.
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                // HouseArray is the only NVarChar parameter here, and it gets size -1 rather than
                // the 20-character length used by the other filters.
                Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CollectType", SqlDbType.VarChar, 20, CollectType);
                Pal.addParameter("@LastTable", SqlDbType.VarChar, 20, LastTable);
                // The user comes from the web session, not from SystemUsers. With no current
                // HttpContext, or no UserID entry in the session, this line throws a
                // NullReferenceException before the database is touched.
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // Every BindChargeList and BindChargeListNew overload runs this same procedure and
                // differs only in which extra parameters it adds. Parameters an overload leaves
                // out are not sent at all.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", Pal, Dt);
                // A negative code becomes an exception carrying the procedure's Summary text; zero
                // and positive codes count as success.
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                // Reached only on success, so a failing call leaves the list uncleared; nothing
                // reuses the list either way.
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                // throw E rethrows the same exception object but restarts its stack trace here.
                // The type and message survive, unlike the message-only rewraps used elsewhere in
                // this class.
                throw E;
            }
        }

        /// <summary>
        /// 绑定应收单界面【收费子界面-收款】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CollectType">收费类型</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeListNew(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string CollectType, string LastTable, string PaidDate, string RowArray, string IsSelectHouse)
        {
            // Adds PaidDate, RowArray and IsSelectHouse to the BindChargeList parameter set; the
            // procedure is the same one.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CollectType", SqlDbType.VarChar, 20, CollectType);
                Pal.addParameter("@LastTable", SqlDbType.VarChar, 20, LastTable);
                // PaidDate is capped at 10 characters, enough for a yyyy-MM-dd date string.
                Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
                // RowArray, the string of selected rows, is capped at 8000 characters.
                Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
                // IsSelectHouse goes as text of up to 10 characters, not as a number, so callers
                // pass it already formatted.
                Pal.addParameter("@IsSelectHouse", SqlDbType.VarChar, 10, IsSelectHouse);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // Same Charge_Calc_BindChargeDetailList call; a negative code throws below with
                // the procedure's Summary.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", Pal, Dt);
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// 绑定应收单界面【收费子界面-收款】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CollectType">收费类型</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeListNew(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string CollectType, string LastTable, string PaidDate, string RowArray, string IsSelectHouse, string BeginChargeDate, string EndChargeDate)
        {
            // The fully qualified System.Data type names here are the same types as the short
            // names used in the other overloads.
            System.Data.DataTable Dt = new System.Data.DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", System.Data.SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseArray", System.Data.SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", System.Data.SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", System.Data.SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CollectType", System.Data.SqlDbType.VarChar, 20, CollectType);
                Pal.addParameter("@LastTable", System.Data.SqlDbType.VarChar, 20, LastTable);
                Pal.addParameter("@PaidDate", System.Data.SqlDbType.VarChar, 10, PaidDate);
                Pal.addParameter("@RowArray", System.Data.SqlDbType.VarChar, 8000, RowArray);
                Pal.addParameter("@IsSelectHouse", System.Data.SqlDbType.VarChar, 10, IsSelectHouse);
                // BeginChargeDate and EndChargeDate add a second date range on top of StartDate
                // and EndDate. Both are passed raw, whereas BindChargeHelpNew runs its copies
                // through CNullToStr.
                Pal.addParameter("@BeginChargeDate", System.Data.SqlDbType.VarChar, 20, BeginChargeDate);
                Pal.addParameter("@EndChargeDate", System.Data.SqlDbType.VarChar, 20, EndChargeDate);
                Pal.addParameter("@UserID", System.Data.SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // Still the shared list procedure, now with both date ranges and the selection
                // string.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", Pal, Dt);
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                throw E;
            }
        }


        /// <summary>
        /// 绑定应收单界面【收费子界面-收款】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CollectType">收费类型</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <param name="IsOut">1的话就查预收，0查应收</param>
        /// <returns></returns>
        public DataTable BindChargeListNew(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string CollectType, string LastTable, string PaidDate, string RowArray, int IsOut)
        {
            // Swaps IsSelectHouse for the numeric IsOut flag; everything else matches the
            // ten-parameter BindChargeListNew.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CollectType", SqlDbType.VarChar, 20, CollectType);
                Pal.addParameter("@LastTable", SqlDbType.VarChar, 20, LastTable);
                Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
                Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
                // IsOut is the only Int among these filters, and this overload does not send
                // IsSelectHouse.
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, IsOut);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // A negative code again turns into an exception with the Summary text.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailList", Pal, Dt);
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                throw E;
            }
        }


        /// <summary>
        /// 绑定应收单界面【收费子界面-拆分】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeListForSplit(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string LastTable)
        {
            // Split-screen variant: it sends no CollectType and uses a procedure of its own.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@LastTable", SqlDbType.VarChar, 20, LastTable);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // Charge_Calc_BindChargeDetailListForSplit, not the shared list procedure,
                // supplies the rows here.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailListForSplit", Pal, Dt);
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                throw E;
            }
        }


        /// <summary>
        /// 绑定应收单界面【收费子界面-拆分】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="LastTable">前一次欠费单</param>
        /// <returns></returns>
        public DataTable BindChargeListForSplit(string CustomerID, string HouseArray, string ChargeItemID, string StartDate, string EndDate, string LastTable, string BeginChargeDate, string EndChargeDate)
        {
            // Adds the charge-date range to the split query; otherwise it matches the
            // six-parameter overload.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
                Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, ChargeItemID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@LastTable", SqlDbType.VarChar, 20, LastTable);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
                // The charge-date range is appended after @UserID in this list.
                Pal.addParameter("@BeginChargeDate", SqlDbType.VarChar, 20, BeginChargeDate);
                Pal.addParameter("@EndChargeDate", SqlDbType.VarChar, 20, EndChargeDate);
                // Same split procedure and the same negative-code check as the shorter overload.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailListForSplit", Pal, Dt);
                if (Rc.Code < 0)
                {
                    throw new Exception(Rc.Summary);
                }
                Pal.clareParameters();
                return Dt;
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// 获取打印数据--列数据
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="ChargeList">查询结果集</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable PrintDetailColsByMore(string HouseID, string CheckBeginDate, string CheckEndDate, string BeginDate, string EndDate, string BeginTime, string EndTime, string ChargeList, int UserID
            , string PaidCustomerType, string CustomerName, string IsPaid, string IsClosing, string WhereSql)
        {
            // Print column data with a wider filter set than PrintDetailCols: payer name, paid and
            // closing flags, a WhereSql text and a check-date range.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@BeginTime", SqlDbType.VarChar, 20, BeginTime);
                Pal.addParameter("@EndTime", SqlDbType.VarChar, 20, EndTime);
                // ChargeList is capped at 100 characters in every print method of this class.
                Pal.addParameter("@ChargeList", SqlDbType.VarChar, 100, ChargeList);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                Pal.addParameter("@PaidCustomerType", SqlDbType.VarChar, 20, PaidCustomerType);
                // CustomerName allows 200 characters, far more than the 20 given to the ID
                // filters.
                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@IsPaid", SqlDbType.VarChar, 10, IsPaid);
                Pal.addParameter("@IsClosing", SqlDbType.VarChar, 10, IsClosing);
                // WhereSql goes to the procedure as a plain string of up to 1000 characters; what
                // is done with that text is decided inside Charge_Calc_PrintDetailCols.
                Pal.addParameter("@WhereSql", SqlDbType.VarChar, 1000, WhereSql);
                // The check-date range is added last, although the signature lists it before
                // BeginDate and EndDate.
                Pal.addParameter("@CheckBeginDate", SqlDbType.VarChar, 20, CheckBeginDate);
                Pal.addParameter("@CheckEndDate", SqlDbType.VarChar, 20, CheckEndDate);

                // The ReturnCode is discarded; errors reach the caller only as exceptions, which
                // the catch rewraps by message.
                DataSource.RunProc("Charge_Calc_PrintDetailCols", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 获取打印数据--列数据
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="ChargeList">查询结果集</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable PrintDetailCols(string HouseID, string BeginDate, string EndDate, string BeginTime, string EndTime, string ChargeList, int UserID, string PaidCustomerType, string SumType)
        {
            // Print column data for the receivable-detail report, with the time range, payer type
            // and SumType filters.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@BeginTime", SqlDbType.VarChar, 20, BeginTime);
                Pal.addParameter("@EndTime", SqlDbType.VarChar, 20, EndTime);
                Pal.addParameter("@ChargeList", SqlDbType.VarChar, 100, ChargeList);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                Pal.addParameter("@PaidCustomerType", SqlDbType.VarChar, 20, PaidCustomerType);
                // SumType arrives as a string but is declared Int, so its conversion is left to
                // the parameter layer.
                Pal.addParameter("@SumType", SqlDbType.Int, 0, SumType);

                //财务统计专用参数
                Pal.addParameter("@PrintType", SqlDbType.Int, 0, 0);

                // This procedure also serves PrintDetailRows. This method adds the time,
                // payer-type and SumType filters and pins @PrintType to 0 on the line above.
                DataSource.RunProc("Charge_Calc_PrintShouldChargeDetail", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 获取打印数据--行数据
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="ChargeList">查询结果集</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable PrintDetailRows(string HouseID, string BeginDate, string EndDate, string ChargeList, int UserID)
        {
            // Row data for the same report whose columns PrintDetailCols returns.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@ChargeList", SqlDbType.VarChar, 100, ChargeList);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                // Shares Charge_Calc_PrintShouldChargeDetail with PrintDetailCols but sends only
                // house, dates, charge list and user; this call leaves every other procedure
                // parameter unset.
                DataSource.RunProc("Charge_Calc_PrintShouldChargeDetail", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        public DataTable PrintArrCols(string HouseID, string BeginDate, string EndDate, string BeginTime, string EndTime, string ChargeList, int UserID, string PaidCustomerType,string SumType)
        {
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@BeginTime", SqlDbType.VarChar, 20, BeginTime);
                Pal.addParameter("@EndTime", SqlDbType.VarChar, 20, EndTime);
                Pal.addParameter("@ChargeList", SqlDbType.VarChar, 100, ChargeList);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                Pal.addParameter("@PaidCustomerType", SqlDbType.VarChar, 20, PaidCustomerType);
                // SumType again goes from a string into an Int parameter.
                Pal.addParameter("@SumType", SqlDbType.Int, 0, SumType);
                //财务专用参数
                Pal.addParameter("@PrintType", SqlDbType.Int, 0, 0);

                // The return code is not read, as in the other print readers.
                DataSource.RunProc("Charge_Calc_PrintArrCols", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 获取打印数据--行数据
        /// </summary>
        /// <param name="HouseID">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="ChargeList">查询结果集</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable PrintArrRows(string HouseID, string BeginDate, string EndDate, string ChargeList, int UserID)
        {
            // Arrears row data; it pairs with PrintArrCols the way PrintDetailRows pairs with
            // PrintDetailCols.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@BeginDate", SqlDbType.VarChar, 20, BeginDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@ChargeList", SqlDbType.VarChar, 100, ChargeList);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                // Charge_Calc_PrintArrRows takes only the five basic filters.
                DataSource.RunProc("Charge_Calc_PrintArrRows", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 生成收费缴款单[按ID]
        /// </summary>
        /// <param name="ID">当期欠费单行ID</param>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="DisCount">当期优惠</param>
        /// <param name="DelayDisCount">预付款</param>
        /// <param name="ThisPay">本次缴纳</param>
        /// <param name="BillNum">票据号码</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="OperatorDate">充值日期</param>
        /// <param name="UserID">用户ID</param>
        public void PaymentID(long ID, long CustomerID, long ChargeItemID, decimal DisCount, decimal DelaySum, decimal DelayDisCount,
            string IsPre, decimal PrePay, decimal collPrePay, decimal ThisPay, string BillNo, string BillType, DateTime OperatorDate, string SquareTypeID,
            int UserID, string Remark, string IsPrePayment, string voucherpre, string vouchernum, string voucherpost)
        {
            // Holds no local results: the procedure performs the whole posting, and this method
            // only checks the code it returns.
            try
            {
                ParameterList pal = new ParameterList();
                // ID selects one receivable row; PaymentFlag is the variant that selects rows by
                // plan, house and period instead.
                pal.addParameter("@ID", SqlDbType.BigInt, 0, ID);
                pal.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pal.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                // Amounts go as Decimal with size 0; no precision or scale is set here.
                pal.addParameter("@DisCount", SqlDbType.Decimal, 0, DisCount);
                pal.addParameter("@DelaySum", SqlDbType.Decimal, 0, DelaySum);
                pal.addParameter("@DelayDisCount", SqlDbType.Decimal, 0, DelayDisCount);
                pal.addParameter("@IsPre", SqlDbType.VarChar, 20, IsPre);
                pal.addParameter("@PrePay", SqlDbType.Decimal, 0, PrePay);
                pal.addParameter("@collPrePay", SqlDbType.Decimal, 0, collPrePay);
                pal.addParameter("@ThisPay", SqlDbType.Decimal, 0, ThisPay);
                // BillNo allows 40 characters and BillType 20, the same sizes CheckBillNum and
                // UpdateBillDetail use.
                pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                pal.addParameter("@OperatorDate", SqlDbType.DateTime, 0, OperatorDate);
                pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, SquareTypeID);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                pal.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                // IsPrePayment is capped at 2 characters here, while PaymentFlag allows 20.
                pal.addParameter("@IsPrePayment", SqlDbType.VarChar, 2, IsPrePayment);
                // The voucher prefix, number and suffix go as three separate strings of 50, 20 and
                // 50 characters.
                pal.addParameter("@voucherpre", SqlDbType.VarChar, 50, voucherpre);
                pal.addParameter("@vouchernum", SqlDbType.VarChar, 20, vouchernum);
                pal.addParameter("@voucherpost", SqlDbType.VarChar, 50, voucherpost);

                // Charge_Calc_ChargePaymentByID does the posting in the database.
                ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentByID", pal);
                // A negative code becomes an exception with the procedure's Summary. The parameter
                // list is never cleared in this method.
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Summary);
                }
            }
            catch (Exception E)
            {
                // Rethrow of the same object: the type is kept, the stack trace restarts here.
                throw E;
            }
        }

        /// <summary>
        /// 按收费类别、默认银行项目、贷方银行项目生成收费缴款单
        /// DisCount=0默认传0
        /// IsPre=1||0默认传1
        /// PrePay=当前预付款余额默认传0
        /// collPrePay=0默认传0
        /// ThisPay=费用总额默认传0
        /// BillNo='' 票据号码默认传空
        /// OperatorDate 前台默认年月日当天
        /// </summary>
        public void PaymentFlag(long CustomerID, long ChargeItemID, long ChargeID, string StartDate, string EndDate, long HouseID,
            string ShouldChargeDate, string FlagID, decimal DisCount, decimal DelaySum, decimal DelayDisCount, string IsPre, decimal PrePay, decimal collPrePay,
            decimal ThisPay, string BillNo, string BillType, DateTime OperatorDate, string SquareTypeID, int UserID, string Remark, string IsPrePayment, string voucherpre, string vouchernum, string voucherpost)
        {
            try
            {
                // Same parameter set as PaymentID, minus the row ID and plus the row selectors
                // below.
                ParameterList pal = new ParameterList();
                pal.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                pal.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);

                // Instead of one row ID, the rows to pay are picked by charge plan, period, house
                // and due date. StartDate, EndDate and ShouldChargeDate are each capped at 10
                // characters.
                pal.addParameter("@ChargeID", SqlDbType.BigInt, 0, ChargeID);
                pal.addParameter("@StartDate", SqlDbType.VarChar, 10, StartDate);
                pal.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
                pal.addParameter("@HouseID", SqlDbType.BigInt, 0, HouseID);
                pal.addParameter("@ShouldChargeDate", SqlDbType.VarChar, 10, ShouldChargeDate);

                // FlagID is a further text selector of up to 20 characters, passed straight to the
                // procedure.
                pal.addParameter("@FlagID", SqlDbType.VarChar, 20, FlagID);
                pal.addParameter("@DisCount", SqlDbType.Decimal, 0, DisCount);
                pal.addParameter("@DelaySum", SqlDbType.Decimal, 0, DelaySum);
                pal.addParameter("@DelayDisCount", SqlDbType.Decimal, 0, DelayDisCount);

                pal.addParameter("@IsPre", SqlDbType.VarChar, 20, IsPre);
                pal.addParameter("@PrePay", SqlDbType.Decimal, 0, PrePay);
                pal.addParameter("@collPrePay", SqlDbType.Decimal, 0, collPrePay);
                pal.addParameter("@ThisPay", SqlDbType.Decimal, 0, ThisPay);
                pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                pal.addParameter("@OperatorDate", SqlDbType.DateTime, 0, OperatorDate);
                pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 20, SquareTypeID);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                pal.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);
                // The same IsPrePayment value PaymentID takes, but sized 20 here.
                pal.addParameter("@IsPrePayment", SqlDbType.VarChar, 20, IsPrePayment);
                pal.addParameter("@voucherpre", SqlDbType.VarChar, 50, voucherpre);
                pal.addParameter("@vouchernum", SqlDbType.VarChar, 20, vouchernum);
                pal.addParameter("@voucherpost", SqlDbType.VarChar, 50, voucherpost);

                // Charge_Calc_ChargePaymentByFlag performs the posting; a negative code throws
                // below with its Summary.
                ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentByFlag", pal);
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Summary);
                }
            }
            catch (Exception E)
            {
                throw E;
            }
        }

        /// <summary>
        /// 冲销单行缴款单
        /// </summary>
        /// <param name="PaymentID">应收ID</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public bool PaymentCancel(long PaymentID, string BillFlag, int UserID)
        {
            try
            {
                ParameterList pal = new ParameterList();
                // PaymentID is the payment row to reverse, and BillFlag travels as text, so
                // callers send the mode digit as a string such as "0".
                pal.addParameter("@PaymentID", SqlDbType.BigInt, 0, PaymentID);
                pal.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);


                // Same procedure as PaymentCancel2 and PaymentCancelDzBill, but this wrapper sends
                // neither Remark nor ChargePosID.
                ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentCancel", pal);
                // Cleared before the code is checked, which is harmless because only RC is read
                // afterwards.
                pal.clareParameters();
                // Any negative code returns false and drops its Summary, whereas PaymentCancel2
                // throws a specific message per code. No member-point sync or extra service call
                // happens on this path.
                if (RC.Code < 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception E)
            {
                // Exceptions are rewrapped by message only.
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 冲销单行缴款单2
        /// </summary>
        /// <param name="PaymentID">应收ID</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除 3挂账冲正 4挂账红冲 5挂账销账冲正 6挂账销账红冲 7挂账销账红冲</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public void PaymentCancel2(long PaymentID, string BillFlag, int UserID)
        {
            // string.Empty cannot convert to the long ChargePosID of the four-parameter overload.
            // This call therefore binds to the overload that takes a remark, with ChargePosID
            // defaulting to 0.
            PaymentCancel2(PaymentID, BillFlag, UserID, string.Empty);

        }
        #region 冲销加入参数

        /// <summary>
        /// 冲销单行缴款单
        /// </summary>
        /// <param name="PaymentID">应收ID</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除 3挂账冲正 4挂账红冲 5挂账销账冲正 6挂账销账红冲 7挂账销账红冲</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public void PaymentCancel2(long PaymentID, string BillFlag, int UserID, long ChargePosID = 0)
        {
            // Supplies an empty remark and passes the caller's ChargePosID on.
            PaymentCancel2(PaymentID, BillFlag, UserID, string.Empty, ChargePosID);
        }


        /// <summary>
        /// 冲销单行缴款单
        /// </summary>
        /// <param name="PaymentID">应收ID</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除 3挂账冲正 4挂账红冲 5挂账销账冲正 6挂账销账红冲 7挂账销账红冲</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="remark">备注</param>
        /// <returns></returns>
        public void PaymentCancel2(long PaymentID, string BillFlag, int UserID, string remark, long ChargePosID = 0)
        {
            // No try/catch in this overload: exceptions from the database layer and from the
            // follow-up calls reach the caller unwrapped.
            ParameterList pal = new ParameterList();
            pal.addParameter("@PaymentID", SqlDbType.BigInt, 0, PaymentID);
            pal.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
            // Remark is VarChar with size 0, so no length cap is set here.
            pal.addParameter("@Remark", SqlDbType.VarChar, 0, remark);
            pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
            // ChargePosID is 0 unless the caller supplied one through the four- or five-parameter
            // overload.
            pal.addParameter("@ChargePosID", SqlDbType.BigInt, 0, ChargePosID);
            // The procedure performs the reversal; everything below only interprets its code or
            // runs follow-up work.
            ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentCancel", pal);
            // Known negative codes are translated into fixed user messages. An unknown negative
            // code, for example -11, falls through to the procedure's Summary text.
            if (RC.Code < 0)
            {
                // Codes are matched exactly, so -81 and -101 are separate cases from -8 and -10,
                // not variants of them.
                if (RC.Code == -4)
                    throw new Exception("该明细或对应的预收款已交账不允许冲销！");
                else if (RC.Code == -3)
                    throw new Exception("该明细或对应的预收款已核销不允许冲销！");
                else if (RC.Code == -5)
                    throw new Exception("必须先冲销其后的缴款记录才能对冲正进行冲销！");
                else if (RC.Code == -6)
                    throw new Exception("必须先冲销销账记录才能进行挂账冲销！");
                else if (RC.Code == -7)
                    throw new Exception("冲销的减免金额不能大于对应的应收款的总减免金额！");
                else if (RC.Code == -8)
                    throw new Exception("对应业务后有预收款结转、预收款退款、预收款转出，必须先冲销后面的！");
                else if (RC.Code == -81)
                    throw new Exception("对应业务后有押金收入、押金退款、押金转出，必须先冲销后面的！");
                else if (RC.Code == -9)
                    throw new Exception("冲销退款红冲后，退款金额会大于缴款金额，不允许冲销！");
                else if (RC.Code == -10)
                    throw new Exception("必须先冲销其对应的退款业务才能进行销账冲销！");
                else if (RC.Code == -20)
                    throw new Exception("该票据已产生报税单，不允许冲销！");
                else if (RC.Code == -21)
                    throw new Exception("营改增发票不允许在已缴款中冲销，请到票据查询界面做冲销！");
                else if (RC.Code == -22)
                    throw new Exception("该明细对应的预收款已传输NC收款单，不允许冲销！");
                else if (RC.Code == -101)
                    throw new Exception("冲销红冲后，缴款金额会大于应收金额，不允许冲销，请到应收款调整模块调整相应的减免金额再冲销！");
                else if (RC.Code == -102)
                    throw new Exception("必须先冲销违约金然后才能冲销本金！");
                else if (RC.Code == -555)
                    throw new Exception("该记录有红冲记录且已更换收费对象，不允许冲销！");
                else if (RC.Code == -556)
                    throw new Exception("该应收款已经被拆分，不允许冲销！");
                else if (RC.Code == -557)
                    throw new Exception("该明细有减免金额尚未审核，不允许冲销！");
                else if (RC.Code == -558)
                    throw new Exception("该明细已传输NC收款单，不允许冲销！");
                else if (RC.Code == -559)
                    throw new Exception("该应收款已红冲，不允许冲销，请先删除负数应收款再做红冲！");
                else if (RC.Code == -560)
                    throw new Exception("没有电子收据冲销权限，不允许冲销！");
                else if (RC.Code == -561)
                    throw new Exception("没有电子收据启用权限，不允许冲销并启用！");
                else if (RC.Code == -562)
                    throw new Exception("您的账号没有冲销他人票据的权限！");
                else
                    throw new Exception(RC.Summary);
            }
            // Reached only after success, because every failure path above throws. The extra
            // service call runs only when the current company ID equals 172.
            if (SystemCompany.Company.CompanyID == 172)
            {

                ChargeToService CTS = new ChargeToService();
                // ChargeToS receives the reversed payment ID. An exception there reaches the
                // caller even though the procedure has already returned success.
                CTS.ChargeToS(PaymentID);
            }

            // Member points are synced last for every successful reversal; MemPointChange does
            // nothing when both point URL settings are empty.
            PaymentInfo PI = new PaymentInfo();
            PI.MemPointChange(PaymentID);
        }

        #endregion
        /// <summary>
        /// 批量冲销
        /// </summary>
        /// <param name="BillUsedList">缴款ID字符串，用逗号分隔</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public bool PaymentCancelList(string BillUsedList, string BillFlag, int UserID)
        {
            try
            {
                ParameterList pal = new ParameterList();
                // BillUsedList is a comma-separated ID string capped at 1000 characters. It is
                // passed as is; it does not go through ToIdList.
                pal.addParameter("@BillUsedList", SqlDbType.VarChar, 1000, BillUsedList);
                pal.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                // One procedure call reverses the whole list under the chosen BillFlag.
                ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentCancelList", pal);
                pal.clareParameters();
                // A negative code returns false with its Summary dropped, as in PaymentCancel;
                // there is no per-code message and no member-point sync.
                if (RC.Code < 0)
                {
                    return false;
                }

                return true;

            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// Corrects one payment row with new paid and discount amounts and receipt data. True
        /// only means the call did not throw.
        /// </summary>
        public bool PaymentCorrect(long PaymentID, string SubjectCode, decimal CorrectPaid, decimal CorrectDiscount,
            decimal CorrectDelayPaid, decimal CorrectDelayDiscount, int UserID, string Prefix, string Number, string Postfix,
            string Flag, string BillType, string BillNo, string Remark)
        {
            try
            {
                ParameterList pal = new ParameterList();
                pal.addParameter("@PaymentID", SqlDbType.BigInt, 0, PaymentID);
                // SubjectCode uses size 0, so no length cap is set for it.
                pal.addParameter("@SubjectCode", SqlDbType.VarChar, 0, SubjectCode);
                // Paid and discount amounts, plus their delay counterparts below, are sent as
                // corrected values with no precision set.
                pal.addParameter("@CorrectPaid", SqlDbType.Decimal, 0, CorrectPaid);

                pal.addParameter("@CorrectDiscount", SqlDbType.Decimal, 0, CorrectDiscount);
                pal.addParameter("@CorrectDelayPaid", SqlDbType.Decimal, 0, CorrectDelayPaid);
                pal.addParameter("@CorrectDelayDiscount", SqlDbType.Decimal, 0, CorrectDelayDiscount);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);
                // The receipt number goes in three parts: Prefix and Postfix up to 50 characters
                // each, Number up to 20.
                pal.addParameter("@Prefix", SqlDbType.VarChar, 50, Prefix);
                pal.addParameter("@Postfix", SqlDbType.VarChar, 50, Postfix);

                pal.addParameter("@Number", SqlDbType.VarChar, 20, Number);
                // Flag is a single Char.
                pal.addParameter("@Flag", SqlDbType.Char, 1, Flag);
                pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                pal.addParameter("@Remark", SqlDbType.VarChar, 250, Remark);

                // Unlike PaymentID and PaymentFlag, this method never reads the return code of
                // Charge_Calc_ChargePaymentCorrect.
                DataSource.RunProc("Charge_Calc_ChargePaymentCorrect", pal);
                pal.clareParameters();

                return true;

            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）【普通版，挂账使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <param name="PageSize">页码大小</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="Total">返回总记录数</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, int PageSize, int CurPage, out int Total)
        {
            // Forwards with UsingDBAccess 0, precinct 0, IsTemp 0, an empty SquareTypeID and IsAll
            // 0. The call therefore always runs on the default connection with no ID remapping.
            return BindChargePaid(CustomerID, HouseID, ChargeItem, ChargeID, StartDate, EndDate, StartPaid, EndPaid, CheckFlag, PageSize, CurPage, 0, 0, 0, "", 0, out Total);
        }

        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）【普通版，挂账使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <param name="PageSize">页码大小</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="UsingDBAccess">是否访问分库标记</param>
        /// <param name="precinctID">区域ID</param>
        /// <param name="IsTemp">是否临时2015-9-28</param>
        /// <param name="Total">返回总记录数</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, int PageSize, int CurPage, int UsingDBAccess, long precinctID, int IsTemp, string SquareTypeID, int IsAll, out int Total)
        {
            // ID remapping applies only to sub-database access when the company ID is 172.
            // Positive house and customer IDs are replaced by their IDs in the sub database;
            // values that CNullToInt64 does not turn into a positive number pass through
            // unchanged.
            if (UsingDBAccess == 1)
            {
                if (SystemCompany.Company.CompanyID == 172)
                {
                    if (PublicFuction.CNullToInt64(HouseID) > 0)
                    {
                        // The mapped ID is turned back into a string because HouseID is sent as
                        // VarChar below.
                        HouseID = new House.HouseInfo().GetIDInSubDB(PublicFuction.CNullToInt64(HouseID)).ToString();
                    }
                    if (PublicFuction.CNullToInt64(CustomerID) > 0)
                    {
                        // Customer IDs get the same sub-database mapping through CustomerInfo.
                        CustomerID = new Tenement.CustomerInfo().GetIDInSubDB(PublicFuction.CNullToInt64(CustomerID)).ToString();
                    }
                }
            }

            // A DataSet, because the procedure's first result table holds the page of rows and the
            // second holds the total count.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                // @UserID is the literal 1 in this overload, not the session or SystemUsers user.
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, 1);
                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, SquareTypeID);
                // The precinct ID is sent as well as being used below to pick the connection.
                Pal.addParameter("@PrecinctID", SqlDbType.BigInt, 0, precinctID);
                // IsTemp and IsAll go as Int values.
                Pal.addParameter("@IsTemp", SqlDbType.Int, 8, IsTemp);
                Pal.addParameter("@IsAll", SqlDbType.Int, 8, IsAll);

                ReturnCode Rc = null;
                // UsingDBAccess 0 runs on the default connection; any other value tries to route
                // the query to the precinct's own database.
                if (UsingDBAccess == 0)
                {
                    Rc = DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);
                }
                else
                {
                    //取分库配置信息
                    string resConn = string.Empty;
                    // The precinct short name keys both the cache lookup and the config query; an
                    // empty name falls back to the default connection.
                    string precinctShortName = new House.HouseInfo().GetPrecinctShortName(precinctID);
                    if (string.IsNullOrEmpty(precinctShortName))
                    {
                        Rc = DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);
                    }
                    else
                    {
                        // HttpRuntime.Cache is checked by short name first; on a miss the
                        // connection string is read from the config tables for this call only.
                        if (HttpRuntime.Cache[precinctShortName] == null)
                        {
                            // SubConnStringRoute returns an empty string when the precinct has no
                            // config row, and that empty string is still handed to Decrypt.
                            resConn = SubConnStringRoute(precinctShortName);
                            // Stored connection strings are encrypted; PublicFuction.Decrypt
                            // yields the plain string for the SqlConnection handed to RunProc.
                            SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(resConn));
                            Rc = DataSource.RunProc(sqlConn, "Charge_Calc_BindChargePaymentList", Pal, Dt);
                        }
                        else
                        {
                            // A cached value goes through the same Decrypt step, so the cache must
                            // hold the encrypted form.
                            resConn = HttpRuntime.Cache[precinctShortName].ToString();
                            SqlConnection sqlConn = new SqlConnection(PublicFuction.Decrypt(resConn));
                            Rc = DataSource.RunProc(sqlConn, "Charge_Calc_BindChargePaymentList", Pal, Dt);
                        }
                    }

                }
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // Total is the first cell of the second table. If the procedure returns fewer than
                // two tables, or an empty count table, this indexing throws and the catch rewraps
                // the message.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);

                // Only the first table, the page of rows, is returned; the count has gone into
                // Total.
                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 从配置库中获取分库连接配置信息
        /// </summary>
        /// <param name="precinctShortName"></param>
        /// <returns></returns>
        private string SubConnStringRoute(string precinctShortName)
        {
            string resStr = "";

            // Two steps in one query. The precinct short name picks a SubConnConfigID with TOP 1
            // and no ORDER BY, so duplicate names resolve to an arbitrary match; that ID then
            // picks the ConnString.
            string sql = @"SELECT ConnString FROM Wygl_System_SubConnConfig
                            WHERE ID = (
	                            SELECT TOP 1 SubConnConfigID FROM Wygl_System_SubPrecinctConfig  with (nolock) WHERE PrecinctShortName = @PrecinctShortName
                            )";
            ParameterList pal = new ParameterList();
            pal.addParameter("@PrecinctShortName", System.Data.SqlDbType.VarChar, 500, precinctShortName);
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(sql, pal, dt);
            // No row leaves the result empty; the caller still builds a connection from it.
            if (dt != null && dt.Rows.Count > 0)
            {
                // CNullToStr turns a NULL ConnString into a string rather than failing.
                resStr = PublicFuction.CNullToStr(dt.Rows[0]["ConnString"]);
            }
            return resStr;
        }

        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID)
        {
            // Unpaged history lookup filled into a single DataTable, with name, AutoID and card
            // filters.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                // @UserID is again the literal 1 here, while the next overload sends the session
                // user.
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, 1);
                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                // CardID is sent under the name @SatelliteCardID.
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                // The same Charge_Calc_BindChargePaymentList procedure as the paged overloads, but
                // no page parameters are sent and the return code is not read.
                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }



        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode)
        {
            // Adds SubjectCode to the previous overload and takes the user from the session
            // instead of the literal 1.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                // Session user: this overload needs a live request with UserID in the session.
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                // SubjectCode is capped at 50 characters in all history overloads that send it.
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);


                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }


        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <param name="PageSize">页码大小</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="Total">返回总记录数</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode, string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PageSize, int CurPage, out int Total)
        {
            // Paged history with operator, bill-number range and settlement filters; page rows and
            // total come back as two result tables.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                // IsOut and OperUserID arrive as strings and go through CNullToInt before being
                // sent as Int.
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                // OperUserName is NVarChar, which keeps Unicode names intact, and passes through
                // CNullToStr first.
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                // BeginBillNum and EndBillNum bound a bill-number range, each up to 50 characters.
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                // SquareTypeID allows 200 characters here but only 50 in BindChargePaidChange.
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 200, SquareTypeID);
                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);

                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // Same result layout as the sub-database overload: page rows in table 0, the total
                // in the first cell of table 1.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);

                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }


        /// <summary>
        /// 绑定缴款记录界面（历史缴款查询界面）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItem">收费项目ID</param>
        /// <param name="ChargeID">收费计划ID</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartPaid">起始金额</param>
        /// <param name="EndPaid">结束金额</param>
        /// <param name="CheckFlag">变更状态</param>
        /// <param name="PageSize">页码大小</param>
        /// <param name="CurPage">当前页</param>
        /// <param name="Total">返回总记录数</param>
        /// <returns></returns>
        public DataTable BindChargePaidChange(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode, string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PageSize, int CurPage, out int Total)
        {
            // Same parameters and result layout as the twenty-three-parameter BindChargePaid, read
            // from the change-history procedure.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                // SquareTypeID is capped at 50 characters in this method.
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, SquareTypeID);
                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);

                // Charge_Calc_BindChargePaymentListChange replaces the shared list procedure.
                DataSource.RunProc("Charge_Calc_BindChargePaymentListChange", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // Fewer than two result tables makes this indexing throw.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);

                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面（冲销功能）
        /// </summary>
        /// <param name="ID">缴款ID</param>
        /// <returns></returns>
        public DataTable FindChargePaid(long ID)
        {
            DataTable Dt = new DataTable();
            try
            {
                // DelayPaid is derived as ChargePaid minus ShouldPaid, so 120 paid against 100 due
                // gives 20. Bill number and type come through left joins from the business link
                // row whose TableName is Wygl_Charge_ChargePayment, so a payment with no bill
                // still returns one row with null BillNo and BillType. CustomerID appears twice in
                // the select list.
                string Sql = @" select a.ChargePaid-a.ShouldPaid DelayPaid,a.ID,a.CustomerID,a.HouseID,a.MeterID,a.ChargeID,a.ChargeDetailID, 
 a.IsCanceled,a.RefPaymentID,d.BillNum BillNo,a.SubjectCode,a.PreCharge,a.ChargePaid,a.ShouldPaid,a.DisCount,a.DelaySum, 
 a.DelayDisCount,a.DelayDate,a.OperatorDate,a.SquareTypeID,a.UserID,a.RealDoDate,a.IsCheck,a.CheckUserID, 
 a.CheckDate,a.Remark,e.BillType,a.CustomerID 
 from Wygl_Charge_ChargePayment a with (nolock) 
 left join Bill_BillDetailBusiness b with (nolock) on a.ID=b.BusinessID and b.TableName='Wygl_Charge_ChargePayment' 
 left join Bill_BillUsedDetail c with (nolock) on b.BillDetailID=c.ID 
 left join Bill_BillUsed d with (nolock) on c.BillUsedID=d.ID 
 left join Bill_BillInfoDetail e with (nolock) on d.BillDetailID=e.ID where a.ID=" + ID;
                // No parameter list: the ID is a long, so only its digits are appended to the SQL.
                DataSource.Query(Sql, null, Dt);

                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面（冲销功能）
        /// </summary>
        /// <param name="ID">所属缴款单ID</param>
        /// <returns></returns>
        public DataTable FindChargeDetail(long ID)
        {
            DataTable Dt = new DataTable();
            try
            {
                // PreCharge is ChargeSum minus Discount minus ShouldPaid, and DelaySum is
                // (ActualChargeSum minus PaidChargeSum) minus PreCharge. With ChargeSum 100,
                // Discount 10 and ShouldPaid 50, PreCharge is 40; with ActualChargeSum 120 and
                // PaidChargeSum 50, DelaySum is 70 - 40 = 30. The WHERE on b.ID makes the left
                // join act as an inner join, so a payment with no matching detail returns no rows.
                string Sql = @"select a.ChargeSum-a.Discount-a.ShouldPaid PreCharge,(a.ActualChargeSum-a.PaidChargeSum)-(a.ChargeSum-a.Discount-a.ShouldPaid) DelaySum 
 from Wygl_Charge_CustomerChargeDetail a with (nolock) 
 left join Wygl_Charge_ChargePayment b with (nolock) on a.ID=b.ChargeDetailID 
 where b.ID=" + ID;
                // The long ID is concatenated, so the query runs without a parameter list.
                DataSource.Query(Sql, null, Dt);

                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// Returns every column of the report definition whose ID matches; CNullToStr turns a null
        /// ReportID into a string before it is bound.
        /// </summary>
        public DataTable FindReport(string ReportID)
        {
            try
            {
                string Sql = @"select * from System_ReportDefinition  with (nolock) 
 Where ID=@ReportID  
";
                DataTable Dt = new DataTable();
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@ReportID", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(ReportID));
                // An unknown ID yields an empty table, not an exception.
                DataSource.Query(Sql, Pal, Dt);

                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面，客户专用
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNo">票据号码</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="CustomerID">用户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable BindCustomerPayment(string BillType, string BillNo, string StartDate, string EndDate, string CustomerName, string CustomerID, string HouseID, string UserID)
        {
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                Pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                // CustomerID, HouseID and UserID arrive as strings but are declared Int, so their
                // conversion is left to the parameter layer.
                Pal.addParameter("@CustomerID", SqlDbType.Int, 0, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.Int, 0, HouseID);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                // The return code is not read; only exceptions abort the call.
                DataSource.RunProc("Charge_Calc_BindCustomerPayment", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面，客户专用打印
        /// </summary>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNo">票据号码</param>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="CustomerID">用户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public DataTable PrintCustomerPayment(string BillType, string BillNo, string StartDate, string EndDate, string CustomerName, string CustomerID, string HouseID, string UserID)
        {
            // Same parameters as BindCustomerPayment, fed to the print procedure instead.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                Pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@CustomerID", SqlDbType.Int, 0, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.Int, 0, HouseID);
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                // Charge_Calc_PrintCustomerPayment gets exactly the BindCustomerPayment parameter
                // set.
                DataSource.RunProc("Charge_Calc_PrintCustomerPayment", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 客户零星缴费
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="Voucher">凭证号</param>
        /// <param name="OperatorDate">业务日期</param>
        /// <param name="UserID">用户ID</param>
        public DataTable BindCustomerPaid(string CustomerID, string Voucher, string OperatorDate, string UserID)
        {
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.Int, 0, CustomerID); //--客户主键ID
                Pal.addParameter("@Voucher", SqlDbType.VarChar, 120, Voucher);//--1.充值|2.充值违约金|3.退款
                Pal.addParameter("@OperatorDate", SqlDbType.VarChar, 20, OperatorDate);//--业务日期
                Pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);//--操作员ID

                // The return code is not checked; only exceptions from the call abort it.
                DataSource.RunProc("Charge_Calc_BindCustomerPaid", Pal, Dt);
                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 验证票据号
        /// </summary>
        /// <param name="BillNum">票据号</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public string CheckBillNum(string BillNum, string BillType, string CustomerID)
        {
            string Result = string.Empty;
            try
            {

                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);

                // The procedure's return code is the answer itself, not just a status.
                ReturnCode Rc = DataSource.RunProc("Charge_Calc_CheckBillNum", Pal);
                Pal.clareParameters();
                // Codes from -99 upward, including negative results such as -1 or -2, come back as
                // text; only codes below -99 throw with the Summary. For example, -2 returns "-2",
                // while -120 throws.
                if (Rc.Code < -99)
                {
                    throw new Exception(Rc.Summary);
                }
                // The code is turned into its decimal text, so "0" and negative strings are normal
                // results.
                Result = PublicFuction.CNullToStr(Rc.Code);
            }
            catch (Exception E)
            {
                throw E;
            }
            return Result;
        }

        /// <summary>
        /// 验证票据号
        /// </summary>
        /// <param name="BillNum">票据号</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public string CheckBillNum(string BillNum, string BillType, string BillCode, string CustomerID)
        {
            string Result = string.Empty;
            try
            {

                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // Adds BillCode, so the same number can be checked against one specific code.
                Pal.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);


                ReturnCode Rc = DataSource.RunProc("Charge_Calc_CheckBillNum", Pal);
                Pal.clareParameters();
                if (Rc.Code < -99)
                {
                    throw new Exception(Rc.Summary);
                }
                Result = PublicFuction.CNullToStr(Rc.Code);
            }
            catch (Exception E)
            {
                throw E;
            }
            return Result;
        }

        /// <summary>
        /// 验证票据号[包含各类小于-99的发票号码相关的验证方式。收费中软件中同一个模块调用只含-1、-2两个验证方式。]
        /// </summary>
        /// <param name="BillNum">票据号</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="CustomerID">客户ID</param>
        /// <returns></returns>
        public string CheckBillNum(string BillNum, string BillType, string BillCode, string CustomerID, string rowArray)
        {
            string Result = string.Empty;
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                Pal.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                // RowArray goes with size 0, so no length cap is set, unlike the 8000 used by the
                // list queries.
                Pal.addParameter("@RowArray", SqlDbType.VarChar, 0, rowArray);

                // This overload takes the user from SystemUsers.UserID as a BIGINT, not from the
                // session.
                Pal.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);


                ReturnCode Rc = DataSource.RunProc("Charge_Calc_CheckBillNum", Pal);
                Pal.clareParameters();
                // The same -99 threshold as the shorter overloads.
                if (Rc.Code < -99)
                {
                    throw new Exception(Rc.Summary);
                }
                Result = PublicFuction.CNullToStr(Rc.Code);
            }
            catch (Exception E)
            {
                throw E;
            }
            return Result;
        }

        /// <summary>
        /// 验证票据号
        /// </summary>
        /// <param name="BillNum">票据号</param>
        /// <param name="BillType">票据类型</param>
        /// <returns></returns>
        public System.Data.DataTable CheckNumberOfBillCode(string BillNum, string BillType)
        {
            // Returns every bill record with this number and type that is not marked destroyed,
            // one row per code. There is no try/catch, so query errors surface directly.
            string strSql = @"SELECT BillNum,BillType, BillCode FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType AND IsDestroy = 0";
            System.Data.DataTable dt = new System.Data.DataTable();
            ParameterList pal = new ParameterList();
            pal.addParameter("@BillNum", System.Data.SqlDbType.VarChar, 40, BillNum);
            pal.addParameter("@BillType", System.Data.SqlDbType.VarChar, 20, BillType);
            DataSource.Query(strSql, pal, dt);
            return dt;
        }

        /// <summary>
        /// 根据票据的类别进行判断对应的票据号是否是同一条的记录
        /// </summary>
        /// <param name="BillNum">票据号</param>
        /// <param name="BillType">票据类别</param>
        /// <returns></returns>
        public string CheckBillNumByChargeItemType(string BillNum, string BillType)
        {
            // Starts as a new ReturnCode so the variable is assigned before the try.
            ReturnCode Rc = new ReturnCode();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                Pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // Only number and type are sent, the same as the first CheckBillNum overload.
                Rc = DataSource.RunProc("Charge_Calc_CheckBillNum", Pal);
                Pal.clareParameters();
                if (Rc.Code < -99)
                {
                    // Unlike CheckBillNum, no Summary is attached; after the catch rewrap the
                    // caller sees only the default Exception message.
                    throw new Exception();
                }
                // Codes from -99 upward are returned as text, as in CheckBillNum.
                return PublicFuction.CNullToStr(Rc.Code);
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }


        /// <summary>
        /// 更新票据使用信息
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="PrePay">当期</param>
        /// <param name="collPrePay">预打</param>
        /// <param name="ThisPay">本次</param>
        /// <param name="BillNo">票据号</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="UsedDate">使用日期</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="Remark">备注</param>
        public void UpdateBillDetail(long CustomerID, string CustomerName, long ChargeItemID, decimal PrePay, decimal collPrePay, decimal ThisPay,
            string BillNo, string BillType, string UsedDate, long UserID, string Remark)
        {
            try
            {
                ParameterList pal = new ParameterList();
                pal.addParameter("@CustomerID", SqlDbType.BigInt, 0, CustomerID);
                // CustomerName and Remark are both capped at 40 characters here.
                pal.addParameter("@CustomerName", SqlDbType.VarChar, 40, CustomerName);
                pal.addParameter("@ChargeItemID", SqlDbType.BigInt, 0, ChargeItemID);
                pal.addParameter("@PrePay", SqlDbType.Decimal, 0, PrePay);
                pal.addParameter("@collPrePay", SqlDbType.Decimal, 0, collPrePay);
                pal.addParameter("@ThisPay", SqlDbType.Decimal, 0, ThisPay);
                pal.addParameter("@BillNo", SqlDbType.VarChar, 40, BillNo);
                pal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // UsedDate arrives as text and is parsed with CStrToDate before being bound as
                // DateTime.
                pal.addParameter("@UsedDate", SqlDbType.DateTime, 0, PublicFuction.CStrToDate(UsedDate));
                pal.addParameter("@UserID", SqlDbType.BigInt, 0, UserID);
                pal.addParameter("@Remark", SqlDbType.VarChar, 40, Remark);

                // Charge_Bill_AddUsedDetail is the same procedure the SaveBalance scripts call
                // inline, though with different parameter names there.
                ReturnCode RC = DataSource.RunProc("Charge_Bill_AddUsedDetail", pal);
                // A negative code throws with its Summary; the parameter list is not cleared.
                if (RC.Code < 0)
                {
                    throw new Exception(RC.Summary);
                }
            }
            catch (Exception E)
            {
                throw E;
            }
        }



        /// <summary>
        /// 获取票据类型
        /// </summary>
        /// <param name="BillType"></param>
        /// <returns></returns>
        public Int32 GetBillCategroy(string BillType)
        {
            // 0 means neither flag is set or no rule row exists for the type.
            Int32 Category = 0;
            // Reads all columns of the serial rule for this bill type, but only Quantum and Limit
            // are used.
            string Sql = @"SELECT * FROM Bill_BillBookSerailRule  with (nolock) WHERE BillType = @BillType";
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@BillType", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(BillType));
            DataSource.Query(Sql, Pal, Dt);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                // Quantum wins over Limit: a row with both set to 1 yields 1, Limit alone yields
                // 2, neither yields 0. Only the first row counts.
                if (PublicFuction.CNullToStr(Dt.Rows[0]["Quantum"]).Equals("1"))
                {
                    Category = 1;
                }
                else if (PublicFuction.CNullToStr(Dt.Rows[0]["Limit"]).Equals("1"))
                {
                    Category = 2;
                }
            }
            return Category;
        }

        /// <summary>
        /// 获取票据结存
        /// </summary>
        /// <returns></returns>
        public string GetBillPageBalance(string BillNum, string BillType, string BillCode)
        {
            // Defaults to "0", which is also what every failure path returns.
            string result = "0";
            try
            {
                // PageBalance comes from the bill book detail joined through BillDetailID, matched
                // on number, type and code.
                string Sql = @"select b.PageBalance from Bill_BillUsed a with (nolock) 
                                inner join Bill_BillInfoDetail b  with (nolock) on a.BillDetailID = b.ID
                                where a.BillNum = @BillNum and a.BillType = @BillType and a.BillCode = @BillCode";

                DataTable Dt = new DataTable();
                ParameterList pal = new ParameterList();
                pal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                pal.addParameter("@BillType", SqlDbType.VarChar, 10, BillType);
                pal.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                // The return code is not inspected; an empty table simply leaves the default.
                ReturnCode RC = DataSource.Query(Sql, pal, Dt);
                if (Dt.Rows.Count > 0)
                {
                    // Takes the first match as text.
                    result = Dt.Rows[0]["PageBalance"].ToString();
                }
            }

            catch (Exception)
            {
                // Any exception collapses into "0", so callers cannot tell an error from a zero
                // balance.
                result = "0";
            }

            return result;


        }

        /// <summary>
        /// 绑定票据类型
        /// </summary>
        /// <returns></returns>
        public DataTable BindBillType()
        {
            DataTable Dt = new DataTable();
            try
            {
                SystemRoleChargeItem Src = new SystemRoleChargeItem();
                // GetBillTypeRole2's result is spliced verbatim into the IN (...) list below, so
                // it must already be a comma-separated list of SQL values. An empty result leaves
                // empty parentheses, which is invalid SQL.
                string RoleBillType = Src.GetBillTypeRole2(SystemUsers.UserID);

                string Sql = @" select ParamValueID,ParamValueName,ParamValue 
 from System_ParamValue  with (nolock) where ParamTypeID='30350005' and Status=1 and ParamValue in (" + RoleBillType + @") 
 order by OrderID 
";
                // No parameters are bound; everything variable is already in the text.
                DataSource.Query(Sql, null, Dt);

                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }


        /// <summary>
        /// 获取票据种类
        /// </summary>
        /// <returns></returns>
        public DataTable BindBillType2()
        {
            // Never throws for query problems: failures are logged, and whatever the table holds,
            // possibly nothing, is returned.
            DataTable dtReturn = new DataTable();
            try
            {
                SystemRoleChargeItem Src = new SystemRoleChargeItem();
                string RoleBillType = Src.GetBillTypeRole2(SystemUsers.UserID);

                // The left join keeps bill types that have no serial rule and shows '-' as their
                // SimpleName.
                string strSql = @"select a.ParamValueName Label, a.ParamValue Value,isnull(b.SimpleName,'-') as SimpleName
from System_ParamValue a with (nolock) 
left join Bill_BillBookSerailRule b  with (nolock) on b.BillType = a.ParamValue
where a.ParamTypeID='30350005' and Status=1 and ParamValue in (" + RoleBillType + @") 
order by a.OrderID";
                ReturnCode rc = DataSource.Query(strSql, null, dtReturn);
                // A negative code is logged with its Summary, and the method still returns
                // normally.
                if (rc.Code < 0)
                {
                    new DBLogger().LogMessage("获取票据补录信息失败,Method=BindBillType2()," + rc.Summary);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged through DBLogger instead of being rethrown.
                new DBLogger().LogException("获取票据补录信息失败,Method=BindBillType2()", e);
            }

            return dtReturn;
        }

        /// <summary>
        /// 保存至预存款余额明细（默认调用了收款和退款接口）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">费用项目</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">本次发生额</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNum">票据号</param>
        /// <param name="Prefix">前缀</param>
        /// <param name="Number">中间数字</param>
        /// <param name="Postfix">后缀</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="OperatorDate">充值日期</param>
        public void SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string Prefix, string Number, string Postfix, string UserID, string Remark, string OperatorDate, string BillCode)
        {
            // Forwards with an empty PayBankValueID, so no payment-bank lookup is added to the
            // script.
            SaveBalance(CustomerID, HouseID, ChargeItemID, SquareTypeID, SubjectCode, OccurBalance, BillType, BillNum, Prefix, Number, Postfix, UserID, Remark, OperatorDate, BillCode, "");
        }

        /// <summary>
        /// 保存至预存款余额明细（默认调用了收款和退款接口）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">费用项目</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">本次发生额</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNum">票据号</param>
        /// <param name="Prefix">前缀</param>
        /// <param name="Number">中间数字</param>
        /// <param name="Postfix">后缀</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="OperatorDate">充值日期</param>
        /// <param name="BillCode">票据代码</param>
        /// <param name="PayBankValueID">收费方式ID</param>
        public void SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string Prefix, string Number, string Postfix, string UserID, string Remark, string OperatorDate, string BillCode,string PayBankValueID)
        {
            string BillUsedID = string.Empty;
            string BillInfoID = string.Empty;
            string BillDetailID = string.Empty;

            // Codes 301002 and 301005 are outgoing: the amount is negated, so a caller passing 50
            // records -50. Every other code is incoming and may be tied to a bill. A null
            // SubjectCode throws here.
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005"))
            {
                //出
                OccurBalance = OccurBalance * -1;
            }
            else
            {
                //入
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    // Reached only when both bill type and number are non-empty; a null BillType
                    // or BillNum makes the Length test above throw.
                    DataTable BillInfo = new DataTable();
                    // The bill must match on the book detail's type and on the used record's
                    // number and code.
                    string BillSql = @"select a.ID BillInfoID, b.ID BillDetailID, a.IsUsed, a.IsCheck, a.IsDestroy
from Bill_BillUsed a with (nolock) 
left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID
where b.BillType = @BillType and a.BillNum = @BillNum and a.BillCode = @BillCode";
                    ParameterList BillPal = new ParameterList();
                    BillPal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    BillPal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                    // '空' is the placeholder GetBillCode substitutes for an empty code. It is
                    // mapped back to an empty string for this lookup only; @BillCode in the main
                    // script still receives the raw value.
                    BillPal.addParameter("@BillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillCode == "空" ? "" : BillCode));

                    DataSource.Query(BillSql, BillPal, BillInfo);

                    // The bill must exist: with no matching row, Rows[0] throws before any SQL
                    // runs, so nothing is written.
                    DataRow row = BillInfo.Rows[0];
                    // A non-empty BillInfoID is what later adds the Charge_Bill_AddUsedDetail call
                    // to the script.
                    BillInfoID = row[0].ToString();
                    BillDetailID = row[1].ToString();
                    int IsUsed = int.Parse(row[2].ToString());
                    int IsCheck = int.Parse(row[3].ToString());
                    int IsDestroy = int.Parse(row[4].ToString());
                }
            }
            // Rows for 300135 get IsEnterAccount 0. They are left out of the recomputed totals and
            // change FrozenHangSum directly instead.
            string PrintBillFlag = "1";
            if (SubjectCode.Equals("300135"))
                PrintBillFlag = "0";

            // Only an empty string is replaced by today's date; a null date reaches CNullToStr
            // below unchanged.
            if (OperatorDate == "")
            {
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            ParameterList Pal = new ParameterList();
            // Every script parameter is VarChar with size 0 after CNullToStr. The SQL compares and
            // inserts these values into typed columns, so conversion happens in SQL Server.
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
            Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargeItemID));
            Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SubjectCode));
            Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SquareTypeID));
            Pal.addParameter("@UserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(UserID));
            Pal.addParameter("@Prefix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Prefix));
            Pal.addParameter("@Number", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Number));
            Pal.addParameter("@Postfix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Postfix));
            Pal.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillType));
            Pal.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNum));
            Pal.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode));
            Pal.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
            // @OperatorDateStr is only a candidate. The script keeps the server time unless this
            // date's yyyymmdd is earlier, so a back-dated entry keeps its date and a future date
            // is replaced by now.
            Pal.addParameter("@OperatorDateStr", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OperatorDate));

            // Both bank variables are always declared so the insert can name them; they stay NULL
            // unless a PayBankValueID is given.
            string GetBankInfo = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                GetBankInfo += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID=@PayBankValueID \r\n";
                // This parameter is bound only when the bank lookup line is present.
                Pal.addParameter("@PayBankValueID", SqlDbType.VarChar, 0, PayBankValueID);
            }
            // The script opens its own transaction and takes the closing hour from a system
            // parameter; 0, null or values outside 0..24 become 24. If the server's current hour
            // is below that hour, the closing day is the operator date, otherwise the next day:
            // hour 18 and a call at 19:00 give the following day, while 24 always keeps the same
            // day. BeforeBalance is the stored Balance plus FrozenHangSum, and F_GetTaxAmount
            // supplies the tax split. AfterBalance is BeforeBalance plus the amount, so 100 and
            // -30 give 70.
            String SqlCob = GetBankInfo + @"begin transaction 
declare @OperatorDate datetime  
set @OperatorDate = getdate() 
declare @OperatorDate2 datetime  
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
set @OperatorDate2 = convert(datetime,@OperatorDateStr)" + "  \r\n" +
 "if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
 "begin \r\n" +
 "    set @OperatorDate = @OperatorDate2  \r\n" +
 "end  \r\n" +
 "declare @DailyClosingHour int --日结时间 \r\n" +
 "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
 "select @DailyClosingHour = ParamValue from System_ParamValue  with (nolock) where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
 "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingHour = 24 \r\n" +
 "end \r\n" +
 "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
 "end \r\n" +
 "else \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
 "end \r\n" +
 "--前余额\r\n" +
 "declare @BeforeBalance decimal(14,2)\r\n" +
 "select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID" +
 "\r\n--插入\r\nSELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" +
 "@ChargeItemID," + OccurBalance + ",@BillType,@BillCode,@BillNum,@HouseID)\r\n" +
 "insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo)\r\n" +
 "values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + PrintBillFlag + ",@DailyClosingDay,@OperatorDate,@BillType,@BillNum,@Remark,@BillCode,@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo)\r\n" +
 @" if @@error <> 0 goto ERROR_HANDLER 
declare @BusinessID bigint
select @BusinessID = SCOPE_IDENTITY()
--更新
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 
if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
";
            // By this point the script has recomputed AddSum, SubtractSum and Balance from every
            // uncancelled detail row with IsEnterAccount 1, and has updated or created the
            // PrePayment row. A 300135 entry adds to FrozenHangSum instead, and a new row for it
            // starts with AddSum and FrozenHangSum equal to the amount. This guard then undoes
            // everything when a negative amount leaves Balance below zero: a balance of 20 and an
            // outgoing 30 give -10, so the batch rolls back before any bill usage is recorded.
            string strUsedDetail = @" if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and Balance<0 )" +
  @"
	begin
 ROLLBACK TRANSACTION 
 return 
	end
";
            // Only a bill found by the lookup above is recorded; outgoing codes never set
            // BillInfoID, so they never add a usage row.
            if (BillInfoID.Length > 0)
            {


                // The usage row points back to the new detail row through @BusinessID, the
                // SCOPE_IDENTITY of the insert. It records quantity 1, with price and fund both
                // equal to the signed amount written into the script text.
                strUsedDetail += @" exec Charge_Bill_AddUsedDetail @BillType=@BillType,@BillNum=@BillNum,@BillCode=@BillCode,@CustomerID=@CustomerID";
                strUsedDetail += @",@HouseID=@HouseID,@ChargeItemID=@ChargeItemID,@ChargeID=0,@SubjectCode=@SubjectCode,@Amount=1,@Price=" + OccurBalance;
                strUsedDetail += @",@BillFund=" + OccurBalance + @",@Content='" + BillUsedID + @"',@TotalRemark='',@UserID=@UserID,@OperatorDate=@OperatorDateStr";
                strUsedDetail += @",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@BusinessID ";
            }

            // Appended after the guard, so a rolled-back negative-balance run never reaches the
            // bill usage call or the commit.
            SqlCob += strUsedDetail;
            SqlCob += @"commit transaction 
";
            // This return keeps a successful run from falling through into the rollback below.
            SqlCob += @"return 
";
            // Every @@error check jumps here, skipping the commit.
            SqlCob += @"ERROR_HANDLER: 
";
            SqlCob += @"	ROLLBACK TRANSACTION 
";
            // A code of 0 or below counts as failure here, a stricter test than the < 0 check used
            // by the stored-procedure wrappers.
            ReturnCode RC = DataSource.Execute(SqlCob, Pal);
            if (RC.Code <= 0)
            {
                throw new Exception(RC.Summary);
            }
        }
        /// <summary>
        /// 保存至预存款余额明细（默认调用了收款和退款接口）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">费用项目</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">本次发生额</param>
        /// <param name="BillType">票据类型</param>
        /// <param name="BillNum">票据号</param>
        /// <param name="Prefix">前缀</param>
        /// <param name="Number">中间数字</param>
        /// <param name="Postfix">后缀</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="OperatorDate">充值日期</param>
        /// <param name="BillCode">票据代码</param>
        /// <param name="PayBankValueID">收费方式ID</param>
        public void SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode, decimal OccurBalance, string BillType, string BillNum, string Prefix, string Number, string Postfix, string UserID, string Remark, string OperatorDate, string BillCode, string PayBankValueID, string CalcStartDate, string CalcEndDate, string CW_Code, long DepositDetailID)
        {
            // Same flow as the sixteen-parameter overload, adding calculation dates, a
            // finance-code choice and a deposit detail link to the inserted row.
            string BillUsedID = string.Empty;
            string BillInfoID = string.Empty;
            string BillDetailID = string.Empty;

            // Outgoing codes are negated here too, so an input of 80 under 301005 is stored as
            // -80.
            if (SubjectCode.Equals("301002") || SubjectCode.Equals("301005"))
            {
                //出
                OccurBalance = OccurBalance * -1;
            }
            else
            {
                //入
                if (BillType.Length > 0 && BillNum.Length > 0)
                {
                    // Same bill lookup as the other overload, with the same requirement that the
                    // bill row exists.
                    DataTable BillInfo = new DataTable();
                    string BillSql = @"select a.ID BillInfoID, b.ID BillDetailID, a.IsUsed, a.IsCheck, a.IsDestroy
from Bill_BillUsed a with (nolock) 
left join Bill_BillInfoDetail b  with (nolock) on b.ID = a.BillDetailID
where b.BillType = @BillType and a.BillNum = @BillNum and a.BillCode = @BillCode";
                    ParameterList BillPal = new ParameterList();
                    BillPal.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                    BillPal.addParameter("@BillNum", SqlDbType.VarChar, 40, BillNum);
                    BillPal.addParameter("@BillCode", SqlDbType.VarChar, 50, PublicFuction.CNullToStr(BillCode == "空" ? "" : BillCode));

                    DataSource.Query(BillSql, BillPal, BillInfo);

                    // With no matching bill row, this indexing throws before anything is written.
                    DataRow row = BillInfo.Rows[0];
                    BillInfoID = row[0].ToString();
                    BillDetailID = row[1].ToString();
                    int IsUsed = int.Parse(row[2].ToString());
                    int IsCheck = int.Parse(row[3].ToString());
                    int IsDestroy = int.Parse(row[4].ToString());
                }
            }
            // 300135 again selects IsEnterAccount 0 and the FrozenHangSum path.
            string PrintBillFlag = "1";
            if (SubjectCode.Equals("300135"))
                PrintBillFlag = "0";

            // An empty date again falls back to today as yyyy-MM-dd.
            if (OperatorDate == "")
            {
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
            Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargeItemID));
            Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SubjectCode));
            Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SquareTypeID));
            Pal.addParameter("@UserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(UserID));
            Pal.addParameter("@Prefix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Prefix));
            Pal.addParameter("@Number", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Number));
            Pal.addParameter("@Postfix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Postfix));
            Pal.addParameter("@BillType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillType));
            Pal.addParameter("@BillNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillNum));
            Pal.addParameter("@BillCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(BillCode));
            Pal.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
            Pal.addParameter("@OperatorDateStr", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OperatorDate));
            // Calculation start and end dates are sent as given. Unlike the overload that returns
            // an ID, this script does not turn empty strings into NULL.
            Pal.addParameter("@CalcStartDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcStartDate));
            Pal.addParameter("@CalcEndDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcEndDate));
            // CW_Code is a selector, not the stored value: the script uses it to choose which
            // finance code to read from the house row.
            Pal.addParameter("@CW_Code", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CW_Code));

            // The bank lookup text is kept separate here and prefixed only when the batch is
            // executed.
            string GetBankInfo = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";
            if (!string.IsNullOrEmpty(PayBankValueID))
            {
                GetBankInfo += "SELECT @PayBankName=ParamValueName,@PayBankNo=ParamText FROM dbo.System_ParamValue  with (nolock) WHERE ID=@PayBankValueID \r\n";
                Pal.addParameter("@PayBankValueID", SqlDbType.VarChar, 0, PayBankValueID);
            }
            // With @CW_Code '2', the script reads CW_Code2 and CompanyCode2 from the house row;
            // any other value reads CW_Code and keeps the company code ''. The insert stores the
            // looked-up code and company code, plus DepositDetailID written into the text as a
            // number. The date, closing-day, tax and balance steps match the sixteen-parameter
            // overload.
            String SqlCob = @"begin transaction 
 DECLARE @CW_CompanyCode VARCHAR(1000)  SELECT @CW_CompanyCode=''  DECLARE @CW_CodeName VARCHAR(1000)  SELECT @CW_CodeName=''  if(@CW_Code='2')  begin  select @CW_CodeName=CW_Code2,@CW_CompanyCode=CompanyCode2  from CRM_HouseInfo with (nolock) where ID = @HouseID end  else  begin  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID = @HouseID end declare @OperatorDate datetime  
set @OperatorDate = getdate() 
declare @OperatorDate2 datetime  
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
set @OperatorDate2 = convert(datetime,@OperatorDateStr)" + "  \r\n" +
 "if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
 "begin \r\n" +
 "    set @OperatorDate = @OperatorDate2  \r\n" +
 "end  \r\n" +
 "declare @DailyClosingHour int --日结时间 \r\n" +
 "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
 "select @DailyClosingHour = ParamValue from System_ParamValue  with (nolock) where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
 "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingHour = 24 \r\n" +
 "end \r\n" +
 "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
 "end \r\n" +
 "else \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
 "end \r\n" +
 "--前余额\r\n" +
 "declare @BeforeBalance decimal(14,2)\r\n" +
 "select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID" +
 "\r\n--插入\r\nSELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" +
 "@ChargeItemID," + OccurBalance + ",@BillType,@BillCode,@BillNum,@HouseID)\r\n" +
 "insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo,CalcStartDate,CalcEndDate,CW_Code,CW_CompanyCode,DepositDetailID)\r\n" +
 "values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + PrintBillFlag + ",@DailyClosingDay,@OperatorDate,@BillType,@BillNum,@Remark,@BillCode,@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,@CalcStartDate,@CalcEndDate,@CW_CodeName,@CW_CompanyCode," + DepositDetailID + ")\r\n" +
 @" if @@error <> 0 goto ERROR_HANDLER 
declare @BusinessID bigint
select @BusinessID = SCOPE_IDENTITY()
--更新
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 
if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
";
            // Negative-balance guard, as in the other overload: a balance of 10 and an outgoing 25
            // leave the stored Balance at -15, so the transaction rolls back and the batch returns
            // before any bill usage row.
            string strUsedDetail = @" if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and Balance<0 )" +
  @"
	begin
 ROLLBACK TRANSACTION 
 return 
	end
";
            // Bill usage is added only when the lookup found a bill.
            if (BillInfoID.Length > 0)
            {


                // Links the bill to the new detail row through @BusinessID, as in the
                // sixteen-parameter overload.
                strUsedDetail += @" exec Charge_Bill_AddUsedDetail @BillType=@BillType,@BillNum=@BillNum,@BillCode=@BillCode,@CustomerID=@CustomerID";
                strUsedDetail += @",@HouseID=@HouseID,@ChargeItemID=@ChargeItemID,@ChargeID=0,@SubjectCode=@SubjectCode,@Amount=1,@Price=" + OccurBalance;
                strUsedDetail += @",@BillFund=" + OccurBalance + @",@Content='" + BillUsedID + @"',@TotalRemark='',@UserID=@UserID,@OperatorDate=@OperatorDateStr";
                strUsedDetail += @",@TableName='Wygl_Charge_PrePaymentDetail',@BusinessID=@BusinessID ";
            }

            SqlCob += strUsedDetail;
            SqlCob += @"commit transaction 
";
            SqlCob += @"return 
";
            SqlCob += @"ERROR_HANDLER: 
";
            SqlCob += @"	ROLLBACK TRANSACTION 
";
            // The bank declarations are prefixed here, ahead of begin transaction, rather than
            // inside SqlCob; the script reads them the same way.
            ReturnCode RC = DataSource.Execute(GetBankInfo + SqlCob, Pal);
            // 0 or below is again treated as failure.
            if (RC.Code <= 0)
            {
                throw new Exception(RC.Summary);
            }
        }

        /// <summary>
        /// 绑定应收单界面【催费助手中使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">充值日期</param>
        /// <returns></returns>
        public DataTable BindChargeHelp(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate)
        {
            // No try/catch: parameter, session and database errors reach the caller unchanged.
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
            // @ChargeItemID is always sent empty in every BindChargeHelp and BindChargeHelpNew
            // overload.
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            // PaidDate shares the 10-character cap used by the list queries.
            Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

            // Every BindChargeHelp and BindChargeHelpNew overload calls
            // Charge_Calc_BindChargeDetailHelp, differing only in the extra parameters sent.
            ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", Pal, Dt);

            // A negative code throws with the procedure's Summary.
            if (Rc.Code < 0)
            {
                throw new Exception(Rc.Summary);
            }

            return Dt;
        }

        /// <summary>
        /// 绑定应收单界面【催费助手中使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">充值日期</param>
        /// <returns></returns>
        public DataTable BindChargeHelp(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate, string RowArray)
        {
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            // Adds the selected-row string, capped at 8000 characters.
            Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

            ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", Pal, Dt);

            if (Rc.Code < 0)
            {
                throw new Exception(Rc.Summary);
            }

            return Dt;
        }

        /// <summary>
        /// 绑定应收单界面【催费助手中使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">充值日期</param>
        /// <returns></returns>
        public DataTable BindChargeHelp(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate, string RowArray, int IsOut)
        {
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
            // IsOut is appended after @UserID and is the only numeric filter in this family.
            Pal.addParameter("@IsOut", SqlDbType.Int, 0, IsOut);
            ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", Pal, Dt);

            if (Rc.Code < 0)
            {
                throw new Exception(Rc.Summary);
            }

            return Dt;
        }

        /// <summary>
        /// 绑定应收单界面【催费助手中使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">充值日期</param>
        /// <returns></returns>
        public DataTable BindChargeHelpNew(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate, string RowArray, string IsSelectHouse)
        {
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
            // IsSelectHouse goes as text, as in BindChargeListNew.
            Pal.addParameter("@IsSelectHouse", SqlDbType.VarChar, 10, IsSelectHouse);
            ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", Pal, Dt);

            if (Rc.Code < 0)
            {
                throw new Exception(Rc.Summary);
            }

            return Dt;
        }

        /// <summary>
        /// 绑定应收单界面【催费助手中使用】
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseArray">房间ID</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="PaidDate">充值日期</param>
        /// <returns></returns>
        public DataTable BindChargeHelpNew(string CustomerID, string HouseArray, string BeginDate, string EndDate, string PaidDate, string RowArray, string IsSelectHouse, string BeginChargeDate, string EndChargeDate)
        {
            DataTable Dt = new DataTable();
            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
            Pal.addParameter("@HouseArray", SqlDbType.NVarChar, -1, HouseArray);
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, string.Empty);
            Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, BeginDate);
            Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
            Pal.addParameter("@PaidDate", SqlDbType.VarChar, 10, PaidDate);
            Pal.addParameter("@RowArray", SqlDbType.VarChar, 8000, RowArray);
            Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());
            Pal.addParameter("@IsSelectHouse", SqlDbType.VarChar, 10, IsSelectHouse);
            // The charge-date range goes through CNullToStr, so null arguments are converted
            // before binding.
            Pal.addParameter("@BeginChargeDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(BeginChargeDate));
            Pal.addParameter("@EndChargeDate", SqlDbType.VarChar, 20, PublicFuction.CNullToStr(EndChargeDate));
            // Same help procedure, now with both date ranges.
            ReturnCode Rc = DataSource.RunProc("Charge_Calc_BindChargeDetailHelp", Pal, Dt);

            if (Rc.Code < 0)
            {
                throw new Exception(Rc.Summary);
            }

            return Dt;
        }

        /// <summary>
        /// 判断可以修改重之前角色
        /// </summary>
        /// <returns></returns>
        public bool CanModifyThisPay()
        {
            // Starts true and flips to false when any role of the current user holds this menu
            // right, so holding the right gives false. CanModifyThisPay_sf reads its right the
            // other way round.
            bool Result = true;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200505' AND RoleID IN(\r\n");
            // SystemUsers.UserID is formatted straight into the SQL text; any returned row counts
            // as holding the right.
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// 判断可以修改重之前角色
        /// </summary>
        /// <returns></returns>
        public bool CanModifyThisPay_sf()
        {
            // Starts false and becomes true when one of the user's roles has this right.
            bool Result = false;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200506' AND RoleID IN(\r\n");
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// 判断可以修改收费平达
        /// </summary>
        /// <returns></returns>
        public bool CanSplitShouldChargeSum()
        {
            // Same inverted rule as CanModifyThisPay: a user holding this right gets false.
            bool Result = true;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200510' AND RoleID IN(\r\n");
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// 判断可以修改收费平达
        /// </summary>
        /// <returns></returns>
        public bool CanChargeLessThisPay()
        {
            // Inverted as well: true unless the user's roles include this right.
            bool Result = true;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200515' AND RoleID IN(\r\n");
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt != null && Dt.Rows.Count > 0)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// 获取票据代码
        /// </summary>
        /// <param name="billNum"></param>
        /// <param name="billType"></param>
        /// <returns></returns>
        public string GetBillCode(string billNum, string billType)
        {
            // Empty means no usable code was found, or the only one is blank; otherwise the codes
            // come back as JSON.
            string result = string.Empty;
            // If the bill type's serial rule has Quantum or Limit set, only unused codes (IsUsed
            // 0) count; otherwise used codes count too. Both branches exclude checked, destroyed
            // and changed records and show an empty code as the placeholder '空'.
            string sql = @"IF EXISTS(SELECT 1 FROM Bill_BillBookSerailRule  with (nolock) WHERE BillType = @BillType AND (Quantum = 1 OR Limit = 1))
                            BEGIN
	                            SELECT DISTINCT CASE WHEN BillCode = '' THEN '空' ELSE BillCode END as BillCode 
	                            FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                                AND IsUsed = 0 AND IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0
                            END
                            ELSE
                            BEGIN
	                            SELECT DISTINCT CASE WHEN BillCode = '' THEN '空' ELSE BillCode END as BillCode 
	                            FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                                AND  IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0
                            END";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNum", SqlDbType.VarChar, 40, billNum);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // A single blank code collapses to an empty string. Two or more codes, or one real
                // code, are serialized with Data2Json, placeholder included.
                if (dt.Rows.Count == 1 && PublicFuction.CNullToStr(dt.Rows[0]["BillCode"]).Equals("空"))
                {
                    result = "";
                }
                else
                {
                    result = PublicFunction.Data2Json(dt);
                }
            }
            return result;
        }

        /// <summary>
        /// Lists the distinct codes for a number and type that are still unused, unchecked, not
        /// destroyed and not changed. Unlike GetBillCode there is no serial-rule branch, and a
        /// blank code comes back as an empty string rather than the placeholder.
        /// </summary>
        public List<string> GetBillCodeList(string billNum, string billType)
        {
            List<string> result = new List<string>();
            string sql = @"SELECT DISTINCT BillCode FROM dbo.Bill_BillUsed  with (nolock) WHERE BillNum = @BillNum AND BillType = @BillType
                            AND IsUsed = 0 AND IsCheck = 0 AND IsDestroy = 0 AND IsChange = 0";
            DataTable dt = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@BillNum", SqlDbType.VarChar, 40, billNum);
            pl.addParameter("@BillType", SqlDbType.VarChar, 10, billType);
            DataSource.Query(sql, pl, dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    result.Add(PublicFuction.CNullToStr(dt.Rows[i][0]));
                }
            }
            return result;
        }
        /// <summary>
        /// 判断是否已日结
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <returns></returns>
        public string IsBillDayClosed(string BillType, string BillNum, string BillCode)
        {
            // Returns the procedure's first cell, or on any failure the exception text in its
            // place, so callers cannot tell an error message from a real answer by type.
            string result = string.Empty;
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                // BillNum is capped at 20 characters here, half of the 40 used by CheckBillNum.
                pl.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                pl.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                // The user comes from SystemUsers.UserID.
                pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Bill_IsDayClosing", pl, dt);
                // A negative code is thrown with its Summary and caught just below.
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                // No row leaves the result empty.
                if (dt.Rows.Count > 0)
                {
                    result = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception e)
            {
                // The message becomes the return value; nothing is rethrown or logged.
                result = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断是否已日结【多票据识别】
        /// </summary>
        /// <param name="BillType"></param>
        /// <param name="BillNum"></param>
        /// <param name="BillCode"></param>
        /// <returns></returns>
        public string IsBillDayClosed(string BillType, string BillNum, string BillCode, string HouseID)
        {
            // Same check with HouseID added to the procedure's inputs.
            string result = string.Empty;
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@BillType", SqlDbType.VarChar, 20, BillType);
                pl.addParameter("@BillNum", SqlDbType.VarChar, 20, BillNum);
                pl.addParameter("@BillCode", SqlDbType.VarChar, 50, BillCode);
                // HouseID goes through CNullToStr and is sent without a length cap.
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
                pl.addParameter("@UserID", SqlDbType.Int, 0, SystemUsers.UserID);
                DataTable dt = new DataTable();
                ReturnCode rc = DataSource.RunProc("Charge_Bill_IsDayClosing", pl, dt);
                if (rc.Code < 0)
                {
                    throw new Exception(rc.Summary);
                }
                if (dt.Rows.Count > 0)
                {
                    result = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception e)
            {
                result = e.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断可以支付宝当面缴款
        /// </summary>
        /// <returns></returns>
        public bool CanAlipayCharge()
        {
            // False unless a role of the current user holds this menu right.
            bool result = false;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200530' AND RoleID IN(\r\n");
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser  with (nolock) WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt.Rows.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 查询收费方式
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetPayBankInfo(string houseArray, string precinctList, int IsDistinct = 0)
        {
            // Returns an empty table without querying when both houseArray and precinctList are
            // empty.
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";

            // houseArray wins when both are given; precinctList is used only when houseArray is
            // empty.
            if (!string.IsNullOrEmpty(houseArray))
            {
                // Both ID lists go through ToIdList before being spliced into IN(...). The
                // distinct precincts of the given houses go into #TempPrecint, which the next
                // select filters by.
                sql = sql + "select DISTINCT PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // IsDistinct 1 collapses payment methods with the same text and name across
                // precincts into one row, keeping the largest fatherParamTypeID and ID, and has no
                // ORDER BY. Any other value lists every row in OrderId order.
                if (IsDistinct == 1)
                {
                    sql += "select ParamValueName Label,convert(varchar(1000),ParamText) Value,max(fatherParamTypeID) as fatherParamTypeID,max(ID) as ParamValueID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) group by convert(varchar(1000),ParamText),ParamValueName ";
                }
                else
                {
                    sql += "select ParamValueName Label,ParamText Value,fatherParamTypeID,ID ParamValueID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) ORDER BY OrderId ";
                }
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // The same two result shapes apply when filtering by precinct IDs directly.
                if (IsDistinct == 1)
                {
                    sql = "select ParamValueName Label,convert(varchar(1000),ParamText) Value,max(fatherParamTypeID) as fatherParamTypeID,max(ID) as ParamValueID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") group by convert(varchar(1000),ParamText),ParamValueName  ";
                }
                else
                {
                    sql = "select ParamValueName Label,ParamText Value,fatherParamTypeID,ID ParamValueID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") ORDER BY OrderId ";
                }
                DataSource.Query(sql, null, dt);
            }

            return dt;
        }
        /// <summary>
        /// 查询收费方式新添加参数
        /// </summary>
        /// <param name="houseArray"></param>
        /// <param name="precinctList"></param>
        /// <param name="fatherParamTypeID"></param>
        /// <returns></returns>
        public System.Data.DataTable GetPayBankInfo(string houseArray, string precinctList, string fatherParamTypeID)
        {
            // Tries methods under the given parent IDs first and falls back to methods with no
            // parent.
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";
            if (!string.IsNullOrEmpty(houseArray))
            {
                sql = sql + "select DISTINCT  PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // The parent IDs also pass through ToIdList, so non-numeric entries are dropped
                // and an empty list becomes NULL, which matches nothing.
                sql = sql + "select ParamValueName Label,ParamText Value,ID ParamValueID,fatherParamTypeID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) AND (fatherParamTypeID in (" + ToIdList(fatherParamTypeID) + ")) ORDER BY OrderId ";
                DataSource.Query(sql, null, dt);
                // No match under the given parents reruns the query for methods whose
                // fatherParamTypeID is null or 0.
                if (dt.Rows.Count == 0)
                {
                    // The fallback batch repeats the temp-table step with the same house list.
                    sql = "select DISTINCT  PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                    sql += "select ParamValueName Label,ParamText Value,ID ParamValueID,fatherParamTypeID from System_ParamValue  with (nolock) where ParamTypeID = '25051530' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) AND (fatherParamTypeID is null or fatherParamTypeID =0) ORDER BY OrderId ";
                    DataSource.Query(sql, null, dt);
                }
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                sql = "select ParamValueName Label,ParamText Value,ID ParamValueID,fatherParamTypeID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") AND (fatherParamTypeID in (" + ToIdList(fatherParamTypeID) + "))  ORDER BY OrderId ";
                DataSource.Query(sql, null, dt);
                // The same fallback applies on the precinct-list path.
                if (dt.Rows.Count == 0)
                {
                    sql = "select ParamValueName Label,ParamText Value,ID ParamValueID,fatherParamTypeID from System_ParamValue with (nolock)  where ParamTypeID = '25051530' and PrecinctID in(" + ToIdList(precinctList) + ") AND (fatherParamTypeID is null or fatherParamTypeID =0 )  ORDER BY OrderId ";
                    DataSource.Query(sql, null, dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// 查询POS机绑定情况
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetPosInfo(string houseArray, string precinctList)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";

            if (!string.IsNullOrEmpty(houseArray))
            {
                // The precinct comes from each house's AncestorID, not its PrecinctID column. The
                // first character is dropped, the house's own ID is appended, and
                // Get_StrArrayStrOfIndex takes element 2 of the '|'-separated result. For
                // AncestorID '|1|5|' and ID 9, the string built is '1|5|9'.
                sql = sql + "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // This select returns the ParamValueID column, not the row ID the payment-method
                // lookups return.
                sql += "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue  with (nolock) where ParamTypeID = '25051550' AND PrecinctID IN(SELECT PrecinctID FROM #TempPrecint) ORDER BY OrderId ";
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // The precinct-list path filters directly, with no temp table.
                sql = "select ParamValueName Label,ParamText Value,ParamValueID from System_ParamValue with (nolock)  where ParamTypeID = '25051550' and PrecinctID in(" + ToIdList(precinctList) + ") ORDER BY OrderId ";
                DataSource.Query(sql, null, dt);
            }

            return dt;
        }

        /// <summary>
        /// 判断可以修改访问税额的权限
        /// </summary>
        /// <returns></returns>
        public bool CanModifyTax()
        {
            // False unless one of the user's roles holds this menu right.
            bool Result = false;
            System.Text.StringBuilder SqlStr = new System.Text.StringBuilder();
            SqlStr.Append("SELECT 1 FROM dbo.System_RoleRight  with (nolock) WHERE MenuID = '3035200535' AND RoleID IN(\r\n");
            SqlStr.AppendFormat("SELECT RoleID FROM dbo.System_RoleUser with (nolock)  WHERE UserID = {0}\r\n", SystemUsers.UserID);
            SqlStr.Append(")\r\n");
            System.Data.DataTable Dt = new System.Data.DataTable();
            DataSource.Query(SqlStr.ToString(), null, Dt);
            if (Dt.Rows.Count > 0)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// 保存至预存款余额明细（默认调用了收款和退款接口）
        /// </summary>
        /// <param name="CustomerID">客户ID</param>
        /// <param name="HouseID">房间ID</param>
        /// <param name="ChargeItemID">收费项目ID</param>
        /// <param name="SquareTypeID">费用项目</param>
        /// <param name="SubjectCode">科目代码</param>
        /// <param name="OccurBalance">本次发生额</param>
        /// <param name="Prefix">前缀</param>
        /// <param name="Number">中间数字</param>
        /// <param name="Postfix">后缀</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="Remark">备注</param>
        /// <param name="OperatorDate">充值日期</param>
        public long SaveBalance(string CustomerID, string HouseID, string ChargeItemID, string SquareTypeID, string SubjectCode
            , decimal OccurBalance, string Prefix, string Number, string Postfix, string UserID, string Remark, string OperatorDate, string CalcStartDate, string CalcEndDate, long DepositDetailID)
        {
            // Stays 0 unless the script selects an ID; a run that ends in ERROR_HANDLER selects
            // nothing.
            long rid = 0;
            string BillUsedID = string.Empty;
            string BillInfoID = string.Empty;
            string BillDetailID = string.Empty;

            // No bill lookup and no sign flip here: the amount keeps the sign the caller gives,
            // whatever the subject code. Only 300135 still switches the row to IsEnterAccount 0.
            string PrintBillFlag = "1";
            if (SubjectCode.Equals("300135"))
                PrintBillFlag = "0";

            // Only the empty string is replaced by today's date.
            if (OperatorDate == "")
            {
                OperatorDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            ParameterList Pal = new ParameterList();
            Pal.addParameter("@CustomerID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CustomerID));
            Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(HouseID));
            Pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ChargeItemID));
            Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SubjectCode));
            Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(SquareTypeID));
            Pal.addParameter("@UserID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(UserID));
            Pal.addParameter("@Prefix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Prefix));
            Pal.addParameter("@Number", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Number));
            Pal.addParameter("@Postfix", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Postfix));
            Pal.addParameter("@Remark", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Remark));
            Pal.addParameter("@OperatorDateStr", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(OperatorDate));
            Pal.addParameter("@CalcStartDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcStartDate));
            // Empty calculation dates are turned into NULL by the script's CASE expressions before
            // the insert.
            Pal.addParameter("@CalcEndDate", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(CalcEndDate));

            // Only the declarations are used: this overload has no PayBankValueID, so both bank
            // columns are inserted as NULL.
            string GetBankInfo = "DECLARE @PayBankName VARCHAR(1000),@PayBankNo VARCHAR(1000) \r\n";

            // Reads only CW_Code from the house row, then follows the same date, closing-day,
            // balance and tax steps as the other overloads. The tax function gets empty bill type,
            // code and number, and the insert stores empty BillType, BillNum and BillCode.
            String SqlCob = @"begin transaction 
 DECLARE @CW_CodeName VARCHAR(1000)  select @CW_CodeName=CW_Code  from CRM_HouseInfo with (nolock) where ID = @HouseID" +
 @" declare @OperatorDate datetime  
set @OperatorDate = getdate() 
declare @OperatorDate2 datetime  
DECLARE @TaxRate DECIMAL(18,2)		--税率 
DECLARE @TaxAmount DECIMAL(18,4)	    --税额 
DECLARE @NotTaxAmount DECIMAL(18,4)	--不含税金额 
set @OperatorDate2 = convert(datetime,@OperatorDateStr)" + "  \r\n" +
 "if(convert(varchar(8),@OperatorDate2,112) < convert(varchar(8),@OperatorDate,112)) \r\n" +
 "begin \r\n" +
 "    set @OperatorDate = @OperatorDate2  \r\n" +
 "end  \r\n" +
 "declare @DailyClosingHour int --日结时间 \r\n" +
 "declare @DailyClosingDay varchar(10) --日结日期 \r\n" +
 "select @DailyClosingHour = ParamValue from System_ParamValue with (nolock)  where ParamTypeID='10000000' and paramValueID = '91' \r\n" +
 "if (@DailyClosingHour = 0 or @DailyClosingHour is null or @DailyClosingHour > 24 or @DailyClosingHour < 0) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingHour = 24 \r\n" +
 "end \r\n" +
 "if(convert(int,convert(varchar(2),getdate(),114)) < @DailyClosingHour) \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),@OperatorDate,120) \r\n" +
 "end \r\n" +
 "else \r\n" +
 "begin \r\n" +
 "     set @DailyClosingDay = convert(varchar(10),dateadd(d,1,@OperatorDate),120) \r\n" +
 "end \r\n" +
 "--前余额\r\n" +
 "declare @BeforeBalance decimal(14,2)\r\n" +
 "select @BeforeBalance = Balance + FrozenHangSum from Wygl_Charge_PrePayment with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID" +
 "\r\n--插入\r\nSELECT @TaxRate=TaxRate,@TaxAmount=TaxAmount,@NotTaxAmount=NotTaxAmount FROM F_GetTaxAmount(" +
 "@ChargeItemID," + OccurBalance + ",'','','',@HouseID)\r\n" +
 "insert into Wygl_Charge_PrePaymentDetail (CustomerID, HouseID, ChargeItemID, SubjectCode, SquareTypeID, BeforeBalance, OccurBalance, AfterBalance, UserID, Prefix, Number, Postfix,IsEnterAccount,DailyClosingDay,OperatorDate,BillType,BillNum,Remark,BillCode,TaxRate,TaxAmount,NotTaxAmount,PayBankName,PayBankNo,CalcStartDate,CalcEndDate,DepositDetailID,CW_Code)\r\n" +
 "values (@CustomerID, @HouseID,@ChargeItemID, @SubjectCode, @SquareTypeID, isnull(@BeforeBalance,0), " + OccurBalance + ", isnull(@BeforeBalance,0) + " + OccurBalance + ", @UserID,@Prefix,@Number,@Postfix," + PrintBillFlag + ",@DailyClosingDay,@OperatorDate,'','',@Remark,'',@TaxRate,@TaxAmount,@NotTaxAmount,@PayBankName,@PayBankNo,case when @CalcStartDate='' then null else @CalcStartDate end,case when @CalcEndDate='' then null else @CalcEndDate end," + DepositDetailID + @",@CW_CodeName)" +
 @"
if @@error <> 0 goto ERROR_HANDLER 
declare @BusinessID bigint
select @BusinessID = SCOPE_IDENTITY()
--更新
declare @AddSum decimal(14,2)
declare @SubtractSum decimal(14,2)
declare @Balance decimal(14,2)
select @AddSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance > 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @SubtractSum = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and OccurBalance < 0 and isnull(IsCanceled,0) <> 1 and IsEnterAccount = 1
select @Balance = isnull(sum(OccurBalance),0) from Wygl_Charge_PrePaymentDetail with (nolock)  where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and isnull(IsCanceled,0) <> 1 and IsEnterAccount =1 
if (exists(select Balance from Wygl_Charge_PrePayment  with (nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID))
	begin
		update 	Wygl_Charge_PrePayment set AddSum = isnull(@AddSum,0), SubtractSum = isnull(@SubtractSum,0), Balance = isnull(@Balance,0) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set FrozenHangSum =FrozenHangSum+" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
else
	begin
		insert into Wygl_Charge_PrePayment (CustomerID, HouseID, ChargeItemID, AddSum, SubtractSum, Balance) values (@CustomerID, @HouseID, @ChargeItemID, isnull(@AddSum,0), isnull(@SubtractSum,0), isnull(@Balance,0))
     if @@error <> 0 goto ERROR_HANDLER 
 if (" + PrintBillFlag + @"=0)  	begin
	update 	Wygl_Charge_PrePayment set AddSum =" + OccurBalance + ",FrozenHangSum=" + OccurBalance + @" where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID
 if @@error <> 0 goto ERROR_HANDLER 
	end
	end
";
            // The guard also selects a BusinessID. It selects -1 after rolling back a run that
            // would leave Balance negative, and otherwise the new detail row's ID before the
            // commit. For example, a balance of 40 and an amount of -50 yield -1.
            string strUsedDetail = @" if (" + OccurBalance + @"<0) and exists(select 1 from Wygl_Charge_PrePayment with(nolock) where isnull(IsDevelopers,0)=0 and CustomerID = @CustomerID and HouseID = @HouseID and ChargeItemID = @ChargeItemID and Balance<0 )" +
  @"
	begin
 ROLLBACK TRANSACTION 
 select -1  as BusinessID 
 return 
	end
	Select @BusinessID as BusinessID 
";

            SqlCob += strUsedDetail;
            SqlCob += @"commit transaction 
";
            SqlCob += @"return 
";
            SqlCob += @"ERROR_HANDLER: 
";
            SqlCob += @"	ROLLBACK TRANSACTION 
";
            DataTable dt = new DataTable();
            // Query rather than Execute, so the selected BusinessID comes back as the first cell
            // of dt.
            ReturnCode RC = DataSource.Query(GetBankInfo + SqlCob, Pal, dt);
            // 0 or below counts as failure, as in the other overloads.
            if (RC.Code <= 0)
            {
                throw new Exception(RC.Summary);
            }
            if (dt.Rows.Count > 0)
            {
                // -1 is the guard's marker, turned into the message that the prepayment balance
                // would go negative.
                if (PublicFuction.CNullToInt64(dt.Rows[0][0]) == -1)
                {
                    throw new Exception("该操作将导致预收款余额为负,不允许操作");
                }
                else
                {
                    // Any other value is the ID of the inserted detail row.
                    rid = PublicFuction.CNullToInt64(dt.Rows[0][0]);
                }
            }
            return rid;
        }

        /// <summary>
        /// 查询房产财务编码
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetHouseCW_Code(string houseArray, string precinctList)
        {
            // Returns an empty table without querying when both lists are empty.
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";

            if (!string.IsNullOrEmpty(houseArray))
            {
                // Precincts are derived from AncestorID as in GetPosInfo; their own house rows
                // then supply the finance codes and names.
                sql = sql + "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                // CompanyCode and CompanyName are always empty literals; only the columns ending
                // in 2 carry company data.
                sql += "select CW_Code,CW_Code2,CW_Name,CW_Name2,CompanyCode2,CompanyName2, '' CompanyCode,'' CompanyName from CRM_HouseInfo  with (nolock) where ID IN(SELECT PrecinctID FROM #TempPrecint)  ";
                DataSource.Query(sql, null, dt);
            }
            else if (!string.IsNullOrEmpty(precinctList))
            {
                // With precinct IDs, the rows are read directly by ID.
                sql = "select CW_Code,CW_Code2,CW_Name,CW_Name2,CompanyCode2,CompanyName2, '' CompanyCode,'' CompanyName  from CRM_HouseInfo  with (nolock) where ID in(" + ToIdList(precinctList) + ")  ";
                DataSource.Query(sql, null, dt);
            }

            return dt;
        }

        /// <summary>
        /// Returns the first precinct row's IsDataSyncToCW for the given houses, or 0 when
        /// houseArray is empty or nothing matches. When the houses span several precincts, no ORDER
        /// BY fixes which row comes first.
        /// </summary>
        public int GetIsDataSyncToCW(string houseArray)
        {
            int result = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";

            if (!string.IsNullOrEmpty(houseArray))
            {
                sql = sql + "select DISTINCT dbo.Get_StrArrayStrOfIndex(substring(AncestorID,2,len(AncestorID)-1)+convert(varchar(10),ID),'|',2) AS PrecinctID INTO #TempPrecint FROM CRM_HouseInfo WITH(NOLOCK) where ID IN(" + ToIdList(houseArray) + ") \r\n";
                sql += "select IsDataSyncToCW from CRM_HouseInfo  with (nolock) where ID IN(SELECT PrecinctID FROM #TempPrecint)  ";
                DataSource.Query(sql, null, dt);
            }

            if (dt.Rows.Count > 0)
            {
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }
            return result;
        }

        /// <summary>
        /// 获取收费项目是否是上级付款
        /// </summary>
        /// <param name="chargeitemID"></param>
        /// <returns></returns>
        public int GetChargeItemAccountKind(string chargeitemID)
        {
            // 0 when the ID is empty or no item matches.
            int result = 0;
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "";

            if (!string.IsNullOrEmpty(chargeitemID))
            {
                // The item ID is bound as a parameter rather than spliced into the text.
                sql = "select ChargeItemAccountKind from Wygl_Charge_ChargeItem  with (nolock) where ID = @ChargeItemID";
                ParameterList pal = new ParameterList();
                pal.addParameter("@ChargeItemID", SqlDbType.VarChar, 20, chargeitemID);
                DataSource.Query(sql, pal, dt);
            }

            if (dt.Rows.Count > 0)
            {
                // Reads the first row's value through CNullToInt.
                result = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return result;
        }

        /// <summary>
        /// 查询预存款缴费方式
        /// </summary>
        /// <returns></returns>
        public DataTable GetPayModelSelect()
        {
            DataTable Dt = new DataTable();
            try
            {
                // Lists the values of this parameter type except the one whose value is '0', in
                // OrderId order.
                string Sql = @" select ParamValue,ParamValueName from System_ParamValue WITH(NOLOCK) where ParamTypeID = '30350002'  and ParamValue not in ('0') order by OrderId";
                DataSource.Query(Sql, null, Dt);
                if (Dt == null)
                {
                    throw new Exception();
                }
                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面（传入页码大小的统一接口）
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeID"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="StartPaid"></param>
        /// <param name="EndPaid"></param>
        /// <param name="CheckFlag"></param>
        /// <param name="CustomerName"></param>
        /// <param name="HouseName"></param>
        /// <param name="AutoID"></param>
        /// <param name="CardID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="IsOut"></param>
        /// <param name="OperUserID"></param>
        /// <param name="OperUserName"></param>
        /// <param name="BeginBillNum"></param>
        /// <param name="EndBillNum"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="IsCanceled"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurPage"></param>
        /// <param name="Total"></param>
        /// <param name="SumType"></param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode, string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, string IsCanceled, int PageSize, int CurPage, out int Total, int SumType = 0)
        {
            // Paged history with an IsCanceled filter and an optional SumType, returning page rows
            // and total like the other paged overloads.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 200, SquareTypeID);
                // IsCanceled is passed as text of up to 50 characters.
                Pal.addParameter("@IsCanceled", SqlDbType.VarChar, 50, IsCanceled);

                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);
                // SumType defaults to 0 in the signature and is sent as Int.
                Pal.addParameter("@SumType", SqlDbType.Int, 0, PublicFuction.CNullToInt(SumType));


                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // Total is read from table 1, as in the other paged overloads.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);

                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 绑定缴款记录界面（传入页码大小的统一接口）
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeID"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="StartPaid"></param>
        /// <param name="EndPaid"></param>
        /// <param name="CheckFlag"></param>
        /// <param name="CustomerName"></param>
        /// <param name="HouseName"></param>
        /// <param name="AutoID"></param>
        /// <param name="CardID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="IsOut"></param>
        /// <param name="OperUserID"></param>
        /// <param name="OperUserName"></param>
        /// <param name="BeginBillNum"></param>
        /// <param name="EndBillNum"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="PageSize"></param>
        /// <param name="CurPage"></param>
        /// <param name="Total"></param>
        /// <param name="SumType"></param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode, string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PayType, int PageSize, int CurPage, out int Total, int SumType = 0)
        {
            // Same as the IsCanceled overload but with a numeric PayType; calls pick one or the
            // other by whether the twenty-first argument is a string or an int.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 200, SquareTypeID);
                // PayType is already an int; CNullToInt leaves it as is.
                Pal.addParameter("@PayType", SqlDbType.Int, 0, PublicFuction.CNullToInt(PayType));

                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);
                Pal.addParameter("@SumType", SqlDbType.Int, 0, SumType);


                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // Same page-and-total layout.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);

                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }



        /// <summary>
        /// 绑定缴款记录界面（传入页码大小的统一接口）
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItem"></param>
        /// <param name="ChargeID"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="StartPaid"></param>
        /// <param name="EndPaid"></param>
        /// <param name="CheckFlag"></param>
        /// <param name="CustomerName"></param>
        /// <param name="HouseName"></param>
        /// <param name="AutoID"></param>
        /// <param name="CardID"></param>
        /// <param name="SubjectCode"></param>
        /// <param name="IsOut"></param>
        /// <param name="OperUserID"></param>
        /// <param name="OperUserName"></param>
        /// <param name="BeginBillNum"></param>
        /// <param name="EndBillNum"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="PayType"></param>
        /// <param name="IsOrderByDate">1 accountDate负责排序 | 0 ID负责排序</param>
        /// <param name="PageSize"></param>
        /// <param name="CurPage"></param>
        /// <param name="Total"></param>
        /// <param name="PageCountDt">合计数datatable</param>
        /// <param name="CountDt">所有页汇总数Dt</param>
        /// <returns></returns>
        public DataTable BindChargePaid(string CustomerID, string HouseID, string ChargeItem, string ChargeID, string StartDate, string EndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string AutoID, string CardID, string SubjectCode, string IsOut, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PayType, int IsOrderByDate, int PageSize, int CurPage, out int Total, out DataTable PageCountDt, out DataTable CountDt, int SumType = 0, int IsHistoryChecked = 0)
        {
            // The fullest history query: besides the page and the total, it returns the page
            // subtotals and the all-page totals as out tables.
            DataSet Dt = new DataSet();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 0, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                Pal.addParameter("@ChargeID", SqlDbType.VarChar, 20, ChargeID);
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 20, StartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 20, EndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@AutoID", SqlDbType.VarChar, 50, AutoID);//预存款号
                Pal.addParameter("@SubjectCode", SqlDbType.VarChar, 50, SubjectCode);
                Pal.addParameter("@SatelliteCardID", SqlDbType.VarChar, 50, CardID);//ChargePosID
                Pal.addParameter("@IsOut", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOut));
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 200, SquareTypeID);
                Pal.addParameter("@PayType", SqlDbType.Int, 0, PublicFuction.CNullToInt(PayType));
                Pal.addParameter("@SumType", SqlDbType.Int, 0, PublicFuction.CNullToInt(SumType));//收款金额收到确认方式
                Pal.addParameter("@IsOrderByDate", SqlDbType.Int, 0, PublicFuction.CNullToInt(IsOrderByDate));

                Pal.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
                Pal.addParameter("@CurPage", SqlDbType.Int, 0, CurPage);
                // MenuID is fixed to '30352005' for every call of this overload.
                Pal.addParameter("@MenuID", SqlDbType.VarChar, 20, "30352005");

                // IsHistoryChecked is sent as given and defaults to 0.
                Pal.addParameter("@IsHistoryChecked", SqlDbType.Int, 0, IsHistoryChecked);//是否历史交账
                 

                DataSource.RunProc("Charge_Calc_BindChargePaymentList", Pal, Dt);

                Pal.clareParameters();
                if (Dt == null)
                {
                    throw new Exception();
                }
                // This overload needs at least four result tables; a procedure returning fewer
                // makes Tables[2] or Tables[3] throw, and the catch rewraps the message.
                Total = PublicFuction.CNullToInt(Dt.Tables[1].Rows[0][0]);
                // The out tables are references into the same DataSet as the returned page.
                PageCountDt = Dt.Tables[2];
                CountDt = Dt.Tables[3];
                return Dt.Tables[0];
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// 补交款冲销
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="HouseID"></param>
        /// <param name="ChargeItem"></param>
        /// <param name="CalcStartDate"></param>
        /// <param name="CalcEndDate"></param>
        /// <param name="StartPaid"></param>
        /// <param name="EndPaid"></param>
        /// <param name="CheckFlag"></param>
        /// <param name="CustomerName"></param>
        /// <param name="HouseName"></param>
        /// <param name="OperUserID"></param>
        /// <param name="OperUserName"></param>
        /// <param name="BeginBillNum"></param>
        /// <param name="EndBillNum"></param>
        /// <param name="SquareTypeID"></param>
        /// <param name="PayType"></param>
        /// <returns></returns>
        public DataTable PatchCancel(string CustomerID, string HouseID, string ChargeItem, string CalcStartDate, string CalcEndDate, string StartPaid, string EndPaid, string CheckFlag, string CustomerName, string HouseName, string OperUserID, string OperUserName, string BeginBillNum, string EndBillNum, string SquareTypeID, int PayType)
        {
            // Sends the filters and a fresh batch ID to Charge_Calc_ChargePaymentPatchCancel and
            // returns the table it fills.
            DataTable Dt = new DataTable();
            try
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@CustomerID", SqlDbType.VarChar, 20, CustomerID);
                Pal.addParameter("@HouseID", SqlDbType.VarChar, 20, HouseID);
                Pal.addParameter("@ChargeItem", SqlDbType.VarChar, 20, ChargeItem);
                // The calculation dates are sent as @StartDate and @EndDate, each capped at 10
                // characters.
                Pal.addParameter("@StartDate", SqlDbType.VarChar, 10, CalcStartDate);
                Pal.addParameter("@EndDate", SqlDbType.VarChar, 10, CalcEndDate);
                Pal.addParameter("@StartPaid", SqlDbType.VarChar, 20, StartPaid);
                Pal.addParameter("@EndPaid", SqlDbType.VarChar, 20, EndPaid);
                Pal.addParameter("@CheckFlag", SqlDbType.VarChar, 20, CheckFlag);
                Pal.addParameter("@UserID", SqlDbType.VarChar, 20, HttpContext.Current.Session["UserID"].ToString());

                Pal.addParameter("@CustomerName", SqlDbType.VarChar, 200, CustomerName);
                Pal.addParameter("@HouseName", SqlDbType.VarChar, 200, HouseName);
                Pal.addParameter("@OperUserID", SqlDbType.Int, 0, PublicFuction.CNullToInt(OperUserID));
                Pal.addParameter("@OperUserName", SqlDbType.NVarChar, 100, PublicFuction.CNullToStr(OperUserName));
                Pal.addParameter("@BeginBillNum", SqlDbType.VarChar, 50, BeginBillNum);
                Pal.addParameter("@EndBillNum", SqlDbType.VarChar, 50, EndBillNum);
                Pal.addParameter("@SquareTypeID", SqlDbType.VarChar, 50, SquareTypeID);
                Pal.addParameter("@PayType", SqlDbType.Int, 0, PublicFuction.CNullToInt(PayType));
                // Each call generates a new batch ID from GuidTo16String.
                Pal.addParameter("@BatchID", SqlDbType.VarChar, 100, GuidTo16String());
                // The return code is not read; only exceptions abort the call.
                DataSource.RunProc("Charge_Calc_ChargePaymentPatchCancel", Pal, Dt);
                Pal.clareParameters();

                return Dt;
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }

        /// <summary>
        /// guid转16进制
        /// </summary>
        /// <returns></returns>
        private string GuidTo16String()
        {
            // Starts at 1 so the running product begins neutral.
            long i = 1;
            // Multiplies the GUID's 16 bytes, each plus one so a zero byte cannot zero the
            // product. The long overflows quickly and wraps under C#'s default unchecked
            // arithmetic, so the result is a mixed 64-bit value rather than a true product.
            foreach (byte b in Guid.NewGuid().ToByteArray()) i *= ((int)b + 1);
            // Subtracts the current tick count and formats the 64-bit result as lowercase hex
            // without padding. A negative difference prints in two's-complement form; for example,
            // -1 gives ffffffffffffffff.
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为数字列表
        /// </summary>
        /// <param name="list">逗号分隔的ID串</param>
        /// <returns></returns>
        private static string ToIdList(string list)
        {
            // Collects only the entries that parse as whole numbers.
            List<string> ids = new List<string>();
            // A null list is treated as empty, giving one empty entry that fails to parse.
            foreach (string item in (list ?? string.Empty).Split(','))
            {
                long id;
                // Each entry is trimmed and must parse as a long with the invariant culture: ' 12'
                // and '7' are kept, while 'abc' and '3.5' are dropped. Integer style also allows a
                // leading sign, so '-4' is kept.
                if (long.TryParse(item.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id))
                {
                    // Reformatted with the invariant culture, so only digits and a possible minus
                    // sign reach the SQL.
                    ids.Add(id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            // With no valid entry the result is NULL, so IN(NULL) matches no rows rather than
            // leaving empty parentheses. For example, '1, x,2' gives '1,2'.
            return ids.Count > 0 ? string.Join(",", ids) : "NULL";
        }

        /// <summary>
        /// 从刷卡的返回值中获取用对应房号收取POS金额
        /// </summary>
        /// <param name="info">刷卡的返回值</param>
        /// <returns>房间ID</returns>
        public string SavePosInfo(Hashtable info, decimal balance, string posType, string requestStr, long oldPosID, long NewHouseID)
        {
            // Empty unless the procedure returns a row or an exception is caught.
            string result = string.Empty;
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@PosID", SqlDbType.BigInt, 0, oldPosID);
                pl.addParameter("@ChargePaid", SqlDbType.Decimal, 0, balance);
                // Each POS field is read from the hashtable by key; a missing key yields null, and
                // all of these go with size 0.
                pl.addParameter("@ReturnCode", SqlDbType.VarChar, 0, info["ReturnCode"]);
                pl.addParameter("@BankNo", SqlDbType.VarChar, 0, info["BankNo"]);
                pl.addParameter("@CardNo", SqlDbType.VarChar, 0, info["CardNo"]);
                pl.addParameter("@TraceNo", SqlDbType.VarChar, 0, info["TraceNo"]);
                pl.addParameter("@AmountOut", SqlDbType.VarChar, 0, info["AmountOut"]);
                pl.addParameter("@RespChin", SqlDbType.VarChar, 0, info["RespChin"]);
                pl.addParameter("@MerchantNo", SqlDbType.VarChar, 0, info["MerchantNo"]);
                pl.addParameter("@TerminalNo", SqlDbType.VarChar, 0, info["TerminalNo"]);
                pl.addParameter("@BatchNo", SqlDbType.VarChar, 0, info["BatchNo"]);
                pl.addParameter("@TradeDate", SqlDbType.VarChar, 0, info["TradeDate"]);
                pl.addParameter("@TradeTime", SqlDbType.VarChar, 0, info["TradeTime"]);
                pl.addParameter("@TradeRef", SqlDbType.VarChar, 0, info["TradeRef"]);
                pl.addParameter("@AuthCode", SqlDbType.VarChar, 0, info["AuthCode"]);
                pl.addParameter("@SetDate", SqlDbType.VarChar, 0, info["SetDate"]);
                pl.addParameter("@LRCOut", SqlDbType.VarChar, 0, info["LRCOut"]);
                pl.addParameter("@OrderID", SqlDbType.VarChar, 0, info["OrderID"]);
                pl.addParameter("@HouseID", SqlDbType.VarChar, 0, info["HouseID"]);
                pl.addParameter("@PosType", SqlDbType.VarChar, 0, posType);
                pl.addParameter("@RequestStr", SqlDbType.VarChar, 0, requestStr);
                pl.addParameter("@NewHouseID", SqlDbType.BigInt, 0, NewHouseID);
                // The operator comes from SystemUsers.UserID.
                pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
                // PayType and UniquePosID come from the same hashtable, capped at 10 and 50
                // characters.
                pl.addParameter("@PayType", SqlDbType.VarChar, 10, info["PayType"]);
                pl.addParameter("@UniquePosID", SqlDbType.VarChar, 50, info["UniquePosID"]);//多银行通道ID

                DataTable dt = new DataTable();
                // The return code is not checked; the outcome is read from the returned row.
                ReturnCode rc = DataSource.RunProc("Charge_Update_ChargePaymentByPos", pl, dt);
                if (dt.Rows.Count > 0)
                {
                    // Success is reported as 'PosID|SquareTypeID' from the first row, for example
                    // '1532|7'.
                    result = PublicFuction.CNullToStr(dt.Rows[0]["PosID"]) + "|" + PublicFuction.CNullToStr(dt.Rows[0]["SquareTypeID"]);
                }
            }
            catch (Exception ex)
            {
                // Failures become '-1|' plus the message, so callers split on '|' in both cases
                // and test the first part for -1.
                result = "-1|" + ex.Message;
            }

            return result;
        }

        public DataTable GetPosInfoByID(long oldPosID)
        {
            string result = string.Empty;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Action",SqlDbType.Int,0,3);
            pl.addParameter("@PosID", SqlDbType.BigInt, 0, oldPosID);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Charge_Update_ChargePaymentByPos", pl, dt);
            return dt;
        }

        /// <summary>
        /// Requests a member record by mobile number over HTTP and returns its point balance. It
        /// returns -1 when the request, the JSON or the first record fails.
        /// </summary>
        public int TalmerexGetMem(string postUrl, string mobile)
        {
            // -1 marks every failure path.
            int point = -1;
            Mem mem = new Mem();
            try
            {
                
                // Method name and mobile number travel in the query string appended to postUrl.
                string postData = postUrl + "?Method=GetMem&MemMobile=" + mobile;//采用2.5的会员卡请求方式

                // Request and response are both written to the operation log.
                new SystemOperationLog().add("星河广场会员系统获取积分请求：" + postData);
                string result = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("", postData);
                new SystemOperationLog().add("星河广场会员系统获取积分返回：" + result);
                // The response JSON is mapped onto Mem; only vdata[0].MemPoint is used.
                mem = Newtonsoft.Json.JsonConvert.DeserializeObject<Mem>(result);

                // An empty or missing vdata array throws here and, like any other exception in
                // this block, is swallowed, leaving -1.
                if (mem.vdata[0] != null)
                {
                    // CNullToInt converts the point value from whatever type the JSON gave.
                    point = PublicFuction.CNullToInt(mem.vdata[0].MemPoint);
                }
            }
            catch (Exception ex)
            {

            }

            return point;
        }

        /// <summary>
        /// Sends a point change for a mobile number over HTTP. Request and response are logged, and
        /// every exception is swallowed, so callers get no sign of failure.
        /// </summary>
        public void TalmerexMemPointChange(string postUrl, string mobile, int pointNumber)
        {
            try
            {
                
                // pointNumber is appended as a plain integer.
                string postData = postUrl + "?Method=MemPointChange&MemMobile=" + mobile + "&pointNumber=" + pointNumber;//采用2.5.的会员卡请求方式

                new SystemOperationLog().add("星河广场会员系统积分变动接口请求：" + postData);
                string result = COSystemLib.Base.DoHttpPost.DoPostUrlencoded("", postData);
                new SystemOperationLog().add("星河广场会员系统积分变动接口返回：" + result);
              
            }
            catch (Exception ex)
            {

            }

        }

        //同步积分
        public void MemPointChange(long RowID)
        {
            // Two settings decide the path: a member interface URL and a point calculation URL,
            // both read with the same second argument '1'.
            string MemPointUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151085", "1"));//会员接口URL
            string PointCalUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151086", "1"));//积分计算URL
            // The member URL wins when both are set; with neither set, the method returns without
            // touching the database.
            if (MemPointUrl != "")
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
                DataTable dtPoint = new DataTable();
                // The procedure supplies the mobile number and amount for this payment row. Its
                // return code is ignored, and when it returns no row nothing is sent.
                ReturnCode Rc = DataSource.RunProc("Charge_API_MemPointChange", Pal, dtPoint);
                if (dtPoint.Rows.Count > 0)
                {

                    string mobile = PublicFuction.CNullToStr(dtPoint.Rows[0]["MobilePhone"]);

                    // The amount is converted with CNullToInt, so it is sent as an integer point
                    // count.
                    int ChargePaid = PublicFuction.CNullToInt(dtPoint.Rows[0]["ChargePaid"]);

                    // Errors in the HTTP call are swallowed inside the called method.
                    TalmerexMemPointChange(MemPointUrl, mobile, ChargePaid);

                }
            }
            else if (PointCalUrl != "")
            {
                ParameterList Pal = new ParameterList();
                Pal.addParameter("@RowID", SqlDbType.BigInt, 0, RowID);
                DataTable dtPoint = new DataTable();
                // On this path the procedure also supplies the change Type and a PayBatchID for
                // the point-cancel calls.
                ReturnCode Rc = DataSource.RunProc("Charge_API_MemPointCalc", Pal, dtPoint);
                if (dtPoint.Rows.Count > 0)
                {
                    string mobile = PublicFuction.CNullToStr(dtPoint.Rows[0]["MobilePhone"]);

                    // The amount stays decimal on this path.
                    decimal ChargePaid = PublicFuction.CNullToDec(dtPoint.Rows[0]["ChargePaid"]);

                    int Type = PublicFuction.CNullToInt(dtPoint.Rows[0]["Type"]);


                    ChargePoints CpV = new ChargePoints();

                    // The VIP code is looked up by mobile number through ChargePoints.
                    string VipCode = CpV.GetVipCode(mobile);

                    string BatchID = PublicFuction.CNullToStr(dtPoint.Rows[0]["PayBatchID"]);

                    // Type 1 goes to AddVipPointsCancel and Type 2 to UseVipPointsCancel; any
                    // other Type sends nothing.
                    if (Type == 1)
                    {
                        CpV.AddVipPointsCancel(BatchID, VipCode, RowID, ChargePaid);
                    }
                    else if (Type == 2)
                    {
                        CpV.UseVipPointsCancel(BatchID, VipCode, RowID, ChargePaid);
                    }


                }
            }

        }

        /// <summary>
        /// 票据清除
        /// </summary>
        /// <param name="PaymentID">应收ID</param>
        /// <param name="BillFlag">1 冲正 0 红冲 2完全清除</param>
        /// <param name="UserID">用户ID</param>
        /// <returns></returns>
        public bool PaymentCancelDzBill(long PaymentID, string BillFlag, int UserID)
        {
            try
            {
                ParameterList pal = new ParameterList();
                pal.addParameter("@PaymentID", SqlDbType.BigInt, 0, PaymentID);
                pal.addParameter("@BillFlag", SqlDbType.VarChar, 20, BillFlag);
                // @ByBill 1 is the only difference from PaymentCancel; the call goes to the same
                // Charge_Calc_ChargePaymentCancel procedure.
                pal.addParameter("@ByBill", SqlDbType.Int, 0, 1);
                pal.addParameter("@UserID", SqlDbType.Int, 0, UserID);

                ReturnCode RC = DataSource.RunProc("Charge_Calc_ChargePaymentCancel", pal);
                pal.clareParameters();
                // A negative code returns false with its Summary dropped; no member-point sync or
                // extra service call follows.
                if (RC.Code < 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception E)
            {
                throw new Exception(E.Message);
            }
        }
        #endregion
    }
}
