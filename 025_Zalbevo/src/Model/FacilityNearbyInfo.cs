/*
 * A serializable record of one nearby facility, linked to another record through RecID. It has a
 * title, a float Removing value, a remark, a review status and audit stamps, and no logic.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class FacilityNearbyInfo
	{
		private int _id = 0;
		/// <summary>
		/// RecID starts at 0, so a facility that has not been linked reads as pointing at ID 0.
		/// </summary>
		private int _recid = 0;
		private string _title = "";
		private float _removing = 0;
		private string _remark = "";
		private StatusType _status = StatusType.AUDIT;
		/// <summary>
		/// The user ID fields have no initializer and start at 0, like the other ints.
		/// </summary>
		private int _createuserid;
		private DateTime _createdate = DateTime.Now;
		private int _updateuserid;
		private DateTime _updatedate = DateTime.Now;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}

		public int RecID
		{
			set{ _recid=value;}
			get{return _recid;}
		}

		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}

		public float Removing
		{
			set{ _removing=value;}
			get{return _removing;}
		}

		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}

		public StatusType Status
		{
			set{ _status=value;}
			get{return _status;}
		}

		public int CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}

		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}

		public int UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}

		public DateTime UpdateDate
		{
			set{ _updatedate=value;}
			get{return _updatedate;}
		}

	}
}
