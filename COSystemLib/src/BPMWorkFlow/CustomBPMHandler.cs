using System.Xml;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>
    /// The base of the business handlers that the BPM system calls for one process task: the task,
    /// the process and step names, and one virtual method for each BPM action. A Before* method
    /// answers whether the action may go on; the other actions answer an empty text on success or
    /// the message to show.
    /// </summary>
    public class CustomBPMHandler
    {
        public CustomBPMHandler()
        {
        }

        public CustomBPMHandler(int taskid)
        {
            TaskID = taskid;
        }

        public CustomBPMHandler(int taskid, string processName)
        {
            TaskID = taskid;
            this.processName = processName;
        }

        protected int taskID;

        public int TaskID
        {
            get { return taskID; }
            set { taskID = value; }
        }

        public string processName { get; set; }

        public string StepName { get; set; }
        /// <summary>The step being handled.</summary>
        public int StepID { get; set; }

        /// <summary>The node name of a step of the task, from the BPM database.</summary>
        public string GetStepName(int stepid)
        {
            return BPMUtility.GetStepName(stepid);
        }

        public virtual string DoCustomBusiness(string TaskID, string StepID, string Method, string IsFinished, XmlDocument doc, string isSaved)
        {
            return string.Empty;
        }

        public virtual string Approved()
        {
            return string.Empty;
        }

        public virtual string StepApproved(int stepid)
        {
            return string.Empty;
        }

        public virtual string StepBtachApproved(bool isTaskFinish, int stepid)
        {
            return string.Empty;
        }

        public virtual string Reject(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual string Abort(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual string TaskDelete(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual string Continue(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual string Jump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return string.Empty;
        }

        public virtual string RecedeRestart(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual string RecedeBack(bool fromBPM, int fromStepID, int[] toStepIDs)
        {
            return string.Empty;
        }

        public virtual string PickBackRestart(bool fromBPM)
        {
            return string.Empty;
        }

        public virtual bool BeforeStepApproved(bool isBatchApproved, string Method, XmlDocument doc)
        {
            return true;
        }

        public virtual bool BeforeReject(bool fromBPM)
        {
            return true;
        }

        public virtual bool BeforeAbort(bool fromBPM)
        {
            return true;
        }

        public virtual bool BeforeDelete(bool fromBPM)
        {
            return true;
        }

        public virtual bool BeforeContinue(bool fromBPM)
        {
            return true;
        }

        public virtual bool BeforeJump(bool fromBPM, int[] fromStepIds, string toStepName)
        {
            return true;
        }

        public virtual bool BeforeRecedeRestart(bool fromBPM)
        {
            return true;
        }

        public virtual bool BeforeRecedeBack(int fromStepID, int[] toStepIDs)
        {
            return true;
        }

        public virtual bool BeforePickBackRestart(bool fromBPM)
        {
            return true;
        }

        /// <summary>The node names of the steps, in the order given.</summary>
        public string[] GetStepNames(int[] stepids)
        {
            string[] names = new string[stepids == null ? 0 : stepids.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetStepName(stepids[i]);
            }
            return names;
        }
    }
}
