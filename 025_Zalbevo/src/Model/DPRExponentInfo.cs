/*
 * A serializable record of one DPR exponent entry with the same layout as the DPL record: a count
 * time, a season, two sets of before-adjustment, after-adjustment and margin values, and creation
 * and update stamps. It has no logic.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class DPRExponentInfo
	{
		public DPRExponentInfo()
		{}
		#region Model
		private int _id=0;
		private DateTime _counttime=DateTime.Now;
		private int _season=0;
		private decimal _beforeadjustment=0;
		private decimal _afteradjustment=0;
		/// <summary>
		/// Margin is stored on its own. No code here derives it from BeforeAdjustment and
		/// AfterAdjustment, so it holds only what a caller assigns.
		/// </summary>
		private decimal _margin=0;
		/// <summary>
		/// The second set has the same three values as the first, each starting at 0.
		/// </summary>
		private decimal _beforeadjustment2=0;
		private decimal _afteradjustment2=0;
		private decimal _margin2=0;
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

		public decimal BeforeAdjustment
		{
			set{ _beforeadjustment=value;}
			get{return _beforeadjustment;}
		}

		public decimal AfterAdjustment
		{
			set{ _afteradjustment=value;}
			get{return _afteradjustment;}
		}

		public decimal Margin
		{
			set{ _margin=value;}
			get{return _margin;}
		}

		public decimal BeforeAdjustment2
		{
			set{ _beforeadjustment2=value;}
			get{return _beforeadjustment2;}
		}

		public decimal AfterAdjustment2
		{
			set{ _afteradjustment2=value;}
			get{return _afteradjustment2;}
		}

		public decimal Margin2
		{
			set{ _margin2=value;}
			get{return _margin2;}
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
