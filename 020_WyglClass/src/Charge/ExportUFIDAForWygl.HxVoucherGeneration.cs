/*
 * Builds parameter lists from a Hashtable of filters plus the current user id, then runs stored
 * procedures or single-table queries that list, generate and check accounting voucher records. The
 * listing methods page through detail rows through a procedure whose first result set holds the
 * page and whose second holds a total count. The by-ID methods read one batch row. The generation
 * methods pass the same filters to a procedure and hand back its ReturnCode without reading any
 * result set. A string SourceFunc chooses among three procedure or table families, a system
 * parameter chooses between two procedures for the main voucher, and the Check methods report
 * whether any detail row of a voucher lacks a code.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace WyglClass.Charge
{
    //用友专用类
    public partial class ExportUFIDAForWygl
    {
        #region 获取临时表记录
        /// <summary>
        ///  食堂水费数据集
        /// </summary>
        public DataTable GetVoucherRecognizedGZDetail_ForHX(int PageSize, int CurrentPage, Hashtable ht, out int total)
        {
            // total is set first because an out parameter must be assigned on every path before
            // the method returns; it stays 0 only when the count branch is skipped.
            total = 0;
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            // Each filter is read from ht by key and converted through PublicFuction helpers, so a
            // key the caller leaves out still becomes a parameter with whatever the helper yields
            // for a missing entry.
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            parameters.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            parameters.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            parameters.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            // CaleMonth is the only period filter in this listing; unlike
            // GetVoucherDetailGZXZ_ForHX, no paid, calc or closing date ranges are sent.
            parameters.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            // Paging is left to the procedure: PageSize and CurrentPage are passed through
            // unchanged, and this method does no row slicing of its own.
            parameters.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            parameters.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            // Every RunProc call in this class also sends the id read from SystemUsers.UserID, so
            // results follow whichever user that property reports at call time.
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            // The code below expects the procedure to fill ds with two result sets: the page rows
            // in Tables[0] and the total row count in the first cell of Tables[1].
            ReturnCode rValue = DataSource.RunProc("Charge_UFIDA_ChargePaidRecognizedGZDetail_HX", parameters, ds);
            if (ds != null)
            {
                // Indexing Tables[1].Rows[0] throws if the procedure returns fewer than two result
                // sets or an empty second one, so the procedure must always emit the count row,
                // even when the count is zero.
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            // Only the first result set leaves as the return value; the count leaves through
            // total, and rValue is not consulted.
            return ds.Tables[0];
        }
        /// <summary>
        /// 钢构物业与小铸件物业数据集
        /// </summary>
        public DataTable GetVoucherDetailGZXZ_ForHX(int PageSize, int CurrentPage, Hashtable ht,string SourceFunc, out int total)
        {
            // total is assigned up front to satisfy the out-parameter rule on every path.
            total = 0;
            DataTable dt = new DataTable();
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["VoucherID"]));
            parameters.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            // Dates travel as VarChar(10) text rather than date types, so callers must put them in
            // ht in the text form the procedure parses; ten characters fit a date with four-digit
            // year and separators.
            parameters.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            parameters.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            // ChargeType is the only filter converted to Int here; the other filters besides the
            // two IDs go as strings.
            parameters.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            parameters.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            parameters.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            parameters.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            // Three date ranges (paid, calc and closing day) are sent together; an empty string
            // for one side of a range is still sent as a parameter, not omitted.
            parameters.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            parameters.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            parameters.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            parameters.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            parameters.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            parameters.addParameter("@CurrentPage", SqlDbType.Int, 0, CurrentPage);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue =new ReturnCode();
            // SourceFunc picks the procedure: "2083" the GZ detail procedure, "2084" the XZ one,
            // and any other value, null included, the deposit one, since == on strings does not
            // throw on null. GetVoucherDetailByIDGZXZ and DoVoucherGZXZ_HX repeat this mapping, so
            // a new source code has to be added to all three to keep listing, batch lookup and
            // generation on the same family.
            if (SourceFunc == "2083")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidDetailGZ_HX", parameters, ds);
            }
            else if(SourceFunc == "2084")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidDetailXZ_HX", parameters, ds);
            }
            else
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargeDepositDetail_HX", parameters, ds);
            }
            if (ds != null)
            {
                // The same two-result-set contract holds whichever of the three procedures ran;
                // each must return the count row in Tables[1].
                total = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            }
            return ds.Tables[0];
        }
        /// <summary>
        ///  获取详细表
        /// </summary>
        public DataTable GetVoucherDetailByID(long voucherID)
        {
            // Reads the batch row whose ID equals voucherID; an unknown ID yields an empty table,
            // not null, so callers check Rows.Count.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            // WITH (NOLOCK) reads without shared locks, so rows written by a voucher generation
            // that has not yet committed can be seen, and may later disappear if that work rolls
            // back.
            ReturnCode rValue = DataSource.Query(
                    "SELECT * FROM Wygl_Charge_VoucherBatch_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            return dt;
        }
        /// <summary>
        /// 获取食堂水费详细表
        /// </summary>
        public DataTable GetVoucherRecognizedDetailByID(long voucherID)
        {
            // Same single-row lookup as GetVoucherDetailByID, aimed at the recognized batch table;
            // voucherID is matched against the batch ID column.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rValue = DataSource.Query(
                    "SELECT * FROM Wygl_Charge_VoucherRecognized_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            return dt;
        }
        /// <summary>
        /// 获取钢构物业与小铸件详细数据集
        /// </summary>
        public DataTable GetVoucherRecognizedGZDetailByID(long voucherID)
        {
            // Reads from the GZ variant of the recognized batch table, matching the GZ suffix of
            // the procedures used by GetVoucherRecognizedGZDetail_ForHX and
            // DoVoucherRecognizedGZ_HX.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rValue = DataSource.Query(
                    "SELECT * FROM Wygl_Charge_VoucherRecognizedGZ_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            return dt;
        }
        /// <summary>
        /// 获取详细表数据集
        /// </summary>
        public DataTable GetVoucherDetailByIDGZXZ(long voucherID,string SourceFunc)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            DataTable dt = new DataTable();
            ReturnCode rValue = new ReturnCode();
            // Same SourceFunc mapping as the listing method: "2083" reads the GZ batch table,
            // "2084" the XZ one, anything else the deposit one. The table names are fixed
            // literals; only voucherID is parameterised.
            if (SourceFunc == "2083")
            {
                rValue = DataSource.Query("SELECT * FROM Wygl_Charge_VoucherBatchGZ_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            }
            else if (SourceFunc == "2084")
            {
                rValue = DataSource.Query("SELECT * FROM Wygl_Charge_VoucherBatchXZ_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            }
            else
            {
                rValue = DataSource.Query("SELECT * FROM Wygl_Charge_VoucherBatchDeposit_HX  with (nolock) WHERE ID=@VoucherID", parameters, dt);
            }
            return dt;
        }
        #endregion


        #region 游标生成生成与修改凭证
        /// <summary>
        /// 物管、水、电凭证
        /// </summary>
        public ReturnCode DoVoucher_HX(Hashtable ht)
        {
            SystemParamValue ff = new SystemParamValue();
            // The system parameter is converted to int on every call; only the value 1 routes to
            // the _JW procedure, every other value routes to _HX.
            int AccountType = PublicFuction.CNullToInt(ff.getParamValue("30320004", "6"));
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pars.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            // ItemClassID is sent by both DoVoucher_HX overloads and the recognized methods but
            // not by DoVoucherGZXZ_HX.
            pars.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            // The closing-day range is sent by this overload only; the paramString overload leaves
            // both closing-day parameters out.
            pars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue = new ReturnCode();
            // Both procedures receive the identical parameter list, so each must accept every
            // parameter name added above.
            if (AccountType == 1)
            {
                rValue = DataSource.RunProc(
                        "Charge_UFIDA_ChargePaid_JW", pars);
            }
            else
            {
                rValue = DataSource.RunProc(
                        "Charge_UFIDA_ChargePaid_HX", pars);
            }
            // The ReturnCode from RunProc is returned as is; deciding success or failure, and
            // reading any voucher it produced, is left to the caller.
            return rValue;
        }
        /// <summary>
        /// 物管、水、电凭证
        /// </summary>
        public ReturnCode DoVoucher_HX(Hashtable ht, string paramString)
        {
            SystemParamValue ff = new SystemParamValue();
            int AccountType = PublicFuction.CNullToInt(ff.getParamValue("30320004", "6"));
            ParameterList pars = new ParameterList();
            // Same filters as the one-argument overload, except that @BeginClosingDay and
            // @EndClosingDay are not added and @ParamString is.
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pars.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pars.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            // paramString is passed through as @ParamString after conversion, with no parsing or
            // checking in this method.
            pars.addParameter("@ParamString", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(paramString));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue = new ReturnCode();
            // Routing by AccountType works exactly as in the one-argument overload, so both
            // overloads reach the same pair of procedures.
            if (AccountType == 1)
            {
                rValue = DataSource.RunProc(
                        "Charge_UFIDA_ChargePaid_JW", pars);
            }
            else
            {
                rValue = DataSource.RunProc(
                        "Charge_UFIDA_ChargePaid_HX", pars);
            }
            return rValue;
        }
        /// <summary>
        /// 水费凭证
        /// </summary>
        public ReturnCode DoVoucherRecognized_HX(Hashtable ht)
        {
            // Recognized vouchers take only CaleMonth as period filter and always call one
            // procedure; there is no AccountType switch here.
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue = DataSource.RunProc(
                    "Charge_UFIDA_ChargePaidRecognized_HX", pars);
            return rValue;
        }
        /// <summary>
        /// 钢构物业与小铸件凭证
        /// </summary>
        public ReturnCode DoVoucherRecognizedGZ_HX(Hashtable ht)
        {
            // Same parameter set as DoVoucherRecognized_HX(Hashtable); only the procedure name
            // differs.
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue = DataSource.RunProc(
                    "Charge_UFIDA_ChargePaidRecognizedGZ_HX", pars);
            return rValue;
        }
        /// <summary>
        /// 水费凭证传参
        /// </summary>
        public ReturnCode DoVoucherRecognized_HX(Hashtable ht, string paramString)
        {
            // Sends the same six filters and user id as the one-argument overload, then adds
            // @ParamString.
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@ItemClassID", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ItemClassID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            // @ParamString is declared with length 8000 here, while the DoVoucher_HX and
            // DoVoucherGZXZ_HX overloads declare it with 0.
            pars.addParameter("@ParamString", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(paramString));
            DataSet ds = new DataSet();
            ReturnCode rValue = DataSource.RunProc(
                    "Charge_UFIDA_ChargePaidRecognized_HX", pars);
            return rValue;
        }
        /// <summary>
        /// 钢构物业与小铸件凭证传参
        /// </summary>
        public ReturnCode DoVoucherRecognizedGZ_HX(Hashtable ht, string paramString)
        {
            // This overload does not add @ItemClassID, which the one-argument
            // DoVoucherRecognizedGZ_HX sends, so the two calls reach the procedure with different
            // parameter sets.
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CaleMonth", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CaleMonth"]));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            pars.addParameter("@ParamString", SqlDbType.VarChar, 8000, PublicFuction.CNullToStr(paramString));
            DataSet ds = new DataSet();
            ReturnCode rValue = DataSource.RunProc(
                    "Charge_UFIDA_ChargePaidRecognizedGZ_HX", pars);
            return rValue;
        }
        /// <summary>
        /// 钢构物业与小铸件凭证
        /// </summary>
        public ReturnCode DoVoucherGZXZ_HX(Hashtable ht, string SourceFunc)
        {
            // No AccountType switch here; SourceFunc alone selects the procedure.
            SystemParamValue ff = new SystemParamValue();
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pars.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            pars.addParameter("@BeginClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["BeginClosingDay"]));
            pars.addParameter("@EndClosingDay", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["EndClosingDay"]));
            // The closing-day range is sent here but left out of the paramString overload below.
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue =new ReturnCode();
            // "2083" runs the GZ generation procedure, "2084" the XZ one, and any other
            // SourceFunc, null included, the deposit one.
            if (SourceFunc == "2083")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidGZ_HX", pars);
            }
            else if (SourceFunc == "2084")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidXZ_HX", pars);
            }
            else
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargeDeposit_HX", pars);
            }
            return rValue;
        }
        /// <summary>
        /// 钢构物业与小铸件凭证传参
        /// </summary>
        public ReturnCode DoVoucherGZXZ_HX(Hashtable ht, string paramString, string SourceFunc)
        {
            // Argument order is ht, paramString, SourceFunc; both are strings, so a call that
            // swaps them still compiles but sends the source code as @ParamString and routes by
            // the wrong text.
            SystemParamValue ff = new SystemParamValue();
            ParameterList pars = new ParameterList();
            pars.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
            pars.addParameter("@PaidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidBeginDate"]));
            pars.addParameter("@PaidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["PaidEndDate"]));
            pars.addParameter("@ChargeType", SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["ChargeType"]));
            pars.addParameter("@SquareType", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["SquareType"]));
            pars.addParameter("@PayBankNo", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["PayBankNo"]));
            pars.addParameter("@ChargeItemID", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(ht["ChargeItemID"]));
            pars.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcStartDate"]));
            pars.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ht["CalcEndDate"]));
            // As in DoVoucher_HX(ht, paramString), this overload adds @ParamString and drops the
            // closing-day range.
            pars.addParameter("@ParamString", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(paramString));
            pars.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            DataSet ds = new DataSet();
            ReturnCode rValue = new ReturnCode();
            if (SourceFunc == "2083")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidGZ_HX", pars);
            }
            else if (SourceFunc == "2084")
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargePaidXZ_HX", pars);
            }
            else
            {
                rValue = DataSource.RunProc("Charge_Kingdee_ChargeDeposit_HX", pars);
            }
            return rValue;
        }
        #endregion


        #region 其它
        /// <summary>
        /// 检查用友- 检查详细表是否有科目编码为空
        /// </summary>
        public int CheckVoucherDetailCostCode(long voucherID)
        {
            // Returns 1 if at least one detail row of the voucher has CostCode or SubjectCode null
            // or empty, else 0; a voucher with no detail rows also yields 0, so 0 alone does not
            // show that details exist.
            int str = 0;
            ParameterList pars = new ParameterList();
            pars.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            System.Data.DataTable dt = new System.Data.DataTable();
            // isnull(x,'')='' treats NULL and '' alike, and SQL Server ignores trailing spaces in
            // = comparisons, so a code made only of spaces also counts as empty; selecting the
            // constant 1 means only the presence of a row matters.
            ReturnCode rValue = DataSource.Query(
                    "SELECT 1 FROM Wygl_Charge_VoucherDetail_HX  with (nolock) WHERE VoucherID=@VoucherID and (isnull(CostCode,'')='' or isnull(SubjectCode,'')='') ", pars, dt);
            // Any row count above zero collapses to 1; for example three rows missing SubjectCode
            // still give 1, not 3.
            if (dt.Rows.Count > 0)
            {
                str = 1;
            }
            return str;
        }
        /// <summary>
        /// 检查用友- 检查详细表是否有科目编码为空
        /// </summary>
        public int CheckVoucherDetailCostCodeGZ(long voucherID)
        {
            // Same rule as CheckVoucherDetailCostCode, applied to the GZ detail table.
            int str = 0;
            ParameterList pars = new ParameterList();
            pars.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rValue = DataSource.Query(
                    "SELECT 1 FROM Wygl_Charge_VoucherDetailGZ_HX  with (nolock) WHERE VoucherID=@VoucherID and (isnull(CostCode,'')='' or isnull(SubjectCode,'')='') ", pars, dt);
            if (dt.Rows.Count > 0)
            {
                str = 1;
            }
            return str;
        }
        /// <summary>
        /// 钢构物业与小铸件检查用友- 检查详细表是否有科目编码为空
        /// </summary>
        public int CheckVoucherDetailCostCodeXZ(long voucherID)
        {
            // Same rule, applied to the XZ detail table.
            int str = 0;
            ParameterList pars = new ParameterList();
            pars.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rValue = DataSource.Query(
                    "SELECT 1 FROM Wygl_Charge_VoucherDetailXZ_HX  with (nolock) WHERE VoucherID=@VoucherID and (isnull(CostCode,'')='' or isnull(SubjectCode,'')='') ", pars, dt);
            if (dt.Rows.Count > 0)
            {
                str = 1;
            }
            return str;
        }
        /// <summary>
        /// 押金检查用友- 检查详细表是否有科目编码为空
        /// </summary>
        public int CheckVoucherDetailCostCodeDeposit(long voucherID)
        {
            // Same rule, applied to the deposit detail table; none of the four checks takes
            // SourceFunc, so the caller picks the check that matches the family used to generate
            // the voucher.
            int str = 0;
            ParameterList pars = new ParameterList();
            pars.addParameter("@VoucherID", SqlDbType.BigInt, 0, voucherID);
            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode rValue = DataSource.Query(
                    "SELECT 1 FROM Wygl_Charge_VoucherDetailDeposit_HX  with (nolock) WHERE VoucherID=@VoucherID and (isnull(CostCode,'')='' or isnull(SubjectCode,'')='') ", pars, dt);
            if (dt.Rows.Count > 0)
            {
                str = 1;
            }
            return str;
        } 
        #endregion

    }
}
