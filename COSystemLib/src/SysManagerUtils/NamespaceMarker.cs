namespace COSystemLib.SysManagerUtils
{
    /// <summary>
    /// COSystemLib.SysManagerUtils: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
