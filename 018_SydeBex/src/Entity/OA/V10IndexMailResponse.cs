using System.Web;
using System.Runtime.Serialization;

namespace SydeBex.Entity.OA
{
    /// <summary>
    /// 邮件实体(用于实时邮件查询)
    /// </summary>
    [DataContract()]
    public class V10IndexMailResponse
    {
        /// <summary>
        /// 邮件ID
        /// </summary>
        [DataMember(IsRequired = true, Name = "ID")]
        public long ID { get; set; }

        /// <summary>
        /// 邮件标题
        /// </summary>
        [DataMember(IsRequired = true, Name = "Title")]
        public string Title { get; set; }

        /// <summary>
        /// 页面URL
        /// </summary>
        [DataMember(IsRequired = true, Name = "URL")]
        public string URL { get; set; }

        /// <summary>
        /// 发送日期
        /// </summary>
        [DataMember(IsRequired = true, Name = "SendDate")]
        public string SendDate { get; set; }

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
