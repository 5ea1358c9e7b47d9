

namespace COSystemLib.Config
{
    /// <summary>
    /// The namespace COSystemLib.Config, which callers import.
    /// </summary>
    internal static class ConfigNamespace
    {
    }
}
