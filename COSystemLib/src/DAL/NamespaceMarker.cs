namespace COSystemLib.DAL
{
    /// <summary>
    /// COSystemLib.DAL: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
