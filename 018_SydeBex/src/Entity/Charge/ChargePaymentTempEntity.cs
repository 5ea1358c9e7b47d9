/*
 * Pairs a search filter for payment records with the shape of the rows that search returns. Both
 * classes are plain holders whose properties store and return their fields unchanged. Filtering
 * and population both happen outside them.
 */
namespace SydeBex.Entity.Charge
{	
	//交费查询实体	
	public class QueryChargePaymentTempSearch
	{
		/// <summary>
		/// Ids default to 0 and dates to null. Nothing here distinguishes an unset id from one
		/// deliberately set to 0.
		/// </summary>
		private long _houseID;
		private long _customerID;
		/// <summary>
		/// Start and end dates are unparsed strings, so neither their format nor StartDate
		/// preceding EndDate is checked here.
		/// </summary>
		private string _startDate;
		private string _endDate;

		public long HouseID
		{
			get
			{
				return _houseID;
			}
			set
			{
				_houseID = value;
			}
		}
		public long CustomerID
		{
			get
			{
				return _customerID;
			}
			set
			{
				_customerID = value;
			}
		}
		public string StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				_startDate = value;
			}
		}
		public string EndDate
		{
			get
			{
				return _endDate;
			}
			set
			{
				_endDate = value;
			}
		}
	}

	//交费查询返回
	public class ResultChargePaymentTempSearch
	{
		private string _customerName;
		private string _chargeName;
		private string _houseName;
		private decimal _chargePaid;
		private string _userName;
		private string _realDoDate;
		/// <summary>
		/// IsCheck accepts any int. CheckUserName and CheckDate are neither cleared nor required by
		/// its value, so they can disagree with it.
		/// </summary>
		private int _isCheck;
		private string _checkUserName;
		private string _checkDate;

		public string CustomerName
		{
			get
			{
				return _customerName;
			}
			set
			{
				_customerName = value;
			}
		}
		public string ChargeName
		{
			get
			{
				return _chargeName;
			}
			set
			{
				_chargeName = value;
			}
		}
		public string HouseName
		{
			get
			{
				return _houseName;
			}
			set
			{
				_houseName = value;
			}
		}
		public decimal ChargePaid
		{
			get
			{
				return _chargePaid;
			}
			set
			{
				_chargePaid = value;
			}
		}
		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
			}
		}
		public string RealDoDate
		{
			get
			{
				return _realDoDate;
			}
			set
			{
				_realDoDate = value;
			}
		}
		public int IsCheck
		{
			get
			{
				return _isCheck;
			}
			set
			{
				_isCheck = value;
			}
		}
		public string CheckUserName
		{
			get
			{
				return _checkUserName;
			}
			set
			{
				_checkUserName = value;
			}
		}
		public string CheckDate
		{
			get
			{
				return _checkDate;
			}
			set
			{
				_checkDate = value;
			}
		}
	}
}
