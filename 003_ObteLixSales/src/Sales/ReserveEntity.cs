/*
 * Describes one reserve record with the same money, rate and party fields as OperateReserveEntity,
 * adding PrecinctID, a Name string paired with each coded value or user ID, and status and
 * operator details. It holds no logic; every member except the customer list is a settable
 * property.
 */
using System.Collections.Generic;

namespace ObteLix.Sales.Sales
{
    public class ReserveEntity
    {
        public long ID { get; set; }
        public long PrecinctID { get; set; }
        public long HouseID { get; set; }
        public string HouseName { get; set; }
        /// <summary>
        /// Each code field such as HouseStatus has a matching Name property; nothing here keeps the
        /// two in step, so both must be set.
        /// </summary>
        public string HouseStatus { get; set; }
        public string HouseStatusName { get; set; }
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
        public string EndDate { get; set; }
        public string PaidType { get; set; }
        public string PaidTypeName { get; set; }
        public string BargainType { get; set; }
        public string BargainTypeName { get; set; }
        public long ReserveUserID { get; set; }
        public string ReserveUserName { get; set; }
        public string OtherReserveUserName { get; set; }
        public long OtherReserveUserID { get; set; }
        public string ThirdReserveUserName { get; set; }
        public long ThirdReserveUserID { get; set; }
        public decimal ReserveRate { get; set; }
        public decimal OtherReserveRate { get; set; }
        public decimal ThirdReserveRate { get; set; }
        public string ReserveDate { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Here IsSubmitCheck is a string, while OperateReserveEntity and MobileReserveCheckQuery
        /// hold it as an int, so copying between them needs a conversion.
        /// </summary>
        public string IsSubmitCheck { get; set; }
        public string IsSubmitCheckName { get; set; }
        public string BStatus { get; set; }
        public string BStatusName { get; set; }
        public string OpDate { get; set; }
        public long OpUserId { get; set; }
        public string OpUserName { get; set; }
        /// <summary>
        /// A field, not a property, and uninitialized, so it is null until assigned.
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList;
        public int IsCanCheck { get; set; }
    }
}
