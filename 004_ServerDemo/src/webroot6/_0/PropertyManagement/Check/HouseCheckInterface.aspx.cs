/*
 * Serves a house-inspection JSON API over HTTP. ProcessRequest reads the "method" parameter and
 * sends the request to one private handler. Each handler reads query, form or file input and then
 * reads or writes the database through the shared SqlClass field, COSystemLib.DataSource or the
 * CheckHouseLib table classes. Every handler ends by writing one envelope built by JsonData, with
 * ReturnCode 0 for success, -1 for a caught exception and -9 for an upload conflict, and then
 * calls Response.End. Request text placed into SQL strings first goes through SqlNumber or
 * SqlText, and uploaded files are saved under paths built by CombineInFolder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using ServerDemo;
using System.IO;
using Newtonsoft.Json;
using ObteLix.CheckHouseLib;
using COSystemLib.Tools;
using COSystemLib.Base;

namespace webroot6._0.PropertyManagement.Check
{
    /// <summary>
    /// The class has no web methods of its own. All work goes through ProcessRequest, which runs
    /// once for each request the handler receives.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class HouseCheckInterface : IHttpHandler
    {
        /// <summary>
        /// Used by the handlers that run raw SQL text. Because IsReusable returns false, a handler
        /// instance is not pooled for later requests, so this field holds nothing over from one
        /// request to the next.
        /// </summary>
        SqlClass builder = new SqlClass();
        /// <summary>
        /// Dispatches on the exact, case-sensitive value of "method". The handler that is called
        /// writes the whole response and ends it.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            // Set before anything is written, so the error envelope below and every handler's
            // envelope go out as JSON.
            context.Response.ContentType = "application/json";
            string method = "";
            try
            {
                // When "method" is absent, Params returns null and ToString throws. The catch
                // below turns that into a -2 reply.
                method = context.Request.Params["method"].ToString();
            }
            catch (Exception err)
            {
                // The code -2 marks a missing method name, apart from -1 for handler exceptions
                // and -9 for an upload conflict.
                context.Response.Write(JsonData(-2, err.Message, ""));
                // In ASP.NET, Response.End throws ThreadAbortException, so logging and dispatch
                // never run after a -2 reply.
                context.Response.End();
            }
            ServerDemo.Log logD = new Log();

            // Every method name is logged before dispatch, including names that match no case.
            logD.writeLog("method:[" + method + "]");

            // A name that matches no case runs no handler, so the reply has the JSON content type
            // but an empty body. Some case labels differ from the handler names they call, so
            // match on the label.
            switch (method)
            {
                case "getCheckClasses":
                    getCheckClasses(context);
                    break;
                case "getInputAssists":
                    getInputAssists(context);
                    break;
                case "getCheckPlans":
                    getCheckPlans(context);
                    break;
                case "getCheckPlanDetails":
                    getCheckPlanDetails(context);
                    break;
                case "getCheckResults":
                    getCheckResults(context);
                    break;
                case "getCheckResultsLog":
                    getCheckResultsLog(context);
                    break;
                case "getCheckResultDetails":
                    getCheckResultDetails(context);
                    break;
                case "getFloorPlan":
                    getFloorPlan(context);
                    break;
                case "updateCheckResult":
                    updateCheckResult(context);
                    break;
                case "deleteCheckResult":
                    deleteCheckResult(context);
                    break;
                case "deleteCheckResultDetail":
                    deleteCheckResultDetail(context);
                    break;
                case "uploadCheckResultFile":
                    uploadCheckResultFile(context);
                    break;
                case "uploadOneCheck":
                    uploadOneCheck(context);  //上送一单验房
                    break;
                case "CheckStatusSummary":
                    getCheckStatusSummary(context); //获取总验房单统计表
                    break;
                // The label "CheckStatusClassSummary" calls getCheckStatusClassItemSummary, not
                // getCheckStatusClassSummary.
                case "CheckStatusClassSummary":  //获取验房大项统计表
                    getCheckStatusClassItemSummary(context);
                    break;
                case "CheckStatusProblemSummary":  //获取验房问题统计表
                    getCheckStatusProblemSummary(context);
                    break;
                case "CheckStatusHistorySummary":  //获取验房历史统计表
                    getCheckStatusHistorySummary(context);
                    break;
                // The label "CheckStatusTypeSummary" is the one that calls
                // getCheckStatusClassSummary.
                case "CheckStatusTypeSummary":  //获取验房类型统计表
                    getCheckStatusClassSummary(context);
                    break;
            }

        }

        /// <summary>
        /// Returning false tells ASP.NET not to reuse this instance for another request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 获取验房大项列表
        /// </summary>
        /// <param name="context"></param>
        private void getCheckClasses(HttpContext context)
        {
            // Defaults give a valid envelope in every case. If the query throws, Data stays the
            // JSON literal null and only the code and message change.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // Reads every column of every check class, with no filter and no ORDER BY, so rows
                // come back in whatever order the database returns.
                string sql = @"select * from dbo.CheckHouse_CheckClass";
                // RunSql fills a DataSet under the given table name, and only the first table is
                // read.
                DataSet ds = builder.RunSql(sql, "CheckClass");
                DataTable dt = ds.Tables[0];
                StringBuilder sb = new StringBuilder();
                // Each column becomes "name":value. The column name is written as is, and the
                // value already carries its own quotes or is null.
                string colFormat = @"""{0}"":{1}";
                sb.Append("[");
                int j = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append("{");
                    List<string> cols = new List<string>();
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        string colName = dt.Columns[i].ColumnName;
                        string value = null;
                        // Every non-null value becomes a JSON string whatever its column type. For
                        // example, an int 5 is written "5", a DBNull becomes null, and
                        // JavaScriptStringEncode escapes quotes and control characters.
                        if (!dr.IsNull(i))
                            value = "\"" + HttpUtility.JavaScriptStringEncode(dr[i].ToString()) + "\"";
                        else
                            value = "null";
                        cols.Add(string.Format(colFormat, dt.Columns[i].ColumnName, value));
                    }
                    // Joins the fields of one row with commas inside that row's braces.
                    sb.Append(string.Join(",", cols.ToArray()));
                    sb.Append("}");
                    // j counts rows so that a comma follows every row except the last. With 3
                    // rows, commas follow rows 0 and 1. An empty table yields "[]".
                    if ((dt.Rows.Count - 1) != j)
                        sb.Append(",");
                    j++;
                }
                sb.Append("]");
                data = sb.ToString();
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            // The hand-built array goes into the envelope unchanged as the Data value.
            context.Response.Write(JsonData(returnCode, errorMessage, data).ToString());
            context.Response.End();
        }

        /// <summary>
        /// 获取验房大项备选项
        /// </summary>
        /// <param name="context"></param>
        private void getInputAssists(HttpContext context)
        {
            // Same defaults as the other handlers: code 0, an empty message and Data null until
            // the query succeeds.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // Both filters are optional. With neither, every input assist linked to any check
                // class is returned.
                string checkclassid = context.Request.Params["checkclassid"];
                string TemplateIDs = context.Request.Params["TemplateIDs"];
                // CheckClassID comes from the link table, so an assist linked to several classes
                // appears once for each link.
                string sql = @"select a.*,b.CheckClassID from CheckHouse_InputAssist a  join dbo.CheckHouse_CheckClassInputAssist b on a.ID = b.InputAssistID " + "\r\n";
                //如果模板ID存在
                if (!string.IsNullOrEmpty(TemplateIDs))
                {
                    // The inner join keeps only classes whose pipe-delimited AncestorID holds
                    // TemplateIDs as one whole token. For example, "12" matches "|3|12|40|" but
                    // not "|112|".
                    sql += string.Format(" inner join CheckHouse_CheckClass c on b.CheckClassID = c.ID and c.AncestorID like '%|{0}|%' " + "\r\n", SqlText(TemplateIDs));
                }
                // checkclassid must pass SqlNumber. Text such as "abc" throws FormatException and
                // the reply gets -1.
                if (!string.IsNullOrEmpty(checkclassid))
                    sql += @" where b.CheckClassID=" + SqlNumber(checkclassid) + " " + "\r\n";
                //add orderby
                sql += " Order by b.OrederID asc ";
                DataSet ds = new DataSet();
                // Unlike getCheckClasses, this query runs through COSystemLib.DataSource.Query,
                // which fills the given DataSet. The result is read from its first table.
                COSystemLib.DataSource.Query(sql, ds);
                DataTable dt = ds.Tables[0];
                StringBuilder sb = new StringBuilder();
                string colFormat = @"""{0}"":{1}";
                sb.Append("[");
                int j = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append("{");
                    List<string> cols = new List<string>();
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        string colName = dt.Columns[i].ColumnName;
                        string value = null;
                        // Values are encoded the same way as in getCheckClasses: every non-null
                        // value becomes an escaped JSON string, and null stays null.
                        if (!dr.IsNull(i))
                            value = "\"" + HttpUtility.JavaScriptStringEncode(dr[i].ToString()) + "\"";
                        else
                            value = "null";
                        cols.Add(string.Format(colFormat, dt.Columns[i].ColumnName, value));
                    }
                    sb.Append(string.Join(",", cols.ToArray()));
                    // Closes the row and adds the separator in one step. The last row gets "}" and
                    // every other row gets "},".
                    if (j == dt.Rows.Count - 1)
                        sb.Append("}");
                    else
                        sb.Append("},");
                    j++;

                }
                sb.Append("]");
                data = sb.ToString();
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 根据用户ID获取计划列表
        /// </summary>
        /// <param name="context"></param>
        private void getCheckPlans(HttpContext context)
        {
            // Data stays null unless the plan list is serialized.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //传入的用户
                long doUserId = 0;
                // A missing or non-numeric doUserId is swallowed and leaves 0. The filter below is
                // then skipped and every plan is returned.
                try
                {
                    doUserId = long.Parse(context.Request.Params["doUserId"]); //当前用户
                }
                catch
                { }

                CCheckPlan tablePlan = new CCheckPlan();
                // When doUserId is positive, a plan is kept if its DoUserID equals the user, if
                // the user ID appears in DoUserIDs between commas, or if IsHasMaster is null or 0.
                // For example, 7 matches ",3,7,9,", and this needs both commas around the ID.
                string strWhere = "";
                //用户ID
                if (doUserId > 0)
                {
                    //用户相关或者 没有配置用户的都可以查看该计划
                    strWhere += " where  (a.DoUserID =" + doUserId.ToString() + " or  a.DoUserIDs like '%," + doUserId.ToString() + ",%' or isnull(a.IsHasMaster,0)=0 ) ";
                }
                // The where clause is passed as text and uses the alias a for the plan table.
                List<CCheckPlanBase> listPlan = tablePlan.List(strWhere);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // JavaScriptSerializer escapes strings itself and writes DateTime values in its
                // "\/Date(milliseconds)\/" form. The result is already valid JSON for the Data
                // slot.
                data = js.Serialize(listPlan);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 根据用户id获取计划
        /// </summary>
        /// <param name="context"></param>
        private void getCheckPlansNew(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //传入的用户
                long doUserId = 0;
                try
                {
                    doUserId = long.Parse(context.Request.Params["doUserId"]); //当前用户
                }
                catch
                { }

                CCheckPlan tablePlan = new CCheckPlan();
                string strWhere = "";
                //用户ID
                if (doUserId > 0)
                {
                    //用户相关或者 没有配置用户的都可以查看该计划
                    strWhere += " where  (a.DoUserID =" + doUserId.ToString() + " or  a.DoUserIDs like '%," + doUserId.ToString() + ",%' or isnull(a.IsHasMaster,0)=0 ) ";
                }

                //获取检查计划的主内容
                List<CCheckPlanBase> listPlan = tablePlan.List(strWhere);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(listPlan);

            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 获取验房计划的明细（大项的内容）
        /// </summary>
        /// <param name="context"></param>
        private void getCheckPlanDetails(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // A missing or non-numeric checkPlanId leaves 0. Unlike getCheckPlans, the filter
                // is still applied, as CheckPlanID=0, rather than dropped.
                long checkPlanId = 0;
                try
                {
                    checkPlanId = long.Parse(context.Request.Params["checkPlanId"]);
                }
                catch
                { }
                CCheckPlanDetail tablePlanDetail = new CCheckPlanDetail();
                string strWhere = " where a.CheckPlanID=" + checkPlanId.ToString();
                // The where clause uses the alias a for the plan detail table.
                List<CCheckPlanDetailBase> list = tablePlanDetail.List(strWhere);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // Each detail of the plan is serialized into the Data array.
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 获取验房单信息
        /// </summary>
        /// <param name="context"></param>
        private void getCheckResults(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // A null or empty parameter becomes "", so the checks below only need to compare
                // against "" and "0".
                string planId = string.IsNullOrEmpty(context.Request.Params["planId"]) == true ? "" : context.Request.Params["planId"];   //计划id
                string houseId = string.IsNullOrEmpty(context.Request.Params["houseId"]) == true ? "" : context.Request.Params["houseId"];//房屋
                string projectId = string.IsNullOrEmpty(context.Request.Params["projectId"]) == true ? "" : context.Request.Params["projectId"];//楼盘
                CCheckResult result = new CCheckResult();

                // "where 1=1" lets each filter below be added with "and", whichever ones are
                // present.
                string strWhere = " where 1=1 ";
                // "0" is treated like an absent value. For example, planId=0&houseId=15 gives "
                // where 1=1  and CheckHouse_CheckResult.HouseID=15".
                if (planId != "" && planId != "0")
                {
                    // Here the plan filter names CheckPlanDetailID without a table prefix, while
                    // getCheckResultDetails qualifies it with CheckHouse_CheckResult.
                    strWhere += " and CheckPlanDetailID=" + SqlNumber(planId);
                }

                if (houseId != "" && houseId != "0")
                {
                    strWhere += " and CheckHouse_CheckResult.HouseID=" + SqlNumber(houseId);
                }
                if (projectId != "" && projectId != "0")
                {
                    // The projectId parameter filters on the PrecinctID column.
                    strWhere += " and CheckHouse_CheckResult.PrecinctID=" + SqlNumber(projectId);
                }

                // List returns the result headers that match the built where clause.
                List<ObteLix.CheckHouseLib.CCheckResultBase> list = result.List(strWhere);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        //添加获取验房单的操作记录
        private void getCheckResultsLog(HttpContext context)
        {
            // Data stays null unless the log list is serialized.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //楼盘ID
                long houseid = 0;
                // These parameter names are capitalized (HouseID, CheckPlanID, CheckResultID),
                // unlike the lower-case names the other handlers read.
                long planID = 0;
                long checkResultID = 0;

                // Each ID is parsed on its own. A missing or invalid value leaves that ID at 0
                // without affecting the other two.
                try
                {
                    houseid = long.Parse(context.Request.Params["HouseID"]);
                }
                catch { }
                try
                {
                    planID = long.Parse(context.Request.Params["CheckPlanID"]);
                }
                catch
                { }
                try
                {
                    checkResultID = long.Parse(context.Request.Params["CheckResultID"]);
                }
                catch
                { }

                ObteLix.CheckHouseLib.CCheckHouse_CheckResultLog result = new CCheckHouse_CheckResultLog();
                // All three IDs are passed as they are, zeros included. How a zero narrows or
                // widens the log query is decided inside ListCheckResultLog.
                List<ObteLix.CheckHouseLib.CCheckHouse_CheckResultLogBase> list = result.ListCheckResultLog(houseid, planID, checkResultID);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }


        /// <summary>
        /// 获取楼层平面图
        /// </summary>
        /// <param name="context"></param>
        private void getFloorPlan(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // Unlike the other readers of doUserId, this parse has no fallback. A missing or
                // non-numeric value throws and the reply carries -1 with the exception message.
                long doUserId = long.Parse(context.Request.Params["doUserId"]);
                long projectId = long.Parse(context.Request.Params["projectId"]);
                CCHouseFloor cobj = new CCHouseFloor();
                // Both IDs go to LoadProject, and the floors it returns are serialized into Data.
                List<HouseFloor> list = cobj.LoadProject(doUserId, projectId);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 根据计划获取验房单明细
        /// </summary>
        /// <param name="context"></param>
        private void getCheckResultDetails(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // Same parameter handling and filters as getCheckResults, with "" and "0" both
                // meaning no filter.
                string planId = string.IsNullOrEmpty(context.Request.Params["planId"]) == true ? "" : context.Request.Params["planId"];   //计划id
                string houseId = string.IsNullOrEmpty(context.Request.Params["houseId"]) == true ? "" : context.Request.Params["houseId"];//房屋
                string projectId = string.IsNullOrEmpty(context.Request.Params["projectId"]) == true ? "" : context.Request.Params["projectId"];//楼盘
                CCheckResult result = new CCheckResult();

                string strWhere = " where 1=1 ";
                if (planId != "" && planId != "0")
                {
                    // The plan filter is qualified with CheckHouse_CheckResult here, so the column
                    // name stays unambiguous in the detail query.
                    strWhere += " and CheckHouse_CheckResult.CheckPlanDetailID=" + SqlNumber(planId);
                }

                if (houseId != "" && houseId != "0")
                {
                    strWhere += " and CheckHouse_CheckResult.HouseID=" + SqlNumber(houseId);
                }
                if (projectId != "" && projectId != "0")
                {
                    strWhere += " and CheckHouse_CheckResult.PrecinctID=" + SqlNumber(projectId);
                }

                // ListDetail is called rather than List, with the same kind of where clause, to
                // return results together with their details.
                List<ObteLix.CheckHouseLib.CCheckResultBase> list = result.ListDetail(strWhere);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 获取验房单主子表(没有用)
        /// </summary>
        /// <param name="context"></param>
        private void getCheckResults1(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //获取用户更新数据
                string uid = context.Request.Params["uid"];
                string sql = @"select * from dbo.CheckHouse_CheckResult where 1=1 ";

                if (!string.IsNullOrEmpty(uid))
                {
                    sql += @" and DoUserID= " + SqlNumber(uid) + " ";
                }
                string checkplandetailid = context.Request.Params["checkplandetailid"];
                if (!string.IsNullOrEmpty(checkplandetailid))
                {
                    sql += @" and CheckPlanDetailID= " + SqlNumber(checkplandetailid) + " ";
                }
                DataSet ds = builder.RunSql(sql, "CheckResult");
                DataTable dt = ds.Tables[0];
                StringBuilder sb = new StringBuilder();
                string colFormat = @"""{0}"":{1}";
                sb.Append("[");
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append("{");

                    List<string> cols = new List<string>();
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        string colName = dt.Columns[i].ColumnName;
                        string value = null;
                        if (!dr.IsNull(i))
                            value = "\"" + dr[i].ToString() + "\"";
                        else
                            value = "null";
                        cols.Add(string.Format(colFormat, dt.Columns[i].ColumnName, value));

                    }
                    sql = @"select * from dbo.CheckHouse_CheckResultDetail where CheckResultID= " + dr["ID"].ToString() + " ";
                    DataSet dsD = builder.RunSql(sql, "CheckResultDetail");
                    DataTable dtd = dsD.Tables[0];
                    StringBuilder sbd = new StringBuilder();
                    sbd.Append("[");
                    foreach (DataRow drd in dtd.Rows)
                    {
                        sbd.Append("{");
                        List<string> colsd = new List<string>();
                        for (int i = 0; i < dtd.Columns.Count; i++)
                        {
                            string colName = dtd.Columns[i].ColumnName;
                            string value = null;
                            if (!drd.IsNull(i))
                                value = "\"" + drd[i].ToString() + "\"";
                            else
                                value = "null";
                            colsd.Add(string.Format(colFormat, dtd.Columns[i].ColumnName, value));

                        }
                        sbd.Append(string.Join(",", colsd.ToArray()));
                        sbd.Append("}");

                    }
                    sbd.Append("]");
                    cols.Add(string.Format(colFormat, "Details", sbd.ToString()));
                    sb.Append(string.Join(",", cols.ToArray()));
                    sb.Append("}");

                }
                sb.Append("]");
                data = sb.ToString().Replace(@"\", @"\\");
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 更新验房单主子表
        /// </summary>
        /// <param name="context"></param>
        private void updateCheckResult(HttpContext context)
        {
            // The envelope stays 0 and Data is replaced below with the saved IDs, even when
            // nothing was saved.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";

            try
            {
                //获取用户更新数据

                string json = context.Request.Form["master"];
                // Both the master and the details are read only from the posted form, not from the
                // query string.
                string json1 = context.Request.Form["details"];
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                // If "master" is absent, id stays 0 and the reply is
                // {"masterid":0,"detailsid":[]}.
                int id = 0;
                string detailids = "";
                if (!string.IsNullOrEmpty(json))
                {
                    _CheckResult result = jsSerializer.Deserialize<_CheckResult>(json);
                    // An empty master ID means a new row to insert. Any other value is the ID of
                    // the row to update.
                    bool isNew = string.IsNullOrEmpty(result.ID);
                    string sql = "";

                    if (isNew)
                    {
                        sql = "insert into CheckHouse_CheckResult(CheckPlanDetailID,HouseID,CustomerName,CustomerPhone,Agent,AgentPhone,BeginDate,EndDate,DoUserID,Result,ResultContent,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate)";
                        // Quoted slots take SqlText values and unquoted slots take SqlNumber
                        // values. Dates travel as text and are converted by the database cast. An
                        // empty numeric field leaves an empty slot, so the statement fails and the
                        // reply carries -1.
                        sql += "values({0},{1},'{2}','{3}','{4}','{5}',cast('{6}' as datetime),cast('{7}' as datetime),{8},{9},'{10}','{11}',{12},cast('{13}' as datetime),{14},cast('{15}' as datetime))";
                        sql = string.Format(sql, SqlNumber(result.CheckPlanDetailID), SqlNumber(result.HouseID), SqlText(result.CustomerName), SqlText(result.CustomerPhone), SqlText(result.Agent), SqlText(result.AgentPhone), SqlText(result.BeginDate), SqlText(result.EndDate), SqlNumber(result.DoUserID), SqlNumber(result.Result), SqlText(result.ResultContent), SqlText(result.Remark), SqlNumber(result.CreateUserID), SqlText(result.CreateDate), SqlNumber(result.UpdateUserID), SqlText(result.UpdateDate));
                        // RunInsertSql returns the new row's ID through id, and that ID is then
                        // used as the parent of the details.
                        builder.RunInsertSql(sql, out id);
                    }
                    else
                    {
                        // A non-integer master ID makes Convert.ToInt32 throw, and the reply
                        // carries -1.
                        id = Convert.ToInt32(result.ID);
                        int rowCount = 0;
                        sql = "Update CheckHouse_CheckResult set ";
                        // In this statement CreateUserID and UpdateUserID go through SqlText
                        // inside quotes, while the insert above passes them through SqlNumber
                        // without quotes.
                        sql += "CheckPlanDetailID={0},HouseID={1},CustomerName='{2}',CustomerPhone='{3}',Agent='{4}',AgentPhone='{5}',BeginDate=cast('{6}' as datetime),EndDate=cast('{7}' as datetime),DoUserID={8},Result={9},ResultContent='{10}',Remark='{11}',CreateUserID='{12}',CreateDate=cast('{13}' as datetime),UpdateUserID='{14}',UpdateDate=cast('{15}' as datetime) ";
                        sql = string.Format(sql, SqlNumber(result.CheckPlanDetailID), SqlNumber(result.HouseID), SqlText(result.CustomerName), SqlText(result.CustomerPhone), SqlText(result.Agent), SqlText(result.AgentPhone), SqlText(result.BeginDate), SqlText(result.EndDate), SqlNumber(result.DoUserID), SqlNumber(result.Result), SqlText(result.ResultContent), SqlText(result.Remark), SqlText(result.CreateUserID), SqlText(result.CreateDate), SqlText(result.UpdateUserID), SqlText(result.UpdateDate));
                        sql += " where ID=" + id.ToString();
                        // The affected-row count is not checked. Updating an ID that no row has
                        // still returns that ID as masterid.
                        builder.RunSql(sql, out rowCount);

                    }

                    // Details are saved only after a master ID is known. Details posted without a
                    // master are ignored.
                    if (id > 0 && !string.IsNullOrEmpty(json1))
                    {
                        List<string> list = new List<string>();
                        // Each detail decides on its own between insert and update, using its own
                        // ID.
                        List<_CheckResultDetail> details = jsSerializer.Deserialize<List<_CheckResultDetail>>(json1);
                        foreach (_CheckResultDetail detail in details)
                        {
                            isNew = string.IsNullOrEmpty(detail.ID);
                            int detailid = 0;
                            if (isNew)
                            {
                                sql = "insert into CheckHouse_CheckResultDetail(CheckResultID,Result,CheckClassID,InputAssistName,Remark,CreateUserID,CreateDate,UpdateUserID,UpdateDate)";
                                sql += "values({0},{1},{2},'{3}','{4}',{5},cast('{6}' as datetime),{7},cast('{8}' as datetime))";
                                // CheckResultID is always the master ID from this request. No
                                // parent value comes from the detail JSON.
                                sql = string.Format(sql, id, SqlNumber(detail.Result), SqlNumber(detail.CheckClassID), SqlText(detail.InputAssistName), SqlText(detail.Remark), SqlNumber(detail.CreateUserID), SqlText(detail.CreateDate), SqlNumber(detail.UpdateUserID), SqlText(detail.UpdateDate));
                                builder.RunInsertSql(sql, out detailid);
                            }
                            else
                            {
                                detailid = Convert.ToInt32(detail.ID);
                                int rowCount = 0;
                                sql = "Update CheckHouse_CheckResultDetail set ";
                                sql += "CheckResultID={0},Result={1},CheckClassID={2},InputAssistName='{3}',Remark='{4}',CreateUserID='{5}',CreateDate=cast('{6}' as datetime),UpdateUserID='{7}',UpdateDate=cast('{8}' as datetime) ";
                                // An update also sets CheckResultID to this request's master ID,
                                // so the detail is attached to that master.
                                sql = string.Format(sql, id, SqlNumber(detail.Result), SqlNumber(detail.CheckClassID), SqlText(detail.InputAssistName), SqlText(detail.Remark), SqlText(detail.CreateUserID), SqlText(detail.CreateDate), SqlText(detail.UpdateUserID), SqlText(detail.UpdateDate));
                                sql += " where ID=" + detailid.ToString();
                                builder.RunSql(sql, out rowCount);
                            }
                            // IDs are collected in the same order as the posted details.
                            list.Add(detailid.ToString());
                        }

                        // For example, details with IDs "" and "42", where the insert returns 57,
                        // give "57,42".
                        detailids = string.Join(",", list.ToArray());
                    }
                }

                // The reply object is built by hand, for example
                // {"masterid":12,"detailsid":[57,42]}.
                data = "{\"masterid\":" + id.ToString() + ",\"detailsid\":[" + detailids + "]}";
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// Saves one complete inspection posted as JSON in the form field "Data". It maps the
        /// inspection onto library base objects and adds the result, then each detail, then each
        /// detail's records, with every child pointing at the ID returned for its parent.
        /// </summary>
        private void uploadOneCheck(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";

            // Logs a start marker, then the raw posted JSON between separator lines, then the new
            // ID and an end marker.
            ServerDemo.Log log = new Log();
            log.writeLog("开始");
            try
            {
                //获取用户更新数据
                string json = context.Request.Form["Data"];
                log.writeLog("数据");
                log.writeLog("-----------------------------------------------------------");
                log.writeLog(json);
                log.writeLog("-----------------------------------------------------------");

                int id = 0;
                string detailids = "";
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                // Empty or missing Data saves nothing, and the reply is
                // {"checkresultid":0,"detailsid":[]}.
                if (!string.IsNullOrEmpty(json))
                {
                    ServerDemo.InterfaceClass.checkResult result = jsSerializer.Deserialize<ServerDemo.InterfaceClass.checkResult>(json);
                    CCheckResultBase _result = new CCheckResultBase();
                    // houseOwner is copied into customerName first, so CustomerName always comes
                    // from houseOwner.
                    result.customerName = result.houseOwner;
                    _result.CustomerName = result.customerName;
                    //需计划明细ID
                    _result.CheckPlanDetailID = result.checkPlanDetailID.ToString();
                    //需楼盘
                    _result.HouseID = result.houseID.ToString();
                    _result.CustomerPhone = result.customerPhone;
                    _result.Agent = result.agent;
                    _result.AgentPhone = result.agentPhone;
                    // Dates from the device are converted through their string form by
                    // PublicFuction.CNullToDate.
                    _result.BeginDate = PublicFuction.CNullToDate(result.beginDate.ToString());
                    _result.EndDate = PublicFuction.CNullToDate(result.endDate.ToString());
                    _result.Result = result.result.ToString();
                    _result.DoUserID = result.doUserID.ToString();
                    _result.ResultContent = result.resultContent;
                    _result.Remark = result.remark;
                    // The doUserID from the device is used for the creating user and the updating
                    // user. The server clock sets both timestamps, and these are reused for every
                    // detail and record row.
                    _result.CreateUserID = result.doUserID.ToString();
                    _result.CreateDate = DateTime.Now;
                    _result.UpdateUserID = result.doUserID.ToString();
                    _result.UpdateDate = DateTime.Now;
                    _result.HouseName = result.houseName;
                    _result.PrecinctID = result.projectId.ToString();
                    _result.CheckInTime = PublicFuction.CNullToDate(result.checkInTime.ToString());
                    // CheckNo takes the isRecheck value from the device.
                    _result.CheckNo = result.isRecheck;

                    CCheckResult tableResult = new CCheckResult();
                    // Add sets this flag, and the value 9 is handled below as a conflict.
                    int flag = 0;
                    //验房单ID
                    tableResult.Add(_result, out id, out flag);//新加状态，添加位置
                    // The ID returned by Add is logged before any detail is saved.
                    log.writeLog(id.ToString());
                    // When the flag is 9, no details are saved. The reply carries -9 and a message
                    // asking the user to sync first, and Data still reports the ID from Add.
                    if (flag != 9)
                    {
                        // Details are saved only when Add gave a positive ID and the payload
                        // includes a Detailes list.
                        if (id > 0 && result.Detailes != null)
                        {
                            CCheckResultDetail tableDetail = new CCheckResultDetail();
                            CCheckResultDetailRecode tableDetailRecode = new CCheckResultDetailRecode();
                            List<string> list = new List<string>();

                            foreach (ServerDemo.InterfaceClass.checkResultDetail _detail in result.Detailes)
                            {
                                CCheckResultDetailBase _detailBase = new CCheckResultDetailBase();
                                // Every detail is attached to the result ID just returned by Add,
                                // whatever parent the device had.
                                _detailBase.CheckResultID = id.ToString();
                                _detailBase.Result = _detail.result.ToString();
                                _detailBase.CheckClassID = _detail.checkClassId.ToString();
                                _detailBase.InputAssistName = _detail.inputAssistName;
                                _detailBase.Remark = _detail.remark;
                                _detailBase.CreateUserID = _result.CreateUserID;
                                _detailBase.CreateDate = _result.CreateDate;
                                _detailBase.UpdateUserID = _result.UpdateUserID;
                                _detailBase.UpdateDate = _result.UpdateDate;

                                int detailId = 0;
                                // The ID from this Add becomes the parent of every record of the
                                // detail.
                                tableDetail.Add(_detailBase, out detailId);
                                // Recodes is read without a null check. A detail whose Recodes is
                                // null makes this foreach throw, and the reply carries -1.
                                foreach (ServerDemo.InterfaceClass.checkResultDetailRecode _recode in _detail.Recodes)
                                {
                                    CCheckResultDetailRecodeBase recodeBase = new CCheckResultDetailRecodeBase();
                                    recodeBase.CheckResultDetailID = detailId.ToString(); ;
                                    recodeBase.Type = _recode.type.ToString();
                                    recodeBase.OrderID = _recode.orderID.ToString();
                                    recodeBase.Content = _recode.content;
                                    recodeBase.Remark = _recode.remark;
                                    recodeBase.AssistID = _recode.assistId.ToString();
                                    recodeBase.AssistName = _recode.assistName;
                                    recodeBase.CreateUserID = _result.CreateUserID;
                                    recodeBase.CreateDate = _result.CreateDate;
                                    recodeBase.UpdateUserID = _result.UpdateUserID;
                                    recodeBase.UpdateDate = _result.UpdateDate;
                                    // The device's own ipad IDs are stored as strings alongside
                                    // the server IDs.
                                    recodeBase.ipadId = _recode.ipadId.ToString();
                                    recodeBase.ipadParentId = _recode.ipadParentId.ToString();
                                    recodeBase.ipadLinkId = _recode.ipadLinkId.ToString();
                                    int id2 = 0;
                                    tableDetailRecode.Add(recodeBase, out id2);
                                }

                                list.Add(detailId.ToString());
                                detailId = 0;
                            }

                            // Detail IDs are listed in the same order as the posted details.
                            detailids = string.Join(",", list.ToArray());
                        }
                    }
                    else
                    {
                        returnCode = -9;
                        errorMessage = "[冲突]他人已经更新验房信息,前先同步！";
                    }
                }
                log.writeLog("结束");
                // For example, {"checkresultid":31,"detailsid":[101,102]}, or an empty array when
                // no details were saved.
                data = "{\"checkresultid\":" + id.ToString() + ",\"detailsid\":[" + detailids + "]}";
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 删除主子表
        /// </summary>
        /// <param name="context"></param>
        private void deleteCheckResult(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";

            try
            {
                //获取用户更新数据
                string id = context.Request.Params["id"];

                // A missing id deletes nothing and still replies 0 with Data null.
                if (!string.IsNullOrEmpty(id))
                {
                    // A non-numeric id makes SqlNumber throw before any delete runs, and the reply
                    // carries -1.
                    id = SqlNumber(id);
                    // Records are found through their details. This delete must run first, because
                    // once the details are gone the subquery finds no IDs and the records would
                    // stay.
                    string sqlDetailRecode = "delete CheckHouse_CheckResultDetailRecode where CheckResultDetailID in (select ID from CheckHouse_CheckResultDetail where CheckResultID=" + id + ")";
                    string sqlDetail = "delete CheckHouse_CheckResultDetail where CheckResultID=" + id;
                    string sql = "delete CheckHouse_CheckResult where ID=" + id;
                    int rowCount = 0;
                    // Order is records, then details, then the result itself, so each child is
                    // removed before its parent.
                    builder.RunSql(sqlDetailRecode, out rowCount);
                    builder.RunSql(sqlDetail, out rowCount);
                    builder.RunSql(sql, out rowCount);
                }
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 删除pad详细表
        /// </summary>
        /// <param name="context"></param>
        private void deleteCheckResultDetail(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";

            try
            {
                //获取用户更新数据
                string detailid = context.Request.Params["id"];
                // A missing id deletes nothing and still replies 0.
                if (!string.IsNullOrEmpty(detailid))
                {
                    detailid = SqlNumber(detailid);
                    // The detail's records are deleted before the detail row itself.
                    string sqlDetailRecode = "delete CheckHouse_CheckResultDetailRecode where CheckResultDetailID=" + detailid;
                    string sqlDetail = "delete CheckHouse_CheckResultDetail where ID=" + detailid;
                    int rowCount = 0;
                    builder.RunSql(sqlDetailRecode, out rowCount);
                    builder.RunSql(sqlDetail, out rowCount);
                }
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 上传照片
        /// </summary>
        /// <param name="context"></param>
        private void uploadCheckResultFile(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";

            try
            {
                //楼盘ID
                string houseId = context.Request.Form["houseId"];

                // contentId becomes the file name inside the house folder.
                string contentId = context.Request.Form["contentId"];

                HttpFileCollection _files = context.Request.Files;

                // If no file was posted, indexing the collection throws and the reply carries -1.
                HttpPostedFile file = _files[0];
                // Maps the application-relative upload root to a physical folder.
                string uploadFilePath = HttpContext.Current.Server.MapPath("~/Upload/CheckHouse/");

                // houseId names a subfolder. CombineInFolder throws if the resulting path would
                // fall outside the upload root, for example with "..\\x".
                string fileFolderPath = CombineInFolder(uploadFilePath, houseId);
                // The house folder is created the first time a file arrives for that house.
                if (!Directory.Exists(fileFolderPath))
                {
                    Directory.CreateDirectory(fileFolderPath);
                }
                // The file path is checked against the house folder in the same way, so contentId
                // cannot leave it.
                string fileFullPath = CombineInFolder(fileFolderPath, contentId);
                HttpPostedFile upfile = _files[0];
                // The first posted file is saved at that path through FileUoload.SaveAsFile.
                COSystemLib.Tools.FileUoload.SaveAsFile(upfile, fileFullPath);
                data = "success";
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 返回总验房单统计
        /// </summary>
        /// <param name="context"></param>
        private void getCheckStatusSummary(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // checkPlanID is required here. A missing or non-numeric value makes long.Parse
                // throw, and the reply carries -1.
                long checkPlanID = long.Parse(context.Request.Params["checkPlanID"]);
                ObteLix.CheckHouseLib.CCheckSummary tbl = new ObteLix.CheckHouseLib.CCheckSummary();
                // ListSummary builds the totals for that one plan.
                List<ObteLix.CheckHouseLib.CCheckSummaryBase> list = tbl.ListSummary(checkPlanID);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }
        /// <summary>
        /// 返回验房大项统计
        /// </summary>
        /// <param name="context"></param>
        private void getCheckStatusClassItemSummary(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                // All three parameters are required. A missing date makes DateTime.Parse throw,
                // and dates are parsed in the server's current culture.
                long checkPlanID = long.Parse(context.Request.Params["checkPlanID"]);
                string beginDate = context.Request.Params["beginDate"];
                string endDate = context.Request.Params["endDate"];
                ObteLix.CheckHouseLib.CCheckSummary tbl = new ObteLix.CheckHouseLib.CCheckSummary();

                // The plan ID and the date range go to ListClassSummary, and its rows are
                // serialized into Data.
                List<ObteLix.CheckHouseLib.CCheckSummaryBase> list = tbl.ListClassSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate));
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 验房问题统计
        /// </summary>
        /// <param name="context"></param>
        private void getCheckStatusProblemSummary(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //参数
                //计划ID
                long checkPlanID = long.Parse(context.Request.Params["checkPlanID"]);
                //开始时间
                string beginDate = context.Request.Params["beginDate"];
                //结束时间
                string endDate = context.Request.Params["endDate"];
                //问题类型的ID
                string problemType = context.Request.Params["problemType"];
                

                //根据条件，返回统计表
                ObteLix.CheckHouseLib.CCheckSummary tbl = new ObteLix.CheckHouseLib.CCheckSummary();
                // problemType is passed as raw text and may be null when the parameter is absent.
                List<ObteLix.CheckHouseLib.CCheckSummaryBase> list = tbl.ListProblemSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate), problemType);
                
                //返回json格式的数据
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The summary rows are serialized with JavaScriptSerializer, dates included, into
                // Data.
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 验房类型统计
        /// </summary>
        /// <param name="context"></param>
        private void getCheckStatusClassSummary(HttpContext context)
        {
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //参数
                //计划ID
                long checkPlanID = long.Parse(context.Request.Params["checkPlanID"]);
                //开始时间
                string beginDate = context.Request.Params["beginDate"];
                //结束时间
                string endDate = context.Request.Params["endDate"];

                //根据条件，返回统计表
                ObteLix.CheckHouseLib.CCheckSummary tbl = new ObteLix.CheckHouseLib.CCheckSummary();
                // Same required plan and date parameters as the other summaries, sent to
                // ListCheckStatusClassSummary.
                List<ObteLix.CheckHouseLib.CCheckSummaryBase> list = tbl.ListCheckStatusClassSummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate));

                //返回json格式的数据
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The summary rows are serialized into Data.
                data = js.Serialize(list);
            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 验房历史统计
        /// </summary>
        /// <param name="context"></param>
        private void getCheckStatusHistorySummary(HttpContext context)
        {
            // Data stays null if any of the parameters below fails to parse.
            int returnCode = 0;
            string errorMessage = "";
            string data = "null";
            try
            {
                //计划ID
                long checkPlanID = long.Parse(context.Request.Params["checkPlanID"]);

                string beginDate = context.Request.Params["beginDate"];
                string endDate = context.Request.Params["endDate"];
                //统计纬度
                int sType = int.Parse(context.Request.Params["summaryType"]);
                // Starts from the enum's default member. The library then groups the history by
                // the chosen member.
                EnumCheckStatusHistoryOptions enumSType = default(EnumCheckStatusHistoryOptions);
                try
                {
                    // Casting an int to an enum does not check the value, so a number with no
                    // defined member, such as 99, is passed on unchanged.
                    enumSType = (EnumCheckStatusHistoryOptions)sType;
                }
                catch (Exception) { enumSType = default(EnumCheckStatusHistoryOptions); }

                ObteLix.CheckHouseLib.CCheckSummary tbl = new ObteLix.CheckHouseLib.CCheckSummary();

                // The plan, the date range and the grouping option go to ListHistorySummary.
                List<ObteLix.CheckHouseLib.CCheckSummaryBase> list = tbl.ListHistorySummary(checkPlanID, DateTime.Parse(beginDate), DateTime.Parse(endDate), enumSType);
                System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
                data = js.Serialize(list);

            }
            catch (Exception err)
            {
                returnCode = -1;
                errorMessage = err.Message;
            }
            context.Response.Write(JsonData(returnCode, errorMessage, data));
            context.Response.End();
        }

        /// <summary>
        /// 合并路径，结果必须位于指定目录之内
        /// </summary>
        private static string CombineInFolder(string folder, string name)
        {
            string basePath = Path.GetFullPath(folder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments. An absolute name replaces the base entirely in
            // Path.Combine and then fails the check below.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, name));
            // A separator is added before comparing, so a name that resolves to the base itself,
            // such as "" or ".", passes and returns the base folder. "..\\b" resolves outside the
            // base and throws. The comparison ignores case.
            if (!(fullPath + Path.DirectorySeparatorChar).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("路径不正确：" + name);
            return fullPath;
        }

        /// <summary>
        /// data is inserted without quotes, so the caller passes ready-made JSON. For example,
        /// JsonData(0,"","[]") gives {"ReturnCode":0,"ErrorMessage":"","Data":[]}.
        /// </summary>
        private string JsonData(int returnCode, string errorMessage, string data)
        {
            return "{\"ReturnCode\":" + returnCode + ",\"ErrorMessage\":\"" + errorMessage + "\",\"Data\":" + data + "}";
        }

        /// <summary>
        /// 用于SQL字符串值：单引号转义
        /// </summary>
        private static string SqlText(object value)
        {
            // null becomes "", and every single quote is doubled, so "it's" becomes "it''s". The
            // result is only meant to go inside quotes that the caller writes around it.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 用于SQL数值：只允许数字
        /// </summary>
        private static string SqlNumber(object value)
        {
            // null becomes "", and an empty string is returned without any check. Other text must
            // parse as a decimal that may have surrounding spaces, a sign and a decimal point,
            // using the invariant culture.
            string text = value == null ? "" : value.ToString();
            decimal number;
            // Exponents and thousands separators are not allowed, so "1e5" and "1,000" throw
            // FormatException while "-3.5" passes.
            if (text != "" && !decimal.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                throw new FormatException("参数格式不正确：" + text);
            // The original text is returned, not the parsed number, so " 12 " comes back with its
            // spaces.
            return text;
        }


    }
}
