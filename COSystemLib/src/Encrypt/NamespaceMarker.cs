namespace COSystemLib.Encrypt
{
    /// <summary>
    /// COSystemLib.Encrypt: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
