

namespace COSystemLib.Tools.Json
{
    /// <summary>Holds the namespace COSystemLib.Tools.Json, which files import.</summary>
    internal static class JsonNamespace
    {
    }
}
