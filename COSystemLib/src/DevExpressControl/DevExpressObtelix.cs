

namespace COSystemLib.DevExpressControl
{
    /// <summary>
    /// Helper object the date-time user control holds for its DevExpress editors; the control calls no member of it.
    /// </summary>
    public class DevExpressObtelix
    {
    }
}
