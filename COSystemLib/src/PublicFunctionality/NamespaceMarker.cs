// A namespace that callers import; it needs only to exist.
namespace COSystemLib.PublicFunctionality
{
    internal class NamespaceMarker
    {
    }
}
