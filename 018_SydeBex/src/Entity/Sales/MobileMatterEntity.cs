namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 移动端首页待办事宜实体类
    /// </summary>
    public class MobileMatterEntity
    {
        #region 属性
        /// <summary>
        /// 事务类型 
        /// </summary>
        public int MatterType { get; set; }

        /// <summary>
        /// 事务数量
        /// </summary>
        public int MatterCount { get; set; }

        /// <summary>
        /// 标题1
        /// </summary>
        public string MatterTitle1 { get; set; }

        /// <summary>
        /// 标题2
        /// </summary>
        public string MatterTitle2 { get; set; }

        /// <summary>
        /// 标题3
        /// </summary>
        public string MatterTitle3 { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 小区名
        /// </summary>
        public string PrecinctName { get; set; }
        #endregion
    }
}
