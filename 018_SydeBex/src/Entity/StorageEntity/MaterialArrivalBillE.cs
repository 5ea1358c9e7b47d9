using System;

namespace SydeBex.Entity.StorageEntity
{
    /// <summary>
    /// 材料到货单
    /// </summary>
    public class MaterialArrivalBillE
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
            // Defaults to 0 until assigned.
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 到货单号
        /// </summary>
        private string _billno;
        /// <summary>
        /// 到货单号
        /// </summary>
        public string BillNo
        {
            get { return _billno; }
            set { _billno = value; }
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
            // Detail lines also carry MaterialBuyBillID, and nothing here keeps them equal to this
            // value.
            get { return _materialbuybillid; }
            set { _materialbuybillid = value; }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        private long _storehouseid;
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long StoreHouseID
        {
            get { return _storehouseid; }
            set { _storehouseid = value; }
        }
        /// <summary>
        /// 到货日期
        /// </summary>
        private DateTime _materialarrivaldate;
        /// <summary>
        /// 到货日期
        /// </summary>
        public DateTime MaterialArrivalDate
        {
            // Both the arrival date and the sign-off date read DateTime.MinValue when unset. There
            // is no ordering check between them.
            get { return _materialarrivaldate; }
            set { _materialarrivaldate = value; }
        }
        /// <summary>
        /// 签收日期
        /// </summary>
        private DateTime _materialcheckdate;
        /// <summary>
        /// 签收日期
        /// </summary>
        public DateTime MaterialCheckDate
        {
            get { return _materialcheckdate; }
            set { _materialcheckdate = value; }
        }
        /// <summary>
        /// 材料收货人
        /// </summary>
        private long _receiveuserid;
        /// <summary>
        /// 材料收货人
        /// </summary>
        public long ReceiveUserID
        {
            // 0 means no receiver has been set.
            get { return _receiveuserid; }
            set { _receiveuserid = value; }
        }
        /// <summary>
        /// 签收状态
        /// </summary>
        private int _checkstate;
        /// <summary>
        /// 签收状态
        /// </summary>
        public int CheckState
        {
            // This is an int code with no values defined in this class. An unset record reads 0.
            get { return _checkstate; }
            set { _checkstate = value; }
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
            // Reads DateTime.MinValue until assigned.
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
            // Reads DateTime.MinValue until the record has been updated and the value set.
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
