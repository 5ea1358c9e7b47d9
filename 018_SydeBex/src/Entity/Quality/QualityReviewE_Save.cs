/*
 * Carries the values saved for one review step: record id, fill time, reviewing user, a pass flag
 * and free-text result. Each property is a plain get/set over its own private field with no
 * checks, so anything unset reads 0, null or DateTime.MinValue.
 */
using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 生成验证单
    /// </summary>
    public class QualityReviewE_Save
    {
        private long _id;

        /// <summary>
        /// 检查验证单标识
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private DateTime _reviewDate;

        /// <summary>
        /// 整改情况填写时间
        /// </summary>
        public DateTime ReviewDate
        {
            get { return _reviewDate; }
            set { _reviewDate = value; }
        }

        private long _reviewUserID;

        /// <summary>
        /// 验证人
        /// </summary>
        public long ReviewUserID
        {
            get { return _reviewUserID; }
            set { _reviewUserID = value; }
        }

        /// <summary>
        /// Held as an int, not a bool, so the setter takes any integer; this class gives no meaning
        /// to particular values.
        /// </summary>
        private int _isReviewPass;

        /// <summary>
        /// 是否验证通过
        /// </summary>
        public int IsReviewPass
        {
            get { return _isReviewPass; }
            set { _isReviewPass = value; }
        }

        private string _reviewResult;

        /// <summary>
        /// 验证结果
        /// </summary>
        public string ReviewResult
        {
            get { return _reviewResult; }
            set { _reviewResult = value; }
        }

    }

}
