using System;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>Raised by a process handler to refuse a BPM action; the message goes back to the BPM system.</summary>
    [Serializable]
    public class NSBPMException : Exception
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
