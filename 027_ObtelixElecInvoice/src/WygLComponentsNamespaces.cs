// InvoiceBaiWangTong.IssueModels.cs imports these namespaces of the maker's components library and calls nothing of them.
namespace WygL.Components
{
    internal class NamespaceMarker
    {
    }
}

namespace WygL.Components.DataAccess
{
    internal class NamespaceMarker
    {
    }
}
