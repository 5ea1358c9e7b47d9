namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// Signature bundle for the messenger client. The timestamp and noncestr are the inputs the
    /// Signature was built from, so they must be returned unchanged with it.
    /// </summary>
    public class QWSignatureE
    {
        /// <summary>
        /// 签名
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// 生成签名的时间戳
        /// </summary>
        public int timestamp { get; set; }
        /// <summary>
        /// 生成签名的随机串
        /// </summary>
        public string noncestr { get; set; }
        /// <summary>
        /// 企业ID
        /// </summary>
        public string corpID { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public int expireTime { get; set; }
    }
}
