/*
 * Response shapes for an invoice-issuing call. An ElectronicInvResult carries an overall code and
 * message plus a list of ElectronicInvBody entries, each reporting one bill's own code and
 * message. Codes are strings, so "0" and "0000" are different values.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    public class ElectronicInvResult
    {
        private string _code;
        private string _msg;
        private List<ElectronicInvBody> _objects;
        /// <summary>
        /// 返回码（0000表示成功，其他异常）
        /// </summary>
        public string code
        {
            set { _code = value; }
            get { return _code; }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string msg
        {
            set { _msg = value; }
            get { return _msg; }
        }
        /// <summary>
        /// 返回成功的票据guid
        /// </summary>
        public List<ElectronicInvBody> objects
        {
            // Null until assigned, so a reader should check it before iterating.
            set { _objects = value; }
            get { return _objects; }
        }
    }
    public class ElectronicInvBody
    {
        private string _billGuid;
        private string _code;
        private string _msg;
        /// <summary>
        /// 税局返回票据GUID
        /// </summary>
        public string billGuid
        {
            set { _billGuid = value; }
            get { return _billGuid; }
        }

        /// <summary>
        /// 表示单张操作是否成功  0表示成功
        /// </summary>
        public string code
        {
            // Its doc comment gives 0 for success, not the 0000 of the overall result, so the two
            // levels need different comparisons.
            set { _code = value; }
            get { return _code; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string msg
        {
            set { _msg = value; }
            get { return _msg; }
        }
    }
}
