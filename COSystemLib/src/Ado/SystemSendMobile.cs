using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>The sending of text messages to mobile phones.</summary>
    public class SystemSendMobile
    {
        /// <summary>
        /// Queues a text for the phone in CRM_MessageSend, with the customer it goes to in
        /// TermStudentID (where the message's customer is read back); answers the rows written
        /// (1), or a negative code where the database fails.
        /// </summary>
        public int UserSend(string customerId, string phoneNum, string content)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Destination", SqlDbType.VarChar, 4000, phoneNum);
            pl.addParameter("@MessageContent", SqlDbType.NVarChar, 4000, content);
            pl.addParameter("@TermStudentID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(customerId));
            return DataSource.Execute("insert into CRM_MessageSend(Destination,MessageContent,TermStudentID)values(@Destination,@MessageContent,@TermStudentID)", pl).Code;
        }

        /// <summary>
        /// Queues a text for the phone in CRM_MessageSend, with the template it is sent by (TemplateCode) and the
        /// template's values as JSON (TemplateParamJson); the rows written (1), or a negative code where the database fails.
        /// </summary>
        public ReturnCode PrepareToSend(string phoneNum, string content, string templateCode, string templateParamJson)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Destination", SqlDbType.VarChar, 4000, phoneNum);
            pl.addParameter("@MessageContent", SqlDbType.NVarChar, 4000, content);
            pl.addParameter("@TemplateCode", SqlDbType.VarChar, 100, templateCode);
            pl.addParameter("@TemplateParamJson", SqlDbType.NVarChar, 4000, templateParamJson);
            return DataSource.Execute("insert into CRM_MessageSend(Destination,MessageContent,TemplateCode,TemplateParamJson)values(@Destination,@MessageContent,@TemplateCode,@TemplateParamJson)", pl);
        }
    }
}
