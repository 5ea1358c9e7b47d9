using System;


namespace SydeBex.Entity.WyglBuild
{
    /// <summary>
    /// 维修工单 - 现场巡场回访 -  获取回访ID
    /// </summary>
    public class MaintainPlanReCheckE_GetIDList
    {

        /// <summary>
        /// Filter for looking up follow-up visit IDs by visiting staff member and visit date.
        /// </summary>
        private long _reCheckUserID;
        /// <summary>
        /// 回访人员
        /// </summary>
        public long ReCheckUserID
        {
            get { return _reCheckUserID; }
            set { _reCheckUserID = value; }
        }

        /// <summary>
        /// A DateTime field defaults to DateTime.MinValue when not set.
        /// </summary>
        private DateTime _reCheckTime;
        /// <summary>
        /// 回访日期
        /// </summary>
        public DateTime ReCheckTime
        {
            get { return _reCheckTime; }
            set { _reCheckTime = value; }
        }


    }   // end class
}	// end namespace
