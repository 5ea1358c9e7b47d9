namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Resident as returned to the app; IDType and Relation stay string codes, so compare them as
    /// text.
    /// </summary>
    public class HomeResultEntity
    {
        /// <summary>
        /// 住户编号
        /// </summary>
        public long MemberID { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 住户姓名
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// 住户证件类型:0:身份证;1:学生证;2:军官证
        /// </summary>
        public string IDType { get; set; }

        /// <summary>
        /// 住户证件号码
        /// </summary>
        public string IDNumber { get; set; }

        /// <summary>
        /// 性别：0：男；1：女；
        /// </summary>
        public byte Gender { get; set; }

        /// <summary>
        /// 住户地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 住户类型：0：业主；1：家庭成员；2：租客；
        /// </summary>
        public byte MemberType { get; set; }

        /// <summary>
        /// 与户主关系：0：本人；1：配偶；2：子女；3：父母；4：兄弟姐妹；8：租客；
        /// </summary>
        public string Relation { get; set; }

        /// <summary>
        /// 门禁卡权限下载：0：不可以；1：可以；
        /// </summary>
        public byte IsCanOpenDoorLock { get; set; }

    }
}
