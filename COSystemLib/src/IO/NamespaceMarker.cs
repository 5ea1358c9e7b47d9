namespace COSystemLib.IO
{
    /// <summary>
    /// COSystemLib.IO: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
