// Stands in for the web reference "LS" of Obtelix.Interface: the client proxy of the single sign-on
// account service (operationWagAccount), which answers its checks as XML text. It posts SOAP to the
// Url the caller sets.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Obtelix.Interface.LS
{
    [WebServiceBinding(Name = "operationWagAccountSoap", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public class operationWagAccount : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/tokenidCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string tokenidCheck(string tokenid)
        {
            object[] results = this.Invoke("tokenidCheck", new object[] { tokenid });
            return (string)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/accountCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string accountCheck(string account, string pwd)
        {
            object[] results = this.Invoke("accountCheck", new object[] { account, pwd });
            return (string)results[0];
        }
    }
}
