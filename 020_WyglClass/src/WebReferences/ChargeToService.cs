// The web reference "ChargeToService" of WyglClass (namespace WyglClass.Charge): the SOAP client of the
// receiving service to which one customer (company 172) has its charge payments passed (ChargeToS after a
// reversal, ChargeToS2 after a payment) and which decrypts the answers of its SMS gateway (Decrypt). Only the
// members WyglClass calls are here. It posts SOAP to Url, which starts at 127.0.0.1 (no file shows the
// service's address).
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace WyglClass.Charge
{
    [WebServiceBinding(Name = "ChargeToServiceSoap", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public class ChargeToService : SoapHttpClientProtocol
    {
        public ChargeToService()
        {
            this.Url = "http://127.0.0.1/ChargeToService.asmx";
        }

        [SoapDocumentMethod("http://tempuri.org/ChargeToS", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChargeToS(long ChargePaymentID)
        {
            this.Invoke("ChargeToS", new object[] { ChargePaymentID });
        }

        [SoapDocumentMethod("http://tempuri.org/ChargeToS2", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChargeToS2(long ChargePaymentID)
        {
            this.Invoke("ChargeToS2", new object[] { ChargePaymentID });
        }

        [SoapDocumentMethod("http://tempuri.org/Decrypt", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string Decrypt(string str)
        {
            object[] results = this.Invoke("Decrypt", new object[] { str });
            return (string)results[0];
        }
    }
}
