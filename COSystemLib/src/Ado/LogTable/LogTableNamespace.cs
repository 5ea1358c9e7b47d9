namespace COSystemLib.Ado.LogTable
{
    /// <summary>Holds the namespace COSystemLib.Ado.LogTable, which files import.</summary>
    internal static class LogTableNamespace
    {
    }
}
