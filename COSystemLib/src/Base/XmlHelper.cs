using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace COSystemLib.Base
{
    /// <summary>
    /// Turns entities into the XML that stored procedures read from an xml parameter.
    /// </summary>
    public class XmlHelper<T>
    {
        /// <summary>
        /// The list as &lt;ArrayOfT&gt;&lt;T&gt;...&lt;/T&gt;&lt;/ArrayOfT&gt;, without declaration or namespaces.
        /// </summary>
        public static string EntityToXmlNew(List<T> list)
        {
            return ToXml(typeof(List<T>), list);
        }

        /// <summary>
        /// The entity as &lt;T&gt;...&lt;/T&gt;, without declaration or namespaces.
        /// </summary>
        public static string EntityToXml(T entity)
        {
            return ToXml(typeof(T), entity);
        }

        private static string ToXml(System.Type type, object value)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Encoding = Encoding.UTF8;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                serializer.Serialize(writer, value, ns);
            }
            return sb.ToString();
        }
    }
}
