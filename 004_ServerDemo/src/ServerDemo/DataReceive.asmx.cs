/*
 * Web service that takes pushed receipt XML, stores one database row per detail element and
 * answers with a status list, one entry per item. ReceiptReceive logs the raw payload, then parses
 * each detail separately. It passes every value through EscapeSql before building the insert, and
 * reports S or E for each row depending on the insert's result code.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using System.Xml;
using COSystemLib.Ado;


namespace ServerDemo
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class DataReceive : System.Web.Services.WebService
    {

        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        [WebMethod]
        public string ReceiptReceive(string xmlData)
        {
            SystemOperationLog log = new SystemOperationLog();
            // The timestamp comes first because the format refers to argument 1 before argument 0.
            log.add(String.Format("{1},示例收款单推送数据：{0}", xmlData, DateTime.Now));

            XmlDocument doc = new XmlDocument();
            // With a null resolver the parser does not fetch external DTDs or entities.
            doc.XmlResolver = null;

            doc.LoadXml(xmlData.Trim());

            //将detail根据XmlElement集合分离
            XmlNodeList list = doc.GetElementsByTagName("detail");

            XmlDocument doc2 = new XmlDocument();

            string strSQL = "";
            string result = "<resp><list>";
            for (int i = 0; i < list.Count; i++)
            {
                // Each detail is rebuilt as a document of its own, so the tag lookups below see
                // only that item's fields.
                string fenjie = "<detail>" + list[i].InnerXml + "</detail>";

                doc2 = new XmlDocument();
                doc2.XmlResolver = null;

                doc2.LoadXml(fenjie);//装载分解出来的xml

                // Every detail must contain all ten tags; indexing a missing tag yields null and
                // the call fails.
                string NOTECODE = doc2.GetElementsByTagName("NOTECODE")[0].InnerText;
                string APPLYORGCODE = doc2.GetElementsByTagName("APPLYORGCODE")[0].InnerText;
                string DEPTCODE = doc2.GetElementsByTagName("DEPTCODE")[0].InnerText;
                string OURBANKACCOUNTNUMBER = doc2.GetElementsByTagName("OURBANKACCOUNTNUMBER")[0].InnerText;
                string OPPBANKACCOUNTNUMBER = doc2.GetElementsByTagName("OPPBANKACCOUNTNUMBER")[0].InnerText;
                string OPPBANKACCOUNTNAME = doc2.GetElementsByTagName("OPPBANKACCOUNTNAME")[0].InnerText;
                string PAYDATE = doc2.GetElementsByTagName("PAYDATE")[0].InnerText;
                string OURAMOUNT = doc2.GetElementsByTagName("OURAMOUNT")[0].InnerText;
                string OFFICEPURPOSE = doc2.GetElementsByTagName("OFFICEPURPOSE")[0].InnerText;
                   string ExtFld8 = doc2.GetElementsByTagName("EXTFIELD8")[0].InnerText;

                // EXTFIELD8 is stored in HouseID, and CreateTime is set by the database.
                strSQL = string.Format(@" INSERT INTO Wygl_Charge_ReceiptReceive(NOTECODE,APPLYORGCODE,DEPTCODE,OURBANKACCOUNTNUMBER,OPPBANKACCOUNTNUMBER,OPPBANKACCOUNTNAME,PAYDATE,OURAMOUNT,OFFICEPURPOSE,CreateTime,HouseID) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',GETDATE(),'{9}')", EscapeSql(NOTECODE), EscapeSql(APPLYORGCODE), EscapeSql(DEPTCODE), EscapeSql(OURBANKACCOUNTNUMBER), EscapeSql(OPPBANKACCOUNTNUMBER), EscapeSql(OPPBANKACCOUNTNAME), EscapeSql(PAYDATE), EscapeSql(OURAMOUNT), EscapeSql(OFFICEPURPOSE), EscapeSql(ExtFld8));
                // A result code above zero counts as success "S"; zero or below gives "E".
                string dealState = COSystemLib.DataSource.Execute(strSQL, null).Code > 0 ? "S" : "E";

                // NOTECODE is echoed back so the caller can match each status to its item;
                // DEALINFO stays empty.
                result += "<detail><NOTECODE>" + NOTECODE + "</NOTECODE><DEALSTATE>" + dealState + "</DEALSTATE><DEALINFO></DEALINFO></detail>";
            }
            result += "</list></resp>";
            return result;

        }

        /// <summary>
        /// Doubles single quotes so values fit inside the quoted SQL literals, so a'b becomes a''b;
        /// null passes through, and String.Format renders it as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
