/*
 * Carries per-site counts for a training activity's class arrangement: total students, students
 * not yet placed in a class and students already placed, audit and re-check pass/fail tallies,
 * InsuranceCount, never-trained and multi-course students, and the number of classes opened. Every
 * count is an independent int property that defaults to 0 and has no setter logic. The class
 * therefore does not keep totals consistent; whatever fills it decides, for example, whether
 * StudentCount equals FixedCount plus UnFixCount.
 */
using COSystemLib.Base;

namespace ObteLix.TrainActivity.Entity
{
    /// <summary>
    /// 实体类 。(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class SiteClassSetSummaryEntity : NSEntityBase
    {
        /// <summary>
        /// 场次_活动ID
        /// </summary>
        public long SiteID
        {
            get
            {
                return this._SiteID;
            }
            set
            {
                this._SiteID = value;
            }
        }
        /// <summary>
        /// SiteID and SiteName are stored as given and are never checked against each other; an
        /// unset SiteID reads as 0.
        /// </summary>
        private long _SiteID;

        /// <summary>
        /// 场次(有开班安排)
        /// </summary>
        public string SiteName
        {
            get
            {
                return this._SiteName;
            }
            set
            {
                this._SiteName = value;
            }
        }
        private string _SiteName;

        /// <summary>
        /// 总人数
        /// </summary>
        public int StudentCount
        {
            get
            {
                return this._StudentCount;
            }
            set
            {
                this._StudentCount = value;
            }
        }
        /// <summary>
        /// StudentCount is not computed from the other counts. With FixedCount 8 and UnFixCount 3,
        /// it still reads whatever was assigned, not 11.
        /// </summary>
        private int _StudentCount;

        /// <summary>
        /// 未开班人数
        /// </summary>
        public int UnFixCount
        {
            get
            {
                return this._UnFixCount;
            }
            set
            {
                this._UnFixCount = value;
            }
        }
        private int _UnFixCount;

        /// <summary>
        /// 未审核人数
        /// </summary>
        public int UnAuditCount
        {
            get
            {
                return this._UnAuditCount;
            }
            set
            {
                this._UnAuditCount = value;
            }
        }
        /// <summary>
        /// UnAuditCount and AuditedCount are set separately; nothing ensures that they add up to
        /// StudentCount.
        /// </summary>
        private int _UnAuditCount;

        /// <summary>
        /// 已审核人数
        /// </summary>
        public int AuditedCount
        {
            get
            {
                return this._AuditedCount;
            }
            set
            {
                this._AuditedCount = value;
            }
        }
        private int _AuditedCount;

        /// <summary>
        /// 审核人数_通过
        /// </summary>
        public int CheckPassCount
        {
            get
            {
                return this._CheckPassCount;
            }
            set
            {
                this._CheckPassCount = value;
            }
        }
        private int _CheckPassCount;

        /// <summary>
        /// 审核人数_不通过
        /// </summary>
        public int CheckUnPassCount
        {
            get
            {
                return this._CheckUnPassCount;
            }
            set
            {
                this._CheckUnPassCount = value;
            }
        }
        /// <summary>
        /// The pass and fail tallies for the first check and the re-check are four separate fields.
        /// A zero in any of them may mean either no students or no value assigned.
        /// </summary>
        private int _CheckUnPassCount;

        /// <summary>
        /// 复审人数_通过
        /// </summary>
        public int ReCheckPassCount
        {
            get
            {
                return this._ReCheckPassCount;
            }
            set
            {
                this._ReCheckPassCount = value;
            }
        }
        /// <summary>
        /// Re-check counts are not limited by the first-check counts; for example, ReCheckPassCount
        /// may exceed CheckPassCount if that is what was assigned.
        /// </summary>
        private int _ReCheckPassCount;

        /// <summary>
        /// 复审人数_不通过
        /// </summary>
        public int ReCheckUnPassCount
        {
            get
            {
                return this._ReCheckUnPassCount;
            }
            set
            {
                this._ReCheckUnPassCount = value;
            }
        }
        private int _ReCheckUnPassCount;
        public int InsuranceCount { get => _InsuranceCount; set => _InsuranceCount = value; }
        /// <summary>
        /// InsuranceCount uses the expression-bodied form but behaves the same way: a plain int
        /// that defaults to 0.
        /// </summary>
        private int _InsuranceCount;

        /// <summary>
        /// 学员已开班人数
        /// </summary>
        public int FixedCount
        {
            get
            {
                return this._FixedCount;
            }
            set
            {
                this._FixedCount = value;
            }
        }
        private int _FixedCount;

        /// <summary>
        /// 未参加过培训的学员人数
        /// </summary>
        public int NotJoinCount
        {
            get
            {
                return this._NotJoinCount;
            }
            set
            {
                this._NotJoinCount = value;
            }
        }
        /// <summary>
        /// NotJoinCount and MultiCount are plain tallies with no range check, so negative values
        /// are accepted.
        /// </summary>
        private int _NotJoinCount;

        /// <summary>
        /// 多课程学员人数
        /// </summary>
        public int MultiCount
        {
            get
            {
                return this._MultiCount;
            }
            set
            {
                this._MultiCount = value;
            }
        }
        private int _MultiCount;

        /// <summary>
        /// 开班数量
        /// </summary>
        public int ClassCount
        {
            get
            {
                return this._ClassCount;
            }
            set
            {
                this._ClassCount = value;
            }
        }
        /// <summary>
        /// ClassCount counts classes, not students, so it cannot be compared directly with the
        /// person counts above.
        /// </summary>
        private int _ClassCount;
    }
}
