using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 新闻实体(用于实时新闻查询)
    /// </summary>
    [DataContract()]
    public class V10IndexNewsResponse
    {
        /// <summary>
        /// 新闻ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "ID")]
        public long ID { get; set; }

        /// <summary>
        /// 新闻标题
        /// </summary>
        [DataMember(IsRequired = true, Name = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// 图片请求URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "URL")]
        public string URL { get; set; }

        /// <summary>
        /// 新闻图片URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "ImgFileURL")]
        public string ImgFileURL { get; set; }

        /// <summary>
        /// 发布日期
        /// </summary>
        [DataMember(IsRequired = true, Name = "PublicDate")]
        public string PublicDate { get; set; }

        /// <summary>
        /// 运营积分
        /// </summary>
        [DataMember(IsRequired = true, Name = "TopPoint")]
        public int TopPoint { get; set; }

        /// <summary>
        /// 是否最新新闻
        /// </summary>
        [DataMember(IsRequired = true, Name = "IsNew")]
        public int IsNew { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        [DataMember(IsRequired = true, Name = "Content")]
        public string Content { get; set; }

        /// <summary>
        /// 点击量
        /// </summary>
        [DataMember(IsRequired = true, Name = "Hits")]
        public string Hits { get; set; }
    }
}
