namespace COSystemLib.Base.Attributes
{
    /// <summary>
    /// COSystemLib.Base.Attributes: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
