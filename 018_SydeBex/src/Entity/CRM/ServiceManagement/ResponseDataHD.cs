/*
 * Defines two data-contract reply shapes. ResponseDataHD reports a state, an error message, a
 * success count, the IDs that succeeded and per-item failure details. ResponseForJL reports an
 * error message, a state, an integer count and a list of CustomerRoom items. Serialized names
 * follow the property names, so the first uses lower-case keys while the second mixes Errmsg,
 * State and Count with list.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SydeBex.Entity.CRM.ServiceManagement
{
    /// <summary>
    /// 取得维修返回数量对象
    /// </summary>
    [DataContract]
    public class ResponseDataHD
    {
        private string _errmsg;
        [DataMember]
        public string errmsg
        {
            get { return _errmsg; }
            set { _errmsg = value; }
        }
        /// <summary>
        /// success成功  false失败 exception异常
        /// </summary>
        private string _state;
        [DataMember]
        public string state
        {
            get { return _state; }
            set { _state = value; }
        }
        /// <summary>
        /// 本次成功上传的数据总数
        /// </summary>
        private string _successNumber;
        /// <summary>
        /// The count arrives as a string, so it must be parsed before any arithmetic, and nothing
        /// ties it to the length of listSuccessProblemId.
        /// </summary>
        [DataMember]
        public string successNumber
        {
            get { return _successNumber; }
            set { _successNumber = value; }
        }
        /// <summary>
        /// 成功上传的维修单ID
        /// </summary>
        private string[] _listSuccessProblemId;
        [DataMember]
        public string[] listSuccessProblemId 
        {
            get { return _listSuccessProblemId; }
            set { _listSuccessProblemId = value; }
        }
        /// <summary>
        /// 上传失败的维修单详细信息
        /// </summary>
        private List<string[]> _listFaildProblemDetail;
        /// <summary>
        /// Each failure is a string array whose length and element order nothing here fixes, and
        /// with no initializer the list is null until it is set.
        /// </summary>
        [DataMember]
        public List<string[]> listFaildProblemDetail
        {
            get { return _listFaildProblemDetail; }
            set { _listFaildProblemDetail = value; }
        }
    }

    [DataContract]
    public class ResponseForJL
    {
        private string _errmsg;
        [DataMember]
        public string Errmsg
        {
            get { return _errmsg; }
            set { _errmsg = value; }
        }
        private string _state;
        [DataMember]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Count is stored apart from list, so it can differ from list.Count, and an unset Count
        /// stays 0.
        /// </summary>
        private int _count;
        [DataMember]
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        private List<CustomerRoom> _list;
        [DataMember]
        public List<CustomerRoom> list
        {
            get { return _list; }
            set { _list = value; }
        }
    }
  
}
