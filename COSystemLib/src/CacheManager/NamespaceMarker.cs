namespace COSystemLib.CacheManager
{
    /// <summary>
    /// COSystemLib.CacheManager: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
