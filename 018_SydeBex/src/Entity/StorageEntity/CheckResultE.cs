/*
 * Records one stock-take result line for a scheme, material, warehouse and batch. It keeps the
 * book quantity, counted quantity, unit price, book value and the signed gain or loss figures,
 * plus the linked stock bill and the last updater. The class only stores these values, and none of
 * the amounts is calculated from the others here, so any relation between book and counted figures
 * must be kept by the code that fills the object.
 */
using System;

namespace SydeBex.Entity.StorageEntity
{
    public class CheckResultE
    {
        private long _id;
        private long _checkschemeid;
        private long _materialid;
        private long _storehouseid;
        private string _batchno;
        private decimal _accountamount;
        private decimal _actualamount;
        private long _storehousebillid;
        private long _updateuserid;
        private DateTime _updatedate;
        private decimal _accountprice;
        private decimal _accountbalance;
        private decimal _adjustbalance;
        private decimal _adjustamount;
        /// <summary>
        /// ID, UpdateUserID and UpdateDate carry no summaries. When unset, the IDs read 0 and
        /// UpdateDate reads DateTime.MinValue.
        /// </summary>
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 盘点方案ID
        /// </summary>
        public long CheckSchemeID
        {
            get { return _checkschemeid; }
            set { _checkschemeid = value; }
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
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo
        {
            get { return _batchno; }
            set { _batchno = value; }
        }
        /// <summary>
        /// 账面数量
        /// </summary>
        public decimal AccountAmount
        {
            get { return _accountamount; }
            // Quantities and money use decimal, so base-ten values such as 0.1 are held exactly
            // and their sums do not drift as they would with double.
            set { _accountamount = value; }
        }
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal ActualAmount
        {
            get { return _actualamount; }
            set { _actualamount = value; }
        }
        /// <summary>
        /// 盘点的出入库单据ID
        /// </summary>
        public long StoreHouseBillID
        {
            get { return _storehousebillid; }
            // StoreHouseBillID reads 0 when no bill is linked, since a long cannot be null.
            set { _storehousebillid = value; }
        }
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
        public DateTime UpdateDate
        {
            get { return _updatedate; }
            set { _updatedate = value; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal AccountPrice
        {
            get { return _accountprice; }
            set { _accountprice = value; }
        }
        /// <summary>
        /// 账面金额
        /// </summary>
        public decimal AccountBalance
        {
            get { return _accountbalance; }
            set { _accountbalance = value; }
        }
        /// <summary>
        /// 盘盈金额/盘亏金额(有正负)，批次盘点时有值
        /// </summary>
        public decimal AdjustBalance
        {
            get { return _adjustbalance; }
            // AdjustBalance and AdjustAmount may be negative. The setters apply no sign check or
            // bound, so any decimal is accepted.
            set { _adjustbalance = value; }
        }
        /// <summary>
        /// 盘盈数量/盘亏数量(有正负)，批次盘点时有值
        /// </summary>
        public decimal AdjustAmount
        {
            get { return _adjustamount; }
            set { _adjustamount = value; }
        }
    }
}
