using SydeBex.Entity.SalePrompt;
using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// [项目经济完成合同（实收入）检查]
    /// </summary>
    public class ResultProjectReportEntity
    {
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal ChargeSum { get; set; }

        /// <summary>
        /// 已缴纳金额
        /// </summary>
        public decimal PaidChargeSum { get; set; }

        /// <summary>
        /// 未缴纳金额
        /// </summary>
        public decimal UnPaidChargeSum { get; set; }

        /// <summary>
        /// 本年完成比例
        /// </summary>
        public decimal YearRate { get; set; }

        /// <summary>
        /// 本季度完成比例
        /// </summary>
        public decimal QuarterRate { get; set; }

        /// <summary>
        /// 本月完成比例
        /// </summary>
        public decimal MonthRate { get; set; }

        /// <summary>
        /// 去年同期完成比例
        /// </summary>
        public decimal LastYearRate { get; set; }

        /// <summary>
        /// 上季度完成比例
        /// </summary>
        public decimal LastQuarterRate { get; set; }

        /// <summary>
        /// 上月完成比例
        /// </summary>
        public decimal LastMonthRate { get; set; }

        /// <summary>
        /// 人员完成情况
        /// </summary>
        public List<UserPaidEntity> UserPaid { get; set; }

    }

    /// <summary>
    /// One entry per staff member in ResultProjectReportEntity.UserPaid. It carries no user ID, so
    /// entries can be told apart only by UserName, and two staff with the same name cannot be
    /// separated. Nothing here ties the sum of these PaidChargeSum values to the report-level
    /// PaidChargeSum, so callers must not assume they add up.
    /// </summary>
    public class UserPaidEntity
    {
        /// <summary>
        /// 已缴纳金额
        /// </summary>
        public decimal PaidChargeSum { get; set; }

        /// <summary>
        /// 人员姓名
        /// </summary>
        public string UserName { get; set; }
    }
}
