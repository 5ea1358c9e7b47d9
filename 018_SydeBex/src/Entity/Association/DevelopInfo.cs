/*
 * Describes one assessment report: its theme, two integer status codes, creation and report dates,
 * the user, time and remark of a first and a final review, several sets of scores, and links to
 * the company's BasicInfo plus lists of reward/punishment and project records. Like BasicInfo it
 * is a plain holder whose numeric properties read unset nullable fields as 0 and whose setters
 * always store a value. No member computes or checks anything, so totals, review order and status
 * values are whatever callers assign.
 */
using SydeBex.Entity.Check;
using System.Collections.Generic;

namespace SydeBex.Entity.Association
{
    /// <summary>
    /// 报告基本信息
    /// </summary>
    public class DevelopInfo
    {
        private string _developTheme;
        /// <summary>
        /// Status codes are plain ints with no defined set of values here; an unset status and
        /// status 0 both read as 0.
        /// </summary>
        private int? _status;
        private int? _projectStatus;
        /// <summary>
        /// Dates are strings, so their format is up to the caller and no ordering, such as creation
        /// before report, is enforced.
        /// </summary>
        private string _createDate;
        private string _reportDate;

        /// <summary>
        /// First-review user, time and remark are three separate fields; setting one does not set
        /// the others, and nothing requires the first review to be filled before the second.
        /// </summary>
        private string _checkerUser;
        private string _checkerDate;
        private string _checkRemark;

        private string _secCheckerUser;
        private string _secCheckerDate;
        private string _secCheckRemark;

        private float? _basicInfoScore;
        private float? _goodNegativeScore;
        private float? _badNegativeScore;
        /// <summary>
        /// Totals are stored beside the part scores, never derived: with basicInfoScore 80,
        /// goodNegativeScore 5 and badNegativeScore 3, expectTotal still reads 0 until someone
        /// assigns it.
        /// </summary>
        private float? _expectTotal;

        private float? _basicInfoFirstScore;
        private float? _goodNegativeFirstScore;
        private float? _badNegativeFirstScore;
        private float? _firstTotal;

        private float? _basicInfoFinalScore;
        private float? _goodNegativeFinalScore;
        private float? _badNegativeFinalScore;

        private float? _basicInfoAuditScore;
        private float? _finalCheckExcellentScore;
        private float? _finalCheckNegativeScore;
        private float? _auditTotalScore;
        private float? _finalTotal;

        /// <summary>
        /// These three references start null; nothing creates them, so code reading basicInfo or
        /// either list must handle null.
        /// </summary>
        private BasicInfo _basicInfo;
        private List<RewardPunishmentInfo> _rewardPunishmentList;
        private List<ProjectInfo> _projectInfo;

