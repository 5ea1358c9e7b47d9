namespace ServiceLib.Logic
{
    /// <summary>
    /// The namespace of the service logic, which CallInOut imports.
    /// </summary>
    internal static class LogicNamespace
    {
    }
}
