namespace Obtelix.Interface.Public
{
    /// <summary>
    /// SyncMaterialElrotix imports this namespace and uses nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class PublicNamespace
    {
    }
}

namespace Obtelix.Interface.Utility
{
    /// <summary>
    /// SyncMaterialElrotix imports this namespace and uses nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class UtilityNamespace
    {
    }
}
