/*
 * Defines a data-contract result with three string members, code, status and msg. They serialize
 * under those exact lower-case property names because no DataMember Name is set.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 错误数据上传交互 - 返回对象
    /// </summary>
    [DataContract]
    public class ReqE
    {
        /// <summary>
        /// 0成功 1失败
        /// </summary>
        private string _code;
        /// <summary>
        /// The code is text, so it has to be compared as a string such as "0", not as an integer.
        /// </summary>
        [DataMember]
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        /// <summary>
        /// 对应台账报编码
        /// </summary>
        private string _status;
        [DataMember]
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// 对应台账描述
        /// </summary>
        private string _msg;
        [DataMember]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
  
}
