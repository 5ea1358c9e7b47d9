/*
 * Holds a user's to-do steps, loaded either from a query table through the base constructor or
 * from a BPM server list through Read, and reordered in place by Sort. The table constructor
 * copies each row's creator department into the item's Extend part, while Read leaves Extend at
 * its defaults. Read adds to whatever the list already holds.
 */
using System.Data;
using COSystemLib.Base;
using PrideNex.BPMGlobal;

namespace PrideNex.Client
{
    /// <summary>
    /// A user's to-do list.
    /// </summary>
    public class NSBPMTaskListCollection : NSList<NSBPMTaskListItem>
    {
        public NSBPMTaskListCollection()
        {
        }

        public NSBPMTaskListCollection(DataTable dt)
            : base(dt)
        {
            // Only rows loaded from the table get the department copied; items added later by Read
            // keep it unset.
            foreach (NSBPMTaskListItem item in this)
            {
                item.Extend.OwnterDepartmentName = item.CreatDepartment;
            }
        }

        /// <summary>Adds the steps of a to-do list the BPM server gave (none where it gave none).</summary>
        public void Read(BPM.Client.BPMTaskListCollection tasks)
        {
            if (tasks == null)
            {
                return;
            }
            foreach (BPM.Client.BPMTaskListItem task in tasks)
            {
                // OwnerFullName repeats the display name, as the to-do query selects the same user
                // name for both; CreatDepartment stays unset here.
                Add(new NSBPMTaskListItem
                {
                    TaskID = task.TaskID,
                    StepID = task.StepID,
                    ProcessName = task.ProcessName,
                    UrgentLevel = task.UrgentLevel,
                    OwnerPosition = task.OwnerPosition,
                    OwnerAccount = task.OwnerAccount,
                    OwnerDisplayName = task.OwnerDisplayName,
                    OwnerFullName = task.OwnerDisplayName,
                    CreateAt = task.CreateAt,
                    Description = task.Description,
                    StepName = task.StepName,
                    ReceiveAt = task.ReceiveAt,
                    SerialNum = task.SerialNum
                });
            }
        }

        /// <summary>
        /// Sorts newest first: by receive time for ReceiveAt, else by task ID (then step ID).
        /// </summary>
        public void Sort(TaskOrderType orderType)
        {
            if (orderType == TaskOrderType.ReceiveAt)
            {
                base.Sort((a, b) => b.ReceiveAt.CompareTo(a.ReceiveAt));
            }
            else
            {
                // Equal task IDs fall back to step ID, so task 13 comes first, then task 12 step
                // 5, then task 12 step 3.
                base.Sort((a, b) => b.TaskID != a.TaskID ? b.TaskID.CompareTo(a.TaskID) : b.StepID.CompareTo(a.StepID));
            }
        }
    }
}
