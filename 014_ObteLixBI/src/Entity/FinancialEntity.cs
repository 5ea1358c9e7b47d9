/*
 * Financial report row for one area and date. It holds monthly and yearly budget and actual
 * figures, property-fee and cost figures, operating income, wage spending and headcount. Six
 * ratios are derived on each read: budget completion, property-fee completion, cost deviation, and
 * income, cost and wages per employee. Each returns 0 when its denominator is zero and otherwise
 * returns the raw, unrounded quotient, so the rates are fractions, not percentages. The monthly
 * PreAmount and RealAmount feed none of the derived values.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.BI.Entity
{
    /// <summary>
    /// 财务管理报表实体类
    /// </summary>
    public class FinancialEntity : NSEntityBase
    {
        /// <summary>
        /// 片区ID
        /// </summary>
        private string departmentID;

        public string DepartmentID
        {
            get { return departmentID; }
            set { departmentID = value; }
        }
        /// <summary>
        /// 年份
        /// </summary>
        private DateTime year;

        public DateTime Year
        {
            get { return year; }
            set { year = value; }
        }
        /// <summary>
        /// 统计日期
        /// </summary>
        private DateTime summaryDate;

        public DateTime SummaryDate
        {
            get { return summaryDate; }
            set { summaryDate = value; }
        }
        /// <summary>
        /// 时间字符
        /// </summary>
        private DateTime pK_DateTime;

        /// <summary>
        /// A DateTime kept apart from SummaryDate and Year; none of the derived values read it.
        /// </summary>
        public DateTime PK_DateTime
        {
            get { return pK_DateTime; }
            set { pK_DateTime = value; }
        }
        /// <summary>
        /// 指标类型
        /// </summary>
        private string indexType;

        public string IndexType
        {
            get { return indexType; }
            set { indexType = value; }
        }
        /// <summary>
        /// 科目代码
        /// </summary>
        private string subjectCode;

        public string SubjectCode
        {
            get { return subjectCode; }
            set { subjectCode = value; }
        }
        /// <summary>
        /// 科目名称
        /// </summary>
        private string subjectName;

        public string SubjectName
        {
            get { return subjectName; }
            set { subjectName = value; }
        }
        /// <summary>
        /// 本月计划成本
        /// </summary>
        private decimal preAmount;

        public decimal PreAmount
        {
            get { return preAmount; }
            set { preAmount = value; }
        }
        /// <summary>
        /// 本月实际
        /// </summary>
        private decimal realAmount;

        public decimal RealAmount
        {
            get { return realAmount; }
            set { realAmount = value; }
        }
        /// <summary>
        /// 本年预算
        /// </summary>
        private decimal totalPre;

        public decimal TotalPre
        {
            get { return totalPre; }
            set { totalPre = value; }
        }
        /// <summary>
        /// 本年实际支出
        /// </summary>
        private decimal totalReal;

        public decimal TotalReal
        {
            get { return totalReal; }
            set { totalReal = value; }
        }
        /// <summary>
        /// 预算完成率
        /// </summary>
        public decimal BudgetCompletionRates
        {
            get {
                // A zero budget reports 0, even if money was spent.
                if (TotalPre == 0)
                {
                    return 0;
                }
                // The fraction of the yearly budget used: 800 spent of 1000 gives 0.8, and
                // overspending gives a value above 1.
                return TotalReal / TotalPre; 
            }
        }
        /// <summary>
        /// 物业管理费实际
        /// </summary>
        private decimal propertyCostsReal;

        public decimal PropertyCostsReal
        {
            get { return propertyCostsReal; }
            set { propertyCostsReal = value; }
        }
        /// <summary>
        /// 物业管理费预算
        /// </summary>
        private decimal propertyCostsPre;

        public decimal PropertyCostsPre
        {
            get { return propertyCostsPre; }
            set { propertyCostsPre = value; }
        }
        /// <summary>
        /// 物业管理费完成率
        /// </summary>
        public decimal PropertyCompletionRates
        {
            get {
                if (PropertyCostsPre == 0)
                {
                    return 0;
                }
                // Same shape as the budget rate: 450 received against 500 planned gives 0.9.
                return PropertyCostsReal / PropertyCostsPre;
            }
        }
        /// <summary>
        /// 成本费用实际
        /// </summary>
        private decimal costsReal;

        public decimal CostsReal
        {
            get { return costsReal; }
            set { costsReal = value; }
        }
        /// <summary>
        /// 成本费用预算
        /// </summary>
        private decimal costsPre;

        public decimal CostsPre
        {
            get { return costsPre; }
            set { costsPre = value; }
        }
        /// <summary>
        /// 成本偏差率
        /// </summary>
        public decimal DeviationRate
        {
            get {
                if (CostsPre == 0)
                {
                    return 0;
                }
                // Signed relative overrun: an actual 110 against 100 planned gives 0.1, and an
                // actual 90 gives -0.1.
                return (CostsReal - CostsPre) / CostsPre; 
            }
        }
        /// <summary>
        /// 营业收入
        /// </summary>
        private decimal operatingIncomeReal;

        public decimal OperatingIncomeReal
        {
            get { return operatingIncomeReal; }
            set { operatingIncomeReal = value; }
        }
        /// <summary>
        /// 人均营收能力
        /// </summary>
        public decimal AvgOperatingIncomeReal
        {
            get {
                // The three per-employee figures share this zero-headcount guard and all divide by
                // TotalEmployees. It is a decimal, so no integer truncation occurs.
                if (TotalEmployees == 0)
                {
                    return 0;
                }
                // For example, income of 500000 over 20 employees gives 25000.
                return OperatingIncomeReal / TotalEmployees; 
            }
        }
        /// <summary>
        /// 人均成本费用
        /// </summary>
        public decimal AvgCostsReal
        {
            get {
                if (TotalEmployees == 0)
                {
                    return 0;
                }
                // Divides the actual CostsReal, not the CostsPre budget.
                return CostsReal / TotalEmployees;
            }
        }
        /// <summary>
        /// 工资支出
        /// </summary>
        private decimal wageExpenditures;

        public decimal WageExpenditures
        {
            get { return wageExpenditures; }
            set { wageExpenditures = value; }
        }
        /// <summary>
        /// 人均工资
        /// </summary>
        public decimal AvgWageExpenditures
        {
            get {
                if (TotalEmployees == 0)
                {
                    return 0;
                }
                // WageExpenditures divided by headcount; a fractional headcount such as 12.5 is
                // accepted as it is.
                return WageExpenditures / TotalEmployees;
            }
        }
        /// <summary>
        /// 员工人数
        /// </summary>
        private decimal totalEmployees;

        /// <summary>
        /// Shared denominator for AvgOperatingIncomeReal, AvgCostsReal and AvgWageExpenditures; if
        /// it is left at 0, all three report 0.
        /// </summary>
        public decimal TotalEmployees
        {
            get { return totalEmployees; }
            set { totalEmployees = value; }
        }
    }
}
