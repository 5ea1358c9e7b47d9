/*
 * Defines a data-contract response envelope of four strings: a response code, its message, the
 * response data and a second copy of the data, each serialized under its property name.
 */
using System.Web;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    [DataContract]
    public class UpdateResponse
    {
        /// <summary>
        /// 响应码
        /// </summary>
        private string _respcode;
        /// <summary>
        /// The code is text, so comparisons are made by string value.
        /// </summary>
        [DataMember]
        public string respCode
        {
            get { return _respcode; }
            set { _respcode = value; }
        }
        /// <summary>
        /// 响应码描述
        /// </summary>
        private string _respmessage;
        [DataMember]
        public string respMessage
        {
            get { return _respmessage; }
            set { _respmessage = value; }
        }
        /// <summary>
        /// 响应数据
        /// </summary>
        private string _respString;
        [DataMember]
        public string respString
        {
            get { return _respString; }
            set { _respString = value; }
        }
        /// <summary>
        /// 未加密响应数据
        /// </summary>
        private string _enrespString;
        /// <summary>
        /// The backing field is _enrespString, but the serialized name comes from the property,
        /// enRespString, with a capital R.
        /// </summary>
        [DataMember]
        public string enRespString
        {
            get { return _enrespString; }
            set { _enrespString = value; }
        }
    }
   
}
