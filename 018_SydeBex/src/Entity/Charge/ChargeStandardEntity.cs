/*
 * Holds just a charge's ID and name. Each property stores and returns its field unchanged, with 0
 * and null as defaults.
 */
namespace SydeBex.Entity.Charge
{
	public class ChargeStandardEntity
	{
		private long _chargeID;
		private string _chargeName;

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
		#endregion Model

	}
}
