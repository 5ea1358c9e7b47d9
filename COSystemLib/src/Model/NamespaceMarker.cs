namespace COSystemLib.Model
{
    /// <summary>
    /// COSystemLib.Model: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
