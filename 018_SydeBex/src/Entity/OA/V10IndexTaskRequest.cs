/*
 * Carries a to-do query: the account, a record count and a task type, with getters supplying
 * defaults.
 */
using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 待办任务查询请求实体
    /// </summary>
    [DataContract()]
    public class V10IndexTaskRequest
    {
        private int? topNum;
        private int? taskType;

        /// <summary>
        /// 查询账号
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Account { get; set; }

        /// <summary>
        /// 查询记录数
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? TopNum
        {
            get { return this.topNum == null || this.topNum < 1 ? 5 : this.topNum; }
            set { this.topNum = value; }
        }

        /// <summary>
        /// 任务类型(1：待办任务，2：我的申请)
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? TaskType
        {
            // Only null becomes 1 (to-do tasks); any set value, even 0 or 3, passes through
            // unchanged. This differs from TopNum, which also replaces values below 1 with 5.
            get {return this.taskType == null ? 1 : this.taskType;}
            set { this.taskType = value; }
        }
    }
}
