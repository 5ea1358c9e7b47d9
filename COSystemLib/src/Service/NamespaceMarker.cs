

// A namespace that callers import; it needs only to exist.
namespace COSystemLib.Service
{
    internal class NamespaceMarker
    {
    }
}
