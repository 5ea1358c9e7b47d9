/*
 * Carries the fields for adding an address-book entry: an operator ID and date, a contact's name,
 * phone numbers, email, remark, a picture number and a GUID string. Each property stores and
 * returns its field directly, so empty or malformed numbers and emails pass through unchanged.
 */
using System;
using COSystemLib.Base;

namespace SydeBex.Entity.System
{
    /// <summary>
    /// 派单地址簿新增参数
    /// </summary>
    public class AddressListE: NSEntityBase
    {
		private long _BackUpUserID;
		public long BackUpUserID
		{
			get{ return _BackUpUserID; }
			set{ _BackUpUserID = value; }
		}

		/// <summary>
		/// Stays DateTime.MinValue until set.
		/// </summary>
		private DateTime _BackUpDate;
		public DateTime BackUpDate
		{
			get{ return _BackUpDate; }
			set{ _BackUpDate = value; }
		}

		private string _Name;
		public string Name
		{
			get{ return _Name; }
			set{ _Name = value; }
		}

		private string _MobilePhone;
		public string MobilePhone
		{
			get{ return _MobilePhone; }
			set{ _MobilePhone = value; }
		}

		private string _HomeTel;
		public string HomeTel
		{
			get{ return _HomeTel; }
			set{ _HomeTel = value; }
		}

		private string _WorkTel;
		public string WorkTel
		{
			get{ return _WorkTel; }
			set{ _WorkTel = value; }
		}

		private string _OtherTel;
		public string OtherTel
		{
			get{ return _OtherTel; }
			set{ _OtherTel = value; }
		}

		private string _Email;
		public string Email
		{
			get{ return _Email; }
			set{ _Email = value; }
		}

		private string _Remark;
		public string Remark
		{
			get{ return _Remark; }
			set{ _Remark = value; }
		}

		/// <summary>
		/// HeadPic holds a number, not image data, and is 0 until set.
		/// </summary>
		private long _HeadPic;
		public long HeadPic
		{
			get{ return _HeadPic; }
			set{ _HeadPic = value; }
		}

		/// <summary>
		/// Kept as plain text; nothing here generates the value or checks its format.
		/// </summary>
		private string _GUID;
		public string GUID
		{
			get{ return _GUID; }
			set{ _GUID = value; }
		}

    }
}
