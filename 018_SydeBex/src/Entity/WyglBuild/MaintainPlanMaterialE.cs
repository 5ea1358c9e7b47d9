/*
 * Describes one material-requisition line on a repair work order: which order, which material, how
 * much was drawn and how much remains. The fields are independent stored values; nothing here
 * computes one from another.
 */
namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修领料单实体
    /// </summary>
    public class MaintainPlanMaterialE
    {

        private long _id;
        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Ties the line to its work order by ID; no check confirms that order exists.
        /// </summary>
        private long _maintainPlanID;
        /// <summary>
        /// 维修工单ID
        /// </summary>
        public long MaintainPlanID
        {
            get { return _maintainPlanID; }
            set { _maintainPlanID = value; }
        }

        private long _materialID;
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }
        private string _materialName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string MaterialName
        {
            get { return _materialName; }
            set { _materialName = value; }
        }

        /// <summary>
        /// Decimal keeps quantities such as 2.5 exact, with no binary rounding.
        /// </summary>
        private decimal _materialAmount;
        /// <summary>
        /// 材料领用数量
        /// </summary>
        public decimal MaterialAmount
        {
            get { return _materialAmount; }
            set { _materialAmount = value; }
        }

        /// <summary>
        /// The explicit zero matches decimal's default, and the balance is never recomputed from
        /// MaterialAmount; setting the amount to 3 leaves the balance at whatever was last
        /// assigned.
        /// </summary>
        private decimal _materialBalance = 0;
        /// <summary>
        /// 物料剩余
        /// </summary>
        public decimal MaterialBalance
        {
            get { return _materialBalance; }
            set { _materialBalance = value; }
        }


    }   // end class
}	// end namespace
