/*
 * Holds the fields of a payment pre-create request as plain string properties. Each is backed by
 * its own private field, with no checks or conversion, so amounts and timestamps stay in whatever
 * text format the caller sets. Renaming a lower-case property changes its name in any serializer
 * output that uses property names.
 */
namespace SydeBex.Entity.Charge
{
    public class AiPayPreCreateEntity
    {
        private string _version;
        /// <summary>
        /// 版本号
        /// </summary>
        public string version
        {
            get { return this._version; }
            set { this._version = value; }
        }
        private string _mchnt_cd;
        /// <summary>
        /// 子商户号 
        /// </summary>
        public string mchnt_cd
        {
            get { return this._mchnt_cd; }
            set { this._mchnt_cd = value; }
        }
        private string _random_str;
        /// <summary>
        /// 随机字符串
        /// </summary>
        public string random_str
        {
            get { return this._random_str; }
            set { this._random_str = value; }
        }
        /// <summary>
        /// Stored as a text code; the summary lists the known codes, and nothing here checks the
        /// value against them.
        /// </summary>
        private string _order_type;
        /// <summary>
        /// 订单种类 01线上正扫 04线上逆扫 08二维码扫设备商码 20 .NFC交通卡支付 25 动态 二维码
        /// </summary>
        public string order_type
        {
            get { return this._order_type; }
            set { this._order_type = value; }
        }
        /// <summary>
        /// The amount is a string, so its unit and formatting depend entirely on whoever sets it.
        /// </summary>
        private string _order_amt;
        /// <summary>
        /// 金额
        /// </summary>
        public string order_amt
        {
            get { return this._order_amt; }
            set { this._order_amt = value; }
        }

        private string _mchnt_order_no;
        /// <summary>
        /// 订单号
        /// </summary>
        public string mchnt_order_no
        {
            get { return this._mchnt_order_no; }
            set { this._mchnt_order_no = value; }
        }

        /// <summary>
        /// The transaction time is kept as text, and no parsing or format is applied here.
        /// </summary>
        private string _txn_begin_ts;
        /// <summary>
        /// 交易时间
        /// </summary>
        public string txn_begin_ts
        {
            get { return this._txn_begin_ts; }
            set { this._txn_begin_ts = value; }
        }
        private string _goods_des;
        /// <summary>
        /// 商品描述
        /// </summary>
        public string goods_des
        {
            get { return this._goods_des; }
            set { this._goods_des = value; }
        }
        private string _term_id;
        /// <summary>
        /// 终端号
        /// </summary>
        public string term_id
        {
            get { return this._term_id; }
            set { this._term_id = value; }
        }
        private string _term_ip;
        /// <summary>
        /// The only property here without a summary; like the rest, it just stores the string.
        /// </summary>
        public string term_ip
        {
            get { return this._term_ip; }
            set { this._term_ip = value; }
        }

        private string _addn_inf;
        /// <summary>
        /// 追加数据域
        /// </summary>
        public string addn_inf
        {
            get { return this._addn_inf; }
            set { this._addn_inf = value; }
        }
        private string _notify_url;
        /// <summary>
        /// 通知地址
        /// </summary>
        public string notify_url
        {
            get { return this._notify_url; }
            set { this._notify_url = value; }
        }

        /// <summary>
        /// Plain storage for the signature value; nothing in this class computes or verifies it.
        /// </summary>
        private string _sign;
        /// <summary>
        /// 签名
        /// </summary>
        public string sign
        {
            get { return this._sign; }
            set { this._sign = value; }
        }

        /// <summary>
        /// A second terminal number, kept apart from term_id.
        /// </summary>
        private string _reserved_fy_term_id;
        /// <summary>
        /// 富友终端号
        /// </summary>
        public string reserved_fy_term_id
        {
            get { return this._reserved_fy_term_id; }
            set { this._reserved_fy_term_id = value; }
        }
    }
}
