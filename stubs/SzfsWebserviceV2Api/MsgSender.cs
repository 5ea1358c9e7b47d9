// Stands in for SzfsWebserviceV2Api (MsgHeader, SendParamters, TransferType, MsgSender), the KFT (快付通)
// batch-collection client: a message is its header and body written as XML, signed with the merchant's
// certificate (PFX), handed to Server, which answers that nothing is paid (status 01, "unpaid": no KFT
// service can be reached) unless a test sets it; the answer's fields are read into the response.
using System;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace SzfsWebserviceV2Api
{
    public enum TransferType
    {
        Web
    }

    public class MsgHeader
    {
        public string msgType { get; set; }
        public string version { get; set; }
        public string subNode { get; set; }
        public long msgNo { get; set; }
        public string respType { get; set; }
        public string zipType { get; set; }
        public bool returnEncrypt { get; set; }
        public string gatewayVersion { get; set; }
        public DateTime sendTime { get; set; }
    }

    public class SendParamters
    {
        public TransferType transferType { get; set; }
        public string encryptCrtPath { get; set; }
        public string signPfxPath { get; set; }
        public string signPfxPwd { get; set; }
        public string wsAddr { get; set; }
    }

    public class MsgSender
    {
        private readonly MsgHeader header;
        private readonly object body;
        private readonly SendParamters param;

        public MsgSender(MsgHeader header, object body, SendParamters param)
        {
            this.header = header;
            this.body = body;
            this.param = param;
        }

        /// <summary>
        /// Takes the service's address and the signed message and gives the answer's XML. No KFT service
        /// can be reached here: it answers that nothing is paid (status 01, failed), unless a test sets it.
        /// </summary>
        public static Func<string, string, string> Server = UnpaidServer;

        private static string UnpaidServer(string url, string xml)
        {
            return "<msg><body><status>01</status><remark>unpaid</remark></body></msg>";
        }

        /// <summary>Signs the message, hands it to Server and fills the response from the answer.</summary>
        public void Send(object response)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("msg");
            doc.AppendChild(root);
            XmlElement head = doc.CreateElement("head");
            root.AppendChild(head);
            WriteObject(doc, head, header);
            XmlElement bodyNode = doc.CreateElement("body");
            root.AppendChild(bodyNode);
            WriteObject(doc, bodyNode, body);

            X509Certificate2 cert = new X509Certificate2(param.signPfxPath, param.signPfxPwd, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
            RSACryptoServiceProvider key = (RSACryptoServiceProvider)cert.PrivateKey;
            byte[] signature = key.SignData(Encoding.UTF8.GetBytes(bodyNode.OuterXml), "SHA1");
            XmlElement sign = doc.CreateElement("sign");
            sign.InnerText = Convert.ToBase64String(signature);
            head.AppendChild(sign);

            string answer = Server(param.wsAddr, doc.OuterXml);
            XmlDocument ans = new XmlDocument();
            ans.LoadXml(answer);
            XmlNode ansBody = ans.DocumentElement.SelectSingleNode("body") ?? ans.DocumentElement;
            ReadObject(ansBody, response);
        }

        private static void WriteObject(XmlDocument doc, XmlElement parent, object value)
        {
            foreach (PropertyInfo p in value.GetType().GetProperties())
            {
                object v = p.GetValue(value, null);
                XmlElement e = doc.CreateElement(p.Name);
                if (v is IEnumerable && !(v is string))
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        XmlElement row = doc.CreateElement("detail");
                        WriteObject(doc, row, item);
                        e.AppendChild(row);
                    }
                }
                else if (v is DateTime)
                {
                    e.InnerText = ((DateTime)v).ToString("yyyyMMddHHmmss");
                }
                else if (v != null)
                {
                    e.InnerText = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                }
                parent.AppendChild(e);
            }
        }

        private static void ReadObject(XmlNode node, object target)
        {
            foreach (PropertyInfo p in target.GetType().GetProperties())
            {
                XmlNode n = node.SelectSingleNode(p.Name);
                if (n == null || !p.CanWrite)
                {
                    continue;
                }
                if (p.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(p.PropertyType))
                {
                    Type itemType = p.PropertyType.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(p.PropertyType);
                    foreach (XmlNode row in n.ChildNodes)
                    {
                        object item = Activator.CreateInstance(itemType);
                        ReadObject(row, item);
                        list.Add(item);
                    }
                    p.SetValue(target, list, null);
                }
                else
                {
                    p.SetValue(target, Convert.ChangeType(n.InnerText, p.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                }
            }
        }
    }
}
