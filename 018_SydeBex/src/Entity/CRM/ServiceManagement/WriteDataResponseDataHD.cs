/*
 * Defines a data-contract write result: an error message, an array of successful IDs and a list of
 * failure entries, each a string array. None of these is initialized, so each stays null until it
 * is set.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 返回数据对象
    /// </summary>
    [DataContract]
    public class WriteDataResponseDataHD
    {
        private string _errmsg;
        [DataMember]
        public string errmsg
        {
            get { return _errmsg; }
            set { _errmsg = value; }
        }
        /// <summary>
        /// 成功上传的ID
        /// </summary>
        private string[] _successID;
        [DataMember]
        public string[] successID
        {
            get { return _successID; }
            set { _successID = value; }
        }
        /// <summary>
        /// 上传失败的信息
        /// </summary>
        private List<string[]> _failID;
        /// <summary>
        /// This type does not fix the array length or the order of contents in each failure entry.
        /// </summary>
        [DataMember]
        public List<string[]> failID
        {
            get { return _failID; }
            set { _failID = value; }
        }
    }
}
