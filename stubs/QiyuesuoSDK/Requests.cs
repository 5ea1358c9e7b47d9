// Stands in for the requests of the Qiyuesuo (契约锁) e-signature .NET SDK: each gives the server
// path and HTTP method it goes to and the body (or query) it carries.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using QiyuesuoSDK.Bean;

namespace QiyuesuoSDK.Bean.Request
{
    public abstract class SdkRequest
    {
        public abstract string GetPath();

        public virtual string GetMethod()
        {
            return "POST";
        }

        public virtual object GetBody()
        {
            return this;
        }

        public virtual string GetQuery()
        {
            return null;
        }
    }

    public class ContractDraftRequest : SdkRequest
    {
        private readonly Contract contract;

        public ContractDraftRequest(Contract contract)
        {
            this.contract = contract;
        }

        public override string GetPath()
        {
            return "/contract/draft";
        }

        public override object GetBody()
        {
            return contract;
        }
    }

    public class ContractDetailRequest : SdkRequest
    {
        public string ContractId { get; set; }

        public override string GetPath()
        {
            return "/contract/detail";
        }

        public override string GetMethod()
        {
            return "GET";
        }

        public override string GetQuery()
        {
            return "contractId=" + Uri.EscapeDataString(ContractId ?? string.Empty);
        }
    }

    public class ContractCopySendRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        [JsonProperty("receivers")]
        public List<CopySendReceiver> Receivers { get; set; }

        public void AddReceiver(CopySendReceiver receiver)
        {
            if (Receivers == null)
            {
                Receivers = new List<CopySendReceiver>();
            }
            Receivers.Add(receiver);
        }

        public override string GetPath()
        {
            return "/contract/copysend";
        }
    }

    public class ContractSignCompanyRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        [JsonProperty("stampers")]
        public List<Stamper> Stampers { get; set; }

        public override string GetPath()
        {
            return "/contract/companysign";
        }
    }

    public class ContractPageRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }

        public override string GetPath()
        {
            return "/contract/pageurl";
        }
    }

    public class ContractInvalidRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }

        public override string GetPath()
        {
            return "/contract/invalid";
        }
    }

    public class ContractViewPageRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        public override string GetPath()
        {
            return "/contract/viewurl";
        }
    }
}

namespace QiyuesuoSDK.Bean.Request
{
    /// <summary>The link from which the signed contract is downloaded.</summary>
    public class ContractDownloadUrlRequest : SdkRequest
    {
        [JsonProperty("contractId")]
        public string ContractId { get; set; }

        public override string GetPath()
        {
            return "/contract/downloadurl";
        }
    }
}
