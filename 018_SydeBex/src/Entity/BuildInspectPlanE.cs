using System;

namespace SydeBex.Entity
{
    /// <summary>
    /// 楼宇巡检计划
    /// </summary>
    public class BuildInspectPlanE
    {
        /// <summary>
        /// 巡查计划ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 楼宇
        /// </summary>
        public long BuildID { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 楼宇状态:1在用,2闲置,3停用
        /// </summary>
        public int BuildStatus { get; set; }
        /// <summary>
        /// 计划状态:1待巡查,2部分完成,3全部完成
        /// </summary>
        public int PlanStatus { get; set; }
        /// <summary>
        /// 巡查周期ID
        /// </summary>
        public int CycleTypeID { get; set; }
        /// <summary>
        /// 巡查周期名称
        /// </summary>
        public string CycleName { get; set; }
        /// <summary>
        /// 巡查项数量
        /// </summary>
        public int CheckItemCount { get; set; }
        /// <summary>
        /// 已巡查项数量
        /// </summary>
        public int CompleteCount { get; set; }
        /// <summary>
        /// 巡查完成率 = 已巡查项 / 巡查项 * 100
        /// </summary>
        public decimal CompleteRate { get; set; }
        /// <summary>
        /// 巡查开始时间
        /// </summary>
        public DateTime OpStartTime { get; set; }
        /// <summary>
        /// 巡查完成时间
        /// </summary>
        public DateTime OpEndTime { get; set; }
        /// <summary>
        /// 巡查人员ID
        /// </summary>
        public long OpUserID { get; set; }
        /// <summary>
        /// 创建用户ID
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 更新用户ID
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 组团ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 对象类型:0000巡查,EEE1异常工单
        /// </summary>
        private string _OperationType;
        /// <summary>
        /// Reading this property never yields null or an empty string. A missing value is reported
        /// as "0000", so callers and anything that serializes the entity see that type by default.
        /// </summary>
        public string OperationType
        {
            get
            {
                // The default is written back into the backing field, so the first read changes
                // the stored state. After that the field holds "0000" even if nothing was ever
                // assigned.
                if (string.IsNullOrEmpty(_OperationType))
                { _OperationType = "0000"; }
                // Any non-empty value is returned unchanged, including codes other than the two
                // listed above, since no validation happens here.
                return _OperationType;
            }
            // The setter accepts null or an empty string without complaint, but the next read
            // turns it into "0000". Assigning an empty value therefore cannot clear the type.
            set
            { _OperationType = value; }
        }
        public int ItemKind { get; set; }
        /// <summary>
        /// 巡查BUG数量
        /// </summary>
        public int BugCount { get; set; }
        /// <summary>
        /// BUG处理日期
        /// </summary>
        public DateTime BugDealDate { get; set; }
        /// <summary>
        /// BUG处理人ID
        /// </summary>
        public long BugDealUserID { get; set; }
        /// <summary>
        /// BUG处理备注
        /// </summary>
        public string BugDealRemark { get; set; }
        /// <summary>
        /// BUG处理完成1已完成，0未完成
        /// </summary>
        public int BugDealIsDone { get; set; }
        /// <summary>
        /// 未完成1已处理，0未处理
        /// </summary>
        public int UnCompIsDone { get; set; }
        /// <summary>
        /// 未完成备注
        /// </summary>
        public string UnCompRemark { get; set; }
        /// <summary>
        /// 未完成操作人
        /// </summary>
        public long UnCompOpUserID { get; set; }
        /// <summary>
        /// 未完成操作时间
        /// </summary>
        public global::System.DateTime UnCompOpDate { get; set; }
        /// <summary>
        /// 巡查计划ID
        /// </summary>
        public long ScheduleID { get; set; }
        /// <summary>
        /// 超时间隔时间
        /// </summary>
        public int CycErrSpan { get; set; }
        /// <summary>
        /// 超时天数
        /// </summary>
        public int CycErrDays { get; set; }
        /// <summary>
        /// 超时开始日期
        /// </summary>
        public global::System.DateTime CycErrBeginDate { get; set; }
        /// <summary>
        /// 超时结束日期
        /// </summary>
        public global::System.DateTime CycErrEndDate { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public long TaskID { get; set; }
        /// <summary>
        /// 用时（Seconds）
        /// </summary>
        public int Seconds { get; set; }
        /// <summary>
        /// 所属科室
        /// </summary>
        public long ClassID { get; set; }
        /// <summary>
        /// 楼宇名称
        /// </summary>
        public string BuildName { get; set; }
        /// <summary>
        /// 楼宇编码
        /// </summary>
        public string BuildCode { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 巡检点序
        /// </summary>
        public int PlanIndex { get; set; }
        /// <summary>
        /// 父级ID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// 偏移Begin
        /// </summary>
        public string DeviationBegin { get; set; }
        /// <summary>
        /// 偏移End
        /// </summary>
        public string DeviationEnd { get; set; }
        /// <summary>
        /// 间隔时间
        /// </summary>
        public int Interval { get; set; }
    }
}
