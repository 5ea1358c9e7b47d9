namespace COSystemLib.Tools.Database
{
    /// <summary>
    /// COSystemLib.Tools.Database: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
