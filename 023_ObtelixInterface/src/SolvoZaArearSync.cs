/*
 * Pulls area master data from a remote HTTP service, saves each area through the
 * System_Area_SolvoZaSync stored procedure, and reports each saved area's local id back to a
 * callback URL. SyncArea does the whole round trip: it builds a GET query with the token and time
 * window, parses the JSON reply into AreaItem objects, and sorts them by node level. It then saves
 * each item and calls back for it, one at a time. AutoSyncArea is the scheduled entry point; it
 * gates SyncArea on the day of the month, the isAreaOpen switch and a last-run time kept in
 * system_settings. Failures go to the shared database logger rather than being thrown, and
 * callback errors are logged only on a random sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;
using COSystemLib.Ado;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Obtelix.Interface
{
    #region 同步绿城物业区域数据

    public class SolvoZaArearSync
    {
        /// <summary>
        /// Shared by every static method here; all failures in this class are reported through it
        /// instead of being thrown to the caller.
        /// </summary>
        private static ILogger dbLog = new DBLogger();

        /// <summary>
        /// Cached value of system parameter 90106002 item 1, filled lazily by InitData.
        /// </summary>
        private static string _isAreaOpen;

        public static string isAreaOpen
        {
            get
            {
                // An empty parameter value leaves the cache empty, so the parameter is read again
                // on each access until it returns a non-empty value.
                if (string.IsNullOrEmpty(_isAreaOpen))
                    InitData();
                return _isAreaOpen;
            }
        }

        static void InitData()
        {
            SystemParamValue spv = new SystemParamValue();
            _isAreaOpen = spv.getParamValue("90106002", "1");
        }
        /// <summary>
        /// 同步集团区域
        /// </summary>
        /// <param name="isAll"></param>
        public static bool SyncArea(bool isAll = false)
        {
            // Nothing below changes result, so the method returns true on every path, even after
            // an exception was logged; callers learn of failures only from the log.
            bool result = true;
            try
            {
                SystemParamValue spv = new SystemParamValue();
                //获取数据接口
                string getDataHttpUrl = spv.getParamValue("90106002", "2");
                //系统令牌
                string tokenValue = spv.getParamValue("90106002", "3");
                //注入回调地址
                string callUrl = spv.getParamValue("90106002", "4");

                #region 获取数据
                //报文参数
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("token", tokenValue);
                parameters.Add("main_data_code", "public_administrat_area");
                // A full sync asks for everything since the fixed start below; the default window
                // starts at midnight on the same day one month earlier. Both bounds use the
                // yyyyMMddHHmmss format, and end_time is midnight at the start of today.
                if (isAll)
                    parameters.Add("start_time", "19700101000000");
                else
                    parameters.Add("start_time", DateTime.Now.AddMonths(-1).Date.ToString("yyyyMMddHHmmss"));//(更新日期为一个月之内的数据)
                parameters.Add("end_time",DateTime.Now.Date.ToString("yyyyMMddHHmmss"));

                StringBuilder sb = new StringBuilder();//发送数据字符串拼接
                // Joins the pairs as key=value separated by &, with no leading &; the result is
                // appended to the URL after ?. Keys and values are appended exactly as they are.
                foreach (string key in parameters.Keys)
                {
                    string k = key;
                    if (sb.Length == 0)
                    {
                        sb.Append(k).Append("=").Append(parameters[k]);
                    }
                    else
                    {
                        sb.Append("&").Append(k).Append("=").Append(parameters[k]);
                    }
                }

                string retData = PublicFunction.GetWebRequest(getDataHttpUrl + "?" + sb.ToString(), null, "GET");

                JObject jsonResult = JObject.Parse(retData);
                JToken resultCode = jsonResult.SelectToken("resultCode");
                JToken resultData = jsonResult.SelectToken("resultData");
                List<AreaItem> queueAreaList = new List<AreaItem>();
                // A reply whose resultCode is missing or is not the string 200 leaves the list
                // empty, so nothing is saved and the method ends normally without logging.
                if (resultCode != null && resultCode.ToString() == "200")
                {
                    JArray queueOrgArr = (resultData as JArray);
                    foreach (JToken item in queueOrgArr.Children())
                    {
                        AreaItem areaitem = new AreaItem();
                        // Each array element is read as a JSON object whose children are
                        // properties; unknown property names are ignored, and a missing node_level
                        // leaves NodeLevel at 0.
                        foreach (JToken queue in item.Children())
                        {
                            switch ((queue as JProperty).Name)
                            {
                                case "code": areaitem.Code = (queue as JProperty).Value.ToString(); break;
                                case "parentId": areaitem.Parentid = (queue as JProperty).Value.ToString(); break;
                                case "name": areaitem.Name = (queue as JProperty).Value.ToString(); break;
                                case "node_level": areaitem.NodeLevel = ((queue as JProperty).Value as JValue).Value.CNullToInt(); break;
                            }
                        }
                        // Items without a code are dropped; the code is sent both to the procedure
                        // and to the callback.
                        if (areaitem != null && !string.IsNullOrEmpty(areaitem.Code))
                            queueAreaList.Add(areaitem);
                    }
                }

                // Ascending NodeLevel sends lower levels to the procedure before higher ones, and
                // because OrderBy is stable, items of the same level keep the order the service
                // returned.
                queueAreaList = queueAreaList.OrderBy(p => p.NodeLevel).ToList();
                #endregion

                foreach (AreaItem items in queueAreaList)
                {
                    #region 保存数据
                    AreaItem areaitem = items;
                    ParameterList parameterListarea = new ParameterList();
                    parameterListarea.addParameter(new SqlParameter("@name", areaitem.Name));
                    parameterListarea.addParameter(new SqlParameter("@code", areaitem.Code));
                    parameterListarea.addParameter(new SqlParameter("@parentid", areaitem.Parentid));
                    DataTable dt = new DataTable();
                    // The procedure gets name, code and parent id and fills dt, whose first row is
                    // read for AreaCode; any return code other than 100 counts as failure.
                    ReturnCode rc = COSystemLib.DataSource.RunProc("System_Area_SolvoZaSync", parameterListarea, dt);
                    if (rc.Code != 100)
                    {
                        // A failed save is logged and the loop moves on to the next item; no
                        // callback is made for it.
                        dbLog.LogException(string.Format(@"System_Area_SolvoZaSync @name={0},code={1},parentid={2}"
                            , areaitem.Name
                            , areaitem.Code
                            , areaitem.Parentid
                            )
                            , new Exception(rc.Message));
                    }
                    else
                    {
                        //保存成功回调数据
                        try
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                string areaid = dt.Rows[0]["AreaCode"].ToString();
                                // An empty or 0 AreaCode means there is no local id to report, so
                                // the callback is skipped for this item.
                                if (string.IsNullOrEmpty(areaid)
                                    || areaid == "0")
                                {
                                    continue;
                                }
                                Dictionary<string, string> calparameters = new Dictionary<string, string>();
                                calparameters.Add("code", areaitem.Code);
                                calparameters.Add("main_data_code", "public_administrat_area");
                                // business_id carries the AreaCode returned by the procedure,
                                // pairing the remote code with the local id.
                                calparameters.Add("business_id", areaid);
                                calparameters.Add("token", tokenValue);

                                StringBuilder calsb = new StringBuilder();//发送数据字符串拼接
                                foreach (string key in calparameters.Keys)
                                {
                                    string k = key;
                                    if (calsb.Length == 0)
                                    {
                                        calsb.Append(k).Append("=").Append(calparameters[k]);
                                    }
                                    else
                                    {
                                        calsb.Append("&").Append(k).Append("=").Append(calparameters[k]);
                                    }
                                }
                                string calRetData = PublicFunction.PostWebRequest(callUrl, calsb.ToString(), Encoding.UTF8);
                                JObject calJsonResult = Newtonsoft.Json.Linq.JObject.Parse(calRetData);
                                JToken calrResultCode = calJsonResult.SelectToken("resultCode");
                                // A non-200 callback reply is logged only when RandomTrue(10)
                                // returns true, about one call in nine; the rest pass without a
                                // log entry.
                                if (calrResultCode == null || calrResultCode.ToString() != "200")
                                {
                                    if (SolvoZaArearSync.RandomTrue(10))
                                        dbLog.LogException(@"绿城区域同步回调出错 " + calRetData
                                            , new Exception("绿城区域同步回调出错"));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from the POST or from parsing its reply are caught per
                            // item, so one bad callback does not stop the remaining saves; logging
                            // is sampled the same way.
                            if (SolvoZaArearSync.RandomTrue(10))
                                dbLog.LogException(string.Format(@"绿城区域同步回调出错 @name={0},code={1},parentid={2}"
                                    , areaitem.Name
                                    , areaitem.Code
                                    , areaitem.Parentid), ex);
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Reaching here ends the loop: items not yet processed are neither saved nor
                // called back.
                dbLog.LogException("绿城区域数据同步程序出错", ex);
            }
            return result;
        }

        public static void AutoSyncArea()
        {
            // Runs only on the first day of the month, and only when the switch parameter is not
            // 0.
            if (DateTime.Now.Day != 1 || isAreaOpen == "0")
                return;
            #region 上次配置文件同步时间
            string sqlCommStr = @"select SettingValue from system_settings where SettingName='LastSolvoZaAreaSyncTime'";
            DataSet ds = new DataSet();
            DataSource.Query(sqlCommStr, ds);

            string LastSolvoZaAreaSyncTime = string.Empty;
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                LastSolvoZaAreaSyncTime = ds.Tables[0].Rows[0]["SettingValue"].ToString().CNullToDateString();
            #endregion
            // The sync runs when the stored time is missing or more than 24 hours old. Example: if
            // a scheduler calls this hourly on the first of the month, the first call syncs and
            // stamps the time, and later calls that day find a stamp under a day old and skip
            // SyncArea.
            if (LastSolvoZaAreaSyncTime == null
                || LastSolvoZaAreaSyncTime.CNullToDate() < DateTime.Now.AddDays(-1))
                SolvoZaArearSync.SyncArea(isAll: false);

            // The timestamp is written even when no sync ran or the sync failed. It is read from
            // and written to system_settings.
            sqlCommStr = @"if exists (select 1 from system_settings where SettingName='LastSolvoZaAreaSyncTime')

update system_settings set SettingValue=getdate() where SettingName='LastSolvoZaAreaSyncTime'
else 
insert into system_settings(SettingName,SettingValue)
values ('LastSolvoZaAreaSyncTime',getdate())";
            DataTable dt = new DataTable();
            DataSource.Query(sqlCommStr, null, dt);
        }

        /// <summary>
        /// Returns true with probability 1/(number-1): Random.Next(1, number) excludes its upper
        /// bound, so for 10 it draws from 1 to 9 and only 1 wins. A number of 2 also always yields
        /// true, because Next(1, 2) can only return 1.
        /// </summary>
        public static bool RandomTrue(int number)
        {
            if (number <= 1)
                return true;
            Random ran = new Random();
            return ran.Next(1, number) == 1;
        }

        /// <summary>
        /// Holds one area parsed from the service reply; NodeLevel decides the save order, and the
        /// other three values are passed to the procedure.
        /// </summary>
        public class AreaItem
        {
            /// <summary>
            /// 区域名字
            /// </summary> 
            public string Name { get; set; }

            /// <summary>
            /// 区域编码
            /// </summary>
            public string Code { get; set; }

            /// <summary>
            /// 集团上级区域
            /// </summary>
            public string Parentid { get; set; }
            /// <summary>
            /// 节点等级
            /// </summary>
            public int NodeLevel { get; set; }

        }
    }
    #endregion
}
