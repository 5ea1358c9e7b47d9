/*
 * Carries a company's order and payment details as plain strings, plus database routing in which
 * only UsingDBAccess is an int, 0 by default. Nothing here parses any of the values.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class ZX00002Request{
			private string _companyId;
			private string _orderNo;
			private string _payType;
			private string _merchantTransNo;
			private string _orderStatus;
			/// <summary>
			/// Date and time arrive as two separate strings; combining them into one moment is left
			/// to the caller, and neither is checked for format.
			/// </summary>
			private string _payDate;
			private string _payTime;
			/// <summary>
			/// Same string form as transAmt in ZX00001Response, with no numeric parsing.
			/// </summary>
			private string _transAmt;
			private int _usingDBAccess;
			private string _dbID;public string companyId {get { return this._companyId; } set { this._companyId = value; }}
			public string orderNo {get { return this._orderNo; } set { this._orderNo = value; }}
			public string payType {get { return this._payType; } set { this._payType = value; }}
			public string merchantTransNo {get { return this._merchantTransNo; } set { this._merchantTransNo = value; }}
			public string orderStatus {get { return this._orderStatus; } set { this._orderStatus = value; }}
			public string payDate {get { return this._payDate; } set { this._payDate = value; }}
			public string payTime {get { return this._payTime; } set { this._payTime = value; }}
			public string transAmt {get { return this._transAmt; } set { this._transAmt = value; }}
			public int UsingDBAccess {get { return this._usingDBAccess; } set { this._usingDBAccess = value; }}
			public string DBID {get { return this._dbID; } set { this._dbID = value; }}
		}
	}
