namespace WyglClass.StoreHouseNew.Entity
{
    /// <summary>
    /// 物料分类
    /// </summary>
    public class MaterialClassE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { set; get; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string ClassName { set; get; }
        /// <summary>
        /// 分类编码
        /// </summary>
        public string Code { set; get; }
        /// <summary>
        /// 是否有子节点
        /// </summary>
        public int HasChild { set; get; }
    }
}
