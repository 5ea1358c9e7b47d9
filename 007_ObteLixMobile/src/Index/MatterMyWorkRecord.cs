/*
 * Builds the pending-workflow matter from the BPM client, gated by a cached static IsLoginBPM
 * switch. Read stores the task count and the first task in TaskID order. ReadCount fetches only
 * the count. ReadList can narrow the query by a category given after "§" in the keyword, filters
 * tasks by the keyword, then sorts by a configured order. It also computes an overdue value for
 * each task against a configured hour limit.
 */
using System;
using System.Collections.Generic;
using PrideNex.Client;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib.Tools.DTO;
using System.Web.Security;
using PrideNex.BPMGlobal;
using static ObteLix.Mobile.Common.Enums;
namespace ObteLix.Mobile.Index
{
    public class MatterMyWorkRecord : MatterRecord
    {
        /// <summary>
        /// A cache separate from the one in MatterMyShareWorkRecord; it is filled once on first use
        /// and then shared by all instances.
        /// </summary>
        private static string _IsLoginBPM = string.Empty;
        public MatterMyWorkRecord()
            : base()
        {
            RecordType = EMatterRecordType.待办流程;
        }
        /// <summary>
        /// 判断是否登录BPM
        /// </summary>
        public static bool IsLoginBPM
        {
            get
            {
                if (string.IsNullOrEmpty(_IsLoginBPM))
                {
                    SystemParamValue spv = new SystemParamValue();
                    _IsLoginBPM = spv.getParamValue("100801", "1");
                }
                return _IsLoginBPM.Equals("1");
            }
        }
        public override void Read()
        {
            if (IsLoginBPM)
            {
                NSTask bpm = new NSTask();
                NSBPMTaskListCollection tasks = bpm.QueryMyTask(SystemUsers.Account);
                try
                {

                    UnReadCount = tasks.Count;
                    if (UnReadCount > 0)
                    {
                        tasks.Sort(TaskOrderType.TaskID);
                        NSBPMTaskListItem ts = tasks[0];
                        DateTime _ReceiveDate = ts.ReceiveAt;
                        string _Description = ts.Description;
                        //如果是共享流程则显示发送人名字
                        string _OwnerFullName = string.Empty;
                        // A non-empty TaskSource selects OwnerPosition for the user slot;
                        // otherwise OwnerDisplayName is used.
                        if (!string.IsNullOrEmpty(ts.Extend.TaskSource))
                        {
                            _OwnerFullName = ts.OwnerPosition;
                        }
                        else
                        {
                            _OwnerFullName = ts.OwnerDisplayName;
                        }
                        long _TaskID = ts.TaskID;
                        LastRecord = new RecordEntity(_TaskID, _Description, "", _OwnerFullName, _ReceiveDate);
                        LastRecord.Flag = ts.StepID;
                    }
                }
                catch (Exception ex)
                {

                    throw ex;

                }
                finally
                {

                }
            }
        }
        /// <summary>
        /// ReadCount asks BPM for the count alone, without loading tasks or touching LastRecord. It
        /// does nothing when the switch is off.
        /// </summary>
        public override void ReadCount()
        {
            if (IsLoginBPM)
            {
                
                try
                {
                    UnReadCount =new NSTask().QueryMyTaskCount(SystemUsers.Account);

                }
                catch (Exception ex)
                {

                    throw ex;

                }
                finally
                {

                }
            }
        }


