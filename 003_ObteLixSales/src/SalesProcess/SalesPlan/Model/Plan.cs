/*
 * Carries one sales plan record as plain get/set properties over private fields, including a JSON
 * string of plan items and the audit fields. No property checks its value, so any status, type or
 * ID is stored exactly as given.
 */
using System;
using COSystemLib.Base;
using Newtonsoft.Json;

namespace ObteLix.Sales.SalesProcess.SalesPlan.Model
{
    /// <summary>
    /// 销售计划单
    /// </summary>
    public class Plan
    {
        private int id;
        private int userid;
        private PlanType plantype;
        private int precinctid;
        private DateTime plandate;
        private string itemjson;
        private long fileid;
        /// <summary>
        /// Leader and AuditDate are nullable so they can stay unset, unlike PlanDate and AddTime,
        /// which always hold a DateTime and default to DateTime.MinValue.
        /// </summary>
        private int? leader;
        private string leadername;
        private string opinion;
        private DateTime? auditdate;
        private DateTime addtime;
        private int sta;
        public int ID { get { return this.id; } set { this.id = value; } }
        /// <summary>
        /// 分配用户
        /// </summary>
        public int UserID { get { return this.userid; } set { this.userid = value; } }
        /// <summary>
        /// The enum's numeric values must match the codes stored in the PlanType column, since
        /// PlanDetailDao compares that column with (int)plantype.
        /// </summary>
        public PlanType PlanType { get { return this.plantype; } set { this.plantype = value; } }
        /// <summary>
        /// 小区ID
        /// </summary>
        public int PrecinctID { get { return this.precinctid; } set { this.precinctid = value; } }
        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate { get { return this.plandate; } set { this.plandate = value; } }
        /// <summary>
        /// 计划明细JSON
        /// </summary>
        public string ItemJson { get { return this.itemjson; } set { this.itemjson = value; } }

        /// <summary>
        /// 公文附件ID
        /// </summary>
        public long FileID { get { return this.fileid; } set { this.fileid = value; } }
        /// <summary>
        /// 审核人ID
        /// </summary>
        public int? Leader { get { return this.leader; } set { this.leader = value; } }
        /// <summary>
        /// 审核人
        /// </summary>
        public string LeaderName { get { return this.leadername; } set { this.leadername = value; } }

        /// <summary>
        /// Opinion defaults to null until it is set.
        /// </summary>
        public string Opinion { get { return this.opinion; } set { this.opinion = value; } }
        public DateTime? AuditDate { get { return this.auditdate; } set { this.auditdate = value; } }
        public DateTime AddTime { get { return this.addtime; } set { this.addtime = value; } }

        /// <summary>
        /// 0=代办 1=审核通过 -1=未通过
        /// </summary>
        public int Sta { get { return this.sta; } set { this.sta = value; } }
        }
}
