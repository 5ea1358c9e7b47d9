/*
 * Handles the marketing efficiency report in two ways: as a step in a BPM workflow, and as a plain
 * record that can be listed, read, added, modified, deleted, copied and given precinct rows. Most
 * methods build a ParameterList from task or form data plus the session user, run one stored
 * procedure through DataSource, and let an optional "code|message" string in the first cell of the
 * returned table replace the ReturnCode values. Most workflow hooks treat code 100 as success,
 * returning an empty string or true, and return or throw the message otherwise. The record methods
 * return the ReturnCode itself. Form strings are turned into a Hashtable by StringToHashTable
 * before their values are bound.
 */
using System;
using System.Collections;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.BPMWorkFlow;
using COSystemLib.PublicFunctionality;
using System.Web.Security;//如果要使用加类，还要向项目里面引用System.Web.dll 这个动态组件。
using System.Web;

namespace ObteLix.Sales.Market
{
    /// <summary>
    ///   市场管理--营销能效上报
    /// </summary>
    public class MarketEfficiency : CustomBPMHandler
    {
        /// <summary>
        /// Sets processName to the fixed workflow name for this report; the taskid constructor
        /// below does the same after the base constructor runs.
        /// </summary>
        public MarketEfficiency()
        {
            processName = "营销能效上报流程";
        }

        public MarketEfficiency(int taskid)
            : base(taskid)
        {
            processName = "营销能效上报流程";
        }

        /// <summary>
        /// Passes the caller's process name to the base constructor and, unlike the other two
        /// constructors, does not overwrite processName afterwards.
        /// </summary>
        public MarketEfficiency(int taskid, string processName)
            : base(taskid, processName)
        {
        }

