/*
 * Carries the filter for a clue summary: one precinct, one user and a date range whose bounds are
 * plain strings that are neither parsed nor checked here.
 */
namespace SydeBex.Entity.Sales
{
	public class ClueSumQuery
	{
		private long _PrecinctID;

		public long PrecinctID
		{
			get { return _PrecinctID; }
			set { _PrecinctID = value; }
		}
		private long _UserID;

		public long UserID
		{
			get { return _UserID; }
			set { _UserID = value; }
		}
		private string _BeginDate;

		public string BeginDate
		{
			get { return _BeginDate; }
			set { _BeginDate = value; }
		}
		private string _EndDate;

		public string EndDate
		{
			get { return _EndDate; }
			set { _EndDate = value; }
		}
	}
}
