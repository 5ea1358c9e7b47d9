/*
 * Holds a return code and message alongside a set of payment parameters, all strings stored and
 * returned without checks. The timestamp is a string, so its format is set by whoever fills it,
 * and paySign is not checked against the other values in this class.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class YinHePayResponse{
			private string _returnCode;
			private string _returnMsg;
			private string _appId;
			private string _timeStamp;
			private string _signType;
			private string _package;
			private string _nonceStr;
			private string _paySign;public string returnCode {get { return this._returnCode; } set { this._returnCode = value; }}
			public string returnMsg {get { return this._returnMsg; } set { this._returnMsg = value; }}
			public string appId {get { return this._appId; } set { this._appId = value; }}
			public string timeStamp {get { return this._timeStamp; } set { this._timeStamp = value; }}
			public string signType {get { return this._signType; } set { this._signType = value; }}
			public string package {get { return this._package; } set { this._package = value; }}
			public string nonceStr {get { return this._nonceStr; } set { this._nonceStr = value; }}
			public string paySign {get { return this._paySign; } set { this._paySign = value; }}
		}
	}
