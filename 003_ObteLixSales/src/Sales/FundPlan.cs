/*
 * Provides the data layer for fund plans and their detail rows (项目), turning request text into
 * parameters for stored procedures run through DataSource, with two operations using inline SQL
 * instead. Search, add and modify take one string of "key=value" pairs joined by '§', which
 * StringToHashTable decodes into a Hashtable before each field is converted and bound. Most
 * methods also read UserID from HttpContext.Current.Session, so they need a live web request with
 * a session. The write operations share one result convention: a "code|message" string in the
 * procedure's first result cell overrides the ReturnCode from RunProc, and any exception becomes
 * Code -999 with a message from GetReplacedMessage.
 */
using System;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Collections;
using System.Web;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Holds no fields, so each call builds its own table and parameters and instances can be
    /// created per use; methods that take an ID act on a plan or detail row that must already exist
    /// in the database.
    /// </summary>
    public class FundPlan
    {
        public FundPlan()
        {
        }

        /// <summary>
        /// Splits on p_1 into segments, then each segment on p_2, keeping the first piece as the
        /// key and only the second as the value, so "a=b=c" yields key "a" with value "b". With '§'
        /// and '=' and decoding on, "Title=A§Remark=x%20y" gives {Title:"A", Remark:"x y"}. Only
        /// values are URL-decoded, after splitting, so an encoded %3D or %C2%A7 inside a value
        /// survives as a literal character; keys are not decoded. A repeated key makes
        /// Hashtable.Add throw ArgumentException, and a null input string throws on Split.
        /// </summary>
        protected Hashtable StringToHashTable(string condition_string, char p_1, char p_2, bool need_decode)//将查询条件转换成HashTable
        {
            char[] Seperator = new char[] { p_1 };
            char[] Seperator1 = new char[] { p_2 };
            string[] conditions = new string[] { };
            Hashtable htRet = new Hashtable();
            conditions = condition_string.Split(Seperator);
            for (int i = 0; i < conditions.Length; i++)
            {
                string[] pair = conditions[i].Split(Seperator1);
                string strkey = pair[0];
                // A segment with no separator, such as "Flag", becomes a key with an empty value
                // rather than being dropped.
                string strval = pair.Length > 1 ? pair[1] : "";
                if (need_decode)
                    strval = System.Web.HttpUtility.UrlDecode(strval);
                // Skips segments with an empty key, such as the empty piece after a trailing '§'
                // or a segment like "=x", so they neither add an entry nor collide as duplicate ""
                // keys.
                if (strkey.Length == 0)
                    continue;
                htRet.Add(strkey, strval);

            }
            return htRet;
        }

        #region 查询单个对象
        /// <summary>
        /// Returns the table filled by Sales_FundPlan_Search, whether or not it has rows; the
        /// ReturnCode from the call is not passed back, so callers see only the data.
        /// </summary>
        public DataTable FundPlanSearch(string Condition)
        {
            Hashtable htCond = new Hashtable();
            htCond = StringToHashTable(Condition, '§', '=', true);
            // Set after parsing so the session user replaces any UserID the caller put in the
            // condition string; the search is always run as the logged-in user.
            htCond["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            ParameterList paras = new ParameterList();
            paras.addParameter("@Title", SqlDbType.VarChar, 2000, PublicFuction.CNullToStr(htCond["Title"]));
            paras.addParameter("@BeginStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["BeginStatisticsDate"]));
            paras.addParameter("@EndStatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["EndStatisticsDate"]));
            // SearchSource and IsToExcel arrive as text and are converted to integers for TinyInt
            // parameters, so a flag sent as "1" in the condition string reaches the procedure as
            // 1.
            paras.addParameter("@SearchSource", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htCond["SearchSource"]));
            paras.addParameter("@IsToExcel", SqlDbType.TinyInt, 0, PublicFuction.CNullToInt(htCond["IsToExcel"]));
            paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToInt(htCond["UserID"]));
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Sales_FundPlan_Search", paras, dt);

            return dt;
        }

        /// <summary>
        /// Loads one plan plus its creator's name by ID and flattens the first row into string
        /// values keyed by column name. If no row matches, dt.Rows[0] throws and the catch returns
        /// an empty Hashtable, so callers detect "not found" or any failure by an empty result
        /// rather than an exception.
        /// </summary>
        public Hashtable FundPlanGetOne(string ID)
        {
            Hashtable htRet = new Hashtable();

            // The left join keeps the plan row even when its CreateUserId has no matching user, in
            // which case CreateUserName is null and becomes a string through CNullToStr.
            string sql = @"
select a.*,e.UserName as CreateUserName 
from Sales_FundPlan a with(nolock)    
left join System_Users e with(nolock) on e.UserID = a.CreateUserId   
 WHERE a.ID= @ID";
            DataTable dt = new DataTable();
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ID));
                DataSource.Query(sql, paras, dt);
                // Index fixed at 0: only the first row is read, and ID is expected to match at
                // most one plan.
                int i = 0;

                htRet["ID"] = dt.Rows[i]["ID"].ToString();
                htRet["Title"] = dt.Rows[i]["Title"].ToString();
                // StatisticsDate is passed through as stored, while ReportDate and CreateDate
                // below are reformatted, so their output formats differ.
                htRet["StatisticsDate"] = PublicFuction.CNullToStr(dt.Rows[i]["StatisticsDate"]);
                // The empty-string check runs before Convert.ToDateTime because converting DBNull
                // would throw; a null date becomes "" here instead of emptying the whole result
                // through the catch. ReportDate keeps only the day ("yyyy-MM-dd"), CreateDate
                // keeps hours and minutes ("yyyy-MM-dd HH:mm").
                htRet["ReportDate"] = PublicFuction.CNullToStr(dt.Rows[i]["ReportDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["ReportDate"]).ToString("yyyy-MM-dd");
                htRet["CreateDate"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateDate"]) == "" ? "" : Convert.ToDateTime(dt.Rows[i]["CreateDate"]).ToString("yyyy-MM-dd HH:mm");
                htRet["CreateUserId"] = dt.Rows[i]["CreateUserId"].ToString();
                htRet["CreateUserName"] = PublicFuction.CNullToStr(dt.Rows[i]["CreateUserName"]);
                htRet["Remark"] = dt.Rows[i]["Remark"].ToString();
                htRet["Week1Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week1Days"]);
                htRet["Week2Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week2Days"]);
                htRet["Week3Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week3Days"]);
                htRet["Week4Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week4Days"]);
                htRet["Week5Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week5Days"]);
                htRet["Week6Days"] = PublicFuction.CNullToStr(dt.Rows[i]["Week6Days"]);
            }
            catch (Exception)
            {
                htRet = new Hashtable();
            }
            return htRet;
        }

        #endregion

        #region 新增
        /// <summary>
        /// Creates a plan from the '§'-joined field string; the keys area2CompanyIDs and
        /// departmentIDs must be sent in lower camel case, because Hashtable lookups are
        /// case-sensitive and a differently cased key would bind an empty value.
        /// </summary>
        public ReturnCode FundPlanAdd(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable htCond = new Hashtable();
            htCond = StringToHashTable(insert_string, '§', '=', true);
            // Written after parsing so the session user overrides any UserID supplied in the
            // insert string.
            htCond["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            // Leave the procedure name unchanged (禁止修改此行, "do not modify this line").
            string spname = "Sales_FundPlan_Add";//禁止修改此行
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htCond["Title"]));
                paras.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["StatisticsDate"]));
                paras.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["ReportDate"]));
                paras.addParameter("@Week1Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week1Days"]));
                paras.addParameter("@Week2Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week2Days"]));
                paras.addParameter("@Week3Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week3Days"]));
                paras.addParameter("@Week4Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week4Days"]));
                paras.addParameter("@Week5Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week5Days"]));
                paras.addParameter("@Week6Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week6Days"]));
                paras.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(htCond["Remark"]));
                paras.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, PublicFuction.CNullToStr(htCond["area2CompanyIDs"]));
                paras.addParameter("@DepartmentIDs", SqlDbType.VarChar, -1, PublicFuction.CNullToStr(htCond["departmentIDs"]));
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htCond["UserID"]));

                // RunProc fills dt with whatever the procedure selects; its returned ReturnCode is
                // kept unless the first cell carries an explicit code below.
                rc = DataSource.RunProc(spname, paras, dt);

                // First cell "code|message" replaces the result, e.g. "5|done" gives Code 5 and
                // Summary "done". IndexOf > 0 requires at least one character before the pipe, so
                // "|done" or a cell with no pipe leaves RunProc's ReturnCode as is. Only the text
                // between the first and second pipe becomes Summary, so "5|a|b" yields "a".
                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure, including a duplicate key from StringToHashTable or a database
                // error, is reported as Code -999 instead of being thrown, so callers must check
                // rc.Code.
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 编辑
        /// <summary>
        /// Same flow as FundPlanAdd, but identifies the plan by the ID key and does not send
        /// area2CompanyIDs or departmentIDs, so project and department assignments are not changed
        /// by an edit.
        /// </summary>
        public ReturnCode FundPlanModify(string insert_string)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();
            Hashtable htCond = new Hashtable();
            htCond = StringToHashTable(insert_string, '§', '=', true);
            // Session user overrides any UserID in the string, as in FundPlanAdd.
            htCond["UserID"] = PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]);

            string spname = "Sales_FundPlan_Modify";//禁止修改此行
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@ID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(htCond["ID"]));
                paras.addParameter("@Title", SqlDbType.VarChar, 0, PublicFuction.CNullToStr(htCond["Title"]));
                paras.addParameter("@StatisticsDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["StatisticsDate"]));
                paras.addParameter("@ReportDate", SqlDbType.VarChar, 10, PublicFuction.CNullToStr(htCond["ReportDate"]));
                paras.addParameter("@Week1Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week1Days"]));
                paras.addParameter("@Week2Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week2Days"]));
                paras.addParameter("@Week3Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week3Days"]));
                paras.addParameter("@Week4Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week4Days"]));
                paras.addParameter("@Week5Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week5Days"]));
                paras.addParameter("@Week6Days", SqlDbType.VarChar, 200, PublicFuction.CNullToStr(htCond["Week6Days"]));
                paras.addParameter("@Remark", SqlDbType.VarChar, 4000, PublicFuction.CNullToStr(htCond["Remark"]));
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(htCond["UserID"]));
                rc = DataSource.RunProc(spname, paras, dt);

                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 删除
        /// <summary>
        /// Takes the plan ID directly rather than a field string; the session user is passed so
        /// Sales_FundPlan_Delete receives who made the request, and its result is read with the
        /// same "code|message" convention.
        /// </summary>
        public ReturnCode FundPlanDelete(string ID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@FundPlanID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string spname = "Sales_FundPlan_Delete";//禁止修改此行
                rc = DataSource.RunProc(spname, paras, dt);
                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 复制
        /// <summary>
        /// Same shape as FundPlanDelete but calls Sales_FundPlan_Copy; whatever the procedure
        /// reports in its first cell, such as a message about the copy, ends up in rc.Summary.
        /// </summary>
        public ReturnCode FundPlanCopy(string ID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@FundPlanID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt(ID));
                paras.addParameter("@UserID", SqlDbType.Int, 4, PublicFuction.CNullToStr(HttpContext.Current.Session["UserID"]));

                string spname = "Sales_FundPlan_Copy";//禁止修改此行
                rc = DataSource.RunProc(spname, paras, dt);
                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 项目配置--新增项目
        /// <summary>
        /// 项目配置--新增项目
        /// </summary>
        public ReturnCode PrecinctInsert(long id, string area2CompanyIDs)
        {
            // Attaches the companies listed in area2CompanyIDs to plan id in one procedure call;
            // the list is passed as a single unparsed string, so its delimiter format is whatever
            // Sales_FundPlan_PrecinctInsert expects.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            string spname = "Sales_FundPlan_PrecinctInsert";//禁止修改此行
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@Area2CompanyIDs", SqlDbType.VarChar, -1, area2CompanyIDs);
                paras.addParameter("@FundPlanID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(spname, paras, dt);

                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 按部门新增项目
        /// <summary>
        /// 按部门新增项目
        /// </summary>
        public ReturnCode DepartmentInsert(long id, string departmentIDs)
        {
            // Counterpart of PrecinctInsert that attaches projects by department: departmentIDs is
            // sent as one string, and the result uses the same "code|message" convention and -999
            // exception handling.
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            string spname = "Sales_FundPlan_DepartmentInsert";
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@DepartmentIDs", SqlDbType.VarChar, -1, departmentIDs);
                paras.addParameter("@FundPlanID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(id));
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(spname, paras, dt);

                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 项目资金计算--批量删除项目
        /// <summary>
        /// Removes several detail rows in one call; FundPlanDetailIDs is a single list string
        /// parsed by the procedure, not by this code, so an empty string is passed through as is.
        /// </summary>
        public ReturnCode PrecinctDelete(string FundPlanDetailIDs)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            string spname = "Sales_FundPlan_PrecinctDelete";//禁止修改此行
            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@FundPlanDetailIDs", SqlDbType.VarChar, -1, FundPlanDetailIDs);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(spname, paras, dt);
                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 项目资金计算--发送项目的数据验证
        /// <summary>
        /// Asks Sales_FundPlan_PrecinctSendValidate whether a detail row may be sent; the verdict
        /// comes back only through rc.Code and rc.Summary, so callers must inspect them before
        /// sending.
        /// </summary>
        public ReturnCode PrecinctSendValidate(string FundPlanDetailID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            string spname = "Sales_FundPlan_PrecinctSendValidate";
            try
            {
                ParameterList paras = new ParameterList();
                // The detail ID is bound as the raw string, without the CNullToInt64 conversion
                // the other methods apply.
                paras.addParameter("@FundPlanDetailID", SqlDbType.BigInt, 0, FundPlanDetailID);
                paras.addParameter("@UserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(HttpContext.Current.Session["UserID"]));

                rc = DataSource.RunProc(spname, paras, dt);

                if (null != dt && dt.Rows.Count > 0)
                {
                    string returnflag = dt.Rows[0][0].ToString();
                    if (returnflag.IndexOf("|") > 0)
                    {
                        rc.Code = PublicFuction.CNullToInt(returnflag.Split('|')[0]);
                        rc.Summary = returnflag.Split('|')[1];
                    }
                }
            }
            catch (Exception exp)
            {
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion

        #region 项目资金计算--修改项目上报资金计划负责人
        /// <summary>
        /// Changes the report owner of one detail row with inline SQL instead of a procedure;
        /// unlike the other write methods it does not read the session user.
        /// </summary>
        public ReturnCode EditReportUser(string FundPlanDetailID, string ReportUserID)
        {
            DataTable dt = new DataTable();
            ReturnCode rc = new ReturnCode();

            try
            {
                ParameterList paras = new ParameterList();
                paras.addParameter("@FundPlanDetailID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(FundPlanDetailID));
                paras.addParameter("@ReportUserID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(ReportUserID));

                string sql = @"update Sales_FundPlanDetail set PrecinctReportUserID = @ReportUserID where ID = @FundPlanDetailID 
";
                // Any non-negative Code from Execute is normalised to 100 with the summary 修改成功
                // ("modified successfully"), so an ID that matches no row still reports success if
                // Execute does not return a negative code; a negative code passes through
                // unchanged.
                rc = DataSource.Execute(sql, paras);
                if (rc.Code >= 0)
                {
                    rc.Code = 100;
                    rc.Summary = "修改成功";
                }
            }
            catch (Exception exp)
            {
                // As in the other methods, an exception is turned into Code -999 rather than
                // rethrown.
                rc.Summary = new PublicFrame().GetReplacedMessage(exp.Message);
                rc.Code = -999;
            }
            return rc;
        }
        #endregion
    }
}
