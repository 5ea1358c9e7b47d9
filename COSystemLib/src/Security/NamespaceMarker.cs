namespace COSystemLib.Security
{
    /// <summary>
    /// COSystemLib.Security: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
