namespace ServiceLib.DataPager
{
    /// <summary>
    /// The namespace ServiceLib.DataPager, which callers import.
    /// </summary>
    internal static class DataPagerNamespace
    {
    }
}
