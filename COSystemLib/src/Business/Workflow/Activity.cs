using System;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Entities.Workflow;

namespace COSystemLib.Business.Workflow
{
    /// <summary>
    /// A step of a running flow as a user works it: its WF_SubProgress row (saved when new) and,
    /// once read, the flow it belongs to.
    /// </summary>
    public class Activity
    {
        public Activity(ESubProgress subProgress)
        {
            if (subProgress == null)
            {
                throw new ArgumentNullException("subProgress", "找不到流程环节信息");
            }
            SubProgress = subProgress;
        }

        public ESubProgress SubProgress { get; private set; }

        /// <summary>Whether the step's row is in WF_SubProgress.</summary>
        public bool IsPersistent
        {
            get { return SubProgress.ID > 0; }
        }

        /// <summary>The flow of the step, after read.</summary>
        public Progress CurrProgress { get; private set; }

        /// <summary>Writes the step as an open row (OperatorStatus 3) with the next SubProgressID of its flow.</summary>
        public void save()
        {
            DataTable dt = Progress.AddStep(SubProgress.ProgressID, SubProgress.FlowID, SubProgress.StepID, SubProgress.UserID, Progress.StepOpen, SubProgress.Advice);
            SubProgress.ID = PublicFuction.CNullToInt64(dt.Rows[0]["ID"]);
            SubProgress.SubProgressID = PublicFuction.CNullToInt64(dt.Rows[0]["SubProgressID"]);
            SubProgress.OperatorStatus = Progress.StepOpen;
        }

        /// <summary>Reads the flow of the step (WF_MainProgress).</summary>
        public void read()
        {
            CurrProgress = Progress.Read(SubProgress.ProgressID);
        }
    }
}
