/*
 * Groups one plan's ID, code, name, remark and signature file ID with a list of question details,
 * in a class with no base type. Each property reads and writes only its own field, so nothing is
 * checked, trimmed or derived from another value.
 */
using COSystemLib.Base;
using System.Collections.Generic;

namespace SydeBex.Entity.HR.HumanInfo
{
    public class JobSeekInvestE
    {
        /// <summary>
        /// 人事调查ID
        /// </summary>
        private long _PlanID;
        /// <summary>
        /// 人事调查编码
        /// </summary>
        private string _PlanCode;
        /// <summary>
        /// 人事调查
        /// </summary>
        private string _PlanName;
        /// <summary>
        /// 人事调查说明
        /// </summary>
        private string _PlanRemark;
        /// <summary>
        /// 签名文件ID
        /// </summary>
        private long _SignNameFileID;
        /// <summary>
        /// 题目明细
        /// </summary>
        private List<QuestionDetail> _QuestionDetail;

        public long PlanID { get => _PlanID; set => _PlanID = value; }
        public string PlanCode { get => _PlanCode; set => _PlanCode = value; }
        public string PlanName { get => _PlanName; set => _PlanName = value; }
        public string PlanRemark { get => _PlanRemark; set => _PlanRemark = value; }
        public long SignNameFileID { get => _SignNameFileID; set => _SignNameFileID = value; }
        /// <summary>
        /// The list is null until assigned. The getter returns the same List object, so items a
        /// caller adds or removes change this instance.
        /// </summary>
        public List<QuestionDetail> QuestionDetail { get => _QuestionDetail; set => _QuestionDetail = value; }
    }
}
