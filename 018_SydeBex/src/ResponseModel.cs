using System.Collections.Generic;

namespace SydeBex
{
    /// <summary>
    /// Response请求数据包
    /// </summary>
    public class RsponsePackage
    {
        /// <summary>
        /// 头信息
        /// </summary>
        public Head Head { get; set; }
        /// <summary>
        /// 应答信息
        /// </summary>
        public ResponseData Data { get; set; }
    }

    /// <summary>
    /// 装修返回对象
    /// </summary>
    public class FitmentRsponsePackage
    {
        /// <summary>
        /// 头信息
        /// </summary>
        public Head Head { get; set; }
        /// <summary>
        /// Fitment单类型的对象
        /// </summary>
        public FitmentResponseData Data { get; set; }
    }

    /// <summary>
    /// 装修Response包体类
    /// </summary>
    public class FitmentResponseData
    {
        /// <summary>
        /// There is no default value: the parameterless constructor leaves both code and message
        /// null.
        /// </summary>
        private string _code;
        private string _msg;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public FitmentResponseData()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cd">Code</param>
        /// <param name="msg">Message</param>
        public FitmentResponseData(string cd, string msg)
        {
            // The (code, message) constructor sets only these two, and FitmentID stays 0 until it
            // is assigned.
            _code = cd;
            _msg = msg;
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string NWRespCode
        {
            // Same name as ResponseData.NWRespCode, so clients can read the result code the same
            // way from both reply types.
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string NWErrMsg
        {
            get { return _msg; }
            set { _msg = value; }
        }

        /// <summary>
        /// 装修ID
        /// </summary>
        public long FitmentID
        {
            // Zero means no ID was set, for example in an error reply built from code and message
            // only.
            get;
            set;
        }
    }

    /// <summary>
    /// 应答包体类
    /// </summary>
    public class ResponseData
    {
        /// <summary>
        /// Without the (code, message) constructor, _Record stays null and Record returns null.
        /// </summary>
        private string _code;
        private string _msg;
        /// <summary>
        /// Set only through the RecordCount or Record setters; it is never recounted from the list
        /// afterwards.
        /// </summary>
        private int _recordCount;
        /// <summary>
        /// Independent of RecordCount: the total across all pages is supplied by the caller.
        /// </summary>
        private int _totalRecordCount;
        private List<object> _Record;

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ResponseData()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cd">Code</param>
        /// <param name="msg">Message</param>
        public ResponseData(string cd, string msg)
        {
            // Only this constructor creates an empty list, so Add can be called on Record right
            // away.
            _code = cd;
            _msg = msg;
            _Record = new List<object>();
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string NWRespCode
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string NWErrMsg
        {
            get { return _msg; }
            set { _msg = value; }
        }

        /// <summary>
        /// 当前页记录条数
        /// </summary>
        public int RecordCount
        {
            // Items added later through Record.Add do not change this value; only assigning a new
            // list updates it.
            get { return _recordCount; }
            set { _recordCount = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage
        {
            // Never derived from TotalRecordCount; the caller must set it, for example 45 records
            // at 10 per page gives 5.
            get;
            set;
        }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalRecordCount
        {
            // Stays 0 unless the caller sets it, even when Record holds items.
            get { return _totalRecordCount; }
            set { _totalRecordCount = value; }
        }

        /// <summary>
        /// object集合
        /// </summary>
        public List<object> Record
        {
            // Returns the live list, so changes made through the getter skip the RecordCount
            // update.
            get { return _Record; }
            set
            {
                // Runs before the list is stored, so a null value throws NullReferenceException
                // and leaves both _Record and RecordCount unchanged.
                RecordCount = value.Count;
                // Keeps the caller's list instance rather than a copy.
                _Record = value;
            }
        }
    }

    /// <summary>
    /// 修改Response包体类
    /// </summary>
    public class ModifyResponseData : ResponseData
    {
        /// <summary>
        /// 数据最新同步时间
        /// </summary>
        public string LastUpdateTime
        {
            // Kept as a string, so its format is whatever the producer writes; the base paging and
            // record fields are inherited unchanged.
            get;
            set;
        }
    }
}
