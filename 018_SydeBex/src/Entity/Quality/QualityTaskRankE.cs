/*
 * Pairs a department name with one decimal rate for a ranking entry; the class does not record
 * which measure the rate is.
 */
namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 质量检查报表排行榜
    /// </summary>
    public class QualityTaskRankE
    {
        /// <summary>
        /// 部门名称
        /// </summary>
        private string _DepartmentName;

        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }
        /// <summary>
        /// 比率
        /// </summary>
        private decimal _Rate;

        /// <summary>
        /// Rate has no fixed scale or bound here.
        /// </summary>
        public decimal Rate
        {
            get { return _Rate; }
            set { _Rate = value; }
        }
    }
}
