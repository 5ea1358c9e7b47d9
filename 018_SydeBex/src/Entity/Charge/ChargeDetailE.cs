/*
 * Describes one receivable charge detail as a flat record. It holds numeric IDs for the detail,
 * service order, customer, house, charge item and charge, their display names, the billing date
 * text, a paid flag, the amounts due and paid, the creation time and a remark. Each value sits in
 * a private field behind a get/set property with no logic, so the object holds only what it is
 * given.
 */
using System;
using Newtonsoft.Json;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 应收详情。
    /// </summary>
    public class ChargeDetailE
    {
        /// <summary>
        /// ID
        /// </summary>
        private Int64 _ID;

        /// <summary>
        /// All IDs in this class are Int64, so an unset ID reads as 0 rather than null. A stored 0
        /// therefore cannot be told apart from an ID that was never set.
        /// </summary>
        public Int64 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 业扩单ID
        /// </summary>
        private Int64 _ServicesID;

        public Int64 ServicesID
        {
            get { return _ServicesID; }
            set { _ServicesID = value; }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        private Int64 _CustomerID;

        public Int64 CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        private String _CustomerName;

        public String CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        /// <summary>
        /// 房屋ID
        /// </summary>
        private Int64 _HouseID;

        public Int64 HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        private String _HouseName;

        public String HouseName
        {
            get { return this._HouseName; }
            set { this._HouseName = value; }
        }

        /// <summary>
        /// 费项ID
        /// </summary>
        private Int64 _ChargeItemID;

        public Int64 ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }

        /// <summary>
        /// 费项名称
        /// </summary>
        private String _ChargeItemName;

        public String ChargeItemName
        {
            get { return this._ChargeItemName; }
            set { this._ChargeItemName = value; }
        }

        /// <summary>
        /// 账单ID
        /// </summary>
        private Int64 _ChargeID;

        public Int64 ChargeID
        {
            get { return _ChargeID; }
            set { _ChargeID = value; }
        }

        /// <summary>
        /// 账单名称
        /// </summary>
        private String _ChargeName;

        public String ChargeName
        {
            get { return _ChargeName; }
            set { _ChargeName = value; }
        }

        /// <summary>
        /// 计费日期
        /// </summary>
        private String _CalcDateStr;

        /// <summary>
        /// The billing date is kept as text, so this class does no date parsing or validation.
        /// </summary>
        public String CalcDateStr
        {
            get { return _CalcDateStr; }
            set { _CalcDateStr = value; }
        }

        /// <summary>
        /// 是否已缴费
        /// </summary>
        private int _IsPaid;

        /// <summary>
        /// IsPaid is an int, not a bool, so any integer can be stored. The class does not limit it
        /// to 0 or 1.
        /// </summary>
        public int IsPaid
        {
            get { return _IsPaid; }
            set { _IsPaid = value; }
        }

        /// <summary>
        /// 应交金额
        /// </summary>
        private decimal _ShouldPaid;

        /// <summary>
        /// ShouldPaid and ActualChargeSum are separate decimals and no balance is derived here. A
        /// caller subtracts them itself: 120.00 due and 80.00 paid leaves 40.00.
        /// </summary>
        public decimal ShouldPaid
        {
            get { return _ShouldPaid; }
            set { _ShouldPaid = value; }
        }

        /// <summary>
        /// 实交金额
        /// </summary>
        private decimal _ActualChargeSum;

        public decimal ActualChargeSum
        {
            get { return _ActualChargeSum; }
            set { _ActualChargeSum = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _CreateDate;

        /// <summary>
        /// CreateDate is a DateTime, so it reads DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private String _Remark;

        public String Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
