/*
 * Defines a data-contract request envelope: a business-type string, a nested ReqE object, and two
 * further strings for data and a client value, serialized under lower-case property names.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 错误数据上传交互 - 请求对象
    /// </summary>
    [DataContract]
    public class UpdateRequestE
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        private string _business;
        [DataMember]
        public string business
        {
            get { return _business; }
            set { _business = value; }
        }
        /// <summary>
        /// 报修数据
        /// </summary>
        private ReqE _reqString;
        /// <summary>
        /// Despite its name, reqString is a ReqE object, so it serializes as a nested object with
        /// code, status and msg rather than as a string.
        /// </summary>
        [DataMember]
        public ReqE reqString
        {
            get { return _reqString; }
            set { _reqString = value; }
        }
        /// <summary>
        /// 未加密报修数据
        /// </summary>
        private string _enString;
        [DataMember]
        public string enString
        {
            get { return _enString; }
            set { _enString = value; }
        }
        /// <summary>
        /// 客户端请求随机值
        /// </summary>
        private string _enClientString;
        [DataMember]
        public string enClientString
        {
            get { return _enClientString; }
            set { _enClientString = value; }
        }


    }





}
