

namespace COSystemLib.Ado
{
    /// <summary>The sending of text messages to mobile phones.</summary>
    public class SystemSendMobile
    {
    }
}
