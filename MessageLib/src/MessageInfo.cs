using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace MessageLib
{
    /// <summary>Text messages to mobile phones, queued in CRM_MessageSend for the sending service.</summary>
    public class MessageInfo
    {
        /// <summary>
        /// Queues the message for the mobile number(s). The receiver's name, the business number,
        /// the message kind and the sending user describe the message for the caller; the queue
        /// keeps the destination and the text.
        /// </summary>
        public ReturnCode SendMessage(string mobileNo, string receiverName, string message, string businessNo, string messageKind, long userID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Destination", SqlDbType.VarChar, 4000, mobileNo);
            pl.addParameter("@MessageContent", SqlDbType.NVarChar, 4000, message);
            return DataSource.Execute("insert into CRM_MessageSend(Destination,MessageContent)values(@Destination,@MessageContent)", pl);
        }
    }
}
