/*
 * Exposes three SOAP web methods. Each one passes its JSON string and a fixed action name to a new
 * TSBPMHandlerFactory's DoActive, then returns that string unchanged.
 */
using PrideNex;
using System.ComponentModel;
using System.Web;
using System.Web.Services;

namespace ServerDemo
{
    /// <summary>
    /// BPMService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class ServiceBPM : System.Web.Services.WebService
    {

        /// <summary>
        /// EnableSession gives the handler access to ASP.NET session state. Each action name passed
        /// to DoActive is the same as the web method's own name.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string CreateResult(string json)
        {
            string result = new TSBPMHandlerFactory().DoActive("CreateResult", json);
            return result;
        }

        [WebMethod(EnableSession = true)]
        public string Rework(string json)
        {
            string result = new TSBPMHandlerFactory().DoActive("Rework", json);
            return result;
        }

        [WebMethod(EnableSession = true)]
        public string ApproveClose(string json)
        {
            string result = new TSBPMHandlerFactory().DoActive("ApproveClose", json);
            return result;
        }
        public ServiceBPM() {}
    }
}
