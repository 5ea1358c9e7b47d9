using System;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 收费结余 查询 传入
    /// </summary>
    public class ChargeDepositQueryEntity
    {
        /// <summary>
        /// Zero is the default when the ID is not set.
        /// </summary>
        private Int64 _customerID;
        /// <summary>
        /// 客户ID
        /// </summary>
        public Int64 CustomerID
        {
            set { _customerID = value; }
            get { return _customerID; }
        }
    }

    /// <summary>
    /// 收费结余 结果
    /// </summary>
    public class ChargeDepositEntity
    {
        /// <summary>
        /// Decimal total with a default of 0m. No sign is enforced.
        /// </summary>
        private decimal _totalDeposit;
        /// <summary>
        /// 结余总额
        /// </summary>
        public decimal TotalDeposit
        {
            get { return _totalDeposit; }
            set { _totalDeposit = value; }
        }
    }
}
