namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// CustomerID and HouseID are ints here, while other entities use long IDs, so a value above
    /// 2147483647 will not fit.
    /// </summary>
    public class CustomerInfo_QW_Req
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// 外部用户ID
        /// </summary>
        public string ExternalUserID { get; set; }

        /// <summary>
        /// 公共多客ID
        /// </summary>
        public string UnionID { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        public int HouseID { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 通讯地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 民族
        /// </summary>
        public string Nation { get; set; }

        /// <summary>
        /// 籍贯
        /// </summary>
        public string NativePlace { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public string BirthDate { get; set; }

        /// <summary>
        /// 国籍
        /// </summary>
        public string Nationality { get; set; }

        /// <summary>
        /// 客户等级
        /// </summary>
        public string CustomerLevel { get; set; }

        /// <summary>
        /// 婚姻状况
        /// </summary>
        public string MaritalStatus { get; set; }

        /// <summary>
        /// 教育程度
        /// </summary>
        public string Education { get; set; }

        /// <summary>
        /// 行业
        /// </summary>
        public string Industry { get; set; }

        /// <summary>
        /// 紧急联系人
        /// </summary>
        public string EmergencyContact { get; set; }

        /// <summary>
        /// 紧急联系人手机号
        /// </summary>
        public string EmergencyContactNumber { get; set; }

        /// <summary>
        /// 是否使用数据库存储
        /// </summary>
        public int UsingDBAccess { get; set; }

        /// <summary>
        /// 数据库ID
        /// </summary>
        public string DBID { get; set; }
    }
}
