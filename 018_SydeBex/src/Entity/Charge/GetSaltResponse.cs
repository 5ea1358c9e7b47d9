/*
 * Returns a single int, KpType, which is 0 until assigned.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class GetSaltResponse{
			private int _kpType;public int KpType {get { return this._kpType; } set { this._kpType = value; }}
		}
	}
