namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 实体表：盘点方案
    /// </summary>
    public class SchemeE
    {
        /// <summary>
        /// ID（主键）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string SchemeName { get; set; }
        /// <summary>
        /// 截止日期
        /// </summary>
        public string ToDate { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        public long CreateUserID { get; set; }
        /// <summary>
        /// 修改者
        /// </summary>
        public long UpdateUserID { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string UpdateDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 计划详情ID
        /// </summary>
        public long PlanDetailID { get; set; }
        /// <summary>
        /// 是否已删除
        /// </summary>
        public int IsDel { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public long TaskID { get; set; }
    }
}
