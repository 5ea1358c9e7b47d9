

namespace COSystemLib.Ado.SQLTableLib
{
    /// <summary>
    /// The namespace COSystemLib.Ado.SQLTableLib, which callers import.
    /// </summary>
    internal static class SQLTableLibNamespace
    {
    }
}
