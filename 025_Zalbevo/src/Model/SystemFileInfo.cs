/*
 * Describes a stored file as a serializable property bag: a numeric ID and a string FileID, the
 * file name, URL and save path, size, hit count, a FilePoint value, the creating user and the add
 * time. Numbers start at 0, strings empty and AddTime at construction time.
 */
using System;
namespace Zalbevo.Model
{
	/// <summary>
	/// SystemFileModel
	/// </summary>
	[Serializable]
	public class SystemFileInfo
	{
		public SystemFileInfo()
		{}
		#region Model
		private int _id=0;
		/// <summary>
		/// FileID is a string kept apart from the int ID, so a record carries two separate
		/// identifiers.
		/// </summary>
		private string _fileid="";
		private string _filename="";
		private string _url="";
		private DateTime _addtime=DateTime.Now;
		private int _createuserid=0;
		/// <summary>
		/// FileSize is an int, so it can hold at most Int32.MaxValue, 2147483647.
		/// </summary>
		private int _filesize=0;
		/// <summary>
		/// Hits starts at 0; nothing here increments it.
		/// </summary>
		private int _hits=0;
		private string _savepath="";
		private int _filepoint=0;

		public int ID
		{
			set{ _id=value;}
			get{return _id;}
		}
		public string FileID
		{
			set{ _fileid=value;}
			get{return _fileid;}
		}
		public string FileName
		{
			set{ _filename=value;}
			get{return _filename;}
		}
		public string URL
		{
			set{ _url=value;}
			get{return _url;}
		}
		public DateTime AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		public int CreateUserID
		{
			set{ _createuserid=value;}
			get{return _createuserid;}
		}
		public int FileSize
		{
			set{ _filesize=value;}
			get{return _filesize;}
		}
		public int Hits
		{
			set{ _hits=value;}
			get{return _hits;}
		}
		public string SavePath
		{
			set{ _savepath=value;}
			get{return _savepath;}
		}
		public int FilePoint
		{
			set{ _filepoint=value;}
			get{return _filepoint;}
		}
		#endregion Model

	}
}
