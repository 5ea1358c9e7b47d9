namespace COSystemLib.Ado.Test
{
    /// <summary>
    /// COSystemLib.Ado.Test: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
