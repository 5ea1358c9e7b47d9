/*
 * Pairs a name with a long total for a ranking row. Both are plain get/set properties with no
 * checks, and nothing here orders or compares rows.
 */
namespace SydeBex.Entity.Sales
{
    public class MobileSalesRankEntity
    {
        private string _sumvaluename;
        private long _sumvalue;

        /// <summary>
        /// 项目名称
        /// </summary>
        public string SumValueName
        {
            get { return _sumvaluename; }
            set { _sumvaluename = value; }
        }

        /// <summary>
        /// 统计数值
        /// </summary>
        public long SumValue
        {
            get { return _sumvalue; }
            set { _sumvalue = value; }
        }
    }
}
