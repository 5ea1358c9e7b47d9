namespace ObteLix.Project.Model
{
    using System;

    /// <summary>
    /// 资金申报情况
    /// </summary>
    [Serializable]
    public class FundsRecord
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public long ProjectID { get; set; }

        /// <summary>
        /// 款项名称
        /// </summary>
        public string FundsName { get; set; }

        /// <summary>
        /// 款项类型，1：预付款，2：安全文明生产费用，3：材料款，4：计量款，5：变更按量，6：变更询价，7：现场经费，8：奖励，9：索赔，10：质保金，11：完工结算，12：竣工结算
        /// </summary>
        public int FundsType { get; set; }

        /// <summary>
        /// 合同主键
        /// </summary>
        public long ContractID { get; set; }

        /// <summary>
        /// 申报日期
        /// </summary>
        public DateTime? ReportDate { get; set; }

        /// <summary>
        /// 申报金额
        /// </summary>
        public decimal ReportMoney { get; set; }

        /// <summary>
        /// 支付日期
        /// </summary>
        public DateTime? PaidDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否已支付
        /// </summary>
        public bool IsPay { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateDateTime { get; set; }

        /// <summary>
        /// 创建人主键
        /// </summary>
        public long? CreateUserID { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? UpdateDateTime { get; set; }

        /// <summary>
        /// 修改人主键
        /// </summary>
        public long? UpdateUserID { get; set; }

        /// <summary>
        /// 支付单位
        /// </summary>
        public string PayUnit { get; set; }

        /// <summary>
        /// 收款银行
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string BankAccount { get; set; }

        /// <summary>
        /// 科目类型
        /// </summary>
        public int SquareType { get; set; }
    }
}
