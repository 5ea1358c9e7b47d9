/*
 * Wraps a single long JobSeekID, which stays 0 until set.
 */
namespace SydeBex.Entity.HR.HumanInfo
{
    /// <summary>
    /// 求职者编号
    /// </summary>
    public class JobSeek
    {
        private long _jobSeekID;
        public long JobSeekID
        {
            get { return _jobSeekID; }
            set { _jobSeekID = value; }
        }
    }
}
