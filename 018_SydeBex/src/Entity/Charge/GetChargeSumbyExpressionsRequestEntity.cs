/*
 * Carries the inputs for a charge-sum request: a charge ID, a house ID, and start and end dates
 * kept as text. No sum is computed here, and no setter checks that the dates parse or are in
 * order.
 */
namespace SydeBex.Entity.Charge
{	
	public class GetChargeSumbyExpressionsRequestEntity
	{
		private long _chargeID;
		private long _houseID;
		private string _calcStartDate;
		private string _calcEndDate;

		#region Model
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
		public string CalcStartDate
		{
			set
			{
				this._calcStartDate = value;
			}
			get
			{
				return this._calcStartDate;
			}
		}
		public string CalcEndDate
		{
			set
			{
				this._calcEndDate = value;
			}
			get
			{
				return this._calcEndDate;
			}
		}
		#endregion Model	
	}
}
