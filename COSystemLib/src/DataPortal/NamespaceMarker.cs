

namespace COSystemLib.DataPortal
{
    /// <summary>Callers import this namespace; nothing of it is called yet.</summary>
    internal class NamespaceMarker
    {
    }
}
