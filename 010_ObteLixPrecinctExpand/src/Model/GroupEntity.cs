using System;

namespace ObteLix.PrecinctExpand.Model
{
    /// <summary>
    /// 分组实体
    /// </summary>
    public class GroupEntity
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderNO { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 可见人员ID
        /// </summary>
        public string CanViewUserIDs { get; set; }

        /// <summary>
        /// 可见人员名称
        /// </summary>
        public string CanViewUserNames { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID { get; set; }

        /// <summary>
        /// 创建人员名字
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 拓展线索的数量
        /// </summary>
        public int GroupCount { get; set; }
    }
}
