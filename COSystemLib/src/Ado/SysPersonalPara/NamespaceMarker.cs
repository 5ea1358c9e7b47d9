namespace COSystemLib.Ado.SysPersonalPara
{
    /// <summary>
    /// COSystemLib.Ado.SysPersonalPara: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
