using System;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 时间返回实体类
    /// </summary>
    public class BackDate
    {
        /// <summary>
        /// 保修ID
        /// </summary>
        public string roomdeliveryid { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public string project { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public string houseid { get; set; }
        /// <summary>
        /// 提交时间
        /// </summary>
        public DateTime createdate { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string fullname { get; set; }
    }
}
