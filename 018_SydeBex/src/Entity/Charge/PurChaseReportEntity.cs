/*
 * Carries one reported amount for a subject code and month, tied to a budget plan by its ID, with
 * a number, status and remark kept as text.
 */
namespace SydeBex.Entity.Charge
{
    public class PurChaseReportEntity
    {
        public string SubjectCode
        {
            get;
            set;
        }

        public decimal ReportMoney
        {
            get;
            set;
        }

        /// <summary>
        /// ReportMonth is a plain int; nothing here limits it to 1 through 12.
        /// </summary>
        public int ReportMonth
        {
            get;
            set;
        }

        public long BudgetPlanID
        {
            get;
            set;
        }


        /// <summary>
        /// 编码
        /// </summary>
        public string Number
        {
            get;
            set;
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
    }
}
