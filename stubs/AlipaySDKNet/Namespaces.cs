// Stands in for AlipaySDKNet.dll (Alipay's .NET SDK): the callers import the namespaces
// AlipaySDKNet and AlipaySDKNet.net.sf.json.util and use nothing from them.
namespace AlipaySDKNet
{
    internal class NamespaceMarker
    {
    }
}

namespace AlipaySDKNet.net.sf.json.util
{
    internal class NamespaceMarker
    {
    }
}
