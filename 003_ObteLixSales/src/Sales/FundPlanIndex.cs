/*
 * Reads and maintains yearly fund plan index records and the per-fund-class detail rows under
 * them. Searches and writes take one string of "name=value" entries separated by '§'.
 * StringToHashTable parses that string into a Hashtable, whose values fill typed parameters for a
 * stored procedure, and the session's UserID replaces any UserID in the string. Single-record and
 * detail reads run inline parameterised SQL through DataSource.Query. Add, Modify and Delete
 * return a ReturnCode, which a "code|message" reply in the first cell of the procedure's result
 * can overwrite, or which is set to -999 when an exception is caught.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib;
using COSystemLib.Base;
using System.Collections;

namespace ObteLix.Sales.Sales
{
	/// <summary>
	/// Holds no fields, so each call builds its own parameter list and DataTable, and calls do not
	/// affect one another.
	/// </summary>
	public class FundPlanIndex
	{
		public FundPlanIndex()
		{
		}
        // 将字符串条件转化为 hashtable
        // p_1: 字符串元素之间的分割符
        // p_2: 字符串参数名称和参数值之间的分割符
        // need_decode: 参数值是否需要 解码 编码
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] sp_1 = new char[] { p_1 };
            char[] sp_2 = new char[] { p_2 };
            string[] l_1 = new string[0];
            Hashtable al_1 = new Hashtable();
            // Splits on single characters only, e.g. "PrecinctName=A%20B§BeginYearValue=2020" with
            // '§' and '=' gives the pieces "PrecinctName=A%20B" and "BeginYearValue=2020".
            l_1 = condition_string.Split(sp_1);
            for (int i = 0; i < l_1.Length; i++)
            {
                // Only the name part is taken, and names are never URL-decoded, so they must
                // arrive as plain text.
                string key = l_1[i].Split(sp_2)[0];
                // An entry with no p_2, including the empty piece left by a trailing p_1, has no
                // value and is skipped.
                if (l_1[i].IndexOf(p_2) < 0) continue;
                // Only the text between the first and second p_2 is kept, so "Remark=a=b" yields
                // "a"; an '=' inside a value survives only if sent encoded as %3D and decoded
                // here.
                string value = l_1[i].Split(sp_2)[1];
                // UrlDecode turns "%20" and "+" into spaces, so a literal '+' in a value must be
                // sent as %2B.
                if (need_decode) value = HttpUtility.UrlDecode(value);
                // Entries with an empty name are skipped, so a leading separator is tolerated.
                if (key.Length == 0) continue;
                // Hashtable.Add throws ArgumentException on a repeated name, so naming one
                // parameter twice fails the whole call; every caller parses outside its try block,
                // so that exception reaches the caller.
                al_1.Add(key, value);
            }

            // For the example above the table holds PrecinctName → "A B" and BeginYearValue →
            // "2020".
            return al_1;
        }
        //通过条件获取查询结果
        public DataTable FundPlanIndexSearch(string Condition)
        {
            Hashtable ParmHt = new Hashtable();
            // Condition uses '§' between entries and '=' between each name and its URL-encoded
            // value.
            ParmHt = StringToHashTable(Condition, '§', '=', true);
            // Set after parsing, so the logged-in user from the session wins over any UserID sent
            // in Condition.
            ParmHt["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList parameters = new ParameterList();
            // Names absent from Condition read back from the Hashtable as null and go through the
            // CNullTo helpers before binding.
            parameters.addParameter("@PrecinctName", System.Data.SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(ParmHt["PrecinctName"]));
            parameters.addParameter("@BeginYearValue", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ParmHt["BeginYearValue"]));
            parameters.addParameter("@EndYearValue", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(ParmHt["EndYearValue"]));
            // SearchSource and IsToExcel are bound as tinyint flags; what they select is decided
            // inside Sales_FundPlanIndex_Search.
            parameters.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ParmHt["SearchSource"]));
            parameters.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(ParmHt["IsToExcel"]));
            parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(ParmHt["UserID"]));

            DataTable dtResult = new DataTable();
            ReturnCode errCodes = DataSource.RunProc("Sales_FundPlanIndex_Search", parameters, dtResult);
            return dtResult;
        }

        /// <summary>
        /// Looks up one header by ID with the creator's user name and flattens it to a Hashtable of
        /// strings; an empty Hashtable means no row matched or the query failed.
        /// </summary>
        public Hashtable FundPlanIndexGetOne(string ID)
        {
            Hashtable ht = new Hashtable();

            string sql_string = @"
select a.*,e.UserName as CreateUserName 
from Sales_FundPlanIndex a with (nolock)   
left join System_Users e with (nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";

            ParameterList parameters = new ParameterList();
            // The incoming string is converted with CNullToInt64 before it is bound as bigint.
            parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));

            DataTable tbGetResult = new DataTable();

            try
            {
                // The left join keeps a header whose creator has no System_Users row;
                // CreateUserName is then null and CNullToStr converts it.
                DataSource.Query(sql_string, parameters, tbGetResult);

                int i_a = 0;
                // With no matching row Rows[0] throws, which lands in the catch; that is how "not
                // found" becomes an empty Hashtable. DBNull.ToString() gives "", so null ID,
                // PrecinctID, CreateUserId or Remark read as "".
                ht["ID"] = tbGetResult.Rows[i_a]["ID"].ToString();
                ht["PrecinctID"] = tbGetResult.Rows[i_a]["PrecinctID"].ToString();
                ht["PrecinctName"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["PrecinctName"]);
                ht["CompanyType"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CompanyType"]);
                ht["YearValue"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["YearValue"]);
                // Formatted as yyyy-MM-dd HH:mm, dropping seconds; an empty string is stored
                // instead when the column converts to "".
                ht["CreateDate"] = (PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CreateDate"]) == "" ? "" : Convert.ToDateTime(tbGetResult.Rows[i_a]["CreateDate"]).ToString("yyyy-MM-dd HH:mm"));
                ht["CreateUserId"] = tbGetResult.Rows[i_a]["CreateUserId"].ToString();
                ht["CreateUserName"] = PublicFuction.CNullToStr(tbGetResult.Rows[i_a]["CreateUserName"]);
                ht["Remark"] = tbGetResult.Rows[i_a]["Remark"].ToString();
            }
            catch (Exception ex)
            {
                // Replaced rather than returned partly filled, so callers never see a half-built
                // record.
                ht = new Hashtable();
            }

            return ht;
        }

        /// <summary>
        /// Parses insert_string the same way as the search condition, binds the header fields plus
        /// IndexDetails, runs Sales_FundPlanIndex_Add and returns its ReturnCode, possibly replaced
        /// by the procedure's reply.
        /// </summary>
        public ReturnCode FundPlanIndexAdd(string insert_string)
        {
            DataTable tbResult = new DataTable();
            ReturnCode errCode = new ReturnCode();
            Hashtable ht = new Hashtable();
            // Parsing happens before the try block, so a duplicate name throws to the caller
            // instead of becoming -999.
            ht = this.StringToHashTable(insert_string, '§', '=', true);

            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sSqlString = "Sales_FundPlanIndex_Add";

            try
            {
                ParameterList parameters = new ParameterList();

                parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
                parameters.addParameter("@PrecinctName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["PrecinctName"]));
                parameters.addParameter("@CompanyType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CompanyType"]));
                parameters.addParameter("@YearValue", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["YearValue"]));
                parameters.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(ht["Remark"]));
                // IndexDetails goes to the procedure as one string; its layout is interpreted
                // there, not here.
                parameters.addParameter("@IndexDetails", System.Data.SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ht["IndexDetails"]));
                parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                // RunProc's own ReturnCode is kept unless the result table carries a reply
                // message.
                errCode = DataSource.RunProc(sSqlString, parameters, tbResult);
                if (tbResult != null && tbResult.Rows.Count > 0)
                {
                    string msg = tbResult.Rows[0][0].ToString();
                    // A reply counts only when its '|' comes after the first character: "0|Saved"
                    // gives Code 0 and Summary "Saved", while "|Saved" or "Saved" leave the
                    // RunProc code as it was. Text after a second '|' is dropped.
                    if (msg.IndexOf("|") > 0)
                    { errCode.Code = PublicFuction.CNullToInt(msg.Split('|')[0]); errCode.Summary = msg.Split('|')[1]; }
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including one from converting a parameter, yields
                // Code -999 with the message passed through GetReplacedMessage.
                errCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                errCode.Code = -999;
            }
            return errCode;
        }

        /// <summary>
        /// Same flow as FundPlanIndexAdd, but it updates the existing header named by the ID entry
        /// through Sales_FundPlanIndex_Modify.
        /// </summary>
        public ReturnCode FundPlanIndexModify(string insert_string)
        {
            DataTable tbResult = new DataTable();
            ReturnCode errCode = new ReturnCode();
            Hashtable ht = new Hashtable();
            ht = this.StringToHashTable(insert_string, '§', '=', true);

            ht["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string sSqlString = "Sales_FundPlanIndex_Modify";

            try
            {
                ParameterList parameters = new ParameterList();

                // The ID comes from the parsed string rather than a separate argument, so
                // insert_string must include an ID entry.
                parameters.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ht["ID"]));
                parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["PrecinctID"]));
                parameters.addParameter("@PrecinctName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(ht["PrecinctName"]));
                parameters.addParameter("@CompanyType", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["CompanyType"]));
                parameters.addParameter("@YearValue", System.Data.SqlDbType.Int, 0, PublicFuction.CNullToInt(ht["YearValue"]));
                parameters.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(ht["Remark"]));
                parameters.addParameter("@IndexDetails", System.Data.SqlDbType.NVarChar, -1, PublicFuction.CNullToStr(ht["IndexDetails"]));
                parameters.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ht["UserID"]));
                errCode = DataSource.RunProc(sSqlString, parameters, tbResult);
                if (tbResult != null && tbResult.Rows.Count > 0)
                {
                    string msg = tbResult.Rows[0][0].ToString();
                    // Reply parsing and the -999 fallback match FundPlanIndexAdd.
                    if (msg.IndexOf("|") > 0)
                    { errCode.Code = PublicFuction.CNullToInt(msg.Split('|')[0]); errCode.Summary = msg.Split('|')[1]; }
                }
            }
            catch (Exception ex)
            {
                errCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                errCode.Code = -999;
            }
            return errCode;
        }


        /// <summary>
        /// Deletes one header through Sales_FundPlanIndex_Delete, passing the ID and the session
        /// user, and reports through the same "code|message" and -999 rules as FundPlanIndexAdd.
        /// </summary>
        public ReturnCode FundPlanIndexDelete(string ID)
        {
            DataTable tbResult = new DataTable();
            ReturnCode errCode = new ReturnCode();

            try
            {
                ParameterList parameters = new ParameterList();

                parameters.addParameter("@FundPlanIndexID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // Read straight from the session, since there is no parsed string in this call.
                parameters.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string sSqlString = "Sales_FundPlanIndex_Delete";
                errCode = DataSource.RunProc(sSqlString, parameters, tbResult);
                if (tbResult != null && tbResult.Rows.Count > 0)
                {
                    string msg = tbResult.Rows[0][0].ToString();
                    if (msg.IndexOf("|") > 0)
                    { errCode.Code = PublicFuction.CNullToInt(msg.Split('|')[0]); errCode.Summary = msg.Split('|')[1]; }
                }
            }
            catch (Exception ex)
            {
                errCode.Summary = new PublicFrame().GetReplacedMessage(ex.Message);
                errCode.Code = -999;
            }
            return errCode;
        }

        /// <summary>
        /// Returns every detail row stored under one header, ordered by detail ID, with the raw
        /// per-month values.
        /// </summary>
        public DataTable FundPlanIndexDetailSearch(long IndexID)
        {
            DataTable dt = new DataTable();

            string sql = @"select * from Sales_FundPlanIndex_Detail with (nolock) where IndexID = @IndexID
                        order by ID ";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@IndexID", System.Data.SqlDbType.BigInt, 0, IndexID);

            DataSource.Query(sql, parameters, dt);

            return dt;
        }


        /// <summary>
        /// Finds the detail rows of the header or headers matching precinct, company type and year,
        /// and turns each MonthNIndex into the running total of months 1 to N. If several headers
        /// match, their details come back together.
        /// </summary>
        public DataTable FundPlanIndexDetailSearch(long PrecinctID, int CompanyType, int YearValue)
        {
            DataTable dt = new DataTable();

            // Example: monthly values 10, 20 and 30 come back as 10, 30 and 60. In SQL a null
            // addend makes the sum null, so one null month nulls that month's total and every
            // later one.
            string sql = @"select a.ID,a.IndexID,a.FundClassID,a.FundClassName
                        ,a.Month1Index,a.Month1Index + a.Month2Index as Month2Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index as Month3Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index as Month4Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index as Month5Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index as Month6Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index 
                        as Month7Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index + a.Month8Index 
                        as Month8Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index + a.Month8Index + a.Month9Index 
                        as Month9Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index + a.Month8Index + a.Month9Index + a.Month10Index 
                        as Month10Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index + a.Month8Index + a.Month9Index + a.Month10Index + a.Month11Index 
                        as Month11Index
                        ,a.Month1Index + a.Month2Index + a.Month3Index + a.Month4Index + a.Month5Index + a.Month6Index 
                        + a.Month7Index + a.Month8Index + a.Month9Index + a.Month10Index + a.Month11Index + a.Month12Index 
                        as Month12Index
                        from Sales_FundPlanIndex_Detail a with (nolock)
                        inner join Sales_FundPlanIndex b with (nolock) on a.IndexID = b.ID
                        where b.PrecinctID = @PrecinctID and b.CompanyType = @CompanyType and b.YearValue = @YearValue
                        order by ID ";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PrecinctID);
            parameters.addParameter("@CompanyType", System.Data.SqlDbType.Int, 0, CompanyType);
            parameters.addParameter("@YearValue", System.Data.SqlDbType.Int, 0, YearValue);

            DataSource.Query(sql, parameters, dt);

            return dt;
        }

    }
}
