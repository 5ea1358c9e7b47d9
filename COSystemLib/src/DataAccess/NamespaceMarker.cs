namespace COSystemLib.DataAccess
{
    /// <summary>
    /// COSystemLib.DataAccess: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
