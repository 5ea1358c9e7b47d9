namespace SydeBex.Entity.Sales
{
    /// <summary>
    /// 移动端流程待办实体类
    /// </summary>
   public class MobileWorkFlowEntity
    {
        #region 属性
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskID { get; set; }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public int StepID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// 发起人名称
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// 接收日期
        /// </summary>
        public string ReceiveAt { get; set; }
        #endregion
    }
}
