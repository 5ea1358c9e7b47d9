// Namespaces that files of this part import and call nothing of (MClass, MLandData, MParamValue,
// MProjectNews import Zalbevo.DAL; LandNearbyDB, LandPositionDB, MapMarkerTypeDB import
// Zalbevo.Common.ChangePageModel).
namespace Zalbevo.DAL
{
    internal class NamespaceMarker
    {
    }
}

namespace Zalbevo.Common.ChangePageModel
{
    internal class NamespaceMarker
    {
    }
}
