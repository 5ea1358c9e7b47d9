namespace ObteLix.TrainActivity.Entity.Query
{
    /// <summary>
    /// ObteLix.TrainActivity.Entity.Query: imported by the DAO files, which use none of its classes.
    /// </summary>
    internal class NamespaceMarker
    {
    }
}
