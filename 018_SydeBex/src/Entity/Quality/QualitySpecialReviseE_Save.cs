using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// Minimal file reference carrying an ID, a display name and a URL.
    /// </summary>
    public class SpecialFileE
    {
        public long ID { get; set; }
        public string FileName { get; set; }
        public string URL { get; set; }
    }

    /// <summary>
    /// Rectification entry saved after a failed check. The reason and solution text come in paired
    /// fields. ReviseReason pairs with ReviseReason1 as its remark, and Revise2ndReason pairs with
    /// Revise2ndReason1. The comments on the last two sit the other way round from their names, so
    /// confirm which is which against the stored data before mapping. PlanSolutionList is a single
    /// string.
    /// </summary>
    public class QualitySpecialReviseE_Save
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        public DateTime ReviseDate { get; set; }
        public long ReviseUserID { get; set; }
        /// <summary>
        /// 原因
        /// </summary>
        public string ReviseReason { get; set; }
        /// <summary>
        /// 整改措施
        /// </summary>
        public string ReviseAction { get; set; }
        /// <summary>
        /// 整改方案列表
        /// </summary>
        public string PlanSolutionList { get; set; }
        /// <summary>
        /// 二次原因备注
        /// </summary>
        public string Revise2ndReason { get; set; }
        /// <summary>
        /// 整改方案备注
        /// </summary>
        public string ReviseSolution { get; set; }
        /// <summary>
        /// 二次原因
        /// </summary>
        public string Revise2ndReason1 { get; set; }
        /// <summary>
        /// 原因备注
        /// </summary>
        public string ReviseReason1 { get; set; }
    }
}
