using System;
using System.Collections.Generic;
using COSystemLib.Base;
using System.Data;
using System.El.App;
using System.El.Ser;

using PrideNex.Client;
using PrideNex.eform;

using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Security;
using COSystemLib.BPMWorkFlow;

using BPM.Client;
using System.Data.SqlClient;
using COSystemLib.IO;
using Newtonsoft.Json;

namespace SydeBex.BLL.OA
{
    /// <summary>
    /// 待办任务数据接口兼容
    /// </summary>
    public class TaskData
    {
        /// <summary>
        /// Static, so it is read once when the type is first used; later changes to the parameter
        /// are not picked up while the process runs.
        /// </summary>
        private static string wyglUrl = new SystemParamValue().getParamValue("30320001", "1").ToString();
        /// <summary>
        /// 待办任务数据回调
        /// </summary>
        /// <param name="account">登陆账号</param>
        /// <param name="keyWord">关键字</param>
        /// <returns></returns>
        public List<todoData> TaskDataToPublic(string account, string keyWord)
        {
            List<todoData> result = new List<todoData>();
            // A null or empty account returns an empty list without querying.
            if (string.IsNullOrEmpty(account)) return result;

            NSTask task = new NSTask();
            NSBPMTaskListCollection taskCollection = task.QueryMyTask(account);
            if (taskCollection.Count > 0)
            {
                if (!string.IsNullOrEmpty(keyWord))
                {
                    for (int i = 0; i < taskCollection.Count; i++)
                    {
                        NSBPMTaskListItem item = taskCollection[i];
                        // The nested ifs remove an item only when Description, SerialNum and
                        // OwnerFullName all lack the keyword; a match in any one keeps it.
                        if (item.Description == null || item.Description.IndexOf(keyWord) == -1)
                            if (item.SerialNum == null || item.SerialNum.IndexOf(keyWord) == -1)
                                if (item.OwnerFullName == null || item.OwnerFullName.IndexOf(keyWord) == -1)
                                {
                                    taskCollection.RemoveAt(i);
                                    // Stepping i back after RemoveAt makes the item that shifted
                                    // into position i get checked too.
                                    i--;
                                }
                    }
                }
                foreach (NSBPMTaskListItem item in taskCollection)
                {
                    todoData data = new todoData();
                    data.ID = item.TaskID;
                    data.SerialNum = item.SerialNum;
                    data.Title = item.ProcessName;
                    data.Content = item.Description;
                    // The sender is the task owner's display name, and the time is when this step
                    // was received, not when the task was created.
                    data.CreateUserName = item.OwnerDisplayName;
                    data.CreateDateTime = item.ReceiveAt;
                    data.StepName = item.StepName;
                    // The link opens Process.aspx with tid set to the task ID and pid set to the
                    // step ID.
                    data.LinkUrl = string.Format("{0}/BPMSite/Forms/Process.aspx?tid={1}&pid={2}", wyglUrl, item.TaskID, item.StepID);
                    result.Add(data);
                }
            }
            return result;
        }

