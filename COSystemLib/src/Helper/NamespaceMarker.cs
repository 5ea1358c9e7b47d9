namespace COSystemLib.Helper
{
    /// <summary>
    /// COSystemLib.Helper: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
