/*
 * Holds a reserve's editable values as settable properties with no logic: money amounts and rates
 * as decimals, dates and type codes as strings, and user IDs without their display names.
 */
using System.Collections.Generic;

namespace ObteLix.Sales.Sales
{
    public class OperateReserveEntity
    {
        public long ID { get; set; }
        public long HouseID { get; set; }
        public long SmallReserveID { get; set; }
        public long ObligateID { get; set; }
        public decimal SalesArea { get; set; }
        public decimal HousePrice { get; set; }
        public decimal ChargeSum { get; set; }
        public decimal DiscountRateMoney { get; set; }
        public decimal DiscountRate { get; set; }
        public string DiscountRemark { get; set; }
        public decimal DiscountSpecial { get; set; }
        public decimal Discount { get; set; }
        public decimal HouseSignPrice { get; set; }
        public decimal ActualChargeSum { get; set; }
        public decimal EarnestSum { get; set; }
        /// <summary>
        /// Dates are plain strings here, so this type checks no format or range.
        /// </summary>
        public string EndDate { get; set; }
        public string PaidType { get; set; }
        public string BargainType { get; set; }
        public long ReserveUserID { get; set; }
        public decimal ReserveRate { get; set; }
        public long OtherReserveUserID { get; set; }
        public decimal OtherReserveRate { get; set; }
        public long ThirdReserveUserID { get; set; }
        public decimal ThirdReserveRate { get; set; }
        public string ReserveDate { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// A public field rather than a property, and left uninitialized, so it is null until a
        /// caller assigns a list.
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList;
        public int IsSubmitCheck { get; set; }
    }
}
