// Part of the stand-in for the O2O mall platform's library (ObteLix.O2O): the failure its calls end in,
// as no O2O platform is reachable from this program.
using System;

namespace ObteLix.O2O
{
    internal static class O2OPlatform
    {
        internal static Exception Unreachable(string call)
        {
            return new InvalidOperationException("No O2O mall platform is reachable: " + call + " was not carried out");
        }
    }
}
