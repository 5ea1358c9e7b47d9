namespace Obtelix.DataAccess.BPM
{
    /// <summary>
    /// XSProcess and YSHOAData import this namespace and use nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class BPMNamespace
    {
    }
}
