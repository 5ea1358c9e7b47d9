namespace COSystemLib.Tools.NSCache.CacheKey
{
    /// <summary>
    /// COSystemLib.Tools.NSCache.CacheKey: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
