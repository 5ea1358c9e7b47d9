namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 获取账单费项信息
    /// </summary>
    public class RequestChargeInfo
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 费项IDs
        /// </summary>
        public string ChargeIDs { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }
    }

    /// <summary>
    /// 返回账单费项信息
    /// </summary>
    public class ResponseChargeInfo
    {
        /// <summary>
        /// 费用ID
        /// </summary>
        public long ChargeID { get; set; }
        /// <summary>
        /// 费用名称
        /// </summary>
        public string ChargeName { get; set; }
        /// <summary>
        /// 费项ID
        /// </summary>
        public long ChargeItemID { get; set; }
        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string PriceAndUnit { get; set; }
        /// <summary>
        /// 面积
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// 上次抄表示数
        /// </summary>
        public string LastReadDegree { get; set; }
        /// <summary>
        /// 本次抄表示数
        /// </summary>
        public string CurrentReadDegree { get; set; }
        /// <summary>
        /// 用量
        /// </summary>
        public string UseDegrees { get; set; }
    }

    /// <summary>
    /// 查询账单优惠方式请求实体
    /// </summary>
    public class RequestDiscountType
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }
    }
    /// <summary>
    /// 查询账单优惠方式响应实体
    /// </summary>
    public class ResponseDiscountType
    {
        /// <summary>
        /// 优惠方式ID
        /// </summary>
        public long DiscountTypeID { get; set; }
        /// <summary>
        /// 优惠方式名称
        /// </summary>
        public string DiscountTypeName { get; set; }
    }

    /// <summary>
    /// 获取客户房屋请求实体
    /// </summary>
    public class RequestLinkHouse
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserID { get; set; }
        /// <summary>
        /// 系统标识
        /// </summary>
        public string DBID { get; set; }
    }

    /// <summary>
    /// 获取客户房屋响应实体
    /// </summary>
    public class ResponseLinkHouse
    {
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 房屋名称（带单元）
        /// </summary>
        public string HouseName { get; set; }
    }

    /// <summary>
    /// 获取客户房屋账期请求实体
    /// </summary>
    public class ChargeHangEntity
    {
        /// <summary>
        /// 管理处ID
        /// </summary>
        public long PrecinctID { get; set; }
        /// <summary>
        /// 房屋ID
        /// </summary>
        public long HouseID { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public long CustomerID { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 账期起(YYYY-MM-DD)
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// 账期止(YYYY-MM-DD)
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 费用起始时间(YYYY-MM-DD)
        /// </summary>
        public string CalcStartDate { get; set; }
        /// <summary>
        /// 费用结束时间(YYYY-MM-DD)
        /// </summary>
        public string CalcEndDate { get; set; }
        /// <summary>
        /// 账单号(有账单号关联，重算账单时不变)
        /// </summary>
        public string BillNum { get; set; }
        /// <summary>
        /// 查看模式(-1全部 1本年 2本季度 3本月 4选择区间)
        /// </summary>
        public int ViewMode { get; set; }
    }
}
