namespace COSystemLib.Ado.Privilege
{
    /// <summary>
    /// COSystemLib.Ado.Privilege: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
