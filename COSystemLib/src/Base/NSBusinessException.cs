using System;

namespace COSystemLib.Base
{
    /// <summary>Raised by business code to refuse an operation; the message is meant for the user.</summary>
    [Serializable]
    public class NSBusinessException : Exception
    {
        public NSBusinessException(string message)
            : base(message)
        {
        }
    }
}
