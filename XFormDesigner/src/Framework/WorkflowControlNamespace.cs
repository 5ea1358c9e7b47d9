namespace XFormDesigner.Framework.WorkflowControl
{
    /// <summary>
    /// Callers import this namespace and use nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class WorkflowControlNamespace
    {
    }
}
