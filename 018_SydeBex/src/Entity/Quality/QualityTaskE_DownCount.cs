/*
 * Wraps a single int task count, which is 0 until set.
 */
namespace SydeBex.Entity.Quality
{
    public class QualityTaskE_DownCount
    {
        /// <summary>
        /// 下载任务数
        /// </summary>
        private int _TaskCount;

        public int TaskCount
        {
            get { return _TaskCount; }
            set { _TaskCount = value; }
        }
    }
}
