// A namespace that callers import; it needs only to exist.
namespace COSystemLib.DataUtil
{
    internal class NamespaceMarker
    {
    }
}
