/*
 * Defines two data-contract types for service intake. ServiceEAS carries the customer, contact,
 * project and room as ID and name pairs, plus an integer service type, an integer source,
 * free-text content and a DBID. FeedbackPhotoList describes one image by its file name, link and
 * ID. All members are plain stored values, serialized under their property names, with no
 * validation.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 服务信息
    /// </summary>
    [DataContract]
    public class ServiceEAS
    {
        /// <summary>
        /// 客户iD
        /// </summary>
        private long _customerID;
        /// <summary>
        /// The IDs are long and default to 0, so an input that leaves out an ID yields 0 for it.
        /// </summary>
        [DataMember]
        public long CustomerID
        {
            get { return _customerID; }
            set { _customerID = value; }
        }
        /// <summary>
        /// 客户名
        /// </summary>
        private string _customerName;
        [DataMember]
        public string CustomerName
        {
            get { return _customerName; }
            set { _customerName = value; }
        }
        /// <summary>
        /// 联系人（客户联系人）
        /// </summary>
        private string _contactName;
        [DataMember]
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }
        /// <summary>
        /// 联系人电话
        /// </summary>
        private string _contactPhone;
        [DataMember]
        public string ContactPhone
        {
            get { return _contactPhone; }
            set { _contactPhone = value; }
        }
        /// <summary>
        /// 项目ID（小区）
        /// </summary>
        private long _precinctID;
        [DataMember]
        public long PrecinctID 
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        private string _precinctName;
        [DataMember]
        public string PrecinctName
        {
            get { return _precinctName; }
            set { _precinctName = value; }
        }
        /// <summary>
        /// 房号ID
        /// </summary>
        private long _customerRoomID;
        [DataMember]
        public long CustomerRoomID
        {
            get { return _customerRoomID; }
            set { _customerRoomID = value; }
        }
        /// <summary>
        /// 房号
        /// </summary>
        private string _customerRoomName;
        [DataMember]
        public string CustomerRoomName
        {
            get { return _customerRoomName; }
            set { _customerRoomName = value; }
        }
        /// <summary>
        /// 服务类别：Repair=1,Installation=2,Complain=3,Consulting=4,ContractService=5
        /// </summary>
        private int _servicetype;
        /// <summary>
        /// ServiceType is a bare int with no enum behind it, so a value outside the listed codes is
        /// stored and serialized unchanged.
        /// </summary>
        [DataMember]
        public int ServiceType
        {
            get { return _servicetype; }
            set { _servicetype = value; }
        }
        /// <summary>
        /// 来源：0=客户报事,1=工程部发起,2=客服发起,3=抢险报事，4=生命体征
        /// </summary>
        private int _source;
        /// <summary>
        /// The field is _source, but the property, and so the serialized name, is Sources, and
        /// input must use "Sources" for this value to bind.
        /// </summary>
        [DataMember]
        public int Sources
        {
            get { return _source; }
            set { _source = value; }
        }
        /// <summary>
        /// 服务内容
        /// </summary>
        private string _content;
        [DataMember]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
        /// <summary>
        /// DBID is an int auto-property, unlike the long IDs above, so it cannot hold values above
        /// Int32.MaxValue.
        /// </summary>
        [DataMember]
        public int DBID
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 投诉图片流集合
    /// </summary>
    [DataContract]
    public class FeedbackPhotoList
    {
        /// <summary>
        /// 图片名称
        /// </summary>
        private string _filename;
        [DataMember]
        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }
        /// <summary>
        /// 图片链接地址
        /// </summary>
        private string _urL;
        /// <summary>
        /// The link is kept as text and is not checked to be a well-formed address.
        /// </summary>
        [DataMember]
        public string URL
        {
            get { return _urL; }
            set { _urL = value; }
        }
        /// <summary>
        /// The photo ID is long and stays 0 when the input does not supply it.
        /// </summary>
        private long _iD;
        [DataMember]
        public long ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
    }


}
