namespace COSystemLib.DbHelper
{
    /// <summary>
    /// COSystemLib.DbHelper: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
