

// A namespace that callers import; it needs only to exist.
namespace COSystemLib.BPMWork.UserAssignment
{
    internal class NamespaceMarker
    {
    }
}
