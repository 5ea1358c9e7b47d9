// Stands in for the service reference "Signature" of WyglClass: the generated WCF client of an
// e-invoice sealing service (signature takes the invoice request and the seller's tax number and
// gives back the platform's JSON answer). It posts to the endpoint configured for
// "Signature.SignatureSoap" in the site's Web.config.
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WyglClass.Signature
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "Signature.SignatureSoap")]
    public interface SignatureSoap
    {
        [OperationContract(Action = "http://tempuri.org/signature", ReplyAction = "*")]
        [XmlSerializerFormat]
        string signature(string xml, string taxcode);
    }

    public class SignatureSoapClient : ClientBase<SignatureSoap>, SignatureSoap
    {
        public SignatureSoapClient()
        {
        }

        public SignatureSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string signature(string xml, string taxcode)
        {
            return Channel.signature(xml, taxcode);
        }
    }
}
