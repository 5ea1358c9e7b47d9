/*
 * Carries a precinct short name and database routing values; UsingDBAccess is 0 and DBID is null
 * until a caller sets them.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class GetSaltRequest{
			private string _precinctShortName;
			private int _usingDBAccess;
			private string _dbID;public string PrecinctShortName {get { return this._precinctShortName; } set { this._precinctShortName = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
		}
	}
