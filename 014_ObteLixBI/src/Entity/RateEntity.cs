/*
 * Carries one row of a collection report as settable values with no logic. Amounts are decimal,
 * but CollectionRate is a string, so any rate arrives already formatted from whoever fills the
 * object. Amounts come in plain, T_ and P_ variants (charge sum, paid, arrearage) that are stored
 * independently. Nothing here derives an arrearage or a rate from the other amounts.
 */
using COSystemLib.Base;
namespace ObteLix.BI.Entity
{
    #region 表NAME 报表名称：收缴情况
    /// <summary>
    /// 表NAME 报表名称：收缴情况
    /// </summary>
    public class RateEntity : NSEntityBase
    {
        private string _PrecinctName;
        public string PrecinctName
        {
            get{return _PrecinctName;}
            set{_PrecinctName=value;}
        }
		
		/// <summary>
		/// ChargeSum reads and writes _YingShou, and ActualChargeSum below uses _ShiShou. The T_
		/// and P_ charge sums follow the same pattern with _T_YingShou and _P_YingShou.
		/// </summary>
		private decimal _YingShou;
        public decimal ChargeSum
        {
            get{return _YingShou;}
            set{_YingShou=value;}
        }

        private decimal _ShiShou;
        public decimal ActualChargeSum
        {
            get { return _ShiShou; }
            set { _ShiShou = value; }
        }
        private decimal _ChargePaid;
        public decimal ChargePaid
        {
            get{return _ChargePaid;}
            set{_ChargePaid=value;}
        }
		
		/// <summary>
		/// Held as text rather than a number, so it cannot be summed or compared numerically
		/// without parsing. An unset value is null.
		/// </summary>
		private string _CollectionRate;
        public string CollectionRate
        {
            get{return _CollectionRate;}
            set{_CollectionRate=value;}
        }
		
		private decimal _Arrearage;
        public decimal Arrearage
        {
            get{return _Arrearage;}
            set{_Arrearage=value;}
        }
		
		/// <summary>
		/// Backs ManageStateID, as in PrecinctEntity.
		/// </summary>
		private int _CommunityID;
        public int ManageStateID
        {
            get{return _CommunityID;}
            set{_CommunityID=value;}
        }
		
		private decimal _ChargeArea;
        public decimal ChargeArea
        {
            get{return _ChargeArea;}
            set{_ChargeArea=value;}
        }
        private decimal _T_ChargePaid;
        public decimal T_ChargePaid
        {
            get { return _T_ChargePaid; }
            set { _T_ChargePaid = value; }
        }
        private decimal _T_YingShou;
        public decimal T_ChargeSum
        {
            get { return _T_YingShou; }
            set { _T_YingShou = value; }
        }
        private decimal _P_ChargePaid;
        public decimal P_ChargePaid
        {
            get { return _P_ChargePaid; }
            set { _P_ChargePaid = value; }
        }
        private decimal _P_YingShou;
        public decimal P_ChargeSum
        {
            get { return _P_YingShou; }
            set { _P_YingShou = value; }
        }
        private decimal _T_Arrearage;
        public decimal T_Arrearage
        {
            get { return _T_Arrearage; }
            set { _T_Arrearage = value; }
        }
        private decimal _P_Arrearage;
        public decimal P_Arrearage
        {
            get { return _P_Arrearage; }
            set { _P_Arrearage = value; }
        }
        /// <summary>
        /// Set by the caller like every other amount. The class computes no average from the fields
        /// around it.
        /// </summary>
        private decimal _AvgAmount;
        public decimal AvgAmount
        {
            get { return _AvgAmount; }
            set { _AvgAmount = value; }
        }

        /// <summary>
        /// T_ActualChargeSum and T_Discount have no plain or P_ counterparts in this class.
        /// </summary>
        private decimal _T_ActualChargeSum;
        /// <summary>
        /// 实收
        /// </summary>
        public decimal T_ActualChargeSum
        {
            get { return _T_ActualChargeSum; }
            set { _T_ActualChargeSum = value; }
        }
        private decimal _T_Discount;
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal T_Discount
        {
            get { return _T_Discount; }
            set { _T_Discount = value; }
        }

        /// <summary>
        /// The class ID and the class name are stored separately, so setting one does not fill in
        /// the other.
        /// </summary>
        private int _ChargeItemClassID;
        /// <summary>
        /// 费项类别
        /// </summary>
        public int ChargeItemClassID
        {
            get{ return _ChargeItemClassID;}
            set{ _ChargeItemClassID = value;}
        }
        private string _ChargeItemClassName;
        /// <summary>
        /// 费项类别
        /// </summary>
        public string ChargeItemClassName
        {
            get{ return _ChargeItemClassName;}
            set{ _ChargeItemClassName = value;}
        }
        /// <summary>
        /// Unset string fields such as this one stay null, not empty.
        /// </summary>
        private string _ChargeItemName;
        /// <summary>
        /// 费项名称
        /// </summary>
        public string ChargeItemName
        {
            get{ return _ChargeItemName;}
            set{ _ChargeItemName = value;}
        }
    }
    #endregion
}
