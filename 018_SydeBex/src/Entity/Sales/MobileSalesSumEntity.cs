namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 移动端首页认购合同统计实体类
    /// </summary>
   public class MobileSalesSumEntity
    {
       #region 属性
        /// <summary>
        /// 统计类型 1 认筹 2 认购 3 合同 4 退房
        /// </summary>
       public int SumValueType { get; set; }

        /// <summary>
        /// 统计值
        /// </summary>
       public long SumValue { get; set; }
        #endregion
    }
}
