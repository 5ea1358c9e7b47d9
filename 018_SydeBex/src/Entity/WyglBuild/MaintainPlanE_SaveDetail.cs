using System;


namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 现场巡场 - 操作记录 - 操作 - 保存
    /// </summary>
    public class MaintainPlanE_SaveDetail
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

        private long _chargeUserID;
        /// <summary>
        /// 操作用户ID ，建议用server上的员工ID
        /// </summary>
        public long ChargeUserID
        {
            get { return _chargeUserID; }
            set { _chargeUserID = value; }
        }

        /// <summary>
        /// Selects which section is saved: 1 basic info, 2 finished work, 3 item content, 4
        /// material use, 5 customer follow-up.
        /// </summary>
        private int _type;
        /// <summary>
        /// 1 维修基本信息  2 完成工作 3 维修项目内容 4 材料领用 5 客户回访
        /// </summary>
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// A DateTime field defaults to DateTime.MinValue when not set.
        /// </summary>
        private DateTime _maintainBeginDate;
        /// <summary>
        /// 维修开始时间
        /// </summary>
        public DateTime MaintainBeginDate
        {
            get { return _maintainBeginDate; }
            set { _maintainBeginDate = value; }
        }

    }   // end class
}	// end namespace
