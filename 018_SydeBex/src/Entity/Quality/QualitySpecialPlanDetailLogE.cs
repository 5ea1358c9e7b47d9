using System;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// One row of the per-step operation log for a plan detail. Step and Status are free strings
    /// with no fixed set here. FileID is a plain long, and 0 is its default when no picture is
    /// attached.
    /// </summary>
    public class QualitySpecialPlanDetailLogE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 流程触发点
        /// </summary>
        public string Step { get; set; }
        /// <summary>
        /// 操作状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 操作人ID
        /// </summary>
        public long UserID { get; set; }
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public long FileID { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

    }
}
