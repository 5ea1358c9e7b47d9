using System;
using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 拓展线索节点工作
    /// </summary>
    public class ExpandClueNodeWork : NSEntityBase
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID { get; set; }

        /// <summary>
        /// 项目信息
        /// </summary>
        public ProjectEntity ProjectInfo { get; set; }

        /// <summary>
        /// 拓展线索信息
        /// </summary>
        public ExpandClueEntity ExpandClue { get; set; }

        /// <summary>
        /// 拓展线索ID
        /// </summary>
        public long ExpandClueID { get; set; }

        /// <summary>
        /// 节点工作配置ID
        /// </summary>
        public long NodeWorkConfigID { get; set; }

        /// <summary>
        /// 节点工作名称
        /// </summary>
        public string NodeWorkName { get; set; }

        /// <summary>
        /// 接收日期
        /// </summary>
        public DateTime ReceiveDateTime { get; set; }

        /// <summary>
        /// 预计完成日期
        /// </summary>
        public DateTime PreFinishDateTime { get; set; }

        /// <summary>
        /// 完成日期
        /// </summary>
        public DateTime FinishDateTime { get; set; }

        /// <summary>
        /// 是否需要审核（1:不需要 2:需要 3:无需审核）
        /// </summary>
        public int IsNeedCheck { get; set; }

        /// <summary>
        /// 是否需要处理（1:不需要 2:需要 3:无需处理）
        /// </summary>
        public int IsNeedDeal { get; set; }

        /// <summary>
        /// 是否已处理（1:未处理 2:已处理 3:无需处理）
        /// </summary>
        public int IsDealed { get; set; }

        /// <summary>
        /// 审核人员ID
        /// </summary>
        public long CheckUserID { get; set; }

        /// <summary>
        /// 审核结果（0:未审核 1:审核未通过 2:审核通过）
        /// </summary>
        public int CheckResult { get; set; }

        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime CheckDateTime { get; set; }

        /// <summary>
        /// 审核备注
        /// </summary>
        public string CheckRemark { get; set; }

        /// <summary>
        /// 下一节点ID
        /// </summary>
        public long NextNodeWorkID { get; set; }

        /// <summary>
        /// 拓展阶段ID
        /// </summary>
        public int ExpandPeriodID { get; set; }

        /// <summary>
        /// 拓展阶段名称
        /// </summary>
        public string ExpandPeriodName { get; set; }

        /// <summary>
        /// 提交人员ID
        /// </summary>
        public long SubmitUserID { get; set; }

        /// <summary>
        /// 审核人员名称
        /// </summary>
        public string CheckUserName { get; set; }

        /// <summary>
        /// 提交人员名称
        /// </summary>
        public string SubmitUserName { get; set; }

        /// <summary>
        /// 处理中
        /// </summary>
        public bool IsProcess { get; set; }

        /// <summary>
        /// 审核人员ID
        /// </summary>
        public long AuditUserID { get; set; }

        /// <summary>
        /// 审核人名字
        /// </summary>
        public string AuditUserName { get; set; }
    }
}
