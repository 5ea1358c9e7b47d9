namespace SydeBex
{
    /// <summary>
    /// 数据包实体类
    /// </summary>
    public class MessageEntity
    {
        //发送者设备ID
        public int SendDeviceID;

        //密文判定
        public int IsEncrypt;

        //包的长度
        public int LengthValue;

        //发起者设备ID
        public int StartDeviceID;

        //指向接受者设备ID
        public int TargetDeviceID;

        //来往包的请求或应答
        public int ReqVersion;

        //请求的类型
        public int ReqType;

        //请求时间
        public string ReqDate;

        //请求时执行客户端的类型
        public int TerminalType;

        //请求序列号
        public int ReqNum;

        //通讯网关命令字
        public int CommandType;

        //参数列表
        public string ParametersList;

        //校验
        public int CheckField;
    }
}
