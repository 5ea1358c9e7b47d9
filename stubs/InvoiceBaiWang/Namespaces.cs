// Namespaces of the Baiwang invoice SDK (InvoiceBaiWang) that the program imports; stands in for that SDK, of which nothing is called yet.
namespace InvoiceBaiWang
{
    internal class NamespaceMarker1
    {
    }
}

namespace InvoiceBaiWang.Entity.Request
{
    internal class NamespaceMarker2
    {
    }
}

namespace InvoiceBaiWang.Serializer
{
    internal class NamespaceMarker3
    {
    }
}

