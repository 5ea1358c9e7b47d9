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
                base.Sort((a, b) => b.TaskID != a.TaskID ? b.TaskID.CompareTo(a.TaskID) : b.StepID.CompareTo(a.StepID));
            }
        }
    }
}
