/*
 * Fills the handled-workflow entry from task history. Read takes the most recent handled task as
 * LastRecord. The two list methods both go through ReadHistory and differ only in whether tasks
 * started by the user alone are requested. ToRecord maps a task onto a RecordEntity for every
 * path, so all views show the same fields.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Ado;
using COSystemLib.Base;
using PrideNex.Client;
using static ObteLix.Mobile.Common.Enums;

namespace ObteLix.Mobile.Index
{
    /// <summary>
    /// 我的经办流程
    /// </summary>
    public class MatterMyDealWork : MatterRecord
    {
        public MatterMyDealWork()
            : base()
        {
            RecordType = EMatterRecordType.经办流程;
        }

        /// <summary>
        /// 最近经办的一条
        /// </summary>
        public override void Read()
        {
            // Queries with every filter empty for the current user's account and ID. If nothing
            // comes back, LastRecord keeps its value.
            NSList<NSTaskEntity> tasks = new NSTask().QueryHistory("", "", "", "", "", "", "", "", "", "", "",
                SystemUsers.Account, SystemUsers.UserID, false, 1, 0, 1);
            if (tasks.Count > 0)
            {
                LastRecord = ToRecord(tasks[0]);
            }
        }

        /// <summary>
        /// 经办的流程(BindType 为 1 时为我发起的)，按流程名称、关键字、发起日期(CreateDateBeginDiy 至 CreateDateEndDiy)、
        /// 流程状态(TaskState 1 进行中、2 已结束)查询一页
        /// </summary>
        public void OAGetMyHistoryTaskList(MatterDetailListQueryE search)
        {
            // BindType 1 limits the list to tasks the user started; any other value lists all
            // handled tasks.
            ReadHistory(search, search.BindType == 1);
        }

        /// <summary>
        /// 经办(已处理)的流程一页
        /// </summary>
        public void OAGetMyDealTaskList(MatterDetailListQueryE search)
        {
            ReadHistory(search, false);
        }

        private void ReadHistory(MatterDetailListQueryE search, bool isStarter)
        {
            int pageSize = search.PageSize > 0 ? search.PageSize : 10;
            // A positive search.UserID queries that user with an empty account. Otherwise the
            // current user's account and ID are used.
            long userID = search.UserID > 0 ? search.UserID : SystemUsers.UserID;
            string account = search.UserID > 0 ? "" : SystemUsers.Account;
            NSList<NSTaskEntity> tasks = new NSTask().QueryHistory(search.ProcessName, "", "", "", "", "",
                search.CreateDateBeginDiy, search.CreateDateEndDiy, "", "", search.KeyWord, account, userID, isStarter,
                "", search.TaskState, 1, Math.Max(search.CurrentPage - 1, 0), pageSize);
            RecordList = new List<RecordEntity>();
            foreach (NSTaskEntity task in tasks)
            {
                RecordList.Add(ToRecord(task));
            }
            // _recordCount is the number of tasks on this page, not a total across pages.
            _recordCount = RecordList.Count;
        }

        private static RecordEntity ToRecord(NSTaskEntity task)
        {
            RecordEntity rd = new RecordEntity(task.TaskID, task.ProcessName, task.Description, task.OwnerDisplayName, task.CreateAt);
            // The step ID goes into Flag, and the task's Remark is shown as the current step name.
            rd.Flag = task.StepID;
            rd.SerialNum = task.SerialNum;
            rd.CreateDepartment = task.OwnerDepartmentName;
            rd.StateName = task.State;
            rd.CurrStepName = task.Remark;
            return rd;
        }
    }
}
