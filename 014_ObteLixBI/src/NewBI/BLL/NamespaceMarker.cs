namespace ObteLix.BI.NewBI.BLL
{
    /// <summary>
    /// ObteLix.BI.NewBI.BLL: imported by FZIndexDao, which uses none of its classes.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
