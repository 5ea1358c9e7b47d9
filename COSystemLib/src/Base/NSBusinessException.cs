using System;

namespace COSystemLib.Base
{
    /// <summary>The kinds of NSBusinessException.</summary>
    public enum NSBusinessExceptionType
    {
        SystemException
    }

    /// <summary>A business rule broken: its message is meant for the user.</summary>
    [Serializable]
    public class NSBusinessException : Exception
    {
        public NSBusinessException(string message, NSBusinessExceptionType type)
            : base(message)
        {
            ExceptionType = type;
        }

        public NSBusinessExceptionType ExceptionType { get; private set; }
        public NSBusinessException(string message)
            : base(message)
        {
        }
    }
}
