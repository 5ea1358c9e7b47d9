namespace HumanResourceLib.PersonnelDossier
{
    /// <summary>
    /// Callers import this namespace; the marker gives it a home until a class of it is needed.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
