/*
 * Holds the editable customer fields together with the customer key and database routing values.
 * Each property only reads or writes its own field, so nothing is validated, trimmed or converted
 * here.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class CustomerModifyRequest{
			private string _customerName;
			private string _houseID;
			private string _mobilePhone;
			private string _customerKind;
			/// <summary>
			/// An int that is 0 when never set, whereas the delete request and the modify response
			/// carry the customer key as a string.
			/// </summary>
			private int _customerID;
			private int _usingDBAccess;
			private string _dbID;
			private string _userID;public string CustomerName {get { return this._customerName; } set { this._customerName = value; }}
			public string HouseID {get { return this._houseID; } set { this._houseID = value; }}
			public string MobilePhone {get { return this._mobilePhone; } set { this._mobilePhone = value; }}
			public string CustomerKind {get { return this._customerKind; } set { this._customerKind = value; }}
			public int CustomerID {get { return this._customerID; } set { this._customerID = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
			public string UserID {get { return this._userID; } set { this._userID = value; }}
		}
	}
