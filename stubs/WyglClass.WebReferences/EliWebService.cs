// Stands in for the service reference "eliWebService" of WyglClass: the generated client of an
// e-invoice platform's web service (operation invEli, which issues an electronic invoice). Only the
// members WyglClass calls are here. The client is a WCF client like the generated one: it posts to
// the endpoint configured for "eliWebService.EliWebServicePortType" in the site's Web.config.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace WyglClass.eliWebService
{
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "eliWebService.EliWebServicePortType")]
    public interface EliWebServicePortType
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        ReturnElectronice invEli(ElectroniceInfo einfo);
    }

    public class EliWebServicePortTypeClient : ClientBase<EliWebServicePortType>, EliWebServicePortType
    {
        public EliWebServicePortTypeClient()
        {
        }

        public EliWebServicePortTypeClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public EliWebServicePortTypeClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public ReturnElectronice invEli(ElectroniceInfo einfo)
        {
            return Channel.invEli(einfo);
        }
    }

    /// <summary>The service's answer: "0000" in returnCode when the invoice was accepted.</summary>
    [Serializable]
    public class ReturnElectronice
    {
        public string returnCode { get; set; }
        public string returnMsg { get; set; }
        /// <summary>发票号码 of the issued invoice.</summary>
        public string FP_HM { get; set; }
        /// <summary>发票代码 of the issued invoice.</summary>
        public string FP_DM { get; set; }
        /// <summary>Address of the invoice's PDF.</summary>
        public string PDF_URL { get; set; }
    }

    /// <summary>One invoice to issue: seller, buyer, totals and lines.</summary>
    [Serializable]
    public class ElectroniceInfo
    {
        public string FPQQLSH { get; set; }
        public string DDH { get; set; }
        public string KP_NSRSBH { get; set; }
        public string KP_NSRMC { get; set; }
        public string NSRDZDAH { get; set; }
        public string SWJG_DM { get; set; }
        public string DKBZ { get; set; }
        public string KPXM { get; set; }
        public string XHF_NSRSBH { get; set; }
        public string XHF_MC { get; set; }
        public string XHF_DZ { get; set; }
        public string XHF_DH { get; set; }
        public string XHF_YHZH { get; set; }
        public string GHF_MC { get; set; }
        public string GHF_NSRSBH { get; set; }
        public string GHF_DZ { get; set; }
        public string GHF_SF { get; set; }
        public string GHF_GDDH { get; set; }
        public string GHF_SJ { get; set; }
        public string GHF_EMAIL { get; set; }
        public string GHFQYLX { get; set; }
        public string GHF_YHZH { get; set; }
        public string HY_DM { get; set; }
        public string HY_MC { get; set; }
        public string KPR { get; set; }
        public string SKR { get; set; }
        public string FHR { get; set; }
        public string KPLX { get; set; }
        public string YFP_DM { get; set; }
        public string YFP_HM { get; set; }
        public string TSCHBZ { get; set; }
        public string CZDM { get; set; }
        public string CHYY { get; set; }
        public double KPHJJE { get; set; }
        public double HJBHSJE { get; set; }
        public double HJSE { get; set; }
        public string BMB_BBH { get; set; }
        public string BZ { get; set; }
        public ElectroniceDetail[] details { get; set; }
    }

    /// <summary>One line of an invoice.</summary>
    [Serializable]
    public class ElectroniceDetail
    {
        public string XMMC { get; set; }
        public string DW { get; set; }
        public string GGXH { get; set; }
        public double XMSL { get; set; }
        public string HSBZ { get; set; }
        public double XMDJ { get; set; }
        public string XMBM { get; set; }
        public string SPBM { get; set; }
        public string ZXBM { get; set; }
        public string YHZCBS { get; set; }
        public string LSLBS { get; set; }
        public string ZZSTSGL { get; set; }
        public double XMJE { get; set; }
        public string SL { get; set; }
        public double SE { get; set; }
    }
}
