namespace COSystemLib.WorkFlowLib
{
    /// <summary>
    /// The namespace COSystemLib.WorkFlowLib, which callers import.
    /// </summary>
    internal static class WorkFlowLibNamespace
    {
    }
}
