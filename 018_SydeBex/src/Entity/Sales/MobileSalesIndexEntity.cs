namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 移动端首页销售指标实体类
    /// </summary>
   public class MobileSalesIndexEntity
    {
        #region 属性
        /// <summary>
        /// 指标值
        /// </summary>
       public long IndexValue { get; set; }

        /// <summary>
        /// 认购量
        /// </summary>
        public long CompleteValue { get; set; }

        /// <summary>
        /// 完成率
        /// </summary>
        public decimal CompleteRate { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        public string MonthValue { get; set; }
        #endregion
    }
}
