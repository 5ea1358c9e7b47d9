namespace COSystemLib.Ado.Interface
{
    /// <summary>
    /// COSystemLib.Ado.Interface: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
