/*
 * Carries the data for one charge order and the bill issued against it: order and charge-detail
 * keys, billing party details, bill numbering, contact fields and several extra text fields. Each
 * property passes straight through to its backing field with no validation or derived value.
 * Numeric fields stay zero and strings stay null until set.
 */
namespace SydeBex.Entity.Charge
{
	public class ChargeOrderDetailEntity
	{
		private long _userID;
		private long _chargeDetailID;
		private string _orderNo;
		/// <summary>
		/// UsingDBAccess is an int with no range check. DBID below is a string, while
		/// ChargeItemEntity stores DBID as an int, so values moving between these types need
		/// explicit conversion.
		/// </summary>
		private int _usingDBAccess;
		private string _dbID;
		private string _billTitle;
		/// <summary>
		/// ChargeDetailIDList is kept as one unsplit string. Nothing here keeps it consistent with
		/// ChargeDetailID, so ChargeDetailID 7 with a list that lacks 7 is accepted as is.
		/// </summary>
		private string _chargeDetailIDList;
		private string _customerAddressPhone;
		private string _customerBankAccount;
		private string _customerTaxCode;
		private string _billRemark;
		/// <summary>
		/// BillNum, BillCode and BillNo are three separate strings. None is derived from another,
		/// so each must be set on its own.
		/// </summary>
		private string _billNum;
		private string _billCode;
		private string _billJPGUrl;
		private string _contractNo;
		private string _billNo;
		private string _kprUserName;
		private string _fhrUserName;
		private long _houseID;
		/// <summary>
		/// BillType and YBillType accept any int. The Y-prefixed number, code and type fields are
		/// independent and are not filled from the unprefixed ones.
		/// </summary>
		private int _billType;
		/// <summary>
		/// Email and the strings that follow it are stored verbatim, with no trimming, format or
		/// length checks.
		/// </summary>
		private string _email;
		private string _uid;
		private string _gmfLxfs;
		private string _listStandard;
		private string _yBillNum;
		private string _yBillCode;
		private int _yBillType;
		private string _companyName;
		private string _sslkly;
		private string _tdys;
		private string _carNum;

		public long UserID
		{
			get
			{
				return _userID;
			}
			set
			{
				_userID = value;
			}
		}
		public long ChargeDetailID
		{
			get
			{
				return _chargeDetailID;
			}
			set
			{
				_chargeDetailID = value;
			}
		}
		public string OrderNo
		{
			get
			{
				return _orderNo;
			}
			set
			{
				_orderNo = value;
			}
		}
		public int UsingDBAccess
		{
			get
			{
				return _usingDBAccess;
			}
			set
			{
				_usingDBAccess = value;
			}
		}
		public string DBID
		{
			get
			{
				return _dbID;
			}
			set
			{
				_dbID = value;
			}
		}
		public string BillTitle
		{
			get
			{
				return _billTitle;
			}
			set
			{
				_billTitle = value;
			}
		}
		public string ChargeDetailIDList
		{
			get
			{
				return _chargeDetailIDList;
			}
			set
			{
				_chargeDetailIDList = value;
			}
		}
		public string CustomerAddressPhone
		{
			get
			{
				return _customerAddressPhone;
			}
			set
			{
				_customerAddressPhone = value;
			}
		}
		public string CustomerBankAccount
		{
			get
			{
				return _customerBankAccount;
			}
			set
			{
				_customerBankAccount = value;
			}
		}
		public string CustomerTaxCode
		{
			get
			{
				return _customerTaxCode;
			}
			set
			{
				_customerTaxCode = value;
			}
		}
		public string BillRemark
		{
			get
			{
				return _billRemark;
			}
			set
			{
				_billRemark = value;
			}
		}
		public string BillNum
		{
			get
			{
				return _billNum;
			}
			set
			{
				_billNum = value;
			}
		}
		public string BillCode
		{
			get
			{
				return _billCode;
			}
			set
			{
				_billCode = value;
			}
		}
		public string BillJPGUrl
		{
			get
			{
				return _billJPGUrl;
			}
			set
			{
				_billJPGUrl = value;
			}
		}
		public string ContractNo
		{
			get
			{
				return _contractNo;
			}
			set
			{
				_contractNo = value;
			}
		}
		public string BillNo
		{
			get
			{
				return _billNo;
			}
			set
			{
				_billNo = value;
			}
		}
		public string KPRUserName
		{
			get
			{
				return _kprUserName;
			}
			set
			{
				_kprUserName = value;
			}
		}
		public string FHRUserName
		{
			get
			{
				return _fhrUserName;
			}
			set
			{
				_fhrUserName = value;
			}
		}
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
		public int BillType
		{
			get
			{
				return _billType;
			}
			set
			{
				_billType = value;
			}
		}
		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}
		public string Uid
		{
			get
			{
				return _uid;
			}
			set
			{
				_uid = value;
			}
		}
		public string GmfLxfs
		{
			get
			{
				return _gmfLxfs;
			}
			set
			{
				_gmfLxfs = value;
			}
		}
		public string ListStandard
		{
			get
			{
				return _listStandard;
			}
			set
			{
				_listStandard = value;
			}
		}
		public string YBillNum
		{
			get
			{
				return _yBillNum;
			}
			set
			{
				_yBillNum = value;
			}
		}
		public string YBillCode
		{
			get
			{
				return _yBillCode;
			}
			set
			{
				_yBillCode = value;
			}
		}
		public int YBillType
		{
			get
			{
				return _yBillType;
			}
			set
			{
				_yBillType = value;
			}
		}
		public string CompanyName
		{
			get
			{
				return _companyName;
			}
			set
			{
				_companyName = value;
			}
		}
		/// <summary>
		/// This property and carNum break the PascalCase used elsewhere in the class. Code or
		/// mapping that looks up properties by name must use these exact spellings.
		/// </summary>
		public string sslkly
		{
			get
			{
				return _sslkly;
			}
			set
			{
				_sslkly = value;
			}
		}
		public string Tdys
		{
			get
			{
				return _tdys;
			}
			set
			{
				_tdys = value;
			}
		}
		public string carNum
		{
			get
			{
				return _carNum;
			}
			set
			{
				_carNum = value;
			}
		}
	}
}
