namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A bill of the daily bill-use report: its number, type, amount, how it was paid and whether
    /// it was used, voided, late or replaced.
    /// </summary>
    public class BillUsedDailyReportEntity
    {
        public decimal BillFund { get; set; }

        public string BillNum { get; set; }

        public int BillType { get; set; }

        public string BillTypeName { get; set; }

        public int IsDestroy { get; set; }

        public int IsLate { get; set; }

        public int IsReplace { get; set; }

        public int IsUsed { get; set; }

        public int SquareTypeID { get; set; }

        public string SquareTypeName { get; set; }
    }
}
