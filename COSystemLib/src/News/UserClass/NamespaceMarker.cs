namespace COSystemLib.News.UserClass
{
    /// <summary>
    /// COSystemLib.News.UserClass: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
