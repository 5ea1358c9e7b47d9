namespace COSystemLib.Tools.Tools
{
    /// <summary>
    /// COSystemLib.Tools.Tools: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
