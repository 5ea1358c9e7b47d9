namespace COSystemLib.Design
{
    /// <summary>
    /// COSystemLib.Design: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
