using System.Collections.Generic;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// Data sent in to sign or change a contract. Nothing here computes or checks the money fields.
    /// ActualChargeSum, HouseSignPrice and the discount values are not tied to SalesArea or
    /// HousePrice, so the caller must keep them consistent. Up to three signers each carry an ID
    /// and a rate. An unused slot keeps the long and decimal defaults of 0, so code reading these
    /// should treat ID 0 as "no signer". The rates are not checked against any total. ReserveID,
    /// SmallReserveID and ObligateID likewise default to 0 when no earlier reservation exists.
    /// CustomerInfoList and ChargeInfoList are public fields rather than properties. They start out
    /// null, so callers must create them before adding items.
    /// </summary>
    public class OperateContractEntity
    {
        /// <summary>
        /// 合同ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 认购ID
        /// </summary>
        public long ReserveID { get; set; }
        /// <summary>
        /// 转签ID
        /// </summary>
        public long SmallReserveID { get; set; }
        /// <summary>
        /// 预订ID
        /// </summary>
        public long ObligateID { get; set; }
        /// <summary>
        /// 销售面积
        /// </summary>
        public decimal SalesArea { get; set; }
        /// <summary>
        /// 房屋单价
        /// </summary>
        public decimal HousePrice { get; set; }
        /// <summary>
        /// 计费金额
        /// </summary>
        public decimal ChargeSum { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountRateMoney { get; set; }
        /// <summary>
        /// 总优惠比率
        /// </summary>
        public decimal DiscountRate { get; set; }
        /// <summary>
        /// 特批原因
        /// </summary>
        public string DiscountRemark { get; set; }
        /// <summary>
        /// 特批优惠
        /// </summary>
        public decimal DiscountSpecial { get; set; }
        /// <summary>
        /// 增加优惠
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// 签约单价
        /// </summary>
        public decimal HouseSignPrice { get; set; }
        /// <summary>
        /// 实际金额
        /// </summary>
        public decimal ActualChargeSum { get; set; }
        /// <summary>
        /// 付款方式
        /// </summary>
        public string PaidType { get; set; }
        /// <summary>
        /// 交易方式
        /// </summary>
        public string BargainType { get; set; }
        /// <summary>
        /// 签约人ID
        /// </summary>
        public long ContractUserID { get; set; }
        /// <summary>
        /// 签约人比例
        /// </summary>
        public decimal ContractRate { get; set; }
        /// <summary>
        /// 签约人2ID
        /// </summary>
        public long OtherContractUserID { get; set; }
        /// <summary>
        /// 签约人2比例
        /// </summary>
        public decimal OtherContractRate { get; set; }
        /// <summary>
        /// 签约人3ID
        /// </summary>
        public long ThirdContractUserID { get; set; }
        /// <summary>
        /// 签约人3比例
        /// </summary>
        public decimal ThirdContractRate { get; set; }
        /// <summary>
        /// 签约日期
        /// </summary>
        public string ContractDate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 客户信息
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList;
        /// <summary>
        /// 应收款信息集合
        /// </summary>
        public List<ContractChargeEntity> ChargeInfoList;
    }
}
