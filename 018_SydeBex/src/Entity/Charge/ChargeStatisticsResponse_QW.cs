/*
 * Holds three arrearage amounts as independent decimals. totalArrearage is not computed from the
 * other two, so setting them to 10 and 5 leaves the total at 0 until it is assigned.
 */
namespace SydeBex.Entity.Charge
{	
	public class ChargeStatisticsResponse_QW
	{
		private decimal _totalArrearage;
		private decimal _thatYearArrearage;
		private decimal _formerYearsArrearage;

		public decimal totalArrearage
		{
			get
			{
				return _totalArrearage;
			}
			set
			{
				_totalArrearage = value;
			}
		}
		public decimal thatYearArrearage
		{
			get
			{
				return _thatYearArrearage;
			}
			set
			{
				_thatYearArrearage = value;
			}
		}
		public decimal formerYearsArrearage
		{
			get
			{
				return _formerYearsArrearage;
			}
			set
			{
				_formerYearsArrearage = value;
			}
		}
	}
}
