/*
 * A serializable record of one GDP exponent entry: count time, season, accumulated value, growth,
 * and creation and update stamps. It has no logic.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class GDPExponentInfo
	{
		public GDPExponentInfo()
		{}
		#region Model
		private int _id=0;
		private DateTime _counttime=DateTime.Now;
		private int _season=0;
		/// <summary>
		/// Accumulative and Growth are stored separately, and nothing here derives one from the
		/// other.
		/// </summary>
		private decimal _accumulative=0;
		private decimal _growth=0;
		/// <summary>
		/// The user IDs are long here, while several other models use int for the same fields.
		/// </summary>
		private long _createuserid=0;
		private DateTime _createdate=DateTime.Now;
		private long _updateuserid=0;
		private DateTime _updatedate=DateTime.Now;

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

		public decimal Accumulative
		{
			set{ _accumulative=value;}
			get{return _accumulative;}
		}

		public decimal Growth
		{
			set{ _growth=value;}
			get{return _growth;}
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
