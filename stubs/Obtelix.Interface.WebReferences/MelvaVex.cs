// Stands in for the web reference "MelvaVex" of Obtelix.Interface: the client proxy of the Weaver
// e-cology HR service (HrmService), which answers the organisation as XML text. It posts SOAP to the
// Url the caller sets.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Obtelix.Interface.MelvaVex
{
    /// <summary>
    /// No constructor sets Url here, so the caller must set it. A proxy generated from a WSDL sets
    /// Url in its own constructor.
    /// </summary>
    [WebServiceBinding(Name = "HrmServiceHttpBinding", Namespace = "http://localhost/services/HrmService")]
    [DesignerCategory("code")]
    public class HrmService : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("", RequestNamespace = "http://localhost/services/HrmService", ResponseNamespace = "http://localhost/services/HrmService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string getHrmSubcompanyInfoXML([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = this.Invoke("getHrmSubcompanyInfoXML", new object[] { in0 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://localhost/services/HrmService", ResponseNamespace = "http://localhost/services/HrmService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string getHrmDepartmentInfoXML([XmlElement(IsNullable = true)] string in0, [XmlElement(IsNullable = true)] string in1)
        {
            object[] results = this.Invoke("getHrmDepartmentInfoXML", new object[] { in0, in1 });
            return (string)results[0];
        }

        [SoapDocumentMethod("", RequestNamespace = "http://localhost/services/HrmService", ResponseNamespace = "http://localhost/services/HrmService", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string getHrmUserInfoXML([XmlElement(IsNullable = true)] string in0, [XmlElement(IsNullable = true)] string in1, [XmlElement(IsNullable = true)] string in2, [XmlElement(IsNullable = true)] string in3, [XmlElement(IsNullable = true)] string in4, [XmlElement(IsNullable = true)] string in5)
        {
            object[] results = this.Invoke("getHrmUserInfoXML", new object[] { in0, in1, in2, in3, in4, in5 });
            return (string)results[0];
        }
    }

    [XmlType(Namespace = "http://hrm.webservices.cpt.weaver")]
    public class SubCompanyBean
    {
        public string _subcompanyid { get; set; }
        public string _shortname { get; set; }
        public string _fullname { get; set; }
        public string _supsubcompanyid { get; set; }
        public string _website { get; set; }
        public string _showorder { get; set; }
        public string _code { get; set; }
        public string _canceled { get; set; }
        public string action { get; set; }
        public string lastChangdate { get; set; }
    }

    [XmlType(Namespace = "http://hrm.webservices.cpt.weaver")]
    public class DepartmentBean
    {
        public string _departmentid { get; set; }
        public string _shortname { get; set; }
        public string _fullname { get; set; }
        public string _subcompanyid { get; set; }
        public string _supdepartmentid { get; set; }
        public string _showorder { get; set; }
        public string _code { get; set; }
        public string _canceled { get; set; }
        public string action { get; set; }
        public string lastChangdate { get; set; }
    }

    [XmlType(Namespace = "http://hrm.webservices.cpt.weaver")]
    public class UserBean
    {
        public int userid { get; set; }
        public string subcompanyid1 { get; set; }
        public string departmentid { get; set; }
        public string loginid { get; set; }
        public string lastname { get; set; }
        public string workcode { get; set; }
        public string sex { get; set; }
        public string certificatenum { get; set; }
        public string mobile { get; set; }
        public int accounttype { get; set; }
        public string status { get; set; }
    }
}
