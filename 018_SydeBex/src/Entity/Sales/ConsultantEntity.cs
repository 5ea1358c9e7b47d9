namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 置业顾问小组实体类
    /// </summary>
    public class ConsultantEntity
    {
        #region 属性
        /// <summary>
        /// 置业顾问小组ID
        /// </summary>
        public long GroupID { get; set; }

        /// <summary>
        /// 置业顾问小组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 置业顾问ID
        /// </summary>
        public long ConsultantID { get; set; }

        /// <summary>
        /// 置业顾问名称
        /// </summary>
        public string ConsultantName { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string ConsultantAccount { get; set; }

        /// <summary>
        /// 置业顾问电话
        /// </summary>
        public string MobilePhone { get; set; }

        /// <summary>
        /// 状态 
        /// </summary>
        public int UserStatus { get; set; }
        #endregion
    }
}
