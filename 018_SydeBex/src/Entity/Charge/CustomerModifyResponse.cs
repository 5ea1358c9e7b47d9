/*
 * Returns the customer key as a string, not the request's int.
 */
using System;
namespace SydeBex.Entity.Charge{
		[Serializable]
		public class CustomerModifyResponse{
			private string _customerID;public string CustomerID {get { return this._customerID; } set { this._customerID = value; }}
		}
	}
