/*
 * Describes one charge item, tying it to its charge, house and customer along with pricing and
 * type values. Every property simply stores and returns its backing field. No setter validates,
 * converts or derives anything, so each value arrives exactly as supplied, and unset fields keep
 * the C# defaults of zero or null.
 */
namespace SydeBex.Entity.Charge
{
	public class ChargeItemEntity
	{
		private long _chargeItemID;
		private string _chargeItemName;
		private long _chargeID;
		private string _chargeName;
		/// <summary>
		/// Dates are kept as text. Nothing here parses them or checks that ExecuteDate comes before
		/// CancelDate, so format and order rest with whoever fills them.
		/// </summary>
		private string _executeDate;
		private string _cancelDate;
		/// <summary>
		/// Price and ChargeSum are independent values. Setting Price to 12.5 leaves ChargeSum at 0
		/// until it is assigned separately.
		/// </summary>
		private decimal _price;
		private string _uuid;
		private string _mainDataCode;
		private decimal _chargeSum;
		private string _houseName;
		private long _houseID;
		private long _customerID;
		/// <summary>
		/// These int fields are only stored and returned. Any int is accepted, so no 0/1 range is
		/// enforced here.
		/// </summary>
		private int _isDataSyncToCW;
		private int _isCanScorePay;
		/// <summary>
		/// DBID is an int here but a string on ChargeOrderDetailEntity, so copying it between the
		/// two types needs a conversion.
		/// </summary>
		private int _dbID;
		private string _meterType;
		private string _repairType;
		/// <summary>
		/// PrePayRate is text rather than a number, so no rate arithmetic can be done on it without
		/// parsing first.
		/// </summary>
		private string _prePayRate;
		private int _quota;

		#region Model
		public long ChargeItemID
		{
			set
			{
				this._chargeItemID = value;
			}
			get
			{
				return this._chargeItemID;
			}
		}
		public string ChargeItemName
		{
			set
			{
				this._chargeItemName = value;
			}
			get
			{
				return this._chargeItemName;
			}
		}
		public long ChargeID
		{
			set
			{
				this._chargeID = value;
			}
			get
			{
				return this._chargeID;
			}
		}
		public string ChargeName
		{
			set
			{
				this._chargeName = value;
			}
			get
			{
				return this._chargeName;
			}
		}
		public string ExecuteDate
		{
			set
			{
				this._executeDate = value;
			}
			get
			{
				return this._executeDate;
			}
		}
		public string CancelDate
		{
			set
			{
				this._cancelDate = value;
			}
			get
			{
				return this._cancelDate;
			}
		}
		public decimal Price
		{
			set
			{
				this._price = value;
			}
			get
			{
				return this._price;
			}
		}
		public string UUID
		{
			set
			{
				this._uuid = value;
			}
			get
			{
				return this._uuid;
			}
		}
		public string MainDataCode
		{
			set
			{
				this._mainDataCode = value;
			}
			get
			{
				return this._mainDataCode;
			}
		}
		public decimal ChargeSum
		{
			set
			{
				this._chargeSum = value;
			}
			get
			{
				return this._chargeSum;
			}
		}
		public string HouseName
		{
			set
			{
				this._houseName = value;
			}
			get
			{
				return this._houseName;
			}
		}
		public long HouseID
		{
			set
			{
				this._houseID = value;
			}
			get
			{
				return this._houseID;
			}
		}
		public long CustomerID
		{
			set
			{
				this._customerID = value;
			}
			get
			{
				return this._customerID;
			}
		}
		public int IsDataSyncToCW
		{
			set
			{
				this._isDataSyncToCW = value;
			}
			get
			{
				return this._isDataSyncToCW;
			}
		}
		public int IsCanScorePay
		{
			set
			{
				this._isCanScorePay = value;
			}
			get
			{
				return this._isCanScorePay;
			}
		}
		public int DBID
		{
			set
			{
				this._dbID = value;
			}
			get
			{
				return this._dbID;
			}
		}
		public string MeterType
		{
			set
			{
				this._meterType = value;
			}
			get
			{
				return this._meterType;
			}
		}
		public string RepairType
		{
			set
			{
				this._repairType = value;
			}
			get
			{
				return this._repairType;
			}
		}
		public string PrePayRate
		{
			set
			{
				this._prePayRate = value;
			}
			get
			{
				return this._prePayRate;
			}
		}
		public int Quota
		{
			set
			{
				this._quota = value;
			}
			get
			{
				return this._quota;
			}
		}
		#endregion Model

	}
}
