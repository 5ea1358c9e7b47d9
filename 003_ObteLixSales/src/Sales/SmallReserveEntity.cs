using System.Collections.Generic;

namespace ObteLix.Sales.Sales
{
    /// <summary>
    /// 小订信息实体
    /// </summary>
    public class SmallReserveEntity
    {
        /// <summary>
        /// Public field rather than a property, so serializers and binders that only read
        /// properties will skip the customer list.
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList; //小订客户信息列表

        /// <summary>
        /// 小定ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 房间状态
        /// </summary>
        public string HouseStatus { get; set; }

        /// <summary>
        /// 房间状态名称
        /// </summary>
        public string HouseStatusName { get; set; }
        
        /// <summary>
        /// 认购ID
        /// </summary>
        public long ObligateID { get; set; }

        /// <summary>
        /// 销售面积
        /// </summary>
        public decimal SalesArea { get; set; }
        
        /// <summary>
        /// 住房单价
        /// </summary>
        public decimal HousePrice { get; set; }

        /// <summary>
        /// 总房款
        /// </summary>
        public decimal ChargeSum { get; set; }

        /// <summary>
        /// 小定编号
        /// </summary>
        public string SmallReserveNo { get; set; }

        /// <summary>
        /// 定金金额
        /// </summary>
        public decimal EarnestSum { get; set; }
        
        /// <summary>
        /// 有效期-开始时间
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 有效期-结束时间
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 销售员ID
        /// </summary>
        public long SmallReserveUserID { get; set; }

        /// <summary>
        /// 销售员名称
        /// </summary>
        public string SmallReserveUserName { get; set; }

        /// <summary>
        /// 小定日期
        /// </summary>
        public string SmallReserveDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否提交会签
        /// </summary>
        public string IsSubmitCheck { get; set; }

        /// <summary>
        /// 是否提交会签名称
        /// </summary>
        public string IsSubmitCheckName { get; set; }
        
        /// <summary>
        /// 业务状态
        /// </summary>
        public string BStatus { get; set; }

        /// <summary>
        /// 业务状态名称
        /// </summary>
        public string BStatusName { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public string OpDate { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public long OpUserId { get; set; }

        /// <summary>
        /// 操作员名称
        /// </summary>
        public string OpUserName { get; set; }
    }

    /// <summary>
    /// 小定操作实例
    /// </summary>
    public class OperateSmallReserveEntity
    {
        /// <summary>
        /// Field, not a property, like the list on SmallReserveEntity; property-only serializers
        /// and binders will not see it.
        /// </summary>
        public List<ContractCustomerEntity> CustomerInfoList; //小订客户信息列表

        /// <summary>
        /// Reservation ID; carries no doc comment, unlike the other members.
        /// </summary>
        public long ID { get; set; }
        
        /// <summary>
        /// 项目ID
        /// </summary>
        public long PrecinctID { get; set; }
        
        /// <summary>
        /// 房间ID
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 认购ID
        /// </summary>
        public long ObligateID { get; set; }

        /// <summary>
        /// 销售面积
        /// </summary>
        public decimal SalesArea { get; set; }
        
        /// <summary>
        /// 住房单价
        /// </summary>
        public decimal HousePrice { get; set; }

        /// <summary>
        /// 总房款
        /// </summary>
        public decimal ChargeSum { get; set; }

        /// <summary>
        /// 小定编号
        /// </summary>
        public string SmallReserveNo { get; set; }

        /// <summary>
        /// 定金金额
        /// </summary>
        public decimal EarnestSum { get; set; }

        /// <summary>
        /// 有效期-开始时间
        /// </summary>
        public string StartDate { get; set; }

        /// <summary>
        /// 有效期-结束时间
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 销售员ID
        /// </summary>
        public long SmallReserveUserID { get; set; }

        /// <summary>
        /// 小定日期
        /// </summary>
        public string SmallReserveDate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否提交会签
        /// </summary>
        public int IsSubmitCheck { get; set; }
    }
}
