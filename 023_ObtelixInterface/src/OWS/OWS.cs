namespace Obtelix.Interface.OWS
{
    /// <summary>
    /// Global.asax imports this namespace and uses nothing of it; the marker only gives the namespace a home.
    /// </summary>
    internal static class OWSNamespace
    {
    }
}
