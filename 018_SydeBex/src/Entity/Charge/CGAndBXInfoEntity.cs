using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// This identifies one plan or purchase record for a user, and Type gives the requested
    /// material kind.
    /// </summary>
    public class CGAndBXInfoEntity
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserAccount { get; set; }

        /// <summary>
        /// 计划编号/采购编号
        /// </summary>
        public long Number { get; set; }

        /// <summary>
        /// 申请物料类型
        /// </summary>
        public int Type { get; set; }
    }
}
