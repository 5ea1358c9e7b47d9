// Stands in for the web references "IEInvWebService" and "eInvWS" of WyglClass: the generated SOAP
// clients of an e-invoice platform's interface service (eiInterface takes the platform's request XML
// and gives back its answer; fpkccxInterface queries the invoice stock). Only the members WyglClass
// calls are here. They post SOAP to Url, which starts at 127.0.0.1 (the real proxies carry the server
// address from their WSDL).
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WyglClass.IEInvWebService
{
    [WebServiceBinding(Name = "IEInvWebServiceHttpBinding", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public class IEInvWebService : SoapHttpClientProtocol
    {
        public IEInvWebService()
        {
            this.Url = "http://127.0.0.1/services/IEInvWebService";
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string eiInterface(string in0)
        {
            object[] results = this.Invoke("eiInterface", new object[] { in0 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string fpkccxInterface(string in0)
        {
            object[] results = this.Invoke("fpkccxInterface", new object[] { in0 });
            return (string)results[0];
        }
    }
}

namespace WyglClass.eInvWS
{
    [WebServiceBinding(Name = "IEInvWebServiceHttpBinding", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public class IEInvWebService : SoapHttpClientProtocol
    {
        public IEInvWebService()
        {
            this.Url = "http://127.0.0.1/services/IEInvWebService";
        }

        [SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string eiInterface(string in0)
        {
            object[] results = this.Invoke("eiInterface", new object[] { in0 });
            return (string)results[0];
        }
    }
}
