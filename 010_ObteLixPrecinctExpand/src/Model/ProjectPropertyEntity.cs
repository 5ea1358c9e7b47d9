using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 项目-业态信息
    /// </summary>
    public class ProjectPropertyEntity : NSEntityBase
    {

        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID { get; set; }

        /// <summary>
        /// 物业类型
        /// </summary>
        public int PropertyType { get; set; }

        /// <summary>
        /// 物业类型
        /// </summary>
        public string PropertyTypeName { get; set; }

        /// <summary>
        /// 建筑面积
        /// </summary>
        public decimal BuildArea { get; set; }

        /// <summary>
        /// 物业服务费单价
        /// </summary>
        public decimal PropertyManageFee { get; set; }

        /// <summary>
        /// 是否有公共能耗费
        /// </summary>
        public bool HasPublicEnergyFee { get; set; }

        /// <summary>
        /// 公共能耗费类型
        /// </summary>
        public int PublicEnergyFeeType { get; set; }

        /// <summary>
        /// 公共能耗费
        /// </summary>
        public decimal PublicEnergyFee { get; set; }
    }
}
