// Stand-in for the BPM engine's client library (namespace BPM): the exception a workflow step raises.
using System;

namespace BPM
{
    [Serializable]
    public class BPMException : Exception
    {
        public BPMException(string message)
            : base(message)
        {
        }

        public BPMException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
