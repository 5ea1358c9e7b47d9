namespace COSystemLib.Web
{
    /// <summary>
    /// COSystemLib.Web: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
