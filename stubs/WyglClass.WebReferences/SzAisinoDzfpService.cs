// Stands in for the service reference "szAisinoDzfp" of WyglClass: the generated WCF client of the
// Aisino (Shenzhen) e-invoice service. Each operation takes the request JSON (SzAisinoDzfp) and gives
// back the platform's JSON answer: dzfpSKpQz issues and seals, dzfpQQz seals an issued invoice,
// dzfpQKpQz queries. It posts to the endpoint configured for
// "szAisinoDzfp.SzAisinoDzfpCommServicePortType" in the site's Web.config.
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WyglClass.szAisinoDzfp
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "szAisinoDzfp.SzAisinoDzfpCommServicePortType")]
    public interface SzAisinoDzfpCommServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        string dzfpSKpQz(string in0);

        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        string dzfpQQz(string in0);

        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        string dzfpQKpQz(string in0);
    }

    public class SzAisinoDzfpCommServicePortTypeClient : ClientBase<SzAisinoDzfpCommServicePortType>, SzAisinoDzfpCommServicePortType
    {
        public SzAisinoDzfpCommServicePortTypeClient()
        {
        }

        public SzAisinoDzfpCommServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string dzfpSKpQz(string in0)
        {
            return Channel.dzfpSKpQz(in0);
        }

        public string dzfpQQz(string in0)
        {
            return Channel.dzfpQQz(in0);
        }

        public string dzfpQKpQz(string in0)
        {
            return Channel.dzfpQKpQz(in0);
        }
    }
}
