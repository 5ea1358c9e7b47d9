/*
 * Defines a data-contract reply with an integer Code, a Summary string, and the long ServiceID and
 * string ServiceNo of a service. All are auto-properties that default to 0 or null.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 暖气小区 - 返回对象
    /// </summary>
    [DataContract]
    public class UploadData
    {
        [DataMember]
        public int Code
        {
            get;
            set;
        }
        [DataMember]
        public string Summary
        {
            get;
            set;
        }
        [DataMember]
        public long ServiceID
        {
            get;
            set;
        }
        [DataMember]
        public string ServiceNo
        {
            get;
            set;
        }
    }
}
