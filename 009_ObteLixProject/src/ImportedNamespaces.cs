// Namespaces that files of this part import but take nothing from; each needs only to exist.
namespace ObteLix.Project.Business
{
    internal class NamespaceMarker
    {
    }
}

namespace ObteLix.Project.Common.Helper
{
    internal class NamespaceMarker
    {
    }
}

namespace StockClass
{
    internal class NamespaceMarker
    {
    }
}
