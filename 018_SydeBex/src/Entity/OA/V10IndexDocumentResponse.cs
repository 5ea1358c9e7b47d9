using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 公文实体(用于实时公文查询)
    /// </summary>
    [DataContract()]
    public class V10IndexDocumentResponse
    {
        /// <summary>
        /// 公文ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "ID")]
        public long ID { get; set; }

        /// <summary>
        /// 公文标题
        /// </summary>
        [DataMember(IsRequired = true, Name = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// 页面URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "URL")]
        public string URL { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        [DataMember(IsRequired = true, Name = "ClassName")]
        public string ClassName { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [DataMember(IsRequired = true, Name = "CreateDate")]
        public string CreateDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [DataMember(IsRequired = true, Name = "CreateUserName")]
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建人用户图片URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "CreateUserImgURL")]
        public string CreateUserImgURL { get; set; }
    }
}
