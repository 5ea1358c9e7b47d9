namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 现场巡场 - 获取详情
    /// </summary>
    public class MaintainPlanE_GetIDDetail
    {

        /// <summary>
        /// Request to fetch one work order's detail by ID for the operating user.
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

        private long _chargeUserID;
        /// <summary>
        /// 操作用户ID 
        /// </summary>
        public long ChargeUserID
        {
            get { return _chargeUserID; }
            set { _chargeUserID = value; }
        }
    }
}
