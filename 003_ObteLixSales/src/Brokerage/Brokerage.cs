/*
 * Data access for sales commission (brokerage) records. It turns '§'-separated, URL-encoded
 * key=value request strings into typed SQL parameters and runs stored procedures or inline
 * queries. These cover commission records, their per-precinct system parameters, broker share
 * settings, approval rights and the current user's own commission list. The methods share no
 * fields: where a request string is parsed, StringToHashTable runs first and the session's UserID
 * then overwrites any user key before parameters are built. Write methods return a ReturnCode from
 * RunProc that the first result cell may override in 'code|message' form, with -999 on exceptions.
 * Single-record reads return a Hashtable of strings that is empty on any failure.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace ObteLix.Sales.Brokerage
{

    /// <summary>
    /// Keeps no instance state, so separate instances behave alike. Every public method except the
    /// two GetOne readers reads HttpContext.Current.Session["UserID"], so those methods must run
    /// inside a request that has a session.
    /// </summary>
    public class Brokerage
    {
        public Brokerage()
        { }

        #region 常用方法

        /// <summary>
        /// 将字符串参数转化为Hashtable
        /// </summary>
        /// <param name="condition_string"></param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // The two separators are wrapped in one-element arrays because String.Split is called
            // with a char array. p_1 separates entries and p_2 separates a key from its value.
            char[] parm1 = { p_1 };
            char[] parm2 = { p_2 };
            string[] str1;

            str1 = new string[] { };
            Hashtable ht = new Hashtable();

            // Splitting happens before any URL decoding, so a value can carry an encoded separator
            // such as %3D for '=' without breaking its entry apart. Example:
            // 'Title=A%3DB§PrecinctID=5§' with '§', '=' and decoding gives Title 'A=B' and
            // PrecinctID '5'. The empty segment after the trailing '§' is skipped below. A null
            // condition_string throws here.
            str1 = condition_string.Split(parm1);
            for (int i = 0; i < str1.Length; i++)
            {
                // Only the first two pieces of a pair are used: 'a=b=c' yields key 'a' and value
                // 'b'. A segment without the separator becomes a key with an empty value.
                string[] pair = str1[i].Split(parm2);
                String key = pair[0];
                String value = pair.Length > 1 ? pair[1] : string.Empty;
                // Only the value is decoded; keys are taken literally. HttpUtility.UrlDecode also
                // turns '+' into a space, so a literal plus in a value has to arrive as %2B.
                if (need_decode)
                    value = HttpUtility.UrlDecode(value);
                // Empty keys, such as the one produced by a trailing or doubled separator, are
                // dropped instead of being added.
                if (key.Length == 0)
                    continue;
                // Hashtable.Add throws ArgumentException on a repeated key. A string that names
                // the same field twice therefore makes the whole parse fail rather than keeping
                // either value.
                ht.Add(key, value);
            }
            // Callers read absent keys through the Hashtable indexer, which yields null for them,
            // and then pass the result through the PublicFuction conversion helpers.
            return ht;
        }
        #endregion


        #region 佣金管理
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="PrecinctID">项目</param>
        /// <param name="Title">佣金标题</param>
        /// <param name="BeginBrokerageDate">起始佣金日期</param>
        /// <param name="EndBrokerageDate">结束佣金日期</param>
        /// <param name="BeginRealDoDate">起始首次成交日期</param>
        /// <param name="EndRealDoDate">结束首次成交日期</param>
        /// <param name="HouseName">房间号</param>
        /// <param name="CustomerName">客户名称</param>
        /// <param name="ContractNumber">合同编号</param>
        /// <param name="BeginContractDate">起始合同签订日期</param>
        /// <param name="EndContractDate">结束合同签订日期</param>
        /// <param name="IsSubmitCheck">审核状态</param>
        /// <param name="IsCanceled">作废标识</param>
        /// <param name="SearchSource">查询来源 1:佣金管理 2:佣金查询</param>
        /// <param name="IsToExcel">是否导出Excel 1:是</param>
        /// <returns></returns>
        public DataTable BrokerageSearch(string Condition)
        {
            Hashtable htseach = new Hashtable();
            htseach = StringToHashTable(Condition, '§', '=', true);
            // This is written after parsing, so the session user replaces any UserID supplied in
            // the condition string. The indexer assignment overwrites instead of throwing as Add
            // would. The other methods that parse a request string repeat this order.
            htseach["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList pl = new ParameterList();
            // Keys are matched by exact, case-sensitive name in the default Hashtable, so a key
            // spelled differently by the caller arrives as a missing value.
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htseach["PrecinctID"]));
            pl.addParameter("@Title", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htseach["Title"]));
            // Dates travel as VarChar(10) strings, which is exactly the length of a yyyy-MM-dd
            // value.
            pl.addParameter("@BeginBrokerageDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["BeginBrokerageDate"]));
            pl.addParameter("@EndBrokerageDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["EndBrokerageDate"]));
            // The request keys BeginRealDoDate and EndRealDoDate feed the procedure parameters
            // @BeginDate and @EndDate, so the key names and parameter names differ here.
            pl.addParameter("@BeginDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["BeginRealDoDate"]));
            pl.addParameter("@EndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["EndRealDoDate"]));
            pl.addParameter("@HouseName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(htseach["HouseName"]));
            pl.addParameter("@CustomerName", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(htseach["CustomerName"]));
            pl.addParameter("@ContractNumber", System.Data.SqlDbType.VarChar, 100, PublicFuction.CNullToStr(htseach["ContractNumber"]));
            pl.addParameter("@BeginContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["BeginContractDate"]));
            pl.addParameter("@EndContractDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htseach["EndContractDate"]));
            // Multi-select values arrive joined with '∝' and are rewritten with commas for the
            // procedure. For example, '0∝2' becomes '0,2'; a value without '∝' passes through
            // unchanged. IsCanceled on the next line is treated the same way.
            pl.addParameter("@IsSubmitCheck", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(htseach["IsSubmitCheck"]).Replace("∝", ","));
            pl.addParameter("@IsCanceled", System.Data.SqlDbType.VarChar, 50, PublicFuction.CNullToStr(htseach["IsCanceled"]).Replace("∝", ","));
            pl.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htseach["SearchSource"]));
            pl.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htseach["IsToExcel"]));
            // This comes from the session value written above, not from the request.
            pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(htseach["UserID"]));
            DataTable dt = new DataTable();
            // The named procedure fills dt, and only that table is handed back, with rows and
            // columns as the procedure shapes them.
            ReturnCode rt = DataSource.RunProc("Sales_Brokerage_Search", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询单条信息
        /// </summary>
        /// <param name="ID">佣金ID</param>
        /// <returns></returns>
        public Hashtable BrokerageGetOne(string ID)
        {
            string SQLStr = string.Empty;
            Hashtable value = new Hashtable();

            // The record is joined to the user names of the brokerage user, operator and checker,
            // and to the house row for the precinct name. It is also joined to the precinct's row
            // in Sales_Brokerage_SystemParameter for the five Struggle values. When no parameter
            // row or value exists, isnull supplies 0.5 for StruggleKHTZ and 0 for the other four.
            // IsCanceled maps 0 and 1 to the two status labels and any other value to an empty
            // string.
            string sql = "select a.*, \r\n" +
                            "dbo.Get_SubmitCheckName(a.IsSubmitCheck,0) as IsSubmitCheckName, \r\n" +
                            "case a.IsCanceled when 0 then '有效' when  1 then '无效'  else '' end as IsCanceledName,   \r\n" +
                            "e.UserName as OpUserName,d.UserName as BrokerageUserName,   \r\n" +
                            "f.HouseName as PrecinctName, \r\n" +
                            "h.UserName as CheckUserName,   \r\n" +
                            "isnull(l.StruggleKHTZ,0.5) as StruggleKHTZ,   \r\n" +
                            "isnull(l.StruggleJDKF,0) as StruggleJDKF,   \r\n" +
                            "isnull(l.StruggleJYCC,0) as StruggleJYCC,   \r\n" +
                            "isnull(l.StruggleHTQD,0) as StruggleHTQD,   \r\n" +
                            "isnull(l.StruggleCK,0) as StruggleCK   \r\n" +
                            "from Sales_Brokerage a with(nolock)    \r\n" +
                            "left join System_Users d with(nolock) on d.UserID = a.BrokerageUserID  \r\n" +
                            "left join System_Users e with(nolock) on e.UserID = a.OpUserId   \r\n" +
                            "left join Crm_HouseInfo f with(nolock) on f.ID = a.PrecinctID  \r\n" +
                            "left join System_Users h with(nolock) on h.UserID = a.CheckUserID   \r\n" +
                            "left join Sales_Brokerage_SystemParameter l with(nolock) on l.PrecinctID = a.PrecinctID   \r\n" +
                            " WHERE a.ID= @ID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // The string ID is converted to a 64-bit value for the BigInt key.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(sql, pl, dt);
                // Only the first row is read. If a precinct has several parameter rows, the left
                // join can return several rows, and the rest are ignored.
                int the_index = 0;

                // With no matching row, Rows[0] throws and the catch below returns an empty table,
                // so callers test Count to detect a missing record. DBNull.ToString() gives an
                // empty string, so null columns become "" rather than failing.
                value["ID"] = dt.Rows[the_index]["ID"].ToString();
                value["PrecinctID"] = dt.Rows[the_index]["PrecinctID"].ToString();
                value["StruggleKHTZ"] = dt.Rows[the_index]["StruggleKHTZ"].ToString();
                value["StruggleJDKF"] = dt.Rows[the_index]["StruggleJDKF"].ToString();
                value["StruggleJYCC"] = dt.Rows[the_index]["StruggleJYCC"].ToString();
                value["StruggleHTQD"] = dt.Rows[the_index]["StruggleHTQD"].ToString();
                value["StruggleCK"] = dt.Rows[the_index]["StruggleCK"].ToString();
                value["Title"] = dt.Rows[the_index]["Title"].ToString();
                value["BrokerageNumber"] = dt.Rows[the_index]["BrokerageNumber"].ToString();
                value["PaymentSum"] = dt.Rows[the_index]["PaymentSum"].ToString();
                value["BrokerageSum"] = dt.Rows[the_index]["BrokerageSum"].ToString();
                value["NBrokerageSum"] = dt.Rows[the_index]["NBrokerageSum"].ToString();
                value["FBrokerageSum"] = dt.Rows[the_index]["FBrokerageSum"].ToString();
                value["RunningCoefficientChargeSum"] = dt.Rows[the_index]["RunningCoefficientChargeSum"].ToString();
                value["BrokeragePaidSum"] = dt.Rows[the_index]["BrokeragePaidSum"].ToString();


                // Date columns become yyyy-MM-dd text, or an empty string when the column is null
                // or empty. The check runs before Convert.ToDateTime, so a null never reaches the
                // conversion.
                value["BrokerageDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["BrokerageDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["BrokerageDate"]).ToString("yyyy-MM-dd"));
                value["BrokerageUserID"] = PublicFuction.CNullToStr(dt.Rows[the_index]["BrokerageUserID"]);
                value["PaidStartDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["PaidStartDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["PaidStartDate"]).ToString("yyyy-MM-dd"));
                value["PaidEndDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["PaidEndDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["PaidEndDate"]).ToString("yyyy-MM-dd"));
                value["BrokerageType"] = dt.Rows[the_index]["BrokerageType"].ToString();
                value["IsSubmitCheck"] = dt.Rows[the_index]["IsSubmitCheck"].ToString();
                value["CheckOpinion"] = PublicFuction.CNullToStr(dt.Rows[the_index]["CheckOpinion"]);
                value["CheckDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["CheckDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["CheckDate"]).ToString("yyyy-MM-dd"));
                value["CheckUserID"] = dt.Rows[the_index]["CheckUserID"].ToString();
                value["IsCanceled"] = dt.Rows[the_index]["IsCanceled"].ToString();
                value["OpDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["OpDate"]).ToString("yyyy-MM-dd"));
                value["OpUserId"] = dt.Rows[the_index]["OpUserId"].ToString();
                value["Remark"] = dt.Rows[the_index]["Remark"].ToString();
                value["IsSubmitCheckName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["IsSubmitCheckName"]);
                value["IsCanceledName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["IsCanceledName"]);
                value["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["OpUserName"]);
                value["BrokerageUserName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["BrokerageUserName"]);
                value["CheckUserName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["CheckUserName"]);
                value["PrecinctName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["PrecinctName"]);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing row or column, discards values filled so far,
                // so the caller never receives a half-populated table.
                value = new Hashtable();
            }
            return value;
        }

        /// <summary>
        /// 新增佣金
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode BrokerageAdd(string insert_string)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            Hashtable htwhere = new Hashtable();
            // Parsing and the session read sit outside the try. A duplicate key or a missing
            // HttpContext therefore throws to the caller instead of producing a -999 result.
            htwhere = StringToHashTable(insert_string, '§', '=', true);
            htwhere["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc_name = "Sales_Brokerage_Add";
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@Title", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htwhere["Title"]));
                pl.addParameter("@BrokerageUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["BrokerageUserID"]));
                pl.addParameter("@BrokerageDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["BrokerageDate"]));
                pl.addParameter("@PaidStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["PaidStartDate"]));
                pl.addParameter("@PaidEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["PaidEndDate"]));
                pl.addParameter("@BrokerageType", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htwhere["BrokerageType"]));
                pl.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(htwhere["Remark"]));
                pl.addParameter("@PaymentInfoList", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htwhere["PaymentInfoList"]));
                pl.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htwhere["IsSubmitCheck"]));
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["PrecinctID"]));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["UserID"]));
                // RunProc supplies the initial ReturnCode, and the first cell of the procedure's
                // result can then override it.
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    // Only row 0, column 0 is examined; further rows or columns are ignored.
                    string rtnstr = result.Rows[0][0].ToString();
                    // A first cell shaped 'code|message' replaces Code and Summary; for example,
                    // '1|saved' gives Code 1 and Summary 'saved'. IndexOf must be greater than
                    // zero, so text with no '|' or with '|' in the first position leaves RunProc's
                    // ReturnCode as it is. With more than one '|', only the text between the first
                    // two becomes Summary.
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        // The code text goes through CNullToInt, and the message is the second
                        // Split segment.
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // Errors thrown after parsing are reported in the return value. The exception
                // message passes through PublicFrame.GetReplacedMessage and Code becomes -999.
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 修改佣金
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode BrokerageModify(string insert_string)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            Hashtable htwhere = new Hashtable();
            // Parsing and the session override follow BrokerageAdd, again outside the try, so
            // parse errors reach the caller.
            htwhere = StringToHashTable(insert_string, '§', '=', true);
            htwhere["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc_name = "Sales_Brokerage_Modify";
            try
            {
                ParameterList pl = new ParameterList();
                // ID is the only parameter here beyond BrokerageAdd's list; the rest come from the
                // same keys, converted the same way.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["ID"]));
                pl.addParameter("@Title", System.Data.SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htwhere["Title"]));
                pl.addParameter("@BrokerageUserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["BrokerageUserID"]));
                pl.addParameter("@BrokerageDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["BrokerageDate"]));
                pl.addParameter("@PaidStartDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["PaidStartDate"]));
                pl.addParameter("@PaidEndDate", System.Data.SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htwhere["PaidEndDate"]));
                pl.addParameter("@BrokerageType", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htwhere["BrokerageType"]));
            
                pl.addParameter("@Remark", System.Data.SqlDbType.VarChar, 1000, PublicFuction.CNullToStr(htwhere["Remark"]));
                pl.addParameter("@PaymentInfoList", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htwhere["PaymentInfoList"]));
                pl.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htwhere["IsSubmitCheck"]));
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["PrecinctID"]));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["UserID"]));
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    // This uses the same 'code|message' override as BrokerageAdd: a '|' after
                    // position zero splits the first cell into Code and Summary.
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // Exceptions inside the try end as Code -999 with the replaced message, as in
                // BrokerageAdd.
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 删除佣金
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode BrokerageDelete(string ID)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();

            // Unlike the parsing methods, the session read happens inside the try, so a missing
            // session context ends as a -999 result rather than an exception.
            try
            {
                ParameterList pl = new ParameterList();
                // The ID string goes through CNullToInt and is sent as @BrokerageID.
                pl.addParameter("@BrokerageID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // The session UserID is passed as text, not converted here, for an Int parameter.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string proc_name = "Sales_Brokerage_Delete";
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    // This is the same 'code|message' override of the RunProc result used by the
                    // other write methods.
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 佣金审核
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="CheckOpinion"></param>
        /// <param name="IsSubmitCheck"></param>
        /// <returns></returns>
        public ReturnCode BrokerageSubmitCheck(string ID, string CheckOpinion, string IsSubmitCheck)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@BrokerageID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                // IsSubmitCheck and CheckOpinion go to the procedure exactly as given, with no
                // conversion here, unlike ID.
                pl.addParameter("@IsSubmitCheck", System.Data.SqlDbType.TinyInt, 0, IsSubmitCheck);
                pl.addParameter("@CheckOpinion", System.Data.SqlDbType.VarChar, 1000, CheckOpinion);
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string proc_name = "Sales_Brokerage_SubmitCheck";
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        // The first result cell, when shaped 'code|message', sets Code and Summary
                        // as in the other write methods.
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // Failures inside the try, including a missing session, become Code -999 with the
                // replaced exception message.
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 判断用户是否有佣金审核权限
        /// </summary>
        /// <param name="MenuID">菜单ID</param>
        /// <returns></returns>
        public bool JudgeUserBrokerageCheckRight(string MenuID)
        {
            DataTable dt = new DataTable();
            bool rtn = false;
            try
            {
                // The query selects the MenuRight strings for the given menu from every role the
                // session user belongs to, one row per matching role.
                string sqlstr = "SELECT MenuRight FROM System_RoleRight with(nolock) \r\n" +
                                " Where MenuID = @MenuID \r\n" +
                                "And Exists( \r\n" +
                                "Select 1 From System_RoleUser Where  UserID= @UserID And  RoleID=System_RoleRight.RoleID  \r\n" +
                                ") \r\n";
                ParameterList pl = new ParameterList();
                pl.addParameter("@MenuID", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(MenuID));
                // The user ID is converted with CNullToInt here, unlike the delete and check
                // methods, which pass the session value as text.
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]));
                DataSource.Query(sqlstr, pl, dt);

                if (dt != null && dt.Rows.Count > 0)
                {
                    bool have_right = false;
                    // The user has the right if any role's MenuRight starts with '1'. Example:
                    // rows '0110' and '1000' give true. Rows '0111' and '' give false, because
                    // only the first character is tested and empty strings are skipped.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string right = dt.Rows[i]["MenuRight"].ToString();
                        if (right != string.Empty)
                        {
                            // Once have_right is true, the expression keeps it true, so a later
                            // role cannot clear a right granted by an earlier one.
                            have_right = (!have_right && right.Length > 0 && right.Substring(0, 1).Equals("1")) ? true : have_right;
                        }
                    }
                    // No rows leaves rtn false, and so does the catch below for any query or
                    // session error.
                    rtn = have_right;
                }

            }
            catch (Exception err)
            { rtn = false; }
            return rtn;
        }

        /// <summary>
        /// 设置经纪人斗值
        /// </summary>
        /// <param name="BrokerageID"></param>
        /// <param name="BCIDList">@BCIDList</param> 
        /// <param name="BrokerInfoList">用户ID^^平均比率^^KHTZ^^JDKF^^JYCC^^HTQD^^CK</param>
        /// <returns></returns>
        public ReturnCode BrokerStruggleSet(string insert_string)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            Hashtable htwhere = new Hashtable();
            // The method expects keys BrokerageID, BCIDList and BrokerInfoList; the two lists are
            // forwarded as single strings. A list containing a raw '§' or '=' would be cut apart
            // during parsing, while percent-encoded characters survive until the decode step.
            htwhere = StringToHashTable(insert_string, '§', '=', true);
            htwhere["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc_name = "Sales_Brokerage_BrokerStruggleSet";
            try
            {
                ParameterList pl = new ParameterList();
                // BrokerageID is converted to 64 bits here, while BrokerageDelete and
                // BrokerageSubmitCheck use CNullToInt for a parameter of the same name.
                pl.addParameter("@BrokerageID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["BrokerageID"]));
                pl.addParameter("@BCIDList", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htwhere["BCIDList"]));
                pl.addParameter("@BrokerInfoList", System.Data.SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htwhere["BrokerInfoList"]));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["UserID"]));
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    // The first result cell may override Code and Summary in 'code|message' form;
                    // otherwise RunProc's ReturnCode stands.
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                // Errors after parsing become Code -999 with the replaced exception message.
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }
        #endregion



        #region 佣金系统参数
        /// <summary>
        /// 佣金系统参数查询
        /// </summary>
        /// <param name="PrecinctID">项目</param>
        /// <param name="SearchSource">查询来源 1:佣金管理 2:佣金查询</param>
        /// <param name="IsToExcel">是否导出Excel 1:是</param>
        /// <returns></returns>
        public DataTable BrokerageSystemParameterSearch(string Condition)
        {
            Hashtable htseach = new Hashtable();
            // Parsing and the session override follow BrokerageSearch, with only precinct, source
            // and export flags as filters.
            htseach = StringToHashTable(Condition, '§', '=', true);
            htseach["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList pl = new ParameterList();
            pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htseach["PrecinctID"]));
            pl.addParameter("@SearchSource", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htseach["SearchSource"]));
            pl.addParameter("@IsToExcel", System.Data.SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htseach["IsToExcel"]));
            pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToInt(htseach["UserID"]));

            DataTable dt = new DataTable();
            // The table is returned as the procedure fills it.
            ReturnCode rt = DataSource.RunProc("Sales_Brokerage_SystemParameterSearch", pl, dt);
            return dt;
        }

        /// <summary>
        /// 删除佣金系统参数
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode BrokerageSystemParameterDelete(string ID)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();

            try
            {
                ParameterList pl = new ParameterList();
                // The ID is sent as @BrokerageSPID, and the session user goes as text, as in
                // BrokerageDelete.
                pl.addParameter("@BrokerageSPID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                pl.addParameter("@UserID", System.Data.SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string proc_name = "Sales_Brokerage_SystemParameterDelete";
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    // The same 'code|message' rule applies: a '|' after position zero in the first
                    // cell replaces Code and Summary.
                    string rtnstr = result.Rows[0][0].ToString();
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 新增佣金系统参数
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode BrokerageSystemParameterAdd(string insert_string)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            Hashtable htwhere = new Hashtable();
            htwhere = StringToHashTable(insert_string, '§', '=', true);
            htwhere["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc_name = "Sales_Brokerage_SystemParameterAdd";
            try
            {
                ParameterList pl = new ParameterList();
                // All twelve coefficient, employment, discount and Struggle values go through
                // CNullToDec into Decimal parameters, each declared with size 0.
                pl.addParameter("@RunningCoefficient", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["RunningCoefficient"]));
                pl.addParameter("@Coefficient1", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Coefficient1"]));
                pl.addParameter("@Coefficient2", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Coefficient2"]));
                pl.addParameter("@MinEmployment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["MinEmployment"]));
                pl.addParameter("@MaxEmployment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["MaxEmployment"]));
                pl.addParameter("@Employment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Employment"]));
                pl.addParameter("@Discount", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Discount"]));
                // BrokerageGetOne reads columns with these five Struggle names from
                // Sales_Brokerage_SystemParameter by precinct.
                pl.addParameter("@StruggleKHTZ", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleKHTZ"]));
                pl.addParameter("@StruggleJDKF", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleJDKF"]));
                pl.addParameter("@StruggleJYCC", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleJYCC"]));
                pl.addParameter("@StruggleHTQD", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleHTQD"]));
                pl.addParameter("@StruggleCK", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleCK"]));
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["PrecinctID"]));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["UserID"]));
                value = DataSource.RunProc(proc_name, pl, result);

                // This is the same first-cell override as the other write methods; failures below
                // set Code -999.
                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 修改佣金系统参数
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode BrokerageSystemParameterModify(string insert_string)
        {
            DataTable result = new DataTable();
            ReturnCode value = new ReturnCode();
            Hashtable htwhere = new Hashtable();
            htwhere = StringToHashTable(insert_string, '§', '=', true);
            htwhere["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string proc_name = "Sales_Brokerage_SystemParameterModify";
            try
            {
                ParameterList pl = new ParameterList();
                // This method matches BrokerageSystemParameterAdd except for the leading @ID
                // parameter converted with CNullToInt.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["ID"]));
                pl.addParameter("@RunningCoefficient", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["RunningCoefficient"]));
                pl.addParameter("@Coefficient1", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Coefficient1"]));
                pl.addParameter("@Coefficient2", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Coefficient2"]));
                pl.addParameter("@MinEmployment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["MinEmployment"]));
                pl.addParameter("@MaxEmployment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["MaxEmployment"]));
                pl.addParameter("@Employment", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Employment"]));
                pl.addParameter("@Discount", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["Discount"]));
                pl.addParameter("@StruggleKHTZ", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleKHTZ"]));
                pl.addParameter("@StruggleJDKF", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleJDKF"]));
                pl.addParameter("@StruggleJYCC", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleJYCC"]));
                pl.addParameter("@StruggleHTQD", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleHTQD"]));
                pl.addParameter("@StruggleCK", System.Data.SqlDbType.Decimal, 0, PublicFuction.CNullToDec(htwhere["StruggleCK"]));
                pl.addParameter("@PrecinctID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htwhere["PrecinctID"]));
                pl.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htwhere["UserID"]));
                value = DataSource.RunProc(proc_name, pl, result);

                if (result != null && result.Rows.Count > 0)
                {
                    string rtnstr = result.Rows[0][0].ToString();
                    if (rtnstr.IndexOf("|") > 0)
                    {
                        // The code before '|' and the message after it replace RunProc's values
                        // only when the '|' is not the first character.
                        value.Code = PublicFuction.CNullToInt(rtnstr.Split('|')[0]);
                        value.Summary = rtnstr.Split('|')[1];
                    }
                }
            }
            catch (Exception err)
            {
                value.Summary = new PublicFrame().GetReplacedMessage(err.Message);
                value.Code = -999;
            }
            return value;
        }

        /// <summary>
        /// 查询单条佣金系统参数
        /// </summary>
        /// <param name="ID">ID 项目ID或系统参数Id</param>
        /// <param name="Type">1 项目ID 2 系统参数ID</param>
        /// <returns></returns>
        public Hashtable BrokerageSystemParameterGetOne(string ID, string Type)
        {
            string SQLStr = string.Empty;
            Hashtable value = new Hashtable();

            string sql = "select a.*, \r\n" +
                            "e.UserName as OpUserName,   \r\n" +
                            "f.HouseName as PrecinctName \r\n" +
                            "from Sales_Brokerage_SystemParameter a with(nolock)    \r\n" +
                            "left join System_Users e with(nolock) on e.UserID = a.UserId   \r\n" +
                            "left join Crm_HouseInfo f with(nolock) on f.ID = a.PrecinctID  \r\n";
            // Type '1' looks the row up by precinct. Any other value, including null or an empty
            // string, looks it up by the parameter row's own ID. Example: ('5', '1') matches
            // PrecinctID 5, and ('5', '2') matches ID 5.
            if (Type == "1")
            {
                sql += " WHERE a.PrecinctID= @ID";
            }
            else
            {
                sql += " WHERE a.ID= @ID";
            }

            DataTable dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                // The same @ID parameter serves both filters and is converted to 64 bits.
                pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(sql, pl, dt);
                // Only the first row is read, so a lookup by precinct takes whichever row comes
                // first when several share a PrecinctID. No row makes Rows[0] throw, and an empty
                // table is returned.
                int the_index = 0;

                value["ID"] = dt.Rows[the_index]["ID"].ToString();
                value["PrecinctID"] = dt.Rows[the_index]["PrecinctID"].ToString();
                value["RunningCoefficient"] = dt.Rows[the_index]["RunningCoefficient"].ToString();
                value["Coefficient1"] = dt.Rows[the_index]["Coefficient1"].ToString();
                value["Coefficient2"] = dt.Rows[the_index]["Coefficient2"].ToString();
                value["Employment"] = dt.Rows[the_index]["Employment"].ToString();
                value["MinEmployment"] = dt.Rows[the_index]["MinEmployment"].ToString();
                value["MaxEmployment"] = dt.Rows[the_index]["MaxEmployment"].ToString();
                value["Discount"] = dt.Rows[the_index]["Discount"].ToString();

                // There are no isnull defaults here, unlike BrokerageGetOne, so a null Struggle
                // column comes back as an empty string.
                value["StruggleKHTZ"] = dt.Rows[the_index]["StruggleKHTZ"].ToString();
                value["StruggleJDKF"] = dt.Rows[the_index]["StruggleJDKF"].ToString();
                value["StruggleJYCC"] = dt.Rows[the_index]["StruggleJYCC"].ToString();
                value["StruggleHTQD"] = dt.Rows[the_index]["StruggleHTQD"].ToString();
                value["StruggleCK"] = dt.Rows[the_index]["StruggleCK"].ToString();


                value["OpDate"] = (PublicFuction.CNullToStr(dt.Rows[the_index]["OpDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[the_index]["OpDate"]).ToString("yyyy-MM-dd"));
                // The operator ID is read from the UserID column but stored under OpUserId, the
                // key BrokerageGetOne also uses.
                value["OpUserId"] = dt.Rows[the_index]["UserID"].ToString();

                value["OpUserName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["OpUserName"]);
                value["PrecinctName"] = PublicFuction.CNullToStr(dt.Rows[the_index]["PrecinctName"]);
            }
            catch (Exception ex)
            {
                // Any failure returns an empty table, never a partly filled one.
                value = new Hashtable();
            }
            return value;
        }
        #endregion

        /// <summary>
        /// 我的佣金到账情况
        /// </summary>
        /// <returns></returns>
        public DataTable GetMyBrokerageList(int PageSize)
        {
            // Zero falls back to 10 rows. Other values, negative ones included, are written into
            // the TOP clause as given, and a query error from them lands in the catch below.
            if (PageSize == 0)
            {
                PageSize = 10;
            }
            // The CTE builds one row per contract with its customers' names joined by spaces. FOR
            // XML PATH('') concatenates ' ' plus each name, and STUFF removes the first character.
            // Example: customers A and B give ' A B', trimmed to 'A B'. A contract whose customers
            // have no customer-info match has no CTE row, so the left join leaves
            // CustomerUserNameList null.
            string SQLWhere = "with CustomerUserInfo as \r\n" +
                            "(SELECT ContractID,STUFF((  \r\n           " +
                            "SELECT ' ' + subTitle.CustomerName FROM  \r\n\t\t\t\t" +
                            "(select a1.ContractID,b1.CustomerName from Sales_ContractCustomer a1  \r\n\t\t\t\t\t" +
                            "inner join Wygl_Tenement_CustomerInfo b1 on b1.ID = a1.CustomerID \r\n\t\t\t\t" +
                            ") as subTitle   \r\n\t\t\t" +
                            "WHERE subTitle.ContractID = a.ContractID FOR XML PATH('') \r\n\t\t" +
                            "),1, 1, '') AS CustomerUserNameList \r\n\t" +
                            "FROM Sales_ContractCustomer a  \r\n\t" +
                            "inner join Wygl_Tenement_CustomerInfo b on b.ID = a.CustomerID  \r\n\t" +
                            "GROUP BY a.ContractID  \r\n" +
                            ")  \r\n" +
                            "select top " + PageSize.ToString() + " a.ID, e.HouseName, Convert(varchar(10),f.ContractDate,120) as ContractDate,  \r\n" +
                            "c.ChargePaid,Convert(varchar(10),c.PaidDate,120) as PaidDate,  \r\n" +
                            "b.BrokerageKHTZ+b.BrokerageJFYF as BrokerageAll, \r\n" +
                            "Convert(varchar(10),a.BrokerageDate,120) as BrokerageDate,j.CustomerUserNameList,f.ID as ContractID,  \r\n" +
                            "convert(varchar(10),a.BrokerageDate,120) + ' ' + e.HouseName + ' ' + j.CustomerUserNameList +   \r\n" +
                            "' 到账金额'+ convert(varchar(20),c.ChargePaid) + ' 佣金' + convert(varchar(20),b.BrokerageKHTZ+b.BrokerageJFYF) as Title  \r\n" +
                            "from Sales_Brokerage_BrokerStruggle b with(nolock) \r\n" +
                            "inner join Sales_Brokerage a with(nolock) on a.ID = b.BrokerageID \r\n" +
                            "left join Sales_Brokerage_ChargePayment c with(nolock) on c.ID = b.BCID  \r\n" +
                            "left join Crm_HouseInfo e with(nolock) on e.ID = b.HouseID \r\n" +
                            "left join Sales_Contract f with(nolock) on f.ID = b.ContractID  \r\n" +
                            "left join CustomerUserInfo j with(nolock) on j.ContractID = f.ID \r\n" +
                            "where a.IsSubmitCheck = 2 and a.IsCanceled = 0 \r\n" +
                            "and b.BrokerID = " + PublicFuction.CNullToInt(HttpContext.Current.Session["UserID"]) + "  \r\n" +
                            "order by a.BrokerageDate desc,b.ID desc \r\n";

            // The query selects the session user's broker share rows on records with IsSubmitCheck
            // 2 and IsCanceled 0. Rows come newest BrokerageDate first, with ties ordered by
            // descending share row ID, capped at PageSize. BrokerageAll adds BrokerageKHTZ and
            // BrokerageJFYF, and Title concatenates the date, house, names, paid amount and that
            // sum. Under SQL Server's default null concatenation, a null part such as a missing
            // name list makes Title null.
            DataTable wx_dt = new DataTable();
            try
            {
                // No parameter list is passed because the user ID and the row count are already
                // written into the SQL text as integers.
                DataSource.Query(SQLWhere, null, wx_dt);
            }
            catch (Exception ex)
            {
                // On any query error the method returns null instead of an empty table, so callers
                // must check for null before reading rows.
                wx_dt = null;
            }

            return wx_dt;
        }
    }
}
