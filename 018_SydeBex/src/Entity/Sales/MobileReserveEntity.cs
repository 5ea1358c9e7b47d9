namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 认购实体类
    /// </summary>
    public class MobileReserveEntity
    {
        #region 属性

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 房源名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 客户名字
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 认购日期
        /// </summary>
        public string ReserveDate { get; set; }

        /// <summary>
        /// 置业名称
        /// </summary>
        public string BusinessUserName { get; set; }

        /// <summary>
        ///  认购金额
        /// </summary>
        public decimal EarnestSum { get; set; }

        /// <summary>
        /// 是否退
        /// </summary>
        public int IsNegative { get; set; }
        #endregion
    }
}
