namespace COSystemLib.Object.BaseObjects.CommonBase
{
    /// <summary>
    /// The namespace COSystemLib.Object.BaseObjects.CommonBase, which callers import.
    /// </summary>
    internal static class CommonBaseNamespace
    {
    }
}
