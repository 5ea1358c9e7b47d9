/*
 * Declares a three-step importance scale for processes and a two-value switch between encrypting
 * and decrypting.
 */
using COSystemLib.BPMWorkFlow;

namespace Obtelix.Interface
{
    public enum ProcessLevel
    {
        Low=1,
        Middle=2,
        High=3,
    }

    internal enum TDesMode
    {
        dmEncry = 0,
        dmDecry = 1,
    }
}
