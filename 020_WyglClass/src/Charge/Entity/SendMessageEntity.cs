using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A request of the mobile API's form ({"Request": {Head, Data}}) that BillUseInfoMuitiple posts to
    /// the SMS gateway (NWCode ShortMessagePush).
    /// </summary>
    public class SendMessageEntity
    {
        public Head Head { get; set; }

        public List<Data> Data { get; set; }
    }

    /// <summary>The head of a mobile API request.</summary>
    public class Head
    {
        public string NWCode { get; set; }

        public string NWExID { get; set; }

        public string NWGUID { get; set; }

        public string NWVersion { get; set; }

        public string SubDBConfigID { get; set; }
    }

    /// <summary>One short message: template, receiver, text and the template's values as JSON.</summary>
    public class Data
    {
        public string TemplateCode { get; set; }

        public string Destination { get; set; }

        public string MessageContent { get; set; }

        public string TemplateParamJson { get; set; }

        public string CustomerID { get; set; }

        public string HouseID { get; set; }
    }

    /// <summary>The gateway's answer ({"Response": {"Data": {"Record": [{Code, Summary}]}}}); Code above 0 is success.</summary>
    public class ReceiveMessageEntity
    {
        public ReceiveMessageResponse Response { get; set; }
    }

    public class ReceiveMessageResponse
    {
        public ReceiveMessageData Data { get; set; }
    }

    public class ReceiveMessageData
    {
        public List<ReceiveMessageRecord> Record { get; set; }
    }

    public class ReceiveMessageRecord
    {
        public string Code { get; set; }

        public string Summary { get; set; }
    }
}
