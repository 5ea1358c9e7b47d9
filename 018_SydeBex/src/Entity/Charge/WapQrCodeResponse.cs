/*
 * Returns a single string, under a property whose name starts lowercase.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class WapQrCodeResponse{
			private string _qrCodeUrl;
			//二维码url
			public string qrCodeUrl {get { return this._qrCodeUrl; } set { this._qrCodeUrl = value; }}
		}
	}
