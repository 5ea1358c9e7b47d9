namespace Obtelix.DataAccess.Oracle
{
    /// <summary>
    /// Several files import this namespace of 015_ObtelixDataAccessOracle and use nothing of it; until
    /// 015 builds, this marker gives the import a home. It can go once 015 is in the build.
    /// </summary>
    internal static class OracleNamespace
    {
    }
}

namespace Obtelix.DataAccess.BPM
{
    /// <summary>
    /// XSProcess and YSHOAData import this namespace and use nothing of it; the marker gives the import a home.
    /// </summary>
    internal static class BPMNamespace
    {
    }
}
