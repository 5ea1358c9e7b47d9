

namespace COSystemLib.Complex
{
    /// <summary>
    /// Callers import COSystemLib.Complex without using a type of it.
    /// </summary>
    internal class ComplexNamespace
    {
    }
}
