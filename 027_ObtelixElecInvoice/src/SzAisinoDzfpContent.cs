/*
 * Describes one invoice request body: buyer details, notes, issuer names, a UID and a list of
 * SzAisinoDzfpDetail line items. Every property is a plain get/set over a private field with no
 * defaults, so unset values read as null.
 */
using System.Collections.Generic;

namespace Obtelix.ElecInvoice
{
    /// <summary>
    /// 发票请求报文
    /// </summary>
    public class SzAisinoDzfpContent
    {
        private string _SFFFP;//是否开具纸质发票
        private string _HCSDYLZFPDM;//换出发票代码
        private string _HCSDYLZFPHM;//换出发票号码
        private string _GFQYMC;//购买方企业名称
        private string _GFQYSH;//购买方企业税号
        private string _GFYHZH;//购买方银行账号
        private string _GFDZDH;//购买方地址电话
        private string _BZ;//备注
        private string _GJC1;//开票产品模板1
        private string _GJC2;//开票产品模板2
        /// <summary>
        /// This field is not initialized, so details is null on a new instance. Assign a list
        /// before adding line items.
        /// </summary>
        private List<SzAisinoDzfpDetail> _details;//产品列表
        private string _GFPHONE;//购方手机号
        private string _GFEMAIL;//购方邮箱
        private string _FPLB;//发票类别
        private string _KPR;//开票人
        private string _SKR;//收款人
        private string _FHR;//复核人
        
        /// <summary>
        /// UID is stored as given; nothing here generates it or checks that it is unique.
        /// </summary>
        private string _UID;//唯一标识符

        /// <summary>
        /// Although the field comment describes a yes/no choice, SFFFP is a string, so this class
        /// accepts any text for it.
        /// </summary>
        public string SFFFP
        {
            get { return _SFFFP; }
            set { _SFFFP = value; }
        }
        /// <summary>
        /// HCSDYLZFPDM and HCSDYLZFPHM form a pair, but this class does not require one when the
        /// other is set.
        /// </summary>
        public string HCSDYLZFPDM
        {
            get { return _HCSDYLZFPDM; }
            set { _HCSDYLZFPDM = value; }
        }
        public string HCSDYLZFPHM
        {
            get { return _HCSDYLZFPHM; }
            set { _HCSDYLZFPHM = value; }
        }
        public string GFQYMC
        {
            get { return _GFQYMC; }
            set { _GFQYMC = value; }
        }
        public string GFQYSH
        {
            get { return _GFQYSH; }
            set { _GFQYSH = value; }
        }
        public string GFYHZH
        {
            get { return _GFYHZH; }
            set { _GFYHZH = value; }
        }
        public string GFDZDH
        {
            get { return _GFDZDH; }
            set { _GFDZDH = value; }
        }
        public string BZ
        {
            get { return _BZ; }
            set { _BZ = value; }
        }
        public string GJC1
        {
            get { return _GJC1; }
            set { _GJC1 = value; }
        }
        public string GJC2
        {
            get { return _GJC2; }
            set { _GJC2 = value; }
        }
        public string GFPHONE
        {
            get { return _GFPHONE; }
            set { _GFPHONE = value; }
        }
        public string GFEMAIL
        {
            get { return _GFEMAIL; }
            set { _GFEMAIL = value; }
        }
        public string FPLB
        {
            get { return _FPLB; }
            set { _FPLB = value; }
        }
        public string KPR
        {
            get { return _KPR; }
            set { _KPR = value; }
        }
        public string SKR
        {
            get { return _SKR; }
            set { _SKR = value; }
        }
        public string FHR
        {
            get { return _FHR; }
            set { _FHR = value; }
        }
        public string UID
        {
            get { return _UID; }
            set { _UID = value; }
        }

        /// <summary>
        /// The getter hands out the stored list itself, not a copy, so adding or removing items
        /// through it changes this object.
        /// </summary>
        public List<SzAisinoDzfpDetail> details
        {
            get { return _details; }
            set { _details = value; }
        }
    }

}
