// Stands in for the namespaces of the Qiyuesuo (契约锁) e-signature .NET SDK that its callers import
// (QiyuesuoSDK, .Bean, .Bean.Request, ...), some of which hold nothing they use.
namespace QiyuesuoSDK
{
    internal class NamespaceMarker1
    {
    }
}

namespace QiyuesuoSDK.Bean
{
    internal class NamespaceMarker2
    {
    }
}

namespace QiyuesuoSDK.Bean.Request
{
    internal class NamespaceMarker3
    {
    }
}

namespace QiyuesuoSDK.Bean.Response
{
    internal class NamespaceMarker4
    {
    }
}

namespace QiyuesuoSDK.Tools
{
    internal class NamespaceMarker5
    {
    }
}

namespace QiyuesuoSDK.Connect.Request
{
    internal class NamespaceMarker6
    {
    }
}

namespace QiyuesuoSDK.SignAlgo
{
    internal class NamespaceMarker7
    {
    }
}

namespace QiyuesuoClient.Http
{
    internal class NamespaceMarker8
    {
    }
}

namespace QiyuesuoClient.Tools
{
    internal class NamespaceMarker9
    {
    }
}

