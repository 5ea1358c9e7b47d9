// Stand-in for the BPM engine's client library (namespace BPM): how it compares names.
using System;

namespace BPM
{
    public static class NameCompare
    {
        /// <summary>Two names are the same name when they differ only in case.</summary>
        public static bool EquName(string name1, string name2)
        {
            return string.Equals(name1, name2, StringComparison.OrdinalIgnoreCase);
        }
    }
}
