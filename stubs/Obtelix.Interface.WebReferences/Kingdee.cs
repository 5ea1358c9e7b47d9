// Stands in for the web references "EASLogin", "EASLoginTest", "WSOSFWebserviceFacade" and
// "WSOSFWebserviceFacadeTest" of Obtelix.Interface: the client proxies of the Kingdee EAS login service
// and of its OSF facade (production and test servers). They post SOAP to Url, which starts at
// 127.0.0.1 (the real proxies carry the server address from their WSDL).
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Obtelix.Interface.EASLogin
{
    [WebServiceBinding(Name = "EASLoginSoapBinding", Namespace = "http://login.webservice.bos.kingdee.com")]
    [DesignerCategory("code")]
    public class EASLoginProxyService : SoapHttpClientProtocol
    {
        public EASLoginProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/EASLogin";
        }

        [SoapRpcMethod("", RequestNamespace = "http://login.webservice.bos.kingdee.com", ResponseNamespace = "http://login.webservice.bos.kingdee.com")]
        [return: SoapElement("loginReturn")]
        public WSContext login(string userName, string password, string slnName, string dcName, string language, int dbType)
        {
            object[] results = this.Invoke("login", new object[] { userName, password, slnName, dcName, language, dbType });
            return (WSContext)results[0];
        }
    }

    [SoapType(Namespace = "urn:client")]
    public class WSContext
    {
        public string sessionId { get; set; }
    }
}

namespace Obtelix.Interface.EASLoginTest
{
    [WebServiceBinding(Name = "EASLoginSoapBinding", Namespace = "http://login.webservice.bos.kingdee.com")]
    [DesignerCategory("code")]
    public class EASLoginProxyService : SoapHttpClientProtocol
    {
        public EASLoginProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/EASLogin";
        }

        [SoapRpcMethod("", RequestNamespace = "http://login.webservice.bos.kingdee.com", ResponseNamespace = "http://login.webservice.bos.kingdee.com")]
        [return: SoapElement("loginReturn")]
        public WSContext login(string userName, string password, string slnName, string dcName, string language, int dbType)
        {
            object[] results = this.Invoke("login", new object[] { userName, password, slnName, dcName, language, dbType });
            return (WSContext)results[0];
        }
    }

    [SoapType(Namespace = "urn:client")]
    public class WSContext
    {
        public string sessionId { get; set; }
    }
}

namespace Obtelix.Interface.WSOSFWebserviceFacade
{
    [WebServiceBinding(Name = "WSOSFWebserviceFacadeSrvProxySoapBinding", Namespace = "http://webservice.app.osf.eas.kingdee.com")]
    [DesignerCategory("code")]
    public class WSOSFWebserviceFacadeSrvProxyService : SoapHttpClientProtocol
    {
        public WSOSFWebserviceFacadeSrvProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/WSOSFWebserviceFacade";
        }

        [SoapRpcMethod("", RequestNamespace = "http://webservice.app.osf.eas.kingdee.com", ResponseNamespace = "http://webservice.app.osf.eas.kingdee.com")]
        [return: SoapElement("proceedOSFReturn")]
        public string proceedOSF(string serviceName, string param)
        {
            object[] results = this.Invoke("proceedOSF", new object[] { serviceName, param });
            return (string)results[0];
        }
    }
}

namespace Obtelix.Interface.WSOSFWebserviceFacadeTest
{
    [WebServiceBinding(Name = "WSOSFWebserviceFacadeSrvProxySoapBinding", Namespace = "http://webservice.app.osf.eas.kingdee.com")]
    [DesignerCategory("code")]
    public class WSOSFWebserviceFacadeSrvProxyService : SoapHttpClientProtocol
    {
        public WSOSFWebserviceFacadeSrvProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/WSOSFWebserviceFacade";
        }

        [SoapRpcMethod("", RequestNamespace = "http://webservice.app.osf.eas.kingdee.com", ResponseNamespace = "http://webservice.app.osf.eas.kingdee.com")]
        [return: SoapElement("proceedOSFReturn")]
        public string proceedOSF(string serviceName, string param)
        {
            object[] results = this.Invoke("proceedOSF", new object[] { serviceName, param });
            return (string)results[0];
        }
    }
}
