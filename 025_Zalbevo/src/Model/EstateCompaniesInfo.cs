/*
 * A serializable record of one estate company's sales for a count time: company ID and name, sales
 * amount, sales average and sales area, plus a review status and audit stamps. It only holds
 * values, and nothing here computes the average from the amount or the area.
 */
using System;

namespace Zalbevo.Model
{
	[Serializable()]
	public class EstateCompaniesInfo
	{
		public EstateCompaniesInfo()
		{}
		#region Model
		private int _id=0;
		/// <summary>
		/// CountTime starts as the construction time until it is assigned.
		/// </summary>
		private DateTime _counttime=DateTime.Now;
		private string _companyid="";
		private string _companyname="";
		/// <summary>
		/// The three sales figures are decimal and start at 0.
		/// </summary>
		private decimal _salesamount=0;
		private decimal _salesaverage=0;
		private decimal _salesarea=0;
		/// <summary>
		/// A new record starts in the AUDIT status.
		/// </summary>
		private StatusType _status=StatusType.AUDIT;
		private int _createuserid=0;
		private DateTime _createdate=DateTime.Now;
		private int _updateuserid=0;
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

		public string CompanyID
		{
			set{ _companyid=value;}
			get{return _companyid;}
		}

		public string CompanyName
		{
			set{ _companyname=value;}
			get{return _companyname;}
		}

		public decimal Salesamount
		{
			set{ _salesamount=value;}
			get{return _salesamount;}
		}

		public decimal Salesaverage
		{
			set{ _salesaverage=value;}
			get{return _salesaverage;}
		}

		public decimal SalesArea
		{
			set{ _salesarea=value;}
			get{return _salesarea;}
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
		#endregion Model

	}
}
