/*
 * A serializable record for one CPI exponent entry: a count time, a season number, this month's
 * value, the accumulated value, and who created and last updated it. It has only field-backed
 * properties and does no checking.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class CPIExponentInfo
	{
		#region Model
		private int _id;
		/// <summary>
		/// Each DateTime field takes the time at which the instance is constructed, not the time it
		/// is saved.
		/// </summary>
		private DateTime _counttime = DateTime.Now;
		/// <summary>
		/// _id and _season have no initializer, so both start at 0.
		/// </summary>
		private int _season;
		private decimal _thismonth = 0;
		private decimal _accumulative = 0;
		private long _createuserid = 0;
		private DateTime _createdate = DateTime.Now;
		private long _updateuserid = 0;
		private DateTime _updatedate = DateTime.Now;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}

		public DateTime CountTime
		{
			set{ _counttime=value;}
			get{return _counttime;}
		}

		public int Season
		{
			set{ _season=value;}
			get{return _season;}
		}

		public decimal ThisMonth
		{
			set{ _thismonth=value;}
			get{return _thismonth;}
		}

		public decimal Accumulative
		{
			set{ _accumulative=value;}
			get{return _accumulative;}
		}

		public long CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}

		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}

		public long UpdateUserID
		{
			set{ _updateuserid=value;}
			get{return _updateuserid;}
		}

		public DateTime UpdateDate
		{
			set{ _updatedate=value;}
			get{return _updatedate;}
		}
		#endregion Model

	}
}
