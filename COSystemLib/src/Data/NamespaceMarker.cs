namespace COSystemLib.Data
{
    /// <summary>
    /// COSystemLib.Data: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
