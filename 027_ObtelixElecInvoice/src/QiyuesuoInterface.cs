namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Top-level result object: secureCode holds a string and message holds a returnWQYEntity,
    /// whose content holds a returnWQYContet, so data sits in a three-level chain where any level
    /// stays null until set.
    /// </summary>
    public class retWQYEnity
    {
        /// <summary>
        /// Backs secureCode; the public name differs from the field name, so anything reading or
        /// writing by property sees secureCode, not code.
        /// </summary>
        private string code;
        public string secureCode
        {
            get { return code; }
            set { code = value; }
        }
        //消息内容
        private returnWQYEntity messages;
        public returnWQYEntity message
        {
            get { return messages; }
            set { messages = value; }
        }
    }
    /// <summary>
    /// Innermost level of the result chain, reached through returnWQYEntity.content; carries a bill
    /// identifier and a PDF URL as plain strings.
    /// </summary>
    public class returnWQYContet
    {
        //消息内容
        private string billIds;
        private string billUrl;
        public string billId
        {
            get { return billIds; }
            set { billIds = value; }
        }
        public string pdfUrl
        {
            get { return billUrl; }
            set { billUrl = value; }
        }
    }
    /// <summary>
    /// Middle level of the chain: code and messages are strings, and content holds the innermost
    /// returnWQYContet.
    /// </summary>
    public class returnWQYEntity
    {
        //reponseCode
        private string reponseCode;
        private string responseMessages;
        private returnWQYContet returnContents;
        public string code
        {
            get { return reponseCode; }
            set { reponseCode = value; }
        }
        public string messages
        {
            get { return responseMessages; }
            set { responseMessages = value; }
        }
        public returnWQYContet content
        {
            get { return returnContents; }
            set { returnContents = value; }
        }
    }
    //元素的定义
    //发送数据设置
    public class PushBillEntity
    {
        /// <summary>
        /// Holds the values for a push request: pushType, busiSerialNum, phone and email, all
        /// stored as strings with no checks.
        /// </summary>
        private string pushService;
        private string serialNum;
        private string phoneNumber;
        private string emailAddress;
        public string pushType
        {
            get { return pushService; }
            set { pushService = value; }
        }
        public string busiSerialNum
        {
            get { return serialNum; }
            set { serialNum = value; }
        }
        public string phone
        {
            get { return phoneNumber; }
            set { phoneNumber = value; }
        }
        public string email
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }
    }
    /// <summary>
    /// Carries only a business serial number, stored as an unchecked string.
    /// </summary>
    public class InvalidBillEntity
    {
        private string serialNum;
        public string busiSerialNum
        {
            get { return serialNum; }
            set { serialNum = value; }
        }
    }
}
