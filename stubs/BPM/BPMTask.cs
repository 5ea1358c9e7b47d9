// Stand-in for the BPM engine's client library (namespace BPM.Client): a task (one run of a process), its
// list items and steps, read from the BPM server through BPMConnection.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BPM.Client
{
    public class BPMTask
    {
        public int TaskID { get; set; }

        public string ProcessName { get; set; }

        public string SerialNum { get; set; }

        public void Open(BPMConnection cn, int taskID)
        {
            BPMTask task = cn.Call("OpenTask", new JObject { ["TaskID"] = taskID }).ToObject<BPMTask>();
            TaskID = task.TaskID;
            ProcessName = task.ProcessName;
            SerialNum = task.SerialNum;
        }

        /// <summary>The steps of the task still being handled.</summary>
        public static BPMStepCollection GetInProcessSteps(BPMConnection cn, int taskID)
        {
            return cn.Call("GetInProcessSteps", new JObject { ["TaskID"] = taskID }).ToObject<BPMStepCollection>();
        }
    }

    /// <summary>One open step in a to-do list.</summary>
    public class BPMTaskListItem
    {
        public int TaskID { get; set; }

        public int StepID { get; set; }

        public string ProcessName { get; set; }

        public string StepName { get; set; }

        public string Description { get; set; }

        public string SerialNum { get; set; }

        public int UrgentLevel { get; set; }

        public string OwnerAccount { get; set; }

        public string OwnerDisplayName { get; set; }

        public string OwnerPosition { get; set; }

        public DateTime CreateAt { get; set; }

        public DateTime ReceiveAt { get; set; }
    }

    public class BPMTaskListCollection : List<BPMTaskListItem>
    {
    }

    public class BPMStepCollection : List<BPMProcStep>
    {
    }
}
