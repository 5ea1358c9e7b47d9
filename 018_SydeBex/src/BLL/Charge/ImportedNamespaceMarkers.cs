/*
 * Declares an empty internal class so this namespace exists in the assembly.
 */
namespace COSystemLib.Ado.System
{
    internal class NamespaceMarker
    {
    }
}
