namespace COSystemLib.Tools.OSS
{
    /// <summary>
    /// COSystemLib.Tools.OSS: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
