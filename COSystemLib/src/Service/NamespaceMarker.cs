namespace COSystemLib.Service
{
    /// <summary>
    /// COSystemLib.Service: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
