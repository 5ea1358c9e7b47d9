namespace ServiceLib.HRInterface
{
    /// <summary>
    /// The namespace ServiceLib.HRInterface, which callers import.
    /// </summary>
    internal static class HRInterfaceNamespace
    {
    }
}
