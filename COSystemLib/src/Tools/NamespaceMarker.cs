namespace COSystemLib.Tools
{
    /// <summary>
    /// COSystemLib.Tools: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