        public override void ReadList(string Keyword)
        {
            //流程名称如果带有分类 则keyword用格式（任务§分类名称）
            string kindflag = "";
            string keyword = Keyword;
            // Keyword must not be null, since Split runs before any check. Example: "abc§kind"
            // gives kindflag "kind" and Keyword "abc". "abc§" gives an empty kindflag, so the
            // unfiltered query runs with "abc". No separator, or two or more, leaves the keyword
            // whole.
            if (keyword.Split('§').Length == 2)
            {
                kindflag = keyword.Split('§')[1];
                Keyword = keyword.Split('§')[0];
            }

            NSTask bpm = new NSTask();
            NSBPMTaskListCollection tasks = null;
         
            // An empty kindflag queries all of the user's tasks; otherwise the category-narrowed
            // overload is used.
            if (string.IsNullOrEmpty(kindflag))
            {
                tasks = bpm.QueryMyTask(SystemUsers.Account);
            }
            else
            {
                tasks = bpm.QueryMyTask(SystemUsers.Account, kindflag);
            }
            RecordList = new  List<RecordEntity>();

            if (tasks.Count > 0)
            {
                if (!string.IsNullOrEmpty(Keyword))
                {
                    // Removing in place with i-- keeps the item that shifts into slot i from being
                    // skipped. A task stays if the keyword occurs in its description, serial
                    // number or owner full name.
                    for (int i = 0; i < tasks.Count; i++)
                    {
                        NSBPMTaskListItem ts = tasks[i];
                        if ((ts.Description == null || ts.Description.IndexOf(Keyword) == -1)
                            && (ts.SerialNum == null || ts.SerialNum.IndexOf(Keyword) == -1)
                            && (ts.OwnerFullName == null || ts.OwnerFullName.IndexOf(Keyword) == -1))
                        {
                            tasks.RemoveAt(i);
                            i--;
                        }
                    }
                }
                // Taken after filtering, so it matches what RecordList will hold.
                this._recordCount = tasks.Count;
                //从系统参数中获取排序顺序
                int iType = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("9010500001", "1"));
                // Only values 1 to 6 are cast to TaskOrderType. Any other parameter value falls
                // back to TaskID order.
                if (iType > 0 && iType <= 6)
                {
                    tasks.Sort((TaskOrderType)iType);
                }
                else
                {
                    tasks.Sort(TaskOrderType.TaskID);
                }
                //查询用户系统时间
                DateTime CurrentTime = DateTime.Now;
                //从系统参数获取超时加黑的时间界限
                int CriticalityTime = PublicFuction.CNullToInt(new SystemParamValue().getParamValue("90100580", "5"));//以小时为单位
                foreach (NSBPMTaskListItem ts in tasks)
                {
                    CurrentTime = ts.ReceiveAt;
                    // Order types 3 and 4 date the entry by CreateAt; every other type uses
                    // ReceiveAt.
                    if (iType == 3 || iType == 4)
                    {
                        //共享待办
                        CurrentTime = ts.CreateAt;
                    }
                    RecordEntity rd = new RecordEntity(ts.TaskID, ts.ProcessName, ts.Description, ts.OwnerDisplayName, CurrentTime);
                    rd.Flag = ts.StepID;
                    rd.IsShare = ts.Extend.IsInShare ? 1 : 0;
                    // UrgentLevel is turned into its string form for the record.
                    rd.UrgentLevel = ts.Extend.UrgentLevel.ToString();
                    rd.SerialNum = ts.SerialNum;
                    rd.CreateDepartment = ts.CreatDepartment;
                    //新待办判断
                    if (!string.IsNullOrEmpty(ts.Extend.TaskSource))
                    {
                        // Only tasks with a TaskSource get a DealUrl and a CreateUserName. For
                        // others these fields are not set here.
                        rd.URL = ts.Extend.DealUrl;
                        rd.CreateUserName = ts.OwnerPosition;//显示签发人名字
                    }
                    rd.IsNewMobile = ts.Extend.IsNewMobile;
                    rd.CurrStepHandleName = ts.Extend.CurrStepHandleName;
                    //超时未处理
                    double TimeOut = System.Math.Ceiling((DateTime.Now.AddHours(-CriticalityTime) - ts.ReceiveAt).TotalHours);
                    rd.TimeOutHours = System.Convert.ToInt32(TimeOut);

                    rd.HandlerRead = ts.Extend.HandlerRead;//步骤提示信息
                    RecordList.Add(rd);
                }
            }
        }

    }
}
