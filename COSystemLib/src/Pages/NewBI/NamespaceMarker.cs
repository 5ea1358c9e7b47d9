namespace COSystemLib.Pages.NewBI
{
    /// <summary>
    /// COSystemLib.Pages.NewBI: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
