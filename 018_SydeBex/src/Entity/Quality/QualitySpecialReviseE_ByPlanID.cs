/*
 * Plain data holder for one rectification record within a spot-check plan. It carries the IDs of
 * the plan, point, check content and item, along with the pass state, the rectification deadline,
 * the score, the remark and the attached files. It has no behaviour of its own, and every value is
 * set and read by callers.
 */
using System;
using System.Collections.Generic;

namespace SydeBex.Entity.Quality
{
    public class QualitySpecialReviseE_ByPlanID
    {
        public long ID { get; set; }
        public long QualityTaskID { get; set; }
        public string SchduleRule { get; set; }
        public Int64 CheckContentID { get; set; }
        public string CheckContent { get; set; }
        /// <summary>
        /// 抽查计划ID
        /// </summary>
        public Int64 PlanID { get; set; }
        /// <summary>
        /// 抽查点ID
        /// </summary>
        public Int64 PointID { get; set; }
        /// <summary>
        /// 抽查点名称
        /// </summary>
        public string PointName { get; set; }
        /// <summary>
        /// 抽检项ID
        /// </summary>
        public Int64 ItemID { get; set; }
        /// <summary>
        /// 是否及格0及格1不及格2待定
        /// </summary>
        public int IsPass { get; set; }
        /// <summary>
        /// 整改时限
        /// </summary>
        public DateTime ReviseLimit { get; set; }
        public int ReviseType { get; set; }

        public decimal CheckScore { get; set; }
        /// <summary>
        /// 整改备注
        /// </summary>
        public string CheckRemark { get; set; }
        public long FileID { get; set; }
        public int IsImprove { get; set; }

        /// <summary>
        /// 整改状态文本
        /// </summary>
        public string ReviseStateStr { get; set; }
        /// <summary>
        /// Start and end of the check window; nothing here enforces that the start comes before the
        /// end.
        /// </summary>
        public DateTime CheckStart { get; set; }
        public DateTime CheckEnd { get; set; }
        /// <summary>
        /// Stays null until assigned because the class has no constructor, so readers should check
        /// it before iterating.
        /// </summary>
        public List<FileE> FileList { get; set; }
        public int DeadlineDays { get; set; }

    }
}
