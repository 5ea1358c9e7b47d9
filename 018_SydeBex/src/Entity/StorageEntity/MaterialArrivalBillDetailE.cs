using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 材料到货单明细
    /// </summary>
    public class MaterialArrivalBillDetailE
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        private long _id;
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID
        {
            // Defaults to 0 until assigned by a caller.
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 材料到货单ID
        /// </summary>
        private long _materialarrivalbillid;
        /// <summary>
        /// 材料到货单ID
        /// </summary>
        public long MaterialArrivalBillID
        {
            // Links the line to its MaterialArrivalBillE header. The value 0 means no header has
            // been assigned.
            get { return _materialarrivalbillid; }
            set { _materialarrivalbillid = value; }
        }
        /// <summary>
        /// 采购单ID
        /// </summary>
        private long _materialbuybillid;
        /// <summary>
        /// 采购单ID
        /// </summary>
        public long MaterialBuyBillID
        {
            // This line holds references to the purchase bill, its detail, the purchase
            // application and its detail. Nothing here checks that they belong to the same chain.
            get { return _materialbuybillid; }
            set { _materialbuybillid = value; }
        }
        /// <summary>
        /// 采购单明细ID
        /// </summary>
        private long _materialbuybilldetailid;
        /// <summary>
        /// 采购单明细ID
        /// </summary>
        public long MaterialBuyBillDetailID
        {
            get { return _materialbuybilldetailid; }
            set { _materialbuybilldetailid = value; }
        }
        /// <summary>
        /// 采购申请单ID
        /// </summary>
        private long _materialapplybuybillid;
        /// <summary>
        /// 采购申请单ID
        /// </summary>
        public long MaterialApplyBuyBillID
        {
            get { return _materialapplybuybillid; }
            set { _materialapplybuybillid = value; }
        }
        /// <summary>
        /// 采购申请单明细ID
        /// </summary>
        private long _materialapplybuybilldetailid;
        /// <summary>
        /// 采购申请单明细ID
        /// </summary>
        public long MaterialApplyBuyBillDetailID
        {
            get { return _materialapplybuybilldetailid; }
            set { _materialapplybuybilldetailid = value; }
        }
        /// <summary>
        /// 材料标准分类ID
        /// </summary>
        private long _materialid;
        /// <summary>
        /// 材料标准分类ID
        /// </summary>
        public long MaterialID
        {
            // This is a plain long. The value is not looked up or validated here.
            get { return _materialid; }
            set { _materialid = value; }
        }
        /// <summary>
        /// 材料到货数量
        /// </summary>
        private decimal _materialarrivalcount;
        /// <summary>
        /// 材料到货数量
        /// </summary>
        public decimal MaterialArrivalCount
        {
            // Arrival and received counts are separate decimals. Nothing checks that the received
            // count stays at or below the arrival count.
            get { return _materialarrivalcount; }
            set { _materialarrivalcount = value; }
        }
        /// <summary>
        /// 材料收货数量
        /// </summary>
        private decimal _materialreceivecount;
        /// <summary>
        /// 材料收货数量
        /// </summary>
        public decimal MaterialReceiveCount
        {
            get { return _materialreceivecount; }
            set { _materialreceivecount = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createdatetime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime
        {
            // Reads DateTime.MinValue until a creation time is assigned.
            get { return _createdatetime; }
            set { _createdatetime = value; }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        private long _createuserid;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _createuserid; }
            set { _createuserid = value; }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        private DateTime _updatedatetime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime
        {
            // Reads DateTime.MinValue until the line has been updated and the value set.
            get { return _updatedatetime; }
            set { _updatedatetime = value; }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        private long _updateuserid;
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            get { return _updateuserid; }
            set { _updateuserid = value; }
        }
    }
}
