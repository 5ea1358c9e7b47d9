namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// One call to the points bank (积分银行): endpoint, app credentials, interface code and the
    /// request body. The mobile API receives it as JSON, and an order keeps it in ThirdTransData.
    /// </summary>
    public class ScoreBankAgentRequestEntity
    {
        /// <summary>请求Url</summary>
        public string Url { get; set; }

        /// <summary>appId</summary>
        public string Appid { get; set; }

        /// <summary>secret</summary>
        public string Secret { get; set; }

        /// <summary>接口编码</summary>
        public string ApiCode { get; set; }

        /// <summary>请求参数</summary>
        public string ReqData { get; set; }
    }
}
