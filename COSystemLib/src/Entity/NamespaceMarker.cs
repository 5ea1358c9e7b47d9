namespace COSystemLib.Entity
{
    /// <summary>
    /// COSystemLib.Entity: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
