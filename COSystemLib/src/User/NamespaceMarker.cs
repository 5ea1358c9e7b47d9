namespace COSystemLib.User
{
    /// <summary>
    /// COSystemLib.User: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
