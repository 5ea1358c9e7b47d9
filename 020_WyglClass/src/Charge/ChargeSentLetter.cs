/*
 * Reads and writes collection-letter records, their detail rows and the arrears behind them, each
 * method building its own ParameterList and sending it either to a stored procedure through
 * COSystemLib.DataSource.RunProc or with hand-built SQL to Query or Execute. Search and create
 * methods take one packed condition string, unpack it with ConditionToDict, and read fixed keys
 * from the result. Methods that take comma-separated IDs pass them through AddIdListParameters,
 * which binds each ID as its own numbered parameter and returns the names for an IN list. The
 * class holds no fields, so calls share no state and can run in any order. Most calls also send
 * the signed-in user's ID from COSystemLib.Ado.SystemUsers.UserID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;

namespace WyglClass.Charge
{
    /// <summary>
    /// 催缴函的管理类
    /// </summary>
    public class ChargeSentLetter
    {
        /// <summary>
        /// 获取催缴函信息
        /// </summary>
        /// <param name="condition">检索条件</param>
        public DataTable GetLetter(string condition)
        {
            // ConditionToDict returns null for a null or empty condition, so the first indexer
            // below then throws. Every key read here (Title, SentNo, BeignSentDate, EndSentDate,
            // IsCanceled, HouseID) must appear in the condition string, or the lookup throws
            // KeyNotFoundException.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            // Title and SentNo are trimmed before binding, so leading or trailing blanks typed in
            // a search box do not affect matching. The date keys are passed on as raw text.
            pl.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"].Trim());
            pl.addParameter("@SentNo", SqlDbType.NVarChar, 200, dict["SentNo"].Trim());
            pl.addParameter("@BeignSentDate", SqlDbType.VarChar, 10, dict["BeignSentDate"]);
            pl.addParameter("@EndSentDate", SqlDbType.VarChar, 10, dict["EndSentDate"]);
            pl.addParameter("@IsCanceled", SqlDbType.VarChar, 50, dict["IsCanceled"]);
            // CNullToInt64 turns the HouseID text into a 64-bit value to match the BigInt
            // parameter type.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            // The stored procedure receives the current session's user ID rather than a value from
            // the condition string.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dtSetter = new DataTable();
            // The procedure writes its rows into dtSetter, which is the value returned to the
            // caller.
            ReturnCode sp = COSystemLib.DataSource.RunProc("Charge_Letter_SearchSetter", pl, dtSetter);
            return dtSetter;
        }
        /// <summary>
        /// 获取催缴函信息
        /// </summary>
        /// <param name="condition">检索条件</param>
        /// <param name="PageIndex">页号</param>
        /// <param name="PageSize">每页行数</param>
        public DataSet GetLetter(string condition, int PageIndex, int PageSize)
        {
            // Same procedure as the unpaged overload, but the condition string must also carry
            // SentType and CheckState keys. A missing key throws before any database call is made.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"].Trim());
            pl.addParameter("@SentNo", SqlDbType.NVarChar, 200, dict["SentNo"].Trim());
            pl.addParameter("@BeignSentDate", SqlDbType.VarChar, 10, dict["BeignSentDate"]);
            pl.addParameter("@EndSentDate", SqlDbType.VarChar, 10, dict["EndSentDate"]);
            pl.addParameter("@IsCanceled", SqlDbType.VarChar, 50, dict["IsCanceled"]);
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            pl.addParameter("@SentType", SqlDbType.VarChar, 50, dict["SentType"]);
            pl.addParameter("@CheckState", SqlDbType.VarChar, 50, dict["CheckState"]);
            // PageIndex and PageSize are not checked here. Their meaning and range are left to the
            // procedure.
            pl.addParameter("@PageIndex", SqlDbType.Int, 0, PageIndex);
            pl.addParameter("@PageSize", SqlDbType.Int, 0, PageSize);
            // A DataSet is filled instead of a DataTable, so each result set the procedure returns
            // is kept as its own table.
            DataSet dtSetter = new DataSet();
            ReturnCode sp = COSystemLib.DataSource.RunProc("Charge_Letter_SearchSetter", pl, dtSetter);
            return dtSetter;
        }
        /// <summary>
        /// 获取催缴函明细
        /// </summary>       
        /// <param name="letterId">催缴函ID</param>
        public DataTable GetLetterDetailByLetterId(int letterId)
        {
            // Returns one row per detail of the given letter, with the customer name, house name
            // and joined phone numbers.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT a.ID,a.SignType,a.CustomerID,a.HouseID,b.CustomerName,c.HouseName,\r\n");
            // IsNull turns each missing phone number into an empty string so one NULL does not
            // null out the whole value. For example, mobile 111, no work phone and home 222 gives
            // "111  222".
            strSql.Append("IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,\r\n");
            strSql.Append("a.SentDate,a.SignDate\r\n");
            // The query starts from the letter and left-joins its details. Because the WHERE
            // clause tests a.IsCheck and a.IsSent, a letter with no detail rows yields no rows at
            // all.
            strSql.Append("FROM Wygl_Charge_ChargeLetter d with (nolock) \r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetterDetail a  with (nolock) ON a.LetterID = d.ID\r\n");
            // The customer and house joins are LEFT JOINs, so a detail whose customer or house row
            // is missing still appears, with NULL names.
            strSql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b  with (nolock) ON a.CustomerID = b.ID\r\n");
            strSql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n");
            strSql.Append("LEFT JOIN dbo.CRM_HouseInfo c  with (nolock) ON c.ID = a.HouseID\r\n");
            // Only details that are not yet checked (IsCheck = 0) and are marked sent (IsSent = 1)
            // are kept. letterId is an int, so the formatted text is always a number.
            strSql.AppendFormat("WHERE a.IsCheck = 0 and a.IsSent = 1 AND d.ID = {0}\r\n", letterId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取打印明细
        /// </summary>
        /// <param name="ids">明细的ids</param>
        public DataTable GetLetterDetailByDetailIds(string ids)
        {
            // Same columns as GetLetterDetailByLetterId plus SignUserName, selected by detail ID
            // with no filter on the check or sent flags.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT a.ID,a.SignType,a.CustomerID,a.HouseID,b.CustomerName,c.HouseName,\r\n");
            strSql.Append("IsNull(b2.MobilePhone,'') + ' ' + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,\r\n");
            strSql.Append("a.SentDate,a.SignDate,a.SignUserName\r\n");
            strSql.Append("FROM Wygl_Charge_ChargeLetterDetail a with (nolock) \r\n");
            strSql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo b with (nolock)  ON a.CustomerID = b.ID\r\n");
            strSql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON b.ID = b2.CustomerID \r\n");
            strSql.Append("LEFT JOIN dbo.CRM_HouseInfo c  with (nolock) ON c.ID = a.HouseID\r\n");
            ParameterList pl = new ParameterList();
            // AddIdListParameters adds one parameter per non-blank ID and returns their names. For
            // example, ids "5, 9,,12" adds @ID0 = 5, @ID1 = 9 and @ID2 = 12, and the clause
            // becomes IN(@ID0,@ID1,@ID2). At least one non-blank ID is needed, since with none the
            // text reads IN().
            strSql.AppendFormat("WHERE a.ID IN({0})\r\n", AddIdListParameters(pl, "ID", ids));
            DataTable dt = new DataTable();
            // pl is passed with the SQL so the numbered ID parameters are bound.
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取催缴函内容信息
        /// </summary>
        /// <param name="letterId">催缴函ID</param>
        public DataTable GetLetterById(int letterId)
        {
            // The join to details repeats the letter header once per detail row. DISTINCT TOP 1
            // reduces this to a single row carrying the header plus SentNo and SentType from a
            // detail row.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT DISTINCT TOP 1 a.*,b.SentNo,b.SentType,u1.UserName AS OperUserName, \r\n");
            // Style 120 renders a date as yyyy-mm-dd hh:mi:ss. Cutting it to VARCHAR(10) keeps
            // only the yyyy-mm-dd part for display.
            strSql.Append("CONVERT(VARCHAR(10),a.SentDate,120) AS  SentDateF,\r\n");
            strSql.Append("CONVERT(VARCHAR(10),a.OperDate,120) AS  OperDateF\r\n");
            strSql.Append("FROM Wygl_Charge_ChargeLetter a with (nolock) \r\n");
            strSql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail b  with (nolock) ON a.ID = b.LetterID\r\n");
            strSql.Append("LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = a.OperUserID\r\n");
            strSql.AppendFormat("WHERE a.ID = {0}\r\n", letterId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 获取催缴函内容信息
        /// </summary> 
        /// <param name="ids">明细IDs</param>
        public DataTable GetLetterByDetailIds(string ids)
        {
            // Same letter header as GetLetterById, but the sent, sign, return and decline values
            // come from the detail rows selected by ID, not from the letter itself.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT DISTINCT TOP 1 a.*,b.SentNo,b.SentType,u1.UserName AS OperUserName, \r\n");
            strSql.Append("CONVERT(VARCHAR(10),b.SentDate,120) AS  SentDateF,\r\n");
            strSql.Append("CONVERT(VARCHAR(10),a.OperDate,120) AS  OperDateF,\r\n");
            strSql.Append("CONVERT(VARCHAR(10),b.SignDate,120) AS  SignDateF,\r\n");
            strSql.Append("CONVERT(VARCHAR(10),b.ReturnDate,120) AS  ReturnDateF,\r\n");
            // Declined is formatted with the same date conversion as the other dates, so the
            // column holds a date value.
            strSql.Append("CONVERT(VARCHAR(10),b.Declined,120) AS  DeclinedF,\r\n");
            strSql.Append("b.SignType,b.SignUserName,b.SignDate,b.SignIsSelf,\r\n");
            strSql.Append("b.ReturnDate,b.ReturnReason,b.Declined,b.DeclinedReason,\r\n");
            strSql.Append("b.OtherReason,p.ParamValueName as SignTypeName\r\n");
            strSql.Append("FROM Wygl_Charge_ChargeLetter a with (nolock) \r\n");
            strSql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail b  with (nolock) ON a.ID = b.LetterID\r\n");
            strSql.Append("LEFT JOIN dbo.System_Users u1  with (nolock) ON u1.UserID = a.OperUserID\r\n");
            // The sign type name is looked up under the same ParamTypeID that GetSignType lists,
            // so names shown here and the choices offered by GetSignType come from one parameter
            // set.
            strSql.Append("LEFT JOIN dbo.System_ParamValue p  with (nolock) on ParamTypeID = 3035230805 AND ParamValue = b.SignType\r\n");
            ParameterList pl = new ParameterList();
            // Although several detail IDs may be passed, TOP 1 returns only one row for all of
            // them.
            strSql.AppendFormat("WHERE b.ID IN({0})\r\n", AddIdListParameters(pl, "ID", ids));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 获取催缴函内容信息
        /// </summary> 
        /// <param name="condition">检索条件</param>
        public DataTable GetLetterDetail(string condition)
        {
            // Every key read below must exist in the condition string. These include CalcStartDate
            // and CalcEndDate, which feed parameters spelled @CalStartDate and @CalEndDate. Keep
            // both spellings in step when renaming either side.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["LetterID"]));
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            // CNullToStr is applied to ChargeItemID before binding. The VarChar size of 2000
            // leaves room for more than one ID in this value.
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"].Trim());
            pl.addParameter("@CalStartDate", SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            pl.addParameter("@CalEndDate", SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            pl.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            pl.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            pl.addParameter("@SignType", SqlDbType.VarChar, 50, dict["SignType"]);
            // IsIn is converted to an int because the procedure parameter is Int.
            pl.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));
            pl.addParameter("@IsSent", SqlDbType.VarChar, 50, dict["IsSent"]);
            // Unlike the GetLetter overloads, Title and SentNo are passed here without trimming.
            pl.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"]);
            pl.addParameter("@SentNo", SqlDbType.NVarChar, 200, dict["SentNo"]);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dtSetter = new DataTable();
            // The procedure used here differs from the one used by GetLetter, and its rows fill
            // dtSetter.
            ReturnCode sp = COSystemLib.DataSource.RunProc("Charge_Letter_SearchSentSetter", pl, dtSetter);
            return dtSetter;
        }
        /// <summary>
        /// 获取欠费详细
        /// </summary>
        /// <param name="condition">检索条件</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="curPage">页号</param>
        /// <param name="total">总数</param>
        public DataTable GetArrearageCharge(string condition, int pageSize, int curPage, out int total)
        {
            // Requires the HouseIDList and LackChargeSum keys in addition to the filter keys, and
            // returns one page of arrears plus the total row count through total.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["HouseID"]));
            pl.addParameter("@HouseIDList", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dict["HouseIDList"]));
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"].Trim());
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, dict["CalcStartDate"]);
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, dict["CalcEndDate"]);
            pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            pl.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            pl.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            pl.addParameter("@SignType", SqlDbType.VarChar, 50, dict["SignType"]);
            pl.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));
            pl.addParameter("@IsSent", SqlDbType.VarChar, 50, dict["IsSent"]);
            // LackChargeSum is converted to decimal to match the Decimal parameter.
            pl.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["LackChargeSum"]));
            pl.addParameter("@PageSize", SqlDbType.Int, 0, pageSize);
            pl.addParameter("@CurPage", SqlDbType.Int, 0, curPage);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            // The procedure is expected to return two result sets: first a row whose first cell is
            // the total count, then the rows for the requested page.
            COSystemLib.DataSource.RunProc("Charge_Letter_SearchArrearage", pl, ds);
            // total starts at 0 so it has a value on every path, including when the procedure
            // returns a different number of result sets.
            total = 0;
            if (ds != null)
            {
                // Only when exactly two tables come back are the count and page read. Any other
                // count leaves total at 0 and returns the empty dt created above.
                if (ds.Tables.Count == 2)
                {
                    // Reads the first cell of the first row, so the count table must contain at
                    // least one row or the indexer throws.
                    total = PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
                    dt = ds.Tables[1];
                }
            }
            return dt;
        }
        /// <summary>
        /// 获取欠费详细
        /// </summary> 
        /// <param name="customerIds">用户ID</param>
        /// <param name="houseIds">房产ID</param>
        /// <param name="precinctId">物业ID</param>
        /// <param name="ChargeItemID">收费项目</param>
        /// <param name="CalStartDate">计费开始日期</param>
        /// <param name="CalEndDate">计费结束日期</param>
        /// <param name="LastOperatorStartDate">上次催缴日期开始日期</param>
        /// <param name="LastOperatorEndDate">上次催缴日期结束日期</param>
        /// <param name="LastSentStartDate">近3次催缴开始日期</param>
        /// <param name="LastSentEndDate">近3次催缴结束日期</param>
        /// <param name="CustomerID">用户ID</param>
        /// <param name="CustomerName">用户名称</param>
        /// <param name="IsIn">是否催缴 1：有催缴；2：无催缴</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="LackChargeSum">欠费金额</param>
        /// <param name="houseIDList">房屋权限</param>
        public DataTable GetArrearageChargeDetail(string customerIds, string houseIds, int precinctId,
            string ChargeItemID, string CalStartDate, string CalEndDate, string LastOperatorStartDate, string LastOperatorEndDate,
            string LastSentStartDate, string LastSentEndDate,
            string CustomerID, string CustomerName, string IsIn, string BeginDate,
            string EndDate, string LackChargeSum, string houseIDList, string chargeItemIds = "")
        {
            // Same search as GetArrearageCharge but with every filter passed as its own argument,
            // returning all matching rows in one table with no paging.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CustomerIds", SqlDbType.VarChar, 2000, customerIds);
            pl.addParameter("@HouseIds", SqlDbType.VarChar, 2000, houseIds);
            // chargeItemIds defaults to an empty string when the caller omits it. It is sent
            // alongside the single ChargeItemID value.
            pl.addParameter("@ChargeItemIds", SqlDbType.VarChar, 2000, chargeItemIds);
            // precinctId fills the @HouseID parameter, matching the HouseID key that the
            // dictionary-based searches send.
            pl.addParameter("@HouseID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(precinctId));
            pl.addParameter("@HouseIDList", SqlDbType.VarChar, 0, houseIDList);
            pl.addParameter("@CustomerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(CustomerID));
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(ChargeItemID));
            // CustomerName is trimmed, so it must not be null or Trim throws before the query
            // runs.
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, CustomerName.Trim());
            pl.addParameter("@CalcStartDate", SqlDbType.VarChar, 10, CalStartDate);
            pl.addParameter("@CalcEndDate", SqlDbType.VarChar, 10, CalEndDate);
            pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, LastOperatorStartDate);
            pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, LastOperatorEndDate);
            pl.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, LastSentStartDate);
            pl.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, LastSentEndDate);
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, BeginDate);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, EndDate);
            // IsIn is handed over as the string it arrived as, while the parameter is declared
            // Int. Its conversion is left to the data layer.
            pl.addParameter("@IsIn", SqlDbType.Int, 0, IsIn);
            pl.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(LackChargeSum));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.RunProc("Charge_Letter_SearchArrearageDetail", pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取欠费详细
        /// </summary> 
        /// <param name="customerIds">用户ID</param>
        /// <param name="houseIds">房产ID</param>
        /// <param name="precinctId">物业ID</param>
        /// <param name="ChargeItemID">收费项目</param>
        /// <param name="CalStartDate">计费开始日期</param>
        /// <param name="CalEndDate">计费结束日期</param>
        /// <param name="LastOperatorStartDate">上次催缴日期开始日期</param>
        /// <param name="LastOperatorEndDate">上次催缴日期结束日期</param>
        /// <param name="LastSentStartDate">近3次催缴开始日期</param>
        /// <param name="LastSentEndDate">近3次催缴结束日期</param>
        /// <param name="CustomerID">用户ID</param>
        /// <param name="CustomerName">用户名称</param>
        /// <param name="IsIn">是否催缴 1：有催缴；2：无催缴</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        public DataTable GetArrearageChargeDetail_bak(string customerIds, string houseIds, int precinctId,
            string ChargeItemID, string CalStartDate, string CalEndDate, string LastOperatorStartDate, string LastOperatorEndDate,
            string LastSentStartDate, string LastSentEndDate,
            string CustomerID, string CustomerName, string IsIn, string BeginDate,
            string EndDate)
        {
            // Builds the arrears query as SQL text instead of calling a procedure. Only the
            // filters whose arguments are filled are appended, and each appended filter gets its
            // own bound parameter.
            ParameterList pl = new ParameterList();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT DISTINCT a.ID,e.ChargeItemName,\r\n");
            strSql.Append("a.CustomerID,d.CustomerName, a.HouseID,b.HouseName,\r\n");
            // The outstanding amount is what was charged minus what was paid. For example, 300
            // charged and 120 paid gives LackChargeSum 180.
            strSql.Append("a.ActualChargeSum-a.PaidChargeSum as LackChargeSum,\r\n");
            strSql.Append("a.CalcStartDate,a.CalcEndDate,a.ShouldChargeDate,f.SentDate\r\n");
            strSql.Append("FROM Wygl_Charge_CustomerChargeDetail a with (nolock) \r\n");
            strSql.Append("LEFT JOIN CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID\r\n");
            // The customer is reached through the sales row with TenementStatus = 1. Row d is
            // joined from that sales row, not directly from the charge.
            strSql.Append("LEFT JOIN Wygl_Tenement_Sales c  with (nolock) ON c.CustomerID= a.CustomerID AND c.TenementStatus =1\r\n");
            strSql.Append("LEFT JOIN Wygl_Tenement_CustomerInfo d with (nolock)  ON d.ID= c.CustomerID\r\n");
            strSql.Append("LEFT JOIN dbo.Wygl_Charge_ChargeItem e  with (nolock) ON e.ID = a.ChargeItemID\r\n");
            // Subquery t2 takes the largest detail ID among sent letter details for each customer
            // and house pair. Joining f on that ID supplies the SentDate of the latest letter sent
            // to them.
            strSql.Append("LEFT JOIN (\r\n");
            strSql.Append("SELECT DISTINCT MAX(ID) AS ID,CustomerID,HouseID FROM dbo.Wygl_Charge_ChargeLetterDetail\r\n");
            strSql.Append("where IsSent = 1\r\n");
            strSql.Append("GROUP BY CustomerID,HouseID\r\n");
            strSql.Append(") t2 ON t2.CustomerID = a.CustomerID AND t2.HouseID = a.HouseID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetterDetail f  with (nolock) ON f.ID = t2.ID\r\n");
            // Subquery t1 finds, per house, the latest RealDoDate among payments that are not
            // canceled, are entered into the account and fall outside the listed subject codes. It
            // is limited to houses in the precinct that have an overdue balance, and becomes
            // LastPaidDate.
            strSql.Append("LEFT JOIN(\r\n");
            strSql.Append("SELECT MAX(CustomerID) as CustomerID,HouseID,MAX(RealDoDate) AS LastPaidDate FROM(\r\n");
            strSql.Append("SELECT a.CustomerID,a.HouseID,e.RealDoDate FROM Wygl_Charge_CustomerChargeDetail a with (nolock) \r\n");
            strSql.Append("LEFT JOIN CRM_HouseInfo b  with (nolock) on b.ID = a.HouseID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargePayment e  with (nolock) ON e.CustomerID = a.CustomerID AND e.HouseID = a.HouseID AND e.IsCanceled = 0 and e.IsEnterAccount = 1 and e.SubjectCode not in ('300125','300105','301102')\r\n");
            strSql.Append("WHERE (a.ActualChargeSum-a.PaidChargeSum) > 0\r\n");
            // Both sides are cut to yyyy-mm-dd text, so the comparison works on whole days and
            // keeps only charges due strictly before today.
            strSql.Append("AND CONVERT(VARCHAR(10),ShouldChargeDate,120) < CONVERT(VARCHAR(10),GETDATE(),120)\r\n");
            // Appending the house's own ID and a closing pipe to AncestorID turns it into a
            // pipe-delimited path. If AncestorID were '|1|7|' and ID 42, the text '|1|7|42|'
            // matches precinctId 1, 7 or 42. The surrounding pipes stop precinct 4 from matching.
            // precinctId is an int, so only digits enter the SQL.
            strSql.AppendFormat("AND b.AncestorID + convert(varchar(10),b.ID) + '|' like '%|{0}|%'\r\n", precinctId);
            strSql.Append(") t GROUP BY t.HouseID\r\n");
            strSql.Append(") t1 ON t1.CustomerID = a.CustomerID AND t1.HouseID = a.HouseID\r\n");
            // d.ID != 0 is false-or-unknown when no customer row was joined, so charges without a
            // matched customer are dropped here as well.
            strSql.Append("WHERE a.IsCheck = 1 AND IsPaid != 2 AND d.ID != 0\r\n");
            strSql.Append("AND (a.ActualChargeSum-a.PaidChargeSum) > 0\r\n");
            strSql.Append("AND CONVERT(VARCHAR(10),ShouldChargeDate,120) < CONVERT(VARCHAR(10),GETDATE(),120)\r\n");
            strSql.AppendFormat("and b.AncestorID + convert(varchar(10),b.ID) + '|' like '%|{0}|%'\r\n", precinctId);
            //若有选中数据,则传递选中的数据IDs进行查询
            if (!string.IsNullOrEmpty(customerIds) && !string.IsNullOrEmpty(houseIds))
            {
                // Both lists must be filled for this filter. The two IN tests are independent, so
                // customers 1,2 with houses 10,20 also match the pair (1,20). Distinct prefixes
                // keep the two sets of parameter names from colliding in pl.
                strSql.AppendFormat("AND a.CustomerID IN({0}) AND a.HouseID IN({1})\r\n",
                    AddIdListParameters(pl, "CustomerIds", customerIds), AddIdListParameters(pl, "HouseIds", houseIds));
            }
            // A CustomerID of "0" is treated the same as no customer filter.
            if (!string.IsNullOrEmpty(CustomerID) && !CustomerID.Equals("0"))
            {
                strSql.Append("AND d.ID = @CustomerID\r\n");
                pl.addParameter("@CustomerID", SqlDbType.VarChar, 50, CustomerID);
            }
            if (!string.IsNullOrEmpty(CustomerName))
            {
                strSql.Append("AND d.CustomerName like '%' + @CustomerName + '%'\r\n");
                pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, CustomerName);
            }
            // As with CustomerID, "0" means no charge item filter.
            if (!string.IsNullOrEmpty(ChargeItemID) && ChargeItemID != "0")
            {
                strSql.Append("AND a.ChargeItemID = @ChargeItemID\r\n");
                pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 50, ChargeItemID);
            }
            // The date bounds are bound as text and compared with the date columns, leaving the
            // conversion to SQL Server.
            if (!string.IsNullOrEmpty(CalStartDate))
            {
                strSql.Append("AND a.CalcStartDate >= @CalStartDate\r\n");
                pl.addParameter("@CalStartDate", SqlDbType.VarChar, 0, CalStartDate);
            }
            if (!string.IsNullOrEmpty(CalEndDate))
            {
                strSql.Append("AND a.CalcEndDate <= @CalEndDate\r\n");
                pl.addParameter("@CalEndDate", SqlDbType.VarChar, 0, CalEndDate);
            }
            if (!string.IsNullOrEmpty(BeginDate))
            {
                strSql.Append("AND a.ShouldChargeDate >= @BeginDate\r\n");
                pl.addParameter("@BeginDate", SqlDbType.VarChar, 0, BeginDate);
            }
            if (!string.IsNullOrEmpty(EndDate))
            {
                strSql.Append("AND a.ShouldChargeDate <= @EndDate\r\n");
                pl.addParameter("@EndDate", SqlDbType.VarChar, 0, EndDate);
            }
            if (!string.IsNullOrEmpty(LastOperatorStartDate))
            {
                // A house with no qualifying payment has a NULL LastPaidDate. The comparison is
                // then unknown, so such houses fail this start-date filter.
                strSql.Append("and convert(varchar(10),t1.LastPaidDate,120) >= @LastOperatorStartDate\r\n");
                pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 0, LastOperatorStartDate);
            }
            if (!string.IsNullOrEmpty(LastOperatorEndDate))
            {
                // isnull turns a missing LastPaidDate into the empty string, which SQL Server
                // converts to 1900-01-01. Houses never paid therefore pass the end-date filter,
                // because '1900-01-01' sorts before any end date given.
                strSql.Append("and convert(varchar(10),isnull(t1.LastPaidDate,''),120) <= @LastOperatorEndDate\r\n");
                pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 0, LastOperatorEndDate);
            }
            // The last-sent parameters are registered before the IsIn branch because either branch
            // below may refer to them.
            if (!string.IsNullOrEmpty(LastSentStartDate))
            {
                pl.addParameter("@LastSentStartDate", SqlDbType.VarChar, 0, LastSentStartDate);
            }
            if (!string.IsNullOrEmpty(LastSentEndDate))
            {
                pl.addParameter("@LastSentEndDate", SqlDbType.VarChar, 0, LastSentEndDate);
            }
            // IsIn must not be null, since Equals is called on it. "1" keeps charges whose latest
            // sent letter falls inside the given range.
            if (IsIn.Equals("1"))
            {
                if (!string.IsNullOrEmpty(LastSentStartDate))
                {
                    strSql.Append("AND f.SentDate >= @LastSentStartDate\r\n");
                }
                if (!string.IsNullOrEmpty(LastSentEndDate))
                {
                    strSql.Append("AND f.SentDate <= @LastSentEndDate\r\n");
                }
            }
            else
            {
                // Any other IsIn value selects the opposite case: no letter sent yet, or the
                // latest one outside the range. With only a start date, that means NULL or earlier
                // than the start.
                if (!string.IsNullOrEmpty(LastSentStartDate) && string.IsNullOrEmpty(LastSentEndDate))
                {
                    strSql.Append("AND (f.SentDate IS NULL OR f.SentDate < @LastSentStartDate)\r\n");
                }
                if (string.IsNullOrEmpty(LastSentStartDate) && !string.IsNullOrEmpty(LastSentEndDate))
                {
                    strSql.Append("AND (f.SentDate IS NULL OR f.SentDate > @LastSentEndDate)\r\n");
                }
                // With both dates, rows are kept when the latest send is missing or lies before
                // the start or after the end. With neither date, no sent-date filter is added at
                // all.
                if (!string.IsNullOrEmpty(LastSentStartDate) && !string.IsNullOrEmpty(LastSentEndDate))
                {
                    strSql.Append("AND (f.SentDate IS NULL OR f.SentDate < @LastSentStartDate\r\n");
                    strSql.Append("or f.SentDate > @LastSentEndDate)\r\n");
                }
            }
            // Rows come back ordered by house.
            strSql.Append("ORDER BY a.HouseID\r\n");
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取催缴函详细
        /// </summary>
        /// <param name="letterDetailIds">催缴函ID</param>
        public DataTable GetArrearageChargeDetail(string letterDetailIds)
        {
            // Returns one row per link between a selected letter detail and a charge detail, so a
            // letter detail tied to three charges yields three rows.
            StringBuilder strSql = new StringBuilder();
            // The select list names two columns ID: the letter-detail ID first, then the
            // charge-detail ID. Reading them by position keeps them apart.
            strSql.Append("SELECT a.ID,c.ID,c.CustomerID,c.HouseID,f.CustomerName,e.HouseName,\r\n");
            // Style 120 at VARCHAR(100) keeps the full date and time text for the calculation
            // period. The int overload returns these two columns as raw dates instead.
            strSql.Append("CONVERT(varchar(100), c.CalcStartDate, 120) AS CalcStartDate, CONVERT(varchar(100), c.CalcEndDate, 120) AS CalcEndDate,c.ShouldChargeDate,d.ChargeItemName,\r\n");
            // This phone concatenation puts no space between mobile and work phone. The
            // letter-detail queries do put a space there.
            strSql.Append("c.ActualChargeSum-c.PaidChargeSum as LackChargeSum,c.Price,c.Amount,IsNull(b2.MobilePhone,'') + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,letter.Title\r\n");
            strSql.Append("FROM Wygl_Charge_ChargeLetterDetail a with (nolock) \r\n");
            // The path runs from letter detail to the ChargeLetterAndCharge link table to the
            // charge detail. Every later join hangs off the charge detail c.
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetterAndCharge b  with (nolock) ON a.ID = b.LetterDetailID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_CustomerChargeDetail c  with (nolock) ON c.ID = b.ChargeDetailID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeItem d with (nolock)  ON d.ID = c.ChargeItemID\r\n");
            strSql.Append("LEFT JOIN CRM_HouseInfo e with (nolock)  ON e.ID = c.HouseID\r\n");
            strSql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo f  with (nolock) ON f.ID = c.CustomerID\r\n");
            strSql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON f.ID = b2.CustomerID\r\n");
            // The letter is joined only to supply its Title on each row.
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetter letter WITH(NOLOCK) ON a.LetterID = letter.ID\r\n");
            ParameterList pl = new ParameterList();
            strSql.AppendFormat("WHERE a.ID IN({0})\r\n", AddIdListParameters(pl, "ID", letterDetailIds));
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 获取催缴函详细
        /// </summary>
        /// <param name="letterId">催缴函ID</param>
        public DataTable GetArrearageChargeDetail(int letterId)
        {
            // Same columns as the string overload, but chosen by letter. Only details that are
            // unchecked and sent are kept, as in GetLetterDetailByLetterId.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT a.ID,c.ID,c.CustomerID,c.HouseID,f.CustomerName,e.HouseName,\r\n");
            strSql.Append("c.CalcStartDate,c.CalcEndDate,c.ShouldChargeDate,d.ChargeItemName,\r\n");
            strSql.Append("c.ActualChargeSum-c.PaidChargeSum as LackChargeSum,c.Price,c.Amount,IsNull(b2.MobilePhone,'') + IsNull(b2.WorkPhone,'') + ' ' + IsNull(b2.HomePhone,'') as Phone,letter.Title\r\n");
            strSql.Append("FROM Wygl_Charge_ChargeLetter l with (nolock) \r\n");
            strSql.Append("LEFT JOIN  Wygl_Charge_ChargeLetterDetail a  with (nolock) ON a.LetterID = l.ID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetterAndCharge b  with (nolock) ON a.ID = b.LetterDetailID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_CustomerChargeDetail c  with (nolock) ON c.ID = b.ChargeDetailID\r\n");
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeItem d  with (nolock) ON d.ID = c.ChargeItemID\r\n");
            strSql.Append("LEFT JOIN CRM_HouseInfo e  with (nolock) ON e.ID = c.HouseID\r\n");
            strSql.Append("LEFT JOIN dbo.Wygl_Tenement_CustomerInfo f with (nolock)  ON f.ID = c.CustomerID\r\n");
            strSql.Append("LEFT JOIN Wygl_Tenement_IndividualInfo b2  with (nolock) ON f.ID = b2.CustomerID\r\n");
            // letter is a second join to the same letter table as l, through a.LetterID, so it
            // yields the same row and is used only for Title.
            strSql.Append("LEFT JOIN Wygl_Charge_ChargeLetter letter WITH(NOLOCK) ON a.LetterID = letter.ID\r\n");
            strSql.AppendFormat("WHERE l.ID = {0} and a.IsCheck = 0 and a.IsSent = 1\r\n", letterId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 生成催缴函
        /// </summary>
        public ReturnCode AddLetter(string condition)
        {
            // Every key read here must be present in the condition string. PrecinctID, IDS, Title
            // and Remark must not be null because they are trimmed.
            Dictionary<string, string> dict = ConditionToDict(condition);
            ParameterList pl = new ParameterList();
            // The trimmed PrecinctID text is handed to a BigInt parameter without a conversion
            // call, unlike the HouseID values elsewhere.
            pl.addParameter("@PrecinctID", SqlDbType.BigInt, 0, dict["PrecinctID"].Trim());
            pl.addParameter("@HouseIDList", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(dict["HouseIDList"]));
            pl.addParameter("@IDS", SqlDbType.VarChar, 0, dict["IDS"].Trim());
            pl.addParameter("@Title", SqlDbType.NVarChar, 200, dict["Title"].Trim());
            pl.addParameter("@Remark", SqlDbType.NVarChar, 500, dict["Remark"].Trim());
            pl.addParameter("@SentType", SqlDbType.VarChar, 10, dict["SentType"]);
            pl.addParameter("@SentNo", SqlDbType.NVarChar, 100, dict["SentNo"]);
            pl.addParameter("@SentDate", SqlDbType.VarChar, 10, dict["SentDate"]);
            pl.addParameter("@ChargeItemID", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(dict["ChargeItemID"]));
            pl.addParameter("@CalStartDate", SqlDbType.VarChar, 10, dict["CalStartDate"]);
            pl.addParameter("@CalEndDate", SqlDbType.VarChar, 10, dict["CalEndDate"]);
            pl.addParameter("@LastOperatorStartDate", SqlDbType.VarChar, 10, dict["LastOperatorStartDate"]);
            pl.addParameter("@LastOperatorEndDate", SqlDbType.VarChar, 10, dict["LastOperatorEndDate"]);
            pl.addParameter("@LastSentStartDate", SqlDbType.VarChar, 10, dict["LastSentStartDate"]);
            pl.addParameter("@LastSentEndDate", SqlDbType.VarChar, 10, dict["LastSentEndDate"]);
            // The condition key CustomerID is sent as @CID, not @CustomerID.
            pl.addParameter("@CID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(dict["CustomerID"]));
            pl.addParameter("@CustomerName", SqlDbType.NVarChar, 200, dict["CustomerName"]);
            pl.addParameter("@IsIn", SqlDbType.Int, 0, PublicFuction.CNullToInt(dict["IsIn"]));
            pl.addParameter("@BeginDate", SqlDbType.VarChar, 10, dict["BeginDate"]);
            pl.addParameter("@EndDate", SqlDbType.VarChar, 10, dict["EndDate"]);
            pl.addParameter("@LackChargeSum", SqlDbType.Decimal, 20, PublicFuction.CNullToDec(dict["LackChargeSum"]));
            // The operator ID comes from the OperUserID key in the condition, not from the current
            // session as in the search methods. It is converted with CNullToInt before binding to
            // the BigInt parameter.
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(dict["OperUserID"]));
            DataTable dt = new DataTable();
            // The ReturnCode produced by the procedure is passed straight back, so the caller
            // decides what counts as success.
            return COSystemLib.DataSource.RunProc("Charge_Letter_AddLetter", pl, dt);
        }
        /// <summary>
        /// 更新是否发送状态
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        public bool UpdateIsSent(string flow, string condition)
        {
            // flow is bound as @Title, and the batch first looks up the letter by that title. If
            // no letter has the title, @LetterID stays NULL and the UPDATEs below change nothing.
            try
            {
                StringBuilder strSql = new StringBuilder();
                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(flow));
                strSql.Append(" DECLARE @LetterID BIGINT;" +
                    "SELECT @LetterID = ID FROM dbo.Wygl_Charge_ChargeLetter WHERE Title = @Title; ");
                int index = 0;
                // Each entry has the form house_customer_chargeItem. For example, "10_3_7,11_3_7"
                // adds two UPDATE statements, with @HouseID0 = 10, @CustomerID0 = 3,
                // @ChargeItemID0 = 7 for the first and index 1 with house 11 for the second. Each
                // matching detail gets IsSent = 0.
                foreach (var s in condition.Split(','))
                {
                    // Empty entries, such as those from a trailing comma, are skipped. index only
                    // advances for used entries, so parameter suffixes stay consecutive.
                    if (!string.IsNullOrEmpty(s))
                    {
                        strSql.AppendFormat(" UPDATE Wygl_Charge_ChargeLetterDetail SET IsSent = 0" +
                            " WHERE LetterID = @LetterID AND CustomerID = @CustomerID{0} AND HouseID = @HouseID{0}" +
                            " AND ChargeItemID = @ChargeItemID{0} ", index);
                        // An entry with fewer than three underscore-separated parts throws
                        // IndexOutOfRangeException here, which the catch below rethrows.
                        pl.addParameter("@CustomerID" + index, SqlDbType.VarChar, 50, s.Split('_')[1]);
                        pl.addParameter("@HouseID" + index, SqlDbType.VarChar, 50, s.Split('_')[0]);
                        pl.addParameter("@ChargeItemID" + index, SqlDbType.VarChar, 50, s.Split('_')[2]);
                        index++;
                    }
                }
                // The whole batch runs as one Execute call. The method returns true when the Code
                // reported by Execute is greater than zero.
                return COSystemLib.DataSource.Execute(strSql.ToString(), pl).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 更新是签收状态
        /// </summary>
        /// <param name="flow">流水号</param>
        /// <returns></returns>
        public bool UpdateSignState(string flow)
        {
            // Sets SignState = 1 on every sent detail of the letter whose SerialNum equals flow.
            // Details not marked sent are left unchanged.
            try
            {
                StringBuilder strSql = new StringBuilder();
                ParameterList pl = new ParameterList();
                pl.addParameter("@SerialNum", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(flow));
                // The WHERE test on a.SerialNum discards detail rows without a matching letter, so
                // the LEFT JOIN behaves like an inner join here.
                strSql.Append(" UPDATE b SET SignState = 1 FROM Wygl_Charge_ChargeLetterDetail b WITH(NOLOCK) LEFT JOIN Wygl_Charge_ChargeLetter a WITH(NOLOCK) ON b.LetterID = a.ID" +
                        " WHERE b.IsSent = 1 AND a.SerialNum = @SerialNum; ");
                return COSystemLib.DataSource.Execute(strSql.ToString(), pl).Code > 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 撤销催缴函生成
        /// </summary>
        /// <param name="id">催缴函ID</param>
        /// <param name="ids">明细IDs</param>
        public ReturnCode UndoAddLetter(string ids, int id)
        {
            // ids is handed to the procedure as one comma-separated string and is not split in
            // this class.
            ParameterList pl = new ParameterList();
            pl.addParameter("@LetterID", SqlDbType.BigInt, 0, id);
            pl.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            return COSystemLib.DataSource.RunProc("Charge_Letter_UnDoAdd", pl, dt);
        }
        /// <summary>
        /// Calls the two-argument overload with 0 as the letter ID, so only the detail IDs are
        /// specific.
        /// </summary>
        public ReturnCode UndoAddLetter(string ids)
        {
            return UndoAddLetter(ids, 0);
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="signType">送达方式</param>
        /// <param name="signInfo">签收信息</param>
        /// <param name="signDate">签收日期</param>
        /// <param name="signIsSelf">是否收件人本人签收</param>
        /// <param name="returnDate">退件日期</param>
        /// <param name="returnReason">退件原因</param>
        /// <param name="declined">拒收日期</param>
        /// <param name="declinedReason">拒收原因</param>
        /// <param name="otherReason">其他原因</param>
        /// <param name="ids">催缴函明细Ids</param>
        public ReturnCode DoCheck(string letterId, string ids, int signType,
            string signInfo, string returnDate, string returnReason,
            string declined, string declinedReason, string otherReason,
            string signDate, string signIsSelf, string sentNo = "", string sentDate = "")
        {
            // letterId arrives as text and is converted with CNullToInt before binding to the
            // BigInt parameter. returnReason, declinedReason and otherReason must be non-null
            // because they are trimmed.
            ParameterList pl = new ParameterList();
            pl.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(letterId));
            pl.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            pl.addParameter("@SignType", SqlDbType.Int, 0, signType);
            pl.addParameter("@SignInfo", SqlDbType.VarChar, 0, signInfo);
            pl.addParameter("@ReturnDate", SqlDbType.VarChar, 10, returnDate);
            pl.addParameter("@ReturnReason", SqlDbType.NVarChar, 500, returnReason.Trim());
            pl.addParameter("@Declined", SqlDbType.VarChar, 10, declined);
            pl.addParameter("@DeclinedReason", SqlDbType.NVarChar, 500, declinedReason.Trim());
            pl.addParameter("@OtherReason", SqlDbType.NVarChar, 500, otherReason.Trim());
            // The single sign date is sent as @AllSignDate for all the details in ids.
            pl.addParameter("@AllSignDate", SqlDbType.VarChar, 10, signDate);
            pl.addParameter("@SignIsSelf", SqlDbType.Int, 0, PublicFuction.CNullToInt(signIsSelf));
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            // sentNo and sentDate default to empty strings when the caller leaves them out, and
            // are passed through as given.
            pl.addParameter("@SentNo", SqlDbType.VarChar, 500, sentNo);
            pl.addParameter("@SentDate", SqlDbType.VarChar, 500, sentDate);
            DataTable dt = new DataTable();
            return COSystemLib.DataSource.RunProc("Charge_Letter_DoCheck", pl, dt);
        }
        /// <summary>
        /// 撤回审核
        /// </summary> 
        /// <param name="letterId">催缴函id</param>
        /// <param name="ids">催缴函Ids</param>
        public ReturnCode UnDoCheck(string letterId, string ids)
        {
            // Takes the same letter ID and detail-ID list shape as DoCheck and hands them to the
            // procedure named for reversing it.
            ParameterList pl = new ParameterList();
            pl.addParameter("@LetterID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(letterId));
            pl.addParameter("@IDS", SqlDbType.VarChar, 0, ids);
            pl.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Ado.SystemUsers.UserID);
            DataTable dt = new DataTable();
            return COSystemLib.DataSource.RunProc("Charge_Letter_UnDoCheck", pl, dt);
        }
        /// <summary>
        /// 获取催缴函
        /// </summary>
        /// <param name="letterId">催缴函ID</param>
        public DataTable GetLetter(int letterId)
        {
            // Returns every column of the letter row with this ID, or an empty table when none
            // exists. letterId is an int, so the formatted SQL always holds a number.
            string strSql = string.Format("SELECT * FROM Wygl_Charge_ChargeLetter  with (nolock) where ID = {0}", letterId);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取收费项目
        /// </summary>
        public DataTable GetChargeItem()
        {
            // A NULL IsWork counts as '1', so items with no IsWork value are listed along with
            // those set to '1'. The list is ordered by the ChargeItem column.
            string strSql = "select ID,ChargeItemName from Wygl_Charge_ChargeItem  with (nolock) where isnull(IsWork,'1')='1' ORDER BY ChargeItem ";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 获取送达方式
        /// </summary>
        public DataTable GetSignType()
        {
            // Lists the same parameter type used for SignTypeName in GetLetterByDetailIds, leaving
            // out the entry whose ParamValue is 0.
            string strSql = "SELECT * FROM dbo.System_ParamValue  with (nolock) WHERE ParamTypeID = 3035230805 AND ParamValue != 0";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        #region 私有函数
        /// <summary>
        /// 检索条件转化为字典类型
        /// </summary>
        /// <param name="condition">检索条件</param>
        protected Dictionary<string, string> ConditionToDict(string condition)
        {
            // The condition string holds key∝value pairs separated by '§'. For example,
            // "Title∝abc§HouseID∝12" gives Title = abc and HouseID = 12. A null or empty condition
            // returns null rather than an empty dictionary.
            Dictionary<string, string> dict = null;
            if (!string.IsNullOrEmpty(condition))
            {
                dict = new Dictionary<string, string>();
                foreach (string strCondition in condition.Split('§'))
                {
                    if (!string.IsNullOrEmpty(strCondition))
                    {
                        // A segment with no '∝' makes conditionArr[1] throw. Text after a second
                        // '∝' is dropped. A repeated key keeps the last value, because the indexer
                        // overwrites. "Title∝" stores an empty string.
                        string[] conditionArr = strCondition.Split('∝');
                        dict[conditionArr[0]] = conditionArr[1];
                    }
                }
            }
            return dict;
        }
        /// <summary>
        /// 将逗号分隔的ID列表转为参数，返回参数名列表
        /// </summary>
        /// <param name="pl">参数列表</param>
        /// <param name="prefix">参数名前缀</param>
        /// <param name="ids">逗号分隔的ID</param>
        private string AddIdListParameters(ParameterList pl, string prefix, string ids)
        {
            // Names are numbered by how many IDs have been accepted, so blank entries leave no
            // gaps. For example, " 4,,8" gives prefix+"0" for 4 and prefix+"1" for 8. Each ID is
            // trimmed and bound as VarChar(50). A null or empty ids returns an empty string.
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(ids))
            {
                foreach (string id in ids.Split(','))
                {
                    if (string.IsNullOrEmpty(id.Trim()))
                    {
                        continue;
                    }
                    // The prefix keeps names unique when one ParameterList receives two ID lists,
                    // as with CustomerIds and HouseIds in GetArrearageChargeDetail_bak.
                    string name = "@" + prefix + names.Count;
                    pl.addParameter(name, SqlDbType.VarChar, 50, id.Trim());
                    names.Add(name);
                }
            }
            return string.Join(",", names.ToArray());
        }
        #endregion

        /// <summary>
        /// 判断是否全部项目
        /// </summary>
        /// <param name="ids">选中的ids</param> 
        public DataTable CheckSelected(string[] ids)
        {
            // Groups the selected houses by a project key taken from each house's ancestor path
            // and returns, per key, the matching house's ResName and the number of selected houses
            // under it.
            StringBuilder strSql = new StringBuilder();
            try
            {
                ParameterList pl = new ParameterList();
                // substring from position 2 drops AncestorID's first character, and the house's
                // own ID is then appended. For example, AncestorID '|1|7|' and ID 42 give
                // '1|7|42'. The project key is whatever dbo.Get_StrArrayStrOfIndex returns for
                // index 2 of that '|'-separated text.
                strSql.Append("  SELECT dbo.Get_StrArrayStrOfIndex(substring(a.AncestorID,2,len(a.AncestorID)-1)+convert(varchar(10),a.ID),'|',2) AS project,b.ResName,");
                // The same key expression is used to join b, so ResName is taken from the house
                // row whose ID equals the key.
                strSql.AppendFormat(" COUNT(1) from CRM_HouseInfo a WITH(NOLOCK) LEFT JOIN dbo.CRM_HouseInfo b WITH(NOLOCK) ON dbo.Get_StrArrayStrOfIndex(substring(a.AncestorID,2,len(a.AncestorID)-1)+convert(varchar(10),a.ID),'|',2) = b.ID ");
                // The array is joined with commas and split again by AddIdListParameters, so blank
                // entries are dropped. An empty array leaves the IN list empty.
                strSql.AppendFormat(" where a.ID in ({0}) GROUP BY dbo.Get_StrArrayStrOfIndex(substring(a.AncestorID,2,len(a.AncestorID)-1)+convert(varchar(10),a.ID),'|',2),b.ResName; ", AddIdListParameters(pl, "ID", string.Join(",", ids)));
                DataTable dt = new DataTable();
                COSystemLib.DataSource.Query(strSql.ToString(), pl, dt);
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
