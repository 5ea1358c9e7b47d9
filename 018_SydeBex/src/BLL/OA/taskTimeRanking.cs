/*
 * Plain holder for one task entry: its handler, step, content, a decimal TimeOut value and a link.
 * Each property only reads or writes its backing field, with no checks or conversion.
 */
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
using Obtelix.Interface;

namespace SydeBex.BLL.OA
{
    public class taskTimeRanking
    {
        private string _title;
        private string _serialnum;
        private string _content;
        private string _handleraccount;
        private string _handlername;
        private string _stepname;
        private decimal _timeout;
        private string _linkurl;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string SerialNum
        {
            get { return _serialnum; }
            set { _serialnum = value; }
        }
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }
        public string HandlerAccount
        {
            get { return _handleraccount; }
            set { _handleraccount = value; }
        }
        public string HandlerName
        {
            get { return _handlername; }
            set { _handlername = value; }
        }
        public string StepName
        {
            get { return _stepname; }
            set { _stepname = value; }
        }
        /// <summary>
        /// Decimal, so a fractional value is kept exactly as it is assigned.
        /// </summary>
        public decimal TimeOut
        {
            get { return _timeout; }
            set { _timeout = value; }
        }
        public string LinkUrl
        {
            get { return _linkurl; }
            set { _linkurl = value; }
        }
    }
}
