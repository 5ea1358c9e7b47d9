namespace SydeBex.Entity.Lock
{
    /// <summary>
    /// Resident details for an edit; Relation is a string code, unlike Gender and
    /// IsCanOpenDoorLock, which are byte flags.
    /// </summary>
    public class HomeModifyEntity
    {
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 住户姓名
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// 住户证件类型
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
        /// 与户主关系：0：本人；1：配偶；2：子女；3：父母；4：兄弟姐妹；8：租客；
        /// </summary>
        public string Relation { get; set; }

        /// <summary>
        /// 门禁卡权限下载：0：不可以；1：可以；
        /// </summary>
        public byte IsCanOpenDoorLock { get; set; }
    }
}
