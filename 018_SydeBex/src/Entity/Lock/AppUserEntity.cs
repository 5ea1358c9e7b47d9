namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// App user result that adds the registered public key and certificate to the resident fields;
    /// RegisterDate is kept as a string.
    /// </summary>
    public class AppUserEntity : HomeResultEntity
    {
        /// <summary>
        /// 终端公钥
        /// </summary>
        public string AppPublicKey { get; set; }

        /// <summary>
        /// 注册时间
        /// </summary>
        public string RegisterDate { get; set; }

        /// <summary>
        /// 终端证书
        /// </summary>
        public string AppCertificate { get; set; }
    }
}
