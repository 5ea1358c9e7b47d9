using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class VoucherU8CBillModel
    {
        public U8Cbillvo billvo { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class VoucherU8CDeleteModel
    {
        public string no_from { get; set; }
        public string no_to { get; set; }
        public string page_now { get; set; }
        public string page_size { get; set; }
        public string pk_casher { get; set; }
        public string pk_checked { get; set; }
        public string pk_glorgbook { get; set; }
        public string pk_manager { get; set; }
        public string pk_prepared { get; set; }
        public string pk_system { get; set; }
        public string pk_vouchertype { get; set; }
        public string prepareddate_from { get; set; }
        public string prepareddate_to { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class VoucherU8CSendModel
    {
        public List<voucher> voucher { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class U8Cbillvo
    {
        public List<U8Cparentvo> parentvo { get; set; }
        public List<U8Cchildren> children { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class U8Cchildren
    {
        public string szxmid { get; set; }
        public string dfbbje { get; set; }
        public string dfbbwsje { get; set; }
        public string scomment { get; set; }
        public string sl { get; set; }
        public string dfbbsj { get; set; }
        public string zyx1 { get; set; }
        public string zyx2 { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class U8Cparentvo
    {
        public string zyx1 { get; set; }
        public string hbbm { get; set; }
        public string pj_num { get; set; }
        public string pj_jsfs { get; set; }
        public string djlxbm { get; set; }
        public string ywbm { get; set; }
        public string zyx3 { get; set; }
        public string bzbm { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class details
    {
        public string creditamount { get; set; }
        public string localcreditamount { get; set; }
        public string pk_accsubj { get; set; }
        public string debitamount { get; set; }
        public string localdebitamount { get; set; }
        public string debitquantity { get; set; }
        public string creditquantity { get; set; }
        public string detailindex { get; set; }
        public string excrate2 { get; set; }
        public string explanation { get; set; }
        public string pk_currtype { get; set; }
        public string price { get; set; }
        public List<ass> ass { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class ass
    {
        public string checktypecode { get; set; }
        public string checkvaluecode { get; set; }
    }

    /// <summary>
    /// A part of a voucher sent to the U8 cloud (U8C) finance interface as JSON; the field names are the interface's.
    /// </summary>
    public class voucher
    {
        public string attachment { get; set; }
        public string explanation { get; set; }
        public string hasCashflowModified { get; set; }
        public string isdifflag { get; set; }
        public string no { get; set; }
        public string pk_corp { get; set; }
        public string pk_glorgbook { get; set; }
        public string pk_prepared { get; set; }
        public string pk_vouchertype { get; set; }
        public string prepareddate { get; set; }
        public string voucherkind { get; set; }
        public List<details> details { get; set; }
    }
}
