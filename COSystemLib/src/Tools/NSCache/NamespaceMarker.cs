namespace COSystemLib.Tools.NSCache
{
    /// <summary>
    /// COSystemLib.Tools.NSCache: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
