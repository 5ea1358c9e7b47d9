/*
 * Holds one line of a compensation bill for a fixed asset: which bill and asset record it belongs
 * to, who drew the asset, quantities and prices, depreciation, penalty and insurance figures, and
 * free-text reasons. Every property stores and returns its field directly, and no figure is
 * computed from another. Any rule linking the amounts must be applied before the values are set.
 */
namespace WyglClass.StoreHouseNew.Entity{
	public class AssetCompensationBillDetailE{
		private long _id;
		private long _billid;
		/// <summary>
		/// RKDetailID and InventoryDetailID are two separate longs that carry the same existing
		/// description. Both start at 0, and setting one leaves the other untouched.
		/// </summary>
		private long _rkdetailid;
		private long _drawuserid;
		private long _fromtypeid;
		private long _inventorydetailid;
		/// <summary>
		/// StockAmount, Amount, Price, CompensatorGap, PunishBalance and DepreciatedWorth are
		/// independent decimals. For example, Amount 2 and Price 100 leave CompensatorGap at 0
		/// unless it is set explicitly.
		/// </summary>
		private decimal _stockamount;
		private decimal _amount;
		private decimal _price;
		private decimal _compensatorgap;
		private decimal _punishbalance;
		/// <summary>
		/// The usage-limit and used-age values are strings, so working out remaining life from them
		/// needs parsing first. Any text, including null, is accepted.
		/// </summary>
		private string _useagelimit;
		private string _usedage;
		private decimal _depreciatedworth;
		/// <summary>
		/// This flag starts at 0 and is not tied to InsuranceClaimsBalance. A balance can be stored
		/// while the flag is 0, and neither field changes the other.
		/// </summary>
		private int _hasinsuranceclaims;
		private decimal _insuranceclaimsbalance;
		private string _compensatorreason;
		private string _remark;
		public long ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		/// <summary>
		///赔偿单ID
		///</summary>
		public long BillID
		{
			set{ _billid=value;}
			get{return _billid;}
		}
		/// <summary>
		///固定资产入库明细ID
		///</summary>
		public long RKDetailID
		{
			set{ _rkdetailid=value;}
			get{return _rkdetailid;}
		}
		/// <summary>
		///领用人ID
		///</summary>
		public long DrawUserID
		{
			set{ _drawuserid=value;}
			get{return _drawuserid;}
		}
		/// <summary>
		///来源方ID
		///</summary>
		public long FromTypeID
		{
			set{ _fromtypeid=value;}
			get{return _fromtypeid;}
		}
		/// <summary>
		///固定资产入库明细ID
		///</summary>
		public long InventoryDetailID
		{
			set{ _inventorydetailid=value;}
			get{return _inventorydetailid;}
		}
		/// <summary>
		///库存量
		///</summary>
		public decimal StockAmount
		{
			set{ _stockamount=value;}
			get{return _stockamount;}
		}
		/// <summary>
		///数量
		///</summary>
		public decimal Amount
		{
			set{ _amount=value;}
			get{return _amount;}
		}
		/// <summary>
		///单价
		///</summary>
		public decimal Price
		{
			set{ _price=value;}
			get{return _price;}
		}
		/// <summary>
		///差价
		///</summary>
		public decimal CompensatorGap
		{
			set{ _compensatorgap=value;}
			get{return _compensatorgap;}
		}
		/// <summary>
		///处罚余额
		///</summary>
		public decimal PunishBalance
		{
			set{ _punishbalance=value;}
			get{return _punishbalance;}
		}
		/// <summary>
		///使用年限
		///</summary>
		public string UseAgeLimit
		{
			set{ _useagelimit=value;}
			get{return _useagelimit;}
		}
		/// <summary>
		///已使用年限
		///</summary>
		public string UsedAge
		{
			set{ _usedage=value;}
			get{return _usedage;}
		}
		/// <summary>
		///折旧净值
		///</summary>
		public decimal DepreciatedWorth
		{
			set{ _depreciatedworth=value;}
			get{return _depreciatedworth;}
		}
		/// <summary>
		///是否已理赔
		///</summary>
		public int HasInsuranceClaims
		{
			set{ _hasinsuranceclaims=value;}
			get{return _hasinsuranceclaims;}
		}
		/// <summary>
		///理赔余额
		///</summary>
		public decimal InsuranceClaimsBalance
		{
			set{ _insuranceclaimsbalance=value;}
			get{return _insuranceclaimsbalance;}
		}
		/// <summary>
		///赔偿原因
		///</summary>
		public string CompensatorReason
		{
			set{ _compensatorreason=value;}
			get{return _compensatorreason;}
		}
		/// <summary>
		///备注
		///</summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		
	}
}
