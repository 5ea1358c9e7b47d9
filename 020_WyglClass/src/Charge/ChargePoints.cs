using System;
using System.IO;
using System.Text;
using COSystemLib.Ado;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace WyglClass.Charge
{
    /// <summary>
    /// 会员积分：the VIP points platform at the points-calculation address (system parameter
    /// 3035151086), asked in the member interface's way (?Method=...&amp;...), and the RSA2 signing
    /// the payment interfaces use.
    /// </summary>
    public class ChargePoints
    {
        private string PointCalUrl = PublicFuction.CNullToStr(new SystemParamValue().getParamValue("3035151086", "1"));//积分计算URL

        /// <summary>
        /// 根据手机号获取会员编号
        /// </summary>
        public string GetVipCode(string mobile)
        {
            JObject jo = Request("GetVipCode", "Mobile=" + Uri.EscapeDataString(PublicFuction.CNullToStr(mobile)));
            return jo == null ? "" : PublicFuction.CNullToStr(jo.SelectToken("VipCode"));
        }

        /// <summary>
        /// 撤销缴费所得积分
        /// </summary>
        public void AddVipPointsCancel(string BatchID, string VipCode, long RowID, decimal ChargePaid)
        {
            Request("AddVipPointsCancel", PointsQuery(BatchID, VipCode, RowID, ChargePaid));
        }

        /// <summary>
        /// 撤销缴费所用积分
        /// </summary>
        public void UseVipPointsCancel(string BatchID, string VipCode, long RowID, decimal ChargePaid)
        {
            Request("UseVipPointsCancel", PointsQuery(BatchID, VipCode, RowID, ChargePaid));
        }

        private static string PointsQuery(string BatchID, string VipCode, long RowID, decimal ChargePaid)
        {
            return "BatchID=" + Uri.EscapeDataString(PublicFuction.CNullToStr(BatchID)) + "&VipCode=" + Uri.EscapeDataString(PublicFuction.CNullToStr(VipCode))
                + "&RowID=" + RowID + "&ChargePaid=" + ChargePaid.ToString("0.00");
        }

        /// <summary>
        /// Sends one request; the answer is logged and returned as JSON (null when the address is
        /// not set or the answer is no JSON object).
        /// </summary>
        private JObject Request(string method, string query)
        {
            if (PointCalUrl == "")
            {
                return null;
            }
            string requestUrl = PointCalUrl + "?Method=" + method + "&" + query;
            new SystemOperationLog().add("会员积分接口请求：" + requestUrl);
            string result = DoHttpPost.DoPostUrlencoded("", requestUrl);
            new SystemOperationLog().add("会员积分接口返回：" + result);
            try
            {
                return JObject.Parse(result);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// SHA256withRSA (RSA2) signature of data, Base64. privateKey is the PKCS#8 private key in
        /// Base64 or PEM, or the path of a file holding it.
        /// </summary>
        public static string SHA256withRSA2(string data, string privateKey)
        {
            string key = File.Exists(privateKey) ? File.ReadAllText(privateKey) : privateKey;
            key = key.Replace("-----BEGIN PRIVATE KEY-----", "").Replace("-----END PRIVATE KEY-----", "")
                     .Replace("\r", "").Replace("\n", "").Trim();
            AsymmetricKeyParameter keyParameter = PrivateKeyFactory.CreateKey(Convert.FromBase64String(key));
            ISigner signer = SignerUtilities.GetSigner("SHA256withRSA");
            signer.Init(true, keyParameter);
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            signer.BlockUpdate(bytes, 0, bytes.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }
    }
}
