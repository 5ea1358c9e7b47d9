using System;

namespace COSystemLib.Base
{
    /// <summary>Two values handed back together, e.g. a result code and its message.</summary>
    [Serializable]
    public class ResultPair<TKey, TValue>
    {
        public ResultPair()
        {
        }

        public ResultPair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
