namespace COSystemLib.Tools.CSV
{
    /// <summary>
    /// COSystemLib.Tools.CSV: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
