namespace COSystemLib.Utility
{
    /// <summary>
    /// COSystemLib.Utility: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
