namespace COSystemLib.DataModel
{
    /// <summary>
    /// COSystemLib.DataModel: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
