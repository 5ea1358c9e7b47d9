/*
 * Syncs to-do tasks from external systems. AddTask first checks that the handler account exists in
 * System_Users. It then creates a mobile message through System_MobileMsgAdd and stores the task
 * through ThirdSystemTaskCollection under that message's ID. UpdateTask and UpdateTasks later find
 * the task by that MessageID, or by PrimaryKey when Type is 1, update its columns, and then mark
 * the matching System_TimeMessage and System_MobileMsgPush rows. Every step logs through Addlog,
 * and results come back as ResponseData: "0000" means success, "-200" a processing failure and
 * "-301" an unknown account.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BPM.Client;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using COSystemLib.Ado.Test;
using PrideNex.Client;
using System.Collections;
using COSystemLib.Ado;
using System.Linq;
using COSystemLib.Ado.CRM;
using HumanResourceLib.HumanInfo;

namespace SydeBex.BLL.OA
{
    public class TasksIntegration
    {
        /// <summary>
        /// Serves only as a result record: AddTask places a new instance holding the created
        /// message ID in rd.Record.
        /// </summary>
        public long MessageID { get; set; }
        /// <summary>
        /// Writes Summary to SystemEHRLog under the fixed code "100810". It always returns an empty
        /// ResponseData, and callers ignore it.
        /// </summary>
        public ResponseData Addlog(string Summary, string BusinessID, string TypeName)
        {
            ResponseData rd = new ResponseData();
            SystemEHRLog SE = new SystemEHRLog();
            SE.add(Summary, "100810", BusinessID, TypeName);  //记录接口日志
            return rd;
        }
        public ResponseData AddTask(TaskEntity entity)
        {
            ResponseData rd = new ResponseData();
            rd.Record = new List<object>();

            string ErrorLog = "开始同步新增待办，JSON：" + PublicFunction.Entity2Json(entity);
            Addlog(ErrorLog, "0", "MessageID");

            // A DealAccount that is empty, or has no row in System_Users, skips all inserts and
            // falls to the -301 branch.
            string strcmd = "select 1 from System_Users WITH(NOLOCK) where Account=@Account";
            ParameterList accountParms = new ParameterList();
            accountParms.addParameter("@Account", SqlDbType.NVarChar, 200, PublicFuction.CNullToStr(entity.DealAccount));
            System.Data.DataTable dt = new System.Data.DataTable();
            DataSource.Query(strcmd, accountParms, dt);

            if (entity.DealAccount != "" && dt != null && dt.Rows.Count > 0)
            {
                rd.NWRespCode = "0000";
                rd.NWErrMsg = "处理成功!";
                try
                {
                    ParameterList pl = new ParameterList();

                    // The title is sent as both the message title and its content.
                    pl.addParameter("@Title", SqlDbType.NVarChar, 20, entity.Title);
                    pl.addParameter("@Content", SqlDbType.NVarChar, 500, entity.Title);
                    pl.addParameter("@PushDate", SqlDbType.NVarChar, 500, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    pl.addParameter("@UserID", SqlDbType.BigInt, 8, 0);
                    pl.addParameter("@Account", SqlDbType.NVarChar, 200, entity.DealAccount);
                    pl.addParameter("@PushType", SqlDbType.NVarChar, 80, "2");
                    // entity.DealUrl is the getter's output, so it is already proxy-wrapped when
                    // NeedToken is 1.
                    pl.addParameter("@URL", SqlDbType.NVarChar, 0, entity.DealUrl);
                    pl.addParameter("@ISNC", SqlDbType.TinyInt, 0, 1);

                    DataTable dtMsg = new DataTable();

                    ReturnCode rc = DataSource.RunProc("System_MobileMsgAdd", pl, dtMsg);

                    if (rc.Code < 0)
                    {
                        ErrorLog = "同步新增待办失败,推送消息失败，失败原因：" + rc.Summary + "，JSON：" + PublicFunction.Entity2Json(entity);
                        Addlog(ErrorLog, "0", "MessageID");
                        // The throw lands in the catch below, which sets -200 and logs a second
                        // time.
                        throw new Exception(rc.Summary);
                    }


                    // The first column of the procedure's first row is the new message ID. It
                    // becomes the task's MessageID, which ties the task, the time message and the
                    // push together for later updates.
                    long MID = PublicFuction.CNullToInt64(dtMsg.Rows[0][0]);



                    Hashtable dictionary = new Hashtable();
                    dictionary.Add("Title", entity.Title);
                    dictionary.Add("ProcessName", PublicFuction.CNullToStr(entity.ProcessName));
                    dictionary.Add("CreateUser", PublicFuction.CNullToStr(entity.CreateUser));
                    dictionary.Add("CurStep", PublicFuction.CNullToStr(entity.CurStep));
                    dictionary.Add("DealAccount", entity.DealAccount);
                    dictionary.Add("SerialNum", PublicFuction.CNullToStr(entity.SerialNum));
                    dictionary.Add("DealUrl", entity.DealUrl);
                    dictionary.Add("UrgentLevel", PublicFuction.CNullToInt(entity.UrgentLevel));
                    dictionary.Add("Status", 0);
                    dictionary.Add("UpdateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    dictionary.Add("CreateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    dictionary.Add("MessageID", MID);
                    dictionary.Add("MobileDealUrl", entity.MobileDealUrl);
                    dictionary.Add("NeedToken", entity.NeedToken);
                    dictionary.Add("PrimaryKey", PublicFuction.CNullToStr(entity.PrimaryKey));
                    dictionary.Add("HistoryUrl", entity.HistoryUrl);
                    dictionary.Add("IsMobileNotShow", entity.IsMobileNotShow);

                    ThirdSystemTaskCollection TC = new ThirdSystemTaskCollection();

                    ReturnCode rc1 = TC.AddTask(dictionary);

                    // If storing the task fails, the System_TimeMessage row just created under MID
                    // is deleted, so no message stays without its task. MID is a long, so the
                    // concatenation can only add digits to the SQL.
                    if (rc1.Code < 0)
                    {
                        strcmd = string.Empty;
                        strcmd = @"delete System_TimeMessage WITH(ROWLOCK) where ID=" + MID;

                        DataSource.Execute(strcmd, null);

                        ErrorLog = "同步新增待办失败，推送到待办失败，失败原因：" + rc1.Summary + "，JSON：" + PublicFunction.Entity2Json(entity);
                        Addlog(ErrorLog, "0", "MessageID");
                        throw new Exception(rc1.Summary);
                    }

                    // The caller receives this MessageID and needs it to call UpdateTask later.
                    TasksIntegration TI = new TasksIntegration();
                    TI.MessageID = PublicFuction.CNullToInt64(dtMsg.Rows[0][0]);
                    rd.Record.Add(TI);

                    ErrorLog = "同步新增待办成功，JSON：" + PublicFunction.Entity2Json(entity);
                    Addlog(ErrorLog, MID.ToString(), "MessageID");
                }
                catch (Exception ex)
                {
                    rd.NWRespCode = "-200";
                    rd.NWErrMsg = "处理失败，原因:" + ex.Message;

                    ErrorLog = "同步新增待办失败，失败原因：" + ex.Message + "，JSON：" + PublicFunction.Entity2Json(entity);
                    Addlog(ErrorLog, "0", "MessageID");
                }
            }
            else
            {
                rd.NWRespCode = "-301";
                rd.NWErrMsg = "处理失败，原因:处理人账号在系统中不存在";

                ErrorLog = "同步新增待办失败，失败原因：处理人账号在系统中不存在，JSON：" + PublicFunction.Entity2Json(entity);
                Addlog(ErrorLog, "0", "MessageID");
            }
            return rd;
        }

        public ResponseData UpdateTask(TaskEntity entity)
        {
            ResponseData rd = new ResponseData();

            string ErrorLog = "开始更新待办状态，JSON：" + PublicFunction.Entity2Json(entity);
            Addlog(ErrorLog, entity.MessageID.ToString(), "MessageID");

            rd.Record = new List<object>();
            rd.NWRespCode = "0000";
            rd.NWErrMsg = "处理成功!";

            try
            {
                // Only CurStep, Status and UpdateTime are updated. UpdateTime here uses the
                // current culture's date format, not AddTask's fixed pattern.
                Hashtable dictionary = new Hashtable();
                dictionary.Add("CurStep", PublicFuction.CNullToStr(entity.CurStep));
                dictionary.Add("Status", entity.Status);
                dictionary.Add("UpdateTime", DateTime.Now.ToString());
                // With neither MessageID nor PrimaryKey there is nothing to match. The method
                // stops here, and both the response and the log record the failure.
                if (entity.MessageID == 0 && string.IsNullOrEmpty(entity.PrimaryKey))
                {
                    ErrorLog = "更新待办状态失败，失败原因：MessageID为0并且PrimaryKey为空，JSON：" + PublicFunction.Entity2Json(entity);
                    Addlog(ErrorLog, entity.MessageID.ToString(), "MessageID");
                    throw new Exception("MessageID为0并且PrimaryKey为空");
                }
                // PrimaryKey goes through CNullToStr, so a null key becomes the value UpdateTasks
                // checks with IsNullOrEmpty.
                ReturnCode rc1 = UpdateTasks(dictionary, entity.MessageID, entity.Type, PublicFuction.CNullToStr(entity.PrimaryKey));

                if (rc1.Code < 0)
                {
                    ErrorLog = "更新待办状态失败，失败原因：" + rc1.Summary + "，JSON：" + PublicFunction.Entity2Json(entity);
                    Addlog(ErrorLog, entity.MessageID.ToString(), "MessageID");
                    throw new Exception(rc1.Summary);
                }

                ErrorLog = "更新待办状态成功，JSON：" + PublicFunction.Entity2Json(entity);
                Addlog(ErrorLog, entity.MessageID.ToString(), "MessageID");
            }
            catch (Exception ex)
            {
                rd.NWRespCode = "-200";
                rd.NWErrMsg = "处理失败，原因:" + ex.Message;

                ErrorLog = "更新待办状态失败，失败原因：" + ex.Message + "，JSON：" + PublicFunction.Entity2Json(entity);
                Addlog(ErrorLog, entity.MessageID.ToString(), "MessageID");
            }
            return rd;
        }

        /// <summary>
        /// 更新代办任务
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="MessageID"></param>
        /// <returns></returns>
        public ReturnCode UpdateTasks(Hashtable ht, long MessageID, int Type, string PrimaryKey)
        {
            string sql = string.Empty;

            StringBuilder sb = new StringBuilder();

            IDictionaryEnumerator iDict = ht.GetEnumerator();

            string Tsql = string.Empty;

            string Msql = string.Empty;

            while (iDict.MoveNext())
            {
                sb.Append("\n [" + iDict.Key.ToString() + "]=");
                if (!iDict.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + PublicFuction.CStrToSqlStr(iDict.Value.ToString()) + "',");
                }
                else
                {
                    sb.Append("Null,");
                }
            }

            // With Type 1 and a key, the MessageID of the first ThirdSystemTasks row holding that
            // PrimaryKey replaces the argument. If no row matches, the passed MessageID stays.
            if (Type == 1 && !string.IsNullOrEmpty(PrimaryKey))
            {
                DataTable dt = new DataTable();
                ParameterList keyParms = new ParameterList();
                keyParms.addParameter("@PrimaryKey", SqlDbType.NVarChar, 0, PrimaryKey);
                sql = "select MessageID from ThirdSystemTasks WITH(NOLOCK) where PrimaryKey=@PrimaryKey \n";
                DataSource.Query(sql, keyParms, dt);
                if (dt.Rows.Count > 0)
                {
                    MessageID = PublicFuction.CNullToInt64(dt.Rows[0]["MessageID"].ToString());
                }
            }

            ReturnCode rc = new ReturnCode();
            // A MessageID of 0 or less runs nothing and returns the new ReturnCode as it is.
            if (MessageID > 0)
            {
                // ht must hold at least one entry. With an empty table the length passed to
                // Substring is -1, and Substring throws ArgumentOutOfRangeException.
                sql = @"Update ThirdSystemTasks WITH(ROWLOCK) set " + sb.ToString().Substring(0, sb.ToString().Length - 1) + " where MessageID=" + MessageID;

                Tsql = "UPDATE System_TimeMessage WITH(ROWLOCK) SET IsWake=1,IsRead=1,IsPush=1 where ID=" + MessageID;

                Msql = "UPDATE System_MobileMsgPush WITH(ROWLOCK) SET IsPush=1 where BusinessKind=10 and BusinessID=" + MessageID;


                rc = DataSource.Execute(sql, null);

                // The follow-up updates run only when the main update reports a positive Code.
                // They run as background tasks that are never awaited, each on its own Database
                // instance, so their results and errors never reach the caller, who only sees rc.
                if (rc.Code > 0)
                {
                    var timeMessageTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        return new Database().Execute(Tsql, null);
                    });

                    var mobileMsgTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        return new Database().Execute(Msql, null);
                    });
                }
            }

            return rc;
        }
    }
}
