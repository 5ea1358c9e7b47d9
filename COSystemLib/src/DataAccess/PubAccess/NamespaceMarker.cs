namespace COSystemLib.DataAccess.PubAccess
{
    /// <summary>
    /// COSystemLib.DataAccess.PubAccess: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
