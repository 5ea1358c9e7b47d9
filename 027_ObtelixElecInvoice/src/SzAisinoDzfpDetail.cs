/*
 * Holds one invoice line item as eleven string properties over private fields, with no logic,
 * defaults or validation.
 */
namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 开票明细
    /// </summary>
    public class SzAisinoDzfpDetail
    {
        private string _KPMC;//开票明细
        private string _GGXH;//规格型号
        /// <summary>
        /// SL, KPSL and RMBJE are numeric in meaning but stored as strings. Their formatting is
        /// fixed by the caller, and no arithmetic links them here.
        /// </summary>
        private string _SL;//税率 
        private string _KPSL;//开票数量  
        private string _RMBJE;//金额     

        private string _SPFWSSBM;//商品服务税收编码
        private string _KPDW;//开票单位
        /// <summary>
        /// ZKJE is independent of RMBJE in this class; nothing subtracts the discount or checks it
        /// against the amount.
        /// </summary>
        private string _ZKJE;//折扣金额
        /// <summary>
        /// YHZCBS, LSLBS and ZZSTSGL are separate strings with no cross-check, so any combination
        /// of them can be set.
        /// </summary>
        private string _YHZCBS;//优惠政策标识
        private string _LSLBS;//零税率
        private string _ZZSTSGL;//增值税特殊管理

        public string KPMC
        {
            get { return _KPMC; }
            set { _KPMC = value; }
        }
        public string GGXH
        {
            get { return _GGXH; }
            set { _GGXH = value; }
        }
        public string SL
        {
            get { return _SL; }
            set { _SL = value; }
        }
        public string KPSL
        {
            get { return _KPSL; }
            set { _KPSL = value; }
        }
        public string RMBJE
        {
            get { return _RMBJE; }
            set { _RMBJE = value; }
        }
       public string SPFWSSBM
        {
            get { return _SPFWSSBM; }
            set { _SPFWSSBM = value; }
        }
        public string KPDW
        {
            get { return _KPDW; }
            set { _KPDW = value; }
        }
        public string ZKJE
        {
            get { return _ZKJE; }
            set { _ZKJE = value; }
        }
        public string YHZCBS
        {
            get { return _YHZCBS; }
            set { _YHZCBS = value; }
        }
        public string LSLBS
        {
            get { return _LSLBS; }
            set { _LSLBS = value; }
        }
        public string ZZSTSGL
        {
            get { return _ZZSTSGL; }
            set { _ZZSTSGL = value; }
        }
    }
}
