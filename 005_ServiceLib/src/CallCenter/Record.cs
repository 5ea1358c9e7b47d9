using System.Configuration;
using System.Data;
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace ServiceLib.CallCenter
{
    /// <summary>The call-centre records (Crm_Record) that service requests are made from.</summary>
    public class Record
    {
        /// <summary>
        /// Tells the ESB that the record has a new state (the work status of its service request),
        /// when the ESB link is on (System_ParamValue 10000100 = 1): posts the record's ID and
        /// state as JSON to the setting ESBUrl. Gives the answer, or an empty string when the link
        /// is off or the record is not found.
        /// </summary>
        public string ESBInterFace(int WorkStatus, long RecordID)
        {
            if (new SystemParamValue().getParamValue("10000100", "1") != "1")
            {
                return string.Empty;
            }
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", SqlDbType.BigInt, 0, RecordID);
            DataTable dt = new DataTable();
            DataSource.Query("Select ID, ServiceID From Crm_Record WITH(NOLOCK) Where ID=@ID", pl, dt);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            string body = JsonConvert.SerializeObject(new { ID = RecordID.ToString(), ServiceID = PublicFuction.CNullToStr(dt.Rows[0]["ServiceID"]), WorkStatus = WorkStatus });
            return DoHttpPost.DoPostJson(body, ConfigurationManager.AppSettings["ESBUrl"] ?? "http://127.0.0.1/");
        }
    }
}
