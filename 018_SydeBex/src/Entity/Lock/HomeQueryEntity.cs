namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// General home request holding login, password change, app certificate and key fields; each
    /// operation reads only the fields it needs.
    /// </summary>
    public class HomeQueryEntity : HomeQueryBase
    {
        /// <summary>
        /// 设备MAC地址
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// 主住户手机号
        /// </summary>
        public string MainMemberMobilePhone { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassWord { get; set; }

        /// <summary>
        /// 终端证书
        /// </summary>
        public string AppCertificate { get; set; }

        /// <summary>
        /// 终端公钥
        /// </summary>
        public string AppPublicKey { get; set; }

        /// <summary>
        /// 门卡编号
        /// </summary>
        public long TFCardID { get; set; }

        /// <summary>
        /// 是否绑定成员：0：否；1：是；
        /// </summary>
        public byte IsBindMember { get; set; }
    }
}
