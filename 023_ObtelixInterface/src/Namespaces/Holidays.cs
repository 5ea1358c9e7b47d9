namespace obtelix.Core.Business.Holidays
{
    /// <summary>
    /// TorvomexSync imports this namespace and uses nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class HolidaysNamespace
    {
    }
}