        /// <summary>
        /// Runs the reject procedure for the current TaskID. The workflow gets an empty string when
        /// the final code is 100; otherwise it gets rc.Summary, which after an exception holds the
        /// text from GetReplacedMessage.
        /// </summary>
        public override string Reject(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                // The session user is bound when present. Without a session value the literal "1"
                // is sent, so a call with no logged-in user runs as user 1. Every workflow hook
                // here that calls a procedure uses this same fallback.
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_Reject";
                rc = DataSource.RunProc(sp, ph, dt);
                // An empty or missing result table leaves rc exactly as RunProc returned it.
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    // A first cell such as "100|Done" gives Code 100 and Summary "Done". Only the
                    // text between the first and second pipe becomes the summary, so "0|a|b"
                    // yields "a". With no pipe, or with the pipe as the first character (IndexOf
                    // returns 0), rc is left unchanged.
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure ends here: a TaskID that Convert.ToInt32 cannot convert, a missing
                // HttpContext or session, or a procedure error. Because -999 is never 100, the
                // message is handed to the workflow.
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// Runs the recede-restart procedure. When it reports a positive code and the OA link is
        /// on, the code is handed to HandleMinoFenOA. This hook reads no code|message row, and it
        /// returns an empty string on every path, including after an exception.
        /// </summary>
        public override string RecedeRestart(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_RecedeRestart";
                rc = DataSource.RunProc(sp, ph, dt);

                // Here rc.Code comes straight from RunProc. A positive value is also used as the
                // OA event ID below; zero or a negative code skips the OA step.
                if (rc.Code > 0)
                {
                    string IsConnectToOA = Obtelix.Interface.HandleMinoFenOA.IsConnectToOA();
                    // IsConnectToOA returns text, and only the exact string "1" turns the hand-off
                    // on.
                    if (IsConnectToOA == "1")
                    {
                        Obtelix.Interface.HandleMinoFenOA Go = new Obtelix.Interface.HandleMinoFenOA();
                        //检查是否要回传数据
                        int iDataSendLogID = 0;
                        // strOAEventID is the procedure's code as text. JudgeSendToThird fills
                        // iDataSendLogID through ref. DoMiddleProcess runs only when
                        // JudgeSendToThird returns true, and it uses that log ID, so the two calls
                        // must stay in this order.
                        string strOAEventID = rc.Code.ToString();
                        //传入的-1、事件节点ID、实例节点ID
                        if (Go.JudgeSendToThird(strOAEventID, "-1", ref iDataSendLogID))
                        {
                            //传入的-1、事件节点ID、日志ID
                            Go.DoMiddleProcess("-1", strOAEventID, iDataSendLogID);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return "";

        }

        /// <summary>
        /// Asks the before-delete procedure whether the task's data may be deleted. Code 100
        /// returns true. Any other result, including the -999 set on exception, throws
        /// NSBPMException with the summary. The method never returns false, so callers see a
        /// refusal only as an exception.
        /// </summary>
        public override bool BeforeDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_BeforeDelete";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
            {
                return true;
            }
            else
            {
                throw new NSBPMException(rc.Summary.ToString());
            }

        }


        /// <summary>
        /// Runs the delete procedure for the current TaskID. It reads the code|message row and maps
        /// code 100 to an empty string, the same way Reject does.
        /// </summary>
        public override string TaskDelete(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_Delete";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// Calls the same delete procedure, with the same parameters, as TaskDelete, and reports
        /// the result the same way.
        /// </summary>
        public override string Abort(bool fromBPM)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_Delete";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// Throws on every call with a fixed message, so a task of this process is never allowed to
        /// continue through this hook.
        /// </summary>
        public override bool BeforeContinue(bool fromBPM)
        {
            throw new NSBPMException("流程对应的业务已删除或已撤销");
        }

        /// <summary>
        /// Runs the approval procedure for the current TaskID and lets a code|message row in its
        /// result override the ReturnCode, as in Reject.
        /// </summary>
        public override string Approved()
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@TaskID", SqlDbType.Int, 0, Convert.ToInt32(TaskID));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_Approved";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            // The workflow receives an empty string on code 100, otherwise the message set in rc.
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// Runs the step's own procedure for each workflow step. The TaskID and StepID here come
        /// from the parameters and are passed on as text, not from the TaskID property. As in
        /// Approved, the workflow gets an empty string on code 100, otherwise the message set in
        /// rc.
        /// </summary>
        public override string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                // Nothing is converted before binding, so a non-numeric TaskID does not fail in
                // this method. IsSaved and IsFinished likewise reach the procedure exactly as the
                // workflow sent them.
                ph.addParameter("@TaskID", SqlDbType.VarChar, 50, TaskID);
                ph.addParameter("@StepID", SqlDbType.VarChar, 50, StepID);
                ph.addParameter("@IsSaved", SqlDbType.VarChar, 50, isSaved);
                ph.addParameter("@IsFinished", SqlDbType.VarChar, 50, IsFinished);
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"] != null ? HttpContext.Current.Session["UserID"].ToString() : "1");
                string sp = "Market_MarketEfficiencyReport_BPM_CustomBusiness";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            if (rc.Code == 100)
            {
                return "";
            }
            else
            {
                return rc.Summary;
            }
        }

        /// <summary>
        /// 分割字符串
        /// </summary>
        /// <param name="condition_string">字符串 如：startrow=1§endrow=10§conditionarray=报告类型§equal§会员卡§and</param>
        /// <param name="p_1">大分割符</param>
        /// <param name="p_2">小分割符</param>
        /// <param name="need_decode">是否需要对小分隔符后面的字符串进行解码</param>
        /// <returns></returns>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)
        {
            // Each separator is wrapped in a one-element array for String.Split. The first
            // separator cuts the input into entries; the second cuts each entry into key and
            // value.
            char[] seperator_1 = new char[] { p_1 };
            char[] seperator_2 = new char[] { p_2 };
            string[] tmp_array = new string[0]; ;
            Hashtable tmp_ht = new Hashtable();
            // Example: "a=1§b=2=3§c§=4" splits into four entries. a maps to "1". b maps to "2",
            // because text after a second '=' is dropped. c is skipped because it has no '='. "=4"
            // is skipped because its key is empty. An empty input gives an empty table, and a null
            // input throws NullReferenceException.
            tmp_array = condition_string.Split(seperator_1);
            for (int i = 0; i < tmp_array.Length; i++)
            {
                string[] pair = tmp_array[i].Split(seperator_2);
                string key = pair[0];
                // The key length is checked before pair.Length. Both checks only skip the entry,
                // so a malformed piece is ignored rather than failing the parse.
                if (key.Length == 0 || pair.Length < 2)
                    continue;
                string value = pair[1];
                // Decoding runs after splitting, so a value can carry an '=' or '§' in
                // percent-encoded form without breaking the split. UrlDecode also turns '+' into a
                // space.
                if (need_decode)
                    value = System.Web.HttpUtility.UrlDecode(value);
                // Hashtable.Add throws ArgumentException on a repeated key, so a string that names
                // the same key twice fails the whole parse. Callers in this class parse outside
                // any try block, so that exception reaches their callers.
                tmp_ht.Add(key, value);
            }
            return tmp_ht;
        }

        #region 自定义代码
        /// <summary>
        /// 查询-营销能效上报（列表）
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public DataTable MarketEfficiencySearch(string Condition)
        {
            // Parses the '§'-separated, URL-encoded condition string and binds its fields to the
            // search procedure, then returns the table that RunProc fills. Keys absent from the
            // condition read as null from the Hashtable and pass through CNullToStr or CNullToInt.
            Hashtable hash = new Hashtable();
            hash = StringToHashTable(Condition, '§', '=', true);
            // This assignment comes after parsing, so the session user replaces any UserID key in
            // the condition string and the search runs as the logged-in user.
            hash["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@Title", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(hash["Title"]));
            paramList.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["BeginStatisticsDate"]));
            paramList.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["EndStatisticsDate"]));
            paramList.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(hash["SearchSource"]));
            paramList.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(hash["IsToExcel"]));
            paramList.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(hash["UserID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Market_MarketEfficiency_Search", paramList, dt);
            return dt;

        }

        /// <summary>
        /// 查询-营销能效上报（一条）
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Hashtable MarketEfficiencyGetOne(string ID)
        {

            // Reads one report row by ID, together with its creator's name, and returns the fields
            // as formatted strings. A missing row or any other failure yields an empty Hashtable,
            // so callers test for keys rather than catch exceptions.
            Hashtable hash = new Hashtable();
            // The left join keeps the report row even when its creator has no System_Users row.
            // CreateUserName is then DBNull, which is why it is read through CNullToStr.
            string sql = @"
select a.*,e.UserName as CreateUserName 
from Market_MarketEfficiency a    
left join System_Users e on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(sql, ph, dt);
                // When no row matches, dt.Rows[0] throws and the catch below returns an empty
                // table. Only the first row is ever read.
                int i = 0;
                hash["ID"] = dt.Rows[i]["ID"].ToString();
                hash["Title"] = dt.Rows[i]["Title"].ToString();
                // Each date column goes through CNullToStr first. If that gives an empty string,
                // the field stays empty; otherwise the value is formatted as yyyy-MM-dd.
                // CreateDate also keeps hours and minutes.
                hash["BeginStatisticsDate"] = PublicFuction.CNullToStr(dt.Rows[i]["BeginStatisticsDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["BeginStatisticsDate"]).ToString("yyyy-MM-dd");
                hash["EndStatisticsDate"] = PublicFuction.CNullToStr(dt.Rows[i]["EndStatisticsDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["EndStatisticsDate"]).ToString("yyyy-MM-dd");
                hash["ReportDate"] = PublicFuction.CNullToStr(dt.Rows[i]["ReportDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["ReportDate"]).ToString("yyyy-MM-dd");
                hash["CreateDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                hash["CreateUserId"] = dt.Rows[i]["CreateUserId"].ToString();
                hash["CreateUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateUserName"]);
                hash["Remark"] = dt.Rows[i]["Remark"].ToString();
            }
            catch (Exception)
            {
                // This replaces any partly filled table, so callers get either every field or
                // none.
                hash = new Hashtable();
            }
            return hash;
        }

        /// <summary>
        /// 新增-营销能效上报
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode MarketEfficiencyAdd(string insert_string)
        {
            // Parses the form string, binds its fields along with the session user, and runs the
            // add procedure. It returns the procedure's ReturnCode, overridden by a code|message
            // row if one is present, or -999 with a replaced message on exception.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable hash = new Hashtable();
            // Parsing happens before the try block, so a duplicate key or a null string escapes as
            // an exception instead of becoming a -999 ReturnCode.
            hash = StringToHashTable(insert_string, '§', '=', true);
            // This is set after parsing, so the session user replaces any UserID sent in the form
            // string.
            hash["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string sp = "Market_MarketEfficiency_Add";
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(hash["Title"]));
                ph.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["BeginStatisticsDate"]));
                ph.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["EndStatisticsDate"]));
                ph.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["ReportDate"]));
                ph.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(hash["Remark"]));
                // The key is read as lower-case area2CompanyIDs. Hashtable keys are case-sensitive
                // by default, so a form that sends Area2CompanyIDs binds whatever CNullToStr makes
                // of null.
                ph.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, PublicFuction.CNullToStr(hash["area2CompanyIDs"]));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(hash["UserID"]));

                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 修改-营销能效上报
        /// </summary>
        /// <param name="insert_string"></param>
        /// <returns></returns>
        public ReturnCode MarketEfficiencyModify(string insert_string)
        {
            // Follows the same flow as MarketEfficiencyAdd, including the parse outside the try
            // and the session user override. It adds the record ID and sends no company list; a
            // missing ID key reaches the procedure as whatever CNullToInt makes of null.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable hash = new Hashtable();
            hash = StringToHashTable(insert_string, '§', '=', true);
            hash["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);
            string sp = "Market_MarketEfficiency_Modify";
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(hash["ID"]));
                ph.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(hash["Title"]));
                ph.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["BeginStatisticsDate"]));
                ph.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["EndStatisticsDate"]));
                ph.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(hash["ReportDate"]));
                ph.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(hash["Remark"]));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(hash["UserID"]));

                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 删除-营销能效上报
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode MarketEfficiencyDelete(string ID)
        {
            // Runs the delete procedure for one report ID and returns its parsed ReturnCode. The
            // session user goes in without the fallback to 1 that the workflow hooks use.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@MarketEfficiencyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                ph.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string sp = "Market_MarketEfficiency_Delete";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 复制-营销能效上报
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode MarketEfficiencyCopy(string ID)
        {
            // Runs the copy procedure for the report with the given ID under the session user. It
            // returns the procedure's code|message result, or -999 on exception.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@MarketEfficiencyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                ph.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));
                string sp = "Market_MarketEfficiency_Copy";
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 管理-营销能效上报（小区）
        /// </summary>
        /// <returns></returns>
        public ReturnCode PrecinctInsert(long id, string area2CompanyIDs)
        {
            // Binds the area/company ID list unchanged as one text parameter, plus the report id
            // and the session user. It then returns the procedure's parsed ReturnCode, or -999 on
            // exception.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            string sp = "Market_MarketEfficiency_PrecinctInsert";
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, area2CompanyIDs);
                ph.addParameter("@MarketEfficiencyID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 管理-营销能效上报（小区）
        /// </summary>
        /// <returns></returns>
        public ReturnCode PrecinctDelete(string MarketEfficiencyDetailIDs)
        {
            // Passes the detail ID list to the procedure unchanged as one text parameter. The
            // result is parsed into the ReturnCode the same way as in the other record methods.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            string sp = "Market_MarketEfficiency_PrecinctDelete";
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@MarketEfficiencyDetailIDs", SqlDbType.VarChar, -1, MarketEfficiencyDetailIDs);
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }

        /// <summary>
        /// 管理-营销能效上报（小区）
        /// </summary>
        /// <returns></returns>
        public ReturnCode PrecinctSendValidate(string MarketEfficiencyDetailID)
        {
            // Binds the detail ID string directly to the BigInt parameter, without the
            // CNullToInt64 conversion the user ID gets. Turning that text into a number is left to
            // the data layer.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            string sp = "Market_MarketEfficiency_PrecinctSendValidate";
            try
            {
                ParameterList ph = new ParameterList();
                ph.addParameter("@MarketEfficiencyDetailID", SqlDbType.BigInt, 0, MarketEfficiencyDetailID);
                ph.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));
                rc = DataSource.RunProc(sp, ph, dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    string codes = dt.Rows[0][0].ToString();
                    if (codes.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(codes.Split('|')[0]);
                        rc.Summary = codes.Split('|')[1];
                    }
                }
            }
            catch (Exception exc)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exc.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion
    }
}
