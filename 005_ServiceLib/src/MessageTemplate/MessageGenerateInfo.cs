/*
 * Plain data holder for seven string values (salon, plan, content type, content, template, file
 * and batch IDs). Every backing field starts as an empty string, so an unset property reads ""
 * rather than null; setters store whatever they are given, including null.
 */
using COSystemLib;
using COSystemLib.Base;

namespace ServiceLib.MessageTemplate
{
    public class MessageGenerateInfo
    {

        private string sSalonID = string.Empty;
        public string SalonID
        {
            get { return sSalonID; }
            set { sSalonID = value; }
        }

        private string sPlanID = string.Empty;
        public string PlanID
        {
            get { return sPlanID; }
            set { sPlanID = value; }
        }
        
        private string sContentType = string.Empty;
        public string ContentType
        {
            get { return sContentType; }
            set { sContentType = value; }
        }

        private string sMessageContent = string.Empty;
        public string MessageContent
        {
            get { return sMessageContent; }
            set { sMessageContent = value; }
        }

        private string sTemplateID = string.Empty;
        public string TemplateID
        {
            get { return sTemplateID; }
            set { sTemplateID = value; }
        }

        private string sMessageFile = string.Empty;
        public string MessageFile
        {
            get { return sMessageFile; }
            set { sMessageFile = value; }
        }

        private string sBatchID = string.Empty;
        public string BatchID
        {
            get { return sBatchID; }
            set { sBatchID = value; }
        }
        
        /// <summary>
        /// Does nothing, so every property keeps its empty-string default until a caller sets it.
        /// </summary>
        public MessageGenerateInfo()
        {

        }




    }
}
