/*
 * Builds the shared-task matter from the BPM client. A static IsLoginBPM switch, read once from a
 * system parameter and cached, gates Read. Read stores the task count and the first task in TaskID
 * order. ReadList runs the same query, drops tasks that do not contain the keyword, and maps each
 * remaining task into RecordList.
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
    /// <summary>
    /// 共享任务
    /// </summary>
    class MatterMyShareWorkRecord : MatterRecord
    {
        /// <summary>
        /// An empty string means not loaded yet. Once filled it is never cleared, so every instance
        /// in the process reuses the first value read. This cache is separate from the one in
        /// MatterMyWorkRecord.
        /// </summary>
        private static string _IsLoginBPM = string.Empty;
        public MatterMyShareWorkRecord()
            : base()
        {
            RecordType = EMatterRecordType.共享任务;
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
                // Only the exact string "1" enables BPM reads; any other stored value disables
                // them.
                return _IsLoginBPM.Equals("1");
            }
        }
        public override void Read()
        {
            // When the switch is off, Read assigns nothing, so UnReadCount and LastRecord keep
            // their earlier values.
            if (IsLoginBPM)
            {
                NSTask bpm = new NSTask();
                // Read counts the same shared-task query that ReadList below uses, so the count
                // and the list come from the same source.
                NSBPMTaskListCollection tasks = bpm.QueryMyShareTask(SystemUsers.Account);
                try
                {

                    UnReadCount = tasks.Count;
                    if (UnReadCount > 0)
                    {
                        // Sorting before taking index 0 makes LastRecord the first task in TaskID
                        // order, not the first one the query returned.
                        tasks.Sort(TaskOrderType.TaskID);
                        NSBPMTaskListItem ts = tasks[0];
                        DateTime _ReceiveDate = ts.ReceiveAt;
                        string _Description = ts.Description;
                        string _OwnerFullName = ts.OwnerDisplayName;
                        long _TaskID = ts.TaskID;
                        // The remark slot is left empty here. The description goes in the title
                        // slot and the owner display name in the user slot.
                        LastRecord = new RecordEntity(_TaskID, _Description, "", _OwnerFullName, _ReceiveDate);
                        // StepID rides along in Flag beside the task ID.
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
        /// ReadList does not check IsLoginBPM, so it queries BPM even when Read would skip.
        /// </summary>
        public override void ReadList(string Keyword)
        {
            NSTask bpm = new NSTask();
            NSBPMTaskListCollection tasks = bpm.QueryMyShareTask(SystemUsers.Account);
            RecordList = new  List<RecordEntity>();
            if (tasks.Count > 0)
            {
                if (!string.IsNullOrEmpty(Keyword))
                {
                    // A task stays if the keyword occurs in its description, serial number or
                    // owner full name. Removing in place and then stepping i back keeps the next
                    // item, which shifts into slot i, from being skipped. Example: in [A,B,C] with
                    // only B failing, at i=1 B is removed, i drops to 0 and then rises back to 1,
                    // so C is checked.
                    for (int i = 0; i < tasks.Count; i++)
                    {
                        NSBPMTaskListItem ts = tasks[i];
                        // String.IndexOf(string) compares under the current culture and is
                        // case-sensitive. A null field counts as not matching.
                        if ((ts.Description == null || ts.Description.IndexOf(Keyword) == -1)
                            && (ts.SerialNum == null || ts.SerialNum.IndexOf(Keyword) == -1)
                            && (ts.OwnerFullName == null || ts.OwnerFullName.IndexOf(Keyword) == -1))
                        {
                            tasks.RemoveAt(i);
                            i--;
                        }
                    }
                }
                // The count is taken after filtering, so it equals the number of entries added to
                // RecordList.
                this._recordCount = tasks.Count;
                tasks.Sort(TaskOrderType.TaskID);
                foreach (NSBPMTaskListItem ts in tasks)
                {
                    // Unlike Read, list entries put the process name in the title slot and the
                    // description in the remark slot.
                    RecordEntity rd = new RecordEntity(ts.TaskID, ts.ProcessName, ts.Description, ts.OwnerDisplayName, ts.ReceiveAt);
                    rd.Flag = ts.StepID;
                    // IsShare is stored as 1 or 0 from the extension flag.
                    rd.IsShare = ts.Extend.IsInShare ? 1 : 0;
                    rd.SerialNum = ts.SerialNum;
                    rd.CreateDepartment = ts.CreatDepartment;
                    rd.IsNewMobile = ts.Extend.IsNewMobile;
                    RecordList.Add(rd);
                }
            }
        }
    }
}
