using System.Collections.Generic;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// A house's current sales state, as shown for display. It repeats the contract's pricing
    /// fields and adds display names beside the PaidType, BargainType and HouseStatus codes. Each
    /// name is a separate value, so it can disagree with its code if only one is set. Up to three
    /// salespeople each have an ID, a name and a rate. Empty slots default to ID 0, rate 0 and a
    /// null name, and the rates are not checked against any total here. The reservation IDs default
    /// to 0 when absent. Money and area values are decimal to avoid binary rounding, but nothing
    /// here derives one from another. BusinessDate is kept as an unparsed string. CustomerInfoList
    /// is a public field, not a property, and stays null until assigned. Unlike
    /// OperateContractEntity, this record has no charge list.
    /// </summary>
    public class HouseBusinessEntity
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 房屋状态
        /// </summary>
        public string HouseStatus { get; set; }
        /// <summary>
        /// 房屋状态名称
        /// </summary>
        public string HouseStatusName { get; set; }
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
        /// 付款方式名称
        /// </summary>
        public string PaidTypeName { get; set; }
        /// <summary>
        /// 交易方式
        /// </summary>
        public string BargainType { get; set; }
        /// <summary>
        /// 交易方式名称
        /// </summary>
        public string BargainTypeName { get; set; }
        /// <summary>
        /// 业务员ID
        /// </summary>
        public long BusinessUserID { get; set; }
        /// <summary>
        /// 业务员名称
        /// </summary>
        public string BusinessUserName { get; set; }
        /// <summary>
        /// 业务员2名称
        /// </summary>
        public string OtherBusinessUserName { get; set; }
        /// <summary>
        /// 业务员2ID
        /// </summary>
        public long OtherBusinessUserID { get; set; }
        /// <summary>
        /// 业务员3名称
        /// </summary>
        public string ThirdBusinessUserName { get; set; }
        /// <summary>
        /// 业务员3ID
        /// </summary>
        public long ThirdBusinessUserID { get; set; }
        /// <summary>
        /// 业务员比例
        /// </summary>
        public decimal BusinessRate { get; set; }
        /// <summary>
        /// 业务员2比例
        /// </summary>
        public decimal OtherBusinessRate { get; set; }
        /// <summary>
        /// 业务员3比例
        /// </summary>
        public decimal ThirdBusinessRate { get; set; }
        /// <summary>
        /// 排房日期
        /// </summary>
        public string BusinessDate { get; set; }
        /// <summary>
        /// 客户信息
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList;
    }
}
