// Stands in for the service reference "PushBankAccountService" of WyglClass: the generated client of the
// NC (Yonyou) ESB service that takes the payroll bank accounts of staff (operation pushPsnBank). Only the
// members WyglClass calls are here. The client is a WCF client like the generated one: it posts to the
// endpoint configured for "PushBankAccountService.ESBPushPsnBankServicePortType" in the site's Web.config.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WyglClass.PushBankAccountService
{
    [ServiceContract(Namespace = "http://esb.nc.itf/", ConfigurationName = "PushBankAccountService.ESBPushPsnBankServicePortType")]
    public interface ESBPushPsnBankServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        pushPsnBankResponse pushPsnBank(pushPsnBank request);
    }

    public class ESBPushPsnBankServicePortTypeClient : ClientBase<ESBPushPsnBankServicePortType>, ESBPushPsnBankServicePortType
    {
        public ESBPushPsnBankServicePortTypeClient()
        {
        }

        public ESBPushPsnBankServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public ESBPushPsnBankServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public pushPsnBankResponse pushPsnBank(pushPsnBank request)
        {
            return Channel.pushPsnBank(request);
        }
    }

    /// <summary>The request: one bill head and its staff bank-account lines.</summary>
    [MessageContract(WrapperName = "pushPsnBank", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class pushPsnBank
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public ESBPsnBankHeadVO head;

        [MessageBodyMember(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlElement("bodys")]
        public ESBPsnBankBodyVO[] bodys;
    }

    /// <summary>The answer, in its "return" element.</summary>
    [MessageContract(WrapperName = "pushPsnBankResponse", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class pushPsnBankResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public BillReturn @return;
    }

    /// <summary>The bill's head: who entered it, its number, the sending system.</summary>
    [Serializable]
    public class ESBPsnBankHeadVO
    {
        public string lrr { get; set; }
        public string docno { get; set; }
        public string fromsys { get; set; }
    }

    /// <summary>One staff member's bank account.</summary>
    [Serializable]
    public class ESBPsnBankBodyVO
    {
        public string type { get; set; }
        public string psncode { get; set; }
        public string psnname { get; set; }
        public string sex { get; set; }
        public string corp { get; set; }
        public string dept { get; set; }
        public string inputdate { get; set; }
        public string sealaccount { get; set; }
        public string account { get; set; }
        public string banktype { get; set; }
        public string combineaccnum { get; set; }
        public string areacode { get; set; }
        public string memo { get; set; }
        public string def1 { get; set; }
    }

    /// <summary>The ESB's answer: success "1" when the accounts were taken, with its message.</summary>
    [Serializable]
    public class BillReturn
    {
        public string success { get; set; }
        public string message { get; set; }
    }
}
