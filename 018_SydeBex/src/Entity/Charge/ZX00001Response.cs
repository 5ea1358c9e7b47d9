/*
 * Returns the std400mgid and stdrtninfo fields plus an amount, company and user code, every one a
 * string; transAmt is not parsed, so its number format is whatever the producer wrote.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class ZX00001Response{
			private string _std400mgid;
			private string _stdrtninfo;
			private string _transAmt;
			private string _companyId;
			private string _userCode;public string std400mgid {get { return this._std400mgid; } set { this._std400mgid = value; }}
			public string stdrtninfo {get { return this._stdrtninfo; } set { this._stdrtninfo = value; }}
			public string transAmt {get { return this._transAmt; } set { this._transAmt = value; }}
			public string companyId {get { return this._companyId; } set { this._companyId = value; }}
			public string userCode {get { return this._userCode; } set { this._userCode = value; }}
		}
	}
