using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 月度计划明细
    /// </summary>
    public class PlanDetail
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get;set; }
        /// <summary>
        /// 关联运营计划工作日编号
        /// </summary>
        public int PlanID { get; set; }
        /// <summary>
        /// 运营工作编号
        /// </summary>
        public int? OrderID { get; set; }
        /// <summary>
        /// 运营计划月计划量
        /// </summary>
        public int? MonthPlan { get; set; }
        /// <summary>
        /// 运营计划周计划量
        /// </summary>
        public int? WeekPlan { get; set; }
        /// <summary>
        /// 运营计划工作成果(1-工作报告  2-提交附件)
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 价格、佣金、折扣等月度计划编号
        /// </summary>
        public int? MonthTotal { get; set; }
        /// <summary>
        /// 月度计划落实率
        /// </summary>
        public string FillRate { get; set; }
        /// <summary>
        /// 月度计划落实情况-未完成原因
        /// </summary>
        public string Reason { get; set; }
        /// <summary>
        /// 月度计划落实情况-后续补救措施
        /// </summary>
        public string FollowAction { get; set; }
        /// <summary>
        /// 月度计划落实情况-下一月初步计划
        /// </summary>
        public int? NextPlan { get; set; }
        /// <summary>
        /// 提交完成情况类型 1：限期完成 2：随时提交
        /// </summary>
        public string CompleteWay { get; set; }
        /// <summary>
        /// 1级验收时间
        /// </summary>
        public DateTime? FinishDate1 { get; set; }
        /// <summary>
        /// 2级验收时间
        /// </summary>
        public DateTime? FinishDate2 { get; set; }
    }
}
