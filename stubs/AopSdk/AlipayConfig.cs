// Stands in for Aop.Api.AlipayConfig and IAopClient of the Alipay AopSdk.dll: the client settings and the call that posts a signed request to the gateway.
namespace Aop.Api
{
    public class AlipayConfig
    {
        public string ServerUrl { get; set; }

        public string AppId { get; set; }

        public string PrivateKey { get; set; }

        public string Format { get; set; }

        public string AlipayPublicKey { get; set; }

        public string Charset { get; set; }

        public string SignType { get; set; }
    }

    public interface IAopClient
    {
        T Execute<T>(IAopRequest<T> request) where T : AopResponse, new();
    }
}
