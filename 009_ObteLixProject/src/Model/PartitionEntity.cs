namespace ObteLix.Project.Model
{
    using System;

    /// <summary>
    /// 标段信息表
    /// </summary>
    public class PartitionEntity
    {
        /// <summary>
        /// 主键
        /// </summary>
        /// <value>The ID.</value>
        public long ID { get; set; }

        /// <summary>
        /// 上级标段ID
        /// </summary>
        /// <value>The parent ID.</value>
        public long ParentID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        /// <value>The project ID.</value>
        public long ProjectID { get; set; }

        /// <summary>
        /// 标段号
        /// </summary>
        /// <value>The partitionCode.</value>
        public string PartitionCode { get; set; }

        /// <summary>
        /// 标段名称
        /// </summary>
        /// <value>The name of the partition.</value>
        public string PartitionName { get; set; }

        /// <summary>
        /// 标段类型（1代表前半部分 2代表后半部分 3代表独立标段）
        /// </summary>
        /// <value>The type of the partition.</value>
        public int PartitionType { get; set; }

        /// <summary>
        /// 标段面积
        /// </summary>
        /// <value>The area of the partition.</value>
        public double PartitionArea { get; set; }

        /// <summary>
        /// 合同签订开始时间
        /// </summary>
        /// <value>The sign begin date.</value>
        public DateTime? SignBeginDate { get; set; }

        /// <summary>
        /// 合同签订结束时间
        /// </summary>
        /// <value>The sign end date.</value>
        public DateTime? SignEndDate { get; set; }

        /// <summary>
        /// 祖辈ID
        /// </summary>
        /// <value>The ancestor ID.</value>
        public string AncestorID { get; set; }

        /// <summary>
        /// 祖辈名称
        /// </summary>
        /// <value>The name of the ancestor.</value>
        public string AncestorName { get; set; }

        /// <summary>
        /// 节点层级
        /// </summary>
        /// <value>The layer ID.</value>
        public int LayerID { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        /// <value>The order ID.</value>
        public int OrderID { get; set; }

        /// <summary>
        /// 是否叶子节点
        /// </summary>
        /// <value>The is leaf.</value>
        public int IsLeaf { get; set; }

        /// <summary>
        /// 树节点排序号
        /// </summary>
        /// <value>The order STR.</value>
        public string OrderStr { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        /// <value>The remark.</value>
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        /// <value>The create date time.</value>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 创建人主键
        /// </summary>
        /// <value>The create user ID.</value>
        public long CreateUserID { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        /// <value>The update date time.</value>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        /// <value>The update user ID.</value>
        public long UpdateUserID { get; set; }
    }
}
