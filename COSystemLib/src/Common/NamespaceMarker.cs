namespace COSystemLib.Common
{
    /// <summary>
    /// COSystemLib.Common: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