        /// <summary>
        /// 任务处理时长排行
        /// </summary>
        /// <param name="timeOutStandard">超时标准(小时)</param>
        /// <param name="topNum">取前几条</param>
        /// <param name="orderType">排序方式</param>
        /// <returns></returns>
        public List<taskTimeRanking> TaskTimeRanking(decimal timeOutStandard, int topNum, int orderType)
        {
            List<taskTimeRanking> result = new List<taskTimeRanking>();
            // Zero means the caller wants the default of 10 rows.
            if (topNum == 0) topNum = 10;
            // topNum and timeOutStandard are numeric types, so only numbers are concatenated into
            // the SQL.
            string sql = @"
SELECT TOP " + topNum + @" s.TaskID,s.StepID,t.ProcessName,
t.OwnerAccount,
t.Description,
s.NodeName as StepName,
t.SerialNum,
u.UserName as OwnerFullName,
DATEDIFF(hh,s.ReceiveAt,ISNULL(s.FinishAt,GETDATE())) AS consumHour 
FROM " + BPMDBSetting.DBNameSql + @"BPMInstProcSteps s with(nolock)
INNER JOIN " + BPMDBSetting.DBNameSql + @"BPMInstTasks t with(nolock) ON s.TaskID = t.TaskID 
left join System_Users u  with(nolock) on t.OwnerAccount = u.Account
left join System_Department w with(nolock) on u.DepartmentID = w.DepartmentID
WHERE t.ExtDeleted=0 
AND s.HumanStep=1
AND s.Posted<>1
AND DATEDIFF(hh,s.ReceiveAt,ISNULL(s.FinishAt,GETDATE()))>" + timeOutStandard + @"
ORDER BY consumHour " + (orderType == 1 ? "" : " desc") + "";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            foreach (DataRow row in dt.Rows)
            {
                taskTimeRanking item = new taskTimeRanking();
                item.Title = PublicFuction.CNullToStr(row["ProcessName"]);
                item.SerialNum = PublicFuction.CNullToStr(row["SerialNum"]);
                item.Content = PublicFuction.CNullToStr(row["Description"]);
                item.HandlerAccount = PublicFuction.CNullToStr(row["OwnerAccount"]);
                item.HandlerName = PublicFuction.CNullToStr(row["OwnerFullName"]);
                item.StepName = PublicFuction.CNullToStr(row["StepName"]);
                item.TimeOut = PublicFuction.CNullToDec(row["consumHour"]);
                // The ranking links to the read-only Read.aspx page by task ID alone.
                item.LinkUrl = string.Format("{0}/BPMSite/Forms/Read.aspx?tid={1}", wyglUrl, PublicFuction.CNullToInt(row["TaskID"]));

                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 基础数据推到OA系统时，修改用户密码
        /// </summary>
        /// <param name="account"></param>
        /// <param name="newPassWord"></param>
        /// <returns></returns>
        public ReturnCode UpdateUserPassWord(string account, string newPassWord)
        {
            ReturnCode ret = new ReturnCode();
            // Whitespace-only values are rejected with code -100 before any database access.
            if (string.IsNullOrEmpty(account.Trim()) || string.IsNullOrEmpty(newPassWord.Trim()))
            {
                ret.Code = -100;
                ret.Summary = "输入参数有误";
                return ret;
            }

            // Util.Encode is applied to the new password before it is stored, so the column holds
            // the encoded form.
            string password = Util.Encode(newPassWord);

            // A missing account raises a severity-16 error in SQL instead of silently updating
            // zero rows.
            string sql = @"
IF NOT EXISTS(SELECT 1 FROM System_Users WITH (NOLOCK) WHERE Account=@Account)
BEGIN
	RAISERROR('账号不存在!',16,1)
END
ELSE
BEGIN
	UPDATE System_Users SET Password=@PWD WHERE Account=@Account
END
            ";
            ParameterList pl = new ParameterList();
            pl.addParameter("@Account", account);
            pl.addParameter("@PWD", password);
            ret = DataSource.Execute(sql, pl);
            // The log entry is written whatever Execute returned; it records the account but not
            // the password.
            new SystemOperationLog().add("通过250107接口修改了账号(" + account + ")的密码");
            return ret;
        }
    }
    /// <summary>
    /// 待办人员数据接口兼容实体类
    /// </summary>
    public class todoData
    {
        /// <summary>
        /// 任务ID 该ID必传值
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 任务标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 任务内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 发送者
        /// </summary>
        public string CreateUserName { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// 环节名称
        /// </summary>
        public string StepName { get; set; }
        /// <summary>
        /// 任务单地址
        /// </summary>
        public string LinkUrl { get; set; }
    }
    /// <summary>
    /// 任务处理时长排行实体类
    /// </summary>
    public class taskTimeRanking
    {
        /// <summary>
        /// 任务标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNum { get; set; }
        /// <summary>
        /// 任务内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 处理人账号
        /// </summary>
        public string HandlerAccount { get; set; }
        /// <summary>
        /// 处理人全名
        /// </summary>
        public string HandlerName { get; set; }
        /// <summary>
        /// 节点名称
        /// </summary>
        public string StepName { get; set; }
        /// <summary>
        /// 任务单地址
        /// </summary>
        public string LinkUrl { get; set; }
        /// <summary>
        /// 处理时长
        /// </summary>
        public decimal TimeOut { get; set; }
    }
}
