// Stands in for the web reference "ZALNERA" of Obtelix.Interface: the client proxy of the Landray EKP
// to-do notification service (sysNotifyTodoWebService). It posts SOAP to the Url the caller sets.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Obtelix.Interface.ZALNERA
{
    /// <summary>
    /// No constructor sets Url here, so the caller must set it. A proxy generated from a WSDL sets
    /// Url in its own constructor.
    /// </summary>
    [WebServiceBinding(Name = "ISysNotifyTodoWebServiceServiceSoapBinding", Namespace = "http://webservice.notify.sys.kmss.landray.com/")]
    [DesignerCategory("code")]
    public class ISysNotifyTodoWebServiceService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("", RequestNamespace = "http://webservice.notify.sys.kmss.landray.com/", ResponseNamespace = "http://webservice.notify.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public notifyTodoAppResult getTodo([XmlElement(Form = XmlSchemaForm.Unqualified)] notifyTodoGetContext arg0)
        {
            object[] results = this.Invoke("getTodo", new object[] { arg0 });
            return (notifyTodoAppResult)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.notify.sys.kmss.landray.com/", ResponseNamespace = "http://webservice.notify.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public notifyTodoAppResult sendTodo([XmlElement(Form = XmlSchemaForm.Unqualified)] notifyTodoSendContext arg0)
        {
            object[] results = this.Invoke("sendTodo", new object[] { arg0 });
            return (notifyTodoAppResult)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.notify.sys.kmss.landray.com/", ResponseNamespace = "http://webservice.notify.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public notifyTodoAppResult deleteTodo([XmlElement(Form = XmlSchemaForm.Unqualified)] notifyTodoRemoveContext arg0)
        {
            object[] results = this.Invoke("deleteTodo", new object[] { arg0 });
            return (notifyTodoAppResult)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://webservice.notify.sys.kmss.landray.com/", ResponseNamespace = "http://webservice.notify.sys.kmss.landray.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = XmlSchemaForm.Unqualified)]
        public notifyTodoAppResult setTodoDone([XmlElement(Form = XmlSchemaForm.Unqualified)] notifyTodoRemoveContext arg0)
        {
            object[] results = this.Invoke("setTodoDone", new object[] { arg0 });
            return (notifyTodoAppResult)results[0];
        }
    }

    [XmlType(Namespace = "http://webservice.notify.sys.kmss.landray.com/")]
    public class notifyTodoGetContext
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int pageNo { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int rowSize { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string targets { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int type { get; set; }
    }

    [XmlType(Namespace = "http://webservice.notify.sys.kmss.landray.com/")]
    public class notifyTodoSendContext
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string appName { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string createTime { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string key { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string link { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string modelId { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string modelName { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string param1 { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string subject { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string targets { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int type { get; set; }
    }

    [XmlType(Namespace = "http://webservice.notify.sys.kmss.landray.com/")]
    public class notifyTodoRemoveContext
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string appName { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string modelId { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string modelName { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int optType { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string targets { get; set; }
    }

    [XmlType(Namespace = "http://webservice.notify.sys.kmss.landray.com/")]
    public class notifyTodoAppResult
    {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string message { get; set; }
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public int returnState { get; set; }
    }
}
