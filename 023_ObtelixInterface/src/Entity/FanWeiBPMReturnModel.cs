namespace Obtelix.Interface.Entity
{
    /// <summary>
    /// 泛微OA统一待办的返回
    /// </summary>
    public class FanWeiBPMReturnModel
    {
        /// <summary>操作结果 "0" 失败, "1" 成功</summary>
        public string operResult { get; set; }
        /// <summary>返回信息</summary>
        public string message { get; set; }
    }
}
