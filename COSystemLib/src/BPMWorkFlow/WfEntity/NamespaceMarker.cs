namespace COSystemLib.BPMWorkFlow.WfEntity
{
    /// <summary>
    /// COSystemLib.BPMWorkFlow.WfEntity: imported by callers that use none of its classes yet.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
