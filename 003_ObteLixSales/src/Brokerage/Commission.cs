/*
 * Turns requests from the sales commission screens into stored procedure calls and single-row
 * lookups for commission ratio templates, public commission ratios and commission accrual records.
 * Search, add and modify methods take a '§'-separated list of URL-encoded key=value pairs, which
 * StringToHashTable turns into a Hashtable. Each then overwrites UserID with the value held in the
 * current HTTP session, builds a ParameterList and calls DataSource. Searches return the DataTable
 * the procedure filled, and the two GetOne methods run a select and flatten its first row into a
 * Hashtable of strings. Write methods return a ReturnCode whose Code and Summary may be replaced
 * by a "code|message" string from the procedure's first result cell, or set to -999 when an
 * exception is caught. All search and write methods read HttpContext.Current.Session, so they need
 * a live request with session state.
 */
using System;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using System.Web;

namespace ObteLix.Sales.Brokerage
{
    /// <summary>
    /// 佣金
    /// </summary>
    public class Commission
    {
        #region 通用
        /// <summary>
        /// The class has no fields, so one instance can serve any number of calls; each method
        /// builds its own tables, parameters and return values.
        /// </summary>
        public Commission()
        {
        }
        /// <summary>
        /// 将指定字符串分割为HashTable对象
        /// </summary>
        /// <param name="condition_string">需要被转换的字符串</param>
        /// <param name="p_1">字符串中行与行间的分割符</param>
        /// <param name="p_2">字符串中键与值之间的分割符</param>
        /// <param name="need_decode">是否需要URL解码</param>
        /// <returns>新的HashTable对象</returns>
        protected Hashtable StringToHashTable(String condition_string, Char p_1, Char p_2, bool need_decode)
        {
            // Each separator is wrapped in a one-element array for the Split(char[]) overload; p_1
            // separates pairs and p_2 separates a key from its value.
            Char[] rowDelimiter = { p_1 };
            Char[] colDelimiter = { p_2 };

            // This empty array is replaced by the Split result before it is read.
            String[] rows = new String[0];
            Hashtable condition = new Hashtable();

            // Split keeps empty entries, so an empty input or a trailing separator yields an empty
            // row, which the key check below skips. Example: "Title=A%20B§IsToExcel=1§" gives the
            // rows "Title=A%20B", "IsToExcel=1" and "".
            rows = condition_string.Split(rowDelimiter);
            for (int i = 0; i < rows.Length; i++)
            {
                // The key is the text before the first p_2. Keys are not URL-decoded, so they must
                // arrive plain and spelled exactly as callers look them up, such as "Title" or
                // "PrecinctID".
                String key = rows[i].Split(colDelimiter)[0];
                // Rows with an empty key are left out, including the empty row from a trailing
                // separator and a row that starts with p_2.
                if (key.Length == 0)
                    continue;
                // Only the second piece is kept, so "a=b=c" stores "b" under "a". A value that
                // must hold '=' has to be sent as %3D, which survives the split and is restored by
                // decoding. Each non-empty key must be followed by p_2, or this index has no
                // second piece to read and throws.
                String value = rows[i].Split(colDelimiter)[1];
                // Decoding runs after splitting, so encoded separators inside a value cannot break
                // the row and key split. In the example, "A%20B" becomes "A B".
                if (need_decode)
                    value = HttpUtility.UrlDecode(value);
                // Hashtable.Add throws ArgumentException on a repeated key, so each key may appear
                // only once in the string. Callers set UserID afterwards through the indexer,
                // which overwrites instead of throwing.
                condition.Add(key, value);
            }
            // The table is new on every call, so callers may add to or overwrite its entries
            // freely.
            return condition;

        }
        #endregion


