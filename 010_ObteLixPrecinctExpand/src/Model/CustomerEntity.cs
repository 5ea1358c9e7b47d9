using System;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 客户实体类
    /// </summary>
    public class CustomerEntity
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 客户类型
        /// </summary>
        public int CustomerType { get; set; }
        /// <summary>
        /// 所属集团客户ID
        /// </summary>
        public long GroupCustomerID { get; set; }
        /// <summary>
        /// 客户简称
        /// </summary>
        public string CustomerSimpleName { get; set; }
        /// <summary>
        /// 注册资金
        /// </summary>
        public decimal RegisteFund { get; set; }
        /// <summary>
        /// 企业法人
        /// </summary>
        public string CorporationDelegate { get; set; }
        /// <summary>
        /// 所在省份ID
        /// </summary>
        public long ProvinceID { get; set; }
        /// <summary>
        /// 所在市区ID
        /// </summary>
        public long CityID { get; set; }
        /// <summary>
        /// 所在区域ID
        /// </summary>
        public long DistrictID { get; set; }
        /// <summary>
        /// 单位地址
        /// </summary>
        public string UnitAddress { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否集团客户：0-否；1-是.
        /// </summary>
        public int IsGroup { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// 添加人ID
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }
        /// <summary>
        /// 更新人ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 客户类型名称
        /// </summary>
        public string CustomerTypeName { get; set; }
        /// <summary>
        /// 所属集团客户名称
        /// </summary>
        public string GroupCustomerName { get; set; }
    }
}
