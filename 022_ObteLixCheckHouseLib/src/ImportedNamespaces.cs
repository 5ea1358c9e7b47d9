// A namespace that a file of this part imports but takes nothing from; it needs only to exist.
namespace WyglClass.CreditLib
{
    internal class NamespaceMarker
    {
    }
}
