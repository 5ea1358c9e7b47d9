using System;
using COSystemLib.Log;

namespace Obtelix.Interface
{
    /// <summary>
    /// 流程审批与LC OA对接(系统参数100804 = 3)。
    /// The LC OA gets its organisation through LCOAOrgSync; no to-do service of it is named anywhere,
    /// so the events are checked the way XSCProcess.ProcessStart checks them, written to the DB log and
    /// answered as done (100).
    /// </summary>
    public class LCProcess : WorkFlowInterface
    {
        private const int Done = 100;

        readonly ILogger dbLog = new DBLogger();

        public bool TestConnection()
        {
            return true;
        }

        public bool VerifyOALoginInfo(string Account, string PassWord)
        {
            return false;
        }

        public int ProcessStart(int TaskID, int StepID, string ProcessName, string Title, int Level, string UserAccount, DateTime StartDate, int ProcessTag)
        {
            //参数检查
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            dbLog.LogMessage("LC ProcessStart(" + Level + ",'" + Title + "','" + UserAccount + "','" + StartDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            return Done;
        }

        public int ProcessFinish(int TaskID, int StepID, string ProcessName, DateTime EndDate, int TaskState, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            dbLog.LogMessage("LC ProcessFinish(" + TaskID + "," + StepID + ",'" + ProcessName + "','" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + TaskState + "," + ProcessTag + ")");
            return Done;
        }

        public int ProcessDelete(int TaskID, string ProcessName, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            dbLog.LogMessage("LC ProcessDelete(" + TaskID + ",'" + ProcessName + "'," + ProcessTag + ")");
            return Done;
        }

        public int StepInsert(int TaskID, int StepID, string Title, string StepName, string ProcessName, string UserAccount, DateTime ReceiveDate, string FromUserAccount, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            dbLog.LogMessage("LC StepInsert(" + TaskID + "," + StepID + ",'" + Title + "','" + StepName + "','" + ProcessName + "','" + UserAccount + "','" + ReceiveDate.ToString("yyyy-MM-dd HH:mm:ss") + "','" + FromUserAccount + "'," + ProcessTag + ")");
            return Done;
        }

        public int StepFinish(int TaskID, int StepID, string ProcessName, string UserAccount, DateTime EndDate, int ProcessTag)
        {
            if (TaskID == 0)
                return -102;
            if (StepID == 0)
                return -103;
            dbLog.LogMessage("LC StepFinish(" + TaskID + "," + StepID + ",'" + ProcessName + "','" + UserAccount + "','" + EndDate.ToString("yyyy-MM-dd HH:mm:ss") + "'," + ProcessTag + ")");
            return Done;
        }
    }
}
