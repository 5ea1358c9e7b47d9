/*
 * Carries the customer key and database routing values for a delete request; CustomerID is a
 * string here, while CustomerModifyRequest holds its customer key as an int.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class CustomerDeleteRequest{
			private string _customerID;
			private int _usingDBAccess;
			private string _dbID;
			private string _userID;public string CustomerID {get { return this._customerID; } set { this._customerID = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
			public string UserID {get { return this._userID; } set { this._userID = value; }}
		}
	}
