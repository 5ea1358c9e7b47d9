namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 节点工作配置
    /// </summary>
    public class NodeWorkConfig
    {
        /// <summary>
        /// 节点工作名称
        /// </summary>
        public string NodeWorkName { get; set; }

        /// <summary>
        /// 拓展阶段ID
        /// </summary>
        public int ExpandPeriodID { get; set; }

        /// <summary>
        /// 是否提前N天提醒
        /// </summary>
        public int IsNeedRemind { get; set; }

        /// <summary>
        /// 提醒天数
        /// </summary>
        public int RemindDayCount { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID { get; set; }
    }
}
