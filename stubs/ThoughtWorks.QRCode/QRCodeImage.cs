// Stands in for the ThoughtWorks.QRCode.Codec.Data namespace of ThoughtWorks.QRCode.dll (callers import it for the decoder's image types).
namespace ThoughtWorks.QRCode.Codec.Data
{
    internal class QRCodeDataMarker
    {
    }
}
