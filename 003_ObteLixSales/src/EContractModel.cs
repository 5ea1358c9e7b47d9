namespace ObteLix.Sales
{
    /// <summary>
    /// 电子合同模型
    /// </summary>
    public class EContractModel
    {
        /// <summary>
        /// 合同编码
        /// </summary>
        public string cno { get; set; }
        /// <summary>
        /// 公司编码
        /// </summary>
        public string compid { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string proid { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string proname { get; set; }
        /// <summary>
        /// 经办行
        /// </summary>
        public string instcode { get; set; }
        /// <summary>
        /// 合同总金额
        /// </summary>
        public decimal camount { get; set; }
        /// <summary>
        /// 首付款
        /// </summary>
        public decimal cfirstamt { get; set; }
        /// <summary>
        /// 公积金贷款金额
        /// </summary>
        public decimal busiloan { get; set; }
        /// <summary>
        /// 预约金
        /// </summary>
        public decimal reserfund { get; set; }
        /// <summary>
        /// 签约时间
        /// </summary>
        public string signdate { get; set; }
        /// <summary>
        /// 购房人姓名
        /// </summary>
        public string buyername { get; set; }
        /// <summary>
        /// 证件类型
        /// </summary>
        public int buyeridtype { get; set; }
        /// <summary>
        /// 证件号码
        /// </summary>
        public string buyeridno { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string buyermobile { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string buyersex { get; set; }
        /// <summary>
        /// 出生日期
        /// </summary>
        public string buyerborn { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public string buyerage { get; set; }
        /// <summary>
        /// 房屋坐落
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 房屋性质
        /// </summary>
        public int housetype { get; set; }
        /// <summary>
        /// 建筑面积
        /// </summary>
        public string housearea { get; set; }
        /// <summary>
        /// 是否组合贷(0：否 1：是)
        /// </summary>
        public int combfalg { get; set; }
        /// <summary>
        /// 伙伴类型
        /// </summary>
        public string potential { get; set; }
        /// <summary>
        /// 经纪人
        /// </summary>
        public string broker { get; set; }
        /// <summary>
        /// 经纪人手机
        /// </summary>
        public string brokerm { get; set; }
        /// <summary>
        /// 合同状态 11： 有效 12： 非有效
        /// </summary>
        public int cnostatus { get; set; }
    }

    /// <summary>
    /// 基础返回结果
    /// </summary>
    public class BaseResultModel
    {
        /// <summary>
        /// 网银返回码：0 ：成功 ； 其它:失败
        /// </summary>
        public string ICBC_API_RETCODE { get; set; }
        /// <summary>
        /// 网银返回信息
        /// </summary>
        public string ICBC_API_RETMSG { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string ICBC_API_TIMESTAMP { get; set; }
        /// <summary>
        /// 系统错误
        /// </summary>
        public string ObtelixError { get; set; }
    }

    /// <summary>
    /// 电子合同返回对象
    /// </summary>
    public class EContractResultModel : BaseResultModel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public EContractResultModel()
        {
            // Defaults apply until a response sets them, so an unfilled result carries non-null
            // failure-looking codes instead of null.
            this.invokerCode = "UNKNOWN";
            this.hostRspCode = "99999";
        }

        /// <summary>
        /// 核心返回码
        /// </summary>
        public string hostRspCode { get; set; }
        /// <summary>
        /// 核心描述信息
        /// </summary>
        public string hostRspMsg { get; set; }
        /// <summary>
        /// 管理系统返回码
        /// </summary>
        public string invokerCode { get; set; }
        /// <summary>
        /// 管理系统描述信息
        /// </summary>
        public string invokerMsg { get; set; }
        /// <summary>
        /// 响应信息
        /// </summary>
        public EcResponseModel response { get; set; }
    }

    /// <summary>
    /// 电子合同响应对象
    /// </summary>
    public class EcResponseModel
    {
        /// <summary>
        /// 结果标识
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string message { get; set; }
    }
}
