using System;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 客户联系人实体类
    /// </summary>
    public class CustomerContactEntity
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string ContactName { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int ContactSex { get; set; }
        /// <summary>
        /// 职务
        /// </summary>
        public string HeadShip { get; set; }
        /// <summary>
        /// 联系类型
        /// </summary>
        public int ContactType { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string PhoneNumber { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string MobilePhoneNumber { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// 创建人ID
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
        /// 性别名称
        /// </summary>
        public string ContactSexName { get; set; }
        /// <summary>
        /// 联系类型名称
        /// </summary>
        public string ContactTypeName { get; set; }
    }
}