        #region 标准模板
        /// <summary>
        /// 佣金设置 - 标准模板 - 查询
        /// </summary>
        /// <param name="Condition">查询参数</param>
        /// <returns></returns>
        public DataTable CommissionRatioSearch(string Condition)
        {
            Hashtable Conditions = new Hashtable();
            // The condition string is parsed into keys such as Title, BeginMonthValue and
            // EndMonthValue; the empty table created above is discarded.
            Conditions = StringToHashTable(Condition, '§', '=', true);
            // The indexer runs after parsing, so any UserID in the condition string is replaced by
            // the session's user ID before it reaches the procedure.
            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            // A missing key yields null from the Hashtable indexer and is handed to the CNullTo
            // helpers, so each parameter is added whether or not the screen sent that filter.
            ParameterList ListOfIn = new ParameterList();
            ListOfIn.addParameter("@Title", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(Conditions["Title"]));
            ListOfIn.addParameter("@BeginMonthValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginMonthValue"]));
            ListOfIn.addParameter("@EndMonthValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndMonthValue"]));
            // SearchSource and IsToExcel go in as TinyInt flags, the same pair that all three
            // searches send.
            ListOfIn.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["SearchSource"]));
            ListOfIn.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["IsToExcel"]));
            ListOfIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(Conditions["UserID"]));

            DataTable dt_res = new DataTable();
            // RunProc fills dt_res with the procedure's result set, and that table is what the
            // caller receives.
            ReturnCode rc = DataSource.RunProc("Sales_Commission_Ratio_Search", ListOfIn, dt_res);

            return dt_res;
        }
        /// <summary>
        /// 佣金设置 - 公共佣金比例 - 查询
        /// </summary>
        /// <param name="Condition">查询参数</param>
        /// <returns></returns>
        public DataTable PublicCommissionRatioSearch(string Condition)
        {
            Hashtable Conditions = new Hashtable();
            // Keys read below are PrecinctID, BusinessUserID, BeginYearValue and EndYearValue,
            // plus the two flags.
            Conditions = StringToHashTable(Condition, '§', '=', true);
            // As in the template search, the session user replaces any UserID sent by the screen.
            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList ListOfIn = new ParameterList();
            // The precinct and business user IDs go through CNullToInt64 for BigInt parameters,
            // while the year bounds are sent as text of at most 10 characters.
            ListOfIn.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["PrecinctID"]));
            ListOfIn.addParameter("@BusinessUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["BusinessUserID"]));
            ListOfIn.addParameter("@BeginYearValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginYearValue"]));
            ListOfIn.addParameter("@EndYearValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndYearValue"]));
            ListOfIn.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["SearchSource"]));
            ListOfIn.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["IsToExcel"]));
            ListOfIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(Conditions["UserID"]));

            DataTable dt_res = new DataTable();
            // The filled table is returned unchanged, as in the template search.
            ReturnCode rc = DataSource.RunProc("Sales_Commission_PublicRatio_Search", ListOfIn, dt_res);

            return dt_res;
        }
        #endregion

        #region end

        /// <summary>
        /// 计提情况 - 查询
        /// </summary>
        /// <param name="Condition">查询参数</param>
        /// <returns></returns>
        public DataTable CommissionSearch(string Condition)
        {
            Hashtable Conditions = new Hashtable();
            // The accrual search reads the widest set of keys in this class: date ranges, house
            // and customer names, precinct and broker.
            Conditions = StringToHashTable(Condition, '§', '=', true);
            // The session user replaces any UserID in the parsed conditions, as in the other
            // searches.
            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList ListOfIn = new ParameterList();
            ListOfIn.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(Conditions["PrecinctID"]));
            // Each range is a begin/end pair of text values up to 10 characters; the procedure
            // receives them as strings, not dates.
            ListOfIn.addParameter("@BeginCommissionDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginCommissionDate"]));
            ListOfIn.addParameter("@EndCommissionDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndCommissionDate"]));
            ListOfIn.addParameter("@BeginFinishAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginFinishAt"]));
            ListOfIn.addParameter("@EndFinishAt", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndFinishAt"]));
            // The screen keys BeginRealDoDate and EndRealDoDate feed the parameters @BeginDate and
            // @EndDate, so a caller must use the RealDo names for this range to filter.
            ListOfIn.addParameter("@BeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginRealDoDate"]));
            ListOfIn.addParameter("@EndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndRealDoDate"]));
            // House and customer names allow up to 100 characters each.
            ListOfIn.addParameter("@HouseName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(Conditions["HouseName"]));
            ListOfIn.addParameter("@CustomerName", SqlDbType.VarChar, 100, PublicFuction.CNullToStr(Conditions["CustomerName"]));
            ListOfIn.addParameter("@BeginContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["BeginContractDate"]));
            ListOfIn.addParameter("@EndContractDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["EndContractDate"]));
            // The broker filter reads the BusinessUserID key, the same key the public ratio search
            // uses, and sends it as @BrokerID.
            ListOfIn.addParameter("@BrokerID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(Conditions["BusinessUserID"]));
            ListOfIn.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["SearchSource"]));
            ListOfIn.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(Conditions["IsToExcel"]));
            ListOfIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(Conditions["UserID"]));

            DataTable dt_res = new DataTable();
            // Result rows land in dt_res, which is returned as the search result.
            ReturnCode rc = DataSource.RunProc("Sales_Commission_Search", ListOfIn, dt_res);

            return dt_res;
        }
        #endregion
        #region 标准模板
        /// <summary>
        /// 佣金设置 - 标准模板 - 获取单条数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Hashtable CommissionRatioGetOne(string ID)
        {
            string picData = string.Empty;
            Hashtable Conditions = new Hashtable();

            // The ID is run through CNullToInt64 before concatenation, so the select text carries
            // that converted value. The left join keeps the template row when no user matches
            // OpUserId, leaving OpUserName null.
            string sql = @"
select a.*,e.UserName as OpUserName 
from Sales_Commission_Ratio a with(nolock)    
left join System_Users e with(nolock) on e.UserID = a.OpUserId   
 WHERE a.ID= " + PublicFuction.CNullToInt64(ID);

            DataTable dt_DataTable = new DataTable();
            // Any failure in this block lands in the catch and yields an empty Hashtable,
            // including Rows[0] on an empty result when no row has this ID. Callers can tell a
            // found record from none by whether Count is zero.
            try
            {
                DataSource.Query(sql, null, dt_DataTable);
                // Only the first row is read; any further rows are ignored.
                int index_row = 0;

                // ID, OpUserId and Remark use ToString, which turns DBNull into an empty string,
                // while the other columns go through CNullToStr.
                Conditions["ID"] = (dt_DataTable.Rows[index_row])["ID"].ToString();
                Conditions["Title"] = (dt_DataTable.Rows[index_row])["Title"].ToString();
                Conditions["MonthValue"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["MonthValue"]);
                // OpDate stays "" when CNullToStr yields an empty string. Otherwise it is
                // reformatted as "yyyy-MM-dd HH:mm", dropping seconds; a value Convert.ToDateTime
                // cannot read throws and empties the whole result through the catch.
                Conditions["OpDate"] = (PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["OpDate"]) == "" ? "" : Convert.ToDateTime(((DataRow)dt_DataTable.Rows[index_row])["OpDate"]).ToString("yyyy-MM-dd HH:mm"));
                Conditions["OpUserId"] = (dt_DataTable.Rows[index_row])["OpUserId"].ToString();
                Conditions["OpUserName"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["OpUserName"]);
                Conditions["Remark"] = (dt_DataTable.Rows[index_row])["Remark"].ToString();
            }
            catch (Exception eee)
            {
                // A new table replaces the old one instead of clearing it, so keys copied before
                // the failure are discarded and no partial record is returned.
                Conditions = new Hashtable();
            }
            return Conditions;
        }
        /// <summary>
        /// 佣金设置 - 公共佣金比例 - 获取单条数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Hashtable CommissionPublicRatioGetOne(string ID)
        {
            string picData = string.Empty;
            Hashtable Conditions = new Hashtable();

            // The left joins add the precinct name from CRM_HouseInfo and the operating and
            // business user names from System_Users. A missing match leaves that name null, which
            // CNullToStr reads below.
            string sql = @"select a.* 
	                ,h.HouseName as PrecinctName
	                ,u1.UserName as OpUserName,u2.UserName as BusinessUserName
	                from Sales_Commission_PublicRatio a with(nolock)     
	                left join CRM_HouseInfo h with(nolock) on h.ID = a.PrecinctID 
	                left join System_Users u1 with(nolock) on u1.UserID = a.OpUserID  
	                left join System_Users u2 with(nolock) on u2.UserID = a.BusinessUserID  WHERE a.ID= " + PublicFuction.CNullToInt64(ID);

            DataTable dt_DataTable = new DataTable();
            try
            {
                // As in the template lookup, an empty result or any conversion error ends in the
                // catch with an empty table.
                DataSource.Query(sql, null, dt_DataTable);
                int index_row = 0;

                Conditions["ID"] = (dt_DataTable.Rows[index_row])["ID"].ToString();
                Conditions["BusinessUserID"] = (dt_DataTable.Rows[index_row])["BusinessUserID"].ToString();
                Conditions["BusinessUserName"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["BusinessUserName"]);
                // PrecinctID goes through CNullToStr rather than ToString, so a null precinct also
                // comes back as an empty string.
                Conditions["PrecinctID"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["PrecinctID"]);
                Conditions["PrecinctName"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["PrecinctName"]);
                Conditions["YearValue"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["YearValue"]);
                Conditions["Employment"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["Employment"]);
                // The validity dates drop the time and use "yyyy-MM-dd", while OpDate below keeps
                // hours and minutes like the template lookup.
                Conditions["ValidBeginDate"] = (PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["ValidBeginDate"]) == "" ? "" : Convert.ToDateTime(((DataRow)dt_DataTable.Rows[index_row])["ValidBeginDate"]).ToString("yyyy-MM-dd"));
                Conditions["ValidEndDate"] = (PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["ValidEndDate"]) == "" ? "" : Convert.ToDateTime(((DataRow)dt_DataTable.Rows[index_row])["ValidEndDate"]).ToString("yyyy-MM-dd"));
                Conditions["OpDate"] = (PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["OpDate"]) == "" ? "" : Convert.ToDateTime(((DataRow)dt_DataTable.Rows[index_row])["OpDate"]).ToString("yyyy-MM-dd HH:mm"));
                Conditions["OpUserId"] = (dt_DataTable.Rows[index_row])["OpUserId"].ToString();
                Conditions["OpUserName"] = PublicFuction.CNullToStr(((DataRow)dt_DataTable.Rows[index_row])["OpUserName"]);
                Conditions["Remark"] = (dt_DataTable.Rows[index_row])["Remark"].ToString();
            }
            catch (Exception eee)
            {
                // A failure at any column discards everything copied so far.
                Conditions = new Hashtable();
            }
            return Conditions;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 添加
        /// </summary>
        /// <param name="insert_string">参数</param>
        /// <returns></returns>
        public ReturnCode CommissionRatioAdd(string insert_string)
        {
            // dt_ErrorMessage receives any rows the procedure returns, and its first cell is read
            // as a "code|message" status.
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable Conditions = new Hashtable();
            Conditions = StringToHashTable(insert_string, '§', '=', true);

            // The session user replaces any UserID sent in the insert string.
            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string SPName = "Sales_Commission_Ratio_Add";//存储过程的名称
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // The template fields and its user list go to the procedure in a single call.
                // BusinessUserIDs is passed as one unparsed string with size -1.
                Param_In.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Conditions["Title"]));
                Param_In.addParameter("@MonthValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["MonthValue"]));
                Param_In.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Conditions["Remark"]));
                Param_In.addParameter("@BusinessUserIDs", System.Data.SqlDbType.VarChar, -1, PublicFuction.CNullToStr(Conditions["BusinessUserIDs"]));
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["UserID"]));

                // RunProc's ReturnCode becomes the result first, so if the procedure returns no
                // status row, or one without a usable '|', the caller sees that code unchanged.
                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    // IndexOf > 0 needs a '|' that is not the first character. "1|Saved" sets Code
                    // 1 and Summary "Saved", while "|Saved" or "Saved" leave rc as RunProc
                    // returned it.
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        // Only the text between the first and second '|' becomes the Summary, so
                        // "2|a|b" yields "a".
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text goes through GetReplacedMessage before it reaches the caller.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                // -999 marks a caught exception as opposed to a code the procedure sent, whether
                // the exception came from RunProc or from reading the status row.
                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 公共佣金比例 - 添加
        /// </summary>
        /// <param name="insert_string">参数</param>
        /// <returns></returns>
        public ReturnCode CommissionPublicRatioAdd(string insert_string)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable Conditions = new Hashtable();
            // The public ratio record is described by precinct, business user, year, employment
            // value, validity range and remark.
            Conditions = StringToHashTable(insert_string, '§', '=', true);

            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string SPName = "Sales_Commission_PublicRatio_Add";//存储过程的名称
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // IDs and the year go through CNullToInt64, and Employment goes through CNullToDec
                // for the Decimal parameter.
                Param_In.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["PrecinctID"]));
                Param_In.addParameter("@BusinessUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["BusinessUserID"]));
                Param_In.addParameter("@YearValue", SqlDbType.Int, 0, PublicFuction.CNullToInt64(Conditions["YearValue"]));
                Param_In.addParameter("@Employment", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(Conditions["Employment"]));
                // The validity dates are sent as text of at most 10 characters, matching the
                // "yyyy-MM-dd" form the lookup returns.
                Param_In.addParameter("@ValidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["ValidBeginDate"]));
                Param_In.addParameter("@ValidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["ValidEndDate"]));
                Param_In.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Conditions["Remark"]));
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["UserID"]));

                // The status row handling below is the same as in CommissionRatioAdd, including
                // the -999 exception code.
                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 修改
        /// </summary>
        /// <param name="insert_string">参数</param>
        /// <returns></returns>
        public ReturnCode CommissionRatioModify(string insert_string)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable Conditions = new Hashtable();
            // Modify takes the same keys as CommissionRatioAdd plus ID, which selects the template
            // to change.
            Conditions = StringToHashTable(insert_string, '§', '=', true);

            // The session user replaces any UserID in the string, so the operator is always the
            // logged-in user.
            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string SPName = "Sales_Commission_Ratio_Modify";//存储过程的名称
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // ID comes from the parsed string rather than a separate argument, so the screen
                // must include ID in insert_string.
                Param_In.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(Conditions["ID"]));
                Param_In.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(Conditions["Title"]));
                Param_In.addParameter("@MonthValue", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["MonthValue"]));
                Param_In.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Conditions["Remark"]));
                // The full user list is sent again with the other fields on every modify.
                Param_In.addParameter("@BusinessUserIDs", System.Data.SqlDbType.VarChar, -1, PublicFuction.CNullToStr(Conditions["BusinessUserIDs"]));
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["UserID"]));

                // The status row may replace the code from RunProc, as in the add methods.
                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 公共佣金比例 - 修改
        /// </summary>
        /// <param name="insert_string">参数</param>
        /// <returns></returns>
        public ReturnCode CommissionPublicRatioModify(string insert_string)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            Hashtable Conditions = new Hashtable();
            // Modify takes the same keys as CommissionPublicRatioAdd plus ID, which selects the
            // record.
            Conditions = StringToHashTable(insert_string, '§', '=', true);

            Conditions["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string SPName = "Sales_Commission_PublicRatio_Modify";//存储过程的名称
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // As with the template modify, the ID must be part of insert_string.
                Param_In.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(Conditions["ID"]));
                Param_In.addParameter("@PrecinctID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["PrecinctID"]));
                Param_In.addParameter("@BusinessUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["BusinessUserID"]));
                Param_In.addParameter("@YearValue", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["YearValue"]));
                Param_In.addParameter("@Employment", SqlDbType.Decimal, 0, PublicFuction.CNullToDec(Conditions["Employment"]));
                Param_In.addParameter("@ValidBeginDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["ValidBeginDate"]));
                Param_In.addParameter("@ValidEndDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(Conditions["ValidEndDate"]));
                Param_In.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(Conditions["Remark"]));
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(Conditions["UserID"]));

                // Status handling and the -999 exception path match the other writes.
                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 删除
        /// </summary>
        /// <param name="ID">标准模板ID</param>
        /// <returns></returns>
        public ReturnCode CommissionRatioDelete(string ID)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            // Delete parses no condition string; only the template ID and the session user reach
            // the procedure.
            try
            {
                ParameterList ParamIn = new ParameterList();
                // ID is the bare identifier string and is converted by CNullToInt.
                ParamIn.addParameter("@CommissionRatioID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                ParamIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string SPName = "Sales_Commission_Ratio_Delete";
                rc = DataSource.RunProc(SPName, ParamIn, dt_ErrorMessage);

                // A status row, if returned, overrides the code from RunProc with the same
                // "code|message" rules as the add methods.
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {

                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // A caught exception yields Code -999 with the replaced message text.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 公共佣金比例 - 删除
        /// </summary>
        /// <param name="ID">公共佣金比例ID</param>
        /// <returns></returns>
        public ReturnCode PublicCommissionRatioDelete(string ID)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList ParamIn = new ParameterList();
                // Only the public ratio ID and the session user go to the procedure.
                ParamIn.addParameter("@PublicRatioID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                ParamIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string SPName = "Sales_Commission_PublicRatio_Delete";
                rc = DataSource.RunProc(SPName, ParamIn, dt_ErrorMessage);

                // A "code|message" row in the result replaces RunProc's code, following the same
                // rules as in the add methods.
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {

                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions follow the same -999 path as the template delete.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 复制
        /// </summary>
        /// <param name="ID">参数</param> 
        /// <returns></returns>
        public ReturnCode CommissionRatioCopy(string ID)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();

            // The copy itself is carried out inside the procedure; this method passes only the
            // source template ID and the session user.
            try
            {
                ParameterList ParamIn = new ParameterList();
                ParamIn.addParameter("@CommissionRatioID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                ParamIn.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string SPName = "Sales_Commission_Ratio_Copy";
                rc = DataSource.RunProc(SPName, ParamIn, dt_ErrorMessage);

                // The result is read back through the same status row as the other writes.
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {

                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions follow the same -999 path as the other writes.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 分配业务员
        /// </summary>
        /// <param name="id">主表ID</param>
        /// <param name="BusinessUserIDs">业务员ID</param>
        /// <returns></returns>
        public ReturnCode BusinessUserInsert(long id, string BusinessUserIDs)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Users are assigned to an existing template by its numeric id, so this call needs a
            // template that already exists.
            string SPName = "Sales_Commission_Ratio_BusinessUserInsert";
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // BusinessUserIDs is passed as given, without parsing or decoding, with size -1 as
                // in the add and modify calls.
                Param_In.addParameter("@BusinessUserIDs", SqlDbType.VarChar, -1, BusinessUserIDs);
                Param_In.addParameter("@CommissionRatioID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                // UserID is taken from the session directly, because this method parses no
                // condition string.
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                // A status row, if returned, overrides the code from RunProc, as in the other
                // writes.
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        /// <summary>
        /// 佣金设置 - 标准模板 - 取消分配业务员
        /// </summary>
        /// <param name="CommissionRatioDetailIDs">明细ID</param>
        /// <returns></returns>
        public ReturnCode BusinessUserDelete(string CommissionRatioDetailIDs)
        {
            DataTable dt_ErrorMessage = new DataTable();
            ReturnCode rc = new ReturnCode();
            // Removal is keyed by assignment detail rows rather than by template and user.
            string SPName = "Sales_Commission_Ratio_BusinessUserDelete";
            try
            {
                //存储过程的参数
                ParameterList Param_In = new ParameterList();
                // Callers pass the detail row IDs as one string, unconverted, not business user
                // IDs.
                Param_In.addParameter("@CommissionRatioDetailIDs", SqlDbType.VarChar, -1, CommissionRatioDetailIDs);
                Param_In.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(SPName, Param_In, dt_ErrorMessage);
                // The "code|message" status handling matches the insert.
                if (dt_ErrorMessage != null && dt_ErrorMessage.Rows.Count > 0)
                {
                    string XReturn = (((DataRow)dt_ErrorMessage.Rows[0])[0]).ToString();
                    if (XReturn.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(XReturn.Split('|')[0]);
                        rc.Summary = XReturn.Split('|')[1];
                    }
                }
            }
            catch (Exception e)
            {
                // The -999 exception path is the same as in every other write method here.
                rc.Summary = (new PublicFrame()).GetReplacedMessage(e.Message);

                rc.Code = -999;
            }

            return rc;
        }
        #endregion
    }
}
