using System;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 计划基本信息
    /// </summary>
    public class PlanDay
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public int PrecinctID { get; set; }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get; set; }
        /// <summary>
        /// 审核领导
        /// </summary>
        public int? Leader { get; set; }
        /// <summary>
        /// 审核领导姓名
        /// </summary>
        public string LeaderName { get; set; }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string Opinion { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime? AuditDate { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Sta { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public int? Call { get; set; }
        /// <summary>
        /// 计划量
        /// </summary>
        public int? CallPlan { get; set; }
        /// <summary>
        /// 实际量
        /// </summary>
        public int? CallDone { get; set; }
        /// <summary>
        /// 完成率
        /// </summary>
        public double? CallRate
        {
            get
            {
                // Yields null unless CallDone and CallPlan both have values and CallPlan is
                // non-zero, so an empty plan never divides by zero. Multiplying by 100d forces
                // floating division before rounding to two places: CallDone 7, CallPlan 9 gives
                // 77.78.
                return this.CallDone != null && this.CallPlan != null && this.CallPlan != 0
                            ? Math.Round((this.CallDone.Value * 100d) / this.CallPlan.Value, 2)
                            : (double?)null;
            }
        }
        /// <summary>
        /// 来访
        /// </summary>
        public int? Visit {
            get
            {
                // Lifted int? addition: if any of the eight new or old customer counts is null,
                // the whole visit total is null rather than a partial sum. Callers that want zero
                // for missing counts must fill them in before reading this.
                return this.NewCustomerSub + this.OldCustomerSub;
            }
        }
        /// <summary>
        /// A类新客
        /// </summary>
        public int? NewCustomerA {
            get;
            set;
        }
        /// <summary>
        /// B类新客
        /// </summary>
        public int? NewCustomerB {
            get;
            set;
        }
        /// <summary>
        /// C类新客
        /// </summary>
        public int? NewCustomerC {
            get;
            set;
        }
        /// <summary>
        /// D类新客
        /// </summary>
        public int? NewCustomerD {
            get;
            set;
        }
        /// <summary>
        /// 新客小计
        /// </summary>
        public int? NewCustomerSub
        {
            get
            {
                // Null if any of A to D is null, never a sum of only the filled grades. Example: A
                // 2, B 1, C 0, D 3 gives 6, but A 2, B null gives null.
                return this.NewCustomerA + this.NewCustomerB + this.NewCustomerC + this.NewCustomerD;
            }
        }
        /// <summary>
        /// A类老客
        /// </summary>
        public int? OldCustomerA {
            get;
            set;
        }
        /// <summary>
        /// B类老客
        /// </summary>
        public int? OldCustomerB {
            get;
            set;
        }
        /// <summary>
        /// C类老客
        /// </summary>
        public int? OldCustomerC {
            get;
            set;
        }
        /// <summary>
        /// D类老客
        /// </summary>
        public int? OldCustomerD {
            get;
            set;
        }
        /// <summary>
        /// 老客小计
        /// </summary>
        public int? OldCustomerSub {
            get
            {
                // Same rule as the new customer subtotal: one null grade makes the whole subtotal
                // null.
                return this.OldCustomerA + this.OldCustomerB + this.OldCustomerC + this.OldCustomerD;
            }
        }
        /// <summary>
        /// 接访计划
        /// </summary>
        public int? VisitPlan {
            get;
            set;
        }
        /// <summary>
        /// 接访实际
        /// </summary>
        public int? VisitDone {
            get;
            set;
        }
        /// <summary>
        /// 接访完成率
        /// </summary>
        public double? VisitRate {
            get
            {
                // Same guard as CallRate: null when either value is missing or VisitPlan is zero,
                // otherwise a percentage rounded to two places. VisitDone 3, VisitPlan 4 gives 75.
                return this.VisitDone != null && this.VisitPlan != null && this.VisitPlan != 0
                            ? Math.Round((this.VisitDone.Value * 100d) / this.VisitPlan.Value, 2)
                            : (double?)null;
            }
        }
        /// <summary>
        /// 到访量
        /// </summary>
        public int? CallOn {
            get
            {
                // Null whenever either CallOnNew or CallOnOld is null. This total is independent
                // of Visit, which is built from the graded customer subtotals instead.
                return this.CallOnNew + this.CallOnOld;
            }
        }
        /// <summary>
        /// 到访新客
        /// </summary>
        public int? CallOnNew {
            get;
            set;
        }
        /// <summary>
        /// 到访老客
        /// </summary>
        public int? CallOnOld {
            get;
            set;
        }
        /// <summary>
        /// 房号
        /// </summary>
        public string HouseNo {
            get;
            set;
        }
        /// <summary>
        /// 套数
        /// </summary>
        public int? HouseNum {
            get;
            set;
        }
        /// <summary>
        /// 预计销售金额
        /// </summary>
        public double? HouseAmount {
            get;
            set;
        }
        /// <summary>
        /// 预计回款进度
        /// </summary>
        public double? ContractDay { get; set; }
        /// <summary>
        /// 昨日完成回款日进度
        /// </summary>
        public double? ContractMonth { get; set; }
        /// <summary>
        /// 月回款完成率
        /// </summary>
        public double? ContractRate { get; set; }
        /// <summary>
        /// 预计回款进度
        /// </summary>
        public double? MoneyDay { get; set; }
        /// <summary>
        /// 昨日完成回款日进度
        /// </summary>
        public double? MoneyMonth { get; set; }
        /// <summary>
        /// 月回款完成率
        /// </summary>
        public double? MoneyRate { get; set; }
        /// <summary>
        /// 计划工作
        /// </summary>
        public string PlanResultJson { get; set; }
        /// <summary>
        /// 重要客户计划
        /// </summary>
        public string VIPCustomersJson { get; set; }
        /// <summary>
        /// 心得
        /// </summary>
        public string Gain { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// 下一工作日进度规划-电话量
        /// </summary>
        public int? NextCall { get; set; }
        /// <summary>
        /// 下一工作日进度规划-客户数
        /// </summary>
        public int? NextCustomer { get; set; }
        /// <summary>
        /// 下一工作日进度规划-逾期客户催访量
        /// </summary>
        public int? NextProtocol { get; set; }
        /// <summary>
        /// 下一工作日进度规划-签约量
        /// </summary>
        public int? NextContract { get; set; }
        /// <summary>
        /// 下一工作日进度规划-催收电话量
        /// </summary>
        public int? NextUrge { get; set; }
        /// <summary>
        /// 下一工作日客户容量
        /// </summary>
        public string NextCustomerJson { get; set; }
        /// <summary>
        /// 下一工作日接访量
        /// </summary>
        public string NextVisitJson { get; set; }
    }
}
