namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 收费知会单虚拟开单——退单 传入类
    /// </summary>
    public class ChargeCancelEntity
    {
        /// <summary>
        /// The only input for cancelling a notice. It is null until set.
        /// </summary>
        private string _contractNo;
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNo
        {
            set { _contractNo = value; }
            get { return _contractNo; }
        }
    }
}
