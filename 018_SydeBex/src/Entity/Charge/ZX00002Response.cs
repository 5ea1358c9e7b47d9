/*
 * Returns only the std400mgid and stdrtninfo strings, the same pair that leads ZX00001Response.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class ZX00002Response{
			private string _std400mgid;
			private string _stdrtninfo;public string std400mgid {get { return this._std400mgid; } set { this._std400mgid = value; }}
			public string stdrtninfo {get { return this._stdrtninfo; } set { this._stdrtninfo = value; }}
		}
	}
