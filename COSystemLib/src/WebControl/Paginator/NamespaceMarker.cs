namespace COSystemLib.WebControl.Paginator
{
    /// <summary>
    /// COSystemLib.WebControl.Paginator: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
