namespace COSystemLib.Ado.CRM
{
    /// <summary>
    /// COSystemLib.Ado.CRM: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
