namespace SydeBex
{
    /// <summary>
    /// Request请求数据包
    /// </summary>
    public class RequestPackage
    {
        /// <summary>
        /// 头信息
        /// </summary>
        public Head Head { get; set; }
        /// <summary>
        /// 请求信息
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// 头信息
    /// </summary>
    public class Head
    {
        /// <summary>
        /// 指定apk版本
        /// </summary>
        public string NWVersion { get; set; }
        /// <summary>
        /// 接口地址
        /// </summary>
        public string NWCode { get; set; }
        /// <summary>
        /// 系统指纹
        /// </summary>
        public string NWGUID { get; set; }
        /// <summary>
        /// 用户唯一标识
        /// </summary>
        public string NWExID { get; set; }
        /// <summary>
        /// 业主运营商标识
        /// </summary>
        public string NWPartner { get; set; }
        /// <summary>
        /// 对应的子库ConfigID
        /// </summary>
        public string SubDBConfigID { get; set; }
    }

    /// <summary>
    /// 请求数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RequestData<T>
    {
        /// <summary>
        /// A public field rather than a property, so serializers that only read properties will
        /// skip it.
        /// </summary>
        public T Data;
    }
}
