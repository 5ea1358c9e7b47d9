namespace COSystemLib.WebControl.AdvSel
{
    /// <summary>
    /// COSystemLib.WebControl.AdvSel: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
