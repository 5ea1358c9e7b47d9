namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// Paged request for the rental-contract list. PageSize and CurrentPage default to 0 and are
    /// not validated, so callers must set both.
    /// </summary>
    public class RentContractListRequest
    {
        /// <summary>
        /// 检索
        /// </summary>
        private string searchInput;

        /// <summary>
        /// 分页
        /// </summary>
        private int pageSize;

        /// <summary>
        /// 当前页
        /// </summary>
        private int currentPage;

        /// <summary>
        /// 检索
        /// </summary>
        public string SearchInput
        {
            // This is free search text. A null or empty value is passed through unchanged.
            get { return searchInput; }
            set { searchInput = value; }
        }

        /// <summary>
        /// 分页
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }
    }

    /// <summary>
    /// 付款帐号
    /// </summary>
    public class PayBankInfoEntity
    {
        /// <summary>
        /// 付款账户ID
        /// </summary>
        private string payBankID;

        /// <summary>
        /// 付款账户名称
        /// </summary>
        private string payBankName;

        /// <summary>
        /// 付款账户号码
        /// </summary>
        private string payBankNo;

        /// <summary>
        /// 付款账户ID
        /// </summary>
        public string PayBankID
        {
            // All three account fields are strings. PayBankNo stays text so that any leading zeros
            // are kept.
            get { return payBankID; }
            set { payBankID = value; }
        }

        /// <summary>
        /// 付款账户名称
        /// </summary>
        public string PayBankName
        {
            get { return payBankName; }
            set { payBankName = value; }
        }

        /// <summary>
        /// 付款账户号码
        /// </summary>
        public string PayBankNo
        {
            get { return payBankNo; }
            set { payBankNo = value; }
        }
    }
}
