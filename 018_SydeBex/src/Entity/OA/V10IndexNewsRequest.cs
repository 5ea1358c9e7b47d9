/*
 * Carries a news query for an account and a category. It has three on/off flags and a record
 * count, and their getters normalize whatever was set, so readers and the serializer see only 0 or
 * 1 for the flags and a positive count.
 */
using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 新闻查询请求实体
    /// </summary>
    [DataContract()]
    public class V10IndexNewsRequest
    {
        /// <summary>
        /// Raw values as set; only the property getters apply the defaults.
        /// </summary>
        private int? isHomePic;
        private int? isBar;
        private int? topNum;
        private int? isMix;

        /// <summary>
        /// 查询账号
        /// </summary>
        [DataMember(IsRequired = true, Name = "Account")]
        public string Account { get; set; }

        /// <summary>
        /// 分类ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "KindId")]
        public string KindId { get; set; }

        /// <summary>
        /// 是否内带图片
        /// </summary>
        [DataMember(IsRequired = false, Name = "IsHomePic")]
        public int? IsHomePic
        {
            get
            {
                // Any nonzero value collapses to 1, and null or 0 becomes 0; for example, 2 or -1
                // read as 1. IsBar and IsMix follow the same rule.
                return this.isHomePic == null || this.isHomePic == 0 ? 0 : 1;
            }
            set { this.isHomePic = value; }
        }

        /// <summary>
        /// 是否必读
        /// </summary>
        [DataMember(IsRequired = false, Name = "IsBar")]
        public int? IsBar
        {
            get
            {
                return this.isBar == null || this.isBar == 0 ? 0 : 1;
            }
            set { this.isBar = value; }
        }

        /// <summary>
        /// 是否取预览新闻
        /// </summary>
        [DataMember(IsRequired = false, Name = "IsMix")]
        public int? IsMix
        {
            get
            {
                return this.isMix == null || this.isMix == 0 ? 0 : 1;
            }
            set { this.isMix = value; }
        }

        /// <summary>
        /// 查询的记录数
        /// </summary>
        [DataMember(IsRequired = false, Name = "TopNum")]
        public int? TopNum
        {
            // Null or any value below 1 falls back to 5; for example, -2 gives 5 and 10 stays 10.
            get { return this.topNum == null || this.topNum < 1 ? 5 : this.topNum; }
            set { this.topNum = value; }
        }
    }
}
