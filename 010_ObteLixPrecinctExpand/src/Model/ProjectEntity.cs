using System.Collections.Generic;
using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public class ProjectEntity : NSEntityBase
    {
        /// <summary>
        /// Backing field for CustomerInfo; the accessors add no logic, so it stays null until
        /// assigned.
        /// </summary>
        CustomerEntity _customerInfo;
        /// <summary>
        /// 关联客户
        /// </summary>
        public CustomerEntity CustomerInfo
        {
            // Returns the stored reference as-is, so callers share and can mutate the same
            // CustomerEntity.
            get { return _customerInfo; }
            // Accepts null without checks; consumers of CustomerInfo must handle an unset
            // customer.
            set { _customerInfo = value; }

        }
        /// <summary>
        /// 项目负责人
        /// </summary>
        public long OwnerMemberID { get; set; }

        /// <summary>
        /// 项目负责人姓名
        /// </summary>
        public string OwnerMemberName { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 所属省份
        /// </summary>
        public long ProvinceID { get; set; }

        /// <summary>
        /// 所属城市
        /// </summary>
        public long CityID { get; set; }

        /// <summary>
        /// 所属区县
        /// </summary>
        public long DistrictID { get; set; }

        /// <summary>
        /// 项目占地面积（万平方米）
        /// </summary>
        public decimal ProjectArea { get; set; }

        /// <summary>
        /// 物业类型
        /// </summary>
        public int PropertyType { get; set; }

        /// <summary>
        /// 物业类型
        /// </summary>
        public string PropertyTypeName { get; set; }

        /// <summary>
        /// 项目地址
        /// </summary>
        public string ProjectAddress { get; set; }

        /// <summary>
        /// 物业服务费单价
        /// </summary>
        public decimal PropertyManageFee { get; set; }

        /// <summary>
        /// 计费面积总和
        /// </summary>
        public decimal ChargeArea { get; set; }

        /// <summary>
        /// 总户数
        /// </summary>
        public int HouseCount { get; set; }

        /// <summary>
        /// 销售均价
        /// </summary>
        public decimal SalesAvgPrice { get; set; }

        /// <summary>
        /// 项目业态列表
        /// </summary>
        public List<ProjectPropertyEntity> ProjectPropertyList { get; set; }

        /// <summary>
        /// 项目进度
        /// </summary>
        public string ProjectProgress { get; set; }

        /// <summary>
        /// 封面图片
        /// </summary>
        public long ProjectImgFileID { get; set; }

        /// <summary>
        /// 拓展阶段
        /// </summary>
        public int ExpandPeriod { get; set; }

        /// <summary>
        /// 阶段记录表
        /// </summary>
        public List<ReriodRecordEntity> ReriodRecordList { get; set; }
    }
}
