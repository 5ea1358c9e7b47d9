namespace COSystemLib.Entities
{
    /// <summary>
    /// COSystemLib.Entities: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
