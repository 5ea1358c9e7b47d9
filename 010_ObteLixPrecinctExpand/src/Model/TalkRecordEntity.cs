using System;
using COSystemLib.Base;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 沟通记录关系
    /// </summary>
    public class TalkRecordEntity : NSEntityBase
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 拓展线索ID
        /// </summary>
        public long ExpandClueID { get; set; }

        /// <summary>
        /// 沟通类型
        /// </summary>
        public int TalkType { get; set; }

        /// <summary>
        /// 沟通人员ID
        /// </summary>
        public long TalkUserID { get; set; }

        /// <summary>
        /// 沟通时间
        /// </summary>
        public DateTime TalkDateTime { get; set; }

        /// <summary>
        /// 沟通内容类型
        /// </summary>
        public int TalkContentType { get; set; }

        /// <summary>
        /// 沟通内容
        /// </summary>
        public string TalkContent { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建人员ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 更新人员ID
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 沟通类型名称
        /// </summary>
        public string TalkTypeName { get; set; }

        /// <summary>
        /// 沟通人员名称
        /// </summary>
        public string TalkUserName { get; set; }

        /// <summary>
        /// 沟通内容类型名称
        /// </summary>
        public string TalkContentTypeName { get; set; }
    }
}
