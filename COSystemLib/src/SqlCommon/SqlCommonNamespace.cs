

namespace COSystemLib.SqlCommon
{
    /// <summary>
    /// The namespace COSystemLib.SqlCommon, which callers import.
    /// </summary>
    internal static class SqlCommonNamespace
    {
    }
}
