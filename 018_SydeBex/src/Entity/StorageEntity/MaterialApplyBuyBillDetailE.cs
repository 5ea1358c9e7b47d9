/*
 * Holds one line of a material purchase or requisition bill. It covers the material, price,
 * quantity, supplier and quality details and need date. It also keeps running counts of how much
 * of the line has moved into purchase orders, arrival bills and storage bills. The class only
 * stores values and computes none of the counts, totals or prices from another field, so the code
 * that fills a line must keep them in step.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class MaterialApplyBuyBillDetailE
    {
        private long _id;
        /// <summary>
        /// Links the line to its bill. It reads 0 when unset, which the class cannot tell apart
        /// from a real ID.
        /// </summary>
        private long _materialapplybuybillid;
        private long _materialid;
        private decimal _price;
        private decimal _mount;
        private long _storehousebillid;
        private string _remark;
        private string _usage;
        /// <summary>
        /// DemandInDate is a non-nullable DateTime, so a line without a need date reads
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _demandindate;
        private decimal _checkamount;
        private decimal _totalprice;
        private string _purvey;
        private string _purveyphone;
        private string _qualityrequire;
        private decimal _refprice;
        private decimal _countinbuybill;
        private decimal _countinarrivalbill;
        private decimal _countinstorehousebill;
        private decimal _checkprice;
        private decimal _stockamount;
        private long _isuse;
        private string _overintroduction;

        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 物料采购/领用申请单ID
        /// </summary>
        public long MaterialApplyBuyBillID
        {
            get { return _materialapplybuybillid; }
            set { _materialapplybuybillid = value; }
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialID
        {
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Mount
        {
            get { return _mount; }
            set { _mount = value; }
        }
        /// <summary>
        /// 出入库单ID
        /// </summary>
        public long StoreHouseBillID
        {
            get { return _storehousebillid; }
            set { _storehousebillid = value; }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 物料用途说明
        /// </summary>
        public string Usage
        {
            get { return _usage; }
            set { _usage = value; }
        }
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime DemandInDate
        {
            get { return _demandindate; }
            set { _demandindate = value; }
        }
        /// <summary>
        /// 入库数量
        /// </summary>
        public decimal CheckAmount
        {
            get { return _checkamount; }
            set { _checkamount = value; }
        }
        /// <summary>
        /// 指导金额
        /// </summary>
        public decimal TotalPrice
        {
            get { return _totalprice; }
            // TotalPrice is not worked out from Price and Mount. With Price 5 and Mount 4, it
            // still reads 0 until it is set.
            set { _totalprice = value; }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        public string Purvey
        {
            get { return _purvey; }
            set { _purvey = value; }
        }
        /// <summary>
        /// 供应商电话
        /// </summary>
        public string PurveyPhone
        {
            get { return _purveyphone; }
            // Supplier name, phone and quality requirement are free text with no format check, and
            // they start null.
            set { _purveyphone = value; }
        }
        /// <summary>
        /// 质量要求
        /// </summary>
        public string QualityRequire
        {
            get { return _qualityrequire; }
            set { _qualityrequire = value; }
        }
        /// <summary>
        /// 参考价格
        /// </summary>
        public decimal RefPrice
        {
            get { return _refprice; }
            set { _refprice = value; }
        }
        /// <summary>
        /// 已转入采购订单数
        /// </summary>
        public decimal CountInBuyBill
        {
            // The three CountIn fields are decimal, so part quantities can be recorded, and
            // nothing here keeps them at or below Mount.
            get { return _countinbuybill; }
            set { _countinbuybill = value; }
        }
        /// <summary>
        /// 已转入采购到货单数
        /// </summary>
        public decimal CountInArrivalBill
        {
            get { return _countinarrivalbill; }
            set { _countinarrivalbill = value; }
        }
        /// <summary>
        /// 已转入入库单数
        /// </summary>
        public decimal CountInStoreHouseBill
        {
            get { return _countinstorehousebill; }
            set { _countinstorehousebill = value; }
        }
        /// <summary>
        /// 采购单价
        /// </summary>
        public decimal CheckPrice
        {
            get { return _checkprice; }
            // CheckPrice stands apart from Price and RefPrice. The setters never copy one price
            // into another, so each must be set on its own.
            set { _checkprice = value; }
        }
        /// <summary>
        /// 库存量
        /// </summary>
        public decimal StockAmount
        {
            get { return _stockamount; }
            set { _stockamount = value; }
        }
        /// <summary>
        /// 是否进行统计使用(1统计物料,2直接采购无需统计)
        /// </summary>
        public long IsUse
        {
            get { return _isuse; }
            // IsUse is a long that defaults to 0, which is neither of the two codes in its
            // summary, so an unset line carries a value outside that set.
            set { _isuse = value; }
        }
        /// <summary>
        /// 超额说明
        /// </summary>
        public string OverIntroduction
        {
            get { return _overintroduction; }
            set { _overintroduction = value; }
        }
    }
}
