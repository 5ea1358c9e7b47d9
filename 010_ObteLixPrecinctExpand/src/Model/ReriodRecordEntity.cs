using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 阶段记录表
    /// </summary>
    public class ReriodRecordEntity : NSEntityBase
    {
        /// <summary>
        /// 拓展线索ID
        /// </summary>
        public long ExpandClueID { get; set; }

        /// <summary>
        /// 拓展阶段ID
        /// </summary>
        public int ExpandPeriodID { get; set; }

        /// <summary>
        /// 拓展阶段名称
        /// </summary>
        public string ExpandPeriodName { get; set; }

        /// <summary>
        /// 节点工作配置ID
        /// </summary>
        public int NodeWorkConfigID { get; set; }

        /// <summary>
        /// 节点工作配置名称
        /// </summary>
        public string NodeWorkName { get; set; }

        /// <summary>
        /// 本阶段记录
        /// </summary>
        public string PeriodRecord { get; set; }

        /// <summary>
        /// 下一阶段选择
        /// </summary>
        public string NextPeriod { get; set; }

        /// <summary>
        /// 升级建议
        /// </summary>
        public string Upgrade { get; set; }
    }
}
