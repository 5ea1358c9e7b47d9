// Stands in for the beans of the Qiyuesuo (契约锁) e-signature .NET SDK: contracts, signatories,
// actions and stampers as the server's JSON names them, and its answers.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QiyuesuoSDK.Bean
{
    public class User
    {
        public User()
        {
        }

        public User(string contact, string contactType)
        {
            Contact = contact;
            ContactType = contactType;
        }

        [JsonProperty("contact")]
        public string Contact { get; set; }

        [JsonProperty("contactType")]
        public string ContactType { get; set; }
    }

    public class Category
    {
        public Category()
        {
        }

        public Category(string id)
        {
            Id = id;
        }

        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class TemplateParam
    {
        public TemplateParam()
        {
        }

        public TemplateParam(string name, string value)
        {
            Name = name;
            Value = value;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class SignAction
    {
        public SignAction()
        {
        }

        public SignAction(string type, int serialNo)
        {
            Type = type;
            SerialNo = serialNo;
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("serialNo")]
        public int SerialNo { get; set; }

        [JsonProperty("sealId")]
        public string SealId { get; set; }
    }

    public class Signatory
    {
        public Signatory()
        {
        }

        public Signatory(string tenantType, User receiver, int serialNo)
        {
            TenantType = tenantType;
            Receiver = receiver;
            SerialNo = serialNo;
        }

        [JsonProperty("tenantType")]
        public string TenantType { get; set; }

        [JsonProperty("tenantName")]
        public string TenantName { get; set; }

        [JsonProperty("receiver")]
        public User Receiver { get; set; }

        [JsonProperty("serialNo")]
        public int SerialNo { get; set; }

        [JsonProperty("actions")]
        public List<SignAction> Actions { get; set; }

        public void AddAction(SignAction action)
        {
            if (Actions == null)
            {
                Actions = new List<SignAction>();
            }
            Actions.Add(action);
        }
    }

    public class Document
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class Contract
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("category")]
        public Category Category { get; set; }

        [JsonProperty("send")]
        public bool Send { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("templateParams")]
        public List<TemplateParam> TemplateParams { get; set; }

        [JsonProperty("signatories")]
        public List<Signatory> Signatories { get; set; }

        [JsonProperty("documents")]
        public List<Document> Documents { get; set; }

        public void AddTemplateParam(TemplateParam param)
        {
            if (TemplateParams == null)
            {
                TemplateParams = new List<TemplateParam>();
            }
            TemplateParams.Add(param);
        }

        public void AddSignatory(Signatory signatory)
        {
            if (Signatories == null)
            {
                Signatories = new List<Signatory>();
            }
            Signatories.Add(signatory);
        }
    }

    public class Stamper
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("documentId")]
        public string DocumentId { get; set; }

        [JsonProperty("keyword")]
        public string Keyword { get; set; }

        [JsonProperty("sealId")]
        public string SealId { get; set; }
    }

    public class CopySendReceiver
    {
        public CopySendReceiver()
        {
        }

        public CopySendReceiver(string name, User user)
        {
            Name = name;
            User = user;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }
    }
}

namespace QiyuesuoSDK.Bean.Response
{
    public class SdkResponse<T>
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("result")]
        public T Result { get; set; }
    }

    public class PageUrlResult
    {
        [JsonProperty("pageUrl")]
        public string PageUrl { get; set; }
    }
}
