/*
 * A record of one read of a document: which document, which user, from which client IP, and when.
 */
using System;

namespace Zalbevo.Model
{
	public class DocumentReadLogInfo
	{
		private int _id = 0;
		/// <summary>
		/// DocID is backed by _analyid, the same field name DocumentInfo uses behind its DocID.
		/// </summary>
		private int _analyid = 0;
		private int _userid = 0;
		private string _clientip = "";
		private DateTime _createdate = DateTime.Now;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}

		public int DocID
		{
			set{ _analyid=value;}
			get{return _analyid;}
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
	}
}
