using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Quality
{
    /// <summary>
    /// 作业申请
    /// </summary>
    public class MobileAuditOpetation_RequestE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 延期天数
        /// </summary>
        public int DelayDays { get; set; }
        /// <summary>
        /// 延期原因
        /// </summary>
        public string DelayReason { get; set; }
        /// <summary>
        /// 是否暂存
        /// </summary>
        public int IsTemp { get; set; }
        /// <summary>
        /// 被审核单位意见
        /// </summary>
        public string AuditedBodyOpinion { get; set; }
        /// <summary>
        /// 被审核单位整改完成时间
        /// </summary>
        public DateTime CorrectionFinishDate { get; set; }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string CreateAuditRemark { get; set; }
        /// <summary>
        /// 是否通过
        /// </summary>
        public int IsPass { get; set; }
        /// <summary>
        /// 审核操作类型
        /// </summary>
        public int OpType { get; set; }
        /// <summary>
        /// 被审核单位整改情况反馈
        /// </summary>
        public string CorrectionFinishRemark { get; set; }
        /// <summary>
        /// 对一级考评单位的处置意见
        /// </summary>
        public string CorrectionFinishDelivery { get; set; }
        /// <summary>
        /// 一级考评单位经理的处置意见
        /// </summary>
        public string Evaluate1ApprovalRemark { get; set; }
        /// <summary>
        /// 二级考评单位领导处置意见
        /// </summary>
        public string Evaluate2ApprovalRemark { get; set; }
        /// <summary>
        /// 多个ID
        /// </summary>
        public string IDs { get; set; }
    }

    /// <summary>
    /// 删除审核操作请求
    /// </summary>
    public class MobileAuditOpetation_DelRequestE
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// ID字符串
        /// </summary>
        public string IDs { get; set; }
        /// <summary>
        /// 当前用户
        /// </summary>
        public long UserID { get; set; }
      
    }
}
