using System.Collections.Generic;

namespace SydeBex.Entity.Charge
{
    /// <summary>
    /// 预交费返回的交费记录类
    /// </summary>
    public class PreChargeHz
    {
        /// <summary>
        /// 余额
        /// </summary>
        private string _Balance;
        /// <summary>
        /// 余额
        /// </summary>
        public string Balance
        {
            // Balance is a string, so it must be parsed before any arithmetic.
            get { return _Balance; }
            set { _Balance = value; }
        }

        /// <summary>
        /// 预交设置单 ID
        /// </summary>
        private string _PrePaidID;
        /// <summary>
        /// 预交设置单 ID
        /// </summary>
        public string PrePaidID
        {
            get { return _PrePaidID; }
            set { _PrePaidID = value; }
        }

        /// <summary>
        /// 预交设置单名称
        /// </summary>
        private string _PrePaidName;
        /// <summary>
        /// 预交设置单名称
        /// </summary>
        public string PrePaidName
        {
            get { return _PrePaidName; }
            set { _PrePaidName = value; }
        }

        /// <summary>
        /// 收费项目 ID
        /// </summary>
        private string _ChargeItemID;
        /// <summary>
        /// 收费项目 ID
        /// </summary>
        public string ChargeItemID
        {
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }

        /// <summary>
        /// 收费项目名称
        /// </summary>
        private string _ChargeItemName;
        /// <summary>
        /// 收费项目名称
        /// </summary>
        public string ChargeItemName
        {
            get { return _ChargeItemName; }
            set { _ChargeItemName = value; }
        }

        /// <summary>
        /// 交费记录明细
        /// </summary>
        private List<PreChargeMx> _Details;
        /// <summary>
        /// 交费记录明细
        /// </summary>
        public List<PreChargeMx> Details
        {
            // Details is not initialised here, so it is null until it is set; callers must check
            // for null before iterating.
            get { return _Details; }
            set { _Details = value; }
        }
    }

    /// <summary>
    /// 预交费返回的交费记录明细类
    /// </summary>
    public class PreChargeMx
    {
        /// <summary>
        /// 实收金额
        /// </summary>
        private string _OrderAmount;
        /// <summary>
        /// 实收金额
        /// </summary>
        public string OrderAmount
        {
            // OrderAmount is the amount actually received, held as a string like Balance.
            get { return _OrderAmount; }
            set { _OrderAmount = value; }
        }

        /// <summary>
        /// 订单单号
        /// </summary>
        private string _OrderNum;
        /// <summary>
        /// 订单单号
        /// </summary>
        public string OrderNum
        {
            get { return _OrderNum; }
            set { _OrderNum = value; }
        }

        /// <summary>
        /// 交费记录 ID
        /// </summary>
        private string _BillNo;
        /// <summary>
        /// BillNo is the payment record ID.
        /// </summary>
        public string BillNo
		{
            get { return _BillNo; }
            set { _BillNo = value; }
        }

        /// <summary>
        /// 收费项目 ID
        /// </summary>
        private string _ChargeItemID;
        /// <summary>
        /// 收费项目 ID
        /// </summary>
        public string ChargeItemID
		{
            get { return _ChargeItemID; }
            set { _ChargeItemID = value; }
        }

        /// <summary>
        /// 预交设置单 ID
        /// </summary>
        private string _PreSettingID;
        /// <summary>
        /// 预交设置单 ID
        /// </summary>
        public string PreSettingID
		{
            // PreSettingID refers to the same prepayment setting as PreChargeHz.PrePaidID, despite
            // the different name.
            get { return _PreSettingID; }
            set { _PreSettingID = value; }
        }

        /// <summary>
        /// 房屋 ID
        /// </summary>
        private string _SquareTypeID;
        /// <summary>
        /// 房屋 ID
        /// </summary>
        public string SquareTypeID
		{
            // Despite its name, SquareTypeID holds the house ID.
            get { return _SquareTypeID; }
            set { _SquareTypeID = value; }
        }

        /// <summary>
        /// 操作日期(yyyy/MM/dd)
        /// </summary>
        private string _OperatorDate;
        /// <summary>
        /// 操作日期(yyyy/MM/dd)
        /// </summary>
        public string OperatorDate
        {
            // OperatorDate is expected in the format yyyy/MM/dd.
            get { return _OperatorDate; }
            set { _OperatorDate = value; }
        }

        /// <summary>
        /// 交费客户 ID
        /// </summary>
        private string _CustomerID;
        /// <summary>
        /// 交费客户 ID
        /// </summary>
        public string CustomerID
        {
            // CustomerID is a string here, unlike the long used in the billing entities.
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }
    }
}
