

namespace COSystemLib.Common
{
    /// <summary>
    /// The namespace COSystemLib.Common, which callers import.
    /// </summary>
    internal static class CommonNamespace
    {
    }
}
