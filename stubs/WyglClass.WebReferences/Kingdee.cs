// Stands in for the web references "EASLogin", "CyvaTorEasLoginVoucherSR", "EASLoginWH", "WSserviceForBACS",
// "WSWSVoucher" and "CyvaTorWSGLWebServiceFacadeSR" of WyglClass: the client proxies of the Kingdee EAS
// login service, its BACS delete service and its general-ledger voucher import (WSGLWebServiceFacade).
// They post SOAP to Url, which starts at 127.0.0.1 (the real proxies carry the server address from their
// WSDL). Only the members WyglClass calls are here.
using System.ComponentModel;
using System.Net;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WyglClass.EASLogin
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
        public string userName { get; set; }
        public string password { get; set; }
        public string slnName { get; set; }
        public string dcName { get; set; }
        public int dbType { get; set; }
        public string sessionId { get; set; }
    }
}

namespace WyglClass.CyvaTorEasLoginVoucherSR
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
        public string userName { get; set; }
        public string password { get; set; }
        public string slnName { get; set; }
        public string dcName { get; set; }
        public int dbType { get; set; }
        public string sessionId { get; set; }
    }
}

namespace WyglClass.EASLoginWH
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
        public string userName { get; set; }
        public string password { get; set; }
        public string slnName { get; set; }
        public string dcName { get; set; }
        public int dbType { get; set; }
        public string sessionId { get; set; }
    }
}

namespace WyglClass.WSserviceForBACS
{
    [WebServiceBinding(Name = "WSserviceForBACSSrvProxySoapBinding", Namespace = "http://webservice.app.bacs.eas.kingdee.com")]
    [DesignerCategory("code")]
    public class WSserviceForBACSSrvProxyService : SoapHttpClientProtocol
    {
        public WSserviceForBACSSrvProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/WSserviceForBACS";
        }

        /// <summary>Deletes a bill by its source id; request and answer are JSON text.</summary>
        [SoapRpcMethod("", RequestNamespace = "http://webservice.app.bacs.eas.kingdee.com", ResponseNamespace = "http://webservice.app.bacs.eas.kingdee.com")]
        [return: SoapElement("deleteBySourceIdReturn")]
        public string deleteBySourceId(string param)
        {
            object[] results = this.Invoke("deleteBySourceId", new object[] { param });
            return (string)results[0];
        }
    }
}

namespace WyglClass.WSWSVoucher
{
    /// <summary>One voucher entry line of the EAS voucher service (urn:client.wsvoucher).</summary>
    [SoapType(Namespace = "urn:client.wsvoucher")]
    public class WSWSVoucher
    {
        public string companyNumber { get; set; }
        public string bookedDate { get; set; }
        public string bizDate { get; set; }
        public int periodYear { get; set; }
        public int periodNumber { get; set; }
        public string voucherType { get; set; }
        public string voucherNumber { get; set; }
        public int entrySeq { get; set; }
        public string voucherAbstract { get; set; }
        public string accountNumber { get; set; }
        public string currencyNumber { get; set; }
        public double originalAmount { get; set; }
        public int entryDC { get; set; }
        public double debitAmount { get; set; }
        public double creditAmount { get; set; }
        public string creator { get; set; }
        public int itemFlag { get; set; }
        public int oppAccountSeq { get; set; }
        public string primaryItem { get; set; }
        public double cashflowAmountOriginal { get; set; }
        public double cashflowAmountLocal { get; set; }
        public double cashflowAmountRpt { get; set; }
        public string bizNumber { get; set; }
        public string asstActType1 { get; set; }
        public string asstActNumber1 { get; set; }
        public string asstActName1 { get; set; }
    }
}

namespace WyglClass.CyvaTorWSGLWebServiceFacadeSR
{
    [WebServiceBinding(Name = "WSGLWebServiceFacadeSrvProxySoapBinding", Namespace = "http://webservice.app.gl.fi.eas.kingdee.com")]
    [DesignerCategory("code")]
    public class WSGLWebServiceFacadeSrvProxyService : SoapHttpClientProtocol
    {
        public WSGLWebServiceFacadeSrvProxyService()
        {
            this.Url = "http://127.0.0.1:6888/ormrpc/services/WSGLWebServiceFacade";
        }

        /// <summary>The EAS session, sent as a SOAP header.</summary>
        public KDSessionId SessionId { get; set; }

        /// <summary>Imports voucher lines; one answer string a voucher, starting "0000" when accepted.</summary>
        [SoapHeader("SessionId")]
        [SoapRpcMethod("", RequestNamespace = "http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace = "http://webservice.app.gl.fi.eas.kingdee.com")]
        [return: SoapElement("importVoucherReturn")]
        public string[] importVoucher(WSWSVoucher[] voucherCols, int isVerify, int isImpCashflow, int isTempSave)
        {
            object[] results = this.Invoke("importVoucher", new object[] { voucherCols, isVerify, isImpCashflow, isTempSave });
            return (string[])results[0];
        }
    }

    [XmlRoot("SessionId", Namespace = "http://login.webservice.bos.kingdee.com")]
    public class KDSessionId : SoapHeader
    {
        [XmlText]
        public string SessionId { get; set; }
    }

    /// <summary>One voucher entry line (urn:client.wsvoucher); the assistant-item slots 1 to 8 are filled by name.</summary>
    [SoapType(Namespace = "urn:client.wsvoucher")]
    public class WSWSVoucher
    {
        public string companyNumber { get; set; }
        public string bookedDate { get; set; }
        public string bizDate { get; set; }
        public int periodYear { get; set; }
        public int periodNumber { get; set; }
        public string voucherType { get; set; }
        public string voucherNumber { get; set; }
        public int entrySeq { get; set; }
        public string voucherAbstract { get; set; }
        public string accountNumber { get; set; }
        public string currencyNumber { get; set; }
        public double originalAmount { get; set; }
        public int entryDC { get; set; }
        public double debitAmount { get; set; }
        public double creditAmount { get; set; }
        public string creator { get; set; }
        public int itemFlag { get; set; }
        public int oppAccountSeq { get; set; }
        public string primaryItem { get; set; }
        public double cashflowAmountOriginal { get; set; }
        public double cashflowAmountLocal { get; set; }
        public double cashflowAmountRpt { get; set; }
        public string bizNumber { get; set; }
        public string asstActType1 { get; set; }
        public string asstActNumber1 { get; set; }
        public string asstActName1 { get; set; }
        public string asstActType2 { get; set; }
        public string asstActNumber2 { get; set; }
        public string asstActName2 { get; set; }
        public string asstActType3 { get; set; }
        public string asstActNumber3 { get; set; }
        public string asstActName3 { get; set; }
        public string asstActType4 { get; set; }
        public string asstActNumber4 { get; set; }
        public string asstActName4 { get; set; }
        public string asstActType5 { get; set; }
        public string asstActNumber5 { get; set; }
        public string asstActName5 { get; set; }
        public string asstActType6 { get; set; }
        public string asstActNumber6 { get; set; }
        public string asstActName6 { get; set; }
        public string asstActType7 { get; set; }
        public string asstActNumber7 { get; set; }
        public string asstActName7 { get; set; }
        public string asstActType8 { get; set; }
        public string asstActNumber8 { get; set; }
        public string asstActName8 { get; set; }
    }
}
