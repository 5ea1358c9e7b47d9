/*
 * Carries a document query: the caller's account, how many records to return, and an optional
 * class type.
 */
using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 公文查询请求实体
    /// </summary>
    [DataContract()]
    public class V10IndexDocumentRequest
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
            // Null or any value below 1 reads as 5; for example, 0 or -3 give 5 and 20 stays 20.
            // The explicit null test matters because null < 1 evaluates to false.
            get { return this.topNum == null || this.topNum < 1 ? 5 : this.topNum; }
            set { this.topNum = value; }
        }

        /// <summary>
        /// 类型(默认是收文)
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ClassTypeID { get; set; }
    }
}
