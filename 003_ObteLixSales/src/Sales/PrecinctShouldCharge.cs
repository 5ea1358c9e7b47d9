/*
 * Parses '§'-separated, URL-encoded "key=value" request strings into Hashtables and passes the
 * values as typed parameters to stored procedures, or to one parameterized query, through
 * COSystemLib.DataSource. The class holds no state, and every method except
 * PrecinctShouldChargeGetOne reads UserID from HttpContext.Current.Session, so those calls need a
 * live web request with a session. Search returns the procedure's DataTable as filled, and GetOne
 * turns the first matching row into a Hashtable of strings with formatted dates. The add, modify,
 * delete, copy and precinct methods share one result pattern. They run a procedure, and if the
 * first cell of its first result row holds "code|summary", those two parts replace the ReturnCode
 * from RunProc. Any exception becomes Code -999 with a message from
 * PublicFrame.GetReplacedMessage.
 */
using System;
using System.Collections;
using System.Web;
using System.Data;
using COSystemLib.Base;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 实现停车场应收管理列表操作
    /// </summary>
    public class PrecinctShouldCharge
    {
        /// <summary>
        /// Nothing to set up, because the class has no fields and each call works only on its own
        /// arguments and the session.
        /// </summary>
        public PrecinctShouldCharge()
        {

        }

        /// <summary>
        /// Splits condition_string on p_1 into pieces, then splits each piece on p_2. The key is
        /// the text before the first p_2 and the value is the text after it. For example,
        /// "Title=a%20b§Remark§" with '§', '=' and decoding gives {Title: "a b", Remark: ""}, and
        /// the empty piece after the trailing '§' is skipped. A null condition_string fails at
        /// Split.
        /// </summary>
        protected System.Collections.Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            char[] splitChar = new char[] { p_1 };
            char[] dataSplitChar = new char[] { p_2 };
            string[] paramSplit = new string[0];
            System.Collections.Hashtable htCondition = new System.Collections.Hashtable();
            paramSplit = condition_string.Split(splitChar);
            for (int i = 0; i < paramSplit.Length; i++)
            {
                // Only pair[0] and pair[1] are read, so with "A=1=2" the key is "A", the value is
                // "1" and "=2" is dropped.
                string[] pair = paramSplit[i].Split(dataSplitChar);
                string strKey = pair[0];
                // A piece with no p_2, such as "Remark", still becomes a key, with an empty value.
                string strValue = pair.Length > 1 ? pair[1] : string.Empty;
                // Decoding applies to the value only; the key is used exactly as written.
                if (need_decode)
                {
                    //解码
                    strValue = System.Web.HttpUtility.UrlDecode(strValue);
                }
                // Empty keys come from empty pieces, such as a leading or trailing p_1 or "=x",
                // and are ignored instead of being stored under "".
                if (strKey.Length == 0)//如果关键字为空，则直接跳过
                {
                    continue;
                }

                // Hashtable.Add throws ArgumentException if the same key appears twice in the
                // string. The default Hashtable compares keys case-sensitively, so "Title" and
                // "title" are different keys.
                htCondition.Add(strKey, strValue);
            }
            return htCondition;
        }
        #region 列表
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="Condition">查询条件</param>
        /// <returns></returns>
        public DataTable PrecinctShouldChargeSearch(string Condition)
        {
            Hashtable htCondition = new Hashtable();
            // The request string uses '§' between pairs and '=' inside a pair, and its values are
            // URL-decoded.
            htCondition = StringToHashTable(Condition, '§', '=', true);
            // Set after parsing, so any UserID sent in the request string is replaced by the
            // session's value.
            htCondition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

            ParameterList paramList = new ParameterList();
            // A key missing from the request reads as null from the Hashtable and is passed
            // through the CNullTo helpers before it becomes a parameter value.
            paramList.addParameter("@Title", SqlDbType.VarChar, 2000, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["Title"]));
            paramList.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["BeginStatisticsDate"]));
            paramList.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["EndStatisticsDate"]));
            // SearchSource and IsToExcel are converted to integers and sent as TinyInt, with size
            // 0.
            paramList.addParameter("@SearchSource", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(htCondition["SearchSource"]));
            paramList.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(htCondition["IsToExcel"]));
            // UserID goes to the procedure as Int here, while Add, Modify and the precinct methods
            // send it as BigInt.
            paramList.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToInt(htCondition["UserID"]));
            DataTable dt = new DataTable();
            // The procedure fills dt, and that table is returned whatever rtnCode holds.
            ReturnCode rtnCode = COSystemLib.DataSource.RunProc("Sales_PrecinctShouldCharge_Search", paramList, dt);
            return dt;
        }

        #endregion 列表

        #region 查询单条
        /// <summary>
        /// 查询单条
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
		public Hashtable PrecinctShouldChargeGetOne(string ID)
        {
            string strSql = string.Empty;
            Hashtable htData = new Hashtable();
            // The LEFT JOIN keeps the record even when no System_Users row matches CreateUserId;
            // CreateUserName is then DBNull.
            strSql = @"
select a.*,e.UserName as CreateUserName 
from Sales_PrecinctShouldCharge a with(nolock)    
left join System_Users e with(nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList paramList = new ParameterList();
                // The string ID is converted to Int64 to match the BigInt parameter.
                paramList.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(ID));
                COSystemLib.DataSource.Query(strSql, paramList, dt);
                // Only the first row is read. If no row matches, dt.Rows[0] throws, the catch
                // runs, and the caller gets an empty Hashtable.
                int i = 0;
                htData["ID"] = dt.Rows[i]["ID"].ToString();
                htData["Title"] = dt.Rows[i]["Title"].ToString();
                // A null or empty date stays "" instead of going to Convert.ToDateTime. Otherwise
                // StatisticsDate and ReportDate are formatted as yyyy-MM-dd, and CreateDate also
                // keeps hours and minutes.
                htData["StatisticsDate"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["StatisticsDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["StatisticsDate"]).ToString("yyyy-MM-dd");
                htData["ReportDate"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["ReportDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["ReportDate"]).ToString("yyyy-MM-dd");
                htData["CreateDate"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CreateDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                // All values are stored as strings, so callers compare against text, not numbers
                // or DateTime.
                htData["CreateUserId"] = dt.Rows[i]["CreateUserId"].ToString();
                htData["CreateUserName"] = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[i]["CreateUserName"]);
                htData["Remark"] = dt.Rows[i]["Remark"].ToString();
            }
            catch (Exception)
            {
                // Any failure throws away fields already copied, so a non-empty result always
                // holds every field set in the try block.
                htData = new Hashtable();
            }
            return htData;
        }

        #endregion 查询单条

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
		public ReturnCode PrecinctShouldChargeAdd(string insert_string) {
			DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();

			Hashtable htCondition = new Hashtable();
			// The same '§' and '=' format as the search string, with values URL-decoded.
			htCondition = StringToHashTable(insert_string, '§', '=', true);
            htCondition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

			string procName = "Sales_PrecinctShouldCharge_Add";
			try {
				ParameterList paramList = new ParameterList();
			                   // Title is sent with size 0. Remark is limited to 4000, and the two
			                   // dates to 10 characters, which fits a yyyy-MM-dd value.
			                   paramList.addParameter("@Title", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["Title"]));
			                   paramList.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["StatisticsDate"]));
			                   paramList.addParameter("@ReportDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["ReportDate"]));
			                   paramList.addParameter("@Remark", SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["Remark"]));
                               // The key is read as "area2CompanyIDs" with a lowercase first
                               // letter; the case-sensitive lookup needs that exact spelling in
                               // the request. Size -1 is passed for the full-length VarChar.
                               paramList.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["area2CompanyIDs"]));
			                   paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(htCondition["UserID"]));
				// rtnCode is what RunProc returns. It is kept unless the first result cell holds a
				// "code|summary" string.
				rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    // IndexOf > 0 needs a '|' after at least one character. "1|Saved" gives Code 1
                    // and Summary "Saved", while "|x" or "OK" leave rtnCode from RunProc
                    // unchanged. With "1|a|b", only "a" becomes the Summary.
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }

			}
			catch (Exception ex) {
                // Summary comes from GetReplacedMessage applied to the exception text, and Code
                // -999 marks a failure caught here instead of one reported by the procedure.
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
			}
            return rtnCode;
        }

        #endregion 添加

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
		public ReturnCode PrecinctShouldChargeModify(string insert_string) {
			DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();

			Hashtable htCondition = new Hashtable();
			// Modify reads the same request format as Add but needs an ID key, and it sends no
			// Area2CompanyIDs.
			htCondition = StringToHashTable(insert_string, '§', '=', true);
            htCondition["UserID"] = COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]);

			string procName = "Sales_PrecinctShouldCharge_Modify";
			try {
				ParameterList paramList = new ParameterList();
			                   // ID is converted with CNullToInt before being sent as BigInt, so
			                   // it passes through an int conversion.
			                   paramList.addParameter("@ID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(htCondition["ID"]));
			                   paramList.addParameter("@Title", SqlDbType.VarChar, 0, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["Title"]));
			                   paramList.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["StatisticsDate"]));
			                   paramList.addParameter("@ReportDate", SqlDbType.VarChar, 10, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["ReportDate"]));
			                   paramList.addParameter("@Remark", SqlDbType.VarChar, 4000, COSystemLib.Base.PublicFuction.CNullToStr(htCondition["Remark"]));
			                   paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(htCondition["UserID"]));
				// Its result is read the same way as Add: a leading "code|summary" cell overrides
				// what RunProc returned.
				rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);

                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
			}
			catch (Exception ex) {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
			}
            return rtnCode;
        }

        #endregion 修改

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
		public ReturnCode PrecinctShouldChargeDelete(string ID)
        {
            DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                COSystemLib.Base.ParameterList paramList = new COSystemLib.Base.ParameterList();
                // The record ID goes out as @ShouldChargeID, converted with CNullToInt, while the
                // session UserID is passed as a string to an Int parameter.
                paramList.addParameter("@ShouldChargeID", System.Data.SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                paramList.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string procName = "Sales_PrecinctShouldCharge_Delete";

                // The delete procedure reports its outcome through the same "code|summary" first
                // cell.
                rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion 删除

        #region 复制
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode PrecinctShouldChargeCopy(string ID)
        {
            DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            try
            {
                ParameterList paramList = new ParameterList();
                // Copy sends the same two parameters as Delete, and only the procedure name
                // differs.
                paramList.addParameter("@ShouldChargeID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt(ID));
                paramList.addParameter("@UserID", SqlDbType.Int, 4, COSystemLib.Base.PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["UserID"]));
                string procName = "Sales_PrecinctShouldCharge_Copy";

                // Whatever the copy produces is reported only through the ReturnCode; no new ID is
                // returned separately.
                rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion 复制

        #region 小区
        /// <summary>
        /// 添加小区
        /// </summary>
        /// <param name="area2CompanyIDs"></param>
        /// <returns></returns>
        public ReturnCode PrecinctInsert(long id, string area2CompanyIDs)
        {
            DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            string procName = "Sales_PrecinctShouldCharge_PrecinctInsert";
            try
            {
                ParameterList paramList = new ParameterList();
                paramList.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, area2CompanyIDs);
                // id is already a long, so CNullToInt64 only passes it through as the BigInt
                // value.
                paramList.addParameter("@ShouldChargeID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(id));
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
                rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        /// <summary>
        /// 删除小区
        /// </summary>
        /// <param name="ShouldChargeDetailIDs"></param>
        /// <returns></returns>
        public ReturnCode PrecinctDelete(string ShouldChargeDetailIDs)
        {
            DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            string procName = "Sales_PrecinctShouldCharge_PrecinctDelete";
            try
            {
                ParameterList paramList = new ParameterList();
                // Size -1 is passed for the VarChar parameter, as for Area2CompanyIDs, so long ID
                // lists are not cut to a fixed width.
                paramList.addParameter("@ShouldChargeDetailIDs", SqlDbType.VarChar, -1, ShouldChargeDetailIDs);
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
                rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        /// <summary>
        /// 发送数据验证
        /// </summary>
        /// <param name="ShouldChargeDetailID"></param>
        /// <returns></returns>
        public ReturnCode PrecinctSendValidate(string ShouldChargeDetailID)
        {
            DataTable dt_ID = new DataTable();
            ReturnCode rtnCode = new ReturnCode();
            string procName = "Sales_PrecinctShouldCharge_PrecinctSendValidate";
            try
            {
                ParameterList paramList = new ParameterList();
                // ShouldChargeDetailID is passed as the raw string to a BigInt parameter, without
                // the CNullToInt64 conversion the other methods apply.
                paramList.addParameter("@ShouldChargeDetailID", SqlDbType.BigInt, 0, ShouldChargeDetailID);
                paramList.addParameter("@UserID", SqlDbType.BigInt, 0, COSystemLib.Base.PublicFuction.CNullToInt64(System.Web.HttpContext.Current.Session["UserID"]));
                // As in every write method, the parameter list is built inside the try, so a
                // failure while reading the session ends as Code -999.
                rtnCode = COSystemLib.DataSource.RunProc(procName, paramList, dt_ID);
                if (dt_ID != null && dt_ID.Rows.Count > 0)
                {
                    string rtnDate = dt_ID.Rows[0][0].ToString();
                    if (rtnDate.IndexOf("|") > 0)
                    {
                        rtnCode.Code = COSystemLib.Base.PublicFuction.CNullToInt(rtnDate.Split('|')[0]);
                        rtnCode.Summary = rtnDate.Split('|')[1];
                    }
                }
            }
            catch (Exception ex)
            {
                rtnCode.Summary = new COSystemLib.PublicFrame().GetReplacedMessage(ex.Message);
                rtnCode.Code = -999;
            }
            return rtnCode;
        }

        #endregion 小区
    }
}
