/*
 * Carries house, customer and name values plus database routing for a QR code request. CustomerID
 * is a string here, and UsingDBAccess, the only int, is 0 by default.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class WapQrCodeRequest{
			private string _houseID;
			private string _customerID;
			private string _customerName;
			private int _usingDBAccess;
			private string _dbID;public string HouseID {get { return this._houseID; } set { this._houseID = value; }}
			public string CustomerID {get { return this._customerID; } set { this._customerID = value; }}
			//姓名
			public string CustomerName {get { return this._customerName; } set { this._customerName = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
		}
	}
