using System;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>A refusal of a workflow step by the business code; the program's error handler shows its message.</summary>
    [Serializable]
    public class NSBPMException : BPM.BPMException
    {
        public NSBPMException(string message)
            : base(message)
        {
        }
    }
}
