// Stands in for WxPayAPI.WxPayData of the WeChat Pay SDK: the parameter set, its XML and URL forms and its MD5 signature.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace WxPayAPI
{
    public class WxPayData
    {
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value)
        {
            m_values[key] = value;
        }

        public object GetValue(string key)
        {
            object o = null;
            m_values.TryGetValue(key, out o);
            return o;
        }

        public bool IsSet(string key)
        {
            object o = null;
            m_values.TryGetValue(key, out o);
            return o != null;
        }

        /// <summary>
        /// Strings go in CDATA, numbers as they are; a null value is an error.
        /// </summary>
        public string ToXml()
        {
            if (m_values.Count == 0)
            {
                throw new WxPayException("WxPayData数据为空!");
            }
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段!");
                }
            }
            return ToXml2();
        }

        /// <summary>
        /// The same XML as ToXml, leaving out null values instead of failing on them.
        /// </summary>
        public string ToXml2()
        {
            StringBuilder xml = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                if (pair.Value is string)
                {
                    xml.Append("<" + pair.Key + ">" + "<![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
                }
                else
                {
                    // Any value that is not a string is written as its ToString() text here,
                    // whereas the SDK's ToXml writes only int and string values and throws
                    // WxPayException for any other type.
                    xml.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                }
            }
            xml.Append("</xml>");
            return xml.ToString();
        }

        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            // This stub only copies the root's child elements into the values and never checks the
            // sign, whereas the SDK's FromXml, when return_code is SUCCESS, verifies the signature
            // and throws WxPayException on a mismatch.
            foreach (XmlNode xn in xmlDoc.FirstChild.ChildNodes)
            {
                XmlElement xe = xn as XmlElement;
                if (xe != null)
                {
                    m_values[xe.Name] = xe.InnerText;
                }
            }
            return m_values;
        }

        /// <summary>key=value pairs in key order, leaving out sign and empty values.</summary>
        public string ToUrl()
        {
            StringBuilder buff = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null)
                {
                    throw new WxPayException("WxPayData内部含有值为null的字段!");
                }
                if (pair.Key != "sign" && pair.Value.ToString() != "")
                {
                    buff.Append(pair.Key + "=" + pair.Value + "&");
                }
            }
            return buff.ToString().TrimEnd('&');
        }

        /// <summary>Upper-case MD5 of ToUrl() + "&amp;key=" + key.</summary>
        public string MakeSign(string key)
        {
            string str = ToUrl() + "&key=" + key;
            using (MD5 md5 = MD5.Create())
            {
                byte[] bs = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in bs)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString().ToUpper();
            }
        }

        public SortedDictionary<string, object> GetValues()
        {
            return m_values;
        }
    }

    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg)
        {
        }
    }
}
