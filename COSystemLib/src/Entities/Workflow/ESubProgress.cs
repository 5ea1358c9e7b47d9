using System;

namespace COSystemLib.Entities.Workflow
{
    /// <summary>One step of a running flow: a row of WF_SubProgress.</summary>
    public class ESubProgress
    {
        /// <summary>The table the runtime's factory reads this entity from.</summary>
        public const string TableName = "WF_SubProgress";

        public long ID { get; set; }

        public long SubProgressID { get; set; }

        public long FlowID { get; set; }

        public long ProgressID { get; set; }

        public long StepID { get; set; }

        public long UserID { get; set; }

        public int OperatorStatus { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime DealDate { get; set; }

        public string Advice { get; set; }

        public int ActionFlag { get; set; }
    }
}
