namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 操作记录 - 操作 - 材料领用 - 保存
    /// </summary>
    public class MaintainPlanMaterialE_Save
    {

        /// <summary>
        /// Save-side counterpart of MaintainPlanMaterialE without the material name; here the
        /// balance is not initialised, though a decimal field still defaults to zero.
        /// </summary>
        private long _id;
        /// <summary>
        /// 编号
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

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

        /// <summary>
        /// Quantity taken for this work order; decimal keeps fractional amounts exact.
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

        private decimal _materialBalance;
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
