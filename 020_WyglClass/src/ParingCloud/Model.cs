using Newtonsoft.Json.Linq;

namespace WyglClass.ParingCloud
{
    /// <summary>
    /// 上传房屋通行权限
    /// </summary>
    public class ParkingRequestHouse
    {
        /// <summary>
        /// 命令
        /// </summary>
        public string cmd { get; set; }
        /// <summary>
        /// 车辆数据
        /// </summary>
        public JArray data { get; set; }
        /// <summary>
        /// 项目编码 传车场编码（七牛）
        /// </summary>
        public string projectCode { get; set; }
        /// <summary>
        /// 子系统编码  业主：yz，二手：es，租赁平台：zl
        /// </summary>
        public string subsystemCode { get; set; }
    }

    /// <summary>
    /// 临时车交易记录
    /// </summary>
    public class ParkingTrade
    {

        /// <summary>
        /// 订单号 （唯一必填）（支付成功的重要标识）
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 交易状态  0: 已下单 1: 支付成功, 2: 已退款 3: 已取消''',
        /// </summary>
        public string tradeStatus { get; set; }
        /// <summary>
        /// 支付平台  微信公众号支付方式 wechat，微信扫码支付方式 wechat_scan，支付宝方式 alipay,不填写默认 wechat
        /// </summary>
        public string payType { get; set; }
    }

    /// <summary>
    /// Car record for the parking cloud; beginTime and endTime are strings and must already be
    /// formatted as yyyy-MM-dd HH:mm:ss.
    /// </summary>
    public class ParkingCar
    {
        /// <summary>
        /// 自定义车辆ID
        /// </summary>
        public string carId { get; set; }
        /// <summary>
        /// 停车场ID/Code(必须提供 不能为空)
        /// </summary>
        public string parkCode { get; set; }
        /// <summary>
        /// 车牌号(必需，不能为空)
        /// </summary>
        public string carNo { get; set; }
        /// <summary>
        /// 车牌颜色：1 蓝 2 黄 3 白 4 黑,为空为蓝色
        /// </summary>
        public string carColor { get; set; }
        /// <summary>
        /// 车辆类型： （微信小程序端限制只有小客车和小免费，其他类型填写无效）
        /// </summary>
        public string carType { get; set; }
        /// <summary>
        /// 套餐类型： 小客车：0 免费：1 业主 2 商户 3 车辆检索
        /// </summary>
        public string carPackageType { get; set; }
        /// <summary>
        /// 业主编码（车辆通讯录关联该字段，必填）
        /// </summary>
        public string personNo { get; set; }
        /// <summary>
        /// 停车场区域(#A#B#)
        /// </summary>
        public JArray parkPlace { get; set; }
        /// <summary>
        /// 起始时间 必须是 yyyy-MM-dd HH:mm:ss 格式
        /// </summary>
        public string beginTime { get; set; }
        /// <summary>
        /// 结束时间 必须是 yyyy-MM-dd HH:mm:ss 格式
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 状态： 0：停用，1：启用
        /// </summary>
        public int status { get; set; }
    }

    /// <summary>
    /// Request to revoke or extend a car's permission; unlike ParkingCar, parkPlace here is a
    /// single string code, not an array.
    /// </summary>
    public class DelayParkingCar
    {
        /// <summary>
        /// 车牌号(必需，不能为空)
        /// </summary>
        public string carNo { get; set; }
        /// <summary>
        /// 停车场ID/Code(必须提供 不能为空)
        /// </summary>
        public string parkPlace { get; set; }
        /// <summary>
        /// 套餐类型： 小客车：0 免费：1 业主 2 商户 3 车辆检索
        /// </summary>
        public string revokeType { get; set; }
        /// <summary>
        /// 起始时间 必须是 yyyy-MM-dd HH:mm:ss 格式
        /// </summary>
        public string beginTime { get; set; }
        /// <summary>
        /// 结束时间 必须是 yyyy-MM-dd HH:mm:ss 格式
        /// </summary>
        public string endTime { get; set; }
    }
}
