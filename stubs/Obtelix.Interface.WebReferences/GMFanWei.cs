// Stands in for the web references "GMFanWei" and "GMFanWeiTest" of Obtelix.Interface: the client
// proxies of the Weaver e-cology custom message service (ServiceMessageCustom), production and test.
// They post SOAP to Url, which starts at 127.0.0.1 (the real proxies carry the server address from
// their WSDL).
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Obtelix.Interface.GMFanWei
{
    [WebServiceBinding(Name = "ServiceMessageCustomHttpBinding", Namespace = "http://localhost/services/ServiceMessageCustom")]
    [DesignerCategory("code")]
    public class ServiceMessageCustom : SoapHttpClientProtocol
    {
        public ServiceMessageCustom()
        {
            this.Url = "http://127.0.0.1/services/ServiceMessageCustom";
        }

        [SoapDocumentMethod("", RequestNamespace = "http://localhost/services/ServiceMessageCustom", ResponseNamespace = "http://localhost/services/ServiceMessageCustom", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out")]
        public bool sendCustomMessageSingle([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = this.Invoke("sendCustomMessageSingle", new object[] { in0 });
            return (bool)results[0];
        }
    }
}

namespace Obtelix.Interface.GMFanWeiTest
{
    [WebServiceBinding(Name = "ServiceMessageCustomHttpBinding", Namespace = "http://localhost/services/ServiceMessageCustom")]
    [DesignerCategory("code")]
    public class ServiceMessageCustom : SoapHttpClientProtocol
    {
        public ServiceMessageCustom()
        {
            this.Url = "http://127.0.0.1/services/ServiceMessageCustom";
        }

        [SoapDocumentMethod("", RequestNamespace = "http://localhost/services/ServiceMessageCustom", ResponseNamespace = "http://localhost/services/ServiceMessageCustom", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out")]
        public bool sendCustomMessageSingle([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = this.Invoke("sendCustomMessageSingle", new object[] { in0 });
            return (bool)results[0];
        }
    }
}
