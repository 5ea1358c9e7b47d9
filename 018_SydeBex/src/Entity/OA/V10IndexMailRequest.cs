/*
 * Carries a mail query: the caller's account and how many records to return.
 */
using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 邮件查询请求实体
    /// </summary>
    [DataContract()]
    public class V10IndexMailRequest
    {
        private int? topNum;

        /// <summary>
        /// 查询人账号
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Account { get; set; }

        /// <summary>
        /// 查询记录数
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? TopNum
        {
            // Reads back 5 when unset or below 1, so the serialized TopNum is never null or zero;
            // a value of 8 stays 8.
            get { return this.topNum == null || this.topNum < 1 ? 5 : this.topNum; }
            set { this.topNum = value; }
        }
    }
}