        /// <summary>
        /// 协会名称
        /// </summary>
        public string developTheme
        {
            get { return _developTheme; }
            set { _developTheme = value; }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int status
        {
            get { return this._status.GetValueOrDefault(0); }
            set { this._status = value; }
        }
        /// <summary>
        /// 考核状态
        /// </summary>
        public int projectStatus
        {
            get { return this._projectStatus.GetValueOrDefault(0); }
            set { this._projectStatus = value; }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 上报日期
        /// </summary>
        public string reportDate
        {
            get { return _reportDate; }
            set { _reportDate = value; }
        }

        /// <summary>
        /// 初评
        /// </summary>
        public string checkerUser
        {
            get { return _checkerUser; }
            set { _checkerUser = value; }
        }
        /// <summary>
        /// 初评审批时间
        /// </summary>
        public string checkerDate
        {
            get { return _checkerDate; }
            set { _checkerDate = value; }
        }
        /// <summary>
        /// 初评批注
        /// </summary>
        public string checkRemark
        {
            get { return _checkRemark; }
            set { _checkRemark = value; }
        }

        /// <summary>
        /// 终评
        /// </summary>
        public string secCheckerUser
        {
            get { return _secCheckerUser; }
            set { _secCheckerUser = value; }
        }
        /// <summary>
        /// 终评审批时间
        /// </summary>
        public string secCheckerDate
        {
            get { return _secCheckerDate; }
            set { _secCheckerDate = value; }
        }
        /// <summary>
        /// 终评批注
        /// </summary>
        public string secCheckRemark
        {
            get { return _secCheckRemark; }
            set { _secCheckRemark = value; }
        }

        /// <summary>
        /// 基础信息评分
        /// </summary>
        public float basicInfoScore
        {
            // This score is independent of the per-area scores inside basicInfo; changing those
            // does not update it.
            get { return this._basicInfoScore.GetValueOrDefault(0); }
            set { this._basicInfoScore = value; }
        }
        /// <summary>
        /// 加（扣）分
        /// </summary>
        public float goodNegativeScore
        {
            get { return this._goodNegativeScore.GetValueOrDefault(0); }
            set { this._goodNegativeScore = value; }
        }
        /// <summary>
        /// 加（扣）分
        /// </summary>
        public float badNegativeScore
        {
            // The summary for the good and bad adjustments is the same; the code imposes no sign,
            // so whether a deduction is stored as positive or negative is decided by callers.
            get { return this._badNegativeScore.GetValueOrDefault(0); }
            set { this._badNegativeScore = value; }
        }
        /// <summary>
        /// 总分
        /// </summary>
        public float expectTotal
        {
            get { return this._expectTotal.GetValueOrDefault(0); }
            set { this._expectTotal = value; }
        }

        /// <summary>
        /// 基础信息评分
        /// </summary>
        public float basicInfoFirstScore
        {
            get { return this._basicInfoFirstScore.GetValueOrDefault(0); }
            set { this._basicInfoFirstScore = value; }
        }
        /// <summary>
        /// 加（扣）分
        /// </summary>
        public float goodNegativeFirstScore
        {
            get { return this._goodNegativeFirstScore.GetValueOrDefault(0); }
            set { this._goodNegativeFirstScore = value; }
        }
        /// <summary>
        /// 加（扣）分
        /// </summary>
        public float badNegativeFirstScore
        {
            get { return this._badNegativeFirstScore.GetValueOrDefault(0); }
            set { this._badNegativeFirstScore = value; }
        }
        /// <summary>
        /// firstTotal
        /// </summary>
        public float firstTotal
        {
            // firstTotal, like expectTotal, returns 0 when never set, so a report that has not had
            // its first review looks the same as one scored zero.
            get { return this._firstTotal.GetValueOrDefault(0); }
            set { this._firstTotal = value; }
        }

        /// <summary>
        /// basicInfoFinalScore
        /// </summary>
        public float basicInfoFinalScore
        {
            get { return this._basicInfoFinalScore.GetValueOrDefault(0); }
            set { this._basicInfoFinalScore = value; }
        }
        /// <summary>
        /// goodNegativeFinalScore
        /// </summary>
        public float goodNegativeFinalScore
        {
            get { return this._goodNegativeFinalScore.GetValueOrDefault(0); }
            set { this._goodNegativeFinalScore = value; }
        }
        /// <summary>
        /// badNegativeFinalScore
        /// </summary>
        public float badNegativeFinalScore
        {
            get { return this._badNegativeFinalScore.GetValueOrDefault(0); }
            set { this._badNegativeFinalScore = value; }
        }
        /// <summary>
        /// basicInfoAuditScore
        /// </summary>
        public float basicInfoAuditScore
        {
            get { return this._basicInfoAuditScore.GetValueOrDefault(0); }
            set { this._basicInfoAuditScore = value; }
        }
        /// <summary>
        /// These audit-stage scores have no summary and follow the same read-as-0 pattern.
        /// </summary>
        public float finalCheckExcellentScore
        {
            get { return this._finalCheckExcellentScore.GetValueOrDefault(0); }
            set { this._finalCheckExcellentScore = value; }
        }
        public float finalCheckNegativeScore
        {
            get { return this._finalCheckNegativeScore.GetValueOrDefault(0); }
            set { this._finalCheckNegativeScore = value; }
        }
        public float auditTotalScore
        {
            get { return this._auditTotalScore.GetValueOrDefault(0); }
            set { this._auditTotalScore = value; }
        }
        /// <summary>
        /// finalTotal
        /// </summary>
        public float finalTotal
        {
            // finalTotal is separate from auditTotalScore; neither is computed from the other or
            // from the part scores.
            get { return this._finalTotal.GetValueOrDefault(0); }
            set { this._finalTotal = value; }
        }

        /// <summary>
        /// 考核基本信息
        /// </summary>
        public BasicInfo basicInfo
        {
            // The getter hands back the stored object itself, so edits made through it change the
            // BasicInfo this report holds.
            get { return _basicInfo; }
            set { _basicInfo = value; }
        }
        /// <summary>
        /// 奖惩记录
        /// </summary>
        public List<RewardPunishmentInfo> rewardPunishmentList
        {
            // Returns the stored list, which is null until a list is assigned; calling Add through
            // the getter on a fresh object throws NullReferenceException.
            get { return this._rewardPunishmentList; }
            set { this._rewardPunishmentList = value; }
        }
        /// <summary>
        /// 项目信息
        /// </summary>
        public List<ProjectInfo> projectInfo
        {
            get { return this._projectInfo; }
            set { this._projectInfo = value; }
        }
    }
}
