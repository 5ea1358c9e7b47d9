/*
 * Records one reading of a statistical bulletin: the bulletin's BulleinID, the reading user, the
 * client IP and the time of the read.
 */
using System;
namespace Zalbevo.Model
{
	/// <summary>
	/// StatisticalBulletinReadLogModel
	/// </summary>
	[Serializable]
	public class StatisticalBulletinReadLogInfo
	{
		public StatisticalBulletinReadLogInfo()
		{}
		#region Model
		private int _id=0;
		private int _bulleinid=0;
		private int _userid=0;
		/// <summary>
		/// ClientIP is free text, empty by default; its format is not checked here.
		/// </summary>
		private string _clientip="";
		/// <summary>
		/// Defaults to the construction moment, in local time.
		/// </summary>
		private DateTime _createdate=DateTime.Now;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public int BulleinID
		{
			set{ _bulleinid=value;}
			get{return _bulleinid;}
		}
		public int UserID
		{
			set{ _userid=value;}
			get{return _userid;}
		}
		public string ClientIP
		{
			set{ _clientip=value;}
			get{return _clientip;}
		}
		public DateTime CreateDate
		{
			set{ _createdate=value;}
			get{return _createdate;}
		}
		#endregion Model

	}
}
