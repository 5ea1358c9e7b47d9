/*
 * Plain field classes that hold the values of a login reply and of a general API reply.
 * RFReturnEntity carries a code, a message and a success flag, and nests RFDataReturnEntity and
 * RFExtraReturnEntity.
 */
namespace Obtelix.Sales
{
    /// <summary>
    /// 登陆返回实体
    /// </summary>
    public class RFLoginReturnEntity
    {
        public int code;
        public string token_type;
        public string access_token;
        public int expires_in;
        public string token_uri;
    }

    /// <summary>
    /// 接口返回实体
    /// </summary>
    public class RFReturnEntity
    {
        public string code;
        public string msg;
        public bool success;
        /// <summary>
        /// data and extra are nested objects and stay null until assigned.
        /// </summary>
        public RFDataReturnEntity data;
        public RFExtraReturnEntity extra;
    }

    /// <summary>
    /// 返回数据实体
    /// </summary>
    public class RFDataReturnEntity
    {
        public string id;
    }

    /// <summary>
    /// 返回附加信息实体
    /// </summary>
    public class RFExtraReturnEntity
    {
        public string type;
        public string desc;
    }
}
