/*
 * Holds the data for saving one review: the record ID, review date, reviewer ID, pass flag and
 * result text.
 */
using System;

namespace SydeBex.Entity.Quality
{
    public class QualitySpecialReviewE_Save
    {
        public long ID { get; set; }
        public DateTime ReviewDate { get; set; }
        public long ReviewUserID { get; set; }
        public int IsReviewPass { get; set; }
        public string ReviewResult { get; set; }
    }
}
