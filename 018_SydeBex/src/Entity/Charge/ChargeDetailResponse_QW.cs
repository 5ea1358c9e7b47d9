/*
 * Holds one charge-detail record as a set of independent values. Each property reads and writes
 * its own backing field with no checks, conversion or derived values, so nothing ties the fields
 * to each other.
 */
namespace SydeBex.Entity.Charge
{	
	public class ChargeDetailResponse_QW
	{
		private decimal _chargePaid;
		private string _chargeItem;
		private string _billCycle;
		private string _updateTime;
		private string _houseName;
		private long _houseID;
		private string _customeName;
		private long _customeID;

		/// <summary>
		/// Property names here are lower camel case, unlike most entities in this namespace. Any
		/// reflection-based mapping by name sees them exactly as spelled, so renaming one changes
		/// that mapping.
		/// </summary>
		public decimal chargePaid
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
		public string chargeItem
		{
			get
			{
				return _chargeItem;
			}
			set
			{
				_chargeItem = value;
			}
		}
		public string billCycle
		{
			get
			{
				return _billCycle;
			}
			set
			{
				_billCycle = value;
			}
		}
		public string updateTime
		{
			get
			{
				return _updateTime;
			}
			set
			{
				_updateTime = value;
			}
		}
		public string houseName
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
		public long houseID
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
		public string customeName
		{
			get
			{
				return _customeName;
			}
			set
			{
				_customeName = value;
			}
		}
		public long customeID
		{
			get
			{
				return _customeID;
			}
			set
			{
				_customeID = value;
			}
		}
	}
}
