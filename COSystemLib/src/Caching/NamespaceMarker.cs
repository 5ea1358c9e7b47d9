namespace COSystemLib.Caching
{
    /// <summary>
    /// COSystemLib.Caching: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
