// A namespace that callers import; it needs only to exist.
namespace COSystemLib.CCRule
{
    internal class NamespaceMarker
    {
    }
}
