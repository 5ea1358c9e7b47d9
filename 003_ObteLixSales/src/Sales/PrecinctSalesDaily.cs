/*
 * Provides data access for daily sales report records and their per-item detail rows. It covers
 * search, single-record read, add, modify and delete, plus importing, deleting and validating
 * detail rows. Search, add and modify take one '§'-separated string of URL-encoded key=value
 * pairs, which StringToHashTable turns into a Hashtable before stored-procedure parameters are
 * built from it. Every method except the single-record read sends the session's UserID. The write
 * methods read the procedure's first result cell as "code|message" and copy it into the
 * ReturnCode. If the call throws, they return Code -999 with a processed exception message.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace ObteLix.Sales.Sales
{
    public class PrecinctSalesDaily
    {
        public PrecinctSalesDaily()
        { }

        /// <summary>
        /// Splits condition_string on p_1 into items and each item on p_2 into a key and a value,
        /// URL-decoding the value when need_decode is set. For example, "Title=A%20B§Remark=x" with
        /// '§' and '=' yields Title → "A B" and Remark → "x". Every non-empty item must contain
        /// p_2, or indexing [1] throws. Only the text up to the second p_2 is kept as the value. A
        /// repeated key makes Hashtable.Add throw.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] split_char_1 = { p_1 }; //分割表条件字符串的分隔符  
            char[] split_char_2 = { p_2 };
            string[] each_item = new string[] { }; //表连接条件字符串数组元素
            System.Collections.Hashtable hashtable_result = new System.Collections.Hashtable();

            // Empty items come from a leading, trailing or doubled separator, such as
            // "§Title=A§§". They are skipped below.
            each_item = condition_string.Split(split_char_1);
            for (int i = 0; i < each_item.Length; i++)
            {
                if (each_item[i].Length == 0) continue;  //跳过空字符串

                string key = each_item[i].Split(split_char_2)[0];
                string value = each_item[i].Split(split_char_2)[1];
                // Decoding happens after the split, so an encoded '§' or '=' inside a value
                // survives as data instead of acting as a separator.
                if (need_decode) value = System.Web.HttpUtility.UrlDecode(value); //进行URL解码处理

                // An item such as "=x" has an empty key and is dropped, even though its value was
                // already decoded.
                if (key.Length == 0) continue;  //跳过空字符串

                hashtable_result.Add(key, value);
            }

            return hashtable_result;
        }

        #region 分校销售日报查询
        /// <summary>
        /// 分校销售日报查询
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable PrecinctSalesDailySearch(string Condition)
        {
            Hashtable oResult = new Hashtable();
            // Keys are looked up below with exact case, because Hashtable compares strings
            // case-sensitively. A caller must send Title, BeginStatisticsDate, EndStatisticsDate,
            // SearchSource and IsToExcel spelled exactly so, or the parameter receives the
            // converted null value.
            oResult = StringToHashTable(Condition, '§', '=', true);
            // This assignment runs after parsing, so any UserID key in the incoming string is
            // replaced by the session value.
            oResult["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
            oParam.addParameter("@Title", System.Data.SqlDbType.VarChar, 2000, COSystemLib.Base.PublicFuction.CNullToStr(oResult["Title"]));
            oParam.addParameter("@BeginStatisticsDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(oResult["BeginStatisticsDate"]));
            oParam.addParameter("@EndStatisticsDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(oResult["EndStatisticsDate"]));
            oParam.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(oResult["SearchSource"]));
            oParam.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(oResult["IsToExcel"]));
            oParam.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(oResult["UserID"]));
            DataTable oDT = new DataTable();
            // RunProc fills oDT, which is returned as it is. There is no try/catch here, so an
            // exception from the call reaches the caller.
            COSystemLib.Base.ReturnCode oResultCode = COSystemLib.DataSource.RunProc("Sales_PrecinctSalesDaily_Search", oParam, oDT);



            return oDT;
        }
        #endregion

        #region 分校销售日报获取一条记录
        /// <summary>
        /// 分校销售日报获取一条记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public System.Collections.Hashtable PrecinctSalesDailyGetOne(string ID)
        {
            string strSql = string.Empty;
            System.Collections.Hashtable oResult = new System.Collections.Hashtable();
            // The left join keeps a report row even when its creator has no matching user row;
            // CreateUserName is then null. WITH (NOLOCK) reads without taking shared locks, so
            // uncommitted data can be returned.
            strSql = @"
select a.*,e.UserName as CreateUserName 
from Sales_PrecinctSalesDaily a with(nolock)    
left join System_Users e with(nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";
            DataTable odt = new DataTable();
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // ID arrives as text and is converted to a 64-bit value before it is bound to @ID.
                oParam.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));
                COSystemLib.DataSource.Query(strSql, oParam, odt);

                int rowIndex = 0;
                // Only the first row is read. When no row matches, Rows[0] throws and the catch
                // below turns the result into an empty Hashtable.
                oResult["ID"] = odt.Rows[rowIndex]["ID"].ToString();
                oResult["Title"] = odt.Rows[rowIndex]["Title"].ToString();
                // A null or empty StatisticsDate gives "". Otherwise the value is converted to
                // DateTime and formatted as a ten-character year-month-day string. CreateDate
                // below also gets hours and minutes.
                oResult["StatisticsDate"] = COSystemLib.Base.PublicFuction.CNullToStr(odt.Rows[rowIndex]["StatisticsDate"]) == "" ? "" : System.Convert.ToDateTime(odt.Rows[rowIndex]["StatisticsDate"]).ToString("yyyy-MM-dd");
                oResult["CreateDate"] = COSystemLib.Base.PublicFuction.CNullToStr(odt.Rows[rowIndex]["CreateDate"]) == "" ? "" : System.Convert.ToDateTime(odt.Rows[rowIndex]["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                oResult["CreateUserId"] = odt.Rows[rowIndex]["CreateUserId"].ToString();
                oResult["CreateUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(odt.Rows[rowIndex]["CreateUserName"]);
                oResult["Remark"] = odt.Rows[rowIndex]["Remark"].ToString();
            }
            catch (System.Exception)
            {
                // Any failure, including a missing row or a missing column, returns an empty table
                // rather than a partly filled one, so callers can test Count to detect it.
                oResult = new System.Collections.Hashtable();
            }

            return oResult;
        }
        #endregion

        #region 分校销售日报新增记录
        /// <summary>
        /// 分校销售日报新增记录
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctSalesDailyAdd(string insert_string)
        {
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();
            Hashtable oResult = new Hashtable();

            // insert_string uses the same '§'/'=' format with URL-encoded values as the search
            // condition.
            oResult = StringToHashTable(insert_string, '§', '=', true);
            oResult["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string strProcedure = "Sales_PrecinctSalesDaily_Add";
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                oParam.addParameter("@Title", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(oResult["Title"]));
                oParam.addParameter("@StatisticsDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(oResult["StatisticsDate"]));
                oParam.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(oResult["Remark"]));
                // The lookup key starts with a lowercase "a" while the parameter name does not.
                // The caller's string must use "area2CompanyIDs" exactly, because the Hashtable
                // lookup is case-sensitive.
                oParam.addParameter("@Area2CompanyIDs", System.Data.SqlDbType.VarChar, -1, COSystemLib.Base.PublicFuction.CNullToStr(oResult["area2CompanyIDs"]));
                
                oParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(oResult["UserID"]));

                // RunProc's own ReturnCode is kept unless the procedure returns a first cell in
                // "code|message" form.
                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    // The check is > 0, so a '|' at position 0 leaves the RunProc result as it is.
                    // For "1|Saved", Code becomes 1 and Summary becomes "Saved". For "2|a|b",
                    // Summary becomes only "a", because just the second segment is taken.
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The raw exception text is passed through GetReplacedMessage, and -999 marks the
                // exception path so callers can tell it from procedure-reported codes.
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion

        #region 分校销售日报修改记录
        /// <summary>
        /// 分校销售日报修改记录
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctSalesDailyModify(string insert_string)
        {
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();
            Hashtable oResult = new Hashtable();

            // The ID of the record to change comes from the decoded string's ID key, not from a
            // separate argument.
            oResult = StringToHashTable(insert_string, '§', '=', true);
            oResult["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string strProcedure = "Sales_PrecinctSalesDaily_Modify";
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // A missing ID key yields whatever CNullToInt returns for null, so the procedure
                // receives that value as @ID.
                oParam.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(oResult["ID"]));
                oParam.addParameter("@Title", System.Data.SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(oResult["Title"]));
                oParam.addParameter("@StatisticsDate", System.Data.SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(oResult["StatisticsDate"]));
                oParam.addParameter("@Remark", System.Data.SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(oResult["Remark"]));
                oParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(oResult["UserID"]));

                // The code|message parsing that follows matches PrecinctSalesDailyAdd, so both
                // methods report results to callers in the same way.
                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion

        #region 楼盘销售日报删除整个日报记录
        /// <summary>
        /// 楼盘销售日报删除记录
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctSalesDailyDelete(string ID)
        {
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();

            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // @SalesDailyID identifies the whole report, and the procedure is responsible for
                // removing it. Its answer comes back through the same first-cell "code|message"
                // convention.
                oParam.addParameter("@SalesDailyID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                // The session value is bound as a string to a parameter declared as Int, leaving
                // the conversion to the parameter layer.
                oParam.addParameter("@UserID", System.Data.SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string strProcedure = "Sales_PrecinctSalesDaily_Delete";
                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion

        #region 楼盘销售日报导入
        /// <summary>
        /// 楼盘销售日报导入楼盘记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="area2CompanyIDs"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctInsert(long id, string area2CompanyIDs)
        {
            // Adds detail rows to the report with the given id, one for each entry in
            // area2CompanyIDs. The id list is passed to the procedure unchanged.
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();


            string strProcedure = "Sales_PrecinctSalesDaily_PrecinctInsert";
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // This string is not URL-decoded or parsed here. Its format is whatever
                // Sales_PrecinctSalesDaily_PrecinctInsert expects.
                oParam.addParameter("@Area2CompanyIDs", System.Data.SqlDbType.VarChar, -1, area2CompanyIDs);
                oParam.addParameter("@SalesDailyID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(id));
                // The session UserID is converted to a 64-bit value. A user who is not logged in
                // gives whatever CNullToInt64 returns for null.
                oParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                // The procedure's first cell in "code|message" form, when present, overrides the
                // code and summary from RunProc.
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion

        #region 楼盘销售日报删除楼盘记录
        /// <summary>
        /// 楼盘销售日报删除楼盘记录
        /// </summary>
        /// <param name="SalesDailyDetailIDs"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctDelete( string SalesDailyDetailIDs)
        {
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();

            string strProcedure = "Sales_PrecinctSalesDaily_PrecinctDelete";
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // Several detail-row IDs travel in one string, so the procedure can remove a whole
                // selection in a single call.
                oParam.addParameter("@SalesDailyDetailIDs", System.Data.SqlDbType.VarChar, -1, SalesDailyDetailIDs);

                oParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                // Result handling matches the other write methods: a "code|message" first cell
                // overrides RunProc's code, and an exception gives -999.
                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion

        #region 楼盘销售日报验证
        /// <summary>
        /// 楼盘销售日报验证
        /// </summary>
        /// <param name="SalesDailyDetailID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrecinctSendValidate(string SalesDailyDetailID)
        {
            DataTable oReturnDataTable = new DataTable();
            COSystemLib.Base.ReturnCode oResultCode = new COSystemLib.Base.ReturnCode();

            string strProcedure = "Sales_PrecinctSalesDaily_PrecinctSendValidate";
            try
            {
                COSystemLib.Base.ParameterList oParam = new COSystemLib.Base.ParameterList();
                // The ID string is handed to a BigInt parameter without conversion here, unlike
                // the other methods, which run IDs through a CNullTo helper first.
                oParam.addParameter("@SalesDailyDetailID", System.Data.SqlDbType.BigInt, 0, SalesDailyDetailID);

                oParam.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                // Whether validation passed is read from the returned code and summary. The method
                // returns a ReturnCode, not a boolean.
                oResultCode = COSystemLib.DataSource.RunProc(strProcedure, oParam, oReturnDataTable);
                if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                {
                    string rvl = oReturnDataTable.Rows[0][0].ToString();
                    if (rvl.IndexOf("|") > 0)
                    {
                        oResultCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rvl.Split('|')[0]);
                        oResultCode.Summary = rvl.Split('|')[1];
                    }
                }
            }
            catch (System.Exception ex)
            {
                oResultCode.Summary = (new COSystemLib.PublicFrame()).GetReplacedMessage(ex.Message);
                oResultCode.Code = -999;
            }

            return oResultCode;
        }
        #endregion
    }
}
