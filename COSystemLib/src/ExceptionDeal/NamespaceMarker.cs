namespace COSystemLib.ExceptionDeal
{
    /// <summary>
    /// COSystemLib.ExceptionDeal: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
