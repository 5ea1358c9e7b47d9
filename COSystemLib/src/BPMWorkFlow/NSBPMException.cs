using System;

namespace COSystemLib.BPMWorkFlow
{
    /// <summary>Raised by a process handler to refuse a BPM action; the message goes back to the BPM system.</summary>
    [Serializable]
    public class NSBPMException : Exception
    {
        public NSBPMException(string message)
            : base(message)
        {
        }
    }
}
