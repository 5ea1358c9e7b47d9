namespace COSystemLib.Tools.Date
{
    /// <summary>
    /// COSystemLib.Tools.Date: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
