using System;
using System.Configuration;
using COSystemLib.Log;
using COSystemLib.Service;
using Newtonsoft.Json;

namespace Obtelix.Interface
{
    /// <summary>
    /// 流程审批与LC OA对接(系统参数100804 = 3)。
    /// The LC OA gets its organisation through LCOAOrgSync; no file shows its to-do service, so each
    /// event (and the login check) is posted as JSON, named by Event, to the address of appSettings
    /// LCOAProcessUrl. An event the OA takes answers 100; one that cannot be sent is written to the DB
    /// log and answers -1. The OA answers a login check with "true" for a valid account and password.
    /// </summary>
    public class LCProcess : WorkFlowInterface
    {
        private const int Done = 100;

        private const int Failed = -1;

        readonly ILogger dbLog = new DBLogger();

        /// <summary>The OA's answer to the event, null where it could not be sent.</summary>
        private string Send(string eventName, object data)
        {
            string json = JsonConvert.SerializeObject(new { Event = eventName, Data = data });
            try
            {
                return DoPostHttps.DoHttpPost(json, ConfigurationManager.AppSettings["LCOAProcessUrl"], "application/json;charset=utf-8");
            }
            catch (Exception ex)
            {
                dbLog.LogException("LC " + json, ex);
                return null;
            }
        }

        private int Post(string eventName, object data)
        {
            return Send(eventName, data) == null ? Failed : Done;
        }

        public bool TestConnection()
        {
            return Send("TestConnection", null) != null;
        }

        public bool VerifyOALoginInfo(string Account, string PassWord)
        {
            return string.Equals((Send("VerifyOALoginInfo", new { Account, PassWord }) ?? "").Trim(), "true", StringComparison.OrdinalIgnoreCase);
        }

        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            //参数检查
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            return Post("ProcessStart", new { TaskID, StepID, ProcessName, Title, Level, UserAccount, StartDate, ProcessTag });
        }

        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            return Post("ProcessFinish", new { TaskID, StepID, ProcessName, EndDate, TaskState, ProcessTag });
        }

        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            return Post("ProcessDelete", new { TaskID, ProcessName, ProcessTag });
        }

        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            return Post("StepInsert", new { TaskID, StepID, Title, StepName, ProcessName, UserAccount, ReceiveDate, FromUserAccount, ProcessTag });
        }

        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            return Post("StepFinish", new { TaskID, StepID, ProcessName, UserAccount, EndDate, ProcessTag });
        }
    }
}
