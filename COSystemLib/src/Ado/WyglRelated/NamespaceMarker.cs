namespace COSystemLib.Ado.WyglRelated
{
    /// <summary>
    /// COSystemLib.Ado.WyglRelated: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
