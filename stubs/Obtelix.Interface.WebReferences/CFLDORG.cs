// Stands in for the web reference "CFLDORG" of Obtelix.Interface: the client proxy of the Landray EKP
// organisation synchronisation service (sysSynchroGetOrgWebService). It posts SOAP to the Url the
// caller sets.
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Obtelix.Interface.CFLDORG
{
    /// <summary>
    /// No constructor sets Url here, so the caller must set it. A proxy generated from a WSDL sets
    /// Url in its own constructor.
    /// </summary>
    [WebServiceBinding(Name = "ISysSynchroGetOrgWebServiceServiceSoapBinding", Namespace = "http://out.webservice.org.sys.kmss.landray.com/")]
    [DesignerCategory("code")]
    public class ISysSynchroGetOrgWebServiceService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("", RequestNamespace = "http://out.webservice.org.sys.kmss.landray.com/", ResponseNamespace = "http://out.webservice.org.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public sysSynchroOrgResult getElementsBaseInfo([XmlElement(Form = XmlSchemaForm.Unqualified)] sysSynchroGetOrgBaseInfoContext arg0)
        {
            object[] results = this.Invoke("getElementsBaseInfo", new object[] { arg0 });
            return (sysSynchroOrgResult)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://out.webservice.org.sys.kmss.landray.com/", ResponseNamespace = "http://out.webservice.org.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public sysSynchroOrgResult getUpdatedElements([XmlElement(Form = XmlSchemaForm.Unqualified)] sysSynchroGetOrgInfoContext arg0)
        {
            object[] results = this.Invoke("getUpdatedElements", new object[] { arg0 });
            return (sysSynchroOrgResult)results[0];
        }
    }

    [XmlType(Namespace = "http://out.webservice.org.sys.kmss.landray.com/")]
    public class sysSynchroGetOrgBaseInfoContext
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string returnOrgType { get; set; }
    }

    [XmlType(Namespace = "http://out.webservice.org.sys.kmss.landray.com/")]
    public class sysSynchroGetOrgInfoContext
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string beginTimeStamp { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int count { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string returnOrgType { get; set; }
    }

    [XmlType(Namespace = "http://out.webservice.org.sys.kmss.landray.com/")]
    public class sysSynchroOrgResult
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string message { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int returnState { get; set; }
    }
}
