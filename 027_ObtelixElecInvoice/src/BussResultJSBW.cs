/*
 * Holds one result of an invoice service call as plain string fields plus a list of BussRowsJSBW
 * rows. The class only stores and returns values and runs no checks, so every field stays null
 * until assigned and any code, count or date is kept as raw text. It repeats the single-invoice
 * fields fp_hm, fp_dm, kprq, url and pdf_key at top level, while rows carries the same kind of
 * data for each entry.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    public class BussResultJSBW
    {
        private string _msg;
        private string _result;
        private string _total;
        private string _url;
        private string _pdf_key;
        private string _fp_hm;
        private string _fp_dm;
        private string _kprq;
        /// <summary>
        /// Null until a list is set; the setter keeps the caller's list reference, so later changes
        /// to that list show through rows.
        /// </summary>
        private List<BussRowsJSBW> _rows;
        /// <summary>
        /// 错误描述
        /// </summary>
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// 返回编码
        /// </summary>
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// 下载消息,数量
        /// </summary>
        public string total
        {
            get { return _total; }
            set { _total = value; }
        }
        /// <summary>
        /// 单张发票PDF下载地址
        /// </summary>
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// pdf_key,首张发票标志
        /// </summary>
        public string pdf_key
        {
            get { return _pdf_key; }
            set { _pdf_key = value; }
        }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fp_hm
        {
            get { return _fp_hm; }
            set { _fp_hm = value; }
        }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fp_dm
        {
            get { return _fp_dm; }
            set { _fp_dm = value; }
        }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq
        {
            get { return _kprq; }
            set { _kprq = value; }
        }
        /// <summary>
        /// 返回内容
        /// </summary>
        public List<BussRowsJSBW> rows
        {
            get { return _rows; }
            set { _rows = value; }
        }
    }
}
