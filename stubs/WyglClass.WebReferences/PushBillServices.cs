// Stands in for the service references "PushCollectionBillService", "PushPaymentBillService" and
// "PushReceivableBillService" of WyglClass: the generated clients of the NC (Yonyou) ESB services that take
// collection, payment and receivable bills (operations PushCollectionBillBz, PushPaymentBillBz,
// PushReceivableBillBz). Only the members WyglClass calls are here. Each client is a WCF client like the
// generated one: it posts to the endpoint configured for "<reference>.<Name>ServicePortType" in the site's
// Web.config.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WyglClass.PushCollectionBillService
{
    [ServiceContract(Namespace = "http://esb.nc.itf/", ConfigurationName = "PushCollectionBillService.PushCollectionBillBzServicePortType")]
    public interface PushCollectionBillBzServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        PushCollectionBillBzResponse PushCollectionBillBz(PushCollectionBillBz request);
    }

    public class PushCollectionBillBzServicePortTypeClient : ClientBase<PushCollectionBillBzServicePortType>, PushCollectionBillBzServicePortType
    {
        public PushCollectionBillBzServicePortTypeClient()
        {
        }

        public PushCollectionBillBzServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public PushCollectionBillBzServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public PushCollectionBillBzResponse PushCollectionBillBz(PushCollectionBillBz request)
        {
            return Channel.PushCollectionBillBz(request);
        }
    }

    /// <summary>The request: one 收款单 (collection bill) head and its lines.</summary>
    [MessageContract(WrapperName = "PushCollectionBillBz", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushCollectionBillBz
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public CollectionBillHeader CollectionBillHeaderBz;

        [MessageBodyMember(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlElement("CollectionBillBodyBz")]
        public CollectionBillBody[] CollectionBillBodyBz;
    }

    /// <summary>The answer.</summary>
    [MessageContract(WrapperName = "PushCollectionBillBzResponse", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushCollectionBillBzResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public BillReturn BillReturnBz;
    }

    /// <summary>The bill's head.</summary>
    [Serializable]
    public class CollectionBillHeader
    {
        public string bbje { get; set; }
        public string billcode { get; set; }
        public string corp { get; set; }
        public string filldate { get; set; }
        public string fromsys { get; set; }
        public string ybje { get; set; }
    }

    /// <summary>One line of the bill.</summary>
    [Serializable]
    public class CollectionBillBody
    {
        public string area { get; set; }
        public string bankno { get; set; }
        public string bbhl { get; set; }
        public string clientname { get; set; }
        public string currency { get; set; }
        public string dfbbje { get; set; }
        public string dfbbwsje { get; set; }
        public string dfybje { get; set; }
        public string dfybwsje { get; set; }
        public string kxlb { get; set; }
        public string paytype { get; set; }
        public string project { get; set; }
        public string sfbz { get; set; }
        public string taxrate { get; set; }
        public string zdy6 { get; set; }
        public string zjyw { get; set; }
    }

    /// <summary>The ESB's answer: success "1" with the NC bill number in message, else the error in message.</summary>
    [Serializable]
    public class BillReturn
    {
        public string success { get; set; }
        public string message { get; set; }
    }
}

namespace WyglClass.PushPaymentBillService
{
    [ServiceContract(Namespace = "http://esb.nc.itf/", ConfigurationName = "PushPaymentBillService.PushPaymentBillBzServicePortType")]
    public interface PushPaymentBillBzServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        PushPaymentBillBzResponse PushPaymentBillBz(PushPaymentBillBz request);
    }

    public class PushPaymentBillBzServicePortTypeClient : ClientBase<PushPaymentBillBzServicePortType>, PushPaymentBillBzServicePortType
    {
        public PushPaymentBillBzServicePortTypeClient()
        {
        }

        public PushPaymentBillBzServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public PushPaymentBillBzServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public PushPaymentBillBzResponse PushPaymentBillBz(PushPaymentBillBz request)
        {
            return Channel.PushPaymentBillBz(request);
        }
    }

    /// <summary>The request: one 付款单 (payment bill) head and its lines.</summary>
    [MessageContract(WrapperName = "PushPaymentBillBz", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushPaymentBillBz
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public PaymentBillHeader BzPaymentBillHeader;

        [MessageBodyMember(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlElement("BzPaymentBillBodys")]
        public PaymentBillBody[] BzPaymentBillBodys;
    }

    /// <summary>The answer.</summary>
    [MessageContract(WrapperName = "PushPaymentBillBzResponse", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushPaymentBillBzResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public BillReturn BzPaymentBillReturn;
    }

    /// <summary>The bill's head.</summary>
    [Serializable]
    public class PaymentBillHeader
    {
        public string corp { get; set; }
        public string docno { get; set; }
        public string filldate { get; set; }
        public string fromsys { get; set; }
        public string lrr { get; set; }
        public string totle { get; set; }
    }

    /// <summary>One line of the bill.</summary>
    [Serializable]
    public class PaymentBillBody
    {
        public string amount { get; set; }
        public string amountws { get; set; }
        public string area { get; set; }
        public string bankno { get; set; }
        public string cbzx { get; set; }
        public string clientname { get; set; }
        public string currency { get; set; }
        public string dept { get; set; }
        public string digest { get; set; }
        public string paytype { get; set; }
        public string project { get; set; }
        public string sfbz { get; set; }
        public string staffno { get; set; }
        public string subject { get; set; }
        public string taxrate { get; set; }
    }

    /// <summary>The ESB's answer: success "1" with the NC bill number in message, else the error in message.</summary>
    [Serializable]
    public class BillReturn
    {
        public string success { get; set; }
        public string message { get; set; }
    }
}

namespace WyglClass.PushReceivableBillService
{
    [ServiceContract(Namespace = "http://esb.nc.itf/", ConfigurationName = "PushReceivableBillService.PushReceivableBillBzServicePortType")]
    public interface PushReceivableBillBzServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        PushReceivableBillBzResponse PushReceivableBillBz(PushReceivableBillBz request);
    }

    public class PushReceivableBillBzServicePortTypeClient : ClientBase<PushReceivableBillBzServicePortType>, PushReceivableBillBzServicePortType
    {
        public PushReceivableBillBzServicePortTypeClient()
        {
        }

        public PushReceivableBillBzServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public PushReceivableBillBzServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public PushReceivableBillBzResponse PushReceivableBillBz(PushReceivableBillBz request)
        {
            return Channel.PushReceivableBillBz(request);
        }
    }

    /// <summary>The request: one 应收单 (receivable bill) head and its lines.</summary>
    [MessageContract(WrapperName = "PushReceivableBillBz", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushReceivableBillBz
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public ReceivableBillHeader BzReceivableBillHeader;

        [MessageBodyMember(Namespace = "", Order = 1)]
        [System.Xml.Serialization.XmlElement("BzReceivableBillBodys")]
        public ReceivableBillBody[] BzReceivableBillBodys;
    }

    /// <summary>The answer.</summary>
    [MessageContract(WrapperName = "PushReceivableBillBzResponse", WrapperNamespace = "http://esb.nc.itf/", IsWrapped = true)]
    public class PushReceivableBillBzResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public BillReturn BzReceivableReturn;
    }

    /// <summary>The bill's head.</summary>
    [Serializable]
    public class ReceivableBillHeader
    {
        public string billcode { get; set; }
        public string corp { get; set; }
        public string filldate { get; set; }
        public string fromsys { get; set; }
        public string totle { get; set; }
    }

    /// <summary>One line of the bill.</summary>
    [Serializable]
    public class ReceivableBillBody
    {
        public string amount { get; set; }
        public string amountws { get; set; }
        public string area { get; set; }
        public string clientname { get; set; }
        public string costtype { get; set; }
        public string jylb { get; set; }
        public string project { get; set; }
        public string sfbz { get; set; }
        public string taxrate { get; set; }
        public string zdy6 { get; set; }
    }

    /// <summary>The ESB's answer: success "1" with the NC bill number in message, else the error in message.</summary>
    [Serializable]
    public class BillReturn
    {
        public string success { get; set; }
        public string message { get; set; }
    }
}
