namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// All fields are strings, including ApprovalDate, so any date parsing or ordering of steps has
    /// to happen outside this class.
    /// </summary>
    public class BPMStepInfoEntity
    {
        /// <summary>
        /// 审批环节
        /// </summary>
        public string ApprovalStep { get; set; }

        /// <summary>
        /// 审批状态
        /// </summary>
        public string ApprovalStatus { get; set; }

        /// <summary>
        /// 审批时间
        /// </summary>
        public string ApprovalDate { get; set; }

        /// <summary>
        /// 审批人
        /// </summary>
        public string UserName { get; set; }
    }
}
