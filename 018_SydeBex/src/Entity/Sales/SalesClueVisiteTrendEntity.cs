/*
 * Holds one point of a viewing trend: a date kept as a string and the viewing count for that date.
 */
namespace SydeBex.Entity.Sales
{
    public class SalesClueVisiteTrendEntity
    {
        /// <summary>
        /// A text date, so ordering points by it is a string comparison.
        /// </summary>
        private string visiteDate;
        /// <summary>
        /// 看房日期
        /// </summary>
        public string VisiteDate
        {
            get { return visiteDate; }
            set { visiteDate = value; }
        }

        private int visiteCount;
        /// <summary>
        /// 看房数量
        /// </summary>
        public int VisiteCount
        {
            get { return visiteCount; }
            set { visiteCount = value; }
        }
    }
}
