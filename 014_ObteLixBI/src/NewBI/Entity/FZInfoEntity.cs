using System;

namespace ObteLix.BI.NewBI.Entity
{
    /// <summary>
    /// 发展指标
    /// </summary>
    public class FZInfoEntity
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 公司id
        /// </summary>
        public int DepartmentID { get; set; }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string DepartmentName { get; set; }
        /// <summary>
        /// 所属集团
        /// </summary>
        public string DepartmentName1 { get; set; }
        /// <summary>
        /// 项目id
        /// </summary>
        public int ItemId { get; set; }
        /// <summary>
        /// 省公司id
        /// </summary>
        public int ProvincialDepartmentId { get; set; }
        
        /// <summary>
        /// 在管面积
        /// </summary>
        public decimal ServiceArea { get; set; }
        /// <summary>
        /// 权益管理面积
        /// </summary>
        public decimal AssumeControlArea { get; set; }
        /// <summary>
        /// 物业顾问面积
        /// </summary>
        public decimal ConsultingArea { get; set; }
        /// <summary>
        /// 代管面积
        /// </summary>
        public decimal HostingArea { get; set; }
        /// <summary>
        /// 总管理面积
        /// </summary>
        public decimal TotalArea { get; set; }
        /// <summary>
        /// 业态类型
        /// </summary>
        public string BusinessSystemsTypeName { get; set; }
        /// <summary>
        /// 项目数
        /// </summary>
        public int ProjectCount { get; set; }
        /// <summary>
        /// 房屋数
        /// </summary>
        public int HouseCount { get; set; }
        /// <summary>
        /// 交付面积
        /// </summary>
        public decimal DeliveryArea { get; set; }
        /// <summary>
        /// 汇总日期
        /// </summary>
        public DateTime SummaryDate { get; set; }
        /// <summary>
        /// 汇总月份
        /// </summary>
        public DateTime? SummaryMonthDate { get; set; }
        /// <summary>
        /// 是否有楼栋
        /// </summary>
        public int HasBuiding { get; set; }
        /// <summary>
        /// 发展指标区域类型;0:门牌内，1:全国，2:区域，3:省公司，4:城市公司
        /// </summary>
        public int FZIndexAreaType { get; set; }
        /// <summary>
        /// 单指标数
        /// </summary>
        public int IndexNumber { get; set; }

        /// <summary>
        /// Not set by any query in FZIndexDao; stays null on every entity built there.
        /// </summary>
        public string ProjectCompany { get; set; }
    }
}
