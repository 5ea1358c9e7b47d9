namespace COSystemLib.BLL
{
    /// <summary>
    /// COSystemLib.BLL: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
