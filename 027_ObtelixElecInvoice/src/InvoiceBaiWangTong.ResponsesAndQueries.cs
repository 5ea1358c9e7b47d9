/*
 * Declares plain data classes nested in the partial class: flat holders of strings for outgoing
 * bodies, and layered reply objects. Each class keeps private fields behind public get/set
 * properties with no checks, so every member starts null and holds exactly what is assigned.
 * Replies nest in three levels. An outer object has secureCode and message. A message object has
 * code and messages, inherited from CodeObj in two cases and repeated in CodeObjHz. A content
 * object's shape differs per reply. The partial fyxm only adds an alias property over a value it
 * already has.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Obtelix.ElecInvoice
{
    public partial class InvoiceBaiWangTong
    {



        public partial class fyxm
        {
            /// <summary>
            /// Every get returns aac and every set assigns aac, so zzstsgl keeps no storage of its
            /// own and mirrors aac.
            /// </summary>
            public string zzstsgl { get { return aac; } set { aac = value; } }
        }

        /// <summary>
        /// Holds one invoice body as flat strings plus a list of fyxm items. Nothing here computes
        /// or cross-checks members, so agreement between the list and the other strings rests
        /// entirely on the code that fills it.
        /// </summary>
        public class InvoiceContent
        {
            private string _kpzdbs;
            private string _jqbh;
            private string _fplxdm;
            private string _fpqqlsh;
            private string _kplx;
            private string _tspz;
            private string _xhdwsbh;
            private string _xhdwmc;
            private string _xhdwdzdh;
            private string _xhdwyhzh;
            private string _ghdwsbh;
            private string _ghdwmc;
            private string _ghdwdzdh;
            private string _ghdwyhzh;
            private string _qdbz;
            private string _zsfs;
            /// <summary>
            /// Stays null until the fyxm property is assigned. The class never creates a list, so
            /// readers must check for null before iterating or adding.
            /// </summary>
            private List<fyxm> _fyxmList;
            private string _hjje;
            private string _hjse;
            private string _jshj;
            private string _kce;
            private string _bz;
            private string _skr;
            private string _fhr;
            private string _kpr;
            private string _yfpdm;
            private string _yfphm;
            private string _yfplx;
            private string _ykprq;
            private string _chyy;
            private string _tsbz;
            private string _gfkhdh;
            private string _gfkhyx;
            private string _tzdbh;
            private string _sslkjly;
            /// <summary>
            /// Each property below passes straight through to its field with no trimming or
            /// validation. An unset property yields null, and an empty string is kept as empty.
            /// </summary>
            public string kpzdbs { get { return _kpzdbs; } set { _kpzdbs = value; } }
            public string jqbh { get { return _jqbh; } set { _jqbh = value; } }
            public string fplxdm { get { return _fplxdm; } set { _fplxdm = value; } }
            public string fpqqlsh { get { return _fpqqlsh; } set { _fpqqlsh = value; } }
            public string kplx { get { return _kplx; } set { _kplx = value; } }
            public string tspz { get { return _tspz; } set { _tspz = value; } }
            public string xhdwsbh { get { return _xhdwsbh; } set { _xhdwsbh = value; } }
            public string xhdwmc { get { return _xhdwmc; } set { _xhdwmc = value; } }
            public string xhdwdzdh { get { return _xhdwdzdh; } set { _xhdwdzdh = value; } }
            public string xhdwyhzh { get { return _xhdwyhzh; } set { _xhdwyhzh = value; } }
            public string ghdwsbh { get { return _ghdwsbh; } set { _ghdwsbh = value; } }
            public string ghdwmc { get { return _ghdwmc; } set { _ghdwmc = value; } }
            public string ghdwdzdh { get { return _ghdwdzdh; } set { _ghdwdzdh = value; } }
            public string ghdwyhzh { get { return _ghdwyhzh; } set { _ghdwyhzh = value; } }
            public string qdbz { get { return _qdbz; } set { _qdbz = value; } }
            public string zsfs { get { return _zsfs; } set { _zsfs = value; } }
            /// <summary>
            /// The property shares its name with the fyxm item type, which C# allows. In the type
            /// position List&lt;fyxm&gt;, the name still resolves to the class.
            /// </summary>
            public List<fyxm> fyxm { get { return _fyxmList; } set { _fyxmList = value; } }
            public string hjje { get { return _hjje; } set { _hjje = value; } }
            public string hjse { get { return _hjse; } set { _hjse = value; } }
            public string jshj { get { return _jshj; } set { _jshj = value; } }
            public string kce { get { return _kce; } set { _kce = value; } }
            public string bz { get { return _bz; } set { _bz = value; } }
            public string skr { get { return _skr; } set { _skr = value; } }
            public string fhr { get { return _fhr; } set { _fhr = value; } }
            public string kpr { get { return _kpr; } set { _kpr = value; } }
            public string yfpdm { get { return _yfpdm; } set { _yfpdm = value; } }
            public string yfphm { get { return _yfphm; } set { _yfphm = value; } }
            public string yfplx { get { return _yfplx; } set { _yfplx = value; } }
            public string ykprq { get { return _ykprq; } set { _ykprq = value; } }
            public string chyy { get { return _chyy; } set { _chyy = value; } }
            public string tsbz { get { return _tsbz; } set { _tsbz = value; } }
            public string gfkhdh { get { return _gfkhdh; } set { _gfkhdh = value; } }
            public string gfkhyx { get { return _gfkhyx; } set { _gfkhyx = value; } }
            public string tzdbh { get { return _tzdbh; } set { _tzdbh = value; } }
            public string sslkjly { get { return _sslkjly; } set { _sslkjly = value; } }
        }
        /// <summary>
        /// Outer reply wrapper: secureCode sits beside a ResponseMessage. Its inherited code and
        /// messages carry the result, and its content carries fpdm and fphm. Any level stays null
        /// if it is never assigned.
        /// </summary>
        public class RepnoseCode
        {
            private string _secureCode;
            private ResponseMessage _message;
            public string secureCode { get { return _secureCode; } set { _secureCode = value; } }
            public ResponseMessage message { get { return _message; } set { _message = value; } }
        }
        /// <summary>
        /// Base for ResponseMessage and PDFMessage, giving both the same code and messages members.
        /// Callers can read code without knowing which content type follows.
        /// </summary>
        public class CodeObj
        {
            private string _code;
            private string _message;
            public string code { get { return _code; } set { _code = value; } }
            /// <summary>
            /// The public name is messages while the field is _message. Anything that maps data by
            /// property name sees messages, so only renaming the property changes that mapping.
            /// </summary>
            public string messages { get { return _message; } set { _message = value; } }
        }
        /// <summary>
        /// Same outer shape as RepnoseCode, but its message is a CodeObjHz, so the content below it
        /// is a list holder rather than a MessageContent.
        /// </summary>
        public class ReponseCodeHz
        {
            private string _secureCode;
            private CodeObjHz _message;
            public string secureCode { get { return _secureCode; } set { _secureCode = value; } }
            public CodeObjHz message { get { return _message; } set { _message = value; } }
        }

        /// <summary>
        /// Repeats code and messages instead of inheriting CodeObj. A CodeObjHz therefore cannot be
        /// passed where a CodeObj is expected, and changes made to CodeObj are not picked up here.
        /// </summary>
        public class CodeObjHz
        {
            private string _code;
            private string _message;
            private objshzxxbxl _content;
            public string code { get { return _code; } set { _code = value; } }
            public string messages { get { return _message; } set { _message = value; } }
            public objshzxxbxl content { get { return _content; } set { _content = value; } }
        }

        public class objshzxxbxl
        {
            /// <summary>
            /// Null until assigned. An instance that is never filled leaves it null rather than
            /// empty, so check before looping.
            /// </summary>
            private List<objhzxxbxl> _hzxxbxlList;
            public List<objhzxxbxl> hzxxbxl { get { return _hzxxbxlList; } set { _hzxxbxlList = value; } }
        }

        /// <summary>
        /// One entry of the hzxxbxl list: three strings read as given, with no parsing.
        /// </summary>
        public class objhzxxbxl
        {
            private string _xxbbh;
            private string _ztmc;
            private string _xxbzt;
            public string xxbbh { get { return _xxbbh; } set { _xxbbh = value; } }
            public string ztmc { get { return _ztmc; } set { _ztmc = value; } }
            public string xxbzt { get { return _xxbzt; } set { _xxbzt = value; } }
        }
        /// <summary>
        /// Adds a MessageContent to the code and messages inherited from CodeObj. Together these
        /// form the message level inside RepnoseCode.
        /// </summary>
        public class ResponseMessage : CodeObj
        {
            private MessageContent _content;
            public MessageContent content { get { return _content; } set { _content = value; } }
        }
        public class MessageContent
        {
            private string _fpdm;
            private string _fphm;
            public string fpdm { get { return _fpdm; } set { _fpdm = value; } }
            public string fphm { get { return _fphm; } set { _fphm = value; } }
        }
        /// <summary>
        /// PDF查询
        /// </summary>
        public class SearchPDF
        {
            /// <summary>
            /// Three strings kept exactly as assigned. The type member is free text, so no set of
            /// accepted values is enforced here.
            /// </summary>
            private string _type;
            private string _fpdm;
            private string _fphm;
            public string type { get { return _type; } set { _type = value; } }
            public string fpdm { get { return _fpdm; } set { _fpdm = value; } }
            public string fphm { get { return _fphm; } set { _fphm = value; } }
        }
        /// <summary>
        /// PDF请求
        /// </summary>
        public class SearchPDFQ
        {
            /// <summary>
            /// The same nsrsbh, bsrysfzjhm and loginName members recur in QueryAsyn, DownLoadPDFQ
            /// and others, but no base type links them. Each class must be filled on its own.
            /// </summary>
            private string _nsrsbh;
            private string _bsrysfzjhm;
            private string _fpqqlsh;
            private string _loginName;
            public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
            public string bsrysfzjhm { get { return _bsrysfzjhm; } set { _bsrysfzjhm = value; } }
            public string fpqqlsh { get { return _fpqqlsh; } set { _fpqqlsh = value; } }
            public string loginName { get { return _loginName; } set { _loginName = value; } }
        }
        /// <summary>
        /// Carries taskID and interfaceType in addition to the members it shares with SearchPDFQ.
        /// Both are plain strings, so their pairing is not checked here.
        /// </summary>
        public class QueryAsyn
        {
            private string _nsrsbh;
            private string _bsrysfzjhm;
            private string _taskID;
            private string _interfaceType;
            private string _loginName;
            public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
            public string bsrysfzjhm { get { return _bsrysfzjhm; } set { _bsrysfzjhm = value; } }
            public string taskID { get { return _taskID; } set { _taskID = value; } }
            public string interfaceType { get { return _interfaceType; } set { _interfaceType = value; } }
            public string loginName { get { return _loginName; } set { _loginName = value; } }
        }
        /// <summary>
        /// PDF下载
        /// </summary>
        public class DownLoadPDFQ
        {
            /// <summary>
            /// Uses fphm and kprq with no fpdm member, unlike SearchPDF, which carries fpdm and
            /// fphm.
            /// </summary>
            private string _nsrsbh;
            private string _bsrysfzjhm;
            private string _fphm;
            private string _kprq;
            private string _fplxdm;
            private string _loginName;
            private string _gjbq;
            public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
            public string bsrysfzjhm { get { return _bsrysfzjhm; } set { _bsrysfzjhm = value; } }
            public string fphm { get { return _fphm; } set { _fphm = value; } }
            public string kprq { get { return _kprq; } set { _kprq = value; } }
            public string fplxdm { get { return _fplxdm; } set { _fplxdm = value; } }
            public string loginName { get { return _loginName; } set { _loginName = value; } }
            public string gjbq { get { return _gjbq; } set { _gjbq = value; } }
        }
        /// <summary>
        /// 获取红字信息表编号所需信息-请求
        /// </summary>
        public class PreparationInfoQ
        {
            /// <summary>
            /// Has kprq where RedConfirmForm has ykprq. Because the names differ, a copy between
            /// the two classes by member name would not carry that value across.
            /// </summary>
            private string _nsrsbh;
            private string _sqly;
            private string _gmfnsrsbh;
            private string _yfphm;
            private string _kprq;
            private string _loginName;
            private string _xsfnsrsbh;
            public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
            public string sqly { get { return _sqly; } set { _sqly = value; } }
            public string gmfnsrsbh { get { return _gmfnsrsbh; } set { _gmfnsrsbh = value; } }
            public string yfphm { get { return _yfphm; } set { _yfphm = value; } }
            public string kprq { get { return _kprq; } set { _kprq = value; } }
            public string loginName { get { return _loginName; } set { _loginName = value; } }
            public string xsfnsrsbh { get { return _xsfnsrsbh; } set { _xsfnsrsbh = value; } }
        }
        /// <summary>
        /// A flat set of strings plus one object-typed member. Its qqlsh is a separate member from
        /// the fpqqlsh used by SearchPDFQ and InvoiceContent.
        /// </summary>
        public class RedConfirmForm
        {
            private string _nsrsbh;
            private string _sqly;
            private string _gmfnsrsbh;
            private string _xsfnsrsbh;
            private string _yfphm;
            private string _ykprq;
            private string _hzcxje;
            private string _hzcxse;
            private string _chyydm;
            private string _loginName;
            private string _qqlsh;
            /// <summary>
            /// Typed as object, so any value can be stored. A serializer writes whatever runtime
            /// type is assigned, and nothing here checks that the value is a list.
            /// </summary>
            private object _hzqrdmxList;
            public string nsrsbh { get { return _nsrsbh; } set { _nsrsbh = value; } }
            public string sqly { get { return _sqly; } set { _sqly = value; } }
            public string gmfnsrsbh { get { return _gmfnsrsbh; } set { _gmfnsrsbh = value; } }
            public string xsfnsrsbh { get { return _xsfnsrsbh; } set { _xsfnsrsbh = value; } }
            public string yfphm { get { return _yfphm; } set { _yfphm = value; } }
            public string ykprq { get { return _ykprq; } set { _ykprq = value; } }
            public string hzcxje { get { return _hzcxje; } set { _hzcxje = value; } }
            public string hzcxse { get { return _hzcxse; } set { _hzcxse = value; } }
            public string chyydm { get { return _chyydm; } set { _chyydm = value; } }
            public string loginName { get { return _loginName; } set { _loginName = value; } }
            public string qqlsh { get { return _qqlsh; } set { _qqlsh = value; } }
            public object hzqrdmxList { get { return _hzqrdmxList; } set { _hzqrdmxList = value; } }
        }
        /// <summary>
        /// The lower-case class name is kept as declared. Its seven members are all strings,
        /// including hjje as in InvoiceContent, so any number format is left to the caller.
        /// </summary>
        public class invalidContent
        {
            private string _kpzdbs;
            private string _fplxdm;
            private string _zflx;
            private string _fpdm;
            private string _fphm;
            private string _hjje;
            private string _zfr;
            public string kpzdbs { get { return _kpzdbs; } set { _kpzdbs = value; } }
            public string fplxdm { get { return _fplxdm; } set { _fplxdm = value; } }
            public string zflx { get { return _zflx; } set { _zflx = value; } }
            public string fpdm { get { return _fpdm; } set { _fpdm = value; } }
            public string fphm { get { return _fphm; } set { _fphm = value; } }
            public string hjje { get { return _hjje; } set { _hjje = value; } }
            public string zfr { get { return _zfr; } set { _zfr = value; } }
        }
        /// <summary>
        /// PDF请求返回参数
        /// </summary>
        public class PDFContent
        {
            private string _pdfurl;
            public string pdfurl { get { return _pdfurl; } set { _pdfurl = value; } }
        }
        /// <summary>
        /// Unlike the layered reply classes, it has only status and message with no nesting. It
        /// shares no base type with CodeObj or invalidContent.
        /// </summary>
        public class InvalidInvoice { 
            private string _status;
            private string _message;
            public string status {  get { return _status; } set { _status = value; } }
            public string message { get { return _message; } set {_message = value; } }           

        }
        /// <summary>
        /// Gives this reply the same code and messages as ResponseMessage through CodeObj, with
        /// PDFContent in place of MessageContent.
        /// </summary>
        public class PDFMessage : CodeObj
        {
            private PDFContent _content;
            public PDFContent content { get { return _content; } set { _content = value; } }
        }
        /// <summary>
        /// PDF下载返回参数
        /// </summary>
        public class ResponsePDF
        {
            /// <summary>
            /// A filled ResponsePDF is read as message.content.pdfurl. If message or content is
            /// null, that chain throws NullReferenceException, so check each level before reading
            /// pdfurl.
            /// </summary>
            private string _secureCode;
            private PDFMessage _message;
            public string secureCode { get { return _secureCode; } set { _secureCode = value; } }
            public PDFMessage message { get { return _message; } set { _message = value; } }
        }
        /// <summary>
        /// Pairs two strings with an object-typed hzxxbxl, whereas objshzxxbxl types its hzxxbxl as
        /// List&lt;objhzxxbxl&gt;. The same member name therefore holds different types in the two
        /// classes.
        /// </summary>
        public class RedUploadContent
        {
            private string _kpzdbs;
            private string _fplxdm;
            /// <summary>
            /// Being object, it accepts a single item, a list or null alike. Whatever is assigned
            /// is passed on unchanged by the property.
            /// </summary>
            private object _hzxxbxl;
            public string kpzdbs { get { return _kpzdbs; } set { _kpzdbs = value; } }
            public string fplxdm { get { return _fplxdm; } set { _fplxdm = value; } }
            public object hzxxbxl { get { return _hzxxbxl; } set { _hzxxbxl = value; } }
        }
    }
}
