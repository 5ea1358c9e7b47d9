/*
 * Plain data holders with no logic: each class only stores values in private backing fields behind
 * public get/set properties, so every field starts as null and nothing is validated, defaulted or
 * converted. PostEntity collects the string values for one outgoing request. BillEntity nests
 * content, which holds billContent, which holds a list of billList lines. returnEntity nests
 * returnContet, and BillEntity2 mirrors BillEntity but takes an untyped content.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// Every member is a string, so the caller must fill each one and keep them consistent; no
    /// field is required or checked here.
    /// </summary>
    public class PostEntity
    {
        private string _url;

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// Both key values are kept as raw strings; this class does not parse or test them.
        /// </summary>
        private string _companyPriKey;

        public string companyPriKey
        {
            get { return _companyPriKey; }
            set { _companyPriKey = value; }
        }
        private string _platFormPubKey;

        public string platFormPubKey
        {
            get { return _platFormPubKey; }
            set { _platFormPubKey = value; }
        }
        /// <summary>
        /// Unlike BillEntity.content, this one is a string, so a structured bill must be turned
        /// into text by the caller before it is assigned here.
        /// </summary>
        private string _content;

        public string content
        {
            get { return _content; }
            set { _content = value; }
        }
        private string _accessType;

        public string accessType
        {
            get { return _accessType; }
            set { _accessType = value; }
        }
        private string _enterpriseCode;

        public string enterpriseCode
        {
            get { return _enterpriseCode; }
            set { _enterpriseCode = value; }
        }

        private string _thirdPlatformCode;

        public string thirdPlatformCode
        {
            get { return _thirdPlatformCode; }
            set { _thirdPlatformCode = value; }
        }

        private string _reqMsgId;

        public string reqMsgId
        {
            get { return _reqMsgId; }
            set { _reqMsgId = value; }
        }
        private string _businessCode;

        public string businessCode
        {
            get { return _businessCode; }
            set { _businessCode = value; }
        }
        private string _productCode;

        public string productCode
        {
            get { return _productCode; }
            set { _productCode = value; }
        }
    }

    /// <summary>
    /// Pairs a businessCode with the typed content object graph.
    /// </summary>
    public class BillEntity
    {
        private string _businessCode;

        public string businessCode
        {
            get { return _businessCode; }
            set { _businessCode = value; }
        }

        /// <summary>
        /// The property is named content and also has type content; C# resolves the name from
        /// context, so inside this class content can mean either the property or the type.
        /// </summary>
        private content _content;

        public content content
        {
            get { return _content; }
            set { _content = value; }
        }
    }

    public class content
    {
        private string _companyName;

        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }

        private string _dutyParagraph;

        public string dutyParagraph
        {
            get { return _dutyParagraph; }
            set { _dutyParagraph = value; }
        }

        private string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _number;

        public string number
        {
            get { return _number; }
            set { _number = value; }
        }

        private string _serialNumber;

        public string serialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        /// <summary>
        /// Stays null until assigned, so code that reads content.billContent.list must check each
        /// level for null.
        /// </summary>
        private billContent _billContent;

        public billContent billContent
        {
            get { return _billContent; }
            set { _billContent = value; }
        }
    }

    public class billContent
    {
        /// <summary>
        /// Not initialized, so adding items requires assigning a List first; otherwise list is
        /// null.
        /// </summary>
        private List<billList> _list;

        public List<billList> list
        {
            get { return _list; }
            set { _list = value; }
        }
        private string _date;

        public string date
        {
            get { return _date; }
            set { _date = value; }
        }
        /// <summary>
        /// Amounts are strings, so nothing here sums or rounds them: billList prices of "10.00" and
        /// "5.50" do not set total to "15.50", and the caller must keep total in step with the
        /// lines.
        /// </summary>
        private string _total;

        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        private string _method;

        public string method
        {
            get { return _method; }
            set { _method = value; }
        }
        private string _note;

        public string note
        {
            get { return _note; }
            set { _note = value; }
        }
        private string _payee;

        public string payee
        {
            get { return _payee; }
            set { _payee = value; }
        }
        private string _payer;

        public string payer
        {
            get { return _payer; }
            set { _payer = value; }
        }
    }

    /// <summary>
    /// One line of a bill: a text label and a price, both strings with no numeric check.
    /// </summary>
    public class billList
    {
        private string _text;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
        private string _price;

        public string price
        {
            get { return _price; }
            set { _price = value; }
        }
    }

    /// <summary>
    /// Holds the billId and url carried inside returnEntity.content.
    /// </summary>
    public class returnContet
    {
        private string _billId;

        public string billId
        {
            get { return _billId; }
            set { _billId = value; }
        }
        private string _url;

        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }

    /// <summary>
    /// Holds a secureCode and a message; no other class in this file refers to it.
    /// </summary>
    public class retEntity
    {
        private string _secureCode;

        public string secureCode
        {
            get { return _secureCode; }
            set { _secureCode = value; }
        }
        private string _message;

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
    /// <summary>
    /// Its content is a returnContet reference that stays null until set, so readers must check it
    /// before reading billId or url.
    /// </summary>
    public class returnEntity
    {
        private string _code;

        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _messages;

        public string messages
        {
            get { return _messages; }
            set { _messages = value; }
        }
        private returnContet _content;

        public returnContet content
        {
            get { return _content; }
            set { _content = value; }
        }
    }

    /// <summary>
    /// content is typed as object, so any shape can be assigned, including a content instance or
    /// something else entirely, and the compiler no longer checks its members.
    /// </summary>
    public class BillEntity2
    {
        private string _businessCode;

        public string businessCode
        {
            get { return _businessCode; }
            set { _businessCode = value; }
        }

        private object _content;

        public object content
        {
            get { return _content; }
            set { _content = value; }
        }
    }

    /// <summary>
    /// Only stores type, phone, email and serialNumber; its serialNumber is separate from
    /// content.serialNumber, and nothing here links the two.
    /// </summary>
    public class billSend
    {
        private string _type;

        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _phone;

        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        private string _email;

        public string email
        {
            get { return _email; }
            set { _email = value; }
        }

        private string _serialNumber;

        public string serialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
    }
}
