/*
 * Finds houses that owe charges and pushes them in batches to an external HTTP reminder service.
 * QueryChargeData and PushReminderData call the stored procedure Charge_Calc_BindLackChargeList
 * with different parameter sets: a filtered list, the detail rows, and a per-batch write-back.
 * GetToken keeps the service token cached in System_ParamValue and asks GetTokenInterface for a
 * new one when the cache is empty. AutoPostdData selects houses whose notice day and hour match
 * now, gathers their charge IDs and hands them to PushReminderData, while add records progress in
 * System_OPerationLog. Every query uses connStr when it is set, otherwise the DataSource default
 * connection.
 */
namespace WyglClass.Charge
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text;
    using COSystemLib;
    using COSystemLib.Ado;
    using COSystemLib.Base;
    using COSystemLib.Log;
    using Newtonsoft.Json;
    using System.Net;
    using System.IO;
    using WyglClass.Charge.Entity;

    /// <summary>
    /// 收费催缴推送处理类
    /// </summary>
    public class ChargeReminderApp
    {
        /// <summary>
        /// Both loggers are static, so all instances write through the same logger objects.
        /// </summary>
        private static ILogger dbLog = new DBLogger();
        private static SystemOperationLog dbOperationLog = new SystemOperationLog();

        /// <summary>
        /// When non-empty, each database call decrypts this with PublicFuction.Decrypt and creates
        /// a new SqlConnection for that call. Only the exact value "" selects the default
        /// connection, so a null passed to the constructor is not treated as empty.
        /// </summary>
        public string connStr = "";

        /// <summary>
        /// Supplies the service settings by parameter type and value ID: value 1 is the cached
        /// token, 2 and 3 the credentials, 4 the token URL and 5 the push URL.
        /// </summary>
        private SystemParamValue systemParamValue = new SystemParamValue();

        public ChargeReminderApp()
        {
        }

        public ChargeReminderApp(string connString)
        {
            this.connStr = connString;
        }

        /// <summary>
        /// 一路催缴数据
        /// </summary>
        /// <param name="start">计量开始日期</param>
        /// <param name="end">计量结束日期</param>
        /// <returns>催缴数据</returns>
        public DataSet QueryChargeData(long start, long end, string houseList, string customerType, string chargeSumStart, string chargeSumEnd, string appPushStatus)
        {
            DataSet ds = new DataSet();

            try
            {
                ParameterList pars = new ParameterList();
                // Start and end are sent as Decimal parameters, which is what lets AutoPostdData
                // pass long.MaxValue as an open upper bound.
                pars.addParameter("@Start", System.Data.SqlDbType.Decimal, 20, start);
                pars.addParameter("@End", System.Data.SqlDbType.Decimal, 20, end);
                pars.addParameter("@HouseList", System.Data.SqlDbType.VarChar, 1000, houseList);
                pars.addParameter("@CustomerType", System.Data.SqlDbType.VarChar, 100, customerType);
                pars.addParameter("@ChargeSumStart", System.Data.SqlDbType.VarChar, 20, chargeSumStart);
                pars.addParameter("@ChargeSumEnd", System.Data.SqlDbType.VarChar, 20, chargeSumEnd);
                pars.addParameter("@AppPushStatus", System.Data.SqlDbType.VarChar, 20, appPushStatus);

                ReturnCode rst;
                if (this.connStr != "")
                {
                    SqlConnection connection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    // rst is not examined; the caller sees only what the procedure filled into ds.
                    rst = DataSource.RunProc(connection, "Charge_Calc_BindLackChargeList", pars, ds);
                }
                else
                {
                    rst = DataSource.RunProc("Charge_Calc_BindLackChargeList", pars, ds);
                }
                pars.clareParameters();
                return ds;

            }
            catch (Exception ex)
            {
                // Unlike the other methods here, query errors are not logged or turned into a
                // result; they reach the caller.
                throw ex;
            }
            
        }
        

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <returns></returns>
        public string GetToken()
        {
            string token = "";
            // Reads the cached token from value ID 1 of the service parameter type.
            string sql = "Select ParamValue from System_ParamValue with(nolock) where ParamTypeID = '3035230601' and ParamValueID = 1";
            DataTable dt = new DataTable();
            if (this.connStr != "")
            {
                SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(MyConnection, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                token = dt.Rows[0][0].ToString();
            }
            // A missing row or an empty value triggers a fresh request. PushReminderData empties
            // this value when the service reports an expired token, so the next call lands here.
            if (string.IsNullOrEmpty(token))
            {
                string result = GetTokenInterface();
                // When the service call failed, "" is returned and the cache is left as it was.
                if (string.IsNullOrEmpty(result))
                    return "";
                else
                {
                    ReturnCode rst;
                    // The body must be JSON with data.token. A non-JSON body, such as the "POST
                    // failed" text from GetTokenInterface, or a missing data object throws out of
                    // GetToken to its caller.
                    TokenEntity tokenEntity = JsonConvert.DeserializeObject<TokenEntity>(result);
                    token = tokenEntity.data.token;
                    StringBuilder sbSql = new StringBuilder();
                    // Stores the new token as value ID 1, so later calls reuse it until it is
                    // cleared. The token is returned whatever the update's result.
                    sbSql.Append(" Update System_ParamValue Set ParamValue = @ParamValue WHERE ParamTypeID = '3035230601' AND ParamValueID = '1'; ");
                    ParameterList pars = new ParameterList();
                    pars.addParameter("@ParamValue", System.Data.SqlDbType.VarChar, 0, token ?? "");
                    if (this.connStr != "")
                    {
                        SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                        rst = DataSource.Execute(MyConnection,sbSql.ToString(), pars);
                    }
                    else
                    {
                        rst = DataSource.Execute(sbSql.ToString(), pars);
                    }
                    return token;
                }
            }

           
            return token;
        }

        /// <summary>
        /// 获取恒大接口的Token
        /// </summary>
        /// <returns>接口返回内容，失败返回空字符串</returns>
        public string GetTokenInterface()
        {
            try
            {
                string username = systemParamValue.getParamValue("3035230601", "2");
                string password = systemParamValue.getParamValue("3035230601", "3");
                string jsonStr = JsonConvert.SerializeObject(new {username=username, password=password });
                // Only this masked copy, with the password replaced by asterisks, is written to
                // the logs.
                string logJson = JsonConvert.SerializeObject(new { username = username, password = "******" });

                //写日志信息
                dbLog.LogMessage(string.Format("恒大催缴接口，获取Token传递JSON：{0}", logJson));
                dbOperationLog.add(string.Format("恒大催缴接口，获取Token传递JSON：{0}", logJson));

                // 转JSon提交格式
                string result = "";
                // ContentLength is set from this UTF-8 byte count, not from the string length,
                // because non-ASCII characters take more than one byte.
                byte[] bs = System.Text.Encoding.UTF8.GetBytes(jsonStr);

                //创建Web访问对象
                string tokenUrl = systemParamValue.getParamValue("3035230601", "4");

                dbLog.LogMessage(string.Format("催缴token接口地址：{0}", tokenUrl));

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(tokenUrl);
                //设置验证
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Headers.Add("FrontType", "egc-third-access");
                request.ContentLength = bs.Length;
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }

                //获取web访问返回值
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // GetResponse throws WebException for error statuses, so this branch sees only
                // non-error statuses other than 200. Its text is returned to GetToken as if it
                // were a body.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    result = String.Format("POST failed. Received HTTP {0}", response.StatusCode);
                }
                else
                {
                    Stream streamResponse = response.GetResponseStream();
                    StreamReader streamRead = new StreamReader(streamResponse);
                    result = streamRead.ReadToEnd();
                    streamRead.Close();
                    streamResponse.Close();
                }
                response.Close();

                // Only the length of the reply is logged, so the token text does not reach the
                // log.
                dbLog.LogMessage(string.Format("恒大催缴接口，获取Token结束，返回值长度：{0}", result.Length));
                dbOperationLog.add(string.Format("恒大催缴接口，获取Token结束，返回值长度：{0}", result.Length));

                return result;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("恒大催缴接口，获取Token失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));

                dbOperationLog.add(string.Format("恒大催缴接口，获取Token失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));

                // Every failure, including error statuses thrown as WebException, returns "",
                // which GetToken treats as having no token.
                return "";
            }
        }

        /// <summary>
        /// 推送催收数据
        /// </summary>
        /// <param name="ids">明细ID</param>
        /// <returns>0|失败原因 1|执行成功</returns>
        public string PushReminderData(string ids, string state)
        {
            try
            {
                //获取推送数据
                string result = "";
                // The push URL comes from value ID 5.
                string path = systemParamValue.getParamValue("3035230601", "5");
                //获取Token
                string token = GetToken();

                dbLog.LogMessage(string.Format("催缴接口地址：{0}", path));

                //组织推送数据
                ParameterList pars = new ParameterList();
                // Called with @ID and @PushType to fill dataTable with the detail rows. The code
                // below needs HouseID, UserType, PrecinctID and PrecinctName columns in them.
                pars.addParameter("@ID", System.Data.SqlDbType.VarChar, 0, ids);
                pars.addParameter("@PushType", System.Data.SqlDbType.VarChar, 0, state);
                DataTable dataTable = new DataTable();
                ReturnCode rst;
                if (this.connStr != "")
                {
                    SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    rst = DataSource.RunProc(MyConnection, "Charge_Calc_BindLackChargeList", pars, dataTable);
                }
                else
                {
                    rst = DataSource.RunProc("Charge_Calc_BindLackChargeList", pars, dataTable);
                }

                // number counts houses in the current batch, Num numbers batches from 1, and
                // houseList collects the batch's HouseIDs with a trailing comma.
                int number = 0;
                int Num = 1;
                string houseList = "";
                if (dataTable.Rows.Count > 0)
                {
                    //封装推送实体
                    ChargeReminderInterfaceEntity entity = new ChargeReminderInterfaceEntity();
                    // The precinct fields come from the first row only, so every batch carries
                    // that precinct even if later rows belong to another.
                    entity.courtErpId = dataTable.Rows[0]["PrecinctID"].ToString();
                    entity.precinctShortName = dataTable.Rows[0]["PrecinctName"].ToString();
                    entity.businessNumber = entity.courtErpId + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_001";
                    entity.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    entity.feeList = new List<FeeList>();
                    for(int i = 0;i<dataTable.Rows.Count;i++)
                    {
                        // Rows with an empty UserType are skipped: they are neither counted nor
                        // added to houseList.
                        if (string.IsNullOrEmpty(dataTable.Rows[i]["UserType"].ToString()))
                            continue;
                        number++;
                        FeeList list = new FeeList();
                        list.houseId = dataTable.Rows[i]["HouseID"].ToString();
                        list.userType = new List<int>();
                        houseList = houseList + dataTable.Rows[i]["HouseID"].ToString()+",";
                        // Each comma-separated part must parse as an integer. A value such as
                        // "1,,2" has an empty part, so int.Parse throws and the outer catch
                        // returns "0|..." with the remaining rows unsent; batches already pushed
                        // stay pushed.
                        string[] str = dataTable.Rows[i]["UserType"].ToString().Split(',');
                        int[] myint = Array.ConvertAll(str, s => int.Parse(s));
                        list.userType=((System.Collections.Generic.IEnumerable<int>)myint).ToList<int>();
                        entity.feeList.Add(list);

                        // A batch is sent at 500 houses or at the last row that has a UserType.
                        if (number >= 500 || IsLastPushRow(dataTable, i))
                        {
                            // Reset for each batch, so every batch gets at most one retry with a
                            // new token.
                            bool tokenRetried = false;
                        resend:
                            //执行推送
                            string jsonStr = JsonConvert.SerializeObject(entity);

                            dbOperationLog.add(string.Format("恒大催缴接口，调用值：{0}", jsonStr));

                            // 转JSon提交格式
                            byte[] bs = System.Text.Encoding.UTF8.GetBytes(jsonStr);

                            //创建Web访问对象
                            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);

                            //设置验证
                            request.Method = "POST";
                            request.ContentType = "application/json";
                            request.Headers.Add("FrontType", "egc-third-access");
                            request.Headers.Add("Authorization", token);
                            // A GUID's text without hyphens is exactly 32 hex characters, so
                            // Substring keeps all of it and each request gets its own trace value.
                            request.Headers.Add("traceId", Guid.NewGuid().ToString().Replace("-", "").Substring(0,32));
                            request.ContentLength = bs.Length;
                            using (Stream reqStream = request.GetRequestStream())
                            {
                                reqStream.Write(bs, 0, bs.Length);
                            }

                            //获取web访问返回值
                            HttpWebResponse response;
                            // On an error status, WebException still carries the response, so the
                            // service's JSON error body is read below. With no response at all,
                            // such as a connection failure, ex.Response is null and reading it
                            // throws into the outer catch.
                            try
                            {
                                response = (HttpWebResponse)request.GetResponse();
                            }
                            catch (WebException ex)
                            {
                                response = (HttpWebResponse)ex.Response;
                            }
                                Stream streamResponse = response.GetResponseStream();
                                StreamReader streamRead = new StreamReader(streamResponse);
                                result = streamRead.ReadToEnd();
                                streamRead.Close();
                                streamResponse.Close();
                            response.Close();

                            dbOperationLog.add(string.Format("恒大催缴接口，返回值：{0}", result));

                            //根据返回代码执行程序
                            RetEntity ret = JsonConvert.DeserializeObject<RetEntity>(result);
                            // 00499 means the token has expired. The cache is cleared and the
                            // current batch is sent once more with a new token.
                            if (ret.code == "00499" && !tokenRetried)
                            {
                                //Token失效
                                StringBuilder sbSql = new StringBuilder();
                                // Writes an empty value to value ID 1. GetToken treats an empty
                                // value as missing and requests a new token.
                                sbSql.AppendFormat(" Update System_ParamValue Set ParamValue = '{0}' WHERE ParamTypeID = '{1}' AND ParamValueID = '{2}'; ", "", "3035230601", "1");
                                if (this.connStr != "")
                                {
                                    SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                                    rst = DataSource.Execute(MyConnection, sbSql.ToString(), null);
                                }
                                else
                                {
                                    rst = DataSource.Execute(sbSql.ToString(), null);
                                }

                                #region 再次推送数据
                                // Set before the jump, so a second expired-token reply for this
                                // batch falls through to the failure branch and returns.
                                tokenRetried = true;
                                token = GetToken();
                                // The jump rebuilds the JSON from the unchanged entity, so the
                                // retry carries the same businessNumber and houses with the new
                                // Authorization header.
                                goto resend;
                                #endregion
                            }
                            else if (ret.code != "00000")
                            {
                                //写日志信息
                                dbLog.LogMessage(string.Format("恒大催缴接口，推送失败，错误原因：{0}", ret.message));

                                dbOperationLog.add(string.Format("恒大催缴接口，推送失败，错误原因：{0}", ret.message));

                                // Any other non-success code stops the whole push. Batches already
                                // sent have been written back, and the remaining rows are not
                                // sent.
                                return "0|" + ret.message;
                            }
                            // Removes the trailing comma; at least one house was added before any
                            // batch is sent, so the string is never empty here.
                            houseList = houseList.Substring(0, houseList.Length - 1);

                            //写返回结果
                            pars = new ParameterList();
                            pars.addParameter("@ID", System.Data.SqlDbType.VarChar, 0, ids);
                            pars.addParameter("@PushType", System.Data.SqlDbType.VarChar, 0, state);
                            pars.addParameter("@HouseList", System.Data.SqlDbType.VarChar, 5000, houseList);
                            if (ret.code != "00000")
                                pars.addParameter("@Flag", System.Data.SqlDbType.Int, 0, 2);
                            else
                                pars.addParameter("@Flag", System.Data.SqlDbType.Int, 0, 1);
                            DataTable dt = new DataTable();
                            if (this.connStr != "")
                            {
                                SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                                rst = DataSource.RunProc(MyConnection, "Charge_Calc_BindLackChargeList", pars, dt);
                            }
                            else
                            {
                                rst = DataSource.RunProc("Charge_Calc_BindLackChargeList", pars, dt);
                            }

                            Num += 1;
                            //清除已推送数据
                            entity.businessNumber = entity.courtErpId + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_00"+Num;
                            entity.feeList = new List<FeeList>();
                            number = 0;
                            houseList = "";
                        }
                    }                    
                }

                // This is also reached when no detail rows come back, so an empty selection
                // reports success without any HTTP call.
                result = "1|执行成功";

                return result;
            }
            catch (Exception ex)
            {
                dbLog.LogMessage(string.Format("恒大催缴接口，推送失败，错误原因：{0}", ex.Message+","+ex.StackTrace));

                dbOperationLog.add(string.Format("恒大催缴接口，推送失败，错误原因：{0}", ex.Message + "," + ex.StackTrace));

                // Failures return "0|" followed by the exception message, matching the format of
                // service failures.
                return "0|"+ex.Message;
            }
        }

        /// <summary>
        /// Looks ahead from row i for a later row with a non-empty UserType. For example, if rows 0
        /// to 2 have a UserType and row 3 is empty, it returns true at i = 2, so the final partial
        /// batch is sent at the last pushable row rather than at the table's last row.
        /// </summary>
        private static bool IsLastPushRow(DataTable dataTable, int i)
        {
            for (int j = i + 1; j < dataTable.Rows.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataTable.Rows[j]["UserType"].ToString()))
                    return false;
            }
            return true;
        }

        public void AutoPostdData()
        {
            // The query below builds "dd,HH" for the current day and hour, for example "05,09" on
            // day 5 at 09:xx. It selects ResKind 1 houses whose FirstNotice or SecordNotice starts
            // with that text; UNION keeps a house matching both only once.
            add("1", "", "开始催缴", "");
            //获取需要催缴的房屋
            string sql = "DECLARE @now VARCHAR(20); SET @now = RIGHT('0'+ CAST(DATEPART(DAY,GETDATE()) AS VARCHAR(10)),2) + ',' + RIGHT('0'+ CAST(DATEPART(HOUR,GETDATE()) AS VARCHAR(10)),2); SELECT ID,NoticeCount FROM CRM_HouseInfo WITH(NOLOCK) WHERE ResKind = 1 AND SUBSTRING(FirstNotice,1,5) = @now UNION SELECT ID,NoticeCount FROM CRM_HouseInfo WITH(NOLOCK) WHERE ResKind = 1 AND SUBSTRING(SecordNotice,1,5) = @now ";
            DataTable dt = new DataTable();
            // Progress rows are written with user "1", and each is logged through the same
            // connection choice as the query.
            add("1", "", this.connStr != "" ? "使用指定数据库连接" : "使用默认数据库连接", "");
            if (this.connStr != "")
            {
                SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                DataSource.Query(MyConnection, sql, null, dt);
            }
            else
            {
                DataSource.Query(sql, null, dt);
            }
            if (dt.Rows.Count > 0)
            {
                string houseID = "";
                for(int i=0;i<dt.Rows.Count;i++)
                {
                    // Column 0 of the query is the house ID.
                    houseID = dt.Rows[i][0].ToString();

                    add("1", "", "催缴项目："+houseID, "");

                    // The range 1 to long.MaxValue with empty filters narrows the list only to
                    // this one house. QueryChargeData rethrows its errors, so a failure here ends
                    // the whole run.
                    DataSet ds = this.QueryChargeData(1, long.MaxValue, houseID, "", "", "", "");

                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        string ids = "";
                        for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                        {
                            // Joins every row's ID with commas, then the trailing comma is
                            // removed, giving for example "11,12,13".
                            ids = ids + ds.Tables[0].Rows[j]["ID"] + ",";
                        }
                        if (ids.Length > 0)
                        {
                            ids = ids.Substring(0, ids.Length - 1);
                        }

                        add("1", "", "催缴ID：" + ids, "");

                        // The result is discarded. PushReminderData catches its own errors and
                        // returns "0|...", so a failure for one house does not stop the loop.
                        this.PushReminderData(ids, "");
                    }
                }
               
               
            }

            add("1", "", "结束催缴", "");
        }

        /// <summary>
        /// 日志操作
        /// <param name="user">操作人</param>
        /// <param name="ip">IP地址</param>
        /// <param name="summary">IP摘要</param>
        /// <param name="TypeID">机构类型</param>
        /// <returns></returns>
        public ReturnCode add(string user, string ip, string summary, string TypeID)
        {
            ReturnCode res = new ReturnCode();
            string sql = "Insert Into System_OPerationLog (UserID,Summary,IP,TypeID,OperatorDate) values (@UserID,@Summary,@IP,@TypeID,getdate())";
            try
            {
                ParameterList pars = new ParameterList(); //创建参数列
                // An empty user falls back to the current SystemUsers.UserID, and "0" becomes "1",
                // so a row is never logged under user 0.
                string userID = string.IsNullOrEmpty(user) ? COSystemLib.Ado.SystemUsers.UserID.ToString() : user;
                if (userID == "0") userID = "1";
                pars.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, userID);
                pars.addParameter("@ip", System.Data.SqlDbType.VarChar, 0, ip);
                pars.addParameter("@summary", System.Data.SqlDbType.VarChar, 0, summary);
                pars.addParameter("@TypeID", System.Data.SqlDbType.VarChar, 0, TypeID);

                if (this.connStr != "")
                {
                    SqlConnection MyConnection = new SqlConnection(PublicFuction.Decrypt(this.connStr));
                    return DataSource.Execute(MyConnection, sql, pars);
                }
                else
                {
                    return DataSource.Execute(sql, pars);
                }
            }
            catch (Exception ex)
            {
                res.Summary = ex.Message;
                // Errors from building parameters or executing come back as Code -999 with the
                // message in Summary instead of being thrown, so logging does not interrupt the
                // caller.
                res.Code = -999;
                return res;
            }
        }

    }
}
