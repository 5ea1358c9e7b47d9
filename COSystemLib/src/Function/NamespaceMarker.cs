

// A namespace that callers import; it needs only to exist.
namespace COSystemLib.Function
{
    internal class NamespaceMarker
    {
    }
}
