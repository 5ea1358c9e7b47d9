/*
 * Holds one payment message's fields as string properties with public getters and setters and no
 * logic, so values keep whatever text the caller sets.
 */
namespace ObteLix.PayInterface
{
    public class AiPayPreCreateEntity
    {
        public string result_code { get; set; }
        public string result_msg { get; set; }
        public string version { get; set; }
        public string mchnt_cd { get; set; }
        public string random_str { get; set; }
        public string order_type { get; set; }
        /// <summary>
        /// The amount is stored as text, and nothing here parses or range-checks it.
        /// </summary>
        public string order_amt { get; set; }
        public string mchnt_order_no { get; set; }
        public string txn_begin_ts { get; set; }
        public string goods_des { get; set; }
        public string term_id { get; set; }
        public string term_ip { get; set; }
        public string transaction_id { get; set; }
        public string addn_inf { get; set; }
        public string notify_url { get; set; }
        /// <summary>
        /// The signature is only stored here; this class neither computes nor verifies it.
        /// </summary>
        public string sign { get; set; }
        public string reserved_addn_inf { get; set; }
    }
}
